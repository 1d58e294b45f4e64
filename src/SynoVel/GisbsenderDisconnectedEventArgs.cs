using System;

namespace nsoftware.SynoVel {

	/// <summary>
	/// Why the connection closed: StatusCode 0 for a normal close, else the error.
	/// </summary>
	public class GisbsenderDisconnectedEventArgs : EventArgs {
		public int StatusCode {
			get { return _StatusCode; }
		}
		public string Description {
			get { return _Description; }
		}
		internal int _StatusCode = 0;
		internal string _Description = null;


		public GisbsenderDisconnectedEventArgs() {
			
		}
  	}
}
