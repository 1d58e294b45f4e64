using System;

namespace nsoftware.core {
  // Algorithm names to object identifiers; an identifier or an unknown name is returned as given.
  internal class AlgorithmOids {
    public static readonly string j = "1.2.840.113549.3.2";
    public static readonly string q = "1.2.840.113549.3.4";

    public static string a(string name) {
      // Case, hyphens and underscores are ignored, so "aes-cbc-256" and "AESCBC256" map to the
      // same identifier.
      switch (name == null ? "" : name.ToUpper().Replace("-", "").Replace("_", "")) {
        case "3DES":
        case "DESEDE":
        case "TRIPLEDES": return "1.2.840.113549.3.7";
        case "DES": return "1.3.14.3.2.7";
        case "RC2":
        case "RC2CBC40":
        case "RC2CBC64":
        case "RC2CBC128": return j;
        case "RC4": return q;
        case "AES":
        case "AESCBC128": return "2.16.840.1.101.3.4.1.2";
        case "AESCBC192": return "2.16.840.1.101.3.4.1.22";
        case "AESCBC256": return "2.16.840.1.101.3.4.1.42";
        case "SHA1": return ipe81cb.aj;
        case "MD5": return ipe81cb.ad;
        // Null gives an empty string; any other unmatched name comes back unchanged.
        default: return name == null ? "" : name;
      }
    }
  }
}
