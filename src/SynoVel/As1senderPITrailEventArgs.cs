namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As1sender
    /// </summary>
    public class As1senderPITrailEventArgs : System.EventArgs
    {
        internal int _Direction;
        internal string _Message;

        /// <summary>Whether the line was sent (0), received (1) or is a note of the component (2).</summary>
        public int Direction {
            get {
                return _Direction;
            }
        }

        /// <summary>The text of the command, reply or note.</summary>
        public string Message {
            get {
                return _Message;
            }
        }
    }  // end As1senderPITrailEventArgs
}
