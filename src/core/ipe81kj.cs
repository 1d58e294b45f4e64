using System;

namespace nsoftware.core {
  // The attributes of a remote file as SFTP version 3 carries them (ATTRS): size, owner and
  // group ids, the POSIX mode and the access and modification times in seconds since 1970. The
  // fields of later versions (ACL, MIME type, creation time, allocation size, attribute bits,
  // text hint, untranslated name) stay empty. A value set here is sent by the next SETSTAT.
  internal class ipe81kj : IDescriptiveObject {
    /// <summary>
    /// These are bits of the ATTRS flags word. Each set bit says its fields follow, in this order.
    /// </summary>
    internal const int AttrSize = 0x1, AttrUidGid = 0x2, AttrPermissions = 0x4, AttrTimes = 0x8;
    /// <summary>
    /// This needs unchecked because 0x80000000 does not fit in an int, so the value is
    /// int.MinValue.
    /// </summary>
    internal const int AttrExtended = unchecked((int)0x80000000);

    private int valid = 0;
    /// <summary>
    /// Holds the bits of the fields set through the setters. a() writes only these, so values that
    /// were read but not changed are not sent back.
    /// </summary>
    private int changed = 0;
    private long size = 0;
    private string owner = "";
    private string group = "";
    private int mode = 0;
    private long accessTime = 0;
    private long modifiedTime = 0;
    private int accessNanos = 0;
    private int modifiedNanos = 0;
    private long creationTime = 0;
    private int creationNanos = 0;
    private int flags = 0;
    private string acl = "";
    private string mimeType = "";

    public ipe81kj() {
    }

    // Reads an ATTRS record.
    public ipe81kj(ipe81jb message) {
      // The flags word decides which fields follow. A field whose bit is clear keeps its default.
      valid = message.d();
      if ((valid & AttrSize) != 0) {
        size = message.c();
      }
      if ((valid & AttrUidGid) != 0) {
        // Ids are read as unsigned 32-bit values and kept as decimal text, so 4294967295 stays
        // positive instead of -1.
        owner = "" + (uint)message.d();
        group = "" + (uint)message.d();
      }
      if ((valid & AttrPermissions) != 0) {
        mode = message.d();
      }
      if ((valid & AttrTimes) != 0) {
        // Times are unsigned 32-bit seconds, and the cast keeps values at or above 2^31 positive.
        accessTime = (uint)message.d();
        modifiedTime = (uint)message.d();
      }
      if ((valid & AttrExtended) != 0) {
        int count = message.d();
        // Each extended pair takes two reads and is discarded, only so that reading ends after the
        // record.
        for (int index = 0; index < count; index++) {
          message.g();
          message.g();
        }
      }
    }

    // Writes the fields that were set since the record was read.
    public void a(ipe81jb message) {
      // Only the four version 3 fields can be sent. The nanosecond, creation, ACL, MIME type and
      // flags setters mark nothing, so they never reach the message.
      int sent = changed & (AttrSize | AttrUidGid | AttrPermissions | AttrTimes);
      message.e(sent);
      if ((sent & AttrSize) != 0) {
        message.a(size);
      }
      if ((sent & AttrUidGid) != 0) {
        // Owner and group must parse as numbers, or error 1151 is thrown. The cast keeps the low
        // 32 bits, so 4294967295 is sent as the same bits as -1.
        message.e((int)id(owner, "OwnerId"));
        message.e((int)id(group, "GroupId"));
      }
      if ((sent & AttrPermissions) != 0) {
        // Only the permission bits are sent; the file-type bits read from the server are left out.
        message.e(mode & 0xFFF);
      }
      if ((sent & AttrTimes) != 0) {
        message.e((int)accessTime);
        message.e((int)modifiedTime);
      }
    }

    private static long id(string value, string name) {
      try {
        return long.Parse(value.Trim());
      } catch (FormatException) {
        throw new ipe81dd(1151, "SFTP version 3 takes a numeric " + name + ": " + value + ".");
      }
    }

    // Size
    public long k() {
      return size;
    }

    public long l() {
      return accessTime;
    }

    /// <summary>
    /// Setting either time marks both, because version 3 carries them as a pair. The other one is
    /// sent with its read value.
    /// </summary>
    public void a(long value) {
      accessTime = value;
      changed |= AttrTimes;
    }

    public int q() {
      return accessNanos;
    }

    public void e(int value) {
      accessNanos = value;
    }

    public long n() {
      return modifiedTime;
    }

    public void b(long value) {
      modifiedTime = value;
      changed |= AttrTimes;
    }

    public int p() {
      return modifiedNanos;
    }

    public void f(int value) {
      modifiedNanos = value;
    }

    public long d() {
      return creationTime;
    }

    public void c(long value) {
      creationTime = value;
    }

    public int m() {
      return creationNanos;
    }

    public void d(int value) {
      creationNanos = value;
    }

    public string a() {
      return acl;
    }

    public void c(string value) {
      acl = ipe81bl.g(value);
    }

    public string s() {
      return mimeType;
    }

    public void a(string value) {
      mimeType = ipe81bl.g(value);
    }

    public int g() {
      return flags;
    }

    public void c(int value) {
      flags = value;
    }

    public string v() {
      return owner;
    }

    public void b(string value) {
      owner = ipe81bl.g(value);
      // Setting either id marks both, so the other one is sent with its read value.
      changed |= AttrUidGid;
    }

    public string i() {
      return group;
    }

    public void d(string value) {
      group = ipe81bl.g(value);
      changed |= AttrUidGid;
    }

    // POSIX permission bits.
    public int c() {
      return mode & 0xFFF;
    }

    public void b(int value) {
      // Keeps the file-type bits and replaces only the low 12 bits. Example: mode 0x81A4 with
      // value 0x1ED gives 0x81ED.
      mode = (mode & ~0xFFF) | (value & 0xFFF);
      changed |= AttrPermissions;
    }

    // File type from the mode's type bits, as SFTPFileTypes.
    public int b() {
      // A record without permissions gives 5. Otherwise the POSIX type bits (regular, directory,
      // link, socket, character device, block device, FIFO) map to 1-3 and 6-9, and any other type
      // gives 4.
      if ((valid & AttrPermissions) == 0) return 5;
      switch (mode & 0xF000) {
        case 0x8000: return 1;
        case 0x4000: return 2;
        case 0xA000: return 3;
        case 0xC000: return 6;
        case 0x2000: return 7;
        case 0x6000: return 8;
        case 0x1000: return 9;
      }
      return 4;
    }

    public bool h() {
      // True only for the directory type, so a link to a directory gives false.
      return b() == 2;
    }

    public int j() {
      return 0;
    }

    public long t() {
      return 0;
    }

    public int f() {
      return 0;
    }

    public int r() {
      return 0;
    }

    public int o() {
      return 0;
    }

    public string e() {
      return "";
    }

    public object u() {
      // Shallow copy that includes the valid and changed bits, so the copy sends the same fields.
      return MemberwiseClone();
    }

    public string[] GetDescriptiveProps() {
      return new string[] { "Size", "Permissions", "OwnerId", "GroupId", "AccessTime", "ModifiedTime", "FileType", "IsDir" };
    }

    public bool GetShouldSerialize() {
      // True once a setter that marks a field has run. Values only read from the server do not
      // count.
      return changed != 0;
    }
  }
}
