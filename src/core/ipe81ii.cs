namespace nsoftware.core {
  // Receives the events of a TCP client ipe81g6.
  internal interface ipe81ii {
    // Ready to send.
    void a();
    // Connected.
    void a(int statusCode, string description);
    // Data in; complete is false for a part of a line.
    void a(byte[] data, bool complete);
    // Connection status.
    void a(string connectionEvent, int statusCode, string description);
    // Disconnected.
    void b(int statusCode, string description);
    // Error.
    void c(int errorCode, string description);
  }
}
