/*
 * Internal error type adding no members; code and message pass to ipe81dd.
 */
using nsoftware.SynoVel;

namespace nsoftware.core {
internal class MissingValueError : ipe81dd {

  internal MissingValueError(int code, string message) : base(code, message) {
  }
}
}
