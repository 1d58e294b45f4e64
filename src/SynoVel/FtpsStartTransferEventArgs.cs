namespace nsoftware.SynoVel {
    using System;

	/// <summary>The event arguments for <see cref="Ftps.OnStartTransfer">OnStartTransfer</see>.  </summary>
	public class FtpsStartTransferEventArgs : EventArgs {

		/// <summary>The direction of the file transfer.</summary>
		public int Direction { get { return _Direction; } }
		/// <summary>
		/// Defaults to 0 until set internally before the event fires.
		/// </summary>
		internal int _Direction = 0;

		public FtpsStartTransferEventArgs() {}

	}

}
