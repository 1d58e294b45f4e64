namespace nsoftware.core {
  // Receives the TLS events of a connection: the server certificate to accept or refuse, and
  // status messages of the handshake.
  internal interface ipe81cc {
    void ed(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept);
    void eh(string message);
  }
}
