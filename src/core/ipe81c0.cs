using System;
using System.IO;
using nsoftware.core.j2cs;

namespace nsoftware.core {
  // One MIME part: its headers, its content and the transfer encoding the content gets when the
  // part is written (0 7bit, 1 quoted-printable, 2 base64, 3 8bit, 4 binary; only 1 and 2 change
  // the bytes, the others write the content as it is, and 7bit and 8bit add no header). The
  // content is held in memory, read from a stream, or kept in a file (pd set, the file is ov). A
  // part read from a message holds its decoded content; r() spills it to a file when a caller
  // needs it there.
  internal class ipe81c0 {
    protected internal bool pd = false;
    protected internal string ov = "";
    private nsoftware.core.j2cs.ipe81g headers = new nsoftware.core.j2cs.ipe81g();
    private int encoding = 0;
    private byte[] data = ipe81fq.jw;
    private nsoftware.core.j2cs.ipe81c source = null;
    private string spillFile = "";
    private ipe81fi owner = null;

    public ipe81c0() {
    }

    public ipe81c0(nsoftware.core.j2cs.ipe81c content) {
      a(content);
    }

    public ipe81c0(string headerText, byte[] content) : this(headerText, 0, content) {
    }

    public ipe81c0(string headerText, int transferEncoding, byte[] content) {
      k(headerText);
      encoding = transferEncoding;
      b(content);
    }

    // A part made by a message while it reads its parts.
    public ipe81c0(bool decoded, ipe81fi message) {
      owner = message;
    }

    // Transfer encoding used when the part is written.
    public void a(int transferEncoding) {
      encoding = transferEncoding;
    }

    // Content read from the stream when the part is written.
    public void a(nsoftware.core.j2cs.ipe81c content) {
      source = content;
      data = ipe81fq.jw;
      pd = false;
    }

    public void b(byte[] content) {
      data = content == null ? ipe81fq.jw : content;
      source = null;
      pd = false;
    }

    public void b(byte[] content, int offset, int count) {
      b(ipe81bl.h(content, offset, count));
    }

    // Content kept in a file; with load, it is read into memory now.
    public void a(string file, bool load) {
      ov = file == null ? "" : file;
      if (load) {
        try {
          b(File.ReadAllBytes(ov));
        }
        catch (IOException ex) {
          throw new ipe81dd(ex, 751, "Cannot read file " + ov + ": " + ex.Message);
        }
      }
      else {
        source = null;
        data = ipe81fq.jw;
        pd = ov.Length > 0;
      }
    }

    // Content kept in the file, read when the part is written.
    public void o(string file) {
      a(file, false);
    }

    // The content.
    public byte[] t() {
      if (source != null) {
        data = source.ReadAll();
        source = null;
      }
      if (pd) {
        try {
          return File.ReadAllBytes(ov);
        }
        catch (IOException ex) {
          throw new ipe81dd(ex, 751, "Cannot read file " + ov + ": " + ex.Message);
        }
      }
      return data;
    }

    // The file that holds the content; content held in memory is first written to a file of its
    // own folder in the temporary folder, under the part's file name when it has one.
    public string r() {
      if (pd) return ov;
      if (spillFile.Length == 0 || !File.Exists(spillFile)) {
        byte[] content = t();
        try {
          string folder = Path.Combine(owner != null && owner.TempDirectory().Length > 0 ? owner.TempDirectory() : Path.GetTempPath(), Guid.NewGuid().ToString("N"));
          Directory.CreateDirectory(folder);
          string name = Path.GetFileName(ov.Replace('\\', '/'));
          spillFile = name.Length > 0 && name != "." && name != ".." && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 ? Path.Combine(folder, name) : ipe81p.a(folder).e();
          File.WriteAllBytes(spillFile, content);
        }
        catch (Exception ex) {
          throw new ipe81dd(ex, 751, "Cannot write temporary file: " + ex.Message);
        }
      }
      return spillFile;
    }

    // The file name of the part.
    public string x() {
      return ov;
    }

    public void f(string fileName) {
      ov = fileName == null ? "" : fileName;
    }

    // The filename parameter of the Content-Disposition.
    public void n(string fileName) {
      string disposition = i();
      if (disposition.Length == 0) disposition = "attachment";
      m(SetParameter(disposition, "filename", fileName));
    }

    // The name, from the Content-Type or the Content-Disposition.
    public string o() {
      string name = Parameter(ipe81fu.a(headers, "Content-Type"), "name");
      if (name.Length == 0) name = Parameter(i(), "name");
      return name;
    }

