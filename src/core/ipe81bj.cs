using System;

namespace nsoftware.core {
  // Firewall settings of a connection: the type (0 none, 1 HTTP CONNECT tunnel, 2 SOCKS4,
  // 3 SOCKS5, 4 SOCKS4a), host, port, user and password, and whether the system's proxy
  // settings are used. While its connection is up the settings cannot change.
  internal class ipe81bj : ICloneable {
    private bool autoDetect = false;
    private int type = 0;
    private string host = "";
    private int port = 0;
    private string user = "";
    private string password = "";
    private bool connected = false;

    public ipe81bj() {
    }

    public object Clone() {
      ipe81bj copy = (ipe81bj)MemberwiseClone();
      copy.connected = false;
      return copy;
    }

    // The connection using the settings went up or down.
    public void b(bool value) {
      connected = value;
    }

    private void CheckChange() {
      if (connected) {
        throw new ipe81dd(211, "Action impossible in control's present state.");
      }
    }

    public bool d() {
      return autoDetect;
    }

    public void a(bool value) {
      CheckChange();
      autoDetect = value;
    }

    public int h() {
      return type;
    }

    // Sets the type; the port becomes the usual one of the type (80 for a tunnel, 1080 for SOCKS).
    public void a(int value) {
      CheckChange();
      type = value;
      port = value == 0 ? 0 : value == 1 ? 80 : 1080;
    }

    public string g() {
      return host;
    }

    public void b(string value) {
      CheckChange();
      host = ipe81bl.g(value);
    }

    public int e() {
      return port;
    }

    public void b(int value) {
      CheckChange();
      port = value;
    }

    public string c() {
      return user;
    }

    public void c(string value) {
      CheckChange();
      user = ipe81bl.g(value);
    }

    public string f() {
      return password;
    }

    public void d(string value) {
      CheckChange();
      password = ipe81bl.g(value);
    }

    // The credentials for an HTTP proxy's basic authentication, or "" without a user.
    public string b() {
      if (user.Length == 0) return ipe81cg.d;
      return ipe81bl.b(ipe81bl.f(ipe81bl.e(user + ":" + password)));
    }
  }
}
