using System;
using System.Globalization;
using System.Text.RegularExpressions;
using nsoftware.core.j2cs;

namespace nsoftware.core {
// SFTP version 3 client over the "sftp" subsystem of an ipe81gk session: listing, transfers
// from and to a local file or stream (from StartByte, appending, honouring Overwrite), and
// file and directory operations.
internal class ipe81ek : ipe81gk {
  /// <summary>
  /// Packet type numbers of SFTP version 3.
  /// </summary>
  private const int FxpInit = 1, FxpVersion = 2, FxpOpen = 3, FxpClose = 4, FxpRead = 5, FxpWrite = 6, FxpFstat = 8,
    FxpSetstat = 9, FxpOpendir = 11, FxpReaddir = 12, FxpRemove = 13, FxpMkdir = 14, FxpRmdir = 15, FxpRealpath = 16,
    FxpStat = 17, FxpRename = 18, FxpStatus = 101, FxpHandle = 102, FxpData = 103, FxpName = 104, FxpAttrs = 105;
  private const int FxOk = 0, FxEof = 1, FxNoSuchFile = 2;
  /// <summary>
  /// Open flags for the pflags bit mask of an OPEN request.
  /// </summary>
  private const int OpenRead = 1, OpenWrite = 2, OpenAppend = 4, OpenCreate = 8, OpenTruncate = 0x10;

  // Data size of one READ or WRITE request.
  private const int ChunkSize = 32768;

  private const int ActionList = 1, ActionDownload = 2, ActionUpload = 3, ActionAppend = 4, ActionDelete = 5,
    ActionMakeDir = 6, ActionRemoveDir = 7, ActionRename = 8, ActionSetAttributes = 9, ActionStat = 10, ActionChangeDir = 11, ActionExists = 12;

  private ipe81et events = null;
  private string localFile = "";
  private string remoteFile = "";
  private string remotePath = "";
  private bool overwrite = false;
  private long startByte = 0L;
  private nsoftware.core.j2cs.ipe81c downloadStream = null;
  private nsoftware.core.j2cs.ipe81c uploadStream = null;
  /// <summary>
  /// z() hands out this list itself. Each listing clears it first.
  /// </summary>
  private ipe81g dirList = new ipe81g();
  private ipe81kj attributes = null;
  private int currentAction = 0;
  private int requestId = 0;
  private int version = 0;
  // Channel data not yet taken as SFTP packets.
  private ipe81eq incoming = new ipe81eq();

  public ipe81ek(object owner, object context) : base(owner, context) {
    // When the owner is not an ipe81et, events is null and no events are raised.
    events = owner as ipe81et;
  }

  // Settings

  public void m(string value) {
    localFile = ipe81bl.g(value);
  }
  public string k() {
    return localFile;
  }
  public void d(bool value) {
    overwrite = value;
  }
  public bool aa() {
    return overwrite;
  }
  public void p(string value) {
    remoteFile = ipe81bl.g(value);
  }
  public string af() {
    return remoteFile;
  }
  // A path set while logged on is resolved by the server, relative to the current one.
  public void n(string value) {
    value = ipe81bl.g(value);
    // While logged on, the path goes to the server as REALPATH and its canonical answer is stored.
    // Offline, or when the path is empty, it is stored as given and resolved at logon in bs().
    if (bf() && ahy != null && value.Length > 0) {
      DoAction(ActionChangeDir, value);
    } else {
      remotePath = value;
    }
  }
  public string ae() {
    return remotePath;
  }
  public void a(long value) {
    startByte = value;
  }
  public long ab() {
    return startByte;
  }
  public void a(nsoftware.core.j2cs.ipe81c stream) {
    downloadStream = stream;
  }
  public void b(nsoftware.core.j2cs.ipe81c stream) {
    uploadStream = stream;
  }
  public System.Collections.IList z() {
    return dirList;
  }
  public bool j() {
    return currentAction == 0;
  }

  // The attributes of RemoteFile, read from the server when logged on.
  public ipe81kj s() {
    // A failed STAT gives null rather than an error. Offline, the last stored attributes are
    // returned.
    if (bf() && ahy != null && remoteFile.Length > 0) {
      try {
        DoAction(ActionStat, null);
      } catch (ipe81dd) {
        attributes = null;
      }
    }
    return attributes;
  }
  public void a(ipe81kj value) {
    attributes = value;
  }

