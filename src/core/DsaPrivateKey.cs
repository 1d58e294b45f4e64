namespace nsoftware.core {
  // DSA private key.
  internal class DsaPrivateKey {
    private ipe81hs x;
    private ipe81ah parameters;

    /// <summary>
    /// Stores both arguments as given, with no checks.
    /// </summary>
    public DsaPrivateKey(ipe81hs x, ipe81ah parameters) {
      this.x = x;
      this.parameters = parameters;
    }

    public ipe81hs fe() {
      return x;
    }

    public ipe81ah ff() {
      return parameters;
    }
  }
}
