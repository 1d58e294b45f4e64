namespace nsoftware.core {
	/// <summary>
	/// The overloads share names, so the argument types alone select which callback runs.
	/// </summary>
	internal interface ipe81f2
	{
	    void a(int A_0, string A_1);
	    void a(string A_0, string A_1);
	    void b(string A_0, string A_1);
	    void a(string A_0, string[] A_1);
	}
}
