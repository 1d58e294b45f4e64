/*
 * Event data for one header line; Field and Value are read-only to handlers and start null until
 * the internal fields are filled.
 */
using System;

namespace nsoftware.SynoVel {

	public class GisbsenderHeaderEventArgs : EventArgs {
		public string Field {
			get { return _Field; }
		}
		public string Value {
			get { return _Value; }
		}
		internal string _Field = null;
		internal string _Value = null;
		

		public GisbsenderHeaderEventArgs() {
			
		}
  	}
}
