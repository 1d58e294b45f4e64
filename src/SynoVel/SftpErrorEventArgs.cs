namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnError event
    /// </summary>
    public class SftpErrorEventArgs : System.EventArgs
    {
        internal int _ErrorCode;
        internal string _Description;
  
        /// <summary>The code associated with this error.</summary>
        public int ErrorCode {
            get {
                return _ErrorCode;
            } 
        }
      
        /// <summary>The textual description of the error.</summary>
        public string Description {
            get {
                return _Description;
            } 
        }
      
    }  // end SftpErrorEventArgs
}
