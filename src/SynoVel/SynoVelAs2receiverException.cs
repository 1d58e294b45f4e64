namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error As2receiver reports.</summary>
	public class SynoVelAs2receiverException : SynoVelException {
		/// <summary>
		/// The constructor is internal, so only the library can create this exception; it wraps the
		/// core error it is given.
		/// </summary>
		internal SynoVelAs2receiverException(ipe81dd e) : base(e) {
		}
	}
}
