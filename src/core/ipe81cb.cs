namespace nsoftware.core {
  // Object identifiers of the algorithms and CMS content types.
  internal class ipe81cb {
    // Digests.
    public static readonly string aj = "1.3.14.3.2.26";
    public static readonly string ad = "1.2.840.113549.2.5";
  }
}
