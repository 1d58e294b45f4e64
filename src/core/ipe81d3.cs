namespace nsoftware.core {
	// Events of the GISB sender engine (ipe81e7) raised to its owner: error, connected,
	// disconnected, header, transfer and set-cookie.
	internal interface ipe81d3
	{
		void c(int A_0, string A_1);
		void a(int A_0, string A_1);
		void b(int A_0, string A_1);
		void a(string A_0, string A_1);
		void a(int A_0, long A_1, int A_2, byte[] A_3);
		void a(string A_0, string A_1, string A_2, string A_3, string A_4, bool A_5);
	}
}
