/*
 * Sends mail over SMTP or writes it to a queue file, and later replays queued files against a
 * server. A public call such as j() goes through c(action), which guards against overlapping
 * actions, connects and greets with EHLO or HELO and then authenticates, runs the chosen SMTP
 * command, and disconnects again if it had to connect. sendMessage builds the header block with
 * a(bool), sends the envelope and the dot-stuffed body, and writes to outputFile instead of the
 * socket while a queue file is open. r and p use this: r writes the commands to a file and renames
 * it to .queued, while p opens one connection and replays every queued file, renaming each to
 * .sending and then to .sent or .failed, or deleting it. Progress, transfer and error events are
 * passed to the owning ipe81br when there is one.
 */
namespace nsoftware.core {
    using nsoftware.core.j2cs;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;

    internal class ipe81gs : ipe81c8 {
        /// <summary>
        /// Holds the action code being run by c(); 0 means idle, a nonzero value makes a second c()
        /// call fail with error 166, and 5 makes 2xx reply lines go to m().
        /// </summary>
        private int currentAction = 0;
        /// <summary>
        /// Fold width passed to t.a when header lines and EXPN/VRFY arguments are built; f(int)
        /// clamps it to zero or more.
        /// </summary>
        private int maxHeaderLength = 72;
        private bool allowExtensions = true;
        private bool stopOnBccErrors = false;
        private string mailFrom = "";
        private string replyTo = "";
        private string subject = "";
        private string otherHeaders = "";
        private string messageText = "";
        private string localHost = "";
        private string command = "";
        private string user = "";
        private string password = "";
        private string returnPath = "";
        private nsoftware.core.j2cs.ipe81k outputFile = null;
        private bool keepQueue = false;

        /* Contents of current mail message. */
        private byte[] messageBody = ipe81cg.la;
        /// <summary>
        /// Set once STARTTLS has been sent in reply to a 250; e0 then returns true on the next 220
        /// instead of answering with HELO. connect() clears it for each new session.
        /// </summary>
        private bool startTlsSent = false;
        private string deliveryNotification = ipe81cg.d;
        private string dispositionNotificationTo = ipe81cg.d;
        private int priority = 0;
        private int importance = 0;
        private int sensitivity = 0;
        /// <summary>
        /// Receives forwarded events; it stays null when the constructor's owner is not an ipe81br,
        /// and then every event method does nothing.
        /// </summary>
        private ipe81br owner = null;
        /// <summary>
        /// "*" asks for an automatic Date; a(true) stores the value it generates in generatedDate
        /// so that later a(false) calls reuse it.
        /// </summary>
        private string date = "*";
        private string generatedDate = ipe81cg.d;
        /// <summary>
        /// "*" asks for an automatic Message-Id, kept in generatedMessageId the same way as the
        /// date.
        /// </summary>
        private string messageId = "*";
        private string generatedMessageId = ipe81cg.d;

        /// <summary>
        /// Recipients of the mail message.
        /// </summary>
        private nsoftware.core.j2cs.ipe81g recipients = new nsoftware.core.j2cs.ipe81g();

        /// <summary>
        /// Parsed headers of the mail message.
        /// </summary>
        private nsoftware.core.j2cs.ipe81g headerFields = new nsoftware.core.j2cs.ipe81g();
        /// <summary>
        /// Last header block built by a(bool); headerFields is parsed from this same text.
        /// </summary>
        private string headers = ipe81cg.d;

        /// <summary>
        /// The setup calls that may throw ipe81dd are grouped in one try block, and a failure among
        /// them is ignored so the object can still be built; resetState then puts every message
        /// field into its empty or automatic state.
        /// </summary>
        public ipe81gs(object owner, object context) : base(owner, context) {
            if (owner is ipe81br) {
                this.owner = (ipe81br) owner;
            }

            e(ipe81cg.l);

            try {
                this.dr(0x10000);
                this.dq(0x1000);
                this.j(25);
            } catch (ipe81dd) {
            }

            this.resetState();

            ((ipe81c8)this).q = 25;
        }

        /// <summary>
        /// Reads or writes a named setting: when e.c() is true the current value comes back as a
        /// string, otherwise the value carried by e is stored and ipe81cg.d is returned. Names not
        /// listed here go to base.ez.
        /// </summary>
        protected internal override string ez(ipe81dn e) {
            if (e.a("KeepQueue")) {
                if (e.c())
                    return ipe81cg.d + this.keepQueue;
                this.keepQueue = e.e();
            } else if (e.a("MaxHeaderLength")) {
                if (e.c())
                    return ipe81cg.d + s();
                f(e.b());
            } else if (e.a("Hello")) {
                if (e.c())
                    return ipe81cg.d + u();
                w(e.a());
            } else if (e.a("StopOnBccErrors")) {
                if (e.c())
                    return ipe81cg.d + this.stopOnBccErrors;
                this.stopOnBccErrors = e.e();
            } else if (e.a("OtherHeaders")) {
                if (e.c())
                    return k();
                q(e.g());
            } else if (e.a("ReturnPath")) {
                if (e.c())
                    return w();
                l(e.g());
            } else
                return base.ez(e);
            return ipe81cg.d;
        }

