namespace nsoftware.core {
  // DSA public key.
  internal class ipe81h {
    private ipe81hs y;
    private ipe81ah parameters;

    /// <summary>
    /// Both values are kept by reference as given; nothing is validated here.
    /// </summary>
    public ipe81h(ipe81hs y, ipe81ah parameters) {
      this.y = y;
      this.parameters = parameters;
    }

    public ipe81hs a4() {
      return y;
    }

    public ipe81ah ff() {
      return parameters;
    }
  }
}
