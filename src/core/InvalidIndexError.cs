/*
 * Internal error type whose integer code and message go unchanged to ipe81dd.
 */
using nsoftware.SynoVel;

namespace nsoftware.core {
internal class InvalidIndexError : ipe81dd {

  internal InvalidIndexError(int code, string message) : base(code, message) {
  }
}
}
