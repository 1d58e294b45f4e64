namespace nsoftware.core {
  // The events of the Ftps component: the FTP client's and the TLS ones.
  internal interface ipe81hl : ipe81g1, ipe81cc {
  }
}
