/*
 * Runs a POP3 client session whose public methods each map to an action code that goes through b
 * into doAction. doAction allows one action at a time, guarded by lock x and currentAction, and
 * sends commands through sendCommand, which fails on any reply not starting with "+". For
 * multi-line replies such as RETR/TOP, LIST and UIDL, it sets receiveState and pumps input in
 * receiveUntilDone. Meanwhile e4 routes each incoming line by that state: headers, dot-unstuffed
 * body, LIST entries or UIDL entries. Results reach the owning ipe81kh through forwarding
 * callbacks, and header fields are copied into the message properties after each retrieval.
 */
using System;
using nsoftware.core.j2cs;
using System.Security.Cryptography;

namespace nsoftware.core {
internal class ipe81j4 : ipe81c8
{
  private long bytesReceived;
  private int currentAction = 0;
  /// <summary>
  /// 0 hands lines to the base handler, 1 parses headers, 2 streams the body, 3 parses LIST entries
  /// and 4 parses UIDL entries; receiveUntilDone loops until e4 sets it back to 0.
  /// </summary>
  private int receiveState = 0;
  private int messageCount = 0;
  private long mailboxSize = 0L;
  private int messageNumber = 1;
  /// <summary>
  /// -1 sends "TOP n 0", 0 sends "RETR n", and any positive value sends "TOP n maxLines".
  /// </summary>
  private int maxLines = 0;
  private bool includeHeaders = false;
  private String customCommand = "";
  private String popUser = "";
  private String popPassword = "";
  private String lastHeaderName = "";
  private ipe81g headers = new ipe81g();
  private ipe81eq messageBuffer = null;
  /// <summary>
  /// Zero means not yet fetched; k fills it from a "LIST n" reply and c(int) clears it.
  /// </summary>
  private int messageSize = 0;
  /// <summary>
  /// True when the next body chunk starts a new line, so a leading period there is a dot-stuffing
  /// marker rather than data.
  /// </summary>
  private bool atLineStart = false;
  private bool getMessageSize = false;
  private bool stlsIssued = false;
  /// <summary>
  /// -1 means no limit on stored headers.
  /// </summary>
  private int maxHeaders = -1;
  private ipe81g recipients = new ipe81g();
  /// <summary>
  /// Index of the last stored header, used to join continuation lines; -1 means there is none to
  /// join.
  /// </summary>
  private int lastHeaderIndex = -1;
  private String messageSubject = ipe81cg.d;
  private String messageFrom = ipe81cg.d;
  private String messageDate = ipe81cg.d;
  private String messageCc = ipe81cg.d;
  private String messageReplyTo = ipe81cg.d;
  private String messageTo = ipe81cg.d;
  private ipe81kh owner = null;

  /// <summary>
  /// Errors from the timeout and j(110) calls are swallowed, so construction never fails on them,
  /// and q is set to 110 either way.
  /// </summary>
  public ipe81j4(Object container, Object context)  : base(container, context) {
    if (container is ipe81kh) {
      owner = (ipe81kh) container;
    }
    this.e(ipe81cg.l);
    try {
      this.dq(20000);
      this.j(110);
    }
catch (ipe81dd) {
    }
    base.q = 110;
  }

  /// <summary>
  /// When setting.c() is true, the current value is returned as text; otherwise the new value is
  /// stored and ipe81cg.d is returned. Names not handled here fall through to the base class.
  /// </summary>
  protected internal override String ez(ipe81dn setting) {
    if (setting.a("MaxHeaders")) {
      if (setting.c()) {
        return ipe81cg.d + this.maxHeaders;
      } else {
        this.maxHeaders = setting.b();
        return ipe81cg.d;
      }
    } else if (setting.a("IncludeHeaders")) {
      if (setting.c()) {
        return ipe81cg.d + this.includeHeaders;
      } else {
        this.includeHeaders = setting.e();
        return ipe81cg.d;
      }
    } else if (setting.a("GetMessageSize")) {
      if (setting.c()) {
        return ipe81cg.d + this.getMessageSize;
      } else {
        this.getMessageSize = setting.e();
        return ipe81cg.d;
      }
    } else {
      return base.ez(setting);
    }
  }

  public void ab() {
    this.b(1);
  }

