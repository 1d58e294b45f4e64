using System;

namespace nsoftware.core {
  // One cookie of the HTTP client (public wrapper: HTTPCookie): sent with each request, and
  // received ones are stored by name.
  internal class HTTPCookieInternal : ipe81a {
    internal string name = "";
    internal string value = "";
    internal string expires = "";
    internal string domain = "";
    internal string path = "";
    internal bool secure = false;

    public HTTPCookieInternal() {
    }

    public HTTPCookieInternal(string name, string value) {
      this.name = ipe81bl.g(name);
      this.value = ipe81bl.g(value);
    }
  }
}
