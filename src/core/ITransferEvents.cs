using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Callbacks for a connection's lifetime, from connect through transfer start, progress and
    /// end, plus headers, status, log and error reports.
    /// </summary>
    internal interface ITransferEvents
    {
        void OnConnected(string host, int port, string info);
        void OnHeader(string name, string value);
        void OnStatus(int code, string message, int detail);
        void OnLog(int level, string message);
        void OnStartTransfer(int direction);
        /// <summary>
        /// Progress for one transfer direction, giving the running byte count, percent done and the
        /// data chunk just moved.
        /// </summary>
        void OnTransfer(int direction, long bytesTransferred, int percentDone, byte[] data, bool endOfLine);
        void OnEndTransfer(int direction);
        void ReportError(int code, string message);
    }
}
