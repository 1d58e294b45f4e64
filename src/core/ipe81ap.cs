using System;
using System.IO;

namespace nsoftware.core {
  // The log of one message: files named after the message in the owner's log directory, one per
  // extension (.log, .err, .req, .dat, .mdn, .debug ...). Macros "%Name%" in the directory are
  // resolved by the owner, or are the date and time.
  internal class ipe81ap {
    private string suffix = "";
    private string basePath = "";

    public ipe81ap() {
    }

    public ipe81ap(string suffix) {
      this.suffix = suffix == null ? "" : suffix;
    }

    // Starts the log of a message in the owner's directory.
    public void b(ipe81ai owner) {
      basePath = "";
      string directory = Resolve(owner, owner.ce());
      owner.cf(directory);
      try {
        Directory.CreateDirectory(directory);
      }
      catch (Exception ex) {
        throw new ipe81dd(ex, 701, "Unable to create log directory " + directory + ": " + ex.Message);
      }
      nsoftware.core.j2cs.ipe81j id = new nsoftware.core.j2cs.ipe81j();
      string name = owner.cg(id, "MessageId") ? FileName(id.a()) : "";
      if (name.Length == 0) name = DateTime.Now.ToString("yyyyMMddHHmmssfff");
      string path = Path.Combine(directory, name + suffix);
      for (int index = 1; File.Exists(path + ".log") && index <= 1000; index++) {
        path = Path.Combine(directory, name + suffix + "-" + index);
      }
      basePath = path;
    }

    // Ends logging: no log for the next message.
    public void c() {
      basePath = "";
    }

    public bool d() {
      return basePath.Length > 0;
    }

    // The path of the log files without their extension; "" when no log is written.
    public string e() {
      return basePath;
    }

    public string a(string extension) {
      return basePath + extension;
    }

    public void a(string extension, string text) {
      a(extension, ipe81bl.e(text));
    }

    public void a(string extension, byte[] data) {
      if (basePath.Length == 0 || data == null) return;
      try {
        using (FileStream file = new FileStream(basePath + extension, FileMode.Append, FileAccess.Write, FileShare.Read)) {
          file.Write(data, 0, data.Length);
        }
      }
      catch (IOException ex) {
        throw new ipe81dd(ex, 701, "Unable to write log file " + basePath + extension + ": " + ex.Message);
      }
    }

    // The time as the logs and receipts write it.
    public static string a() {
      return DateTime.UtcNow.ToString("yyyyMMddHHmmss");
    }

    private static string Resolve(ipe81ai owner, string directory) {
      string result = "";
      int index = 0;
      while (index < directory.Length) {
        int start = directory.IndexOf('%', index);
        int end = start < 0 ? -1 : directory.IndexOf('%', start + 1);
        if (end < 0) {
          result += directory.Substring(index);
          break;
        }
        result += directory.Substring(index, start - index);
        string macro = directory.Substring(start + 1, end - start - 1);
        nsoftware.core.j2cs.ipe81j value = new nsoftware.core.j2cs.ipe81j();
        if (owner.cg(value, macro)) result += FileName(value.a());
        else if (ipe81bl.c(macro, "Date")) result += DateTime.Now.ToString("yyyy-MM-dd");
        else if (ipe81bl.c(macro, "Time")) result += DateTime.Now.ToString("HH-mm-ss");
        else result += directory.Substring(start, end - start + 1);
        index = end + 1;
      }
      return result;
    }

    private static string FileName(string text) {
      foreach (char bad in Path.GetInvalidFileNameChars()) text = text.Replace(bad, '_');
      return text.Replace('<', '_').Replace('>', '_').Replace(':', '_').Replace('"', '_').Replace('\\', '_').Replace('|', '_').Replace('?', '_').Replace('*', '_');
    }
  }
}
