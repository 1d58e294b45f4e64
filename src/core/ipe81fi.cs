using System;
using nsoftware.core.j2cs;

namespace nsoftware.core {
  // A MIME message: its headers and either a body or a list of parts (ipe81c0). e() reads the
  // parts out of the body (a multipart body by its boundary; any other body is one part), s()
  // writes the parts into the body and sets the Content-Type with the boundary. A message that
  // is not multipart, holds one part and was given no boundary is written as that part alone.
  internal class ipe81fi : ipe81cg {
    private object listener = null;
    private nsoftware.core.j2cs.ipe81g headers = new nsoftware.core.j2cs.ipe81g();
    private nsoftware.core.j2cs.ipe81g parts = new nsoftware.core.j2cs.ipe81g();
    private System.Collections.ArrayList rawParts = new System.Collections.ArrayList();
    private byte[] body = ipe81fq.jw;
    private string boundary = "";
    private string boundaryPrefix = "boundary";
    private bool noFolding = false;
    private bool leadingCrlf = true;
    private bool unquotedBoundary = false;

    public ipe81fi(object listener, object owner) : base(owner) {
      this.listener = listener;
    }

    // Makes the parts read from a body.
    protected internal virtual ipe81c0 ak(bool decoded) {
      return new ipe81c0(decoded, this);
    }

    // Folder for the temporary files of parts; "" is the system's.
    internal virtual string TempDirectory() {
      return "";
    }

    // Clears the headers, the body and the parts; the options stay.
    public void u() {
      headers = new nsoftware.core.j2cs.ipe81g();
      parts = new nsoftware.core.j2cs.ipe81g();
      rawParts.Clear();
      body = ipe81fq.jw;
      boundary = "";
    }

    public void f() {
      u();
    }

    // 4 writes the message, 5 clears it.
    public void b(int action) {
      if (action == 4) s();
      else if (action == 5) u();
    }

    public nsoftware.core.j2cs.ipe81g h() {
      return parts;
    }

    public ipe81c0 f(int index) {
      return (ipe81c0)parts.b(index);
    }

    // The headers of the message, from text.
    public void e(string headerText) {
      ipe81fu.Named(headers, headerText);
      string found = ipe81c0.Parameter(j(), "boundary");
      if (found.Length > 0) boundary = found;
    }

    public void a(nsoftware.core.j2cs.ipe81g headerList) {
      headers = headerList == null ? new nsoftware.core.j2cs.ipe81g() : headerList;
      string found = ipe81c0.Parameter(j(), "boundary");
      if (found.Length > 0) boundary = found;
    }

    // The headers of the message as text.
    public string b() {
      string result = "";
      for (int index = 0; index < headers.a(); index++) {
        ipe81jy field = (ipe81jy)headers.b(index);
        result += Fold(field.b() + ": " + field.a()) + "\r\n";
      }
      return result;
    }

    public string c() {
      return b();
    }

    public void a(byte[] data) {
      body = data == null ? ipe81fq.jw : data;
    }

    public byte[] a() {
      return body;
    }

    public void c(string value) {
      boundary = value == null ? "" : value;
    }

    public string w() {
      return boundary;
    }

    // Prefix of the boundaries made for messages that have none.
    public void a(string prefix) {
      boundaryPrefix = prefix == null ? "" : prefix;
    }

    // True writes each header on one line; false folds long headers at their parameters.
    public void a(bool value) {
      noFolding = value;
    }

    // Whether a written multipart body starts with an empty line.
    public void b(bool value) {
      leadingCrlf = value;
    }

    // True writes the boundary parameter without quotes.
    public void c(bool value) {
      unquotedBoundary = value;
    }

    // The content type, with or without parameters.
    public void k(string contentType) {
      Set("Content-Type", contentType);
    }

    // The content type without its parameters.
    public string k() {
      string value = j();
      int semicolon = value.IndexOf(';');
      return (semicolon < 0 ? value : value.Substring(0, semicolon)).Trim();
    }

    // The whole Content-Type value.
    public string j() {
      return ipe81fu.a(headers, "Content-Type");
    }

    // The parameters of the content type (other than the boundary).
    public void i(string parameters) {
      string type = k();
      if (type.Length == 0) return;
      Set("Content-Type", parameters == null || parameters.Length == 0 ? type : type + "; " + parameters);
    }

    // Reads the parts out of the body.
    public void e() {
      parts = new nsoftware.core.j2cs.ipe81g();
      rawParts.Clear();
      string type = k().ToLower();
      string found = ipe81c0.Parameter(j(), "boundary");
      if (found.Length > 0) boundary = found;
      if (!type.StartsWith("multipart/")) {
        ipe81c0 single = ak(true);
        single.Read(b(), body);
        parts.a(single);
        rawParts.Add(body);
        return;
      }
      if (boundary.Length == 0) {
        throw new ipe81dd(501, "Unable to parse MIME headers: no boundary.");
      }
      byte[] delimiter = ipe81bl.e("--" + boundary);
      int start = FindDelimiter(delimiter, 0);
      if (start < 0) {
        throw new ipe81dd(502, "Unable to parse MIME body: boundary " + boundary + " not found.");
      }
      while (true) {
        int lineEnd = start + delimiter.Length;
        if (lineEnd + 1 < body.Length && body[lineEnd] == '-' && body[lineEnd + 1] == '-') break;
        while (lineEnd < body.Length && body[lineEnd] != '\n') lineEnd++;
        int partStart = lineEnd + 1;
        int next = FindDelimiter(delimiter, partStart);
        if (next < 0) {
          throw new ipe81dd(502, "Unable to parse MIME body: the closing boundary is missing.");
        }
        int partEnd = next;
        if (partEnd > partStart && body[partEnd - 1] == '\n') partEnd--;
        if (partEnd > partStart && body[partEnd - 1] == '\r') partEnd--;
        ReadPart(partStart, Math.Max(partStart, partEnd));
        start = next;
      }
    }