  public void ag() {
    this.b(4);
  }

  public void bi() {
    this.b(2);
  }

  /// <summary>
  /// The direction-1 transfer size is seeded with the server-reported size when GetMessageSize is
  /// on, otherwise 0. e4 then subtracts each header line plus its terminator, so the value ends
  /// near the body size.
  /// </summary>
  public void u() {
    base.o[1].ul = this.getMessageSize ? this.k() : 0;
    this.b(3);
  }

  /// <summary>
  /// maxLines is forced to -1 so the retrieval sends "TOP n 0". The finally block restores the
  /// caller's value even when retrieval throws.
  /// </summary>
  public void ac() {
    int savedMaxLines = this.maxLines;
    this.maxLines = -1;
    this.recipients.Clear();
    try {
      this.b(3);
    }
 finally {
      this.maxLines = savedMaxLines;
    }
  }

  /// <summary>
  /// A reply that ipe81eq.b matches against "+" triggers one STLS request through reply[0]. A
  /// second match returns true instead, and any other line is reported as protocol error 171.
  /// </summary>
  internal override bool e0(byte[] line, bool lineEnd, byte[][] reply) {
    if (ipe81eq.b(line, ipe81j4.yn) == 0) {
      if (this.stlsIssued) {
        /* previously issued STLS! */
        return true;
      }
      this.stlsIssued = true;
      reply[0] = ipe81j4.yo;
    } else {
      this.ee(new ipe81dd(171, "POP protocol error. " + ipe81bl.a(line) + "."));
    }
    return false;
  }

  /// <summary>
  /// A null command skips the log entry; the connect path uses it to check the reply that follows
  /// connecting. The password is masked in the log, and the server reply is left in ps for callers
  /// to parse.
  /// </summary>
  private void sendCommand(String command) {
    if (command != null) {
      lock (((ipe81cg)this).x)
      {
        this.e9(0, command.StartsWith("PASS ") ? "PASS ********" : command);
      }
    }
    this.f(command, ipe81cg.g);
    lock (((ipe81cg)this).x)
    {
      this.e9(1, this.ps);
    }
    if (!this.ps.StartsWith("+")) {
      throw new ipe81dd(171, "POP protocol error. " + this.ps + ".");
    }
  }

  /// <summary>
  /// Later headers with the same name overwrite earlier ones, so the last Subject, From and so on
  /// wins.
  /// </summary>
  private void extractHeaderFields() {
    int index = 0;
    while (index < headers.a()) {
      ipe81jy header = (ipe81jy)headers.d(index);
      if (header.b("subject")) {
        this.messageSubject = header.a();
      } else  if (header.b("from")) {
        this.messageFrom = header.a();
      } else  if (header.b("date")) {
        this.messageDate = header.a();
      } else  if (header.b("cc")) {
        this.messageCc = header.a();
      } else  if (header.b("reply-to")) {
        this.messageReplyTo = header.a();
      } else  if (header.b("to")) {
        this.messageTo = header.a();
      }
      index++;
    }
  }

  /// <summary>
  /// The message buffer is allocated only when e is nonzero; otherwise w and y report no content.
  /// </summary>
  private void resetMessage() {
    this.messageTo = this.messageReplyTo = this.messageCc = this.messageDate = this.messageFrom = this.messageSubject = this.lastHeaderName = ipe81cg.d;
    if (((ipe81y)this).e == 0L) {
      this.headers.Clear();
      this.messageBuffer = null;
    }
 else {
      this.headers.Clear();
      this.messageBuffer = new ipe81eq();
    }
  }

  /// <summary>
  /// dv runs under lock x until e4 returns receiveState to 0, which happens on the body terminator
  /// or an unparsable list line.
  /// </summary>
  private void receiveUntilDone() {
    lock (((ipe81cg)this).x)
    {
      this.r(true);
      while (this.receiveState != 0) {
        this.dv();
      }
    }
    this.r(false);
  }

  /// <summary>
  /// For "+OK 2 320", the search from index 5 finds the space at 5, so the count is read from index
  /// 4 up to it ("2") and the size from index 6 ("320"). A malformed reply makes int.Parse or
  /// long.Parse throw.
  /// </summary>
  private void retrieveStat() {
    this.sendCommand("STAT");
    int space = this.ps.IndexOf(' ', 5);
    String value = ipe81bl.a(this.ps, 4, space);
    this.messageCount = int.Parse(value);
    value = ipe81bl.a(this.ps, space + 1);
    this.mailboxSize = long.Parse(value);
  }

