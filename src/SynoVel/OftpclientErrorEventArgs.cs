namespace nsoftware.SynoVel {
	using System;

	///<summary>
	///   Event arguments for Oftpclient.OnError.
	///</summary>
	///<remarks>
	///   This event is fired for errors during data delivery, and for exceptions thrown by event handlers (code -1).
	///</remarks>
	public class OftpclientErrorEventArgs:EventArgs {
		internal int _ErrorCode = 0;
		public int ErrorCode {
			get { return _ErrorCode; }
		}
		
		internal string _Description = null;
		public string Description {
			get { return _Description; }
		}
		
	}
}
