namespace nsoftware.core {
  // RSA public key.
  internal class RsaPublicKey {
    private ipe81hs modulus;
    private ipe81hs exponent;

    /// <summary>
    /// Modulus and exponent are stored as given; neither is checked here.
    /// </summary>
    public RsaPublicKey(ipe81hs modulus, ipe81hs exponent) {
      this.modulus = modulus;
      this.exponent = exponent;
    }

    public ipe81hs bo() {
      return modulus;
    }

    public ipe81hs a1() {
      return exponent;
    }
  }
}
