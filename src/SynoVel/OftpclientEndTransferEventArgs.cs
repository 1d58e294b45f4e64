namespace nsoftware.SynoVel {
	using System;

	///<summary>
	///   Event arguments for Oftpclient.OnEndTransfer.
	///</summary>
	///<remarks>
	///   This event is raised when an OFTP file transfer has been completed.
	///</remarks>
	public class OftpclientEndTransferEventArgs:EventArgs {
		internal int _Direction = 0;
		public int Direction {
			get { return _Direction; }
		}
		
		internal long _FileSize = 0;
		public long FileSize {
			get { return _FileSize; }
		}
		
	}
}
