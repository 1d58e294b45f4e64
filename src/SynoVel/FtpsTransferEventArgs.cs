namespace nsoftware.SynoVel {
    using System;

	/// <summary>The event arguments for <see cref="Ftps.OnTransfer">OnTransfer</see>.  </summary>
	public class FtpsTransferEventArgs : EventArgs {

		/// <summary>The direction of the file transfer.</summary>
		public int Direction { get { return _Direction; } }
		/// <summary>
		/// Defaults to 0 until set internally; the meaning of each value is not defined here.
		/// </summary>
		internal int _Direction = 0;

		/// <summary>The number of bytes transferred so far.</summary>
		public long BytesTransferred { get { return _BytesTransferred; } }
		/// <summary>
		/// A running total within one transfer, not the size of the current chunk.
		/// </summary>
		internal long _BytesTransferred = 0;

		/// <summary>What percent of the transfer is done.</summary>
		public int PercentDone { get { return _PercentDone; } }
		internal int _PercentDone = 0;

		/// <summary>Text can represent a portion of the file being transferred.</summary>
		public byte[] TextB { get { return _TextB; } }
		/// <summary>
		/// Null until set internally; the public property returns this array itself, so a handler's
		/// changes show through.
		/// </summary>
		internal byte[] _TextB = null;

		/// <summary>Returns the portion of text as a string.</summary>
		public String Text { get { return nsoftware.core.j2cs.ipe81i.a(TextB); } }

		public FtpsTransferEventArgs() {}

	}

}
