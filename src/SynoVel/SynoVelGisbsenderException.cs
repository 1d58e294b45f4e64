namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error Gisbsender reports.</summary>
	public class SynoVelGisbsenderException : SynoVelException {
		/// <summary>
		/// Adds no state; the code and message come from SynoVelException.
		/// </summary>
		internal SynoVelGisbsenderException(ipe81dd e) : base(e) {
		}
	}
}
