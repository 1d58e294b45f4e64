namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As1receiver
    /// </summary>
    public class As1receiverSSLServerAuthenticationEventArgs : System.EventArgs
    {
        internal byte[] _CertEncodedB;
        internal string _CertSubject;
        internal string _CertIssuer;
        internal string _Status;
        internal bool _Accept;

        /// <summary>The server certificate (DER encoded).</summary>
        public byte[] CertEncodedB {
            get {
                return _CertEncodedB;
            }
        }

        /// <summary>The server certificate, as text.</summary>
        public string CertEncoded {
            get {
                return nsoftware.core.j2cs.ipe81i.a(_CertEncodedB);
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

        /// <summary>Whether the certificate is accepted; a handler may change it.</summary>
        public bool Accept {
            get {
                return _Accept;
            }
            set {
                _Accept = value;
            }
        }
    }  // end As1receiverSSLServerAuthenticationEventArgs
}
