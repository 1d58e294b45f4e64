namespace nsoftware.core {
	// Object identifiers (dotted form).
	internal class ipe81cb {
		// id-alg-zlibCompress (RFC 3274)
		public static readonly string g = "1.2.840.113549.1.9.16.3.8";
		// id-ct-compressedData (RFC 3274)
		public static readonly string p = "1.2.840.113549.1.9.16.1.9";
		// id-data (RFC 5652)
		public static readonly string q = "1.2.840.113549.1.7.1";
	}
}
