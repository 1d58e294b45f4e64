namespace nsoftware.SynoVel {
    using System;

	/// <summary>The event arguments for <see cref="Ftps.OnSSLServerAuthentication">OnSSLServerAuthentication</see>.  </summary>
	public class FtpsSSLServerAuthenticationEventArgs : EventArgs {

		/// <summary>Returns the raw ASN.1 encoded certificate.</summary>
		public byte[] CertEncodedB { get { return _CertEncodedB; } }
		/// <summary>
		/// Backing field set internally before the event is raised; the public property returns
		/// this array itself, so a handler that modifies it changes what later readers of this
		/// event see.
		/// </summary>
		internal byte[] _CertEncodedB = null;

		/// <summary>Returns the certificate as a string.</summary>
		public String CertEncoded { get { return nsoftware.core.j2cs.ipe81i.a(CertEncodedB); } }

		/// <summary>The certificate subject.</summary>
		public String CertSubject { get { return _CertSubject; } }
		internal String _CertSubject = null;

		/// <summary>The name of the Certificate Authority.</summary>
		public String CertIssuer { get { return _CertIssuer; } }
		internal String _CertIssuer = null;

		/// <summary>The validity status of the certificate.</summary>
		public String Status { get { return _Status; } }
		internal String _Status = null;

		/// <summary>Determines if to accept the certificate.</summary>
		public bool Accept { get { return _Accept; } set { _Accept = value; } }
		/// <summary>
		/// Defaults to false, so the certificate stays rejected unless a handler sets Accept to
		/// true.
		/// </summary>
		internal bool _Accept = false;

		/// <summary>
		/// Fields start null or false until filled internally; a handler may see null subject,
		/// issuer or status.
		/// </summary>
		public FtpsSSLServerAuthenticationEventArgs() {}

	}

}