        /// <summary>
        /// Replies are handled here only if they match pp or pq. A matching 220 greeting gets a
        /// HELO with the local host name, unless STARTTLS was already sent, in which case the
        /// method returns true. A matching 250 is answered with STARTTLS, and any other matching
        /// reply is reported as error 161. Every path except the post-STARTTLS 220 returns false.
        /// </summary>
        internal override bool e0(byte[] response, bool last, byte[][] reply) {
            if (ipe81eq.b(response, ipe81c8.pp) != 0 && ipe81eq.b(response, ipe81c8.pq) != 0)
                return false;

            if (ipe81eq.b(response, rq) == 0) {
                if (this.startTlsSent)
                    return true;

                try {
                    // A failure to read the host name is reported through ee, and no reply is set.
                    string name = nsoftware.core.j2cs.ipe81e.a().ToString();

                    reply[0] = ipe81bl.d("HELO " + name + ipe81cg.g);
                } catch (System.IO.IOException e) {
                    this.ee(new ipe81dd((Exception)e));
                }
            } else if (ipe81eq.b(response, rr) == 0) {
                this.startTlsSent = true;
                reply[0] = rs;
            } else
                this.ee(new ipe81dd(161,
                    "SMTP protocol error. " + ipe81bl.a(response) + "."));

            return false;
        }

        /// <summary>
        /// Send all queued messages in the given queue directory.
        /// </summary>
        public void p(string queueDir) {
            nsoftware.core.j2cs.ipe81p file = new nsoftware.core.j2cs.ipe81p(queueDir);
            queueDir = file.i();

            // Fails with 202 when the directory cannot be found; the check uses the resolved path
            // returned by i().
            if (!file.j())
                throw new ipe81dd(202, "Could not find QueueDir \"" + queueDir + "\".");

            // Retrieve all files in queue.
            String[] names = file.a((nsoftware.core.j2cs.ipe81q)new QueuedMessageFilter());

            // With no queued files the method returns before any connection is opened.
            if (names.Length == 0) return;
            try {
                // One connection carries every queued file in turn. An exception from one file
                // stops the loop, and the finally block still sends QUIT and closes the socket.
                this.connect();

                for (int i = 0; i < names.Length; i++) {
                    this.sendQueuedMessage(queueDir, names[i]);
                }
            } finally {
                this.forceDisconnect();
            }
        }

        /// <summary>
        /// Process the next queued item in the queue dir.
        /// </summary>
        private void sendQueuedMessage(string queueDir, string fileName) {
            // Each queued file runs its own RSET and envelope, so per-message state is reset
            // first.
            this.bd();

            nsoftware.core.j2cs.ipe81p message = null;
            nsoftware.core.j2cs.RandomAccessFile reader = null;

            if (!queueDir.EndsWith(nsoftware.core.j2cs.ipe81p.b()))
                queueDir += nsoftware.core.j2cs.ipe81p.b();

            string full = queueDir + fileName;
            // Strips everything from the last '.', so "q/abc.queued" gives "q/abc", the base for
            // the .sending, .sent and .failed names.
            string bare = ipe81bl.a(full, 0, full.LastIndexOf("."));

            bool sent = false;
            try {
                message = new nsoftware.core.j2cs.ipe81p(full);
                // The file is renamed to .sending before it is read, so another run of p will not
                // pick it up again. If this rename fails, message still points at the original
                // file, and the finally block renames that file to .failed.
                if (!message.a(new nsoftware.core.j2cs.ipe81p(bare + ".sending")))
                    throw new ipe81dd(306,
                            "Could not create file \"" + bare + ".sending\".");

                message = new nsoftware.core.j2cs.ipe81p(bare + ".sending");
                reader = new nsoftware.core.j2cs.RandomAccessFile(message.i(), "r");
                string buf;

                // clear out last message.
                this.o("RSET");

                // Send control data up to start of message body.
                while ((buf = reader.a()).Length > 0) {
                    // Each line up to and including "DATA" is sent as a command and waits for its
                    // reply; an empty line also ends the loop.
                    this.o(buf);
                    if (buf.Equals("DATA")) break;
                }

                // Start reading and sending the message body.
                byte[] ba = new byte[this.di()];
                int size;
                this.e5(0);
                // From here the rest of the file is streamed in chunks of di() bytes, with no
                // replies read, between the start event e5(0) and the end event e7(0).
                while ((size = reader.b(ba, 0, ba.Length)) > 0) {
                    ((ipe81g6)this).a(ba, 0, size, 2);
                }

                // Send end of message marker.
                this.e7(0);
                // Reads the server's reply to the data just streamed; a bad reply raises ipe81dd,
                // sent stays false and the file becomes .failed.
                o(null);

                sent = true;
            } catch (IOException) {
                throw new ipe81dd(305, "Could not read file.");
            } finally {
                try {
                    if (reader != null) reader.b();
                } catch (System.IO.IOException) { }

                // On success the file is renamed to .sent when keepQueue is set and deleted
                // otherwise; on failure it is renamed to .failed. A failed rename or delete throws
                // from inside finally.
                if (sent) {
                    if (keepQueue) {
                        if (!message.a(new nsoftware.core.j2cs.ipe81p(bare + ".sent")))
                            throw new ipe81dd(306,
                                    "Could not create file \"" + bare + ".sent\".");
                    } else {
                        if (!message.l())
                            throw new ipe81dd(304,
                                    "Could not delete file \"" + bare + ".sending\".");
                    }
                } else {
                    if (!message.a(new nsoftware.core.j2cs.ipe81p(bare + ".failed")))
                        throw new ipe81dd(306,
                                "Could not create file \"" + bare + ".failed\".");
                }
            }
        }

