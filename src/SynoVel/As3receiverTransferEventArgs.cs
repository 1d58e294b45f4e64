namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As3receiver
    /// </summary>
    public class As3receiverTransferEventArgs : System.EventArgs
    {
        /// <summary>
        /// The progress values are passed through as given; nothing here clamps PercentDone or
        /// checks it against BytesTransferred.
        /// </summary>
        internal int _Direction;
        internal long _BytesTransferred;
        internal int _PercentDone;
        /// <summary>
        /// Holds the chunk buffer passed to the event by reference, so a handler that needs the
        /// bytes later should copy them.
        /// </summary>
        internal byte[] _TextB;
  
        /// <summary>Whether a file is being uploaded or downloaded.</summary>
        public int Direction {
            get {
                return _Direction;
            } 
        }
      
        /// <summary>The number of bytes actually transferred.</summary>
        public long BytesTransferred {
            get {
                return _BytesTransferred;
            } 
        }
      
        /// <summary>Indicates the percentage of the file that has been transferred.</summary>
        public int PercentDone {
            get {
                return _PercentDone;
            } 
        }
      
        /// <summary>The data transferred.</summary>
        public byte[] TextB {
            get {
                return _TextB;
            } 
        }
      
        /// <summary>The data transferred, as a string; recomputed from TextB on every read.</summary>
        public string Text {
            get {
                return nsoftware.core.j2cs.ipe81i.a(TextB);
            } 
        }
      
    }  // end As3receiverTransferEventArgs
}
