namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnSSHStatus event
    /// </summary>
    public class SftpSSHStatusEventArgs : System.EventArgs
    {
        internal string _Message;
  
        /// <summary>The status message.</summary>
        public string Message {
            get {
                return _Message;
            } 
        }
      
    }  // end SftpSSHStatusEventArgs
}
