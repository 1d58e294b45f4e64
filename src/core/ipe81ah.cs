namespace nsoftware.core {
  // DSA domain parameters.
  internal class ipe81ah {
    /// <summary>
    /// Stored as given. a9, ba and bb return the same objects, not copies.
    /// </summary>
    private ipe81hs p, q, g;

    public ipe81ah(ipe81hs p, ipe81hs q, ipe81hs g) {
      this.p = p;
      this.q = q;
      this.g = g;
    }

    public ipe81hs a9() {
      return p;
    }

    public ipe81hs ba() {
      return q;
    }

    public ipe81hs bb() {
      return g;
    }
  }
}
