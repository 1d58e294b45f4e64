using System;
using nsoftware.core.j2cs;

namespace nsoftware.core {
// SSH-2 client on the transport ipe81g3: the client half of the Diffie-Hellman key exchange
// with the host key check, user authentication (none, password, public key,
// keyboard-interactive, or several in turn), one session channel with a subsystem, and logoff.
internal class ipe81gk : ipe81g3 {
  private const byte MsgDisconnect = 1;
  private const byte MsgKexInit = 20;
  private const byte MsgNewKeys = 21;
  private const byte MsgKexDhInit = 30;
  private const byte MsgKexDhReply = 31;
  private const byte MsgUserauthRequest = 50;
  private const byte MsgUserauthFailure = 51;
  private const byte MsgUserauthSuccess = 52;
  private const byte MsgUserauthBanner = 53;
  private const byte MsgUserauthInfoRequest = 60;
  private const byte MsgUserauthInfoResponse = 61;
  private const byte MsgGlobalRequest = 80;
  private const byte MsgRequestFailure = 82;
  private const byte MsgChannelRequest = 98;
  private const byte MsgChannelSuccess = 99;
  private const byte MsgChannelFailure = 100;

  /// <summary>
  /// m gets this value only after the host key has been verified and accepted.
  /// </summary>
  private const int KexKeysExchanged = 2;

  private ipe81cr events = null;
  private string user = "";
  private string password = "";
  /// <summary>
  /// Modes: 0 none, 1 each listed method in turn, 2 password, 3 public key, 4 keyboard-interactive;
  /// the default is password.
  /// </summary>
  private int authMode = 2;
  private ipe81i acceptedHostKey = null;
  // Methods the server named in its last authentication failure.
  private string[] remainingMethods = new string[0];
  protected internal ipe81gm ahy = null;
  protected internal string ahz = "sftp";

  public ipe81gk(object owner, object context) : base(owner, null, context) {
    // Null when the owner does not implement ipe81cr; every event, log and prompt is then skipped.
    events = owner as ipe81cr;
  }

  protected internal override void bv() {
    agb = "SSH-2.0-SynoVel";
  }

  // Settings

  public void r(string value) {
    user = ipe81bl.g(value);
  }
  public string an() {
    return user;
  }
  public void t(string value) {
    password = ipe81bl.g(value);
  }
  public string ao() {
    return password;
  }
  public void g(int mode) {
    authMode = mode;
  }
  public int ak() {
    return authMode;
  }
  public void a(ipe81i hostKey) {
    acceptedHostKey = hostKey;
  }
  public ipe81i al() {
    return acceptedHostKey;
  }

  // Logon and logoff

  public void a(string host, int port) {
    // Host and port must be set before c(true) connects.
    z(host);
    h(port);
    c(true);
  }

  public new void c(bool connect) {
    if (!connect) {
      ai();
      return;
    }
    lock (((ipe81cg)this).x) {
      // bw() runs at the end only when lf was null on entry, whether the logon succeeded or
      // failed.
      bool release = lf == null;
      try {
        bd();
        ((ipe81g6)this).c(true);
        try {
          // Order matters: the transport comes up first, authentication needs it, and the
          // subsystem channel can only be opened once the user is authenticated.
          bu();
          Authenticate();
          OpenSession();
          bs();
        } catch (ipe81dd) {
          try {
            // Teardown errors are swallowed so that the original failure is the one rethrown.
            c(false, false);
          } catch (ipe81dd) {
          }
          throw;
        }
      } finally {
        ((ipe81y)this).e = 0L;
        if (release) {
          bw();
        }
      }
    }
  }

  // Runs once the session channel and its subsystem are open.
  protected internal virtual void bs() {
  }

  public void ai() {
    lock (((ipe81cg)this).x) {
      // The disconnect message is sent only while connected; a send failure is ignored so that the
      // local logoff always completes.
      if (bf()) {
        try {
          if (ahy != null) {
            // The channel close goes out before the disconnect.
            ahy.g();
          }
          ipe81jb message = a(MsgDisconnect);
          // Reason code, description, then a language tag left empty.
          message.e(11);
          message.b("Logged off.");
          message.b("");
          c(message);
          cd("Sent disconnect message.");
        } catch (ipe81dd) {
        }
      }
      // Cleared even when not connected, so the next logon opens a fresh channel.
      ahy = null;
      ((ipe81g6)this).c(false);
    }
  }

  // Key exchange