    // The content type without its parameters.
    public string j() {
      string value = ipe81fu.a(headers, "Content-Type");
      int semicolon = value.IndexOf(';');
      return (semicolon < 0 ? value : value.Substring(0, semicolon)).Trim();
    }

    public void p(string contentType) {
      Set("Content-Type", contentType);
    }

    // The parameters of the content type ("charset=..."); "" removes them.
    public void j(string parameters) {
      string type = j();
      if (type.Length == 0) return;
      Set("Content-Type", parameters == null || parameters.Length == 0 ? type : type + "; " + parameters);
    }

    // The Content-Disposition.
    public string i() {
      return ipe81fu.a(headers, "Content-Disposition");
    }

    public void m(string disposition) {
      Set("Content-Disposition", disposition);
    }

    // The Content-ID.
    public string k() {
      return ipe81fu.a(headers, "Content-ID");
    }

    public void g(string contentId) {
      Set("Content-ID", contentId);
    }

    // The headers, as given with k(string) or the setters, with the Content-Transfer-Encoding of
    // the part when they have none.
    public string g() {
      string result = "";
      bool written = TransferEncodingName().Length == 0 || ipe81fu.a(headers, "Content-Transfer-Encoding").Length > 0;
      for (int index = 0; index < headers.a(); index++) {
        ipe81jy field = (ipe81jy)headers.b(index);
        result += field.b() + ": " + field.a() + "\r\n";
        if (!written && ipe81bl.c(field.b(), "Content-Type")) {
          result += "Content-Transfer-Encoding: " + TransferEncodingName() + "\r\n";
          written = true;
        }
      }
      if (!written) result += "Content-Transfer-Encoding: " + TransferEncodingName() + "\r\n";
      return result;
    }

    // Replaces the headers with those of the text.
    public void k(string headerText) {
      ipe81fu.Named(headers, headerText);
    }

    // Takes the headers and the encoded body read from a message; the content is decoded by the
    // part's Content-Transfer-Encoding.
    internal void Read(string headerText, byte[] body) {
      k(headerText);
      string transfer = ipe81fu.a(headers, "Content-Transfer-Encoding").Trim().ToLower();
      if (transfer.Equals("base64")) {
        encoding = 2;
        body = ipe81fn.DecodeBase64(body);
      }
      else if (transfer.Equals("quoted-printable")) {
        encoding = 1;
        body = ipe81fn.DecodeQuotedPrintable(body);
      }
      else if (transfer.Equals("8bit")) encoding = 3;
      else if (transfer.Equals("binary")) encoding = 4;
      else encoding = 0;
      b(body);
      ov = Parameter(i(), "filename");
    }

    // The part as written in a message: headers, an empty line and the encoded content.
    internal byte[] Encoded() {
      ipe81eq result = new ipe81eq();
      result.b(g());
      result.d(ipe81cg.l);
      result.d(EncodedBody());
      return result.e();
    }

    // The content in the part's transfer encoding.
    internal byte[] EncodedBody() {
      byte[] content = t();
      if (encoding == 2) return ipe81fn.WrappedBase64(content);
      if (encoding == 1) return ipe81fn.EncodeQuotedPrintable(content);
      return content;
    }

    private string TransferEncodingName() {
      switch (encoding) {
        case 1: return "quoted-printable";
        case 2: return "base64";
        case 4: return "binary";
        default: return "";
      }
    }

    private void Set(string name, string value) {
      for (int index = 0; index < headers.a(); index++) {
        ipe81jy field = (ipe81jy)headers.b(index);
        if (ipe81bl.c(field.b(), name)) {
          if (value == null || value.Length == 0) headers.c(index);
          else field.c(value);
          return;
        }
      }
      if (value == null || value.Length == 0) return;
      if (ipe81bl.c(name, "Content-Type")) headers.Insert(0, new ipe81jy(name, value));
      else headers.a(new ipe81jy(name, value));
    }

    // A parameter of a header value ("type; name=value; ...").
    internal static string Parameter(string value, string name) {
      int semicolon = value.IndexOf(';');
      if (semicolon < 0) return "";
      return HeaderParameter.a(HeaderParameter.a(value.Substring(semicolon + 1)), name);
    }

    private static string SetParameter(string value, string name, string parameter) {
      string result = "";
      foreach (string piece in value.Split(';')) {
        string trimmed = piece.Trim();
        if (trimmed.Length == 0 || trimmed.ToLower().StartsWith(name.ToLower() + "=")) continue;
        result += (result.Length > 0 ? "; " : "") + trimmed;
      }
      if (parameter != null && parameter.Length > 0) result += "; " + name + "=\"" + parameter + "\"";
      return result;
    }
  }
}
