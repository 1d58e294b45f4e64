namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As2receiver
    /// </summary>
    public class As2receiverSSLStatusEventArgs : System.EventArgs
    {
        internal string _Message;
  
        public string Message {
            get {
                return _Message;
            } 
        }
      
    }  // end As2receiverSSLStatusEventArgs
}
