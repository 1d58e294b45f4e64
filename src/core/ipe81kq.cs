namespace nsoftware.core {
  // The TLS settings the secure session ipe81hg reads from its connection.
  internal interface ipe81kq {
    // True when this side is the TLS client.
    bool cs();
  }
}
