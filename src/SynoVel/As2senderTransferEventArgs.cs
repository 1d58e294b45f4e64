namespace nsoftware.SynoVel {

	using System;

	using nsoftware.core.j2cs;

	public class As2senderTransferEventArgs : EventArgs {

		public int Direction {	get { return _Direction; }}
		internal int _Direction = 0;

		/// <summary>
		/// A long, so byte counts above 2,147,483,647 still fit.
		/// </summary>
		public long BytesTransferred {	get { return _BytesTransferred; }}
		internal long _BytesTransferred = 0;

		public int PercentDone {	get { return _PercentDone; }}
		internal int _PercentDone = 0;

		/// <summary>
		/// TextB stays null unless set. Text converts it anew on every read.
		/// </summary>
		public byte[] TextB {	get { return _TextB; }}
		internal byte[] _TextB = null;

		/// <summary>
		/// Converted from TextB on every read.
		/// </summary>
		public String Text {	get { return ipe81i.a(TextB); }}

		public As2senderTransferEventArgs() {}
	}
}
