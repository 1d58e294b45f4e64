namespace nsoftware.core {
  // The connection that owns a secure session ipe81hg.
  internal interface ipe81do {
  }
}
