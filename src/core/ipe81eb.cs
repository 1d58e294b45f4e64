namespace nsoftware.core {
  // HTTP proxy settings of the HTTP client (public wrapper: Proxy). Auth schemes and SSL types
  // follow ProxyAuthSchemes (0 basic, 1 digest, 2 proprietary, 3 none, 4 NTLM, 5 negotiate) and
  // ProxySSLTypes (0 automatic, 1 always, 2 never, 3 tunnel). The system's proxy configuration is
  // the one of the user's Internet settings.
  internal class ipe81eb : System.ICloneable {
    private static readonly string settingsKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings";
    private int authScheme = 0;
    private bool autoDetect = false;
    private string password = "";
    private int port = 80;
    private string server = "";
    private int ssl = 0;
    private string user = "";
    private string authorization = "";

    public int d() {
      return authScheme;
    }

    public void d(int value) {
      authScheme = value;
    }

    public bool e() {
      return autoDetect;
    }

    public void e(bool value) {
      autoDetect = value;
    }

    public string f() {
      return password;
    }

    public void f(string value) {
      password = ipe81bl.g(value);
      authorization = "";
    }

    public int g() {
      return port;
    }

    public void g(int value) {
      if (value < 0 || value > 65535) {
        throw new ipe81dd(100, "Invalid port number: " + value + ".");
      }
      port = value;
    }

    public string h() {
      return server;
    }

    public void h(string value) {
      server = ipe81bl.g(value).Trim();
    }

    public int i() {
      return ssl;
    }

    public void i(int value) {
      ssl = value;
    }

    public string j() {
      return user;
    }

    public void j(string value) {
      user = ipe81bl.g(value);
      authorization = "";
    }

    // The Proxy-Authorization value: the one set through the ProxyAuthorization setting, else
    // "Basic" with User and Password when the scheme is basic and a user is set.
    public string k() {
      if (authorization.Length > 0) return authorization;
      if (authScheme == 0 && user.Length > 0) {
        return "Basic " + ipe81bl.a(ipe81bl.f(ipe81bl.e(user + ":" + password)));
      }
      return "";
    }

    public void k(string value) {
      authorization = ipe81bl.g(value);
    }

    // The proxy to use for the given scheme ("http" or "https"): the server set here, or with
    // AutoDetect the system proxy. Returns false when there is none.
    public bool a(string scheme, string[] host, int[] hostPort) {
      if (server.Length > 0) {
        host[0] = server;
        hostPort[0] = port;
        return true;
      }
      if (!autoDetect || !c()) return false;
      foreach (string entry in ipe81bl.a(b(), ";", true)) {
        // A plain "host:port" serves every scheme.
        int equals = entry.IndexOf('=');
        if (equals >= 0 && !ipe81bl.c(entry.Substring(0, equals), scheme)) continue;
        string address = entry.Substring(equals + 1);
        int colon = address.LastIndexOf(':');
        try {
          host[0] = colon < 0 ? address : address.Substring(0, colon);
          hostPort[0] = colon < 0 ? 80 : int.Parse(address.Substring(colon + 1));
          return host[0].Length > 0;
        } catch (System.FormatException) {
          return false;
        }
      }
      return false;
    }

    public object Clone() {
      return MemberwiseClone();
    }

    // True when the system uses a proxy.
    public static bool c() {
      string enabled = ipe81co.a(settingsKey, "ProxyEnable");
      return enabled.Length > 0 && enabled != "0";
    }

    // The system's proxy servers: "host:port", or "scheme=host:port" entries separated by ";".
    public static string b() {
      return ipe81co.a(settingsKey, "ProxyServer");
    }
  }
}
