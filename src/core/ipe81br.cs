namespace nsoftware.core {
	// Owner of the SMTP client ipe81gs: PITrail, start and end of transfer, transfer progress,
	// error, connection status and the lines of an EXPN or VRFY reply.
	internal interface ipe81br
	{
		void d8(string A_0, int A_1, string A_2);
		void e5(int A_0);
		void ay(int A_0, long A_1, int A_2);
		void e7(int A_0);
		void e8(int A_0, string A_1);
		void ax(int A_0, string A_1);
		void aw(string A_0);
	}
}
