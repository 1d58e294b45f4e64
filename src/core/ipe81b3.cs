namespace nsoftware.core {
  // Hands the TLS events of a secure session to its connection, which checks the server
  // certificate against its settings and passes the events on to its owner.
  internal class ipe81b3 : ipe81cc {
    private ipe81g6 connection;

    public ipe81b3(ipe81g6 connection) {
      this.connection = connection;
    }

    public void ed(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
      connection.a(certEncoded, certSubject, certIssuer, status, accept);
    }

    public void eh(string message) {
      connection.eh(message);
    }
  }
}
