/*
 * Answers a message received through popClient with a message disposition notification sent
 * through smtpClient, and exposes the settings of both clients through one object. n() has
 * popClient process a message, then captures apc and apd from it. k() fills smtpClient with those
 * addresses, a subject built from bg() and a body from anr. o() then configures the SMTP
 * connection from this object's fields and sends, but only when k() reports that a response is
 * wanted. Host, port and credential fields are read only when ConfigureSmtp or i() runs, so a
 * change takes effect on the next use. The callback methods forward to eventSink when the owner
 * implements ipe81gv, and do nothing otherwise.
 */
using nsoftware.core;

namespace nsoftware.core
{
    class ipe81z : ipe81db, ipe81kh, ipe81br, ipe81cc
    {
        /// <summary>
        /// Created in the constructor. Most getters below read from it, and d6() copies its v()
        /// value into smtpClient on each ConfigureSmtp.
        /// </summary>
        private ipe81ex popClient = null;

        private ipe81ef smtpClient = null;

        /// <summary>
        /// Set only when the owner implements ipe81gv and null otherwise, so every forwarding
        /// method checks it first.
        /// </summary>
        private ipe81gv eventSink = null;

        /// <summary>
        /// Shared fallback host: i() uses it for POP when ape is empty, and ConfigureSmtp uses it
        /// for SMTP when apf is empty.
        /// </summary>
        public string apb = "";

        /// <summary>
        /// Taken from popClient.aa() in n() and used as the response's To address in k() and
        /// LogResponse. p(), ai() and r() also return it.
        /// </summary>
        public string apc = "";

        /// <summary>
        /// Taken from popClient.l() in n() and used as the response's From address.
        /// </summary>
        public string apd = "";

        /// <summary>
        /// POP host override set by the "POPServer" setting; when it is empty, apb is used.
        /// </summary>
        public string ape = "";

        /// <summary>
        /// SMTP host override set by the "SMTPServer" setting; when it is empty, apb is used.
        /// </summary>
        public string apf = "";

        /// <summary>
        /// SMTP user and password, set by "SMTPUser" and "SMTPPassword". When either is empty,
        /// ConfigureSmtp leaves smtpClient's existing value unchanged.
        /// </summary>
        public string apg = "";

        public string aph = "";

        /// <summary>
        /// POP port, defaulting to 110, the standard POP3 port, and changed through "POPPort".
        /// </summary>
        public int api = 110;

        /// <summary>
        /// SMTP port, defaulting to 25, the standard SMTP port, and changed through "SMTPPort".
        /// </summary>
        public int apj = 25;

        /// <summary>
        /// Both clients are built with this object and the same context as their arguments.
        /// </summary>
        public ipe81z(object owner, object context) : base(new ipe81di(), context)
        {
            if (owner is ipe81gv)
            {
                eventSink = (ipe81gv)owner;
            }
            popClient = new ipe81ex(this, context);
            smtpClient = new ipe81ef(this, context);
            // An ipe81dd from either i(3) call is swallowed so that construction still completes.
            // If popClient throws, smtpClient.i(3) is skipped.
            try
            {
                popClient.i(3);
                smtpClient.i(3);
            }
            catch (ipe81dd)
            {
            }
            bz = "";
            b0 = "";
            b1 = "";
            amm = true;
        }

        public override void n()
        {
            // When ano is non-empty, anq is reset and rebound to this object before the message is
            // handled.
            if (!ano.Equals(""))
            {
                anq.c();
                anq.b(this);
            }
            // popClient.u() runs before the reads below, which all take their values from
            // popClient afterwards.
            popClient.u();
            // The bytes from popClient.w() are wrapped in a MemoryStream-backed ipe81f and kept in
            // amk.
            amk = new nsoftware.core.j2cs.ipe81f(popClient.w());
            a(popClient.ae());
            // k() later uses apc as the response's To address and apd as its From address.
            apc = popClient.aa();
            apd = popClient.l();
        }

