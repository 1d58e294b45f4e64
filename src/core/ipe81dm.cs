namespace nsoftware.core {
  // Companion object the CryptoAPI S/MIME engine keeps beside its MIME message; nothing in the
  // library calls on it.
  internal class ipe81dm : ipe81cg {
    public ipe81dm(object listener, object owner) : base(owner) {
    }
  }
}