        /// <summary>
        /// Writes the current message into fileName as the SMTP command sequence, then renames it
        /// to a .queued file that p can later send, and returns the path from src_file.i().
        /// </summary>
        public string r(string fileName) {
            nsoftware.core.j2cs.ipe81p src_file = null;

            src_file = nsoftware.core.j2cs.ipe81p.a(fileName);
            string name = src_file.i();

            // Write the message into the queue file.
            try {
                this.openOutputFile(name);
                // While outputFile is open, c(3) skips the connection, and sendMessage writes
                // every command to the file without reading replies.
                j();
            } finally {
                this.closeOutputFile();
            }

            string src_base = ipe81bl.a(name, 0, name.LastIndexOf("."));
            string dest_base = src_base;

            /* Keep trying to rename the file until success or tried 10000 times. */
            int tries = 0;
            // If the .queued name cannot be taken, numbered names are tried: "m.tmp" goes to
            // "m.queued", then "m_0.queued", "m_1.queued", and so on, for up to 10000 retries.
            while (!src_file.a(new nsoftware.core.j2cs.ipe81p(dest_base + ".queued"))
                    && tries < 10000) {
                dest_base = ipe81bl.a(name, 0, name.LastIndexOf(".")) + "_" + tries++;
            }

            return src_file.i();
        }

        /// <summary>
        /// Sends the current message.
        /// </summary>
        public virtual void j() {
            c(3);
        }

        /// <summary>
        /// Sends one command line to the server and waits for the full reply; a null line sends
        /// nothing new and only reads a reply, as it does for the greeting.
        /// </summary>
        internal void o(string line) {
            this.a(line, (nsoftware.core.j2cs.ipe81k)null);
        }

        internal void a(string line,
                nsoftware.core.j2cs.ipe81k output) {
            int code;

            // A null line is not logged, but it is still passed to f and written to any output
            // file.
            if (line != null) {
                e9(0, line);
            }

            if (output != null) {
                try {
                    // When writing to a queue file the line is only stored, and no reply is read.
                    output.d0(ipe81bl.e(line + ipe81cg.g));
                }
                catch (IOException e) {
                    throw new ipe81dd(304, e.Message);
                }
            } else {
                this.f(line, ipe81cg.g);

                // Get response from the server.
                bool error;
                while (true) {
                    error = false;

                    e9(1, ps);

                    code = ps.Length;
                    if (code > 0) {
                        // Classifies the reply by its first digit. A 1xx line is preliminary and
                        // the loop keeps reading. A 2xx line ends the reply unless its fourth
                        // character is '-', so "250-SIZE" continues and "250 OK" or a bare "250"
                        // returns. A 3xx line returns at once, and anything else, or an empty
                        // line, throws error 161.
                        switch (ps[0]) {
                            case '1':
                                break; // Preliminary response, keep reading.
                            case '2':
                                if (code > 3) {
                                    // During EXPN each 2xx line, less its first four characters,
                                    // is passed to m().
                                    if (this.currentAction == 5) {
                                        m(ipe81bl.a(ps, 4));
                                    }

                                    if (ps[3] == '-') {
                                        break; // This line is a continuation.
                                    }
                                }
                                return; // This is the last line of the response.
                            case '3':
                                return; // Good response.
                            default:
                                error = true;
                                break;
                        }
                    } else
                        error = true;

                    if (error)
                        throw new ipe81dd(161,
                                "SMTP protocol error. " + ps + ".");
                    // Called before ps is checked again on the next pass of the loop.
                    this.cp();
                }
            }
        }

        /// <summary>
        /// Extract out the email address enclosed in <>.
        /// Make sure it can't be too long.
        /// </summary>
        private string extractAddress(string address) {
            int start = address.IndexOf('<') + 1;
            int end = address.IndexOf('>');
            if (end == -1) {
                end = address.Length;
            }
            if (end - start > 256) {
                end = start + 256;
            }
            return ipe81bl.a(address, start, end);
        }

