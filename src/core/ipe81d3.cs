namespace nsoftware.core {
	// Events of the GISB sender engine (ipe81e7) raised to its owner: error, connected,
	// disconnected, header and transfer.
	internal interface ipe81d3
	{
		void c(int A_0, string A_1);
		void a(int A_0, string A_1);
		void b(int A_0, string A_1);
		void a(string A_0, string A_1);
		void a(int A_0, long A_1, int A_2, byte[] A_3);
	}
}
