using System;

namespace nsoftware.core {
  // The engine exception: an error code with its description. Every engine reports its errors
  // through it; the components turn it into their public exception.
  internal class ipe81dd : Exception {
    private int code = 0;
    private string description = "";

    public ipe81dd(int code, string message) : base(message) {
      this.code = code;
      this.description = message == null ? "" : message;
    }

    public ipe81dd(Exception inner, int code, string message) : base(message, inner) {
      this.code = code;
      this.description = message == null ? "" : message;
    }

    // Wraps any exception; an engine exception keeps its code and description, a socket error
    // its error code.
    public ipe81dd(Exception inner) : base(c(inner), inner) {
      if (inner is ipe81dd) {
        this.code = ((ipe81dd)inner).a();
      } else if (inner is System.Net.Sockets.SocketException) {
        this.code = ((System.Net.Sockets.SocketException)inner).ErrorCode;
      }
      this.description = c(inner);
    }

    public int a() {
      return code;
    }

    public string b() {
      return description;
    }

    // The text of any exception: the description of an engine exception, otherwise its message.
    public static string c(Exception error) {
      if (error == null) return "";
      if (error is ipe81dd) return ((ipe81dd)error).b();
      return error.Message == null ? error.GetType().Name : error.Message;
    }
  }
}
