namespace nsoftware.core {
  // RSA private key: modulus and private exponent.
  internal class RsaPrivateKey {
    private ipe81hs modulus;
    private ipe81hs privateExponent;

    /// <summary>
    /// Both values are stored as given, with no check that they belong together.
    /// </summary>
    public RsaPrivateKey(ipe81hs modulus, ipe81hs privateExponent) {
      this.modulus = modulus;
      this.privateExponent = privateExponent;
    }

    public ipe81hs bo() {
      return modulus;
    }

    public ipe81hs bn() {
      return privateExponent;
    }
  }
}
