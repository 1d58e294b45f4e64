using System;

namespace nsoftware.SynoVel {

	/// <summary>
	/// An error during delivery; errors thrown by event handlers carry code -1.
	/// </summary>
	public class GisbsenderErrorEventArgs : EventArgs {
		public int ErrorCode {
			get { return _ErrorCode; }
		}
		public string Description {
			get { return _Description; }
		}
		internal int _ErrorCode = 0;
		internal string _Description = null;


		public GisbsenderErrorEventArgs() {
			
		}
  	}
}
