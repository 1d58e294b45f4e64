namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As1receiver
    /// </summary>
    public class As1receiverSSLStatusEventArgs : System.EventArgs
    {
        internal string _Message;

        /// <summary>The message of the secure connection.</summary>
        public string Message {
            get {
                return _Message;
            }
        }
    }  // end As1receiverSSLStatusEventArgs
}
