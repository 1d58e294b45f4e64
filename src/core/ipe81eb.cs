namespace nsoftware.core {
  // HTTP proxy settings. The system's proxy configuration is the one of the user's Internet
  // settings.
  internal class ipe81eb {
    private static readonly string settingsKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings";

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
