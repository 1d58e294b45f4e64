/*
 * Event data for judging a server certificate: the encoded bytes, subject, issuer and status are
 * read-only, and Accept, which starts false, is the one value a handler can set to send an answer
 * back.
 */
using System;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.SynoVel {

	public class GisbsenderSSLServerAuthenticationEventArgs : EventArgs {
		public byte[] CertEncodedB {
			get { return _CertEncodedB; }
		}
		public string CertEncoded {
			// Computed from CertEncodedB with ipe81i.a on every read rather than stored.
			get { return nsoftware.core.j2cs.ipe81i.a(CertEncodedB); }
		}
		public string CertSubject {
			get { return _CertSubject; }
		}
		public string CertIssuer {
			get { return _CertIssuer; }
		}
		public string Status {
			get { return _Status; }
		}
		public bool Accept {
			get { return _Accept; }
			set { _Accept = value; }
		}
		internal byte[] _CertEncodedB = null;
		internal string _CertSubject = null;
		internal string _CertIssuer = null;
		internal string _Status = null;
		internal bool _Accept = false;
		
		public GisbsenderSSLServerAuthenticationEventArgs() {
			
		}
  	}
}
