namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As2sender
    /// </summary>
    public class As2senderSetCookieEventArgs : System.EventArgs
    {
        internal string _Name;
        internal string _Value;
        internal string _Expires;
        internal string _Domain;
        internal string _Path;
        internal bool _Secure;
  
        /// <summary>The name of the cookie.</summary>
        public string Name {
            get {
                return _Name;
            } 
        }
      
        /// <summary>The value of the cookie.</summary>
        public string Value {
            get {
                return _Value;
            } 
        }
      
        /// <summary>When the cookie expires.</summary>
        public string Expires {
            get {
                return _Expires;
            } 
        }
      
        /// <summary>The domain of the cookie.</summary>
        public string Domain {
            get {
                return _Domain;
            } 
        }
      
        /// <summary>The path of the cookie.</summary>
        public string Path {
            get {
                return _Path;
            } 
        }
      
        /// <summary>Whether the cookie is sent over secure connections only.</summary>
        public bool Secure {
            get {
                return _Secure;
            } 
        }
      
    }  // end As2senderSetCookieEventArgs
}
