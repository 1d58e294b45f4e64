namespace nsoftware.core {
	// Events of the RNIF sender engine (RnifClient) raised to its owner: error, connected,
	// disconnected, redirect, set-cookie, SSL status, SSL server authentication and transfer.
	internal interface ipe81fv
	{
		void c(int A_0, string A_1);
		void a(int A_0, string A_1);
		void b(int A_0, string A_1);
		void a(string A_0, bool[] A_1);
		void a(string A_0, string A_1, string A_2, string A_3, string A_4, bool A_5);
		void a(string A_0);
		void a(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
		void a(int A_0, long A_1, int A_2, byte[] A_3);
	}
}
