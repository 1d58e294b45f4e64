namespace nsoftware.core {
  // Events of the HTTP client (ipe81jr) raised to an owner that implements this: connected,
  // disconnected, connection status, status line, start and end of transfer, header, redirect,
  // set-cookie, transfer progress, SSL status and SSL server authentication.
  internal interface ipe81gj {
    void am(int code, string description);
    void an(int code, string description);
    void d8(string status, int code, string description);
    void aq(string httpVersion, int statusCode, string description);
    void e5(int direction);
    void e7(int direction);
    void cq(string field, string value);
    void ao(string location, bool[] accept);
    void ap(string name, string value, string expires, string domain, string path, bool secure);
    void ec(int direction, long bytesTransferred, int percentDone, byte[] text);
    void eh(string message);
    void ed(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept);
  }
}
