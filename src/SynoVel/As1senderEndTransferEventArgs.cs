namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As1sender
    /// </summary>
    public class As1senderEndTransferEventArgs : System.EventArgs
    {
    }  // end As1senderEndTransferEventArgs
}
