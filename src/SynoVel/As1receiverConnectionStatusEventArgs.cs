namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As1receiver
    /// </summary>
    public class As1receiverConnectionStatusEventArgs : System.EventArgs
    {
        internal string _ConnectionEvent;
        internal int _StatusCode;
        internal string _Description;

        /// <summary>Indicates the type of connection event.</summary>
        public string ConnectionEvent {
            get {
                return _ConnectionEvent;
            }
        }

        /// <summary>The status code for the event.</summary>
        public int StatusCode {
            get {
                return _StatusCode;
            }
        }

        /// <summary>A description of the status code.</summary>
        public string Description {
            get {
                return _Description;
            }
        }
    }  // end As1receiverConnectionStatusEventArgs
}