  internal void bd() {
    base.bd();
    ((ipe81cg)this).t.b();
  }

  public void b(int action) {
    this.doAction(action);
  }

  /// <summary>
  /// Action 0 bypasses the busy check and calls d9 directly. Every other action claims
  /// currentAction under lock x, and a second concurrent call fails with 174.
  /// </summary>
  private void doAction(int action) {
    if (action == 0) {
      this.d9();
      return;
    }
    lock (((ipe81cg)this).x)
    {
      if (this.currentAction != 0) {
        throw new ipe81dd(174, "Busy performing current action.");
      }
      this.bd();
      this.currentAction = action;
    }
    try {
      switch (action) {
        case 1:
          // Connection setup runs only when not already connected, so calling connect again on a
          // live session goes straight to login.
          if (!this.bf()) {
            this.messageCount = 0;
            this.mailboxSize = 0L;
            this.e9(2, "Connecting to mail server.");
            this.stlsIssued = false;
            this.co();
            this.c(1);
            if (this.oa != 2) {
              this.sendCommand((String)null);
            }
          }
          // Each base.m value selects one login exchange, and values outside 0 to 3 send no login
          // command.
          switch (base.m) {
            case 0:
              this.sendCommand("USER " + this.popUser);
              this.sendCommand("PASS " + this.popPassword);
              break;
            case 1:
              this.sendCommand("AUTH CRAM-MD5");
              // The challenge is the reply text after its first space. It is decoded, answered by
              // a(...) with the user and password, and the encoded result is sent as the next
              // command.
              String challenge = ipe81bl.a(this.ps, this.ps.IndexOf(" ") + 1);
              byte[] response = this.a(ipe81bl.e(challenge), this.popUser, this.popPassword);
              this.sendCommand(ipe81bl.b(response));
              break;
            case 2:
              this.sendCommand("APOP " + this.popUser + " " + this.apopDigest());
              break;
            case 3:
              this.sendCommand("AUTH NTLM");
              // NTLM takes two round trips: the first sends the initial message, and the second
              // answers the challenge taken from the text after the first space of the server
              // reply.
              this.sendCommand(this.a("NTLM", this.popUser, this.popPassword, this.c5(), ""));
              this.sendCommand(this.a("NTLM", this.popUser, this.popPassword, this.c5(), ipe81bl.a(this.ps, this.ps.IndexOf(" ") + 1)));
              break;
          }
          break;
        case 2:
          // The finally block calls c(false) even when QUIT fails, so the local connection closes
          // regardless of the server's answer.
          if (this.bf()) {
            try {
              lock (((ipe81cg)this).x)
              {
                this.e9(2, "Forcing disconnection from POP server.");
              }
              this.sendCommand("QUIT");
            }
 finally {
              ((ipe81g6)this).c(false);
            }
          }
          break;
        case 5:
          this.sendCommand("RSET");
          break;
        case 4:
          this.sendCommand("DELE " + this.messageNumber);
          break;
        case 3:
          this.recipients.Clear();
          String command;
          // Resetting the message state and choosing the command happen under lock x, so readers
          // of headers and the buffer never see them half-updated.
          lock (((ipe81cg)this).x)
          {
            this.resetMessage();
            switch (this.maxLines) {
              case -1:
                command = "TOP " + this.messageNumber + " 0";
                break;
              case 0:
                command = "RETR " + this.messageNumber;
                break;
              default:
                command = "TOP " + this.messageNumber + " " + this.maxLines;
                break;
            }
          }
          this.sendCommand(command);
          // The state is set only after the command succeeded, so a failing reply leaves e4 in
          // state 0.
          this.receiveState = 1;
          this.bytesReceived = 0L;
          // With IncludeHeaders, output starts before the headers; otherwise beginBody starts it
          // when the body begins.
          if (this.includeHeaders) {
            if (base.h.Length > 0) {
              try {
                ((ipe81c8)this).b(0L);
              }
 catch (ipe81dd ex) {
                this.ee(ex);
                ((ipe81cg)this).f(ex);
              }
            }
            this.e5(1);
          }
          this.receiveUntilDone();
          this.extractHeaderFields();
          break;
        case 7:
          this.sendCommand("LIST");
          this.receiveState = 3;
          this.receiveUntilDone();
          break;
        case 8:
          this.sendCommand("UIDL");
          this.receiveState = 4;
          this.receiveUntilDone();
          break;
        case 9:
          this.retrieveStat();
          break;
        case 10:
          // Actions 10 and 11 expect single-line replies, which k and x parse out of ps.
          this.sendCommand("LIST " + this.messageNumber);
          break;
        case 11:
          this.sendCommand("UIDL " + this.messageNumber);
          break;
        case 6:
          if (this.customCommand.Length > 0) {
            this.sendCommand(this.customCommand);
          }
          break;
      }
    }
 finally {
      // A u.a() of 201 closes the connection quietly before d8 runs. currentAction is always
      // cleared in the inner finally, so a failed action never leaves the object busy.
      lock (((ipe81cg)this).x)
      {
        try {
          if (((ipe81cg)this).u != null) {
            if (((ipe81cg)this).u.a() == 201) {
              /* closed by remote host */
              try {
                this.c(false, true);
              }
 catch (ipe81dd) {
              }
            }
            this.d8();
          }
        }
 finally {
          this.currentAction = 0;
          this.bw();
        }
      }
    }
  }

