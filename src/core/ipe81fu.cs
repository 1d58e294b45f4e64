using System;

namespace nsoftware.core {
  // Header utilities for MIME and HTTP: header lists of ipe81jy pairs (name b(), value a()) to and
  // from text, single header values, folded lines; an instance splits a header text into names and
  // values.
  internal class ipe81fu {
    private string text = "";
    private nsoftware.core.j2cs.ipe81g fields = new nsoftware.core.j2cs.ipe81g();

    public ipe81fu() {
    }

    // The header text to split.
    public void c(string headers) {
      text = headers == null ? "" : headers;
    }

    // Splits the text set with c(string).
    public void c() {
      Named(fields, text);
    }

    // Splits the text into the list as d() does, leaving out the lines without a name (request
    // and status lines).
    internal static void Named(nsoftware.core.j2cs.ipe81g headers, string headerText) {
      d(headers, headerText);
      for (int index = headers.a() - 1; index >= 0; index--) {
        if (((ipe81jy)headers.b(index)).b().Length == 0) headers.c(index);
      }
    }

    public int b() {
      return fields.a();
    }

    public string a(int index) {
      return ((ipe81jy)fields.b(index)).b();
    }

    public string b(int index) {
      return ((ipe81jy)fields.b(index)).a();
    }

    // The headers as text, one "Name: value" line each.
    public static string a(nsoftware.core.j2cs.ipe81g headers) {
      string result = "";
      for (int index = 0; index < headers.a(); index++) {
        ipe81jy field = (ipe81jy)headers.b(index);
        result += (field.b().Length > 0 ? field.b() + ": " : "") + field.a() + "\r\n";
      }
      return result;
    }

    // The value of the first header of that name, or "".
    public static string a(nsoftware.core.j2cs.ipe81g headers, string name) {
      for (int index = 0; index < headers.a(); index++) {
        ipe81jy field = (ipe81jy)headers.b(index);
        if (ipe81bl.c(field.b(), name)) return field.a();
      }
      return "";
    }

    // Replaces the list with the headers of the text, up to the first empty line. Folded lines are
    // joined; a line without a colon (a request or status line) is kept with an empty name.
    public static void d(nsoftware.core.j2cs.ipe81g headers, string headerText) {
      headers.Clear();
      if (headerText == null) return;
      string[] lines = headerText.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
      foreach (string line in lines) {
        if (line.Length == 0) {
          if (headers.a() > 0) break;
          continue;
        }
        if ((line[0] == ' ' || line[0] == '\t') && headers.a() > 0) {
          ipe81jy last = (ipe81jy)headers.c();
          last.c(last.a() + " " + line.Trim());
          continue;
        }
        headers.a(new ipe81jy(b(line), a(line)));
      }
    }

    // The name of a "Name: value" line; "" when it has no colon.
    public static string b(string line) {
      int colon = line.IndexOf(':');
      if (colon <= 0 || line.IndexOf(' ') >= 0 && line.IndexOf(' ') < colon) return "";
      return line.Substring(0, colon).Trim();
    }

    // The value of a "Name: value" line; the whole line when it has no colon.
    public static string a(string line) {
      if (b(line).Length == 0) return line.Trim();
      return line.Substring(line.IndexOf(':') + 1).Trim();
    }

    // The value that starts at the offset, with its folded continuation lines joined.
    public static string a(string headerText, int offset) {
      string result = "";
      int index = offset;
      while (index < headerText.Length) {
        int end = headerText.IndexOf('\n', index);
        if (end < 0) end = headerText.Length;
        result += headerText.Substring(index, end - index).TrimEnd('\r');
        index = end + 1;
        if (index >= headerText.Length || (headerText[index] != ' ' && headerText[index] != '\t')) break;
      }
      return result;
    }
  }
}
