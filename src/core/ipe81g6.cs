/*
 * Drives one client TCP connection from connect, through an optional proxy exchange and optional
 * SSL, to connected data transfer and disconnect, and reports each step through overridable event
 * hooks. Public setters store options under the shared lock ((ipe81cg)this).x and, once connected,
 * push them into the TcpConnection ns. c(bool, bool) opens the socket, b(ipe81dd) starts the HTTP
 * CONNECT, SOCKS4, SOCKS4a or SOCKS5 exchange that nt calls for, and d(byte[], bool) routes each
 * reply until CompleteConnection decides whether StartSsl runs first. Event methods called while
 * lf is set and ipe81id.b() is not lf are queued on eventQueue, and the caller waits in cw().
 */
namespace nsoftware.core {
    internal class ipe81g6 : ipe81y, ipe81kq, ipe81cc, ipe81do {
        /// <summary>
        /// Connection state read by almost every method. 0 is idle or failed, 1 is connecting (set
        /// in c(bool, bool)), 2 is connected (set by d(ipe81dd) on success) and 3 is closing. The
        /// endpoint, firewall and local-binding setters accept changes only in states 0 and 3.
        /// </summary>
        private int connectionState = 0;
        /// <summary>
        /// SOCKS5 step that HandleSocks5Response expects next: 1 is the method choice, 2 the
        /// user/password reply, 3 a command reply and 4 the rest of an address. A rejection sets it
        /// back to 0.
        /// </summary>
        private int socks5Stage = 0;
        /// <summary>
        /// 1 when c(bool, bool) was asked to block and 2 otherwise. In mode 1, proxy failures also
        /// reset connectionState to 0, because the blocking loop in c(bool, bool) waits for that
        /// state to change.
        /// </summary>
        private int connectMode = 0;
        private bool acceptData = true;
        private byte[] endOfLine = ipe81cg.la;
        private int maxLineLength = 2048;
        private int remotePort = 0;
        private string remoteHost = ipe81cg.d;
        /// <summary>
        /// np and nq hold the port and address reported in the first reply to a SOCKS5 bind. While
        /// connected, t() and v() return them instead of the socket's own values whenever they are
        /// set.
        /// </summary>
        protected internal int np = 0;
        protected internal string nq = "";
        private string boundAddress = "";
        protected internal TcpConnection ns = null;
        protected internal ipe81bj nt = new ipe81bj();
        private byte[] firewallData = ipe81cg.la;
        private ipe81eq lineBuffer = new ipe81eq();
        private ipe81eq proxyResponse = new ipe81eq();
        private byte[] proxyStatusLine = ipe81cg.la;
        private bool firewallListener = false;
        private EventQueue eventQueue = null;
        private bool fireStatusFromMainThread = false;
        private nsoftware.core.j2cs.ipe81c dataSink = null;
        protected internal bool aa = true;
        protected ipe81i nz = null;
        private ipe81hq helper = new ipe81hq();
        internal ipe81i ad = null;
        internal ipe81i ae = null;
        /// <summary>
        /// af, ag and ah hold the SSLEnabledProtocols, SSLCipherStrength and SSLSecurityFlags
        /// settings. AcquireCredentials copies af and ag into the credentials structure it builds.
        /// </summary>
        internal int af = 255;
        internal int ag = 40;
        internal int ah = 0;
        internal string ai = ipe81cg.d;
        private System.AsyncCallback handshakeCallback = null;
        private nsoftware.Sys.Internal.Private.ipe81b credentialsHandle = null;
        /// <summary>
        /// SSL negotiation step. It is reset to 0 on connect and disconnect. CompleteConnection
        /// turns 1 into 2 and, while it is 2, d(byte[], bool) sends incoming data through e0.
        /// a(ipe81dd, object, object) sets 3 once a handshake result is applied, which ends the
        /// StartSsl wait loop.
        /// </summary>
        protected internal int al = 0;
        /// <summary>
        /// Requested SSL start mode. dt() copies it into oa and turns 0 into 1. The default of 3
        /// makes CompleteConnection skip StartSsl, but an owner that implements ipe81cc changes it
        /// to 0 in the constructor.
        /// </summary>
        private int sslStartMode = 3;
        protected internal int oa = 3;
        private bool clientMode = true;
        private bool useDefaultCredentials = false;
        private bool reuseSslSession = false;
        private bool acceptAnyServerCert = false;
        private ipe81cc certificateHandler = null;
        protected internal string at = ipe81cg.d;
        private ipe81ii eventSink = null;
        protected internal bool av = false;
        private static string httpVersion;
        private static string[] socks5Errors;
        private static string[] socks4Errors;
        private bool keepAlive;
        private static byte[] wildcardThumbprint;
        /// <summary>
        /// Without a socket, remoteHost and remotePort keep their defaults until an() and j() set
        /// them.
        /// </summary>
        public ipe81g6(object owner, object context) : this(owner, null, context) {
        }
        /// <summary>
        /// The owner is used for up to two roles: as ipe81ii it receives the events fired by e1–e4,
        /// e8 and c6; as ipe81cc it handles certificate and SSL status callbacks.
        /// </summary>
        public ipe81g6(object owner, System.Net.Sockets.Socket socket, object context) : base(context) {
            bool skip = !(owner is ipe81ii);
            if (!skip) {
                eventSink = (ipe81ii)owner;
            }
            eventQueue = new EventQueue(this);
            handshakeCallback = new System.AsyncCallback(this.OnHandshakeComplete);
            skip = !(owner is ipe81cc);
            if (!skip) {
                certificateHandler = (ipe81cc)owner;
                // A certificate-handling owner changes the start mode from 3 to 0, which dt()
                // later turns into 1, so CompleteConnection calls StartSsl as soon as the direct
                // or proxied connection succeeds.
                sslStartMode = 0;
                av = true;
            }
            ns = new TcpClientConnection(this, socket, context);
            // When an existing socket is wrapped, the remote endpoint is read from it, so c5() and
            // bo() report the peer at once.
            skip = socket == null;
            if (!skip) {
                remoteHost = ipe81id.b(socket);
                remotePort = ipe81id.a(socket);
            }
        }

        /// <summary>
        /// The connection is only torn down when disposing is true and ((ipe81cg)this).w is false.
        /// In that case the credentials handle is released first, then the socket is closed with
        /// every exception swallowed, and the base disposal always runs afterwards.
        /// </summary>
        public override void cr(bool disposing) {
            if (!(!disposing ? true : ((ipe81cg)this).w)) {
                dj();
                try {
                    c(false, false);
                } catch (System.Exception) {
                }
            }
            base.cr(disposing);
        }

