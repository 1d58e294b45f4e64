namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnTransfer event
    /// </summary>
    public class SftpTransferEventArgs : System.EventArgs
    {
        internal int _Direction;
        internal long _BytesTransferred;
        internal int _PercentDone;
        internal byte[] _TextB;
  
        /// <summary>0 for an upload, 1 for a download.</summary>
        public int Direction {
            get {
                return _Direction;
            } 
        }
      
        /// <summary>The number of bytes transferred so far.</summary>
        public long BytesTransferred {
            get {
                return _BytesTransferred;
            } 
        }
      
        /// <summary>What percent of the transfer is done (-1 when the size is not known).</summary>
        public int PercentDone {
            get {
                return _PercentDone;
            } 
        }
      
        /// <summary>The data just transferred.</summary>
        public byte[] TextB {
            get {
                return _TextB;
            } 
        }
      
        /// <summary>The data as a string.</summary>
        public string Text {
            get {
                return nsoftware.core.j2cs.ipe81i.a(_TextB);
            } 
        }
      
    }  // end SftpTransferEventArgs
}
