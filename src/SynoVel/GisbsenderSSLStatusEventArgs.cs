using System;

namespace nsoftware.SynoVel {

	/// <summary>
	/// A progress message of the secure connection.
	/// </summary>
	public class GisbsenderSSLStatusEventArgs : EventArgs {
		public string Message {
			get { return _Message; }
		}
		internal string _Message = null;


		public GisbsenderSSLStatusEventArgs() {
			
		}
  	}
}
