namespace nsoftware.core {
	// Events of a file transfer client: connected, connection status, directory entry,
	// disconnected, transfer start, error, transfer end and progress.
	internal interface ipe81et : ipe81cr
	{
	    void d(int A_0, string A_1);
	    void b(string A_0, int A_1, string A_2);
	    void a(string A_0, string A_1, bool A_2, long A_3, string A_4);
	    void e(int A_0, string A_1);
		void b(int A_0);
		void f(int A_0, string A_1);
		void a(int A_0);
		void a(int A_0, long A_1, int A_2, byte[] A_3);
	}
}
