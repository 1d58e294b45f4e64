namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error As2sender reports.</summary>
	public class SynoVelAs2senderException : SynoVelException {
		/// <summary>
		/// The constructor is internal, so only the library can create this exception; it wraps the
		/// core error it is given.
		/// </summary>
		internal SynoVelAs2senderException(ipe81dd e) : base(e) {
		}
	}
}