    // Reads the body from the stream, then its parts.
    public void b(nsoftware.core.j2cs.ipe81c stream) {
      try {
        body = stream.ReadAll();
      }
      catch (System.IO.IOException ex) {
        throw new ipe81dd(ex, 703, "Cannot read MIME data: " + ex.Message);
      }
      e();
    }

    // Writes the parts into the body and the headers.
    public void s() {
      string type = k();
      if (!type.ToLower().StartsWith("multipart/") && parts.a() == 1 && boundary.Length == 0) {
        ipe81c0 single = f(0);
        nsoftware.core.j2cs.ipe81g merged = new nsoftware.core.j2cs.ipe81g();
        ipe81fu.d(merged, single.g());
        for (int index = 0; index < headers.a(); index++) {
          ipe81jy field = (ipe81jy)headers.b(index);
          if (ipe81fu.a(merged, field.b()).Length == 0) merged.a(field);
        }
        headers = merged;
        body = single.EncodedBody();
        return;
      }
      if (parts.a() == 0 && !type.ToLower().StartsWith("multipart/")) return;
      if (boundary.Length == 0) {
        boundary = boundaryPrefix + "-" + Guid.NewGuid().ToString("N");
      }
      if (type.Length == 0) type = "multipart/mixed";
      string value = type;
      string current = j();
      int semicolon = current.IndexOf(';');
      if (semicolon >= 0) {
        foreach (string parameter in current.Substring(semicolon + 1).Split(';')) {
          string trimmed = parameter.Trim();
          if (trimmed.Length > 0 && !trimmed.ToLower().StartsWith("boundary=")) value += "; " + trimmed;
        }
      }
      value += unquotedBoundary ? "; boundary=" + boundary : "; boundary=\"" + boundary + "\"";
      Set("Content-Type", value);

      ipe81eq result = new ipe81eq();
      if (leadingCrlf) result.d(ipe81cg.l);
      for (int index = 0; index < parts.a(); index++) {
        result.b("--" + boundary + "\r\n");
        result.d(f(index).Encoded());
        result.d(ipe81cg.l);
      }
      result.b("--" + boundary + "--\r\n");
      body = result.e();
    }

    // Writes the message and puts its body to the stream; the headers are read with c().
    public void c(nsoftware.core.j2cs.ipe81c stream) {
      s();
      stream.d0(body);
    }

    // A part read by e() as it stands in the body: its headers and encoded content.
    internal byte[] RawPart(int index) {
      return (byte[])rawParts[index];
    }

    private void ReadPart(int start, int end) {
      rawParts.Add(ipe81bl.h(body, start, end - start));
      int split = -1, skip = 0;
      for (int index = start; index < end; index++) {
        if (body[index] != '\n') continue;
        if (index == start) { split = start; skip = 1; break; }
        if (index + 1 < end && body[index + 1] == '\n') { split = index + 1; skip = 1; break; }
        if (index + 2 < end && body[index + 1] == '\r' && body[index + 2] == '\n') { split = index + 1; skip = 2; break; }
      }
      if (start + 1 < end && body[start] == '\r' && body[start + 1] == '\n') { split = start; skip = 2; }
      string headerText = split < 0 ? ipe81bl.b(body, start, end - start) : ipe81bl.b(body, start, split - start);
      int contentStart = split < 0 ? end : split + skip;
      ipe81c0 part = ak(true);
      part.Read(headerText, ipe81bl.h(body, contentStart, end - contentStart));
      parts.a(part);
    }

    // Index of the delimiter at the start of a line, from the offset; -1 when there is none.
    private int FindDelimiter(byte[] delimiter, int offset) {
      for (int index = offset; index <= body.Length - delimiter.Length; index++) {
        if (index > 0 && body[index - 1] != '\n') continue;
        int matched = 0;
        while (matched < delimiter.Length && body[index + matched] == delimiter[matched]) matched++;
        if (matched < delimiter.Length) continue;
        int after = index + matched;
        if (after == body.Length || body[after] == '-' || body[after] == '\r' || body[after] == '\n' || body[after] == ' ' || body[after] == '\t') return index;
      }
      return -1;
    }

    private void Set(string name, string value) {
      for (int index = 0; index < headers.a(); index++) {
        ipe81jy field = (ipe81jy)headers.b(index);
        if (ipe81bl.c(field.b(), name)) {
          field.c(value);
          return;
        }
      }
      headers.a(new ipe81jy(name, value));
    }

    private string Fold(string line) {
      if (noFolding || line.Length <= 76) return line;
      string result = "";
      int lineStart = 0;
      int index;
      while ((index = line.IndexOf("; ", lineStart + 1)) >= 0 && line.Length - lineStart > 76) {
        int breakAt = index;
        int further;
        while ((further = line.IndexOf("; ", breakAt + 1)) >= 0 && further - lineStart <= 76) breakAt = further;
        result += line.Substring(lineStart, breakAt + 1 - lineStart) + "\r\n\t";
        lineStart = breakAt + 2;
      }
      return result + line.Substring(lineStart);
    }
  }
}
