namespace nsoftware.core {
	// Request-status values the GISB receiver reports when a post fails: decryption, signature,
	// receipt-security-selection not understood, and each missing field. The receipt takes its
	// title from the first letter ('E' for an error).
	internal class GisbRequestStatus {
		public static readonly string a = "Error: the input-data could not be decrypted";
		public static readonly string b = "Error: the signature of the input-data could not be validated";
		public static readonly string c = "Error: receipt-security-selection not understood";
		public static readonly string d = "Error: from field not specified";
		public static readonly string e = "Error: to field not specified";
		public static readonly string f = "Error: input-format field not specified";
		public static readonly string g = "Error: input-data field not specified";
	}
}
