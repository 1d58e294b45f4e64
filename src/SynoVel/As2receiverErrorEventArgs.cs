namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As2receiver
    /// </summary>
    public class As2receiverErrorEventArgs : System.EventArgs
    {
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
      
    }  // end As2receiverErrorEventArgs
}