  public bool ag() {
    try {
      // Any error counts as not existing, including being offline or busy.
      DoAction(ActionExists, null);
      return true;
    } catch (ipe81dd) {
      return false;
    }
  }

  // Actions

  public void w() {
    DoAction(ActionList, null);
  }
  public void ad() {
    DoAction(ActionDownload, null);
  }
  public void ah() {
    DoAction(ActionUpload, null);
  }
  public void y() {
    DoAction(ActionAppend, null);
  }
  public void k(string fileName) {
    DoAction(ActionDelete, fileName);
  }
  public void j(string directory) {
    DoAction(ActionMakeDir, directory);
  }
  public void o(string directory) {
    DoAction(ActionRemoveDir, directory);
  }
  public void l(string newName) {
    DoAction(ActionRename, newName);
  }
  public void ac() {
    DoAction(ActionSetAttributes, null);
  }

  private void DoAction(int action, string argument) {
    // The lock is held for the whole action. Receive takes the same lock again, which Monitor
    // allows on the same thread.
    lock (((ipe81cg)this).x) {
      if (currentAction != 0) {
        // Events are raised inside an action, so a handler that starts another action gets error
        // 143.
        throw new ipe81dd(143, "Busy performing current action.");
      }
      if (!bf() || ahy == null) {
        throw new ipe81dd(1117, "Action impossible while not logged on.");
      }
      // release records whether lf was null on entry; only then does bw() run at the end.
      bool release = lf == null;
      currentAction = action;
      try {
        bd();
        switch (action) {
        case ActionList:
          List();
          break;
        case ActionDownload:
          Download();
          break;
        case ActionUpload:
        case ActionAppend:
          Upload(action == ActionAppend);
          break;
        case ActionDelete:
          Expect(Call(Start(FxpRemove).Path(Resolve(argument))), FxpStatus);
          break;
        case ActionMakeDir:
          ipe81jb mkdir = Start(FxpMkdir).Path(Resolve(argument));
          // MKDIR and OPEN requests carry an attributes field, which a fresh ipe81kj fills.
          new ipe81kj().a(mkdir);
          Expect(Call(mkdir), FxpStatus);
          break;
        case ActionRemoveDir:
          Expect(Call(Start(FxpRmdir).Path(Resolve(argument))), FxpStatus);
          break;
        case ActionRename:
          RequireRemoteFile();
          // RENAME sends the old path, then the new one, both resolved against remotePath.
          Expect(Call(Start(FxpRename).Path(Resolve(remoteFile)).Path(Resolve(argument))), FxpStatus);
          break;
        case ActionSetAttributes:
          RequireRemoteFile();
          if (attributes == null) {
            throw new ipe81dd(1151, "No FileAttributes to update.");
          }
          ipe81jb setstat = Start(FxpSetstat).Path(Resolve(remoteFile));
          attributes.a(setstat);
          Expect(Call(setstat), FxpStatus);
          break;
        case ActionChangeDir:
          // remotePath changes only after REALPATH succeeds. A failure keeps the old path.
          remotePath = RealPath(Resolve(argument));
          break;
        case ActionStat:
        case ActionExists:
          RequireRemoteFile();
          // Exists runs the same STAT but drops the result.
          ipe81kj stat = new ipe81kj(Expect(Call(Start(FxpStat).Path(Resolve(remoteFile))), FxpAttrs));
          if (action == ActionStat) {
            attributes = stat;
          }
          break;
        }
      } finally {
        // Cleared in finally so a failed action does not leave the engine busy.
        currentAction = 0;
        ((ipe81y)this).e = 0L;
        if (release) {
          bw();
        }
      }
    }
  }

  private void RequireRemoteFile() {
    if (remoteFile.Length == 0) {
      throw new ipe81dd(146, "Please specify a RemoteFile.");
    }
  }