        /// <summary>
        /// Appends the response headers and body to anq's ".log" output. k() calls this only when
        /// anq.d() is true, after smtpClient has been given the same values.
        /// </summary>
        private void LogResponse()
        {
            anq.a(".log", "---BEGIN RESPONSE---\r\n");
            anq.a(".log", "From: " + apd + "\r\n");
            anq.a(".log", "To: " + apc + "\r\n");
            anq.a(".log", "Subject: Message Disposition Notification for " + bg() + "\r\n");
            anq.a(".log", "<Note: this is not the complete list of SMTP headers.>");
            anq.a(".log", "\r\n\r\n");
            // anr.h() is the same text that k() passes to smtpClient.a.
            anq.a(".log", anr.h());
            anq.a(".log", "\r\n---END RESPONSE---\r\n");
        }

        /// <summary>
        /// Copies host, port and credentials into smtpClient; o() runs this before sending, and
        /// c(string) runs it too. Example: with apf empty, apb "mail" and apj 25, smtpClient gets
        /// host "mail" and port 25.
        /// </summary>
        private void ConfigureSmtp()
        {
            bool isEmpty = apf.Equals("");
            if (!isEmpty)
            {
                smtpClient.j(apf);
            }
            else
            {
                smtpClient.j(apb);
            }
            smtpClient.g(apj);
            isEmpty = apg.Equals("");
            if (!isEmpty)
            {
                smtpClient.s(apg);
            }
            isEmpty = aph.Equals("");
            if (!isEmpty)
            {
                smtpClient.t(aph);
            }
            // Copies the value stored in popClient through d5 into smtpClient, so that value
            // applies to both clients.
            smtpClient.u(d6());
        }

        /// <summary>
        /// Builds the response with k() and sends it only when k() returns true. Any ipe81dd is
        /// held back so that b(failure) runs whenever cd is non-null. b receives null on success or
        /// when nothing was sent. The exception is rethrown only after that call.
        /// </summary>
        public override void o()
        {
            ipe81dd failure = null;
            bool skip;
            try
            {
                skip = !k();
                if (!skip)
                {
                    this.ConfigureSmtp();
                    smtpClient.j();
                }
            }
            catch (ipe81dd ex)
            {
                failure = ex;
            }
            skip = cd == null;
            if (!skip)
            {
                b(failure);
            }
            skip = failure == null;
            if (!skip)
            {
                throw failure;
            }
        }

        /// <summary>
        /// Passes value to smtpClient.r only after k() has filled in the response. When no response
        /// is requested, k() returns false and value is dropped.
        /// </summary>
        public void a(string value)
        {
            if (k())
            {
                smtpClient.r(value);
            }
        }

        /// <summary>
        /// Unlike a(string), this does not call k(), so smtpClient keeps whatever headers and body
        /// an earlier k() call set.
        /// </summary>
        public void c(string value)
        {
            this.ConfigureSmtp();
            smtpClient.p(value);
        }

        /// <summary>
        /// Returns false when anl is empty, meaning no response is requested, and true once
        /// smtpClient holds From, To, subject and body. An ipe81dd is logged when logging is on and
        /// then rethrown.
        /// </summary>
        public bool k()
        {
            // anq is replaced by a fresh ipe81ap bound to this object only when anq.d() is false
            // and ano is non-empty.
            bool skip = anq.d() || ano.Equals("");
            if (!skip)
            {
                anq = new ipe81ap("");
                anq.b(this);
            }
            skip = !anl.Equals("");
            if (!skip)
            {
                anq.a(".log", "No response was requested. Finished!");
                return false;
            }
            else
            {
                try
                {
                    smtpClient.v(apd);
                    smtpClient.n(apc);
                    // The subject is the fixed text plus bg(), matching the line that LogResponse
                    // writes.
                    smtpClient.x("Message Disposition Notification for " + bg());
                    smtpClient.y("*");
                    smtpClient.q(anr.c());
                    smtpClient.a(anr.h());
                    skip = !anq.d();
                    if (!skip)
                    {
                        this.LogResponse();
                    }
                    return true;
                }
                catch (ipe81dd ex)
                {
                    // The failure text from ex.b() goes to both ".log" and ".err", but only when
                    // anq.d() is true.
                    skip = !anq.d();
                    if (!skip)
                    {
                        anq.a(".log", "\r\n\r\nFAILURE: " + ex.b());
                        anq.a(".err", "FAILURE: " + ex.b());
                    }
                    throw ex;
                }
            }
        }

