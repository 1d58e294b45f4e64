namespace nsoftware.SynoVel {
	using System;

	///<summary>
	///   Event arguments for Oftpclient.OnSSLStatus.
	///</summary>
	///<remarks>
	///   This event shows the progress of the secure connection.
	///</remarks>
	public class OftpclientSSLStatusEventArgs:EventArgs {
		internal string _Message = null;
		public string Message {
			get { return _Message; }
		}
		
	}
}
