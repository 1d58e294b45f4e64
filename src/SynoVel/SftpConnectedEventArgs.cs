namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnConnected event
    /// </summary>
    public class SftpConnectedEventArgs : System.EventArgs
    {
        internal int _StatusCode;
        internal string _Description;
  
        /// <summary>The status code of the connection attempt (0 on success).</summary>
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
      
    }  // end SftpConnectedEventArgs
}