  /// <summary>
  /// The text from the first '&lt;' to the end of ps is concatenated with the password and passed
  /// through ipe81bl.a twice; a reply without '&lt;' throws 10000.
  /// </summary>
  private String apopDigest() {
    int start = this.ps.IndexOf("<");
    if (start == -1) {
      throw new ipe81dd(10000, "APOP timestamp not found.");
    }
    String timestamp = ipe81bl.a(this.ps, start);
    timestamp += this.popPassword;
    return ipe81bl.a(8, ipe81bl.a(6, timestamp));
  }

  public void e(String value) {
    this.an(value);
  }

  public void d(int value) {
    this.j(value);
  }

  public String s() {
    return this.popUser;
  }

  public void c(String value) {
    this.popUser = value != null ? value : ipe81cg.d;
  }

  public String h() {
    return this.popPassword;
  }

  public void i(String value) {
    this.popPassword = value != null ? value : ipe81cg.d;
  }

  /// <summary>
  /// For "+OK 1 abc" the search from index 4 finds the space at 5, so "abc" is returned. A
  /// disconnected session or any failure yields "".
  /// </summary>
  public String x() {
    if (!this.bf()) {
      return "";
    }
    try {
      this.doAction(11);
      return ipe81bl.a(this.ps, this.ps.IndexOf(' ', 4) + 1);
    }
 catch (Exception) {
      return "";
    }
  }

  /// <summary>
  /// STAT failures are swallowed, so this returns the last stored count, which is 0 right after a
  /// fresh connect.
  /// </summary>
  public int g() {
    try {
      this.doAction(9);
    }
 catch (Exception) {
    }
    return this.messageCount;
  }

  public int z() {
    return this.messageNumber;
  }

  /// <summary>
  /// Values below 1 are clamped to 1, and the cached headers, buffer and size are dropped so k
  /// fetches the size again.
  /// </summary>
  public void c(int value) {
    lock (((ipe81cg)this).x)
    {
      this.messageNumber = value < 1 ? 1 : value;
      this.headers.Clear();
      this.messageBuffer = null;
      this.messageSize = 0;
    }
  }

  /// <summary>
  /// The size is cached while nonzero. A zero result, including a failed "LIST n", makes the next
  /// call query again; for "+OK 3 1200" it returns 1200.
  /// </summary>
  public int k() {
    if (!this.bf()) {
      return 0;
    }
    if (this.messageSize == 0) {
      try {
        this.doAction(10);
        this.messageSize = int.Parse(ipe81bl.a(this.ps, this.ps.IndexOf(' ', 4) + 1));
      }
 catch (Exception) {
      }
    }
    return this.messageSize;
  }

  /// <summary>
  /// Returns the live list itself; the lock covers only reading the field.
  /// </summary>
  public ipe81g ae() {
    lock (((ipe81cg)this).x)
    {
      return this.headers;
    }
  }

