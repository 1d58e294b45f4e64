namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnSSHServerAuthentication event
    /// </summary>
    public class SftpSSHServerAuthenticationEventArgs : System.EventArgs
    {
        internal byte[] _HostKeyB;
        internal string _Fingerprint;
        internal string _KeyAlgorithm;
        internal bool _Accept;
  
        /// <summary>The SSH public key blob of the server.</summary>
        public byte[] HostKeyB {
            get {
                return _HostKeyB;
            } 
        }
      
        /// <summary>The host key as a string.</summary>
        public string HostKey {
            get {
                return nsoftware.core.j2cs.ipe81i.a(_HostKeyB);
            } 
        }
      
        /// <summary>The MD5 fingerprint of the host key, as colon-separated hex.</summary>
        public string Fingerprint {
            get {
                return _Fingerprint;
            } 
        }
      
        /// <summary>The host key algorithm, ssh-rsa or ssh-dss.</summary>
        public string KeyAlgorithm {
            get {
                return _KeyAlgorithm;
            } 
        }
      
        /// <summary>Whether to accept the host key; set by the handler.</summary>
        public bool Accept {
            get {
                return _Accept;
            } 
            set {
                _Accept = value;
            }
        }
      
    }  // end SftpSSHServerAuthenticationEventArgs
}
