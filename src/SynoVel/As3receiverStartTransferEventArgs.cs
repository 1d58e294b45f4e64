namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As3receiver
    /// </summary>
    public class As3receiverStartTransferEventArgs : System.EventArgs
    {
        /// <summary>
        /// Raw direction code; it matches the value later reported by the end-of-transfer event for
        /// the same file.
        /// </summary>
        internal int _Direction;
  
        /// <summary>Whether a file is being uploaded or downloaded.</summary>
        public int Direction {
            get {
                return _Direction;
            } 
        }
      
    }  // end As3receiverStartTransferEventArgs
}