  /// <summary>
  /// When b() throws ipe81dd, the buffer's f() result is returned instead.
  /// </summary>
  public String y() {
    lock (((ipe81cg)this).x)
    {
      if (this.messageBuffer == null) {
        return ipe81cg.d;
      }
      try {
        return this.messageBuffer.b();
      }
 catch (ipe81dd) {
        return this.messageBuffer.f();
      }
    }
  }

  /// <summary>
  /// Each entry becomes name, ":" (only when the name is nonempty), a space, the value and CRLF;
  /// for example ("Subject","Hi") gives "Subject: Hi\r\n".
  /// </summary>
  public String m() {
    String text = "";
    int index = 0;
    while (index < this.headers.a()) {
      if (((ipe81jy)this.headers.b(index)).b().Length > 0)
        text = text + ((ipe81jy)this.headers.b(index)).b() + ":";
      text = text + " " + ((ipe81jy)this.headers.b(index)).a() + "\r\n";
      index++;
    }
    return text;
  }

  internal byte[] w() {
    return this.messageBuffer == null ? ipe81cg.la : this.messageBuffer.e();
  }

  public String ad() {
    return this.messageSubject;
  }

  public String aa() {
    return this.messageFrom;
  }

  public String j() {
    return this.messageDate;
  }

  public String i() {
    return this.messageCc;
  }

  public String af() {
    return this.messageReplyTo;
  }

  public String l() {
    return this.messageTo;
  }

  public override void e1(String name, int code, String description, String detail) {
    if (this.owner != null) {
      this.owner.d8(name, code, description);
    }
  }

  /// <summary>
  /// Any nonzero code is reported through f as 172, and the original code and description are
  /// dropped.
  /// </summary>
  public override void e2(int code, String description) {
    if (code == 0) {
      this.e9(2, "Connected.");
    }
 else {
      ((ipe81cg)this).f(new ipe81dd(172, "Error communicating with server."));
    }
  }

  public override void e3(int code, String description) {
    if (code == 0) {
      this.e9(2, "Disconnected.");
    }
 else {
      ((ipe81cg)this).f(new ipe81dd(172, "Error communicating with server."));
    }
  }

  /// <summary>
  /// Without IncludeHeaders, b(0L) and e5(1) run here, so output starts at the body. Clearing
  /// lastHeaderIndex keeps later lines from being joined to a header.
  /// </summary>
  private void beginBody() {
    if (!this.includeHeaders && base.h.Length > 0) {
      try {
        ((ipe81c8)this).b(0L);
      }
 catch (ipe81dd ex) {
        this.ee(ex);
        ((ipe81cg)this).f(ex);
      }
    }
    this.atLineStart = true;
    this.receiveState = 2;
    this.e5(1);
    this.lastHeaderIndex = -1;
  }

