namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As3receiver
    /// </summary>
    public class As3receiverEndTransferEventArgs : System.EventArgs
    {
        /// <summary>
        /// Holds the raw transfer direction code, passed through from the component unchanged.
        /// </summary>
        internal int _Direction;
  
        /// <summary>Whether a file was uploaded or downloaded.</summary>
        public int Direction {
            get {
                return _Direction;
            } 
        }
      
    }  // end As3receiverEndTransferEventArgs
}
