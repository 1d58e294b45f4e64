namespace nsoftware.SynoVel {
	using System;

	///<summary>
	///   Event arguments for Oftpclient.OnTransfer.
	///</summary>
	///<remarks>
	///   Fired several times during a file transfer, reporting the number of bytes sent/received.
	///</remarks>
	public class OftpclientTransferEventArgs:EventArgs {
		internal int _Direction = 0;
		public int Direction {
			get { return _Direction; }
		}
		
		internal long _BytesTransferred = 0;
		public long BytesTransferred {
			get { return _BytesTransferred; }
		}
		
		internal byte[] _TextB = null;
		public byte[] TextB {
			get { return _TextB; }
		}
		public string Text {
			get { return nsoftware.core.j2cs.ipe81i.a(TextB); }
		}
		
	}
}