  public override void e4(byte[] data, bool eol) {
    // A lone "." while still reading headers means the message ended before a blank line.
    // beginBody switches to state 2 first, so the switch below sees the terminator and finishes
    // the retrieval.
    if (this.receiveState == 1 && eol && data.Length == 1 && data[0] == '.') {
      this.beginBody();
    }
    switch (this.receiveState) {
      case 0:
        base.e4(data, eol);
        break;
      case 1:
        if (this.includeHeaders) {
          try {
            this.a(data, eol ? ipe81cg.l : ipe81cg.la);
          }
 catch (ipe81dd ex) {
            this.ee(ex);
            ((ipe81cg)this).f(ex);
          }
          if (this.messageBuffer != null) {
            this.messageBuffer.e(data).d(eol ? ipe81cg.l : ipe81cg.la);
          }
        }
        if (eol) {
          // The blank line ends the headers; only its terminator length is subtracted from the
          // size estimate.
          if (data.Length == 0) {
            /* trailing CRLF */
            if (base.o[1].ul >= this.dd().Length) {
              base.o[1].ul -= this.dd().Length;
            }
            this.beginBody();
          }
 else {
          /* subtract overhead from headers */
            if (base.o[1].ul >= data.Length + this.dd().Length) {
              base.o[1].ul -= data.Length + this.dd().Length;
            }
            // The value is passed through t.c, and the raw name and value are handed to a(field,
            // value) for storage and reporting.
            String line = ipe81bl.a(data);
            String headerName = ipe81fu.b(line);
            String headerValue = ((ipe81cg)this).t.c(ipe81fu.a(line));
            this.a(headerName, headerValue);
            /* extract recipients */
            if (headerName.Length > 0) {
              if (ipe81bl.c(headerName, "TO")) {
                ipe81cm toRecipient;
                if (headerValue.EndsWith(",")) {
                  toRecipient = new ipe81cm("", ipe81bl.a(headerValue, 0, headerValue.LastIndexOf(",")), "", 0);
                }
 else {
                  toRecipient = new ipe81cm("", headerValue.Trim(), "", 0);
                }
                this.recipients.Add(toRecipient);
              }
 else   if (ipe81bl.c(headerName, "CC")) {
                ipe81cm ccRecipient;
                if (headerValue.EndsWith(",")) {
                  ccRecipient = new ipe81cm("", ipe81bl.a(headerValue, 0, headerValue.LastIndexOf(",")), "", 1);
                }
 else {
                  ccRecipient = new ipe81cm("", headerValue.Trim(), "", 1);
                }
                this.recipients.Add(ccRecipient);
              }
            }
 else   if (headerValue.Length > 0 && this.lastHeaderIndex > -1) {
              try {
                if (ipe81bl.c(ipe81j4.ToHeaderName, ((ipe81jy)this.headers.b(this.lastHeaderIndex)).b())) {
                  ipe81cm nextToRecipient;
                  if (headerValue.EndsWith(",")) {
                    nextToRecipient = new ipe81cm("", ipe81bl.a(headerValue, 0, headerValue.LastIndexOf(",")), "", 0);
                  }
 else {
                    nextToRecipient = new ipe81cm("", headerValue.Trim(), "", 0);
                  }
                  this.recipients.Add(nextToRecipient);
                }
 else   if (ipe81bl.c(ipe81j4.CcHeaderName, ((ipe81jy)this.headers.b(this.lastHeaderIndex)).b())) {
                  ipe81cm nextCcRecipient;
                  if (headerValue.EndsWith(",")) {
                    nextCcRecipient = new ipe81cm("", ipe81bl.a(headerValue, 0, headerValue.LastIndexOf(",")), "", 1);
                  }
 else {
                    nextCcRecipient = new ipe81cm("", headerValue.Trim(), "", 1);
                  }
                  this.recipients.Add(nextCcRecipient);
                }
              }
 catch (ipe81dd ex) {
                this.ee(ex);
                ((ipe81cg)this).f(ex);
              }
            }
            // lastHeaderName survives continuation lines, so folded Content-Type lines also reach
            // t.d and the buffer.
            if (headerName.Length > 0) {
              this.lastHeaderName = headerName;
            }
            if (ipe81bl.c(this.lastHeaderName, "Content-Type")) {
              ((ipe81cg)this).t.d(headerValue);
              if (this.messageBuffer != null) {
                this.messageBuffer.a(((ipe81cg)this).t.a());
              }
            }
          }
        }
        break;
      case 2:
        int length = data.Length;
        // Dot-unstuffing removes one leading period from each line start: "..x" becomes ".x", and
        // a line of only "." ends the message, returns to state 0 and calls ipe81id.a on the lock.
        if (this.atLineStart && length > 0 && data[0] == '.') {
          /* we need to un-double this leading period */
          length--;
          if (length == 0) {
            this.cq();
            this.e7(1);
            this.receiveState = 0;
            ipe81id.a(((ipe81cg)this).x);
            break;
          }
        else {
          byte[] original = data;
          data = new byte[length];
          j2cs.ipe81o.a(original, 1, data, 0, length);
        }
        }
        // A chunk without an end of line means the next chunk continues the same line, so its
        // leading period is kept.
        this.atLineStart = eol;
        // The offset counts unstuffed bytes plus 2 per line end; for ".ab" followed by an end of
        // line it grows by 4.
        this.bytesReceived += length;
        if (eol) {
          this.bytesReceived += 2L;
        }
        try {
          this.a(data, eol ? ipe81cg.l : ipe81cg.la);
        }
 catch (ipe81dd ex) {
          this.ee(ex);
          ((ipe81cg)this).f(ex);
        }
        if (this.messageBuffer != null) {
          this.messageBuffer.e(data).d(eol ? ipe81cg.l : ipe81cg.la);
        }
        // The stream and buffer receive raw bytes, while the owner callback receives the data
        // re-encoded through t whenever t.a() is nonempty.
        if (((ipe81cg)this).t.a().Length > 0) {
          data = ipe81bl.e(((ipe81cg)this).t.a(data));
        }
        this.a(1, this.bytesReceived, data, eol);
        break;
      case 3:
        // For "1 120", entry 1 is reported with size 120. The terminating "." has no space, so
        // parsing throws and the catch returns to state 0.
        String listLine = ((ipe81cg)this).t.a(data);
        int listSpace = listLine.IndexOf(' ');
        try {
          int listNumber = int.Parse(ipe81bl.a(listLine, 0, listSpace));
          int listSize = int.Parse(ipe81bl.a(listLine, listSpace + 1));
          this.a(listNumber, listSize);
        }
 catch (Exception) {
          this.receiveState = 0;
        }
        break;
      case 4:
        // For "2 abc", entry 2 is reported with uid "abc". As with LIST, the terminating "." fails
        // to parse and ends the loop.
        String uidLine = ((ipe81cg)this).t.a(data);
        int uidSpace = uidLine.IndexOf(' ');
        try {
          int uidNumber = int.Parse(ipe81bl.a(uidLine, 0, uidSpace));
          String uid = ipe81bl.a(uidLine, uidSpace + 1);
          this.a(uidNumber, uid);
        }
 catch (Exception) {
          this.receiveState = 0;
        }
        break;
    }
  }

