/*
 * Progress event data giving direction, bytes transferred, percent done and a byte chunk, all
 * read-only to handlers and filled through internal fields.
 */
using System;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.SynoVel {

	public class GisbsenderTransferEventArgs : EventArgs {
		public int Direction {
			get { return _Direction; }
		}
		public long BytesTransferred {
			get { return _BytesTransferred; }
		}
		public int PercentDone {
			get { return _PercentDone; }
		}
		public byte[] TextB {
			get { return _TextB; }
		}
		public string Text {
			// Converted from TextB with ipe81i.a on every read.
			get { return nsoftware.core.j2cs.ipe81i.a(TextB); }
		}
		internal int _Direction = 0;
		internal long _BytesTransferred = 0;
		internal int _PercentDone = 0;
		internal byte[] _TextB = null;
		

		public GisbsenderTransferEventArgs() {
			
		}
  	}
}
