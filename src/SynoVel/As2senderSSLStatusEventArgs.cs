namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As2sender
    /// </summary>
    public class As2senderSSLStatusEventArgs : System.EventArgs
    {
        internal string _Message;
  
        /// <summary>The progress message.</summary>
        public string Message {
            get {
                return _Message;
            } 
        }
      
    }  // end As2senderSSLStatusEventArgs
}
