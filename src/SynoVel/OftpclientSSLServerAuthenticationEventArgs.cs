namespace nsoftware.SynoVel {
	using System;

	///<summary>
	///   Event arguments for Oftpclient.OnSSLServerAuthentication.
	///</summary>
	///<remarks>
	///   This event is fired when the server connected to presents its certificate for authentication.
	///   
	///   IP*Works! EDI can parse the certificate and present the details to you in this event.  If all certificates
	///   in the chain are VALID, the Status parameter will contain the string "OK".  The Accept parameter can be
	///   set to true to accept the certificate, allowing the IP*Works! EDI client to continue with the connection.
	///</remarks>
	public class OftpclientSSLServerAuthenticationEventArgs:EventArgs {
		internal byte[] _CertEncodedB = null;
		public byte[] CertEncodedB {
			get { return _CertEncodedB; }
		}
		public string CertEncoded {
			// Computed from CertEncodedB on every access. Nothing is cached.
			get { return nsoftware.core.j2cs.ipe81i.a(CertEncodedB); }
		}
		
		internal string _CertSubject = null;
		public string CertSubject {
			get { return _CertSubject; }
		}
		
		internal string _CertIssuer = null;
		public string CertIssuer {
			get { return _CertIssuer; }
		}
		
		internal string _Status = null;
		public string Status {
			get { return _Status; }
		}
		
		/// <summary>
		/// Defaults to false, so the connection goes ahead only if a handler sets this to true.
		/// </summary>
		internal bool _Accept = false;
		public bool Accept {
			get { return _Accept; }
			set { _Accept = value; }
		}
		
	}
}
