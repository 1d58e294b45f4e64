namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As1sender
    /// </summary>
    public class As1senderHeaderEventArgs : System.EventArgs
    {
        internal string _Field;
        internal string _Value;

        /// <summary>The name of the header.</summary>
        public string Field {
            get {
                return _Field;
            }
        }

        /// <summary>The value of the header.</summary>
        public string Value {
            get {
                return _Value;
            }
        }
    }  // end As1senderHeaderEventArgs
}
