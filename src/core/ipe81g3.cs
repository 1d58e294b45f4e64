/*
 * Implements the SSH transport and connection layer over the socket base class. It covers the
 * version-line exchange, algorithm negotiation and key-exchange bookkeeping, binary packet framing
 * with encryption, MAC and zlib compression, and channel multiplexing. Outgoing messages go
 * through b(message, bool), which frames, pads, MACs, encrypts and writes them. Incoming bytes
 * arrive in e4, which reassembles and checks each packet and hands it to b7; anything b7 does not
 * handle is queued for a5 and c(byte[]) to pick up. The lock object x, the flags sending,
 * waitingForReply and closing, and the key-exchange state m are shared by these paths, and waiting
 * code loops on dv() until the state it needs appears. bu must run first: it resets all packet
 * state, exchanges version lines and completes the first key exchange, which ordinary sends wait
 * for.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Security.Cryptography;
using nsoftware.core.j2cs;

namespace nsoftware.core {
internal abstract class ipe81g3 : ipe81g6 {
  /// <summary>
  /// Message type numbers compared against the value a(ipe81jb) reads from each message; b7
  /// dispatches on them and reply waits match against them.
  /// </summary>
  private const byte MsgDisconnect = 1;
  private const byte MsgIgnore = 2;
  private const byte MsgServiceRequest = 5;
  private const byte MsgServiceAccept = 6;
  private const byte MsgKexInit = 20;
  private const byte MsgNewKeys = 21;
  private const byte MsgChannelOpen = 90;
  private const byte MsgChannelOpenConfirmation = 91;
  private const byte MsgChannelOpenFailure = 92;
  private const byte MsgChannelWindowAdjust = 93;
  private const byte MsgChannelData = 94;
  private const byte MsgChannelExtendedData = 95;
  private const byte MsgChannelEof = 96;
  private const byte MsgChannelClose = 97;
  private const byte MsgChannelRequest = 98;
  private const byte MsgChannelSuccess = 99;
  private const byte MsgChannelFailure = 100;

  /// <summary>
  /// Values held in m. bj sets KexInitSent, and b7 moves to KexNegotiated on the remote KEXINIT.
  /// NEWKEYS is accepted only in KexKeysExchanged and moves to KexComplete. Ordinary sends block
  /// until KexComplete.
  /// </summary>
  private const int KexInitSent = 0;
  private const int KexNegotiated = 1;
  private const int KexKeysExchanged = 2;
  private const int KexComplete = 3;

  public abstract void bx(ipe81hs value);
  public abstract void by(ipe81hs value);
  public abstract void b0(string localVersion);
  public abstract void b1(string remoteVersion);
  public abstract void b2(byte[] localKexInit);
  public abstract void b3(byte[] remoteKexInit);
  public abstract void bz();
  protected internal abstract void b5();
  protected internal abstract void b6();
  protected internal abstract string bw(string[] localAlgorithms, string[] remoteAlgorithms);
  protected internal abstract void b9(ipe81gm channel);
  protected internal abstract void ca(ipe81gm channel, ipe81jb message);
  protected internal abstract void b8(ipe81gm channel);
  protected internal abstract void cb(ipe81gm channel, string requestType, ipe81jb message, bool[] handled);
  protected internal abstract void cc(ipe81gm channel, string requestType, ipe81jb message);
  protected internal abstract void cd(string text);

  /// <summary>
  /// Checks a version line against the pattern afx held by versionPattern; aw applies it to remote
  /// lines and ab to the configured local line.
  /// </summary>
  public static bool a(string version) {
    return versionPattern.a(version);
  }

  /// <summary>
  /// Messages that b7 did not handle, in arrival order; a5 takes them from the front.
  /// </summary>
  private ipe81g pendingPackets = new ipe81g();
  /// <summary>
  /// When true, aw throws on a remote version line that fails a(string); when false, it reports the
  /// error through f and reads the next line instead.
  /// </summary>
  protected internal bool aga = true;
  protected internal string agb = null;
  protected internal string g = "";
  protected internal string agc = "";
  /// <summary>
  /// Open channels keyed by the decimal string of their local id. x adds entries, a(ipe81jb, bool)
  /// looks them up, and channel close or open failure removes them.
  /// </summary>
  protected internal Hashtable i = new Hashtable();
  /// <summary>
  /// Last channel id handed out; x starts probing for a free id from here.
  /// </summary>
  protected internal int j = 0;
  /// <summary>
  /// Window granted to each new channel and the level b(ipe81gm) tops the window back up to;
  /// together with maxPacketSize it also bounds incoming packet lengths in e4.
  /// </summary>
  private int maxWindowSize = (1024 * 1024);
  private int maxPacketSize = (1024 * 32);
  protected internal int m = 0;
  protected internal bool n = false;
  /// <summary>
  /// Compared against bytesSinceKex after every packet sent or received once KexComplete is
  /// reached; the default is 1,073,741,824 bytes.
  /// </summary>
  private long renegotiationThreshold = (1024L * 1024 * 1024);
  private long bytesSinceKex = 0;
  private String[] kexAlgorithms = ipe81gp.z;
  private String[] hostKeyAlgorithms = ipe81gp.ad;
  private String[] encryptionAlgorithms = ipe81gp.aa;
  private String[] macAlgorithms = ipe81gp.ac;
  private String[] compressionAlgorithms = ipe81gp.ab;
  private ipe81i certificate = null;
  protected internal ipe81hs age = null;
  protected internal ipe81hs agf = null;
  protected internal ipe81hs agg = null;
  protected internal ipe81hs agh = null;
  protected internal ipe81hs agi = null;
  protected internal ipe81hs agj = null;
  protected internal ipe81hs agk = null;
  protected internal HashAlgorithm agl = null;
  protected internal byte[] agm = null;
  protected internal byte[] agn = null;
  protected internal String ag = "";
  protected internal String ah = "";
  protected internal byte[] ai = null;
  protected internal byte[] aj = null;
  protected internal byte[] ak = null;
  /// <summary>
  /// sending serialises packet writes and waitingForReply marks a pending c(byte[]); d9 waits for
  /// both to clear. closing keeps d9 from entering its wait twice.
  /// </summary>
  private bool sending = false;
  private bool waitingForReply = false;
  private bool closing = false;
  protected internal string ao = null;
  protected internal byte[] ago = null;
  protected internal byte[] agp = null;
  protected internal string ar = null;
  protected internal byte[] @as = null;
  public String at = null;
  protected internal string agq = null;
  protected internal byte[] agr = null;
  protected internal byte[] ags = null;
  protected internal string agt = null;
  protected internal byte[] agu = null;
  public String agv = null;
  /// <summary>
  /// Per-direction cipher state. bu sets both block sizes to 8, so unencrypted framing still reads
  /// an 8-byte first chunk to learn the packet length.
  /// </summary>
  private ICryptoTransform encryptor = null;
  private int encryptBlockSize = 0;
  private ICryptoTransform decryptor = null;
  private int decryptBlockSize = 0;
  /// <summary>
  /// Holds one incoming packet while it is reassembled; e4 swaps in a larger array when a packet
  /// does not fit.
  /// </summary>
  private byte[] inputBuffer = new byte[1024 * 64];
  /// <summary>
  /// Receive progress: 0 starts a packet, 1 reads the first cipher block, 2 reads the rest of the
  /// packet, and 3 means only MAC bytes remain.
  /// </summary>
  private int readState = 0;
  private int packetLength = 0;
  private int bufferedCount = 0;
  private int decryptedCount = 0;
  private KeyedHashAlgorithm outgoingMac = null;
  private KeyedHashAlgorithm incomingMac = null;
  private int outgoingMacLength = 0;
  private int incomingMacLength = 0;
  private byte[] receivedMac = ipe81cg.la;
  private int receivedMacCount = 0;
  /// <summary>
  /// Packet counters mixed into each MAC, counting packets since bu reset them to 0.
  /// </summary>
  private int sendSequence = 0;
  private int receiveSequence = 0;
  private SshDeflater compressor = null;
  private byte[] compressBuffer = ipe81cg.la;
  private bool compressHeaderSent = false;
  private SshInflater decompressor = null;
  private byte[] decompressBuffer = ipe81cg.la;
  private bool decompressHeaderRead = false;
  /// <summary>
  /// Configures the base connection before any traffic, then calls bv. Because bv is virtual, an
  /// override runs before the body of a derived constructor.
  /// </summary>
  public ipe81g3(Object owner, Socket socket, Object state)
  : base(owner, socket, state) {
    x(false);
    p(1024 * 64);
    r(false);
    q(true);
    dv(60);

    bv();
  }

  // Configuration methods
  public String ba() {
    return c5();
  }
  public int a1() {
    return bo();
  }
  public String az() {
    return ipe81bl.a(",", compressionAlgorithms);
  }
  public String a8() {
    return ipe81bl.a(",", encryptionAlgorithms);
  }
  public String ap() {
    return ipe81bl.a(",", kexAlgorithms);
  }
  public String bc() {
    return ipe81bl.a(",", macAlgorithms);
  }
  public String a3() {
    return ipe81bl.a(",", hostKeyAlgorithms);
  }
  public ipe81i aq() {
    return certificate;
  }
  public String a9() {
    return agb;
  }
  public Hashtable bn() {
    return i;
  }
  public void z(String value) {
    an(value);
  }
  public void h(int value) {
    ((ipe81g6)this).j(value);
  }
  public void v(String value) {
    d(ipe81bl.a(value, ",", true));
  }
  public void af(String value) {
    e(ipe81bl.a(value, ",", true));
  }
  public void ad(String value) {
    c(ipe81bl.a(value, ",", true));
  }
  public void aa(String value) {
    a(ipe81bl.a(value, ",", true));
  }
  public void y(String value) {
    b(ipe81bl.a(value, ",", true));
  }
  public void d(String[] algorithms) {
    compressionAlgorithms = ipe81gp.e(algorithms);
  }
  public void e(String[] algorithms) {
    encryptionAlgorithms = ipe81gp.d(algorithms);
  }
  public void c(String[] algorithms) {
    kexAlgorithms = ipe81gp.c(algorithms);
  }
  public void a(String[] algorithms) {
    macAlgorithms = ipe81gp.b(algorithms);
  }
  public void b(String[] algorithms) {
    hostKeyAlgorithms = ipe81gp.a(algorithms);
  }
  public void b(ipe81i cert) {
    if (cert != null && !cert.i()) {
      throw new ipe81dd(223, "SSLCert must have a private key.");
    }
    certificate = cert;
  }
  public void ab(String version) {
    if (!a(version)) {
      String message = "Unrecognized remote SSH version string format: " + version;
      throw new ipe81dd(1002, message);
    }
    agb = version;
  }

  // Overridden from ipe81cg
  protected internal override String ez(ipe81dn config) {
    if (config.a("X")) {
      if (config.c()) {
        return a6();
      } else {
        ac(config.a());
      }
    } else if (config.a("SendLocalKeysAfterRemoteKeys")) {
      if (config.c()) {
        return "" + av();
      } else {
        f(config.e());
      }
    } else if (config.a("FailOnBadSSHVersion")) {
      if (config.c()) {
        return "" + aga;
      } else {
        aga = config.e();
      }
    } else if (config.a("SSHVersion")) {
      if (config.c()) {
        return a9();
      } else {
        ab(config.a());
      }
    } else if (config.a("KeyRenegotiationThreshold")) {
      if (config.c()) {
        return "" + a2();
      } else {
        c(config.f());
      }
    } else if (config.a("MaxWindowSize")) {
      if (config.c()) {
        return "" + maxWindowSize;
      } else {
        maxWindowSize = config.b();
      }
    } else if (config.a("MaxPacketSize")) {
      if (config.c()) {
        return "" + maxPacketSize;
      } else {
        maxPacketSize = config.b();
      }
    } else if (config.a("SSHKeyRenegotiate") && config.c()) {
      au();
    } else if (config.a("SSHEncryptionAlgorithms")) {
      if (config.c()) {
        return a8();
      } else {
        af(config.a());
      }
    } else if (config.a("SSHMacAlgorithms")) {
      if (config.c()) {
        return bc();
      } else {
        aa(config.a());
      }
    } else if (config.a("SSHCompressionAlgorithms")) {
      if (config.c()) {
        return az();
      } else {
        v(config.a());
      }
    } else if (config.a("SSHKeyExchangeAlgorithms")) {
      if (config.c()) {
        return ap();
      } else {
        ad(config.a());
      }
    } else if (config.a("SSHPublicKeyAlgorithms")) {
      if (config.c()) {
        return a3();
      } else {
        y(config.a());
      }
    } else {
      return base.ez(config);
    }

    return ipe81cg.d;
  }
  // END Overridden from ipe81cg

  // Encode/Decode Methods
  public static ipe81jb a(byte messageType) {
    ipe81jb message = new ipe81jb();
    message.e(0);
    message.i(0);
    message.a(messageType);
    return message;
  }

  /// <summary>
  /// Hook run once from the constructor; empty here.
  /// </summary>
  protected internal virtual void bv() {
  }

  protected internal void c(ipe81jb message) {
    b(message, false);
  }

  /// <summary>
  /// Sends one packet. Callers wait until no other send is in progress and, unless
  /// duringKeyExchange is set, until key exchange is complete; key-exchange messages themselves
  /// must pass true or they would wait forever. Framing and encryption happen outside the lock, so
  /// only the write and the counter updates are serialised again.
  /// </summary>
  protected internal void b(ipe81jb message, bool duringKeyExchange) {
    lock (((ipe81cg)this).x) {
      while (sending) {
        dv();
      }
      if (!duringKeyExchange) {
        while (m != KexComplete) {
          dv();
        }
      }
      sending = true;
    }

    byte[] packet = null;
    int payloadLength = message.a();
    int paddedLength = 0;
    int paddingLength = 0;

    try {
      // With compression on, the header bytes go out once per compressor, ahead of the first
      // compressed payload. Only the bytes after offset 5 are compressed, and payloadLength
      // becomes 5 plus the compressed size.
      if (compressor != null) {
        int compressedLength = 0;
        if (!compressHeaderSent) {
          Array.Copy(zlibHeader, 0, compressBuffer, 0, zlibHeader.Length);
          compressedLength += zlibHeader.Length;
          compressHeaderSent = true;
        }
        byte[] payload = message.i();
        compressor.b(payload, 5, payloadLength - 5);
        do {
          compressor.c();
          compressedLength += compressor.a(compressBuffer, compressedLength, compressBuffer.Length - compressedLength);
        } while (!compressor.h());
        compressedLength += compressor.c(compressBuffer, compressedLength, compressBuffer.Length - compressedLength);
        payloadLength = 5 + compressedLength;
      }

      // The amount passed to ipe81bl.a is never below 16 and always leaves at least 4 bytes beyond
      // the payload. paddingLength is whatever the result adds to payloadLength, and the length
      // field stores paddedLength - 4 because it does not count its own four bytes.
      paddedLength = ipe81bl.a(Math.Max(payloadLength + 4, 16), encryptBlockSize);
      paddingLength = paddedLength - payloadLength;
      packet = new byte[paddedLength + outgoingMacLength];
      ipe81bl.a((long)(paddedLength - 4), packet, 0, 4);
      packet[4] = (byte)paddingLength;

      if (compressor != null) {
        Array.Copy(compressBuffer, 0, packet, 5, payloadLength - 5);
      } else {
        message.a(5, payloadLength - 5, packet, 5);
      }

      // Fills the padding region that follows the payload.
      ipe81h9.a(packet, paddedLength - paddingLength, paddingLength);

      // The MAC covers the sequence number and then the whole padded packet before encryption. It
      // is written after paddedLength and cut to outgoingMacLength; the encryptor only touches the
      // first paddedLength bytes, so the MAC stays unencrypted.
      if (outgoingMac != null) {
        outgoingMac.Initialize();
        byte[] sequenceBytes = ipe81bl.a(sendSequence);
        outgoingMac.TransformBlock(sequenceBytes, 0, sequenceBytes.Length, sequenceBytes, 0);
        outgoingMac.TransformBlock(packet, 0, paddedLength, packet, 0);
        outgoingMac.TransformFinalBlock(new byte[0], 0, 0);
        Array.Copy(ipe81h9.a(outgoingMac), 0, packet, paddedLength, outgoingMacLength);
      }

      if (encryptor != null) {
        encryptor.TransformBlock(packet, 0, paddedLength, packet, 0);
      }
    } catch(Exception ex) {
      String msg = "Error encrypting packet: " + ipe81dd.c(ex);
      lock (((ipe81cg)this).x) {
        sending = false;
        ipe81id.a(((ipe81cg)this).x);
      }
      c(false, false);
      throw new ipe81dd(ex, 1014, msg);
    }

    lock (((ipe81cg)this).x) {
      try {
        ns.a(packet, 0, paddedLength + outgoingMacLength, 1);
      } catch(Exception ex) {
        sending = false;
        ipe81id.a(((ipe81cg)this).x);
        c(false, false);
        String msg = "Error sending packet: " + ipe81dd.c(ex);
        throw new ipe81dd(ex, 1000, msg);
      }

      // The sequence number advances only after a successful write, keeping it aligned with what
      // the peer received.
      sendSequence++;
      sending = false;

      // sending is already false, so the bj call made while still holding the lock can send its
      // KEXINIT without waiting on itself. bytesSinceKex counts padded lengths without the MAC.
      if (m == KexComplete) {
        bytesSinceKex += paddedLength;
        if (bytesSinceKex >= renegotiationThreshold) {
          cd("Key renegotiation threshold passed. Beginning key renegotiation.");
          bj();
        }
      }

      ipe81id.a(((ipe81cg)this).x);
    }
  }

  /// <summary>
  /// Closes the connection only after any send or reply wait in progress has finished; closing
  /// stops a nested call from waiting again.
  /// </summary>
  internal override void d9() {
    lock (((ipe81cg)this).x) {
      if (!closing) {
        closing = true;
        while (sending || waitingForReply)
          dv();
      }

      base.d9();
      closing = false;

      ipe81id.a(((ipe81cg)this).x);
    }
  }

  // utility methods
  protected internal ipe81jb a5() {
    lock (((ipe81cg)this).x) {
      while (pendingPackets.a() == 0) {
        dv();
        if (!bf()) {
          string message = "Encountered error while waiting for packet: remote end disconnected.";
          throw new ipe81dd(1001, message);
        }
      }
      try {
        return (ipe81jb)pendingPackets.b(0);
      } finally {
        pendingPackets.c(0);
      }
    }
  }

  /*
           * Authenticates the signed byte array using the provided public key.
           */
  protected internal bool a(ipe81i key, String algorithm, byte[] signatureBlob, byte[] data) {

    ipe81jb mg = new ipe81jb(signatureBlob);
    String af = mg.h();

    if (algorithm.Length > 0 && !algorithm.Equals(af)) {
      string[] parts = new string[5];
      parts[0] = "Cannot verify signature: found public key algorithm \"";
      parts[1] = af;
      parts[2] = "\" while parsing signature blob; expected \"";
      parts[3] = algorithm;
      parts[4] = "\".";
      String msg = string.Concat(parts);
      throw new ipe81dd(1010, msg);
    }

    byte[] encoding = mg.g();
    Object publicKeyParams = a(key);

    return ipe81h9.b(publicKeyParams, encoding, data, "SHA1");
  }

  /// <summary>
  /// Drops one leading zero byte from the integer's encoding, so a 129-byte encoding starting with
  /// 0 becomes the 128 magnitude bytes the parameter structures take.
  /// </summary>
  private static byte[] toUnsignedBytes(ipe81hs value) {
    if (value == null) {
      return null;
    }

    byte[] bytes = value.k();

    if (bytes[0] == 0) {
      bytes = ipe81bl.h(bytes, 1, bytes.Length - 1);
    }

    return bytes;
  }

  /// <summary>
  /// Converts the key to RSAParameters when ai() is 1 and to DSAParameters otherwise, returning
  /// null when neither half of the key is present. Private-key values are applied after public
  /// ones, so they take precedence where both set the same field.
  /// </summary>
  protected internal static Object a(ipe81i key) {
    if (key.ai() == 1) {
      // RSA
      RsaPrivateKey mp = (RsaPrivateKey)key.j();
      RsaPublicKey mn = (RsaPublicKey)key.ay();

      if (mp == null && mn == null) {
        return null;
      }

      RSAParameters rsaKey = new RSAParameters();

      if (mn != null) {
        rsaKey.Modulus = toUnsignedBytes(mn.bo());
        rsaKey.Exponent = toUnsignedBytes(mn.a1());
      }

      if (mp != null) {
        rsaKey.Modulus = toUnsignedBytes(mp.bo());
        rsaKey.D = toUnsignedBytes(mp.bn());

        // Only a CRT private key carries the exponent and CRT factors; a plain private key leaves
        // them unset unless the public half supplied the exponent.
        if (mp is RsaCrtPrivateKey) {
          RsaCrtPrivateKey ms = (RsaCrtPrivateKey)mp;
          rsaKey.Exponent = toUnsignedBytes(ms.w());
          rsaKey.P = toUnsignedBytes(ms.x());
          rsaKey.Q = toUnsignedBytes(ms.y());
          rsaKey.DP = toUnsignedBytes(ms.z());
          rsaKey.DQ = toUnsignedBytes(ms.aa());
          rsaKey.InverseQ = toUnsignedBytes(ms.ab());
        }
      }

      return rsaKey;
    } else {
      // DSA
      DsaPrivateKey mq = (DsaPrivateKey)key.j();
      ipe81h mo = (ipe81h)key.ay();

      if (mq == null && mo == null) {
        return null;
      }

      DSAParameters dsaKey = new DSAParameters();

      ipe81ah mr = null;

      if (mo != null) {
        dsaKey.Y = toUnsignedBytes(mo.a4());
        mr = mo.ff();
      }

      if (mq != null) {
        dsaKey.X = toUnsignedBytes(mq.fe());
        if (mo == null) {
          mr = mq.ff();
        }
      }

      // Domain parameters come from the public key when present, otherwise from the private key.
      if (mr != null) {
        dsaKey.P = toUnsignedBytes(mr.a9());
        dsaKey.G = toUnsignedBytes(mr.bb());
        dsaKey.Q = toUnsignedBytes(mr.ba());
      }

      return dsaKey;
    }
  }

  /*
           * Signs the given byte array with the server's private key.
           */
  protected internal void a(ipe81jb message, byte[] data) {
    try {
      Object nativeKey = a(certificate);
      String signName = "";
      if (nativeKey is RSAParameters) {
        signName = ipe81gp.x;
      } else {
        signName = ipe81gp.y;
      }

      byte[] mh = ipe81h9.b(nativeKey, data, "SHA1");
      message.e(signName.Length + mh.Length + 8);
      message.b(signName);
      message.a(mh);
    } catch(CryptographicException ex) {
      String msg = "Cannot sign data: " + ipe81dd.c(ex);
      throw new ipe81dd(1013, msg);
    }
  }

  /// <summary>
  /// Sends buffer as channel data in pieces that fit both the channel's packet size and the remote
  /// window, blocking while the window is 0. It throws 1001 if the connection drops while waiting.
  /// </summary>
  protected internal void a(ipe81gm channel, byte[] buffer, int offset, int length) {
    lock (((ipe81cg)this).x) {
      int sent = 0, chunk = 0;
      while (sent < length) {
        while (channel.c() == 0) {
          dv();
          if (!bf()) {
            string message = "Cannot send channel data: remote end disconnected before adjusting window.";
            throw new ipe81dd(1001, message);
          }
        }

        // For example, 100000 bytes with channel.b() at 32768 and a large window give a first
        // chunk of min(100000, 32720) = 32720. The window is then reduced by that amount through
        // channel.b(chunk).
        chunk = Math.Min(length - sent, channel.b() - 48);
        chunk = (int)Math.Min(chunk, channel.c());

        ipe81jb jm = a(MsgChannelData);
        jm.e(channel.j());
        jm.a(buffer, offset + sent, chunk);

        c(jm);

        channel.b(chunk);

        sent += chunk;
      }
    }
  }

  /// <summary>
  /// Waits for the first queued message whose type is in expectedTypes, passing any other message
  /// to b7 first so channel traffic keeps flowing. The finally block clears waitingForReply even on
  /// error, which d9 depends on.
  /// </summary>
  protected internal ipe81jb c(byte[] expectedTypes) {
    waitingForReply = true;
    ipe81jb reply = null;

    lock (((ipe81cg)this).x) {
      try {
        while (waitingForReply) {
          reply = a5();
          if (reply != null) {
            int index = 0;
            while (index < expectedTypes.Length && waitingForReply) {
              waitingForReply = a(reply) != expectedTypes[index];
              index++;
            }

            if (waitingForReply) {
              b7(reply);
            }
          }
        }
      } finally {
        waitingForReply = false;
        ipe81id.a(((ipe81cg)this).x);
      }
    }
    return reply;
  }

  protected internal ipe81jb a(ipe81jb message, byte expectedType) {
    return b(message, new byte[] {expectedType});
  }

  /// <summary>
  /// Sends and then waits under one lock; C# locks are re-entrant, so the nested locks in
  /// c(message) and c(byte[]) do not block.
  /// </summary>
  protected internal ipe81jb b(ipe81jb message, byte[] expectedTypes) {
    lock (((ipe81cg)this).x) {
      c(message);
      return c(expectedTypes);
    }
  }

  /// <summary>
  /// Starts a connection from scratch. It re-normalises the algorithm lists, clears the sequence
  /// numbers, ciphers, MACs, compression, receive state, key-exchange values, channels and queue,
  /// and then runs bd, the version exchange in aw, and the first key exchange in au, in that order.
  /// </summary>
  protected internal virtual void bu() {
    kexAlgorithms = ipe81gp.c(kexAlgorithms);
    hostKeyAlgorithms = ipe81gp.a(hostKeyAlgorithms);
    encryptionAlgorithms = ipe81gp.d(encryptionAlgorithms);
    macAlgorithms = ipe81gp.b(macAlgorithms);
    compressionAlgorithms = ipe81gp.e(compressionAlgorithms);
    sendSequence = 0;
    receiveSequence = 0;
    encryptor = null;
    decryptor = null;
    outgoingMac = null;
    incomingMac = null;
    outgoingMacLength = 0;
    incomingMacLength = 0;
    receivedMacCount = 0;
    compressBuffer = ipe81cg.la;
    decompressBuffer = ipe81cg.la;
    receivedMac = ipe81cg.la;
    compressor = null;
    decompressor = null;
    compressHeaderSent = false;
    decompressHeaderRead = false;
    readState = 0;
    packetLength = 0;
    bufferedCount = 0;
    decryptedCount = 0;
    encryptBlockSize = 8;
    decryptBlockSize = 8;
    age = null;
    agf = null;
    agg = null;
    agi = null;
    agj = null;
    agh = null;
    agl = null;
    agm = null;
    agn = null;
    ag = "";
    ah = "";
    ai = null;
    aj = null;
    ak = null;
    j = 0;
    this.i.Clear();
    this.pendingPackets.Clear();
    bd();
    aw();
    au();
  }

  /// <summary>
  /// Sends the local version line and reads remote lines until one matches the version pattern. The
  /// base reading mode is switched around this loop with base.e and u, and restored afterwards.
  /// </summary>
  protected internal void aw() {
    b0(agb);
    cd("Sending local version: \"" + agb + "\".");

    be(agb);

    base.e(ipe81cg.l);
    u(true);

    String mg = null;
    while (true) {
      mg = dl();

      if (!a(mg)) {
        String message = "Unrecognized remote SSH version string format: " + mg;
        ipe81dd error = new ipe81dd(1002, message);
        if (aga) {
          throw error;
        } else {
          f(error);
        }
      } else {
        break;
      }
    }
    cd("Read remote version string: \"" + mg + "\".");
    b1(mg);
    u(false);
    base.e(ipe81cg.la);
  } // END aw

  /// <summary>
  /// Builds and sends the local KEXINIT. The same local list is offered for both directions of
  /// cipher, MAC and compression, and the language lists are empty. The first-kex-packet-follows
  /// flag is false, matching b4, which rejects guessed packets. The payload from offset 5 is
  /// recorded through b2 before sending.
  /// </summary>
  protected internal void bj() {
    // 7.1 Algorithm Negotiation

    cd("Preparing algorithm negotiation.");

    ipe81jb mk = a(MsgKexInit);
    mk.a(16);
    mk.b(ipe81bl.a(kexAlgorithms, ","));
    mk.b(ipe81bl.a(hostKeyAlgorithms, ","));
    mk.b(ipe81bl.a(encryptionAlgorithms, ","));
    mk.b(ipe81bl.a(encryptionAlgorithms, ","));
    mk.b(ipe81bl.a(macAlgorithms, ","));
    mk.b(ipe81bl.a(macAlgorithms, ","));
    mk.b(ipe81bl.a(compressionAlgorithms, ","));
    mk.b(ipe81bl.a(compressionAlgorithms, ","));
    mk.b("");
    mk.b("");
    mk.a(false);
    mk.a(ipe81cg.la);

    b2(mk.g(5));

    m = KexInitSent;

    cd("Sending local enabled algorithm list.");

    // Passes true so this send is not held back by the key exchange it starts.
    b(mk, true);
  } // END bj

  public void b(byte[] value) {
    ak = value;
  }
  public ipe81hs bb() {
    return agi;
  }
  /// <summary>
  /// Sets agg from a hexadecimal string, the form the X setting uses.
  /// </summary>
  public void ac(String value) {
    b(new ipe81hs(value, 16));
  }
  public String a6() {
    return agg != null ? agg.k(16) : "";
  }

  /// <summary>
  /// Picks the group constants, generator 2, and hash for the negotiated kex algorithm. It then
  /// generates mk / 8 bytes through ipe81h9.a, 128 for the first match and 256 for the second, and
  /// passes them to b(ipe81hs).
  /// </summary>
  public void bk() {
    int mk = 0;
    if (g.Equals(ipe81gp.j)) {
      age = new ipe81hs(ipe81gp.ajj, 16);
      agf = new ipe81hs("2", 10);
      mk = 1024;
      agl = new ipe81j7();
    } else if (g.Equals(ipe81gp.k)) {
      age = new ipe81hs(ipe81gp.f, 16);
      agf = new ipe81hs("2", 10);
      mk = 2048;
      agl = new ipe81j7();
    }

    b(new ipe81hs(ipe81h9.a(mk / 8)));
  }
  /// <summary>
  /// Stores agg and hands agf.b(agg, age) to bx.
  /// </summary>
  public void b(ipe81hs value) {
    agg = value;
    bx(agf.b(agg, age));
  }

  /// <summary>
  /// Parses the remote KEXINIT after recording it with b3 and skipping its 16-byte leading field.
  /// Each local list is negotiated against the matching remote list in the order the message
  /// carries them, with client-to-server values before server-to-client ones. Both language lists
  /// are read and ignored.
  /// </summary>
  protected internal virtual void b4(ipe81jb message) {
    cd("Reading remote enabled algorithm list.");

    b3(message.j());
    message.b(16);

    g = negotiateAlgorithm(kexAlgorithms, ipe81bl.a(message.h(), ","), "key exchange");
    agc = negotiateAlgorithm(hostKeyAlgorithms, ipe81bl.a(message.h(), ","), "server host key");
    ao = negotiateAlgorithm(encryptionAlgorithms, ipe81bl.a(message.h(), ","), "client encryption");
    agq = negotiateAlgorithm(encryptionAlgorithms, ipe81bl.a(message.h(), ","), "server encryption");
    ar = negotiateAlgorithm(macAlgorithms, ipe81bl.a(message.h(), ","), "client MAC");
    agt = negotiateAlgorithm(macAlgorithms, ipe81bl.a(message.h(), ","), "server MAC");
    at = negotiateAlgorithm(compressionAlgorithms, ipe81bl.a(message.h(), ","), "client compression");
    agv = negotiateAlgorithm(compressionAlgorithms, ipe81bl.a(message.h(), ","), "server compression");
    message.h();
    message.h();

    bool guessedPacketSupport = message.b();

    if (guessedPacketSupport) {
      string error = "Guessed packets are unsupported.";
      throw new ipe81dd(1004, error);
    }

    bk();

    cd("Algorithm negotiation complete.");
  }

  public void f(bool value) {
    n = value;
  }
  public bool av() {
    return n;
  }
  public void c(long value) {
    renegotiationThreshold = value;
  }
  public long a2() {
    return renegotiationThreshold;
  }
  /// <summary>
  /// Sends KEXINIT and blocks until b7 sets KexComplete, throwing 1001 if the connection drops
  /// first.
  /// </summary>
  protected internal void au() {
    string message;
    lock (((ipe81cg)this).x) {
      cd("Beginning key exchange.");

      bj();

      r(true);

      while (m != KexComplete) {
        if (!bf()) {
          message = "Other end disconnected during key negotiation.";
          throw new ipe81dd(1001, message);
        }
        dv();
      }
    }
  } // END au

  /// <summary>
  /// Hashes, with agl, ag, ah, ai, aj and ak followed by the encodings of agi, agj and agh. agn
  /// takes only the first result, so it keeps the hash of the first exchange until bu clears it.
  /// </summary>
  protected internal void a7() {
    bz();

    ipe81jb mk = new ipe81jb();
    mk.b(ag);
    mk.b(ah);
    mk.a(ai);
    mk.a(aj);
    mk.a(ak);
    mk.a(agi.k());
    mk.a(agj.k());
    mk.a(agh.k());

    try {
      agm = agl.ComputeHash(mk.j());
    } catch(CryptographicException ex) {
      String msg = "Failed to generate exchange hash: " + ipe81dd.c(ex);
      throw new ipe81dd(1011, msg);
    }

    if (agn == null) {
      agn = agm;
    }
  }

  /// <summary>
  /// Compute the hashes on first use; agm is cleared only in bu.
  /// </summary>
  public byte[] ax() {
    if (agm == null) {
      a7();
    }
    return agm;
  }
  public byte[] bl() {
    if (agn == null) {
      a7();
    }
    return agn;
  }

  /// <summary>
  /// Derives six values, each sized by ipe81kk for its negotiated algorithm. Letters A, C and E
  /// feed the client-to-server cipher IV, cipher key and MAC key; B, D and F feed the
  /// server-to-client ones.
  /// </summary>
  protected internal void bm() {
    agp = a('A', ipe81kk.c(ao));
    ago = a('C', ipe81kk.b(ao));
    @as = a('E', ipe81kk.a(ar));
    ags = a('B', ipe81kk.c(agq));
    agr = a('D', ipe81kk.b(agq));
    agu = a('F', ipe81kk.a(agt));
  }

  /// <summary>
  /// The first block is the hash of the shared secret, exchange hash, key letter and agn. Further
  /// blocks hash the secret, exchange hash and all key bytes so far, until length is filled. With a
  /// 20-byte digest and length 32, the loop copies 12 more bytes once, and filled reaches 40 and
  /// stops.
  /// </summary>
  public byte[] a(char keyId, int length) {
    try {
      byte[] key = new byte[length];

      byte[] exchangeHash = ax();
      byte[] sharedSecret = agh.k();
      ipe81jb input = new ipe81jb();
      input.a(sharedSecret);
      input.b(exchangeHash);
      input.a((byte)keyId);
      input.b(agn);

      byte[] digest = agl.ComputeHash(input.j());
      int filled = Math.Min(digest.Length, length);

      Array.Copy(digest, 0, key, 0, filled);

      while (filled < key.Length) {
        input = new ipe81jb();
        input.a(sharedSecret);
        input.b(exchangeHash);
        input.b(key, 0, filled);

        digest = agl.ComputeHash(input.j());
        Array.Copy(digest, 0, key, filled, Math.Min(length - filled, digest.Length));

        filled += digest.Length;
      }

      return key;
    } catch(CryptographicException ex) {
      String msg = "Failed to calculate key '" + keyId + "': " + ipe81dd.c(ex);
      throw new ipe81dd(1012, msg);
    }
  }

  /// <summary>
  /// Installs the outgoing cipher in CBC mode without padding, plus its MAC and optional zlib
  /// compressor. The packet block size is taken from the new encryptor, so later padding follows
  /// it.
  /// </summary>
  protected internal void a(String cipher, byte[] iv, byte[] key,
      String mac, byte[] macKey, String compression) {

    SymmetricAlgorithm sa;
    try {
      sa = ipe81h9.e(cipher);
      ipe81h9.a(sa, CipherMode.CBC);
      ipe81h9.a(sa, PaddingMode.None);
      encryptor = sa.CreateEncryptor(key, iv);
      encryptBlockSize = ipe81h9.b(encryptor);

      if (mac.Equals("none")) {
        outgoingMac = null;
        outgoingMacLength = 0;
      } else {
        // The MAC length is the hash size in bits divided by 8, unless the name contains "-96";
        // hmac names such as "x-96" therefore give 96 / 8 = 12 bytes.
        outgoingMac = ipe81h9.b(ipe81bl.a("", ipe81bl.a(mac, "-"), 0, 2));
        ipe81h9.a(outgoingMac, macKey);
        outgoingMacLength = ipe81h9.b((HashAlgorithm)outgoingMac);
        if (mac.IndexOf("-96") > -1) {
          outgoingMacLength = 96;
        }
        outgoingMacLength /= 8;
      }

      if (compression.Equals("zlib")) {
        compressor = new SshDeflater();
        compressBuffer = new byte[1024 * 64];
      } else {
        compressor = null;
        compressBuffer = null;
      }

      compressHeaderSent = false;
    } catch(CryptographicException ex) {
      String msg = "Error calculating encryption keyset: " + ipe81dd.c(ex);
      throw new ipe81dd(1006, msg);
    }
  }

  /// <summary>
  /// Incoming counterpart of the method above. It installs the decryptor, MAC and inflater, and
  /// sizes receivedMac to the new MAC length so e4 collects exactly that many bytes per packet.
  /// </summary>
  protected internal void b(String cipher, byte[] iv, byte[] key,
      String mac, byte[] macKey, String compression) {

    SymmetricAlgorithm sa;
    try {
      sa = ipe81h9.e(cipher);
      ipe81h9.a(sa, CipherMode.CBC);
      ipe81h9.a(sa, PaddingMode.None);
      decryptor = sa.CreateDecryptor(key, iv);
      decryptBlockSize = ipe81h9.b(decryptor);

      if (mac.Equals("none")) {
        incomingMac = null;
        incomingMacLength = 0;
      } else {
        incomingMac = ipe81h9.b(ipe81bl.a("", ipe81bl.a(mac, "-"), 0, 2));
        ipe81h9.a(incomingMac, macKey);
        incomingMacLength = ipe81h9.b((HashAlgorithm)incomingMac);
        if (mac.IndexOf("-96") > -1) {
          incomingMacLength = 96;
        }
        incomingMacLength /= 8;
      }
      receivedMac = new byte[incomingMacLength];

      if (compression.Equals("zlib")) {
        decompressor = new SshInflater();
        decompressBuffer = new byte[1024 * 64];
      } else {
        decompressor = null;
        decompressBuffer = null;
      }

      decompressHeaderRead = false;
    } catch(CryptographicException ex) {
      String msg = "Error calcluating decryption keyset: " + ipe81dd.c(ex);
      throw new ipe81dd(1006, msg);
    }
  }

  /// <summary>
  /// Returns the certificate's key type, or 0 when there is no certificate or it has no private
  /// key.
  /// </summary>
  protected internal int ay() {
    if (certificate == null || !certificate.i()) {
      return 0;
    } else {
      return certificate.ai();
    }
  }

  /// <summary>
  /// Encodes the certificate's public key as a blob. RSA holds the algorithm name, exponent and
  /// modulus; DSA holds the name, P, Q, G and Y. Each value is rebuilt from its magnitude bytes as
  /// a positive integer.
  /// </summary>
  protected internal byte[] a4() {
    ipe81jb mk = new ipe81jb();

    Object nativeKey = a(certificate);

    if (nativeKey is RSAParameters) {
      RSAParameters rsaKey = (RSAParameters)nativeKey;

      mk.b(ipe81gp.x);
      mk.a(new ipe81hs(1, rsaKey.Exponent).k());
      mk.a(new ipe81hs(1, rsaKey.Modulus).k());
    } else {
      DSAParameters dsaKey = (DSAParameters)nativeKey;

      mk.b(ipe81gp.y);
      mk.a(new ipe81hs(1, dsaKey.P).k());
      mk.a(new ipe81hs(1, dsaKey.Q).k());
      mk.a(new ipe81hs(1, dsaKey.G).k());
      mk.a(new ipe81hs(1, dsaKey.Y).k());
    }

    return mk.j();
  }

  protected internal ipe81gm ae(String type) {
    return a(type, (Object[])null);
  }
  /// <summary>
  /// Allocates a local channel, then opens it on the remote side; the channel stays in i unless the
  /// open fails.
  /// </summary>
  protected internal ipe81gm a(String type, Object[] args) {
    ipe81gm mk = x(type);
    a(mk, args);
    return mk;
  }
  /// <summary>
  /// Sends CHANNEL_OPEN and waits for confirmation or failure. For "direct-tcpip" args must hold a
  /// string, an int, a string and an int, in that order. On confirmation the channel is updated
  /// from the reply and b8 runs; on failure it is removed from i and 1020 is thrown.
  /// </summary>
  public void a(ipe81gm channel, Object[] args) {
    String type = channel.d();

    ipe81jb mk = a(MsgChannelOpen);
    mk.b(type);
    mk.e(channel.h());
    mk.e(channel.i());
    mk.e(channel.f());

    if (ipe81bl.c(type, "direct-tcpip")) {
      mk.b((string)args[0]);
      mk.e((int)args[1]);
      mk.b((string)args[2]);
      mk.e((int)args[3]);
    }

    ipe81jb reply = b(mk, new byte[] {MsgChannelOpenConfirmation, MsgChannelOpenFailure});

    switch (a(reply)) {
    case MsgChannelOpenConfirmation:
      channel = a(reply, false);
      channel.a(reply.d(), reply.d(4), reply.d());
      cd("Successfully opened \"" + channel.d() + "\" channel [" + channel.a() + "].");
      b8(channel);
      break;
    case MsgChannelOpenFailure:
      channel = a(reply, false);
      i.Remove(channel.a());
      throw new ipe81dd(1020, "Could not open channel.");
    }
  } // END open

  /// <summary>
  /// Finds a free id by probing upward from j modulo 100, so at most 100 channels can be open. For
  /// example, with j at 5 and ids 5 and 6 in use, it picks 7. If the probe wraps back to j, error
  /// 1020 is thrown.
  /// </summary>
  public ipe81gm x(String type) {
    int id = j;
    while (ipe81id.a(i, "" + id) != null) {
      id = (id + 1) % 100;
      if (id == j) {
        throw new ipe81dd(1020, "No channels available.");
      }
    }

    j = id;
    cd("Attempting to open \"" + type + "\" channel [" + id + "].");
    ipe81gm mk = new ipe81gm(this, type, "" + id);
    mk.a(id, maxWindowSize, maxPacketSize);

    ipe81id.a(i, "" + id, mk);

    return mk;
  } // END generateNewChannel

  /// <summary>
  /// Looks up the channel named by the message's recipient id, throwing 1023 if it is unknown. For
  /// data messages the whole message length is charged to the local window, and a window adjustment
  /// is sent once it falls to 0 or below.
  /// </summary>
  protected internal ipe81gm a(ipe81jb message, bool consumesWindow) {
    String mg = "" + message.d();
    if (!i.ContainsKey(mg)) {
      String error = "Received channel message with an invalid channel id.";
      throw new ipe81dd(1023, error);
    }

    ipe81gm mk = (ipe81gm)ipe81id.a(i, mg);

    if (consumesWindow) {
      int size = message.a();
      mk.a(size);
      if (mk.i() <= 0) {
        b(mk);
      }
    }

    return mk;
  } // END getChannelFromMessage

  /// <summary>
  /// Tops the local window back up to maxWindowSize. A window at -100 with the default 1,048,576
  /// sends an adjustment of 1,048,676.
  /// </summary>
  protected internal void b(ipe81gm channel) {
    int adjustment = maxWindowSize - channel.i();

    ipe81jb mk = a(MsgChannelWindowAdjust);
    mk.e(channel.j());
    mk.e(adjustment);

    c(mk);

    channel.d(adjustment);
  } // END queueWindowAdjust

  public void a(ipe81gm channel) {
    channel.g();
    channel.e();
  }

  /// <summary>
  /// Requests an SSH service and blocks until the accept message arrives.
  /// </summary>
  protected internal void w(String service) {
    cd("Requesting service: \"" + service + "\".");

    ipe81jb mk = a(MsgServiceRequest);
    mk.b(service);

    this.a(mk, MsgServiceAccept);

    cd("Service request \"" + service + "\" accepted.");
  }

  /// <summary>
  /// Delegates the choice to bw and throws 1003 with the remote list when nothing matches.
  /// </summary>
  private String negotiateAlgorithm(String[] localAlgorithms, String[] remoteAlgorithms, String description) {
    String mg = bw(localAlgorithms, remoteAlgorithms);
    if (mg == null) {
      string[] parts = new string[5];
      parts[0] = "Could not negotiate ";
      parts[1] = description;
      parts[2] = " algorithm. Remote host supports the following algorithms: \"";
      parts[3] = ipe81bl.a(remoteAlgorithms, ",");
      parts[4] = "\".";
      String msg = string.Concat(parts);
      throw new ipe81dd(1003, msg);
    } else {
      string[] parts = new string[5];
      parts[0] = "Selected ";
      parts[1] = description;
      parts[2] = " algorithm \"";
      parts[3] = mg;
      parts[4] = "\".";
      cd(string.Concat(parts));
    }

    return mg;
  }

  /// <summary>
  /// Local order decides the winner: the first local entry found anywhere in the remote list. Local
  /// {"a","b"} against remote {"b","a"} gives "a"; null means no match.
  /// </summary>
  protected internal static String a(String[] localAlgorithms, String[] remoteAlgorithms) {
    for (int localIndex = 0; localIndex < localAlgorithms.Length; localIndex++) {
      for (int remoteIndex = 0; remoteIndex < remoteAlgorithms.Length; remoteIndex++) {
        if (ipe81bl.c(localAlgorithms[localIndex], remoteAlgorithms[remoteIndex])) {
          return localAlgorithms[localIndex];
        }
      }
    }

    return null;
  }
  public static int a(ipe81jb message) {
    return message.f(0);
  }

  /// <summary>
  /// Handles transport and channel messages that need no waiting caller and returns true for them;
  /// false tells e4 to queue the message for a5.
  /// </summary>
  protected internal virtual bool b7(ipe81jb message) {
    ipe81gm mx = null;

    switch (a(message)) {
    case MsgChannelData:
      ca(a(message, true), message);
      break;

    case MsgChannelWindowAdjust:
      mx = a(message, false);
      mx.c(message.d());
      break;

    // A reply is sent only when the peer asked for one. It reports whatever cb set in handled[0],
    // and cc runs only for handled requests.
    case MsgChannelRequest:
      mx = a(message, false);
      String requestType = message.h();
      bool wantReply = message.b();
      bool[] handled = new bool[1];
      cb(mx, requestType, message, handled);
      if (wantReply) {
        ipe81jb mg = null;
        if (handled[0]) {
          mg = a(MsgChannelSuccess);
        } else {
          mg = a(MsgChannelFailure);
        }
        mg.e(mx.j());
        mx.a(mg);
      }
      if (handled[0]) {
        cc(mx, requestType, message);
      }
      break;

    case MsgChannelExtendedData:
      this.a(a(message, true), message);
      break;

    case MsgChannelEof:
      mx = a(message, false);
      cd("Reached end of data channel [" + mx.a() + "].");
      c(mx);
      break;

    // A KEXINIT arriving after completion is a peer-started renegotiation, so the local KEXINIT is
    // sent before the remote one is parsed. In any state other than KexInitSent it is a protocol
    // error.
    case MsgKexInit:
      if (m == KexComplete) {
        cd("Server requested renegotiation of SSH session keys. Beginning key exchange.");
        bj();
      } else if (m != KexInitSent) {
        string error = "Received unexpected message SSH_MSG_KEXINIT during kex exchange.";
        throw new ipe81dd(13003, error);
      }
      b4(message);
      m = KexNegotiated;
      break;

    case MsgNewKeys:
      if (m != KexKeysExchanged) {
        string error = "Received unexpected message SSH_MSG_NEWKEYS.";
        throw new ipe81dd(13003, error);
      }
      // SendLocalKeysAfterRemoteKeys controls whether b5 follows b6 here.
      b6();
      if (n) {
        b5();
      }
      cd("Key exchange complete.");
      m = KexComplete;
      bytesSinceKex = 0;
      break;

    case MsgChannelClose:
      mx = a(message, false);
      a(mx);
      i.Remove(mx.a());

      cd("SSH channel [" + mx.a() + "] closed.");
      b9(mx);
      break;

    // Reads the reason code, description and language tag, logs the first two, and closes the
    // connection.
    case MsgDisconnect:
      int reasonCode = message.d();
      string description = message.h();
      message.h();
      cd("Disconnected: [" + reasonCode + "] " + description);
      c(false, false);
      break;

    case MsgIgnore:
      break;
    default:
      return false;
    }

    return true;
  }

  /// <summary>
  /// Appends received bytes to inputBuffer and decrypts only whole cipher blocks, so decryptedCount
  /// always ends on a block boundary and a partial block waits for more data.
  /// </summary>
  private void appendIncoming(byte[] data, int offset, int count) {
    try {
      Array.Copy(data, offset, inputBuffer, bufferedCount, count);
    } catch(Exception ex) {
      string error = "Packet processing failed: " + ipe81dd.c(ex);
      throw new ipe81dd(ex, 1015, error);
    }

    bufferedCount += count;

    if (decryptor != null) {
      int blockBytes = ((bufferedCount - decryptedCount) / decryptBlockSize) * decryptBlockSize;
      if (blockBytes > 0) {
        try {
          decryptedCount += decryptor.TransformBlock(
                     inputBuffer, decryptedCount, blockBytes, inputBuffer, decryptedCount);
        } catch(Exception ex) {
          string error = "Packet decryption failed: " + ipe81dd.c(ex);
          throw new ipe81dd(1015, error);
        }
      }
    }
  }

  /// <summary>
  /// Feeds received bytes through the readState machine, possibly completing several packets in one
  /// call or keeping a partial one for the next. Any exception is passed to ee rather than thrown
  /// to the caller.
  /// </summary>
  public override void e4(byte[] data, bool flag) {
    try {
      if (c9()) {
        return;
      }

      int remaining = data.Length;
      int offset = 0;

      while (remaining > 0) {
        int count = 0;

        if (readState == 0) {
          receivedMacCount = decryptedCount = bufferedCount = packetLength = 0;
          readState = 1;
        }

        if (readState == 1) {
          // Reading only up to one block keeps bytes of the next packet out of the buffer before
          // this packet's length is known.
          count = Math.Min(remaining, decryptBlockSize - bufferedCount); // Prevents overflow in first packet.
          appendIncoming(data, offset, count);
          offset += count;
          remaining -= count;

          if (bufferedCount < decryptBlockSize) {
            continue;
          }

          packetLength = ipe81bl.a(inputBuffer, 0) + 4;

          // With the defaults the limit is max(65536, 1,048,576 + 32,768) = 1,081,344 bytes,
          // counting the length field.
          int maxPacketLength = Math.Max(1024 * 64, maxWindowSize + maxPacketSize);
          if (packetLength < decryptBlockSize || packetLength < 5 || packetLength > maxPacketLength) {
            string error = "Packet processing failed: invalid packet length " + packetLength + ".";
            throw new ipe81dd(1015, error);
          }

          if (packetLength > inputBuffer.Length) {
            byte[] larger = new byte[packetLength];
            Array.Copy(inputBuffer, 0, larger, 0, bufferedCount);
            inputBuffer = larger;
          }

          readState = 2;
        }

        if (readState == 2) {
          count = Math.Min(remaining, packetLength - bufferedCount);
          appendIncoming(data, offset, count);
          offset += count;
          remaining -= count;

          if (bufferedCount < packetLength) {
            continue;
          }

          readState = 3;
        }

        // Collects MAC bytes that follow the packet. Reaching here with readState 3 on a later
        // call resumes a MAC split across reads.
        if (incomingMacLength > 0) {
          count = Math.Min(remaining, incomingMacLength - receivedMacCount);
          Array.Copy(data, offset, receivedMac, receivedMacCount, count);
          receivedMacCount += count;
          offset += count;
          remaining -= count;
        }

        if (receivedMacCount < incomingMacLength) {
          continue;
        }

        // verify HMAC
        if (incomingMac != null) {
          // Recomputes the MAC over the sequence number and the decrypted packet and compares it
          // byte by byte with the received bytes.
          incomingMac.Initialize();

          byte[] sequenceBytes = ipe81bl.a(receiveSequence);
          incomingMac.TransformBlock(sequenceBytes, 0, sequenceBytes.Length, sequenceBytes, 0);
          incomingMac.TransformBlock(inputBuffer, 0, packetLength, inputBuffer, 0);
          incomingMac.TransformFinalBlock(ipe81cg.la, 0, 0);

          byte[] computedMac = ipe81h9.a(incomingMac);

          for (int index = 0; index < incomingMacLength; index++) {
            if (computedMac[index] != receivedMac[index]) {
              string error = "SSH packet verification failed: HMAC mismatch (sequence number " + receiveSequence + ").";
              throw new ipe81dd(1015, error);
            }
          }
        }

        receiveSequence++;

        // The payload is what remains after the 5 header bytes and the padding; a 32-byte packet
        // with padding length 30 would leave -3 and is rejected.
        if (packetLength - 5 - inputBuffer[4] < 0) {
          string error = "Packet processing failed: invalid padding length " + inputBuffer[4] + ".";
          throw new ipe81dd(1015, error);
        }

        byte[] payload = ipe81bl.h(inputBuffer, 5, packetLength - 5 - inputBuffer[4]);
        int payloadOffset = 0;

        // The first compressed payload must begin with a zlib header. It is checked for deflate
        // method 8, a window field no larger than 7, no preset dictionary, and a header checksum
        // divisible by 31, and is then skipped.
        if (decompressor != null) {
          // Handle zlib
          if (!decompressHeaderRead) {
            string error = null;
            int cmf = payload[payloadOffset++] & 255;
            int flg = payload[payloadOffset++] & 255;
            if ((cmf & 15) != 8) {
              error = "Unsupported compression algorithm, or stream is not in zlib format.";
            } else if (cmf > 127) {
              error = "Unsupported LZ77 window size.";
            } else if ((flg & 32) == 32) {
              error = "Dictionaries are not supported.";
            } else if (((cmf << 8) + flg) % 31 != 0) {
              error = "FCHECK value is incorrect.";
            }

            if (error != null) {
              throw new ipe81dd(1016, error);
            }

            decompressHeaderRead = true;
          }

          decompressor.b(payload, payloadOffset, payload.Length - payloadOffset);

          int inflated = 0;

          // Drains the inflater into decompressBuffer until ipe81bl reports nothing left through
          // g().
          while (true) {
            inflated += decompressor.a(decompressBuffer, inflated, decompressBuffer.Length - inflated);

            if (decompressor.g() <= 0) {
              break;
            }
          }

          payload = ipe81bl.h(decompressBuffer, 0, inflated);
        }

        // Reset before dispatch so the next packet starts cleanly even if b7 starts a
        // renegotiation.
        readState = 0;

        ipe81jb message = new ipe81jb(payload);
        message.f();

        if (!b7(message)) {
          pendingPackets.a(message);
        }
        ipe81id.a(((ipe81cg)this).x);

        // Received packets count packetLength, which includes the length field and padding but not
        // the MAC.
        if (m == KexComplete) {
          bytesSinceKex += packetLength;
          if (bytesSinceKex >= renegotiationThreshold) {
            cd("Key renegotiation threshold exceeded. Beginning key renegotiation.");
            bj();
          }
        }
      }
    } catch(Exception exc) {
      ee(exc is ipe81dd ? (ipe81dd)exc : new ipe81dd(exc));
    }
  }

  /// <summary>
  /// Hook for end of data on a channel; does nothing here.
  /// </summary>
  protected internal virtual void c(ipe81gm channel) {
    // do nothing
  }

  /// <summary>
  /// Hook for extended channel data; its window is already charged before this is called.
  /// </summary>
  protected internal virtual void a(ipe81gm channel, ipe81jb message) {
  }
  private static byte[] zlibHeader = {120, 156};
  /// <summary>
  /// Version lines accepted by a(string) are checked against this pattern.
  /// </summary>
  protected internal static String afx = "SSH-(1.99|2.0)-(.*)";
  private static ipe81ju versionPattern = new ipe81ju(afx, 4);
}

}
