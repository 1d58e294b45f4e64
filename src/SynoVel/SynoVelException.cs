namespace nsoftware.SynoVel {
	using System;
	using nsoftware.core;

	/// <summary>The error a component reports: an error code and its description.</summary>
	public class SynoVelException : Exception {
		private int code = 0;

		internal SynoVelException(ipe81dd e) : base(e.b(), e) {
			code = e.a();
		}

		/// <summary>The error code.</summary>
		public int Code {
			get { return code; }
		}
	}
}
