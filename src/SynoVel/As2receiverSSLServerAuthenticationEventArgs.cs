/*
 * Holds a server certificate's details for an event handler, which may set Accept. Accept starts
 * false, and the other values stay null until filled through the internal fields.
 */
namespace nsoftware.SynoVel {

	using System;

	using nsoftware.core.j2cs;

	public class As2receiverSSLServerAuthenticationEventArgs : EventArgs {

		public byte[] CertEncodedB {	get { return _CertEncodedB; }}
		internal byte[] _CertEncodedB = null;

		/// <summary>
		/// This is the text form of CertEncodedB, recomputed through ipe81i.a on every read.
		/// </summary>
		public String CertEncoded {	get { return ipe81i.a(CertEncodedB); }}

		public String CertSubject {	get { return _CertSubject; }}
		internal String _CertSubject = null;

		public String CertIssuer {	get { return _CertIssuer; }}
		internal String _CertIssuer = null;

		public String Status {	get { return _Status; }}
		internal String _Status = null;

		public bool Accept {	get { return _Accept; }
								set { _Accept = value; }}
		internal bool _Accept = false;

		public As2receiverSSLServerAuthenticationEventArgs() {}
	}
}
