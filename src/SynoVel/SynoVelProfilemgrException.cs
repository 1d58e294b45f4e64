namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error Profilemgr reports.</summary>
	public class SynoVelProfilemgrException : SynoVelException {
		/// <summary>
		/// Adds no state; the code and message come from SynoVelException.
		/// </summary>
		internal SynoVelProfilemgrException(ipe81dd e) : base(e) {
		}
	}
}
