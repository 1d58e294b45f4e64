namespace nsoftware.core {
	// Owner of a message log (ipe81ap): the log directory, the directory with its macros
	// resolved, and the values of the macros.
	internal interface ipe81ai
	{
	    string ce(); 
	    void cf(string A_0);
		bool cg(nsoftware.core.j2cs.ipe81j A_0, string A_1);
	}
}
