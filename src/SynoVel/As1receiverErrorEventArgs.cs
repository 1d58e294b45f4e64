namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As1receiver
    /// </summary>
    public class As1receiverErrorEventArgs : System.EventArgs
    {
        internal int _ErrorCode;
        internal string _Description;

        /// <summary>The error code.</summary>
        public int ErrorCode {
            get {
                return _ErrorCode;
            }
        }

        /// <summary>The description of the error.</summary>
        public string Description {
            get {
                return _Description;
            }
        }
    }  // end As1receiverErrorEventArgs
}
