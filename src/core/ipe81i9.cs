using System;

namespace nsoftware.core {
  // One entry of a directory listing (FTP or SFTP): the line as listed, the file name, whether it
  // is a directory, the size and the time as listed.
  internal class ipe81i9 : ipe81a {
    private string dirEntry = ipe81cg.d;
    private string fileName = ipe81cg.d;
    private bool isDir = false;
    private long fileSize = 0L;
    private string fileTime = ipe81cg.d;

    public ipe81i9() {
    }

    public ipe81i9(string dirEntry, string fileName, bool isDir, long fileSize, string fileTime) {
      this.dirEntry = ipe81bl.g(dirEntry);
      this.fileName = ipe81bl.g(fileName);
      this.isDir = isDir;
      this.fileSize = fileSize;
      this.fileTime = ipe81bl.g(fileTime);
    }

    public string a() {
      return dirEntry;
    }

    public string d() {
      return fileName;
    }

    public bool b() {
      return isDir;
    }

    public long e() {
      return fileSize;
    }

    public string f() {
      return fileTime;
    }
  }
}