        /// <summary>
        /// Parse a header block into a header list.
        /// </summary>
        private nsoftware.core.j2cs.ipe81g parseHeaders(string text) {
            nsoftware.core.j2cs.ipe81g h = new nsoftware.core.j2cs.ipe81g();
            ipe81fu.d(h, text);
            return h;
        }

        /// <summary>
        /// Uses a(false), so reading the headers reuses any generated Date and Message-Id instead
        /// of making new ones.
        /// </summary>
        public string h() {
            this.a(false);
            return this.headers;
        }

        public void a(bool generate) {
            // Check if queue has custom headers.
            if (this.k().StartsWith(ipe81cg.g)) {
                // Use custom headers.
                this.headers = this.k().Substring(2);
                this.headerFields = parseHeaders(this.headers);
                return;
            }

            // build all of the headers.
            j2cs.ipe81j o = new nsoftware.core.j2cs.ipe81j();

            // Add To.
            String item = this.l();
            if (item.Length > 0) {
                o.a(((ipe81cg)this).t.a(
                                "To: ",
                                item, this.maxHeaderLength) + ipe81cg.g);
            }

            // Add From.
            if (this.mailFrom.Length > 0) {
                o.a(((ipe81cg)this).t.a(
                                "From: ",
                                this.mailFrom, this.maxHeaderLength)
                                + ipe81cg.g);
            }

            // Add Content-Type.
            if (((ipe81cg)this).t.e().Length > 0) {
                // A default Content-Type is added only when a charset is set and the other headers
                // have no content-type header at the start of a line. idx == 0, or an ipe81cg.g
                // ending just before idx, means one is present; a match in the middle of a line
                // still gets the default.
                int idx = this.k().ToLower()
                        .IndexOf("content-type:");

                if (idx == -1
                        || (idx > 0 && this.k().LastIndexOf(
                                ipe81cg.g, idx) + 2 != idx)) {
                    o.a(((ipe81cg)this).t
                            .a(
                                    "Content-Type: text/plain; charset="
                                            + ((ipe81cg)this).t.e(),
                                    this.maxHeaderLength) + ipe81cg.g);
                }

            }

            // Add Subject.
            if (this.subject.Length > 0) {
                o.a(((ipe81cg)this).t.a(
                                "Subject: ",
                                this.subject, this.maxHeaderLength)
                                + ipe81cg.g);
            }

            // Add Reply-To.
            if (this.replyTo.Length > 0) {
                o.a(((ipe81cg)this).t.a(
                                "Reply-To: ",
                                this.replyTo, this.maxHeaderLength)
                                + ipe81cg.g);
            }

            // Add Date.
            String val = ipe81cg.d;
            // "*" means automatic. a(true) makes a new date, and a(false) reuses the last
            // generated one, which is empty until the first send. Any other value is used as
            // given.
            if (this.date.Equals("*")) {
                if (generate) {
                    this.generatedDate = ipe81c5.a();
                }

                if (this.generatedDate.Length > 0) {
                    val = this.generatedDate;
                }
            } else {
                val = this.date;
            }
            if (val.Length > 0) {
                o.a(((ipe81cg)this).t.a(
                                "Date: " + val,
                                this.maxHeaderLength) + ipe81cg.g);
            }

            // Add Message-ID.
            String mid = ipe81cg.d;
            // Same automatic rule as Date, with MessageIds.a creating the id from this object when
            // generate is true.
            if (this.messageId.Equals("*")) {
                if (generate) {
                    this.generatedMessageId = MessageIds.a((ipe81cg)this);
                }
                if (this.generatedMessageId.Length > 0) {
                    mid = this.generatedMessageId;
                }
            } else {
                mid = this.messageId;
            }
            if (mid.Length > 0) {
                // The Message-Id is passed through MessageIds.a together with mailFrom before it is
                // wrapped in angle brackets.
                mid = MessageIds.a(mid, this.mailFrom);

                o.a(((ipe81cg)this).t.a(
                                "Message-Id: <"
                                        + mid + ">",
                                this.maxHeaderLength) + ipe81cg.g);
            }

            // Add CC.
            string cc = this.m();

            if (cc.Length > 0) {
                o.a(((ipe81cg)this).t.a(
                                "Cc: ", cc,
                                this.maxHeaderLength) + ipe81cg.g);
            }

            // Notification
            if (this.dispositionNotificationTo.Length > 0) {
                o.a("Disposition-Notification-To: " + this.dispositionNotificationTo + ipe81cg.g);
            }

            // priority
            switch (this.priority) {
                // A value of 0 or anything outside 1 to 3 adds no Priority header; Importance and
                // Sensitivity below follow the same rule.
                case 1:
                    o.a("Priority: Normal" + ipe81cg.g);
                    break;

                case 2:
                    o.a("Priority: Urgent" + ipe81cg.g);
                    break;

                case 3:
                    o.a("Priority: Non-Urgent" + ipe81cg.g);
                    break;
            }

            // importance
            switch (this.importance) {
                case 1:
                    o.a("Importance: High" + ipe81cg.g);
                    break;

                case 2:
                    o.a("Importance: Normal" + ipe81cg.g);
                    break;

                case 3:
                    o.a("Importance: Low" + ipe81cg.g);
                    break;
            }

            // sensitivity
            switch (this.sensitivity) {
                case 1:
                    o.a("Sensitivity: Personal" + ipe81cg.g);
                    break;

                case 2:
                    o.a("Sensitivity: Private" + ipe81cg.g);
                    break;

                case 3:
                    o.a("Sensitivity: Company-Confidential" + ipe81cg.g);
                    break;
            }

            // Add extra headers.
            if (this.k().Length > 0) {
                // Other headers go last, as they stand; no ipe81cg.g is appended here.
                o.a(this.k());
            }

            headers = o.a();
            // headerFields is parsed again from the final text, so it always matches headers.
            this.headerFields = parseHeaders(this.headers);
        }

