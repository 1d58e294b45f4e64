namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error As1receiver reports.</summary>
	public class SynoVelAs1receiverException : SynoVelException {
		/// <summary>
		/// The constructor is internal, so only the library can create this exception; it wraps the
		/// core error it is given.
		/// </summary>
		internal SynoVelAs1receiverException(ipe81dd e) : base(e) {
		}
	}
}
