using System;

namespace nsoftware.core {
  // An attachment of an EDI message: the file with its content, its content type, its name and
  // the MIME headers of its part.
  internal class ipe81im {
    private string contentType = "";
    private string name = "";
    private string file = "";
    private string headers = "";

    public ipe81im() {
    }

    public ipe81im(string file) {
      c(file);
      a(System.IO.Path.GetFileName(this.file));
    }

    public string a() {
      return contentType;
    }

    public void b(string value) {
      contentType = value == null ? "" : value;
    }

    public string b() {
      return name;
    }

    public void a(string value) {
      name = value == null ? "" : value;
    }

    public string c() {
      return file;
    }

    public void c(string value) {
      file = value == null ? "" : value;
    }

    public string d() {
      return headers;
    }

    public void d(string value) {
      headers = value == null ? "" : value;
    }
  }
}