  public override void bx(ipe81hs value) {
    agi = value;
  }
  public override void by(ipe81hs value) {
    agj = value;
  }
  public override void b0(string localVersion) {
    ag = localVersion;
  }
  public override void b1(string remoteVersion) {
    // The version line arrives with its CR LF; only the text before them is kept in ah.
    ah = remoteVersion.TrimEnd('\r', '\n');
  }
  public override void b2(byte[] localKexInit) {
    base.ai = localKexInit;
  }
  public override void b3(byte[] remoteKexInit) {
    aj = remoteKexInit;
  }
  // The shared secret K = f^x mod p.
  public override void bz() {
    agh = agj.b(agg, age);
  }
  // Sends NEWKEYS and switches to the new outgoing keys.
  protected internal override void b5() {
    // NEWKEYS still goes out under the old keys; the outgoing keys switch only after it is sent.
    b(a(MsgNewKeys), true);
    a(base.ao, agp, ago, ar, @as, at);
  }
  // Switches to the new incoming keys, after the peer's NEWKEYS.
  protected internal override void b6() {
    b(agq, ags, agr, agt, agu, agv);
  }
  protected internal override string bw(string[] localAlgorithms, string[] remoteAlgorithms) {
    return a(localAlgorithms, remoteAlgorithms);
  }

  protected internal override bool b7(ipe81jb message) {
    switch (a(message)) {
    case MsgKexInit:
      bool handled = base.b7(message);
      // After negotiation the public value e is known; it goes to the server at once.
      ipe81jb init = a(MsgKexDhInit);
      init.a(agi.k());
      b(init, true);
      return handled;
    case MsgKexDhReply:
      ReadKexReply(message);
      return true;
    case MsgUserauthBanner:
      cd("Authentication banner: " + message.h());
      return true;
    case MsgGlobalRequest:
      message.h();
      // The global request name is skipped; a failure reply is sent only when the request asks for
      // one, so every global request is refused.
      if (message.b()) {
        c(a(MsgRequestFailure));
      }
      return true;
    }
    return base.b7(message);
  }

  // KEXDH_REPLY: the host key K_S, f and the signature of the exchange hash H.
  private void ReadKexReply(ipe81jb message) {
    // Reply fields come in a fixed order: host key, f, then the signature.
    byte[] hostKey = message.g();
    by(message.k());
    byte[] signature = message.g();
    b(hostKey);
    // agm is reset before a7(), so the signature check below uses agm as a7() leaves it for this
    // reply.
    agm = null;
    a7();

    ipe81i key = new ipe81i(ipe81i.SSHPublicKey, hostKey, "", "*");
    // A key type of 1 means ssh-rsa and anything else ssh-dss; it must equal the negotiated agc.
    if ((key.ai() == 1 ? ipe81gp.x : ipe81gp.y) != agc) {
      throw new ipe81dd(1010, "Server host key is not of the negotiated type \"" + agc + "\".");
    }
    if (!a(key, agc, signature, agm)) {
      throw new ipe81dd(1010, "Server host key signature verification failed.");
    }

    string fingerprint = a(hostKey);
    cd("Server host key fingerprint: " + fingerprint);
    // accept starts false and becomes true only for a byte-for-byte match with the accepted key or
    // an accepted key of "*". With no accepted key and no event handler, every host key is
    // rejected.
    bool[] accept = new bool[1];
    if (acceptedHostKey != null) {
      byte[] accepted = acceptedHostKey.c();
      accept[0] = ipe81bl.b(accepted, hostKey) || ipe81bl.b(accepted, ipe81bl.e("*"));
    }
    if (events != null) {
      // The handler sees the initial verdict and may overturn it.
      events.a(hostKey, fingerprint, agc, accept);
    }
    if (!accept[0]) {
      throw new ipe81dd(1030, "Server host key rejected.");
    }

    bm();
    // The keys count as exchanged only after all the host key checks above have passed.
    m = KexKeysExchanged;
    if (!n) {
      // NEWKEYS is sent from here only when n is false.
      b5();
    }
  }

  // MD5 fingerprint of a host key as colon-separated hex pairs.
  public static string a(byte[] hostKey) {
    // BitConverter gives "AB-01"; this yields "ab:01". A 16-byte digest gives 47 characters.
    return BitConverter.ToString(ipe81ke.b(hostKey)).Replace('-', ':').ToLowerInvariant();
  }

  // User authentication

  private void Authenticate() {
    // The userauth service must be requested before any authentication message.
    w("ssh-userauth");
    bool done = false;
    switch (authMode) {
    case 0:
      done = Try("none");
      break;
    case 1:
      // Each method the server still lists is tried in turn until one completes the logon.
      done = Try("none");
      string[] order = new string[] { "publickey", "password", "keyboard-interactive" };
      // Each method is tried at most once, because it is removed from order after its try. The
      // loop ends on success or when no listed method remains.
      bool progress = true;
      while (!done && progress) {
        progress = false;
        foreach (string method in order) {
          // Public key is skipped when ay() is 0, which mode 3 rejects for lacking a private key.
          if (Array.IndexOf(remainingMethods, method) >= 0 && (method != "publickey" || ay() != 0)) {
            progress = true;
            done = Try(method);
            order = Array.FindAll(order, delegate (string other) { return other != method; });
            break;
          }
        }
      }
      break;
    case 2:
      done = Try("password");
      break;
    case 3:
      if (ay() == 0) {
        throw new ipe81dd(1031, "Public key authentication needs an SSHCert with a private key.");
      }
      done = Try("publickey");
      break;
    case 4:
      done = Try("keyboard-interactive");
      break;
    default:
      throw new ipe81dd(1031, "Unsupported SSH authentication mode " + authMode + ".");
    }
    if (!done) {
      // remainingMethods holds the list from the last failure reply received.
      throw new ipe81dd(1032, "SSH authentication failed. Methods that can continue: " + ipe81bl.a(",", remainingMethods) + ".");
    }
    cd("User authentication succeeded.");
  }