  private string Resolve(string name) {
    name = ipe81bl.g(name);
    // An absolute name, or no current directory, is used as is. Otherwise "/home/u/" and "a.txt"
    // give "/home/u/a.txt".
    if (name.StartsWith("/") || remotePath.Length == 0) {
      return name;
    }
    return remotePath.TrimEnd('/') + "/" + name;
  }

  private string RealPath(string path) {
    ipe81jb reply = Expect(Call(Start(FxpRealpath).Path(path)), FxpName);
    // A NAME reply starts with a count; only the first name is taken.
    reply.d();
    return reply.h();
  }

  // Once the subsystem is open: INIT and VERSION, then the starting directory.
  protected internal override void bs() {
    // The buffer is emptied and request ids restart for each new subsystem.
    incoming.c();
    requestId = 0;
    ipe81jb init = new ipe81jb();
    init.i(FxpInit);
    // Version 3 is offered. The version in the server's reply is reported, and the packet formats
    // used here are those of version 3.
    init.e(3);
    Send(init);
    // -1 is used because the VERSION reply carries no request id.
    ipe81jb reply = Receive(-1);
    version = reply.d();
    cd("SFTP protocol version " + version + ".");
    // The starting directory is made canonical, or "." when none was set.
    remotePath = RealPath(remotePath.Length > 0 ? remotePath : ".");
  }

  private void List() {
    dirList.Clear();
    string directory = remotePath.Length > 0 ? remotePath : ".";
    // '*' matches any run of characters and '?' matches one; all other characters are literal and
    // case-sensitive. "*.txt" matches "a.txt" but not "a.txt.bak".
    Regex mask = remoteFile.Length > 0 ? new Regex("^" + Regex.Escape(remoteFile).Replace("\\*", ".*").Replace("\\?", ".") + "$") : null;
    byte[] handle = Expect(Call(Start(FxpOpendir).Path(directory)), FxpHandle).g();
    try {
      while (true) {
        ipe81jb body = Start(FxpReaddir);
        body.a(handle);
        ipe81jb reply = Call(body);
        // Only an EOF status ends the listing; any other status makes Expect throw.
        if (Type(reply) == FxpStatus && Status(reply) == FxEof) {
          break;
        }
        Expect(reply, FxpName);
        int count = reply.d();
        for (int index = 0; index < count; index++) {
          string fileName = reply.h();
          string longName = reply.h();
          // Attributes are parsed even for entries that are skipped, so the reader stays aligned
          // with the next name.
          ipe81kj entry = new ipe81kj(reply);
          if (fileName == "." || fileName == ".." || (mask != null && !mask.IsMatch(fileName))) {
            continue;
          }
          string fileTime = FormatTime(entry.n());
          dirList.a(new ipe81i9(longName, fileName, entry.h(), entry.k(), fileTime));
          if (events != null) {
            events.a(longName, fileName, entry.h(), entry.k(), fileTime);
          }
        }
      }
    } finally {
      // The directory handle is closed even when the listing fails.
      Close(handle);
    }
  }

  // A modification time (seconds since 1970) as local time.
  private static string FormatTime(long seconds) {
    // Example: 0 is 01/01/1970 00:00:00 UTC, shown in local time.
    return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime()
      .ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
  }

  private void Download() {
    RequireRemoteFile();
    // The check is skipped when writing to a stream, when there is no local file, when resuming
    // from StartByte, or when Overwrite is set.
    if (downloadStream == null && localFile.Length > 0 && !overwrite && startByte == 0 && System.IO.File.Exists(localFile)) {
      throw new ipe81dd(148, "LocalFile already exists and Overwrite is False.");
    }
    ipe81jb open = Start(FxpOpen).Path(Resolve(remoteFile));
    open.e(OpenRead);
    new ipe81kj().a(open);
    byte[] handle = Expect(Call(open), FxpHandle).g();
    nsoftware.core.j2cs.ipe81c target = downloadStream;
    bool closeTarget = df();
    try {
      // The size is fetched before reading so Progress has a total.
      long size = Size(handle);
      if (target == null && localFile.Length > 0) {
        target = new ipe81k(localFile, startByte > 0);
        closeTarget = true;
      }
      // With neither a stream nor a local file, the data is read and only reported through
      // Progress.
      Transfer(1, true);
      // Reading starts at StartByte on the server.
      long offset = startByte;
      while (true) {
        ipe81jb read = Start(FxpRead);
        read.a(handle);
        read.a(offset);
        read.e(ChunkSize);
        ipe81jb reply = Call(read);
        if (Type(reply) == FxpStatus && Status(reply) == FxEof) {
          break;
        }
        byte[] data = Expect(reply, FxpData).g();
        if (target != null) {
          target.d1(data, 0, data.Length);
        }
        offset += data.Length;
        // Example: size 100000, StartByte 0, a first chunk of 32768 bytes gives 32 percent.
        Progress(1, offset - startByte, offset, size, data);
      }
    } finally {
      // A stream is closed only when the file was opened here or df() says so.
      if (target != null && closeTarget) {
        target.d3();
      }
      Close(handle);
    }
    // The end event is raised only when the transfer succeeds.
    Transfer(1, false);
  }

