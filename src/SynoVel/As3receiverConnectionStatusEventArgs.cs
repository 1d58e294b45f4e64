namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As3receiver
    /// </summary>
    public class As3receiverConnectionStatusEventArgs : System.EventArgs
    {
        /// <summary>
        /// Set by the sending component before the event is raised; handlers can only read these
        /// values.
        /// </summary>
        internal string _ConnectionEvent;
        internal int _StatusCode;
        internal string _Description;
  
        /// <summary>Name of the connection event.</summary>
        public string ConnectionEvent {
            get {
                return _ConnectionEvent;
            } 
        }
      
        /// <summary>Status code of the connection event.</summary>
        public int StatusCode {
            get {
                return _StatusCode;
            } 
        }
      
        /// <summary>Depending on the status code, a description of the event.</summary>
        public string Description {
            get {
                return _Description;
            } 
        }
      
    }  // end As3receiverConnectionStatusEventArgs
}
