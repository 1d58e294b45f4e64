namespace nsoftware.core {
	// Events of the AS3 sender engine (ipe81hx) raised to its owner: connection status, directory entries,
	// start/end of a transfer, errors, the PI trail, transfer progress and the TLS status and server certificate.
	internal interface ipe81hw
	{
    void a(string A_0, int A_1, string A_2);
    void a(string A_0, string A_1, bool A_2, long A_3, string A_4);
		void b(int A_0);
    void a(int A_0, string A_1);
    void b(int A_0, string A_1);
		void a(int A_0);
		void a(int A_0, long A_1, int A_2, byte[] A_3);
    void a(string A_0);
		void a(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
	}
}
