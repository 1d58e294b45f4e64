/*
 * Event data holding a Direction value that handlers can only read; the internal field is filled
 * before raising.
 */
using System;

namespace nsoftware.SynoVel {

	public class GisbsenderEndTransferEventArgs : EventArgs {
		public int Direction {
			get { return _Direction; }
		}
		internal int _Direction = 0;
		

		public GisbsenderEndTransferEventArgs() {
			
		}
  	}
}
