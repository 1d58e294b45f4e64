namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As3receiver
    /// </summary>
    public class As3receiverPITrailEventArgs : System.EventArgs
    {
        /// <summary>
        /// Direction is stored as an integer code; the sending component decides which value means
        /// sent and which means received.
        /// </summary>
        internal int _Direction;
        internal string _Message;
  
        public int Direction {
            get {
                return _Direction;
            } 
        }
      
        public string Message {
            get {
                return _Message;
            } 
        }
      
    }  // end As3receiverPITrailEventArgs
}
