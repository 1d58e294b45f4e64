namespace nsoftware.core {
	// SSH events of the owning component: keyboard-interactive prompt, server host key, status.
	internal interface ipe81cr
	{
		void a(string A_0, string A_1, string A_2, string[] A_3, bool A_4);
		void c(string A_0);
		void a(byte[] A_0, string A_1, string A_2, bool[] A_3);
	}
}
