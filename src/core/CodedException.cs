/*
 * Defines an internal exception that carries a numeric code with its message, both handed to
 * ipe81dd.
 */
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
#pragma warning disable CS0618

namespace nsoftware.core {
  internal class CodedException : ipe81dd {
    /// <summary>
    /// Adds no state or logic of its own; the base constructor receives both arguments.
    /// </summary>
    public CodedException(int code, string message) : base(code, message) {
    }
  }
}