  private void Upload(bool append) {
    RequireRemoteFile();
    nsoftware.core.j2cs.ipe81c source = uploadStream;
    bool closeSource = df();
    if (source == null) {
      if (localFile.Length == 0) {
        throw new ipe81dd(145, "Please specify a LocalFile or an upload stream.");
      }
      source = new ipe81b(localFile);
      closeSource = true;
    }
    // The size is read before seeking, so a resumed upload still reports against the whole file.
    long size = source.fh();
    try {
      string path = Resolve(remoteFile);
      int flags = OpenWrite | OpenCreate;
      long offset = 0L;
      if (append) {
        // In append mode the server writes at the end of the file, so StartByte and Overwrite do
        // not apply.
        flags |= OpenAppend;
      } else if (startByte > 0) {
        offset = startByte;
        // On resume, the source and the remote offset both move to StartByte, and the file is not
        // truncated.
        source.dy(startByte);
      } else {
        // The existence check applies only to a fresh upload that is not set to overwrite.
        if (!overwrite && Exists(path)) {
          throw new ipe81dd(148, "RemoteFile already exists and Overwrite is False.");
        }
        flags |= OpenTruncate;
      }
      ipe81jb open = Start(FxpOpen).Path(path);
      open.e(flags);
      new ipe81kj().a(open);
      byte[] handle = Expect(Call(open), FxpHandle).g();
      try {
        if (append) {
          // The offset is taken from the remote size, after opening, for the write offsets and
          // Progress.
          offset = Size(handle);
        }
        long first = offset;
        Transfer(0, true);
        byte[] buffer = new byte[ChunkSize];
        while (true) {
          int count = source.fj(buffer, 0, buffer.Length);
          if (count <= 0) {
            break;
          }
          ipe81jb write = Start(FxpWrite);
          write.a(handle);
          write.a(offset);
          write.a(buffer, 0, count);
          Expect(Call(write), FxpStatus);
          offset += count;
          // Appending reports bytes sent against the local size. Otherwise the remote position is
          // used: StartByte 40000, size 100000 and one 32768-byte chunk give 72 percent.
          Progress(0, offset - first, append ? offset - first : offset, size, ipe81bl.h(buffer, 0, count));
        }
      } finally {
        Close(handle);
      }
    } finally {
      if (closeSource) {
        source.d3();
      }
    }
    Transfer(0, false);
  }

  private bool Exists(string path) {
    ipe81jb reply = Call(Start(FxpStat).Path(path));
    if (Type(reply) == FxpStatus && Status(reply) == FxNoSuchFile) {
      return false;
    }
    Expect(reply, FxpAttrs);
    return true;
  }

  // The size of an open file (FSTAT).
  private long Size(byte[] handle) {
    ipe81jb fstat = Start(FxpFstat);
    fstat.a(handle);
    return new ipe81kj(Expect(Call(fstat), FxpAttrs)).k();
  }

  private void Close(byte[] handle) {
    // No CLOSE is sent once disconnected, so the error that ended the session is the one reported.
    if (!bf()) {
      return;
    }
    ipe81jb close = Start(FxpClose);
    close.a(handle);
    Expect(Call(close), FxpStatus);
  }

  private void Transfer(int direction, bool start) {
    if (events == null) {
      return;
    }
    if (start) {
      events.b(direction);
    } else {
      events.a(direction);
    }
  }

