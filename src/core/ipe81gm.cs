using System;

namespace nsoftware.core {
  // One SSH channel: its type, the local and remote channel numbers, and the flow-control
  // windows and packet sizes of both ends.
  internal class ipe81gm {
    private ipe81g3 owner;
    private string type;
    private string id;
    private int localId = 0;
    private int localWindow = 0;
    private int localPacket = 0;
    private int remoteId = 0;
    private long remoteWindow = 0;
    private int remotePacket = 0;
    private bool closeSent = false;
    private bool closed = false;

    public ipe81gm(ipe81g3 owner, string type, string id) {
      this.owner = owner;
      this.type = type;
      this.id = id;
    }

    // Local number, window and maximum packet size, as sent in the open request.
    public void a(int id, int window, int packetSize) {
      localId = id;
      localWindow = window;
      localPacket = packetSize;
    }

    // The peer's number, window and maximum packet size from its open confirmation.
    public void a(int id, long window, int packetSize) {
      remoteId = id;
      remoteWindow = window;
      remotePacket = packetSize;
    }

    public string a() {
      return id;
    }

    public string d() {
      return type;
    }

    public int h() {
      return localId;
    }

    public int i() {
      return localWindow;
    }

    public int f() {
      return localPacket;
    }

    public int j() {
      return remoteId;
    }

    public long c() {
      return remoteWindow;
    }

    public int b() {
      return remotePacket;
    }

    // Data received: the local window shrinks.
    public void a(int length) {
      localWindow -= length;
    }

    // Data sent: the remote window shrinks.
    public void b(int length) {
      remoteWindow -= length;
    }

    // The peer adjusted its window; the amount is a uint32.
    public void c(int amount) {
      remoteWindow += (uint)amount;
    }

    // A window adjust was sent for the local window.
    public void d(int amount) {
      localWindow += amount;
    }

    // Sends a message on this channel.
    public void a(ipe81jb message) {
      owner.c(message);
    }

    public bool k() {
      return closed;
    }

    // Answers or starts the close handshake with SSH_MSG_CHANNEL_CLOSE, sent once.
    public void g() {
      if (closeSent || !owner.bf()) {
        return;
      }
      closeSent = true;
      ipe81jb message = ipe81g3.a((byte)97);
      message.e(remoteId);
      owner.c(message);
    }

    // Marks the channel closed.
    public void e() {
      closed = true;
    }
  }
}
