namespace nsoftware.core {
	// Events of the AS3 receiver engine (ipe81ix) raised to its owner; the same members as ipe81hw.
	internal interface ipe81j1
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
