namespace nsoftware.core {
	// Events of As2receiver: error, SSL status, server certificate.
	internal interface ipe81gi
	{
	    void a(int A_0, string A_1);
	    void a(string A_0);
        void a(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
	}
}