  public override void e5(int direction) {
    if (this.owner != null) {
      this.owner.e5(direction);
    }
  }

  public void a(int direction, long offset, byte[] text, bool eol) {
    if (this.owner != null) {
      // The value of base.o[direction] at this offset is passed along with the raw offset to the
      // owner.
      this.owner.az(direction, offset, base.o[direction].a(offset), text, eol);
    }
  }

  public override void e6(int direction, long offset, byte[] text) {
    if (this.owner != null) {
      this.owner.az(direction, offset, base.o[direction].a(offset), text, false);
    }
  }

  public override void e7(int direction) {
    if (this.owner != null) {
      this.owner.e7(direction);
    }
  }

  public override void e8(int code, String description) {
    if (this.owner != null) {
      this.owner.e8(code, description);
    }
  }

  public virtual void a(int messageIndex, int size) {
    if (this.owner != null) {
      // LIST entries report ipe81cg.d as the uid, while UIDL entries below report size 0.
      this.owner.av(messageIndex, ipe81cg.d, size);
    }
  }

  public virtual void a(int messageIndex, String uid) {
    if (this.owner != null) {
      this.owner.av(messageIndex, uid, 0);
    }
  }

  public override void e9(int direction, String message) {
    if (this.owner != null) {
      this.owner.ax(direction, message);
    }
  }

  public virtual void a(String field, String value) {
    // A continuation is joined to the last header while that header was stored and the count is
    // within maxHeaders (-1 means no limit). Past the limit, lines are still reported to the owner
    // but not stored.
    if (field.Length == 0 && this.lastHeaderIndex > -1 && (this.maxHeaders == -1 || this.headers.a() <= this.maxHeaders)) {
      ((ipe81jy)this.headers.c()).d(value);
    }
 else if (this.maxHeaders == -1 || this.headers.a() < this.maxHeaders) {
      this.headers.a(new ipe81jy(field, value));
      this.lastHeaderIndex = this.headers.a() - 1;
    }
 else if (field.Length > 0) {
      // A new header past the limit clears lastHeaderIndex, so its continuation lines are not
      // joined to an earlier stored header.
      this.lastHeaderIndex = -1;
    }
    if (this.owner != null) {
      this.owner.au(field, value);
    }
  }

  protected internal static byte[] yn = ipe81bl.d("+");

  /// <summary>
  /// Sent as the reply to the first matching line in e0.
  /// </summary>
  protected internal static byte[] yo = ipe81bl.d("STLS" + ipe81cg.g);

  private static String ToHeaderName = "TO";

  private static String CcHeaderName = "CC";
}
}
