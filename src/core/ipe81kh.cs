using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Owner of the POP3 client ipe81j4: connection status, transfer start, progress and end,
    /// errors, the message list (number, UID, size), PITrail lines and message headers.
    /// </summary>
    internal interface ipe81kh
    {
        void d8(string host, int port, string info);
        void au(string name, string value);
        void av(int code, string message, int detail);
        void ax(int level, string message);
        void e5(int direction);
        /// <summary>
        /// Progress for one transfer direction, giving the running byte count, percent done and the
        /// data chunk just moved.
        /// </summary>
        void az(int direction, long bytesTransferred, int percentDone, byte[] data, bool endOfLine);
        void e7(int direction);
        void e8(int code, string message);
    }
}
