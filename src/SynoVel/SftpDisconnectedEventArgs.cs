namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnDisconnected event
    /// </summary>
    public class SftpDisconnectedEventArgs : System.EventArgs
    {
        internal int _StatusCode;
        internal string _Description;
  
        /// <summary>The status code of the disconnection (0 when closed normally).</summary>
        public int StatusCode {
            get {
                return _StatusCode;
            } 
        }
      
        /// <summary>A description of the status code.</summary>
        public string Description {
            get {
                return _Description;
            } 
        }
      
    }  // end SftpDisconnectedEventArgs
}
