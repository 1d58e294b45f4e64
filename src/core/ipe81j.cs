using System;

namespace nsoftware.core {
  // EDI data of a message: the data in memory, a file holding it or a stream to read it from, its
  // content type, its name and the file name it was sent under.
  internal class ipe81j {
    private byte[] data = null;
    private string contentType = "";
    private string name = "";
    private string file = "";
    private string originalName = "";
    private nsoftware.core.j2cs.ipe81c input = null;

    public ipe81j() {
    }

    public ipe81j(byte[] data, string contentType, string name) {
      this.data = data;
      this.contentType = contentType == null ? "" : contentType;
      this.name = name == null ? "" : name;
    }

    public ipe81j(string file, string contentType, string name) {
      this.file = file == null ? "" : file;
      this.contentType = contentType == null ? "" : contentType;
      this.name = name == null ? "" : name;
    }

    // The data held in memory; null when the data is in a file or a stream.
    public byte[] a() {
      return data;
    }

    public void a(byte[] value) {
      data = value;
      if (value != null) {
        file = "";
        input = null;
      }
    }

    public string b() {
      return contentType;
    }

    public void c(string value) {
      contentType = value == null ? "" : value;
    }

    // The file that holds the data.
    public string c() {
      return file;
    }

    public void b(string value) {
      a(value, false);
    }

    // The file that holds the data; with load, the data is read from it into memory.
    public void a(string value, bool load) {
      file = value == null ? "" : value;
      if (load && file.Length > 0) {
        try {
          data = System.IO.File.ReadAllBytes(file);
        }
        catch (System.IO.IOException ex) {
          throw new ipe81dd(ex, 303, "Could not open EDI data file: " + ex.Message);
        }
      }
    }

    public string d() {
      return name;
    }

    public void d(string value) {
      name = value == null ? "" : value;
    }

    // The name the data was sent under.
    public void a(string value) {
      originalName = value == null ? "" : value;
    }

    public string f() {
      return originalName;
    }

    // The stream to read the data from, or null.
    public nsoftware.core.j2cs.ipe81c e() {
      return input;
    }

    public void a(nsoftware.core.j2cs.ipe81c value) {
      input = value;
    }
  }
}