  private void Progress(int direction, long transferred, long position, long size, byte[] data) {
    if (events != null) {
      // A size of 0 gives -1. The percentage is capped at 100 when the file grows during the
      // transfer.
      events.a(direction, transferred, size > 0 ? (int)Math.Min(100L, position * 100L / size) : -1, data);
    }
  }

  // Packets

  // Starts a request of the given type with a new request id.
  private Request Start(int type) {
    Request body = new Request();
    body.i(type);
    // Ids start at 1 after each logon, since bs() resets requestId.
    body.e(++requestId);
    return body;
  }

  private class Request : ipe81jb {
    public Request Path(string path) {
      b(path);
      return this;
    }
  }

  private ipe81jb Call(ipe81jb body) {
    Send(body);
    // The id is read back from the body, just past its one-byte type.
    return Receive(ipe81bl.a(body.i(), 1));
  }

  private void Send(ipe81jb body) {
    byte[] packet = new byte[4 + body.a()];
    // A four-byte length prefix that does not count itself.
    ipe81bl.a((long)body.a(), packet, 0, 4);
    body.a(0, body.a(), packet, 4);
    a(ahy, packet, 0, packet.Length);
  }

  // Waits for the reply with the given request id (-1: the VERSION reply, which has none). The
  // reply is read from just past its id.
  private ipe81jb Receive(int id) {
    lock (((ipe81cg)this).x) {
      while (true) {
        // The loop waits until the whole length prefix, and then the whole packet, have arrived.
        if (incoming.a() >= 4) {
          int length = ipe81bl.a(incoming.d(), 0);
          if (incoming.a() >= 4 + length) {
            ipe81jb reply = new ipe81jb(incoming.b(4, 4 + length));
            incoming.a(0, 4 + length);
            reply.f();
            if (id == -1 ? Type(reply) == FxpVersion : reply.d() == id) {
              return reply;
            }
            // A reply with another id is dropped.
            continue;
          }
        }
        // With nothing buffered and the channel gone, this fails rather than waiting forever.
        if (!bf() || ahy == null || ahy.k()) {
          throw new ipe81dd(1001, "SFTP channel closed by the remote end.");
        }
        dv();
      }
    }
  }

  protected internal override void ca(ipe81gm channel, ipe81jb message) {
    // Data on any other channel is ignored.
    if (channel == ahy) {
      byte[] data = message.g();
      lock (((ipe81cg)this).x) {
        incoming.b(data, 0, data.Length);
      }
    }
  }

  private static int Type(ipe81jb reply) {
    return reply.f(0);
  }

  // The status code of a STATUS reply, read without moving the read position.
  private static int Status(ipe81jb reply) {
    // The code sits at offset 5: the type byte (1) plus the request id (4).
    return ipe81bl.a(reply.i(), 5);
  }

  // The reply if it is of the expected type; a STATUS other than OK becomes the error it reports.
  private static ipe81jb Expect(ipe81jb reply, int type) {
    if (Type(reply) == FxpStatus) {
      int code = reply.d();
      // OK is accepted only when a status is expected. An OK answer to, say, OPEN becomes error
      // 1151.
      if (code == FxOk && type == FxpStatus) {
        return reply;
      }
      // A message is read only when at least four bytes remain for its length.
      string message = reply.l() >= 4 ? reply.h() : "";
      // Other SFTP status codes become the error code unchanged; for example, no such file gives
      // 2.
      throw new ipe81dd(code == FxOk ? 1151 : code, message.Length > 0 ? message : "SFTP status " + code + ".");
    }
    if (Type(reply) != type) {
      throw new ipe81dd(1151, "Unexpected SFTP reply " + Type(reply) + ".");
    }
    return reply;
  }

  // Events of the connection

  public override void e2(int code, string description) {
    if (events != null) events.d(code, description);
  }
  public override void e1(string status, int code, string description, string extra) {
    if (events != null) events.b(status, code, description);
  }
  public override void e3(int code, string description) {
    if (events != null) events.e(code, description);
  }
  public override void e8(int code, string description) {
    if (events != null) events.f(code, description);
  }
}

}
