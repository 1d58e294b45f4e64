using System;

namespace nsoftware.core {
  // One configuration request: "name" asks for a value, "name=value" sets it.
  internal class ipe81dn {
    private string name;
    private string value;
    private bool query;

    public ipe81dn(string configuration) {
      if (configuration == null) configuration = "";
      // The split is at the first '=', so "a=b=c" gives name "a" and value "b=c".
      int index = configuration.IndexOf('=');
      query = index < 0;
      name = (query ? configuration : configuration.Substring(0, index)).Trim();
      // The value is kept untrimmed. a() trims it; g() hands it out raw.
      value = query ? "" : configuration.Substring(index + 1);
    }

    public bool a(string settingName) {
      // Names match case-insensitively.
      return string.Compare(name, settingName, StringComparison.OrdinalIgnoreCase) == 0;
    }

    public bool c() {
      return query;
    }

    public string a() {
      return value.Trim();
    }

    public string g() {
      return value;
    }

    public int b() {
      try {
        return int.Parse(value.Trim());
      }
      catch (FormatException) {
        // Only a malformed number becomes error 202. A number out of range raises
        // OverflowException as it is.
        throw new ipe81dd(202, "Invalid value for " + name + ": " + value);
      }
    }

    public long f() {
      try {
        return long.Parse(value.Trim());
      }
      catch (FormatException) {
        throw new ipe81dd(202, "Invalid value for " + name + ": " + value);
      }
    }

    public bool e() {
      string text = value.Trim();
      // Only "true" in any case, or "1", counts as true. "yes" is false.
      return string.Compare(text, "true", StringComparison.OrdinalIgnoreCase) == 0 || text == "1";
    }
  }
}
