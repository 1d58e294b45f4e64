using System;

namespace nsoftware.SynoVel {

	/// <summary>
	/// Result of a connection attempt: StatusCode 0 and "OK" on success, else the error.
	/// </summary>
	public class GisbsenderConnectedEventArgs : EventArgs {
		public int StatusCode {
			get { return _StatusCode; }
		}
		public string Description {
			get { return _Description; }
		}
		internal int _StatusCode = 0;
		internal string _Description = null;


		public GisbsenderConnectedEventArgs() {
			
		}
  	}
}
