namespace nsoftware.core {
	// Owner of the AS1 sender engine ipe81du (As1sender): connection status, errors, mail headers,
	// PITrail, server certificate, SSL status and transfer progress.
	internal interface ipe81c9
	{
		void a(string connectionEvent, int statusCode, string description);
		void b(int errorCode, string description);
		void a(string field, string value);
		void a(int direction, string message);
		void a(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept);
		void a(string message);
		void a(long bytesTransferred);
	}
}
