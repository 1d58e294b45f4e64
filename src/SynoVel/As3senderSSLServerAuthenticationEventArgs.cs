namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As3sender
    /// </summary>
    public class As3senderSSLServerAuthenticationEventArgs : System.EventArgs
    {
        /// <summary>
        /// Handlers get the same byte array the component passed in, not a copy.
        /// </summary>
        internal byte[] _CertEncodedB;
        internal string _CertSubject;
        internal string _CertIssuer;
        internal string _Status;
        /// <summary>
        /// Starts with the component's own verdict; whatever a handler leaves here is copied back
        /// to the component after the event.
        /// </summary>
        internal bool _Accept;
  
        /// <summary>The server certificate (DER encoded).</summary>
        public byte[] CertEncodedB {
            get {
                return _CertEncodedB;
            } 
        }
      
        /// <summary>The server certificate (DER encoded), as a string.</summary>
        public string CertEncoded {
            get {
                return nsoftware.core.j2cs.ipe81i.a(CertEncodedB);
            } 
        }
      
        /// <summary>The subject of the server certificate.</summary>
        public string CertSubject {
            get {
                return _CertSubject;
            } 
        }
      
        /// <summary>The issuer of the server certificate.</summary>
        public string CertIssuer {
            get {
                return _CertIssuer;
            } 
        }
      
        /// <summary>Contains a description of the authentication results.</summary>
        public string Status {
            get {
                return _Status;
            } 
        }
      
        /// <summary>Indicates whether the certificate is accepted or not.</summary>
        public bool Accept {
            // The only writable member of any args class here: this is how a handler accepts or
            // rejects the server certificate.
            set {
                _Accept = value;
            }
            get {
                return _Accept;
            } 
        }
      
    }  // end As3senderSSLServerAuthenticationEventArgs
}
