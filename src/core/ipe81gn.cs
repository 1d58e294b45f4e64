namespace nsoftware.core {
	// Events of As2sender: error, connected, start of transfer, disconnected, header, SSL status,
	// server certificate, end of transfer, transfer, set-cookie.
	internal interface ipe81gn
	{
		void c(int A_0, string A_1);
		void a(int A_0, string A_1);
		void b(int A_0);
		void b(int A_0, string A_1);
		void a(string A_0, string A_1);
		void a(string A_0);
		void a(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
		void a(int A_0);
		void a(int A_0, long A_1, int A_2, byte[] A_3);
		void a(string A_0, string A_1, string A_2, string A_3, string A_4, bool A_5);
	}
}
