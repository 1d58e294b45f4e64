namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As1receiver
    /// </summary>
    public class As1receiverTransferEventArgs : System.EventArgs
    {
        internal long _BytesTransferred;

        /// <summary>The number of bytes transferred so far.</summary>
        public long BytesTransferred {
            get {
                return _BytesTransferred;
            }
        }
    }  // end As1receiverTransferEventArgs
}
