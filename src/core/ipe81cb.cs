namespace nsoftware.core {
  // Object identifiers of the algorithms and CMS content types.
  internal class ipe81cb {
    // id-alg-zlibCompress (RFC 3274)
    public static readonly string g = "1.2.840.113549.1.9.16.3.8";
    // id-ct-compressedData (RFC 3274)
    public static readonly string p = "1.2.840.113549.1.9.16.1.9";
    // id-data (RFC 5652)
    public static readonly string q = "1.2.840.113549.1.7.1";
    // Digests.
    public static readonly string aj = "1.3.14.3.2.26";
    public static readonly string ad = "1.2.840.113549.2.5";
  }
}
