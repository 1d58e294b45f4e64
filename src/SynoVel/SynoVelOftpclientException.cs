namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error Oftpclient reports.</summary>
	public class SynoVelOftpclientException : SynoVelException {
		/// <summary>
		/// Adds no state; the code and message come from SynoVelException.
		/// </summary>
		internal SynoVelOftpclientException(ipe81dd e) : base(e) {
		}
	}
}