        private void sendMessage(string verb) {
            // Both checks run before anything is sent or written: a sender is required (164), and
            // at least one recipient of type 0, the type that l() lists as To (165).
            if (this.mailFrom.Length == 0) {
                throw new ipe81dd(164,
                        "Please specify a sender (From).");
            }

            int count = 0;
            for (int i = 0; i < this.recipients.a(); i++) {
                if (this.d(i).a() == 0) {
                    count++;
                }
            }
            if (count == 0) {
                throw new ipe81dd(165,
                        "Please specify a recepient (To).");
            }

            // RSET is sent only on a live connection; a queue file starts directly with the
            // envelope.
            if (this.outputFile == null) {
                this.o("RSET");
            }

            // The envelope sender is ReturnPath when set, otherwise From, reduced by
            // extractAddress to the part inside the angle brackets.
            this.a(
                    verb + " FROM: <"
                            + this.extractAddress((this.returnPath.Length > 0 ? this.returnPath
                                    : this.mailFrom)) + ">",
                    this.outputFile);

            // Send all recepients.
            for (int i = 0; i < this.recipients.a(); i++) {
                ipe81cm mr = this.d(i);
                // Recipients with an empty address are skipped; any per-recipient options are
                // appended after a space.
                if (mr.c().Length == 0)
                    continue;

                try {
                    String options;

                    options = mr.d().Length > 0 ? " " + mr.d() : "";
                    this.a("RCPT TO: <" + mr.c()
                            + ">" + options, outputFile);
                } catch (ipe81dd s) {
                    // failed to receive accept for this recipient.
                    if (mr.a() != 2 || this.stopOnBccErrors)
                        throw s;

                    // not required to accept all, notify about this one.
                    ((ipe81cg)this).f(s);
                }
            }

            this.a("DATA", outputFile);

            base.a(h() + ipe81cg.g, (nsoftware.core.j2cs.ipe81c)outputFile);

            byte[] msg_body = g();

            // The expected size is cm() plus the body length, for example 100 + 400 = 500 stored
            // in base.o[0].ul. When both are 0 the transfer events and the body write are skipped,
            // but the blank line and "." are still sent.
            long item_size = cm();
            long total = item_size + msg_body.Length;
            if (total != 0) {
                base.o[0].ul = total;

                pu = 0;
                this.e5(0);

                // Equals or CRLF.CRLF can caused problems
                // depending on how the message is
                // assembled.
                ipe81eq data = new ipe81eq().a(msg_body);

                // The body is passed through DotStuffing.a before it is written, so body lines are
                // not read as the end-of-data marker.
                this.a(DotStuffing.a(data).e(), 2, (nsoftware.core.j2cs.ipe81c)outputFile);

                if (item_size != 0) {
                    this.b(base.g, 2, 1, false, (nsoftware.core.j2cs.ipe81c)outputFile);
                }

                this.e7(0);
            }

            base.a(ipe81cg.g, (nsoftware.core.j2cs.ipe81c)outputFile);

            // Sends the end-of-data marker and reads the server's final reply; in a queue file it
            // is only written.
            this.a(".", outputFile);
        }

        /// <summary>
        /// Send the given mail. Called by Connect so not synchronized.
        /// </summary>
        private void sendMail(int action) {
            // a(true) generates fresh automatic Date and Message-Id values for this send.
            this.a(true);

            // Only the four send actions map to a verb; any other code sends nothing.
            switch (action) {
                case 8: // soml
                    this.sendMessage("SOML");
                    break;
                case 7: // saml
                    this.sendMessage("SAML");
                    break;
                case 9: // send
                    this.sendMessage("SEND");
                    break;
                case 3: // mail
                    this.sendMessage("MAIL");
                    break;
            }
        }

