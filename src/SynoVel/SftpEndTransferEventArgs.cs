namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnEndTransfer event
    /// </summary>
    public class SftpEndTransferEventArgs : System.EventArgs
    {
        internal int _Direction;
  
        /// <summary>0 for an upload, 1 for a download.</summary>
        public int Direction {
            get {
                return _Direction;
            } 
        }
      
    }  // end SftpEndTransferEventArgs
}
