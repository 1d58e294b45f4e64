namespace nsoftware.core {
  // Text of a protocol to bytes and back. Without a character set the conversion is one to one
  // (ISO-8859-1), as the protocols expect.
  internal class TextCodec {
    private string charset = "";

    // The character set, "" for none.
    public string a() {
      return charset;
    }

    // The character set as named in a Content-Type header, "" for none.
    public string e() {
      return charset;
    }

    // Back to no character set.
    public void b() {
      charset = "";
    }

    // Takes the character set from the charset parameter of a Content-Type value, when .NET knows
    // it.
    public void d(string contentType) {
      System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(contentType == null ? "" : contentType, "charset\\s*=\\s*\"?([^\";\\s]+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      if (!m.Success) return;
      try {
        System.Text.Encoding.GetEncoding(m.Groups[1].Value);
        charset = m.Groups[1].Value;
      }
      catch (System.ArgumentException) {
      }
    }

    // A header value with its encoded words (RFC 2047, "=?charset?B|Q?text?=") decoded; words
    // in a character set .NET does not know stay as they are.
    public string c(string value) {
      if (value == null || value.IndexOf("=?") < 0) return value;
      return System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(value, "(?<=\\?=)\\s+(?==\\?)", ""), "=\\?([^?]+)\\?([BbQq])\\?([^?]*)\\?=", delegate(System.Text.RegularExpressions.Match m) {
        try {
          System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(m.Groups[1].Value.Split('*')[0]);
          string text = m.Groups[3].Value;
          byte[] data;
          if (m.Groups[2].Value.ToUpper() == "B") {
            data = System.Convert.FromBase64String(text);
          }
          else {
            data = ipe81fn.DecodeQuotedPrintable(ipe81bl.e(text.Replace('_', ' ')));
          }
          return encoding.GetString(data);
        }
        catch (System.Exception) {
          return m.Value;
        }
      });
    }

    public byte[] a(string text) {
      if (charset.Length == 0) return ipe81bl.e(text);
      return System.Text.Encoding.GetEncoding(charset).GetBytes(text == null ? "" : text);
    }

    public string a(byte[] data) {
      if (charset.Length == 0) return ipe81bl.b(data);
      return data == null ? "" : System.Text.Encoding.GetEncoding(charset).GetString(data);
    }

    // A header line of the name and the value, the value in an encoded word (RFC 2047) when it
    // is not plain ASCII and a character set is given, folded at spaces to the line length.
    public string a(string name, string value, int lineLength) {
      return a(name + EncodedWord(value), lineLength);
    }

    // The header line folded at spaces so that no line is longer than the line length.
    public string a(string line, int lineLength) {
      if (line == null || lineLength <= 0 || line.Length <= lineLength) return line;
      System.Text.StringBuilder result = new System.Text.StringBuilder();
      int start = 0;
      while (line.Length - start > lineLength) {
        int fold = line.LastIndexOf(' ', start + lineLength, lineLength);
        if (fold <= start) fold = line.IndexOf(' ', start + lineLength);
        if (fold < 0) break;
        result.Append(line, start, fold - start).Append("\r\n");
        start = fold;
      }
      return result.Append(line, start, line.Length - start).ToString();
    }

    private string EncodedWord(string value) {
      if (value == null) return "";
      if (charset.Length == 0) return value;
      foreach (char c in value) {
        if (c > 126) return "=?" + charset + "?B?" + System.Convert.ToBase64String(a(value)) + "?=";
      }
      return value;
    }
  }
}