        /// <summary>
        /// Expand the recipient list.
        /// </summary>
        private void expand() {
            // The To list is wrapped to maxHeaderLength like a header value. Its reply lines reach
            // m() because currentAction is 5.
            this.o(((ipe81cg)this).t.a(
                            "EXPN ", this.l(), this.maxHeaderLength));
        }

        /// <summary>
        /// Verify an address. Similar to expand.
        /// </summary>
        private void verify() {
            this.o(((ipe81cg)this).t.a(
                            "VRFY ", this.l(), this.maxHeaderLength));

            // Clear existing.
            this.recipients.Clear();

            // Add single record with the server's response.
            this.recipients.Add(new ipe81cm("", ps, "", 0));
        }

        /// <summary>
        /// Reset the current pending properties in the object.
        /// </summary>
        private void resetState() {
            // Clears sender, subject, text, headers, notifications, return path and generated
            // values, and puts Date and Message-Id back into automatic mode ("*"). Priority,
            // importance and sensitivity go to 0, which adds no header, and all recipients are
            // removed.
            this.generatedMessageId = this.generatedDate = this.returnPath = this.deliveryNotification =
                        this.dispositionNotificationTo = ((ipe81c8)this).g =
                        this.messageText = this.otherHeaders =
                        this.subject = this.replyTo =
                        this.mailFrom = ipe81cg.d;

            this.messageId =
                    this.date = "*";
            this.priority =
                    this.importance =
                    this.sensitivity = 0;

            this.recipients.Clear();
        }

