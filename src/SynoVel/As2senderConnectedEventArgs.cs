namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As2sender
    /// </summary>
    public class As2senderConnectedEventArgs : System.EventArgs
    {
        internal int _StatusCode;
        internal string _Description;
  
        /// <summary>The status code of the connection attempt.</summary>
        public int StatusCode {
            get {
                return _StatusCode;
            } 
        }
      
        /// <summary>A description of the status.</summary>
        public string Description {
            get {
                return _Description;
            } 
        }
      
    }  // end As2senderConnectedEventArgs
}
