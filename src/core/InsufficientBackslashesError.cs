/*
 * Defines an internal error type with two constructors, each forwarding its arguments unchanged to
 * the ipe81dd base.
 */
using System;
using nsoftware.SynoVel;

namespace nsoftware.core {
internal class InsufficientBackslashesError : ipe81dd {

  internal InsufficientBackslashesError(int code, string message) : base(code, message) {
  }

  /// <summary>
  /// This overload also passes on the exception that caused the error.
  /// </summary>
  internal InsufficientBackslashesError(System.Exception innerException, int code, string message) : base(innerException, code, message) {
  }
}
}
