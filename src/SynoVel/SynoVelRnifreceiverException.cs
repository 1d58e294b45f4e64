namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error Rnifreceiver reports.</summary>
	public class SynoVelRnifreceiverException : SynoVelException {
		/// <summary>
		/// Adds no state; the code and message come from SynoVelException.
		/// </summary>
		internal SynoVelRnifreceiverException(ipe81dd e) : base(e) {
		}
	}
}
