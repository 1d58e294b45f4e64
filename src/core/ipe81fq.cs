namespace nsoftware.core {
  // Shared constants of the MIME layer.
  internal class ipe81fq {
    // Empty data: the default content of a part or receipt.
    public static readonly byte[] jw = new byte[0];
  }
}
