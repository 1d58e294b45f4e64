namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As3receiver
    /// </summary>
    public class As3receiverErrorEventArgs : System.EventArgs
    {
        /// <summary>
        /// Filled both for errors raised by the component and for exceptions thrown by user event
        /// handlers; the latter carry code -1.
        /// </summary>
        internal int _ErrorCode;
        internal string _Description;
  
        /// <summary>The code associated with this error.</summary>
        public int ErrorCode {
            get {
                return _ErrorCode;
            } 
        }
      
        /// <summary>The textual description of the error.</summary>
        public string Description {
            get {
                return _Description;
            } 
        }
      
    }  // end As3receiverErrorEventArgs
}
