namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As1receiver
    /// </summary>
    public class As1receiverEndTransferEventArgs : System.EventArgs
    {
    }  // end As1receiverEndTransferEventArgs
}
