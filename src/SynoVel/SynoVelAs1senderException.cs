namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error As1sender reports.</summary>
	public class SynoVelAs1senderException : SynoVelException {
		/// <summary>
		/// The constructor is internal, so only the library can create this exception; it wraps the
		/// core error it is given.
		/// </summary>
		internal SynoVelAs1senderException(ipe81dd e) : base(e) {
		}
	}
}
