namespace nsoftware.SynoVel {
	using System;

	///<summary>
	///   Event arguments for Oftpclient.OnStartTransfer.
	///</summary>
	///<remarks>
	///   Fired when an OFTP file transfer is starting.
	///</remarks>
	public class OftpclientStartTransferEventArgs:EventArgs {
		internal int _Direction = 0;
		public int Direction {
			get { return _Direction; }
		}
		
		internal string _LocalFile = null;
		public string LocalFile {
			get { return _LocalFile; }
			// A handler may replace the path before the transfer begins.
			set { _LocalFile = value; }
		}
		
		internal string _VirtualFileName = null;
		public string VirtualFileName {
			get { return _VirtualFileName; }
		}
		
		internal string _VirtualFileDate = null;
		public string VirtualFileDate {
			get { return _VirtualFileDate; }
		}
		
	}
}
