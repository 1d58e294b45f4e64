namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error Ftps reports.</summary>
	public class SynoVelFtpsException : SynoVelException {
		internal SynoVelFtpsException(ipe81dd e) : base(e) {
		}
	}
}
