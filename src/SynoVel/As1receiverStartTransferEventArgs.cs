namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As1receiver
    /// </summary>
    public class As1receiverStartTransferEventArgs : System.EventArgs
    {
    }  // end As1receiverStartTransferEventArgs
}
