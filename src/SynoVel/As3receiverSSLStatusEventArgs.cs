namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As3receiver
    /// </summary>
    public class As3receiverSSLStatusEventArgs : System.EventArgs
    {
        /// <summary>
        /// Free-form progress text for the secure handshake; there is no status code alongside it.
        /// </summary>
        internal string _Message;
  
        public string Message {
            get {
                return _Message;
            } 
        }
      
    }  // end As3receiverSSLStatusEventArgs
}
