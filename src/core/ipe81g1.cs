namespace nsoftware.core {
  // Receives the events of the FTP client ipe81hi. Direction 0 is client to server (uploads,
  // commands), 1 server to client (downloads, replies), 2 information.
  internal interface ipe81g1 {
    void d8(string connectionEvent, int statusCode, string description);
    void ea(string dirEntry, string fileName, bool isDir, long fileSize, string fileTime);
    void e8(int errorCode, string description);
    void e5(int direction);
    void ec(int direction, long bytesTransferred, int percentDone, byte[] text);
    void e7(int direction);
    // PITrail: a command sent, a reply received, or an information message.
    void eb(int direction, string message);
  }
}
