namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error Gisbreceiver reports.</summary>
	public class SynoVelGisbreceiverException : SynoVelException {
		/// <summary>
		/// Adds no state; the code and message come from SynoVelException.
		/// </summary>
		internal SynoVelGisbreceiverException(ipe81dd e) : base(e) {
		}
	}
}
