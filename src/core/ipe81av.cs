namespace nsoftware.core {
	/// <summary>
	/// The overloads differ only by parameter types, so changing one signature can send existing
	/// calls to another overload.
	/// </summary>
	internal interface ipe81av
	{
		void a(string A_0, string A_1, string A_2, string A_3, string A_4, string A_5, int A_6, string A_7);
		void a(int A_0, string A_1);
		void a(int A_0, long A_1);
		void a(int A_0, string[] A_1, string A_2, string A_3);
		void a(int A_0, long A_1, byte[] A_2);
		void a(string A_0);
		void a(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
	}
}
