namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnConnectionStatus event
    /// </summary>
    public class SftpConnectionStatusEventArgs : System.EventArgs
    {
        internal string _ConnectionEvent;
        internal int _StatusCode;
        internal string _Description;
  
        /// <summary>Name of the connection event.</summary>
        public string ConnectionEvent {
            get {
                return _ConnectionEvent;
            } 
        }
      
        /// <summary>Status code of the connection event.</summary>
        public int StatusCode {
            get {
                return _StatusCode;
            } 
        }
      
        /// <summary>Depending on the status code, a description of the event.</summary>
        public string Description {
            get {
                return _Description;
            } 
        }
      
    }  // end SftpConnectionStatusEventArgs
}