        private void connect() {
            // Does nothing when already connected, so actions that call connect() reuse an open
            // session.
            if (!this.bf()) {
                string localHost = this.localHost;

                if (this.localHost.Length == 0) {
                    try {
                        localHost = System.Net.Dns.GetHostName();
                    }
                    catch (nsoftware.core.j2cs.ipe81a e) {
                        throw new ipe81dd((Exception)e);
                    }
                }

                this.e9(2, "Connecting to mail server.");

                // Cleared before co() so that e0 treats the new session's greeting as the first
                // one.
                this.startTlsSent = false;

                // Try connecting.
                this.co();

                try {
                    // Reads the server's greeting before the first command when oa is not 2.
                    if (this.oa != 2)
                        this.o(null);

                    bool perform_helo = true;
                    // EHLO is tried first when extensions are allowed; if it is rejected, HELO is
                    // sent instead.
                    if (this.allowExtensions) {
                        // Send ehlo command.
                        try {
                            this.o("EHLO " + localHost);
                            perform_helo = false;
                        } catch (ipe81dd) {
                        }
                    }

                    if (perform_helo)
                        this.o("HELO " + localHost);

                    ipe81fn cls = new ipe81fn(null, ((ipe81cg)this).x);
                    cls.wt = 1;

                    // Send authentication.
                    switch (base.m) {
                        // Authentication depends on base.m. Type 0 sends AUTH LOGIN only when both
                        // user and password are set, each encoded through the ipe81fn helper and
                        // sent as its own line. Type 1 answers the CRAM-MD5 challenge taken from
                        // the text after the first space of the reply. Type 2 makes an NTLM
                        // exchange in two steps.
                        case 0:
                            if (this.user.Length > 0 && this.password.Length > 0) {
                                o("AUTH LOGIN");
                                cls.b(ipe81bl.e(user));
                                cls.c(2);
                                o(ipe81bl.a(cls.w()));

                                cls.b(ipe81bl.e(password));
                                cls.c(2);
                                o(ipe81bl.a(cls.w()));
                            }
                            break;

                        case 1: {
                                o("AUTH CRAM-MD5");
                                string challenge = ipe81bl.a(ps, ps.IndexOf(" ") + 1);
                                string response = ipe81bl.a(a(ipe81bl.e(challenge), user, password));
                                o(response);
                                break;
                            }

                        case 2: {
                                o("AUTH NTLM " + a("NTLM", user, password, c5(), ""));
                                o(this.a("NTLM", this.user, this.password, this.c5(), ipe81bl.a(ps, ps.IndexOf(" "))));

                                break;
                            }
                    }
                } catch (ipe81dd e) {
                    // close connection.
                    this.forceDisconnect();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Send the QUIT command and close the connection, ignoring any errors.
        /// </summary>
        private void forceDisconnect() {
            // QUIT and the socket close are tried separately, and errors from each are swallowed,
            // so the close still happens when QUIT fails. After a timeout (the start time is
            // cleared) QUIT is not sent, as its reply would be waited for with no time limit.
            if (bf()) {
                try {
                    e9(2, "Forcing disconnection from SMTP server.");
                    // When e is 0, only the socket is closed and no QUIT is sent.
                    if (((ipe81y)this).e != 0L) o("QUIT");
                } catch (Exception) {
                }

                try {
                    ((ipe81g6)this).c(false);
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Reset internal state.
        /// </summary>
        internal void bd() {
            base.bd();
        }

        /// <summary>
        /// Perform the given action.
        /// </summary>
        protected internal void c(int action) {
            // Action 0 only calls d9, without taking the lock or touching currentAction.
            if (action == 0) {
                d9();
                return;
            }

            // The check and the set happen under the same lock, so only one action runs at a time
            // and a second caller gets error 166.
            lock (((ipe81cg)this).x) {
                if (this.currentAction != 0) {
                    throw new ipe81dd(166, "Busy performing current action.");
                }
                this.bd();
                this.currentAction = action;
            }
            // A connection that already existed, or one made by the connect action, is left open;
            // one opened only for this action is closed in finally. For example, j() while
            // disconnected connects, sends and disconnects again.
            bool wasConnected = bf() || action == 1;

            try {
                switch (action) {
                    case 3: // mail
                    case 7: // saml
                    case 8: // soml
                    case 9: // send
                        // With a queue file open no connection is made, and the commands go to the
                        // file.
                        if (this.outputFile == null) this.connect();
                        this.sendMail(action);
                        break;

                    case 1: // connect
                        this.connect();
                        break;
                    case 2: // disconnect
                        this.forceDisconnect();
                        break;
                    case 4: // reset
                        this.resetState();
                        break;
                    case 5: // expand
                        this.connect();
                        this.expand();
                        break;
                    case 6: // verify
                        this.connect();
                        this.verify();
                        break;
                    case 10: // command
                        this.connect();
                        if (command.Length > 0)
                            this.o(command);
                        break;
                }
            } catch (ipe81dd e) {
                // notify the caller that an error occurred.
                this.ee(e);
            } finally {
                // Reads the exception held in u; when one is there it is rethrown from finally
                // after cleanup, and code 201 also closes the socket first.
                ipe81dd exception = ((ipe81cg)this).u;
                if (!wasConnected) this.forceDisconnect();

                lock (((ipe81cg)this).x) {
                    try {
                        if (exception != null) {
                            if (exception.a() == 201) {
                                ((ipe81g6)this).c(false);
                            }
                            throw exception;
                        }
                    } finally {
                        // currentAction is reset to 0, and bw() runs, even when an exception is
                        // rethrown, so the object never stays busy.
                        this.currentAction = 0;
                        this.bw();
                    }
                }
                d8();
            }
        }

        /// <summary>
        /// Returns the recipient at index, first creating an empty entry if that slot is null.
        /// </summary>
        public ipe81cm d(int index) {
            e(index);
            return (ipe81cm) this.recipients.b(index);
        }

        /// <summary>
        /// Valid indexes run from 0 to the recipient count minus one; anything else throws error
        /// 202.
        /// </summary>
        internal void e(int index) {
            if (!(index >= 0 && index < this.recipients.a())) {
                throw new ipe81dd(202, "Invalid MessageRecipientIndex");
            }
            if (this.recipients.b(index) == null) {
                this.recipients.b(new ipe81cm(), index);
            }
        }

        public void s(string value) {
            this.user = (value != null) ? value : ipe81cg.d;
        }

        public void t(string value) {
            this.password = (value != null) ? value : ipe81cg.d;
        }

        public void j(string value) {
            try {
                an(value);
            } catch (ipe81dd e) {
                throw e;
            }
        }

        public void g(int value) {
            j(value);
        }

        public void v(string value) {
            this.mailFrom = (value != null) ? value : ipe81cg.d;
        }

        /// <summary>
        /// Replace all recipients of the given type with the given address list.
        /// Use reverse order so that item index is correct.
        /// </summary>
        private void setRecipients(String list, int type) {
            for (int i = this.recipients.a() - 1; i >= 0; i--) {
                if (((ipe81cm) this.recipients.d(i)).a() == type) {
                    this.recipients.c(i);
                }
            }

            ipe81k7 parse = new ipe81k7(list);

            while (parse.b()) {
                this.recipients.Add(new ipe81cm(parse.a(), parse.c(), "", type));
            }
        }

        /// <summary>
        /// Joins the b() text of matching recipients with ", ": two To entries "a" and "b" give "a,
        /// b", and no matches give an empty result.
        /// </summary>
        private string getRecipients(int type) {
            j2cs.ipe81j t = new nsoftware.core.j2cs.ipe81j();

            // collect recipients of the given type into one comma separated list.
            for (int i = 0; i < this.recipients.a(); i++) {
                ipe81cm mr = (ipe81cm) this.recipients.b(i);

                if (mr.a() == type) {
                    if (t.b() != 0) {
                        t.a(", ");
                    }
                    t.a(mr.b());
                }
            }

            return t.a();
        }

        /// <summary>
        /// Set the list of addresses to send this mail to.
        /// </summary>
        public void n(string value) {
            // Replaces the To recipients (type 0); null is treated as an empty list, which removes
            // them all.
            this.setRecipients(
                    ((value != null) ? value : ""), 0);
        }

        public string l() {
            return this.getRecipients(0);
        }

        /// <summary>
        /// Returns the type 1 list, used for the Cc header.
        /// </summary>
        public string m() {
            return this.getRecipients(1);
        }

        public string w() {
            return this.returnPath;
        }

        public void l(string value) {
            this.returnPath = ipe81bl.g(value);
        }

        public void x(string value) {
            this.subject = (value != null) ? value : ipe81cg.d;
        }

        public virtual string k() {
            return this.otherHeaders;
        }

        public void q(string value) {
            k(value);
        }

        protected internal void k(string value) {
            this.otherHeaders = ipe81c8.a(value);
        }

        /// <summary>
        /// The body is encoded from messageText with t.a only when no byte body has been set; if
        /// encoding fails, ipe81cg.la is used.
        /// </summary>
        internal byte[] g() {
            if (this.messageBody == null) {
                try {
                    this.messageBody = ((ipe81cg)this).t.a(this.messageText);
                } catch (ipe81dd) {
                    this.messageBody = ipe81cg.la;
                }
            }
            return this.messageBody;
        }

        /// <summary>
        /// Setting null makes the next g() encode the body again from messageText.
        /// </summary>
        internal void a(byte[] value) {
            this.messageBody = value;
        }

        public string u() {
            return this.localHost;
        }

        public void w(string value) {
            this.localHost = (value != null) ? value : ipe81cg.d;
        }

        public int s() {
            return this.maxHeaderLength;
        }

        public void f(int value) {
            // Negative values are stored as 0.
            this.maxHeaderLength = value > 0 ? value : 0;
        }

        /// <summary>
        /// Begin writing to given output file. Close any
        /// output file already opened.
        /// </summary>
        private void openOutputFile(String fileName) {
            // Any earlier output file is closed first; a failure to create the new one becomes
            // error 303.
            lock (((ipe81cg)this).x) {
                try {
                    this.closeOutputFile();
                    this.outputFile = new nsoftware.core.j2cs.ipe81k(fileName);
                } catch (IOException e) {
                    throw new ipe81dd(303, e.Message);
                }
            }
        }

        /// <summary>
        /// close output stream.
        /// </summary>
        private void closeOutputFile() {
            // The field is set to null in finally even when the close fails, so later sends go
            // back to the server.
            lock (((ipe81cg)this).x) {
                if (this.outputFile != null) {
                    try {
                        // ipe81k.d3 throws IOException
                        this.outputFile.d3();
                    } catch (IOException) {
                        // ignore.
                    } finally {
                        // no need to close it again.
                        this.outputFile = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the generated id while in automatic mode once one has been made; before that it
        /// returns "*", and otherwise the value that was set.
        /// </summary>
        public string i() {
            if (this.messageId.Equals("*")
                    && this.generatedMessageId.Length > 0) {
                return this.generatedMessageId;
            }

            return this.messageId;
        }

        public void y(string value) {
            this.messageId = value;
        }

        public override void e1(String name, int index, String value,
                        String extra) {
            if (this.owner != null)
                this.owner.d8(name, index, value);
        }

        /// <summary>
        /// A nonzero status is reported through f as error 162; a zero status is only logged.
        /// </summary>
        public override void e2(int status, string description) {
            if (status == 0) {
                this.e9(2, "Connected.");
            } else {
                ((ipe81cg)this).f(new ipe81dd(162,
                        "Error communicating with server."));
            }
        }

        public override void e3(int status, string description) {
            if (status == 0) {
                this.e9(2, "Disconnected.");
            } else {
                ((ipe81cg)this).f(new ipe81dd(162,
                        "Error communicating with server."));
            }
        }

        public override void e5(int direction) {
            if (this.owner != null)
                this.owner.e5(direction);
        }

        /// <summary>
        /// Forwards base.o[direction].a(bytesTransferred), not the data argument.
        /// </summary>
        public override void e6(int direction, long bytesTransferred, byte[] data) {
            if (this.owner != null)
                this.owner.ay(direction, bytesTransferred, base.o[direction].a(bytesTransferred));

        }

        public override void e7(int direction) {
            if (this.owner != null)
                this.owner.e7(direction);
        }

        public override void e8(int code, string description) {
            if (this.owner != null)
                this.owner.e8(code, description);
        }

        public override void e9(int direction, string message) {
            if (this.owner != null)
                this.owner.ax(direction, message);
        }

        public virtual void m(String line) {
            if (this.owner != null)
                this.owner.aw(line);
        }

        /// <summary>
        /// Greeting reply matched in e0.
        /// </summary>
        protected internal static byte[] rq = ipe81bl.d("220");
        /// <summary>
        /// Reply in e0 that causes STARTTLS to be sent.
        /// </summary>
        protected internal static byte[] rr = ipe81bl.d("250");
        /// <summary>
        /// Command line sent by e0 once a 250 reply arrives.
        /// </summary>
        protected internal static byte[] rs = ipe81bl.d("STARTTLS" + ipe81cg.g);
    }
}
