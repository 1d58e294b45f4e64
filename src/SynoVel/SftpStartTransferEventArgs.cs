namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnStartTransfer event
    /// </summary>
    public class SftpStartTransferEventArgs : System.EventArgs
    {
        internal int _Direction;
  
        /// <summary>0 for an upload, 1 for a download.</summary>
        public int Direction {
            get {
                return _Direction;
            } 
        }
      
    }  // end SftpStartTransferEventArgs
}
