using System;

namespace nsoftware.SynoVel {

	/// <summary>
	/// A cookie the server set; Expires, Domain and Path are empty when the server left them out.
	/// </summary>
	public class GisbsenderSetCookieEventArgs : EventArgs {
		public string Name {
			get { return _Name; }
		}
		public string Value {
			get { return _Value; }
		}
		public string Expires {
			get { return _Expires; }
		}
		public string Domain {
			get { return _Domain; }
		}
		public string Path {
			get { return _Path; }
		}
		public bool Secure {
			get { return _Secure; }
		}
		internal string _Name = null;
		internal string _Value = null;
		internal string _Expires = null;
		internal string _Domain = null;
		internal string _Path = null;
		internal bool _Secure = false;


		public GisbsenderSetCookieEventArgs() {
			
		}
  	}
}