  private ipe81jb Request(string method) {
    ipe81jb message = a(MsgUserauthRequest);
    message.b(user);
    // Each request names the user, the service to start afterwards, and the method.
    message.b("ssh-connection");
    message.b(method);
    return message;
  }

  // One authentication method; true when the logon is complete.
  private bool Try(string method) {
    cd("Attempting \"" + method + "\" authentication.");
    ipe81jb message = Request(method);
    byte[] replies = new byte[] { MsgUserauthFailure, MsgUserauthSuccess };
    switch (method) {
    case "password":
      // false: this is not a password change request.
      message.a(false);
      message.b(password);
      // INFO_REQUEST shares its number with the password change request, so it must be accepted as
      // a reply here.
      replies = new byte[] { MsgUserauthFailure, MsgUserauthSuccess, MsgUserauthInfoRequest };
      break;
    case "publickey":
      // The algorithm name follows the key type the same way the host key check does (1 means
      // ssh-rsa).
      string algorithm = ay() == 1 ? ipe81gp.x : ipe81gp.y;
      message.a(true);
      message.b(algorithm);
      message.a(a4());
      // The signature covers the session identifier and the request so far.
      ipe81jb signed = new ipe81jb();
      signed.a(bl());
      signed.b(message.g(5));
      a(message, signed.j());
      break;
    case "keyboard-interactive":
      // Language tag and submethods, both left empty.
      message.b("");
      message.b("");
      replies = new byte[] { MsgUserauthFailure, MsgUserauthSuccess, MsgUserauthInfoRequest };
      break;
    }

    ipe81jb reply = b(message, replies);
    // Keyboard-interactive may take any number of prompt rounds; each is answered until success or
    // failure.
    while (a(reply) == MsgUserauthInfoRequest) {
      if (method != "keyboard-interactive") {
        // A password change request: the password given is not enough.
        cd("Server requests a password change.");
        return false;
      }
      reply = b(Answer(reply), replies);
    }

    if (a(reply) == MsgUserauthSuccess) {
      return true;
    }
    // A failure reply carries the methods that can continue, then the partial-success flag.
    remainingMethods = ipe81bl.a(reply.h(), ",", true);
    bool partial = reply.b();
    cd("\"" + method + "\" authentication " + (partial ? "partially succeeded" : "failed") + ".");
    // Partial success still returns false, so mode 1 goes on with the next listed method.
    return false;
  }

  // Answers a keyboard-interactive INFO_REQUEST through the prompt event; each answer starts as
  // the password.
  private ipe81jb Answer(ipe81jb request) {
    string name = request.h();
    string instructions = request.h();
    // The language tag is read and ignored.
    request.h();
    // The response holds one answer per prompt, in prompt order.
    int count = request.d();
    ipe81jb response = a(MsgUserauthInfoResponse);
    response.e(count);
    for (int index = 0; index < count; index++) {
      string prompt = request.h();
      bool echo = request.b();
      // With no event handler, every prompt is answered with the password.
      string[] answer = new string[] { password };
      if (events != null) {
        events.a(name, instructions, prompt, answer, echo);
      }
      response.b(answer[0]);
    }
    return response;
  }

  // Session channel

  private void OpenSession() {
    ahy = ae("session");
    ipe81jb request = a(MsgChannelRequest);
    // The request is addressed by the peer's channel number, not the local one.
    request.e(ahy.j());
    request.b("subsystem");
    // want-reply true, so the wait below gets CHANNEL_SUCCESS or CHANNEL_FAILURE.
    request.a(true);
    request.b(ahz);
    cd("Requesting subsystem \"" + ahz + "\".");
    if (a(b(request, new byte[] { MsgChannelSuccess, MsgChannelFailure })) != MsgChannelSuccess) {
      throw new ipe81dd(1020, "Subsystem \"" + ahz + "\" request failed.");
    }
  }

  protected internal override void b8(ipe81gm channel) {
  }
  protected internal override void b9(ipe81gm channel) {
  }
  protected internal override void ca(ipe81gm channel, ipe81jb message) {
  }
  protected internal override void cb(ipe81gm channel, string requestType, ipe81jb message, bool[] handled) {
    // Channel requests are only logged; handled is left as passed in.
    cd("Channel request \"" + requestType + "\" on channel [" + channel.a() + "].");
  }
  protected internal override void cc(ipe81gm channel, string requestType, ipe81jb message) {
  }
  protected internal override void cd(string text) {
    if (events != null) {
      events.c(text);
    }
  }
}

}
