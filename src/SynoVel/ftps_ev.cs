/*
 * Two event-argument types expose read-only properties whose values are filled in through internal
 * fields by code in the same assembly.
 */
using System;
using nsoftware;

namespace nsoftware.SynoVel {
	public class FtpsPITrailEventArgs : System.EventArgs {

		public int Direction {get { return _Direction; } }
		public String Message {get { return _Message; } }
		/// <summary>
		/// Until assigned, Direction reads 0 and Message reads null.
		/// </summary>
		internal int _Direction = 0;
		internal String _Message = null;
		public FtpsPITrailEventArgs() : base() { }
	}
	public class FtpsSSLStatusEventArgs : System.EventArgs {

		public String Message {get { return _Message; } }
		internal String _Message = null;
		public FtpsSSLStatusEventArgs() : base() { }
	}
}
