namespace nsoftware.SynoVel {
	using nsoftware.core;

	/// <summary>The error Sftp reports.</summary>
	public class SynoVelSftpException : SynoVelException {
		internal SynoVelSftpException(ipe81dd e) : base(e) {
		}
	}
}
