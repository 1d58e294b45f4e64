namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As2sender
    /// </summary>
    public class As2senderEndTransferEventArgs : System.EventArgs
    {
        internal int _Direction;
  
        /// <summary>The direction of the transfer.</summary>
        public int Direction {
            get {
                return _Direction;
            } 
        }
      
    }  // end As2senderEndTransferEventArgs
}