        /// <summary>
        /// Gets or sets one named setting. Each branch tests the name with setting.a(name). When
        /// setting.c() is true, the current value is returned as text by appending it to ipe81cg.d.
        /// Otherwise the new value taken from setting goes to the matching setter, and control
        /// falls through to the final return of ipe81cg.d.
        /// </summary>
        protected internal override string ez(ipe81dn setting) {
            bool skip = !setting.a("LocalHost");
            if (!skip) {
                skip = !setting.c();
                if (!skip) {
                    return v();
                }
                u(setting.a());
            } else {
                skip = !setting.a("LocalPort");
                if (!skip) {
                    skip = !setting.c();
                    if (!skip) {
                        return ipe81cg.d + t();
                    }
                    s(setting.b());
                } else {
                    skip = !setting.a("FirewallData");
                    if (!skip) {
                        skip = !setting.c();
                        if (!skip) {
                            return ipe81bl.b(c1());
                        }
                        f(ipe81bl.e(setting.g()));
                    } else {
                        skip = !setting.a("FirewallListener");
                        if (!skip) {
                            skip = !setting.c();
                            if (!skip) {
                                return ipe81cg.d + dk();
                            }
                            o(setting.e());
                        } else {
                            skip = !setting.a("TcpNoDelay");
                            if (!skip) {
                                skip = !setting.c();
                                if (!skip) {
                                    return ipe81cg.d + db();
                                }
                                q(setting.e());
                            } else {
                                skip = !setting.a("InBufferSize");
                                if (!skip) {
                                    skip = !setting.c();
                                    if (!skip) {
                                        return ipe81cg.d + c8();
                                    }
                                    dq(setting.b());
                                } else {
                                    skip = !setting.a("OutBufferSize");
                                    if (!skip) {
                                        skip = !setting.c();
                                        if (!skip) {
                                            return ipe81cg.d + di();
                                        }
                                        dr(setting.b());
                                    } else {
                                        skip = !setting.a("MaxLineLength");
                                        if (!skip) {
                                            skip = !setting.c();
                                            if (!skip) {
                                                return ipe81cg.d + dc();
                                            }
                                            p(setting.b());
                                        } else {
                                            skip = !setting.a("hf13FireConnectionStatusFromMainThread");
                                            if (!skip) {
                                                skip = !setting.c();
                                                if (!skip) {
                                                    return ipe81cg.d + fireStatusFromMainThread;
                                                }
                                                fireStatusFromMainThread = setting.e();
                                            } else {
                                                skip = !setting.a("HF12FireFromMasterThread");
                                                if (!skip) {
                                                    skip = !setting.c();
                                                    if (!skip) {
                                                        return ipe81cg.d + d0();
                                                    }
                                                    w(setting.e());
                                                } else {
                                                    skip = !setting.a("UseIPv6");
                                                    if (!skip) {
                                                        skip = !setting.c();
                                                        if (!skip) {
                                                            return ipe81cg.d + cz();
                                                        }
                                                        v(setting.e());
                                                    } else {
                                                        skip = !setting.a("MustUseThreadPool");
                                                        if (!skip) {
                                                            skip = !setting.c();
                                                            if (!skip) {
                                                                // MustUseThreadPool reads and writes ns.at directly,
                                                                // with no lock and no check on the connection state.
                                                                return ipe81cg.d + ns.at;
                                                            }
                                                            ns.at = setting.e();
                                                        } else {
                                                            skip = !setting.a("SocketTraceParams");
                                                            if (!skip) {
                                                                skip = !setting.c();
                                                                if (!skip) {
                                                                    // Reading SocketTraceParams gives back only
                                                                    // ipe81cg.d; the parameters are only passed on to
                                                                    // ns.e when the setting is written.
                                                                    return ipe81cg.d;
                                                                }
                                                                SetSocketTraceParams(setting.g());
                                                            } else {
                                                                skip = !setting.a("Blocking");
                                                                if (!skip) {
                                                                    skip = !setting.c();
                                                                    if (!skip) {
                                                                        return ipe81cg.d + ns.l();
                                                                    }
                                                                    ns.e(setting.e());
                                                                } else {
                                                                    skip = !setting.a("ReuseSSLSession");
                                                                    if (!skip) {
                                                                        skip = !setting.c();
                                                                        if (!skip) {
                                                                            return ipe81cg.d + de();
                                                                        }
                                                                        m(setting.e());
                                                                    } else {
                                                                        skip = !setting.a("SSLProvider");
                                                                        if (!skip) {
                                                                            skip = !setting.c();
                                                                            if (!skip) {
                                                                                return ipe81cg.d + cy();
                                                                            }
                                                                            cw(setting.a());
                                                                        } else {
                                                                            skip = !setting.a("SSLCipherStrength");
                                                                            if (!skip) {
                                                                                skip = !setting.c();
                                                                                if (!skip) {
                                                                                    return ipe81cg.d + c0();
                                                                                }
                                                                                cz(setting.b());
                                                                            } else {
                                                                                skip = !setting.a("SSLEnabledProtocols");
                                                                                if (!skip) {
                                                                                    skip = !setting.c();
                                                                                    if (!skip) {
                                                                                        return ipe81cg.d + c2();
                                                                                    }
                                                                                    c1(setting.b());
                                                                                } else {
                                                                                    skip = !setting.a("SSLSecurityFlags");
                                                                                    if (!skip) {
                                                                                        skip = !setting.c();
                                                                                        if (!skip) {
                                                                                            return ipe81cg.d + c4();
                                                                                        }
                                                                                        c3(setting.b());
                                                                                    } else {
                                                                                        skip = !setting.a("SSLClientMode");
                                                                                        if (!skip) {
                                                                                            skip = !setting.c();
                                                                                            if (!skip) {
                                                                                                return ipe81cg.d + cs();
                                                                                            }
                                                                                            t(setting.e());
                                                                                        } else {
                                                                                            skip = !setting.a("UseDefaultCredentials");
                                                                                            if (!skip) {
                                                                                                skip = !setting.c();
                                                                                                if (!skip) {
                                                                                                    return ipe81cg.d + ct();
                                                                                                }
                                                                                                s(setting.e());
                                                                                            } else {
                                                                                                // Both names refer to the same flag, so either one
                                                                                                // reads or writes acceptAnyServerCert.
                                                                                                skip = !setting.a("AcceptAnyServerCert") && !setting.a("AcceptAnySSLServerCert");
                                                                                                if (!skip) {
                                                                                                    skip = !setting.c();
                                                                                                    if (!skip) {
                                                                                                        return ipe81cg.d + cv();
                                                                                                    }
                                                                                                    p(setting.e());
                                                                                                } else {
                                                                                                    skip = !setting.a("CloseStreamAfterTransfer");
                                                                                                    if (!skip) {
                                                                                                        skip = !setting.c();
                                                                                                        if (!skip) {
                                                                                                            return ipe81cg.d + aa;
                                                                                                        }
                                                                                                        aa = setting.e();
                                                                                                    } else {
                                                                                                        // Any name not handled above is passed to the base
                                                                                                        // class unchanged.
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
            }
            return ipe81cg.d;
        }

        public void v(bool useIPv6) {
            ns.c(useIPv6);
        }

        public bool cz() {
            return ns.c();
        }

        /// <summary>
        /// After the base step, eventQueue.b() runs only when lf is null.
        /// </summary>
        internal void bw() {
            base.bw();
            if (lf == null) {
                eventQueue.b();
            }
        }

        /// <summary>
        /// The finally block runs even if base.ds throws. ns.k(), eventQueue.b() and d8() are
        /// called only when ipe81id.b() is the same object as lf.
        /// </summary>
        internal override void ds(int timeout) {
            try {
                base.ds(timeout);
            } finally {
                if ((object)ipe81id.b() == (object)lf) {
                    ns.k();
                    eventQueue.b();
                    d8();
                }
            }
        }

        public bool df() {
            return aa;
        }

        public bool c9() {
            return keepAlive;
        }

        /// <summary>
        /// The value is always stored. It reaches the socket right away only when connected (state
        /// 2); otherwise ApplySocketOptions applies it when a connection completes.
        /// </summary>
        public void u(bool value) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                keepAlive = value;
                if (connectionState == 2) {
                    ns.d(value);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public void o(bool value) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // The condition holds only in states 0 and 3. Connecting or connected raises error
                // 211.
                if (!(connectionState == 0 ? false : !(connectionState == 3))) {
                    firewallListener = value;
                } else {
                    throw new ipe81dd(211, "Action impossible in control's present state.");
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public bool dk() {
            return firewallListener;
        }

        private void SetSocketTraceParams(string parameters) {
            ns.e(parameters);
        }

        public bool de() {
            return reuseSslSession;
        }

        public void m(bool value) {
            reuseSslSession = value;
        }

        /// <summary>
        /// Changing the start mode is refused with error 212 while connecting or connected (states
        /// 1 and 2). It takes effect at the next connect, when dt() copies it to oa.
        /// </summary>
        public void i(int mode) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                if (!(connectionState == 1 ? false : !(connectionState == 2))) {
                    throw new ipe81dd(212, "Action impossible while connected.");
                }
                sslStartMode = mode;
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public int be() {
            return sslStartMode;
        }

        /// <summary>
        /// Mode 0 is treated as 1, so oa is never 0. With the default 3 it stays 3, and
        /// CompleteConnection skips SSL.
        /// </summary>
        internal virtual void dt() {
            oa = sslStartMode == 0 ? 1 : sslStartMode;
        }

        public bool cs() {
            return clientMode;
        }

        public void t(bool value) {
            clientMode = value;
        }

        public bool ct() {
            return useDefaultCredentials;
        }

        public void s(bool value) {
            useDefaultCredentials = value;
        }

        /// <summary>
        /// A TracedSocket wrapper is unwrapped first, so an SSL layer beneath it still gets j().
        /// The SSL step al always ends at 0, even when no SSL layer is present.
        /// </summary>
        internal void dh() {
            ipe81eg transport = ns.x();
            ipe81hg secure;
            bool skip = !((object)transport is TracedSocket);
            if (!skip) {
                transport = ((TracedSocket)(object)transport).a;
            }
            skip = !((object)transport is ipe81hg);
            if (!skip) {
                secure = (ipe81hg)(object)transport;
                secure.j();
            }
            al = 0;
        }

        /// <summary>
        /// When base.e is zero, the timeout is 20; otherwise base.d is used. CompleteConnection
        /// uses the same rule.
        /// </summary>
        internal void dg() {
            o(base.e != 0L ? base.d : 20);
        }

        /// <summary>
        /// Starts SSL on a connection that is already open. Error 211 is raised if it is not
        /// connected. If StartSsl throws an ipe81dd, the connection is closed, errors from the
        /// close are ignored, and the original error is rethrown, so a failed upgrade never leaves
        /// a half-secured connection open.
        /// </summary>
        internal void o(int timeout) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                if (!bf()) {
                    throw new ipe81dd(211, "StartSSL can only be invoked while the control is connected.");
                }
                try {
                    StartSsl(timeout);
                } catch (ipe81dd error) {
                    try {
                        c(false, false);
                    } catch (ipe81dd) {
                    }
                    throw error;
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public ipe81i cu() {
            return nz;
        }

        public void cv(ipe81i certificate) {
            // Null clears the certificate. A non-null certificate whose i() returns false is
            // refused with error 223, and the stored one is kept.
            if (!(certificate == null ? true : certificate.i())) {
                throw new ipe81dd(223, "SSLCert must have a private key.");
            }
            nz = certificate;
        }

        /// <summary>
        /// The name passes through ipe81bl.g before it is stored in ai. A value of "*" is then
        /// replaced by a fixed provider name, which AcquireCredentials passes to gb as the
        /// provider.
        /// </summary>
        public void cw(string provider) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                ai = ipe81bl.g(provider);
                if (ai.Equals("*")) {
                    ai = "Microsoft Unified Security Protocol Provider";
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public void p(bool value) {
            acceptAnyServerCert = value;
        }

        public bool cv() {
            return acceptAnyServerCert;
        }

        /// <summary>
        /// AcquireCredentials uses this hook in server mode: true selects credential use 3 and
        /// false selects 1. This class always returns false.
        /// </summary>
        public virtual bool cx() {
            return false;
        }

        public string cy() {
            return ai;
        }

        public void c(ipe81i certificate) {
            ad = certificate;
        }

        public ipe81i bg() {
            return ad;
        }

        public ipe81i bp() {
            return ae;
        }

        public void cz(int strength) {
            ag = strength;
        }

        public int c0() {
            return ag;
        }

        public void c1(int protocols) {
            af = protocols;
        }

        public int c2() {
            return af;
        }

        public void c3(int flags) {
            ah = flags;
        }

        public int c4() {
            return ah;
        }

        /// <summary>
        /// Builds the credentials structure from the current settings and obtains a handle into
        /// credentialsHandle through gb. StartSsl calls it before wrapping the transport. The
        /// handle is released by dj(): on dispose, before each new acquisition, after a failed
        /// acquisition, and at disconnect unless reuseSslSession is set.
        /// </summary>
        private unsafe void AcquireCredentials() {
            ulong expiry;
            int status;
            ipe81kc credentials = default;
            int credentialUse;
            ipe81in** certContext;
            string message;
            // With reuseSslSession on and a handle already held, the existing handle is kept and
            // nothing is rebuilt. a(ipe81dd) keeps the handle at disconnect in exactly this case.
            bool acquire = !reuseSslSession || credentialsHandle == null;
            if (!acquire) {
                return;
            }
            credentials.f = null;
            credentials.b = 0u;
            credentials.e = 0u;
            credentials.g = 0u;
            credentials.k = 0;
            credentials.l = 0u;
            credentials.d = null;
            credentials.c = null;
            credentials.h = null;
            credentials.n = 0u;
            credentials.a = 4u;
            // The protocol field comes from af (default 255) and the strength field from ag
            // (default 40), both set through c1 and cz.
            credentials.i = c2();
            // Credential use starts at 2 for client mode. When cs() is false, it becomes 3 if cx()
            // is true and 1 otherwise.
            credentialUse = 2;
            bool check = cs();
            if (!check) {
                check = !cx();
                if (!check) {
                    credentialUse = 3;
                } else {
                    credentialUse = 1;
                }
            }
            // useDefaultCredentials chooses between the flag values 64 and 16. Client use (2) then
            // adds 8 with a bitwise OR, so a client without default credentials ends with 24.
            check = ct();
            if (!check) {
                credentials.m = 16u;
            } else {
                credentials.m = 64u;
            }
            check = !(credentialUse == 2);
            if (!check) {
                credentials.m = credentials.m | 8u;
            }
            credentials.j = c0();
            // Any earlier handle is released before a new one is created, so at most one handle is
            // held at a time.
            dj();
            // The certificate is added only when nz is set and the context pointer it returns is
            // non-null. Then one certificate (count 1) is referenced.
            check = nz == null;
            if (!check) {
                certContext = nz.ag();
                check = *certContext == null;
                if (!check) {
                    credentials.b = 1u;
                    credentials.c = certContext;
                }
            }
            credentialsHandle = new nsoftware.Sys.Internal.Private.ipe81b();
            status = nsoftware.Sys.Internal.Private.ipe81f.gb.Invoke(null, cy(), credentialUse, null, (void*)(&credentials), 0u, 0u, credentialsHandle, (void*)(&expiry));
            check = status == 0;
            // A non-zero status releases the fresh handle and throws error 273, with the status as
            // eight hexadecimal digits; for example, -1 appears as "error FFFFFFFF".
            if (!check) {
                dj();
                message = "Could not acquire security credentials: error " + status.ToString("X8") + ".";
                throw new ipe81dd(273, message);
            }
        }

        /// <summary>
        /// Safe to call repeatedly: the handle is freed once and set to null, so later calls do
        /// nothing.
        /// </summary>
        internal void dj() {
            if (credentialsHandle != null) {
                nsoftware.Sys.Internal.Private.ipe81f.gc.Invoke(credentialsHandle);
                credentialsHandle = null;
            }
        }

        public virtual void b(object value) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // Only allowed while idle (state 0). Any other state raises error 211.
                if (connectionState != 0) {
                    throw new ipe81dd(211, "Action impossible in control's present state.");
                }
                ns.d(value);
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public void bi() {
            c(false);
        }

        /// <summary>
        /// Reads one line synchronously. at is set to null, the line buffer is reset, and data
        /// acceptance is switched on. Then dv() is pumped until d(byte[], bool) fills at. That
        /// method also switches acceptance off again, so acceptance is off when this returns. A
        /// disconnect while waiting throws base.u, or error 32000 when base.u is null.
        /// </summary>
        internal string dl() {
            bool connected = connectionState == 2;
            if (!connected) {
                throw new ipe81dd(1117, "Action impossible while not connected.");
            }
            at = null;
            lineBuffer.c();
            lineBuffer.a(base.t.a());
            r(true);
            while (at == null) {
                connected = bf();
                if (!connected) {
                    throw base.u == null ? new ipe81dd(32000, "Connection closed.") : base.u;
                }
                dv();
            }
            return at;
        }

        /// <summary>
        /// ipe81cg.g is appended before the text goes through base.t.a, and the result is sent by
        /// g().
        /// </summary>
        public void be(string line) {
            g(base.t.a(line + ipe81cg.g));
        }

        public ipe81bj bh() {
            return nt;
        }

        public void a(ipe81bj firewall) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // Replacing the firewall is only allowed in states 0 and 3. Null removes it, which
                // makes later connects go straight to remoteHost.
                bool busy = connectionState != 0 && !(connectionState == 3);
                if (!busy) {
                    busy = firewall == null;
                    if (!busy) {
                        try {
                            // A copy is stored so later changes by the caller don't reach a
                            // connection in progress. If Clone throws, the given object is used
                            // itself. Either way, nt.b(false) is called on the stored object.
                            nt = (ipe81bj)firewall.Clone();
                        } catch (System.Exception) {
                            nt = firewall;
                        }
                        nt.b(false);
                    } else {
                        nt = null;
                    }
                } else {
                    throw new ipe81dd(211, "Action impossible in control's present state.");
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public byte[] c1() {
            return firewallData;
        }

        public void e(byte[] data, int offset, int length) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // Only allowed in states 0 and 3. Null stores the shared empty value ipe81cg.la.
                // Otherwise a new array of length bytes is filled by ipe81o.a from data, starting
                // at offset.
                bool busy = connectionState != 0 && !(connectionState == 3);
                if (!busy) {
                    busy = !(data == null);
                    if (!busy) {
                        firewallData = ipe81cg.la;
                    } else {
                        firewallData = new byte[length];
                        nsoftware.core.j2cs.ipe81o.a((System.Array)data, offset, (System.Array)firewallData, 0, length);
                    }
                } else {
                    throw new ipe81dd(211, "Action impossible in control's present state.");
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public void f(byte[] data) {
            // Null is passed through with length 0, so e(byte[], int, int) stores ipe81cg.la.
            e(data, 0, data == null ? 0 : data.Length);
        }

        public virtual void u(string host) {
            string message;
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // nq keeps the host exactly as given, while ns receives it after ipe81bl.g. A
                // SOCKS5 bind later overwrites nq.
                if (!(connectionState == 0 ? false : !(connectionState == 3))) {
                    nq = host;
                    ns.c(ipe81bl.g(host));
                } else {
                    message = "Cannot change the LocalHost at this time. A connection is in progress.";
                    throw new ipe81dd(107, message);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public virtual string v() {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // nq wins only when connected and non-empty, which after a SOCKS5 bind is the
                // address the proxy reported. In every other case, ns.d() is returned.
                return !(connectionState != 2 || nq.Length <= 0) ? nq : ns.d();
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public virtual void s(int port) {
            string message;
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                if (!(connectionState == 0 ? false : !(connectionState == 3))) {
                    ns.f(port);
                } else {
                    message = "Cannot change the LocalPort at this time. A connection is in progress.";
                    throw new ipe81dd(106, message);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public virtual int t() {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // Same rule as v(): np wins only when connected and non-zero.
                return !(connectionState != 2 || np == 0) ? np : ns.s();
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public void an(string host) {
            string message;
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                if (!(connectionState == 0 ? false : !(connectionState == 3))) {
                    remoteHost = ipe81bl.g(host);
                } else {
                    message = "Cannot change the RemoteHost at this time. A connection is in progress.";
                    throw new ipe81dd(101, message);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public string c5() {
            return remoteHost;
        }

        public void j(int port) {
            string message;
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                if (!(connectionState == 0 ? false : !(connectionState == 3))) {
                    remotePort = port;
                } else {
                    message = "Cannot change the RemotePort at this time. A connection is in progress.";
                    throw new ipe81dd(100, message);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public int bo() {
            return remotePort;
        }

        internal void bd() {
            base.bd();
            al = 0;
        }

        public void c(bool connect) {
            bool timed;
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // The timed path applies when base.d is positive and base.e is zero. bd() then
                // runs before connecting, which also clears al; otherwise al is cleared directly.
                // Either way, each new connect starts the SSL step at 0. Afterwards base.e is
                // zeroed again, and bw() runs if base.j is set.
                timed = base.d > 0 && base.e == 0L;
                bool skip = !connect;
                if (!skip) {
                    // Connecting while already connecting (state 1) gives error 1105, and while
                    // connected (state 2) gives error 104.
                    skip = !(connectionState == 1);
                    if (!skip) {
                        throw new ipe81dd(1105, "Already connecting. If you want to reconnect, close the current connection first.");
                    }
                    skip = !(connectionState == 2);
                    if (!skip) {
                        throw new ipe81dd(104, "Already connected. If you want to reconnect, close the current connection first.");
                    }
                    skip = !timed;
                    if (!skip) {
                        bd();
                    } else {
                        al = 0;
                    }
                }
                try {
                    // The call blocks whenever base.d is non-zero.
                    c(connect, !(base.d == 0));
                } finally {
                    skip = !timed;
                    if (!skip) {
                        base.e = 0L;
                        skip = !base.j;
                        if (!skip) {
                            bw();
                        }
                    }
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Starts or stops the socket and, in blocking mode, pumps dv() until the state moves away
        /// from the value it had just before ns.a(connect, blocking). A connect waits for 1 to
        /// become 2 or 0; a close waits for 3 to become 0. Any ipe81dd from the socket or from
        /// pumping sets the state to 0 and is rethrown; errors while pumping also close the socket
        /// first.
        /// </summary>
        internal void c(bool connect, bool blocking) {
            int previousState;
            ipe81dd failure;
            bool skip = !connect;
            if (!skip) {
                dt();
                // The system SOCKS proxy is read only while not connected, with nt present and
                // nt.d() true.
                skip = !(!bf() && nt != null) || !nt.d();
                if (!skip) {
                    ReadSystemSocksProxy();
                }
                // With a proxy type set, the socket connects to the proxy's host and port.
                // remoteHost and remotePort are then sent inside the proxy request instead.
                skip = nt == null || nt.h() == 0;
                if (!skip) {
                    ns.a(nt.g());
                    ns.e(nt.e());
                } else {
                    ns.a(remoteHost);
                    ns.e(remotePort);
                }
                connectionState = 1;
                ee(null);
                ns.a(true);
            } else {
                // Closing while already idle only calls ns.a(false, false) and returns, so the
                // blocking wait and state changes are skipped.
                skip = !(connectionState == 0);
                if (!skip) {
                    ns.a(false, false);
                    return;
                }
                connectionState = 3;
            }
            connectMode = blocking ? 1 : 2;
            previousState = connectionState;
            try {
                ns.a(connect, blocking);
            } catch (ipe81dd error) {
                failure = error;
                connectionState = 0;
                throw failure;
            }
            skip = !(connectMode == 1);
            if (!skip) {
                while (previousState == connectionState) {
                    try {
                        dv();
                    } catch (ipe81dd error) {
                        failure = error;
                        connectionState = 0;
                        ns.a(false, false);
                        throw failure;
                    }
                }
            }
        }

        /// <summary>
        /// Takes a SOCKS proxy from ipe81eb when ipe81eb.c() is false. The text from ipe81eb.b() is
        /// split at ';'. Each entry that begins with "socks=" and contains both '=' and ':' gives a
        /// host between them and a port after the colon, and the last such entry wins. For
        /// "http=p:80;socks=proxyhost:1080", the proxy becomes proxyhost, port 1080, type 3, which
        /// is the SOCKS5 branch in b(ipe81dd) and d(byte[], bool).
        /// </summary>
        private void ReadSystemSocksProxy() {
            nsoftware.core.j2cs.ipe81n entries;
            string proxyHost;
            int proxyPort;
            string entry;
            int equalsIndex, colonIndex;
            bool skip = ipe81eb.c();
            if (!skip) {
                return;
            }
            entries = new nsoftware.core.j2cs.ipe81n(ipe81eb.b(), ";");
            proxyHost = ipe81cg.d;
            proxyPort = -1;
            while (entries.c()) {
                entry = entries.b();
                equalsIndex = entry.IndexOf("=");
                colonIndex = entry.IndexOf(":");
                skip = !(equalsIndex > -1 && colonIndex > -1) || !entry.StartsWith("socks=");
                if (!skip) {
                    proxyHost = ipe81bl.a(entry, equalsIndex + 1, colonIndex);
                    proxyPort = int.Parse(ipe81bl.a(entry, colonIndex + 1));
                }
            }
            // nt is only changed when a host was found and a port of 0 or more was parsed.
            skip = proxyHost.Length <= 0 || !(proxyPort > -1);
            if (!skip) {
                nt.b(proxyHost);
                nt.b(proxyPort);
                nt.a(3);
            }
        }

        public bool da() {
            return connectionState == 0;
        }

        public bool bf() {
            return connectionState == 2;
        }

        /// <summary>
        /// The flag is stored always but pushed to the socket only when connected.
        /// CompleteConnection applies it otherwise.
        /// </summary>
        public void r(bool accept) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                acceptData = accept;
                if (connectionState == 2) {
                    ns.a(accept);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public bool c3() {
            return acceptData;
        }

        public void e(byte[] eol) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // Stored after ipe81bl.h. It reaches the socket right away only when connected,
                // and ApplySocketOptions passes it on when a connection completes.
                endOfLine = ipe81bl.h(eol);
                if (connectionState == 2) {
                    ns.c(endOfLine);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public byte[] dd() {
            return endOfLine;
        }

        public void d(byte[] data) {
            // Null or empty input is ignored, and unlike d(byte[], int, int) there is no state
            // check or lock.
            if (!(data == null ? true : data.Length <= 0)) {
                ns.b(data);
            }
        }

        public void g(byte[] data) {
            // Null or empty input returns without touching the lock or checking the state.
            if (!(data == null ? false : !(data.Length == 0))) return;
            d(data, 0, data.Length);
        }

        /// <summary>
        /// Sends under the lock. Null or zero length returns quietly; any other call while not
        /// connected raises error 1117. The same base.d/base.e wrapping as c(bool) is used: bd()
        /// before the send, and base.e reset and bw() after it when base.j is set.
        /// </summary>
        public virtual void d(byte[] data, int offset, int length) {
            bool timed;
            bool skip = data != null && length != 0;
            if (!skip) {
                return;
            }
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                skip = !(connectionState == 2);
                if (!skip) {
                    timed = base.d > 0 && base.e == 0L;
                    skip = !timed;
                    if (!skip) {
                        bd();
                    }
                    try {
                        ns.a(data, offset, length);
                    } finally {
                        skip = !timed;
                        if (!skip) {
                            base.e = 0L;
                            skip = !base.j;
                            if (!skip) {
                                bw();
                            }
                        }
                    }
                } else {
                    throw new ipe81dd(1117, "Action impossible while not connected.");
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Sends in chunks of at most chunkSize, checking the connection before each one. 150000
        /// bytes with chunkSize 65536 go as 65536, 65536 and 18928. A length of 0 sends nothing and
        /// skips the connection check.
        /// </summary>
        internal void a(byte[] data, int offset, int length, int flags, int chunkSize) {
            int chunk;
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                while (length > 0) {
                    bool connected = connectionState == 2;
                    if (!connected) {
                        throw new ipe81dd(1117, "Action impossible while not connected.");
                    }
                    chunk = length > chunkSize ? chunkSize : length;
                    ns.a(data, offset, chunk, flags);
                    offset += chunk;
                    length -= chunk;
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        internal void b(byte[] data, int flags) {
            a(data, 0, data.Length, flags, 65536);
        }

        internal void a(byte[] data, int offset, int length, int flags) {
            a(data, offset, length, flags, 65536);
        }

        /// <summary>
        /// Unlike keep-alive and end-of-line, the maximum line length reaches ns immediately in any
        /// state, and ApplySocketOptions sends it again when a connection completes.
        /// </summary>
        public void p(int length) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                maxLineLength = length;
                ns.d(length);
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public int dc() {
            return maxLineLength;
        }

        public void n(bool value) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                ns.b(value);
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public void q(bool noDelay) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                ns.g(noDelay);
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public bool db() {
            return ns.f();
        }

        public void j(bool value) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                ns.f(value);
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public virtual void dq(int size) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                ns.c(size);
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public int c8() {
            return ns.u();
        }

        public virtual void dr(int size) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                ns.b(size);
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public int di() {
            return ns.m();
        }

        public override void dv(int timeout) {
            base.dv(timeout);
            // ns.e receives true only for a positive timeout.
            ns.e((timeout > 0));
        }

        /// <summary>
        /// Sends the HTTP CONNECT request for remoteHost:remotePort using httpVersion. For host h
        /// and port 443, the request line is "CONNECT h:443 HTTP/1.0". A basic Proxy-authorization
        /// line carrying nt.b() is added only when nt.b() is non-empty. Any FirewallData bytes
        /// follow as given, and then ipe81cg.l.
        /// </summary>
        private void SendHttpConnect() {
            string request = "CONNECT " + remoteHost + ":" + remotePort + " " + httpVersion + ipe81cg.g
                + (nt.b().Length > 0 ? "Proxy-authorization: basic " + nt.b() + ipe81cg.g : ipe81cg.d);
            ns.d(ipe81bl.e(request));
            if (firewallData.Length > 0) {
                ns.d(firewallData);
            }
            ns.d(ipe81cg.l);
        }

        private void HandleHttpProxyResponse(byte[] line, bool complete) {
            int length;
            // Until proxyStatusLine is set, pieces are collected for the status line. An
            // incomplete piece goes into proxyResponse. A complete piece becomes proxyStatusLine:
            // it is built through proxyResponse, leaving out a final byte 13 (carriage return), or
            // when proxyResponse.a() is 0 and no 13 ends it, it is the piece itself.
            bool skip = !(proxyStatusLine == null);
            if (!skip) {
                skip = !complete;
                if (!skip) {
                    length = line.Length;
                    skip = !(line[line.Length - 1] == 13);
                    if (!skip) {
                        length--;
                        proxyStatusLine = proxyResponse.b(line, 0, length).e();
                    } else {
                        proxyStatusLine = proxyResponse.a() == 0 ? line : proxyResponse.e(line).e();
                    }
                } else {
                    proxyResponse.e(line);
                }
            } else {
                // After the status line, only a complete piece that is empty or starts with 13
                // ends the header block. Header lines before that are ignored.
                skip = !complete || line.Length != 0 && !(line[0] == 13);
                if (!skip) {
                    try {
                        // Offset 9 is the first status digit in a line such as "HTTP/1.0 200
                        // Connection established", and 50 is ASCII '2', so any 2xx status
                        // connects. Another status, or a line too short to reach offset 9, becomes
                        // error 118 with the status line in the message.
                        skip = !(proxyStatusLine[9] == 50);
                        if (!skip) {
                            OnRemoteConnected();
                        } else {
                            throw new ipe81dd(118, "Firewall error. " + ipe81bl.b(proxyStatusLine) + ".");
                        }
                    } catch (System.Exception) {
                        throw new ipe81dd(118, "Firewall error. " + ipe81bl.b(proxyStatusLine) + ".");
                    }
                }
            }
        }

        /// <summary>
        /// Builds a SOCKS4 connect request: version 4, command 1, the port high byte first, the
        /// four IPv4 bytes from EncodeSocksAddress (skipping its type byte), the nt.c() text in the
        /// user-id field, and a closing 0. With a 3-byte user id, the request is 3 + 9 = 12 bytes,
        /// and port 1080 is written as 4 and 56.
        /// </summary>
        private void SendSocks4Request() {
            byte[] address = EncodeSocksAddress(remoteHost);
            // A host that does not encode as an IPv4 address is resolved through DNS, and the
            // first address found replaces remoteHost itself. Any failure turns into error 118,
            // which SendSocks4aRequest uses to fall back to sending the name.
            if (!(address[0] == 1)) {
                try {
                    remoteHost = System.Net.Dns.GetHostByName(remoteHost).AddressList[0].ToString();
                    address = EncodeSocksAddress(remoteHost);
                } catch (System.Exception) {
                    throw new ipe81dd(118, "Firewall error. Only resolved ip addresses are accepted.");
                }
            }
            byte[] user = ipe81bl.e(nt.c());
            byte[] request = new byte[user.Length + 9];
            request[0] = 4;
            request[1] = 1;
            request[2] = (byte)(remotePort >> 8);
            request[3] = (byte)(remotePort & 255);
            nsoftware.core.j2cs.ipe81o.a((System.Array)address, 1, (System.Array)request, 4, 4);
            nsoftware.core.j2cs.ipe81o.a((System.Array)user, 0, (System.Array)request, 8, user.Length);
            request[request.Length - 1] = 0;
            ns.d(request);
        }

        private void HandleSocks4Response(byte[] reply, bool complete) {
            // Only the second reply byte is checked; 90 means the request was granted.
            if (reply[1] == 90) {
                OnRemoteConnected();
            } else {
                string description;
                try {
                    // Codes 91 to 93 map to socks4Errors[1] to [3]; for example, 92 gives the
                    // identd message. Codes outside that range throw inside the try and are
                    // reported as "<not known>".
                    description = reply[1] + ": " + socks4Errors[reply[1] - 90];
                } catch (System.Exception) {
                    description = reply[1] + ": <not known>";
                }
                throw new ipe81dd(118, "Firewall error. " + description + ".");
            }
        }

        /// <summary>
        /// A plain SOCKS4 request is tried first. Only when it throws error 118, as
        /// SendSocks4Request does when resolving the host fails, is the SOCKS4a form sent, which
        /// leaves name resolution to the proxy. Other errors are rethrown.
        /// </summary>
        private void SendSocks4aRequest() {
            try {
                SendSocks4Request();
            } catch (ipe81dd error) {
                if (error.a() == 118) {
                    byte[] user = ipe81bl.e(nt.c());
                    byte[] address = EncodeSocksAddress(remoteHost);
                    int addressLength = address.Length;
                    // The size is 8 header bytes, the user id, its 0, the host name (the address
                    // field without its type and length bytes) and a final 0. User "ab" and host
                    // "proxy" give 8 + 2 + 1 + 5 + 1 = 17.
                    byte[] request = new byte[8 + user.Length + 1 + (addressLength - 2) + 1];
                    request[0] = 4;
                    request[1] = 1;
                    request[2] = (byte)(remotePort >> 8);
                    request[3] = (byte)(remotePort & 255);
                    request[4] = 0;
                    request[5] = 0;
                    request[6] = 0;
                    request[7] = 1;
                    nsoftware.core.j2cs.ipe81o.a((System.Array)user, 0, (System.Array)request, 8, user.Length);
                    request[8 + user.Length] = 0;
                    nsoftware.core.j2cs.ipe81o.a((System.Array)address, 2, (System.Array)request, 9 + user.Length, addressLength - 2);
                    request[request.Length - 1] = 0;
                    ns.d(request);
                } else {
                    throw error;
                }
            }
        }

        /// <summary>
        /// SOCKS5 greeting offering two methods, 0 (no authentication) and 2 (username/password).
        /// The second byte of the reply, checked at stage 1 of HandleSocks5Response, says which one
        /// the proxy chose.
        /// </summary>
        private void SendSocks5Greeting() {
            byte[] greeting = new byte[4];
            greeting[0] = 5;
            greeting[1] = 2;
            greeting[2] = 0;
            greeting[3] = 2;
            ns.d(greeting);
        }

        /// <summary>
        /// Username/password sub-negotiation: version 1, the length and bytes of nt.c(), then the
        /// length and bytes of nt.f(). User "ab" and password "xyz" give 3 + 2 + 3 = 8 bytes: 1, 2,
        /// 'a', 'b', 3, 'x', 'y', 'z'.
        /// </summary>
        private void SendSocks5Credentials() {
            byte[] user = ipe81bl.e(nt.c());
            byte[] password = ipe81bl.e(nt.f());
            byte[] request = new byte[3 + user.Length + password.Length];
            request[0] = 1;
            request[1] = (byte)user.Length;
            nsoftware.core.j2cs.ipe81o.a((System.Array)user, 0, (System.Array)request, 2, user.Length);
            request[2 + user.Length] = (byte)password.Length;
            nsoftware.core.j2cs.ipe81o.a((System.Array)password, 0, (System.Array)request, 3 + user.Length, password.Length);
            ns.d(request);
        }

        /// <summary>
        /// Builds a SOCKS address field. When the host reads as four numbers n1.n2.n3.n4, the
        /// result is the five bytes {1, n1, n2, n3, n4}. Otherwise it is {3, length, host bytes}; a
        /// 5-character name gives 7 bytes.
        /// </summary>
        private byte[] EncodeSocksAddress(string host) {
            nsoftware.core.j2cs.ipe81n parts = new nsoftware.core.j2cs.ipe81n(host, ".");
            byte[] address = new byte[5];
            address[0] = 1;
            int index = 1;
            byte length;
            bool isAddress;
            while (parts.c()) {
                // A fifth part sets index to 6, the marker for "not a numeric address", and stops
                // the loop.
                if (index > 4) {
                    index = 6;
                    break;
                }
                try {
                    address[index++] = (byte)int.Parse(parts.b());
                } catch (System.FormatException) {
                    // A part that is not a number also sets 6. The loop goes on, but any further
                    // part meets the index > 4 check and breaks.
                    index = 6;
                }
            }
            // index stays 1 when no part was read. Both that case and 6 fall back to the name
            // form.
            isAddress = index != 1 && !(index == 6);
            if (!isAddress) {
                length = (byte)host.Length;
                address = new byte[length + 2];
                address[0] = 3;
                address[1] = length;
                nsoftware.core.j2cs.ipe81o.a((System.Array)ipe81bl.e(host), 0, (System.Array)address, 2, (int)length);
            }
            return address;
        }

        private void SendSocks5Command() {
            boundAddress = null;
            // 5 matches the first five bytes of a SOCKS5 reply: version, status, reserved, address
            // type and first address byte. Stage 3 of HandleSocks5Response and ExpectSocks5Address
            // read exactly these.
            ns.d(5);
            // In listener mode, nq, np, remoteHost and remotePort are cleared so the two bind
            // replies can fill them. Otherwise a connect request is sent for
            // remoteHost:remotePort.
            if (firewallListener) {
                nq = ipe81cg.d;
                np = 0;
                remoteHost = ipe81cg.d;
                remotePort = 0;
                SendSocks5Bind();
            } else {
                SendSocks5Connect();
            }
        }

        /// <summary>
        /// Layout: version 5, command 1 (connect), reserved 0, the address field, then the port
        /// high byte first. An IPv4 target gives 5 + 5 = 10 bytes; a 7-character name gives 9 + 5 =
        /// 14.
        /// </summary>
        private void SendSocks5Connect() {
            byte[] address = EncodeSocksAddress(remoteHost);
            int addressLength = address.Length;
            byte[] request = new byte[addressLength + 5];
            request[0] = 5;
            request[1] = 1;
            request[2] = 0;
            nsoftware.core.j2cs.ipe81o.a((System.Array)address, 0, (System.Array)request, 3, addressLength);
            request[3 + addressLength] = (byte)(remotePort >> 8);
            request[4 + addressLength] = (byte)(remotePort & 255);
            ns.d(request);
        }

        /// <summary>
        /// Same layout as the connect request, but with command 2 (bind), port 0, and the address
        /// field EncodeSocksAddress builds from ipe81cg.d.
        /// </summary>
        private void SendSocks5Bind() {
            byte[] address = EncodeSocksAddress(ipe81cg.d);
            int addressLength = address.Length;
            byte[] request = new byte[addressLength + 5];
            request[0] = 5;
            request[1] = 2;
            request[2] = 0;
            nsoftware.core.j2cs.ipe81o.a((System.Array)address, 0, (System.Array)request, 3, addressLength);
            request[3 + addressLength] = 0;
            request[4 + addressLength] = 0;
            ns.d(request);
        }

        /// <summary>
        /// Uses the address type and first address byte from the 5-byte reply header to work out
        /// how many bytes are still to come, then moves to stage 4. IPv4 (1) needs 3 more octets
        /// plus 2 port bytes, so 5. A name (3) needs the rest of the name, whose length is
        /// firstByte, plus 2, so a 9-byte name needs 11. IPv6 (4) needs 15 more bytes plus 2, so
        /// 17. Any other type fails with error 118.
        /// </summary>
        private void ExpectSocks5Address(byte addressType, byte firstByte) {
            int remaining;
            string prefix;
            switch (addressType) {
            case 1:
                prefix = (firstByte & 255) + ".";
                remaining = 5;
                break;
            case 3:
                prefix = ipe81cg.d;
                remaining = (byte)(firstByte + 2);
                break;
            case 4:
                prefix = ipe81bl.c((int)firstByte) + ":";
                remaining = 17;
                break;
            default:
                throw new ipe81dd(118, "Firewall error. " + ipe81bl.e(proxyStatusLine) + ".");
            }
            // The prefix is kept only in listener mode, which makes HandleSocks5Address parse the
            // address. Otherwise boundAddress is still null from SendSocks5Command, and the
            // remaining bytes are read and discarded.
            if (firewallListener) {
                boundAddress = prefix;
            }
            socks5Stage = 4;
            ns.d(remaining);
        }

        /// <summary>
        /// Without a stored prefix, the address bytes are unused and the connection completes.
        /// Otherwise the prefix chooses the parse and the port sits in the two bytes after the
        /// address. A prefix ending in '.' gets three more octets, with the port at index 3. A
        /// prefix of length 0 takes the name from all but the last two bytes. Any other prefix gets
        /// 15 more bytes joined by ':', with the port at index 15.
        /// </summary>
        private void HandleSocks5Address(byte[] reply) {
            int port, index;
            bool skip = !(boundAddress == null);
            if (!skip) {
                OnRemoteConnected();
            } else {
                try {
                    skip = !boundAddress.EndsWith(".");
                    if (!skip) {
                        index = 3;
                        boundAddress = boundAddress + (reply[0] & 255) + "." + (reply[1] & 255) + "." + (reply[2] & 255);
                    } else {
                        skip = !(boundAddress.Length == 0);
                        if (!skip) {
                            index = reply.Length - 2;
                            boundAddress = ipe81bl.b(reply, 0, index);
                        } else {
                            index = 0;
                            while (index < 15) {
                                boundAddress += ipe81bl.c((int)reply[index]);
                                skip = index >= 14;
                                if (!skip) {
                                    boundAddress += ":";
                                }
                                index++;
                            }
                        }
                    }
                    // The port is read high byte first: bytes 4 and 56 give 1080. A reply too
                    // short for these reads is reported as error 118.
                    port = (reply[index] & 255) << 8 | reply[index + 1] & 255;
                } catch (System.Exception) {
                    throw new ipe81dd(118, "Firewall error. " + ipe81bl.e(proxyStatusLine) + ".");
                }
                // SOCKS5 bind answers twice. The first reply, read while nq has length 0, holds
                // the address the proxy listens on; it goes into nq and np for v() and t(), and
                // the stage returns to 3. The second reply holds the peer that connected, which
                // becomes remoteHost and remotePort before the connection completes.
                skip = !(nq.Length == 0);
                if (!skip) {
                    nq = boundAddress;
                    np = port;
                    socks5Stage = 3;
                } else {
                    remoteHost = boundAddress;
                    remotePort = port;
                    OnRemoteConnected();
                }
                boundAddress = null;
            }
        }

        /// <summary>
        /// Handles one SOCKS5 reply according to socks5Stage. Each success sends the next request,
        /// and each failure throws error 118, which d(byte[], bool) turns into a closed connection.
        /// </summary>
        private void HandleSocks5Response(byte[] reply, bool complete) {
            string description;
            bool skip;
            switch (socks5Stage) {
            case 1:
                // reply[1] is the method the proxy chose from the greeting: 2 leads to the
                // user/password step and 0 goes straight to the command. 255 and any other value
                // throw the same error, but only 255 also resets socks5Stage.
                skip = !(reply[1] == 2);
                if (!skip) {
                    socks5Stage = 2;
                    SendSocks5Credentials();
                } else {
                    skip = !(reply[1] == 0);
                    if (!skip) {
                        socks5Stage = 3;
                        SendSocks5Command();
                    } else {
                        skip = !(reply[1] == 255);
                        if (!skip) {
                            socks5Stage = 0;
                            throw new ipe81dd(118, "Firewall error. Authentication method not accepted by server.");
                        }
                        throw new ipe81dd(118, "Firewall error. Authentication method not accepted by server.");
                    }
                }
                break;
            case 2:
                skip = !(reply[1] == 0);
                if (!skip) {
                    socks5Stage = 3;
                    SendSocks5Command();
                } else {
                    socks5Stage = 0;
                    throw new ipe81dd(118, "Firewall error. User " + nt.c() + " not accepted.");
                }
                break;
            case 3:
                skip = !(reply[1] == 0);
                if (!skip) {
                    // Status 0 means success. reply[3] and reply[4] are the address type and first
                    // address byte, which size the rest of the reply.
                    ExpectSocks5Address(reply[3], reply[4]);
                } else {
                    try {
                        // Status codes 1 to 8 index socks5Errors; for example, 5 gives "Connection
                        // refused.". Higher codes throw inside the try and read "Unassigned".
                        description = reply[1] + ": " + socks5Errors[(int)reply[1]];
                    } catch (System.Exception) {
                        description = reply[1] + ": Unassigned";
                    }
                    socks5Stage = 0;
                    throw new ipe81dd(118, "Firewall error." + description + ".");
                }
                break;
            case 4:
                HandleSocks5Address(reply);
                break;
            }
        }

        /// <summary>
        /// Pushes the end-of-line, maximum line length and keep-alive values into ns.
        /// CompleteConnection calls it before declaring the connection ready, so values set while
        /// not connected take effect there.
        /// </summary>
        private void ApplySocketOptions() {
            ns.c(endOfLine);
            ns.d(maxLineLength);
            ns.d(keepAlive);
        }

        /// <summary>
        /// Handles the given outcome of the socket connect. An error is reported as a disconnect
        /// status and then as a failed connection through d(ipe81dd), using base.u. With no error,
        /// dn() runs, and then either the connection completes at once (no proxy) or the exchange
        /// that the value of nt.h() calls for is started.
        /// </summary>
        internal void b(ipe81dd error) {
            bool skip = error == null;
            if (!skip) {
                a("Remote host disconnected.", error);
                ee(error);
                d(base.u);
            } else {
                dn();
                skip = nt == null || nt.h() == 0;
                if (!skip) {
                    a("Firewall connection complete.", (ipe81dd)null);
                }
                try {
                    skip = nt != null && nt.h() != 0;
                    if (!skip) {
                        OnRemoteConnected();
                    } else {
                        // 1 sends CONNECT after passing ipe81cg.k to ns and clearing the response
                        // state. 2 and 4 call ns.d(8), 8 being the SOCKS4 reply size, before the
                        // SOCKS4 or SOCKS4a request. 3 sets stage 1 and calls ns.d(2) for the
                        // 2-byte method reply before the SOCKS5 greeting. d(byte[], bool) uses the
                        // same numbers to pick a reply handler.
                        switch (nt.h()) {
                        case 1:
                            ns.c(ipe81cg.k);
                            proxyResponse.c();
                            proxyStatusLine = null;
                            SendHttpConnect();
                            break;
                        case 2:
                            ns.d(8);
                            SendSocks4Request();
                            break;
                        case 4:
                            ns.d(8);
                            SendSocks4aRequest();
                            break;
                        case 3:
                            socks5Stage = 1;
                            ns.d(2);
                            SendSocks5Greeting();
                            break;
                        }
                    }
                } catch (ipe81dd failure) {
                    ee(failure);
                    skip = !(connectMode == 1);
                    if (!skip) {
                        connectionState = 0;
                    }
                    try {
                        ns.a(false, false);
                    } catch (ipe81dd) {
                    }
                }
            }
        }

        /// <summary>
        /// Routes incoming data, and does nothing once base.u is set. When connected, a pending
        /// dl() call takes the data as its line; otherwise the data goes to dataSink and then to
        /// e4. Before the connection is complete, the data belongs either to the e0 negotiation (al
        /// 2) or to the proxy exchange.
        /// </summary>
        internal void d(byte[] data, bool complete) {
            byte[][] reply;
            bool done;
            object transport;
            bool skip = base.u == null;
            if (!skip) {
                return;
            }
            skip = !(connectionState == 2);
            if (!skip) {
                skip = !(at == null);
                if (!skip) {
                    at = base.t.a(data);
                    r(false);
                } else {
                    try {
                        // Exceptions from dataSink are passed to ee and do not stop e4 from
                        // firing.
                        skip = dataSink == null;
                        if (!skip) {
                            dataSink.d0(data);
                        }
                    } catch (System.Exception error) {
                        ee(error);
                    }
                    e4(data, complete);
                }
            } else {
                try {
                    // During the e0 negotiation, any reply e0 builds is sent back at once, and a
                    // true result completes the connection. The default e0 returns true on the
                    // first data.
                    skip = !(al == 2);
                    if (!skip) {
                        reply = new byte[1][];
                        done = e0(data, complete, reply);
                        skip = reply[0] == null;
                        if (!skip) {
                            ns.d(reply[0]);
                        }
                        skip = !done;
                        if (!skip) {
                            CompleteConnection();
                        }
                        return;
                    }
                    skip = nt != null && nt.h() != 0;
                    if (!skip) {
                        transport = ns.x();
                        // Data that arrives with no proxy before the state reaches 2 is held. The
                        // loop calls ipe81id.a on the lock with 100 while the transport is
                        // unchanged and the state is not closing, and once the state is 2 it feeds
                        // the same data back through this method.
                        while (transport == (object)ns.x() && !(connectionState == 3)) {
                            ipe81id.a(((ipe81cg)this).x, 100);
                            skip = !(connectionState == 2);
                            if (!skip) {
                                d(data, complete);
                                break;
                            }
                        }
                    } else {
                        switch (nt.h()) {
                        case 1:
                            HandleHttpProxyResponse(data, complete);
                            break;
                        case 2:
                        case 4:
                            HandleSocks4Response(data, complete);
                            break;
                        case 3:
                            HandleSocks5Response(data, complete);
                            break;
                        }
                    }
                } catch (ipe81dd error) {
                    ee(error);
                    skip = !(connectMode == 1);
                    if (!skip) {
                        connectionState = 0;
                    }
                    try {
                        ns.a(false, false);
                    } catch (ipe81dd) {
                    }
                }
            }
        }

        /// <summary>
        /// After ee for a given error and dy(), the outcome depends on the state. A close while
        /// connecting (state 1) is reported as a failed connect through d(ipe81dd), using base.u or
        /// a new code-0 "Could not establish connection." error. States 2 and 3 go through
        /// a(ipe81dd) as a disconnect, and state 0 reports nothing. nt.b(false) is called whenever
        /// nt exists.
        /// </summary>
        internal void e(ipe81dd error) {
            bool skip = error == null;
            if (!skip) {
                ee(error);
            }
            dy();
            skip = !(connectionState == 1);
            if (!skip) {
                d(base.u == null ? new ipe81dd(0, "Could not establish connection.") : base.u);
            } else {
                skip = connectionState == 0;
                if (!skip) {
                    a(base.u);
                }
            }
            skip = nt == null;
            if (!skip) {
                nt.b(false);
            }
        }

        /// <summary>
        /// The error is passed to base.f only while connected; otherwise it is dropped.
        /// </summary>
        internal void c(ipe81dd error) {
            if (connectionState == 2) {
                base.f(error);
            }
        }

        /// <summary>
        /// c6, and so the owner's event, fires only while connected.
        /// </summary>
        internal void c7() {
            if (connectionState == 2) {
                c6();
            }
        }

        /// <summary>
        /// Negotiation hook called for each piece of data while al is 2. It may put a reply in
        /// reply[0] and returns true once the connection can complete. This default finishes at
        /// once and sends nothing.
        /// </summary>
        internal virtual bool e0(byte[] data, bool complete, byte[][] reply) {
            return true;
        }

        /// <summary>
        /// Wraps the current transport in an ipe81hg SSL layer, unless it already is one, and
        /// starts the handshake with OnHandshakeComplete as its callback. With a positive timeout
        /// it waits until al reaches 3. The result is true when the SSL layer is now the active
        /// transport, or when it was already done.
        /// </summary>
        private bool StartSsl(int timeout) {
            ipe81eg transport;
            ipe81hg secure;
            long deadline;
            object current, lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // When ns.um exists and ns.um.a() is true, nothing is started and the call counts
                // as done.
                bool skip = ns.um == null || !ns.um.a();
                if (!skip) {
                    return true;
                }
                transport = ns.x();
                secure = null;
                // A fresh layer needs credentials first, then gets an ipe81b3 handler and, when
                // dz() is true, this object as ipe81ky before it becomes ns's transport. If ns.g()
                // is false, ns.a(true, true) is called, and any exception there is wrapped in
                // ipe81dd.
                skip = (object)transport is ipe81hg;
                if (!skip) {
                    AcquireCredentials();
                    secure = new ipe81hg(transport, this, this, ((ipe81cg)this).x, credentialsHandle);
                    secure.a((ipe81cc)new ipe81b3(this));
                    skip = !dz();
                    if (!skip) {
                        secure.a((ipe81ky)this);
                    }
                    ns.a(secure);
                    try {
                        skip = ns.g();
                        if (!skip) {
                            ns.a(true, true);
                        }
                    } catch (System.Exception error) {
                        throw new ipe81dd(error);
                    }
                } else {
                    secure = (ipe81hg)(object)transport;
                    // An existing SSL layer with k() true needs no new handshake.
                    skip = !secure.k();
                    if (!skip) {
                        return true;
                    }
                }
                secure.a(handshakeCallback, (object)secure);
                skip = timeout <= 0;
                if (!skip) {
                    // The timeout is multiplied by 1000 before being added to ipe81o.a(), so 20
                    // adds 20000. The loop fails with 32000 if the state drops to 0, and with 201
                    // once ipe81o.a() passes the deadline.
                    deadline = nsoftware.core.j2cs.ipe81o.a() + timeout * 1000;
                    while (!(al == 3)) {
                        skip = !(connectionState == 0);
                        if (!skip) {
                            throw new ipe81dd(32000, "Remote host disconnected during SSL negotiation.");
                        }
                        skip = nsoftware.core.j2cs.ipe81o.a() <= deadline;
                        if (!skip) {
                            throw new ipe81dd(201, "Timeout.");
                        }
                        dv();
                    }
                }
                // The active transport is compared after any TracedSocket is unwrapped, so a
                // traced connection still matches the SSL layer it wraps.
                current = ns.x();
                skip = !(current is TracedSocket);
                if (!skip) current = ((TracedSocket)current).a;
                return (object)secure == current;
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Runs under the lock when the handshake finishes. secure.d(result) ends the handshake,
        /// and any exception goes to ee instead of escaping. The result is then applied through
        /// a(ipe81dd, object, object), with the inner transport captured before the call so a stale
        /// handshake can be recognised.
        /// </summary>
        private void OnHandshakeComplete(System.IAsyncResult result) {
            ipe81hg secure;
            object inner, lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                secure = (ipe81hg)result.AsyncState;
                inner = ((ipe81eg)secure).b;
                try {
                    secure.d(result);
                } catch (System.Exception error) {
                    ee(error);
                }
                a(base.u, inner, (object)secure);
                ipe81id.a(((ipe81cg)this).x);
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Used after a proxy succeeds, or directly when no proxy is set; the status event fires
        /// before SSL or readiness is handled.
        /// </summary>
        private void OnRemoteConnected() {
            a("Remote host connection complete.", (ipe81dd)null);
            CompleteConnection();
        }

        /// <summary>
        /// Decides, from oa, whether SSL must start before the connection is reported. 3 goes
        /// straight on. 1 runs StartSsl. 2 depends on al: 0 goes on, 1 moves to the e0 negotiation
        /// (al 2) and returns without reporting, and 2 runs StartSsl. Only when ready are socket
        /// options applied, success reported through d(ipe81dd) and acceptance restored.
        /// </summary>
        private void CompleteConnection() {
            try {
                ns.a(false);
                bool ready = true;
                int mode = oa;
                switch (mode) {
                case 3:
                    break;
                case 1:
                    ready = StartSsl(base.e != 0L ? base.d : 20);
                    break;
                case 2:
                    mode = al;
                    switch (mode) {
                    case 0:
                        break;
                    // This return leaves the connection unreported. The next data goes to e0
                    // through d(byte[], bool), which calls back here with al 2 once e0 returns
                    // true.
                    case 1:
                        al = 2;
                        ns.c(ipe81cg.l);
                        ns.a(true);
                        return;
                    case 2:
                        ready = StartSsl(base.e != 0L ? base.d : 20);
                        break;
                    }
                    break;
                }
                // When StartSsl returns false, nothing is reported here and the connection stays
                // in its current state.
                if (ready) {
                    ApplySocketOptions();
                    d((ipe81dd)null);
                    ns.a(acceptData);
                    ipe81id.a(((ipe81cg)this).x);
                }
            } catch (ipe81dd error) {
                ee(error);
                d(error);
                try {
                    ns.a(false, false);
                } catch (ipe81dd) {
                }
            }
        }

        /// <summary>
        /// Runs after an event has been queued for the lf side. It calls ipe81id.a on the lock,
        /// then keeps calling it with 100 until base.u is set or eventQueue.a() is true.
        /// </summary>
        internal void cw() {
            ipe81id.a(((ipe81cg)this).x);
            while (base.u == null && !eventQueue.a()) {
                ipe81id.a(((ipe81cg)this).x, 100);
            }
        }

        public override void dp() {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // d9() runs first, then the socket is closed. Errors from the close are ignored,
                // so this call doesn't throw ipe81dd.
                d9();
                try {
                    c(false, false);
                } catch (ipe81dd) {
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        internal void bd(string message) {
            eh(message);
        }

        /// <summary>
        /// When lf is set and ipe81id.b() is not lf, the message is queued and the caller waits.
        /// Otherwise it goes straight to the certificate handler, or nowhere if there is none.
        /// </summary>
        public virtual void eh(string message) {
            bool onOwnThread = lf == null || (object)ipe81id.b() == (object)lf;
            if (!onOwnThread) {
                eventQueue.a(message);
                cw();
            } else {
                onOwnThread = certificateHandler == null;
                if (!onOwnThread) {
                    certificateHandler.eh(message);
                }
            }
        }

        /// <summary>
        /// Decides whether a server certificate is accepted, writing the decision into accept[0]. A
        /// call from the wrong side is queued like the other events. acceptAnyServerCert accepts
        /// everything. Otherwise a trusted certificate from bg() is checked only if accept[0]
        /// arrived false and its bytes are non-empty.
        /// </summary>
        internal void a(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
            bool onOwnThread;
            if (lf != null) {
                onOwnThread = (object)ipe81id.b() == (object)lf;
            } else {
                onOwnThread = true;
            }
            ipe81i trusted;
            byte[] trustedBytes;
            bool skip = onOwnThread;
            if (!skip) {
                eventQueue.a(certEncoded, certSubject, certIssuer, status, accept);
                cw();
            } else {
                trusted = bg();
                skip = !acceptAnyServerCert;
                if (!skip) {
                    accept[0] = true;
                } else {
                    skip = trusted == null;
                    if (!skip) {
                        trustedBytes = trusted.c();
                        bool nothingToCompare;
                        if (!accept[0]) {
                            nothingToCompare = trustedBytes.Length <= 0;
                        } else {
                            nothingToCompare = true;
                        }
                        skip = nothingToCompare;
                        if (!skip) {
                            // When ipe81bl.a(trustedBytes, wildcardThumbprint) is true, which uses
                            // the value built from "*" in the static constructor, any certificate
                            // is accepted. Otherwise accept[0] becomes ipe81bl.b(trustedBytes,
                            // certEncoded).
                            skip = !ipe81bl.a(trustedBytes, wildcardThumbprint);
                            if (!skip) {
                                accept[0] = true;
                            } else {
                                accept[0] = ipe81bl.b(trustedBytes, certEncoded);
                            }
                        }
                    }
                }
                // ae keeps the certificate just presented, which bp() returns. The same accept
                // array is then passed to ed, which hands it to certificateHandler when one
                // exists.
                ae = new ipe81i(certEncoded);
                ed(certEncoded, certSubject, certIssuer, status, accept);
            }
        }

        public virtual void ed(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
            if (certificateHandler != null) {
                certificateHandler.ed(certEncoded, certSubject, certIssuer, status, accept);
            }
        }

        /// <summary>
        /// Applies a finished handshake. A call from the wrong side is queued. A result whose inner
        /// transport is no longer ns.i() is ignored. On success, the SSL layer is installed and
        /// ns.w() runs; on error, the connection is closed. Either way al becomes 3 to end the
        /// StartSsl wait, and while connected, d(null) reports the connection.
        /// </summary>
        internal void a(ipe81dd error, object inner, object secure) {
            ipe81eg transport;
            bool skip = lf == null || (object)ipe81id.b() == (object)lf;
            if (!skip) {
                eventQueue.a(error, inner, secure);
                cw();
            } else {
                skip = ns.i() == inner;
                if (!skip) {
                    return;
                }
                skip = error == null;
                if (!skip) {
                    ee(error);
                    a("SSL connection broken.", base.u);
                } else {
                    a("SSL handshake complete.", base.u);
                }
                transport = (ipe81eg)secure;
                ns.a(transport);
                skip = !(base.u == null);
                if (!skip) {
                    ns.a(transport, false);
                    ns.ag = true;
                    ns.w();
                } else {
                    try {
                        c(false, false);
                    } catch (ipe81dd) {
                    }
                }
                al = 3;
                skip = !(connectionState == 2);
                if (!skip) {
                    d((ipe81dd)null);
                }
            }
        }

        public void a(string status, ipe81dd error) {
            // Unlike the other event methods, status messages are queued only when
            // fireStatusFromMainThread is set and lf exists. Otherwise e1 runs on the calling
            // thread, with code 0 and "OK" when there is no error.
            bool onOwnThread = !(fireStatusFromMainThread && lf != null) || (object)ipe81id.b() == (object)lf;
            if (!onOwnThread) {
                eventQueue.a(status, error);
                cw();
            } else {
                onOwnThread = !(error == null);
                if (!onOwnThread) {
                    e1(status, 0, "OK", ipe81cg.d);
                } else {
                    e1(status, error.a(), error.b(), ipe81cg.d);
                }
            }
        }

        /// <summary>
        /// Reports a connect result. Null moves the state to 2 and fires e2(0, "OK"); an error
        /// moves it to 0 and fires e2 with the error's a() and b(). nt.b receives whether the state
        /// is now 2.
        /// </summary>
        public void d(ipe81dd error) {
            bool onOwnThread = lf == null || (object)ipe81id.b() == (object)lf;
            if (!onOwnThread) {
                eventQueue.b(error);
                cw();
            } else {
                connectionState = error == null ? 2 : 0;
                onOwnThread = nt == null;
                if (!onOwnThread) {
                    nt.b(connectionState == 2);
                }
                onOwnThread = error == null;
                if (!onOwnThread) {
                    e2(error.a(), error.b());
                } else {
                    e2(0, "OK");
                }
            }
        }

        /// <summary>
        /// Final step of a disconnect. It clears al and the state, calls nt.b(false), fires the
        /// disconnect status and then e3 (0 and "OK" when error is null), and releases the
        /// credentials unless reuseSslSession is on. Keeping the handle is what lets
        /// AcquireCredentials skip work at the next connect.
        /// </summary>
        public void a(ipe81dd error) {
            bool onOwnThread = lf == null || (object)ipe81id.b() == (object)lf;
            if (!onOwnThread) {
                eventQueue.a(error);
                cw();
            } else {
                al = 0;
                connectionState = 0;
                onOwnThread = nt == null;
                if (!onOwnThread) {
                    nt.b(false);
                }
                a("Remote host disconnected.", error);
                onOwnThread = error == null;
                if (!onOwnThread) {
                    e3(error.a(), error.b());
                } else {
                    e3(0, "OK");
                }
                onOwnThread = reuseSslSession;
                if (!onOwnThread) {
                    dj();
                }
            }
        }

        /// <summary>
        /// e2, e1, e4, e8, c6 and e3 are virtual hooks. This class forwards each one to eventSink
        /// when the owner implements ipe81ii; e1 drops its last argument.
        /// </summary>
        public virtual void e2(int code, string description) {
            if (eventSink != null) {
                eventSink.a(code, description);
            }
        }

        public virtual void e1(string status, int code, string description, string extra) {
            if (eventSink != null) {
                eventSink.a(status, code, description);
            }
        }

        public virtual void e4(byte[] data, bool complete) {
            if (eventSink != null) {
                eventSink.a(data, complete);
            }
        }

        /// <summary>
        /// Empty hook that subclasses can override.
        /// </summary>
        public virtual void ek(int code, byte[] data) {
        }

        public override void e8(int code, string description) {
            if (eventSink != null) eventSink.c(code, description);
        }

        public virtual void c6() {
            if (eventSink != null) {
                eventSink.a();
            }
        }

        public virtual void e3(int code, string description) {
            if (eventSink != null) {
                eventSink.b(code, description);
            }
        }
        /// <summary>
        /// socks5Errors is indexed directly by the SOCKS5 reply code, 1 to 8. socks4Errors is
        /// indexed by the SOCKS4 code minus 90, so 91 to 93 map to entries 1 to 3. Index 0 of each
        /// is unused, because codes 0 and 90 mean success. wildcardThumbprint is the value
        /// ipe81bl.e makes from "*", which a(byte[], string, string, string, bool[]) compares with
        /// the trusted certificate.
        /// </summary>
        static ipe81g6() {
            httpVersion = "HTTP/1.0";
            string[] messages = new string[9];
            messages[0] = ipe81cg.d;
            messages[1] = "General SOCKS server failure.";
            messages[2] = "Connection not allowed by ruleset.";
            messages[3] = "Network unreachable.";
            messages[4] = "Host unreachable.";
            messages[5] = "Connection refused.";
            messages[6] = "TTL expired.";
            messages[7] = "Command not supported.";
            messages[8] = "Address type not supported.";
            socks5Errors = messages;
            messages = new string[4];
            messages[0] = ipe81cg.d;
            messages[1] = "Request rejected or failed.";
            messages[2] = "Request rejected because SOCKS server cannot connect to identd on the client.";
            messages[3] = "Request rejected because the client program and identd report different user-ids.";
            socks4Errors = messages;
            wildcardThumbprint = ipe81bl.e("*");
        }
    }
}