        /// <summary>
        /// p() and q() give the base class apc and apd.
        /// </summary>
        protected internal override string p()
        {
            return apc;
        }

        protected internal override string q()
        {
            return apd;
        }

        /// <summary>
        /// e8 and d8 forward to eventSink only when the constructor set it.
        /// </summary>
        public void e8(int code, string text)
        {
            if (eventSink != null)
            {
                eventSink.b(code, text);
            }
        }

        public void d8(string name, int code, string text)
        {
            if (eventSink != null)
            {
                eventSink.a(name, code, text);
            }
        }

        /// <summary>
        /// Reads or writes one named setting. setting.a(name) tests the name; when setting.c() is
        /// true, the current value is returned as a string. Otherwise the new value is stored and
        /// ipe81cg.d is returned at the end. Example: "SMTPPort" with c() false and b() of 587 sets
        /// apj to 587, and a later query returns "587". Names not matched here go to base.ez.
        /// </summary>
        protected internal override string ez(ipe81dn setting)
        {
            // Both certificate names share one branch. A write applies setting.e() to both
            // clients, and a read returns ipe81cg.d followed by popClient.cv().
            bool notMatched = !setting.a("AcceptAnyServerCert") && !setting.a("AcceptAnySSLServerCert");
            if (!notMatched)
            {
                notMatched = !setting.c();
                if (!notMatched)
                {
                    return ipe81cg.d + popClient.cv();
                }
                popClient.p(setting.e());
                smtpClient.p(setting.e());
            }
            else
            {
                notMatched = !setting.a("SMTPPort");
                if (!notMatched)
                {
                    notMatched = !setting.c();
                    if (!notMatched)
                    {
                        return "" + apj;
                    }
                    apj = setting.b();
                }
                else
                {
                    notMatched = !setting.a("POPPort");
                    if (!notMatched)
                    {
                        notMatched = !setting.c();
                        if (!notMatched)
                        {
                            return "" + api;
                        }
                        api = setting.b();
                    }
                    else
                    {
                        notMatched = !setting.a("SMTPServer");
                        if (!notMatched)
                        {
                            notMatched = !setting.c();
                            if (!notMatched)
                            {
                                return "" + apf;
                            }
                            apf = setting.g();
                        }
                        else
                        {
                            notMatched = !setting.a("POPServer");
                            if (!notMatched)
                            {
                                notMatched = !setting.c();
                                if (!notMatched)
                                {
                                    return "" + ape;
                                }
                                ape = setting.g();
                            }
                            else
                            {
                                notMatched = !setting.a("SMTPUser");
                                if (!notMatched)
                                {
                                    notMatched = !setting.c();
                                    if (!notMatched)
                                    {
                                        return "" + apg;
                                    }
                                    apg = setting.g();
                                }
                                else
                                {
                                    notMatched = !setting.a("SMTPPassword");
                                    if (!notMatched)
                                    {
                                        notMatched = !setting.c();
                                        if (!notMatched)
                                        {
                                            return "" + aph;
                                        }
                                        aph = setting.g();
                                    }
                                    else
                                    {
                                        // The auth mechanism is kept in smtpClient itself rather
                                        // than in a field of this class.
                                        notMatched = !setting.a("SMTPAuthMechanism");
                                        if (!notMatched)
                                        {
                                            notMatched = !setting.c();
                                            if (!notMatched)
                                            {
                                                return "" + smtpClient.ck();
                                            }
                                            smtpClient.n(setting.b());
                                        }
                                        else
                                        {
                                            notMatched = !setting.a("");
                                            if (!notMatched)
                                            {
                                                notMatched = !setting.c();
                                                if (!notMatched)
                                                {
                                                    return "" + smtpClient.be();
                                                }
                                                smtpClient.i(setting.b());
                                            }
                                            else
                                            {
                                                // amr is an inherited field that "DetachedSignature"
                                                // reads and writes directly.
                                                notMatched = !setting.a("DetachedSignature");
                                                if (!notMatched)
                                                {
                                                    notMatched = !setting.c();
                                                    if (!notMatched)
                                                    {
                                                        return "" + amr;
                                                    }
                                                    amr = setting.e();
                                                }
                                                else
                                                {
                                                    // The two UseIPv6 names skip the c() check. Each one
                                                    // forwards "UseIPv6=" plus setting.e() to its own
                                                    // client's bi and returns that result, for reads and
                                                    // writes alike.
                                                    notMatched = !setting.a("SMTPUseIPv6");
                                                    if (!notMatched)
                                                    {
                                                        return smtpClient.bi("UseIPv6=" + setting.e());
                                                    }
                                                    else
                                                    {
                                                        notMatched = !setting.a("POPUseIPv6");
                                                        if (!notMatched)
                                                        {
                                                            return popClient.bi("UseIPv6=" + setting.e());
                                                        }
                                                        return base.ez(setting);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ipe81cg.d;
        }

        /// <summary>
        /// d5 and d6 store and read the value in popClient, and ConfigureSmtp copies it into
        /// smtpClient.
        /// </summary>
        public override void d5(string value)
        {
            popClient.u(value);
        }

        public override string d6()
        {
            return popClient.v();
        }

        /// <summary>
        /// e/ai and i/z set and get apc and apd, which n() overwrites when it handles a message.
        /// </summary>
        public void e(string value)
        {
            apc = value;
        }

        public string ai()
        {
            return apc;
        }

        public void i(string value)
        {
            apd = value;
        }

        public string z()
        {
            return apd;
        }

        /// <summary>
        /// The getters below read straight from popClient, so they reflect its latest state.
        /// </summary>
        public string s()
        {
            return popClient.i();
        }

        public int c()
        {
            return popClient.g();
        }

        public string e()
        {
            return popClient.j();
        }

        public string j()
        {
            return popClient.aa();
        }

        public string u()
        {
            return popClient.m();
        }

        /// <summary>
        /// popClient.ac() is called after c(messageNumber) only when popClient.bf() is true.
        /// </summary>
        public void a(int messageNumber)
        {
            popClient.c(messageNumber);
            if (popClient.bf())
            {
                popClient.ac();
            }
        }

        public int ac()
        {
            return popClient.z();
        }

        public string f()
        {
            return popClient.af();
        }

        public int af()
        {
            return popClient.k();
        }

        public string ab()
        {
            return popClient.ad();
        }

        public string d()
        {
            return popClient.y();
        }

        public string aa()
        {
            return popClient.l();
        }

        public string ae()
        {
            return popClient.x();
        }

        public void l(string value)
        {
            popClient.c(value);
        }

        public string l()
        {
            return popClient.s();
        }

        public void j(string value)
        {
            popClient.i(value);
        }

        public string w()
        {
            return popClient.h();
        }

        /// <summary>
        /// Sets popClient's host (ape, or apb when ape is empty) and port api, then calls ab().
        /// When popClient.g() reports at least one message, that count goes to c() and ac() follows
        /// with no bf() check. Example: a count of 3 calls c(3) and then ac(), while a count of 0
        /// stops after ab().
        /// </summary>
        public void i()
        {
            int messageCount;
            bool isEmpty = ape.Equals("");
            if (!isEmpty)
            {
                popClient.e(ape);
            }
            else
            {
                popClient.e(apb);
            }
            popClient.d(api);
            popClient.ab();
            messageCount = popClient.g();
            isEmpty = messageCount <= 0;
            if (!isEmpty)
            {
                popClient.c(messageCount);
                popClient.ac();
            }
        }

        public void ah()
        {
            popClient.bi();
        }

        public bool ag()
        {
            return popClient.bf();
        }

        /// <summary>
        /// popClient is reached through its ipe81g6 type for this setter.
        /// </summary>
        public void a(bool value)
        {
            ((ipe81g6)popClient).c(value);
        }

        public void g()
        {
            popClient.ag();
        }

        /// <summary>
        /// h() and k(string) get and set apb, the fallback host for both protocols.
        /// </summary>
        public string h()
        {
            return apb;
        }

        public void k(string value)
        {
            apb = value;
        }

        /// <summary>
        /// Applies value to the base class and to both clients. The null checks cover any call made
        /// before the constructor has created the clients.
        /// </summary>
        public override void dw(bool value)
        {
            base.dw(value);
            bool isNull = popClient == null;
            if (!isNull)
            {
                popClient.dw(value);
            }
            isNull = smtpClient == null;
            if (!isNull)
            {
                smtpClient.dw(value);
            }
        }

        public void au(string name, string text)
        {
            if (eventSink != null)
            {
                eventSink.a(name, text);
            }
        }

        public void av(int code, string text, int count)
        {
        }

        public void aw(string text)
        {
        }

        public virtual void ax(int code, string text)
        {
            if (eventSink != null)
            {
                eventSink.a(code, text);
            }
        }

        /// <summary>
        /// Only bytesTransferred reaches eventSink. direction and percentDone are not forwarded,
        /// nor are data and endOfMessage in az.
        /// </summary>
        public virtual void ay(int direction, long bytesTransferred, int percentDone)
        {
            if (eventSink != null)
            {
                eventSink.a(bytesTransferred);
            }
        }

        public virtual void az(int direction, long bytesTransferred, int percentDone, byte[] data, bool endOfMessage)
        {
            if (eventSink != null)
            {
                eventSink.a(bytesTransferred);
            }
        }

        public void eh(string text)
        {
            if (eventSink != null)
            {
                eventSink.a(text);
            }
        }

        /// <summary>
        /// accept is passed on as the same array, so a value the sink writes into it is visible to
        /// the caller.
        /// </summary>
        public void ed(byte[] certificate, string subject, string issuer, string status, bool[] accept)
        {
            if (eventSink != null)
            {
                eventSink.a(certificate, subject, issuer, status, accept);
            }
        }

        /// <summary>
        /// Sets value on both clients, reaching smtpClient through its ipe81g6 type.
        /// </summary>
        public void a(ipe81bj value)
        {
            bool isNull = popClient == null;
            if (!isNull)
            {
                popClient.a(value);
            }
            isNull = smtpClient == null;
            if (!isNull)
            {
                ((ipe81g6)smtpClient).a(value);
            }
        }

        /// <summary>
        /// Returns popClient's value, falls back to smtpClient's, and returns null when neither
        /// client exists.
        /// </summary>
        public ipe81bj y()
        {
            bool isNull = popClient == null;
            if (!isNull)
            {
                return popClient.bh();
            }
            else
            {
                isNull = smtpClient == null;
                if (!isNull)
                {
                    return smtpClient.bh();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Both clients receive the same value through ipe81g6.
        /// </summary>
        public void a(ipe81i value)
        {
            ((ipe81g6)popClient).c(value);
            ((ipe81g6)smtpClient).c(value);
        }

        /// <summary>
        /// x() and ad() read only from popClient, even though a(ipe81i) also sets smtpClient.
        /// </summary>
        public ipe81i x()
        {
            return popClient.bg();
        }

        public ipe81i ad()
        {
            return popClient.bp();
        }

        public int m()
        {
            return popClient.be();
        }

        /// <summary>
        /// Writes to both clients, while m() reads only from popClient.
        /// </summary>
        public void b(int value)
        {
            popClient.i(value);
            smtpClient.i(value);
        }

        /// <summary>
        /// Passes apc and apd, through ai() and z(), to the inherited c.
        /// </summary>
        protected internal override ipe81gf r()
        {
            return c(ai(), z());
        }
    }
}
