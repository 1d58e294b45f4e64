using System;

namespace nsoftware.core {
    // HTTP/1.1 client over the TCP client: posts a body from bytes or a stream with the request
    // headers set here, reads the status line, the headers and the body (Content-Length, chunked
    // or up to the close of the connection), follows redirects as FollowRedirects says,
    // authenticates (basic, digest, NTLM), goes through an HTTP proxy (plain or CONNECT tunnel) and
    // keeps cookies. https URLs run over the TLS layer of ipe81g6. Subclasses hear the transfer
    // through the virtual members below; an owner that implements ipe81gj hears them too.
    internal class ipe81jr : ipe81g6 {
        /// <summary>
        /// Counts only followed redirects; the 21st throws error 154. Auth retries do not count.
        /// </summary>
        private const int MaxRedirects = 20;

        private ipe81gj listener = null;
        private string url = ipe81cg.d;
        private string otherHeaders = ipe81cg.d;
        private string contentType = ipe81cg.d;
        private string httpVersion = "1.1";
        private string userAgent = ipe81cg.d;
        private string from = ipe81cg.d;
        private string accept = ipe81cg.d;
        private string referer = ipe81cg.d;
        private string pragma = ipe81cg.d;
        private int authScheme = 0;
        private string user = ipe81cg.d;
        private string password = ipe81cg.d;
        private int followRedirects = 0;
        private byte[] postData = null;
        private nsoftware.core.j2cs.ipe81c postStream = null;
        private long startByte = 0L;
        private bool keepConnection = false;
        private ipe81eb proxy = new ipe81eb();
        private nsoftware.core.j2cs.ipe81g cookies = new nsoftware.core.j2cs.ipe81g();
        /// <summary>
        /// The monitor is reentrant, so this flag is what stops a second request started from an
        /// event on the same thread.
        /// </summary>
        private bool busy = false;

        // The request head last sent (logged by subclasses at the start of the transfer).
        protected internal byte[] ua = ipe81cg.la;

        // Where the connection goes: scheme, host and port of the URL; the proxy used, if any.
        private string scheme = "http";
        private string host = ipe81cg.d;
        private int port = 80;
        private string path = "/";
        private bool viaProxy = false;
        private string routeHost = ipe81cg.d;
        private int routePort = 80;
        private string urlUser = ipe81cg.d;
        private string urlPassword = ipe81cg.d;
        private bool tunnel = false;
        private bool secure = false;
        /// <summary>
        /// The key of the open connection. It is cleared in Disconnect, so a closed connection is
        /// never taken as reusable.
        /// </summary>
        private string connectedTo = null;
        /// <summary>
        /// The Authorization value to send. It is cleared when a request starts and when a redirect
        /// goes to another host.
        /// </summary>
        private string answer = null;

        // The reply: status, headers, body; phase 0 status line, 1 headers, 2 body, 3 complete.
        private int phase = 3;
        private bool bodyless = false;
        private bool quiet = false;
        private string replyVersion = ipe81cg.d;
        private int statusCode = 0;
        private string statusText = ipe81cg.d;
        private string replyHeaders = ipe81cg.d;
        private ipe81eq replyBody = new ipe81eq();
        private ipe81eq partialLine = new ipe81eq();
        private string headerName = null;
        private string headerValue = null;
        private string location = ipe81cg.d;
        private string authenticate = ipe81cg.d;
        private bool closeAfterReply = false;
        /// <summary>
        /// -1 means no Content-Length was seen.
        /// </summary>
        private long contentLength = -1L;
        private bool chunked = false;
        private int chunkState = 0;
        private long chunkLeft = 0L;
        private ipe81eq chunkLine = new ipe81eq();
        private long received = 0L;

        public ipe81jr(object owner, object context) : base(owner, context) {
            // A transfer's events fire on the thread that runs it.
            x(true);
            if (owner is ipe81gj) {
                listener = (ipe81gj)owner;
            }
        }

        /* Properties */

        public void ba(string value) {
            url = ipe81bl.g(value);
        }

        public string b6() {
            return url;
        }

        public void a0(string value) {
            otherHeaders = ipe81bl.g(value);
        }

        public void a7(string value) {
            contentType = ipe81bl.g(value);
        }

        public string bx() {
            return contentType;
        }

        public void a8(string value) {
            httpVersion = ipe81bl.g(value);
        }

        public void ax(string value) {
            userAgent = ipe81bl.g(value);
        }

        public string cf() {
            return userAgent;
        }

        public void al(string value) {
            from = ipe81bl.g(value);
        }

        public string bc() {
            return from;
        }

        public void a6(string value) {
            accept = ipe81bl.g(value);
        }

        public void a5(string value) {
            referer = ipe81bl.g(value);
        }

        public void a3(string value) {
            pragma = ipe81bl.g(value);
        }

        public void g(int value) {
            authScheme = value;
        }

        public int bs() {
            return authScheme;
        }

        public void s(string value) {
            user = ipe81bl.g(value);
        }

        public string an() {
            return user;
        }

        public void r(string value) {
            password = ipe81bl.g(value);
        }

        public string am() {
            return password;
        }

        // FollowRedirects: 0 never, 1 always, 2 only to the same scheme.
        public void h(int value) {
            followRedirects = value;
        }

        public int bt() {
            return followRedirects;
        }

        // The body of the next post; a stream set with f() is used when no bytes are set.
        public void b(byte[] value) {
            postData = value;
        }

        public void f(nsoftware.core.j2cs.ipe81c value) {
            postStream = value;
        }

        // First byte of the reply wanted (a Range request when above 0).
        public void a(long value) {
            startByte = value;
        }

        // Keeps the connection open after a transfer so the next one to the same server uses it.
        public void l(bool value) {
            keepConnection = value;
        }

        public string cb() {
            return replyHeaders;
        }

        public byte[] ch() {
            return replyBody.e();
        }

        // The status line of the last reply ("HTTP/1.1 200 OK"); "" before one was read.
        public string by() {
            // Trim drops the trailing space when the status text is empty, giving "HTTP/1.1 204".
            return statusCode == 0 ? ipe81cg.d : ("HTTP/" + replyVersion + " " + statusCode + " " + statusText).Trim();
        }

        public nsoftware.core.j2cs.ipe81g b3() {
            return cookies;
        }

        public ipe81eb ci() {
            return proxy;
        }

        public void a(ipe81eb value) {
            // The client keeps a clone, so later changes to the caller's object do not reach it.
            // Null restores the defaults.
            proxy = value == null ? new ipe81eb() : (ipe81eb)value.Clone();
        }

        // Resets the request settings and the reply.
        public void ca() {
            // userAgent, httpVersion and KeepAlive are kept, and an open connection is not closed.
            url = ipe81cg.d;
            otherHeaders = ipe81cg.d;
            contentType = ipe81cg.d;
            from = ipe81cg.d;
            accept = ipe81cg.d;
            referer = ipe81cg.d;
            pragma = ipe81cg.d;
            authScheme = 0;
            user = ipe81cg.d;
            password = ipe81cg.d;
            followRedirects = 0;
            postData = null;
            postStream = null;
            startByte = 0L;
            cookies.Clear();
            proxy = new ipe81eb();
            ua = ipe81cg.la;
            replyHeaders = ipe81cg.d;
            replyBody = new ipe81eq();
            statusCode = 0;
        }

        /// <summary>
        /// When setting.c() holds, the current value is returned; otherwise the new value is stored
        /// and "" is returned.
        /// </summary>
        protected internal override string ez(ipe81dn setting) {
            if (setting.a("ProxyAuthorization")) {
                if (setting.c()) return proxy.k();
                proxy.k(setting.g());
            } else if (setting.a("ProxyAuthScheme")) {
                if (setting.c()) return ipe81cg.d + proxy.d();
                proxy.d(setting.b());
            } else if (setting.a("ProxyPassword")) {
                if (setting.c()) return proxy.f();
                proxy.f(setting.g());
            } else if (setting.a("ProxyPort")) {
                if (setting.c()) return ipe81cg.d + proxy.g();
                proxy.g(setting.b());
            } else if (setting.a("ProxyServer")) {
                if (setting.c()) return proxy.h();
                proxy.h(setting.a());
            } else if (setting.a("ProxySSL")) {
                if (setting.c()) return ipe81cg.d + proxy.i();
                proxy.i(setting.b());
            } else if (setting.a("ProxyUser")) {
                if (setting.c()) return proxy.j();
                proxy.j(setting.g());
            } else if (setting.a("FollowRedirects")) {
                if (setting.c()) return ipe81cg.d + followRedirects;
                followRedirects = setting.b();
            } else if (setting.a("KeepAlive")) {
                // A bool appended to a string gives "True" or "False".
                if (setting.c()) return ipe81cg.d + keepConnection;
                keepConnection = setting.e();
            } else {
                return base.ez(setting);
            }
            return ipe81cg.d;
        }

        /* Events */

        // Header: one header of the reply.
        public virtual void bc(string field, string value) {
            if (listener != null) listener.cq(field, value);
        }

        // StartTransfer / EndTransfer: 0 the request body, 1 the reply body.
        public virtual void e5(int direction) {
            if (listener != null) listener.e5(direction);
        }

        public virtual void e7(int direction) {
            if (listener != null) listener.e7(direction);
        }

        // Transfer: bytes of the body sent (0) or received (1) so far, percent done, this piece.
        public virtual void bd(int direction, long bytesTransferred, int percentDone, byte[] text) {
            if (listener != null) listener.ec(direction, bytesTransferred, percentDone, text);
        }

        // Redirect: the server points elsewhere; accept[0] says whether to follow.
        public virtual void ac(string newLocation, bool[] accept) {
            if (listener != null) listener.ao(newLocation, accept);
        }

        // SetCookie: a cookie the server set.
        public virtual void ad(string name, string value, string expires, string domain, string cookiePath, bool isSecure) {
            if (listener != null) listener.ap(name, value, expires, domain, cookiePath, isSecure);
        }

        public override void e2(int code, string description) {
            // The base handler runs first, then the owner's.
            base.e2(code, description);
            if (listener != null) listener.am(code, description);
        }

        public override void e3(int code, string description) {
            base.e3(code, description);
            if (listener != null) listener.an(code, description);
        }

        public override void e1(string status, int code, string description, string extra) {
            base.e1(status, code, description, extra);
            if (listener != null) listener.d8(status, code, description);
        }

        public override void eh(string message) {
            base.eh(message);
            // Off the owner thread the message is queued and raised again on that thread.
            if (listener != null && (lf == null || (object)ipe81id.b() == (object)lf)) listener.eh(message);
        }

        public override void ed(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] acceptCert) {
            base.ed(certEncoded, certSubject, certIssuer, status, acceptCert);
            if (listener != null) listener.ed(certEncoded, certSubject, certIssuer, status, acceptCert);
        }

        /* Requests */

        // Posts the body to the URL and reads the reply; returns when the reply is complete.
        public void az(string target) {
            object lockObject;
            // Other threads block here until the whole exchange, redirects included, is done.
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                // Error 152 is thrown before busy is set, so the running request keeps its flag.
                if (busy) {
                    throw new ipe81dd(152, "Busy performing current action.");
                }
                busy = true;
                bool timed = ((ipe81y)this).e == 0L;
                if (timed) {
                    bd();
                }
                try {
                    // An empty target means the URL set with ba().
                    Exchange(ipe81bl.g(target).Length > 0 ? target : url);
                } finally {
                    // Runs even when the exchange throws, so without KeepAlive no connection is
                    // left open.
                    if (!keepConnection) {
                        Disconnect();
                    }
                    if (timed) {
                        ((ipe81y)this).e = 0L;
                        if (((ipe81y)this).j) {
                            bw();
                        }
                    }
                    // Cleared in finally so that a failed request does not block the next one.
                    busy = false;
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        // The request head of the given method for the current URL, ending with the empty line.
        public byte[] bb(string method) {
            // Sets the parsed URL fields as a side effect. Exchange parses again, so the next
            // request is not affected.
            ParseUrl(url);
            ChooseRoute();
            return ipe81bl.e(BuildHead(method, ipe81cg.d));
        }

        // GetSSLUrl: connects to the https URL to read the server certificate (SSLServerCert).
        public void av(string target) {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = ((ipe81cg)this).x);
            try {
                bool timed = ((ipe81y)this).e == 0L;
                if (timed) {
                    bd();
                }
                try {
                    Disconnect();
                    ParseUrl(target);
                    ChooseRoute();
                    // secure is the route's TLS flag from ChooseRoute, not just the scheme.
                    if (!secure) {
                        throw new ipe81dd(153, "The URL is not an https URL: " + target);
                    }
                    Connect();
                } finally {
                    // Always disconnects; only the handshake is wanted.
                    Disconnect();
                    if (timed) {
                        ((ipe81y)this).e = 0L;
                        if (((ipe81y)this).j) {
                            bw();
                        }
                    }
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        private void Exchange(string target) {
            string method = "POST";
            bool withBody = true;
            bool authTried = false;
            int redirects = 0;
            // Credentials from a previous request are not resent until a new challenge has been
            // answered.
            answer = null;
            while (true) {
                ParseUrl(target);
                ChooseRoute();
                string endpoint = (viaProxy ? "proxy " : ipe81cg.d) + scheme + "://" + host + ":" + port;
                // A connection is reused only while bf() still holds and the key matches.
                bool reused = bf() && connectedTo == endpoint;
                if (!reused) {
                    Disconnect();
                    Connect();
                    connectedTo = endpoint;
                }
                // A failure on a reused connection before any status line is retried once on a new
                // connection. The retry happens only if the body can be sent again, that is, when
                // it is not a stream already read.
                try {
                    SendRequest(method, withBody);
                    ReadReply();
                } catch (ipe81dd) when (reused && statusCode == 0 && (!withBody || postData != null || postStream == null)) {
                    // The server closed the kept connection before answering: once more on a new one.
                    Disconnect();
                    Connect();
                    connectedTo = endpoint;
                    SendRequest(method, withBody);
                    ReadReply();
                }
                // Closes on HTTP/1.0, on Connection: close, or on a body that ran to the close.
                if (closeAfterReply) {
                    Disconnect();
                }

                // Only one retry per target. A second 401 falls through to error 151.
                if (statusCode == 401 && !authTried && AnswerChallenge(method)) {
                    authTried = true;
                    continue;
                }
                // A 304, or any 3xx without Location, is not followed and ends as error 151.
                if (statusCode >= 300 && statusCode < 400 && statusCode != 304 && location.Length > 0) {
                    string next = Resolve(target, location);
                    // Under FollowRedirects 2, http to https is not followed. The Redirect event
                    // can still change the answer in follow[0].
                    bool[] follow = new bool[] { followRedirects == 1 || followRedirects == 2 && ipe81bl.c(SchemeOf(next), scheme) };
                    ac(next, follow);
                    if (follow[0]) {
                        if (++redirects > MaxRedirects) {
                            throw new ipe81dd(154, "Too many redirects.");
                        }
                        // 301, 302 and 303 turn a post into a get, as browsers do; 307 and 308 repeat it.
                        if (statusCode <= 303 && method.Equals("POST")) {
                            // The body is dropped, so the GET sends no Content-Length.
                            method = "GET";
                            withBody = false;
                        } else if (withBody && postData == null && postStream != null) {
                            // The stream has already been read, so its data cannot be sent a
                            // second time.
                            throw new ipe81dd(154, "Cannot repeat the post to " + next + ": the data came from a stream.");
                        }
                        // Prevents an answer computed for one host from being sent to another. A
                        // Location that fails to parse gives "", which also counts as another
                        // host.
                        if (!ipe81bl.c(HostOf(next), host)) {
                            answer = null;
                        }
                        // Each new target gets its own single auth retry.
                        authTried = false;
                        target = next;
                        continue;
                    }
                }
                // Any status outside 2xx ends here, including an unanswered 401 and a redirect
                // that was not followed.
                if (statusCode < 200 || statusCode >= 300) {
                    throw new ipe81dd(151, "HTTP protocol error. " + statusCode + " " + statusText);
                }
                return;
            }
        }

        private void ParseUrl(string target) {
            string rest = ipe81bl.g(target).Trim();
            int colon = rest.IndexOf("://");
            // A URL without a scheme, or one that starts with "://", is rejected.
            if (colon <= 0) {
                throw new ipe81dd(153, "Invalid URL: " + target);
            }
            scheme = rest.Substring(0, colon).ToLower();
            if (!scheme.Equals("http") && !scheme.Equals("https")) {
                throw new ipe81dd(153, "Unsupported URL scheme: " + scheme);
            }
            rest = rest.Substring(colon + 3);
            int slash = rest.IndexOfAny(new char[] { '/', '?' });
            string authority = slash < 0 ? rest : rest.Substring(0, slash);
            path = slash < 0 ? "/" : rest.Substring(slash);
            if (path.StartsWith("?")) path = "/" + path;
            // The fragment is never sent.
            int hash = path.IndexOf('#');
            if (hash >= 0) path = path.Substring(0, hash);
            // The last '@' ends the user info, so "a@b:pw@h" gives the credentials "a@b:pw".
            int at = authority.LastIndexOf('@');
            urlUser = ipe81cg.d;
            urlPassword = ipe81cg.d;
            if (at >= 0) {
                string credentials = Uri.UnescapeDataString(authority.Substring(0, at));
                authority = authority.Substring(at + 1);
                // Splits at the first ':', so the password may contain ':'.
                int split = credentials.IndexOf(':');
                urlUser = split < 0 ? credentials : credentials.Substring(0, split);
                urlPassword = split < 0 ? ipe81cg.d : credentials.Substring(split + 1);
            }
            port = scheme.Equals("https") ? 443 : 80;
            // A colon counts as a port only after the last ']'. "[::1]" has no port, and
            // "[::1]:8080" has port 8080.
            int portAt = authority.LastIndexOf(':');
            if (portAt >= 0 && authority.IndexOf(']', portAt) < 0) {
                try {
                    port = int.Parse(authority.Substring(portAt + 1));
                } catch (FormatException) {
                    throw new ipe81dd(153, "Invalid port in URL: " + target);
                }
                authority = authority.Substring(0, portAt);
            }
            // The brackets are removed here. HostHeader and OpenTunnel add them back when the host
            // contains ':'.
            host = authority.Trim('[', ']');
            if (host.Length == 0) {
                throw new ipe81dd(153, "No host in URL: " + target);
            }
        }

        // Picks the connection: direct, through the proxy with absolute URLs, or through a CONNECT
        // tunnel (ProxySSL automatic for https, or tunnel).
        private void ChooseRoute() {
            string[] proxyHost = new string[1];
            int[] proxyPort = new int[1];
            // Host and port come back through the one-element arrays.
            viaProxy = proxy.a(scheme, proxyHost, proxyPort);
            tunnel = false;
            secure = scheme.Equals("https");
            if (viaProxy) {
                int ssl = proxy.i();
                // ProxySSL 3 always tunnels and 0 tunnels only for https. Any other value speaks
                // to the proxy directly, with TLS only when the value is 1.
                tunnel = ssl == 3 || ssl == 0 && secure;
                if (!tunnel) {
                    secure = ssl == 1;
                }
                routeHost = proxyHost[0];
                routePort = proxyPort[0];
            } else {
                routeHost = host;
                routePort = port;
            }
        }

        internal override void dt() {
            if (((ipe81g6)this).av) {
                oa = secure && !tunnel ? 1 : 3;
            } else {
                base.dt();
            }
        }

        private void Connect() {
            an(routeHost);
            j(routePort);
            c(true);
            // A lost connection ends the wait with the stored error u, or with 155.
            WaitUntil(delegate { return bf(); });
            if (tunnel) {
                OpenTunnel();
            }
        }

        private void Disconnect() {
            // Cleared first, so even a failed close leaves nothing marked for reuse.
            connectedTo = null;
            if (!da()) {
                try {
                    // Errors while closing are dropped; the connection is given up either way.
                    c(false, false);
                } catch (ipe81dd) {
                }
            }
        }

        // Pumps events until the condition holds; a lost connection ends the wait with its error.
        private void WaitUntil(Func<bool> done) {
            while (!done()) {
                if (da()) {
                    // u is cleared so that the same error is not thrown twice.
                    ipe81dd error = ((ipe81cg)this).u;
                    ((ipe81cg)this).u = null;
                    throw error != null ? error : new ipe81dd(155, "Connection closed by the server.");
                }
                dv();
            }
        }

        private void OpenTunnel() {
            // The port is always written, and an IPv6 host is bracketed: "::1" with port 443 gives
            // "[::1]:443".
            string target = (host.IndexOf(':') >= 0 ? "[" + host + "]" : host) + ":" + port;
            string request = "CONNECT " + target + " HTTP/" + httpVersion + ipe81cg.g + "Host: " + target + ipe81cg.g;
            request += Line("Proxy-Authorization", proxy.k()) + Line("User-Agent", userAgent);
            // The reply to CONNECT has no body, so it is complete after its headers.
            StartReply(true);
            // Must come after StartReply, which resets quiet. This keeps the proxy's headers from
            // raising events meant for the real reply.
            quiet = true;
            g(ipe81bl.e(request + ipe81cg.g));
            WaitUntil(delegate { return phase == 3; });
            if (statusCode < 200 || statusCode >= 300) {
                throw new ipe81dd(151, "HTTP protocol error. Proxy tunnel refused: " + statusCode + " " + statusText);
            }
            if (secure) {
                o(((ipe81y)this).e != 0L && ((ipe81y)this).d > 0 ? ((ipe81y)this).d : 20);
            }
        }

        private string BuildHead(string method, string lengthHeader) {
            string target = path;
            // A plain proxy needs the absolute URL in the request line; direct and tunnelled
            // requests send only the path.
            if (viaProxy && !tunnel) {
                target = scheme + "://" + HostHeader() + path;
            }
            string head = method + " " + target + " HTTP/" + httpVersion + ipe81cg.g;
            head += "Host: " + HostHeader() + ipe81cg.g;
            head += Line("Accept", accept);
            head += Line("Referer", referer);
            head += Line("From", from);
            head += Line("Pragma", pragma);
            head += Line("User-Agent", userAgent);
            if (startByte > 0L) {
                head += "Range: bytes=" + startByte + "-" + ipe81cg.g;
            }
            // Order: an answered challenge first, then the NTLM or Negotiate opening message, then
            // Basic. Digest (scheme 1) sends nothing until it is challenged.
            if (answer != null) {
                head += "Authorization: " + answer + ipe81cg.g;
            } else if ((authScheme == 4 || authScheme == 5) && User().Length > 0) {
                // NTLM starts with the negotiate message; the challenge is answered on this connection.
                head += "Authorization: " + Ntlm(null) + ipe81cg.g;
            } else if (authScheme == 0 && User().Length > 0) {
                // Basic goes out with the first request, before any challenge, but only under
                // scheme 0 and with a user known.
                head += "Authorization: Basic " + ipe81bl.a(ipe81bl.f(ipe81bl.e(User() + ":" + Password()))) + ipe81cg.g;
            }
            if (viaProxy && !tunnel) {
                head += Line("Proxy-Authorization", proxy.k());
            }
            head += Line("Cookie", CookieHeader());
            head += Line("Content-Type", contentType);
            head += lengthHeader;
            // Surrounding CR and LF are stripped so the extra headers cannot end the head early
            // with a blank line.
            string extra = otherHeaders.Trim('\r', '\n');
            if (extra.Length > 0) {
                head += extra + ipe81cg.g;
            }
            // The final line break leaves the empty line that ends the head.
            return head + ipe81cg.g;
        }

        private static string Line(string name, string value) {
            // An empty value produces no line, so an unset header is left out rather than sent
            // blank.
            return value.Length > 0 ? name + ": " + value + ipe81cg.g : ipe81cg.d;
        }

        private string HostHeader() {
            string name = host.IndexOf(':') >= 0 ? "[" + host + "]" : host;
            // The default port is left out: "h" with port 443 gives "h", while port 8443 gives
            // "h:8443".
            bool defaultPort = port == (scheme.Equals("https") ? 443 : 80);
            return defaultPort ? name : name + ":" + port;
        }

        private void SendRequest(string method, bool withBody) {
            long length = 0L;
            if (withBody) {
                // postData wins over the stream. The stream's length comes from fh() and is
                // announced before it is read.
                length = postData != null ? postData.Length : postStream != null ? postStream.fh() : 0;
            }
            // A GET without a body sends no Content-Length. Other methods send one, which may be
            // 0.
            bool hasLength = withBody || !method.Equals("GET");
            string head = BuildHead(method, hasLength ? "Content-Length: " + length + ipe81cg.g : ipe81cg.d);
            ua = ipe81bl.e(head);
            // A reply to HEAD has no body, whatever its headers say.
            StartReply(method.Equals("HEAD"));
            g(ua);
            e5(0);
            long sent = 0L;
            if (withBody && postData != null) {
                int offset = 0;
                while (offset < postData.Length) {
                    // Sent in pieces of 64 KiB, each raising Transfer with the running total.
                    int count = Math.Min(65536, postData.Length - offset);
                    byte[] piece = ipe81bl.h(postData, offset, count);
                    a(piece, 0, count, 0);
                    offset += count;
                    sent += count;
                    bd(0, sent, Percent(sent, length), piece);
                }
            } else if (withBody && postStream != null) {
                byte[] buffer = new byte[65536];
                int count;
                try {
                    // Reads never go past the announced Content-Length, even if the stream holds
                    // more.
                    while (sent < length && (count = postStream.fj(buffer, 0, (int)Math.Min(buffer.Length, length - sent))) > 0) {
                        byte[] piece = ipe81bl.h(buffer, 0, count);
                        a(piece, 0, count, 0);
                        sent += count;
                        bd(0, sent, Percent(sent, length), piece);
                    }
                } catch (System.IO.IOException error) {
                    throw new ipe81dd(error, 156, "Error reading the data to post: " + ipe81dd.c(error));
                }
            }
            e7(0);
        }

        private static int Percent(long done, long total) {
            // 32768 of 65536 gives 50. An unknown total (0 or less) gives 0.
            return total > 0L ? (int)(done * 100L / total) : 0;
        }

        /* Reply */

        private void StartReply(bool noBody) {
            phase = 0;
            bodyless = noBody;
            quiet = false;
            replyVersion = ipe81cg.d;
            statusCode = 0;
            statusText = ipe81cg.d;
            replyHeaders = ipe81cg.d;
            replyBody = new ipe81eq();
            partialLine.c();
            headerName = null;
            location = ipe81cg.d;
            authenticate = ipe81cg.d;
            closeAfterReply = false;
            contentLength = -1L;
            chunked = false;
            chunkState = 0;
            chunkLeft = 0L;
            chunkLine.c();
            received = 0L;
            e(ipe81cg.l);
        }

        private void ReadReply() {
            WaitUntil(delegate {
                if (phase == 2 && !bf() && contentLength < 0L && !chunked) {
                    // A body without length or chunks ends when the server closes.
                    EndBody();
                }
                return phase == 3;
            });
        }

        public override void e4(byte[] data, bool complete) {
            // Data that arrives after the reply is complete is ignored until the next StartReply.
            if (phase >= 3) {
                return;
            }
            if (phase == 2) {
                Body(data, 0, data.Length);
                return;
            }
            // Part of a line is held until the rest of it arrives.
            if (!complete) {
                partialLine.d(data);
                return;
            }
            string line = ipe81bl.b(partialLine.a() > 0 ? partialLine.d(data).e() : data);
            partialLine.c();
            if (phase == 0) {
                // Blank lines before the status line are skipped.
                if (line.Length == 0) {
                    return;
                }
                StatusLine(line);
            } else if (line.Length == 0) {
                FlushHeader();
                EndHeaders();
            } else if ((line[0] == ' ' || line[0] == '\t') && headerName != null) {
                // A folded line continues the previous header, joined by one space.
                headerValue += " " + line.Trim();
                replyHeaders += line + ipe81cg.g;
            } else {
                // Each header is handled when the next one begins or when the headers end, so
                // folded lines are complete by then.
                FlushHeader();
                int colon = line.IndexOf(':');
                headerName = colon < 0 ? line.Trim() : line.Substring(0, colon).Trim();
                headerValue = colon < 0 ? ipe81cg.d : line.Substring(colon + 1).Trim();
                replyHeaders += line + ipe81cg.g;
            }
        }

        private void StatusLine(string line) {
            // The limit of 3 keeps spaces in the status text: "HTTP/1.1 404 Not Found" gives "Not
            // Found".
            string[] parts = line.Split(new char[] { ' ' }, 3);
            if (!parts[0].StartsWith("HTTP/") || parts.Length < 2) {
                throw new ipe81dd(151, "HTTP protocol error. Invalid status line: " + line);
            }
            replyVersion = parts[0].Substring(5);
            try {
                statusCode = int.Parse(parts[1]);
            } catch (FormatException) {
                throw new ipe81dd(151, "HTTP protocol error. Invalid status line: " + line);
            }
            statusText = parts.Length > 2 ? parts[2] : ipe81cg.d;
            // HTTP/1.0 closes by default; a later Connection: keep-alive clears this.
            closeAfterReply = replyVersion.Equals("1.0");
            phase = 1;
            if (listener != null && !quiet) listener.aq(replyVersion, statusCode, statusText);
        }

        private void FlushHeader() {
            if (headerName == null) {
                return;
            }
            string name = headerName;
            string value = headerValue;
            headerName = null;
            // When Content-Length repeats, the last value wins.
            if (ipe81bl.c(name, "Content-Length")) {
                try {
                    contentLength = long.Parse(value);
                } catch (FormatException) {
                    throw new ipe81dd(151, "HTTP protocol error. Invalid Content-Length: " + value);
                }
            } else if (ipe81bl.c(name, "Transfer-Encoding")) {
                // Chunked takes precedence over Content-Length in Body.
                chunked = value.ToLower().IndexOf("chunked") >= 0;
            } else if (ipe81bl.c(name, "Connection")) {
                // When both words appear, keep-alive wins.
                if (value.ToLower().IndexOf("close") >= 0) closeAfterReply = true;
                if (value.ToLower().IndexOf("keep-alive") >= 0) closeAfterReply = false;
            } else if (ipe81bl.c(name, "Location")) {
                location = value;
            } else if (ipe81bl.c(name, "WWW-Authenticate")) {
                // Several challenges are joined with ", " so AnswerChallenge can search all of
                // them.
                authenticate = authenticate.Length > 0 ? authenticate + ", " + value : value;
            } else if (ipe81bl.c(name, "Set-Cookie")) {
                SetCookie(value);
            }
            if (!quiet) {
                bc(name, value);
            }
        }

        private void EndHeaders() {
            // An interim reply drops its headers and Location, and the status line is read again.
            if (statusCode >= 100 && statusCode < 200) {
                // An interim reply (100 Continue); the real one follows.
                phase = 0;
                replyHeaders = ipe81cg.d;
                location = ipe81cg.d;
                return;
            }
            phase = 2;
            e(ipe81cg.la);
            if (!quiet) {
                e5(1);
            }
            // No body is read for HEAD, 204, 304, or Content-Length 0 without chunks.
            if (bodyless || statusCode == 204 || statusCode == 304 || contentLength == 0L && !chunked) {
                EndBody();
            } else if (!chunked && contentLength < 0L) {
                // No length and no chunks: the body runs to the close of the connection.
                closeAfterReply = true;
            }
        }

        private void Body(byte[] data, int offset, int count) {
            if (!chunked) {
                if (contentLength >= 0L) {
                    // Bytes beyond the length are dropped. With length 10, 8 received and a 5-byte
                    // piece, only 2 are taken.
                    count = (int)Math.Min(count, contentLength - received);
                }
                Received(data, offset, count);
                if (contentLength >= 0L && received >= contentLength) {
                    EndBody();
                }
                return;
            }
            // Chunked: state 0 size line, 1 data, 2 the CRLF after the data, 3 trailer lines.
            int index = offset;
            int end = offset + count;
            // The loop stops once the body ends; the rest of the buffer is ignored.
            while (index < end && phase == 2) {
                if (chunkState == 1) {
                    int take = (int)Math.Min(chunkLeft, end - index);
                    Received(data, index, take);
                    index += take;
                    chunkLeft -= take;
                    if (chunkLeft == 0L) {
                        chunkState = 2;
                    }
                    continue;
                }
                byte value = data[index++];
                if (value != 10) {
                    // CR is dropped, so a line ending in a bare LF works too.
                    if (value != 13) chunkLine.a(value);
                    continue;
                }
                string text = ipe81bl.b(chunkLine.e()).Trim();
                chunkLine.c();
                if (chunkState == 0) {
                    int extension = text.IndexOf(';');
                    // A chunk extension is ignored: "1a;n=x" gives 26 bytes.
                    if (extension >= 0) text = text.Substring(0, extension).Trim();
                    try {
                        chunkLeft = Convert.ToInt64(text, 16);
                    } catch (Exception) {
                        throw new ipe81dd(151, "HTTP protocol error. Invalid chunk size: " + text);
                    }
                    // A size of 0 marks the last chunk, and trailer lines follow it.
                    chunkState = chunkLeft == 0L ? 3 : 1;
                } else if (chunkState == 2) {
                    // The line after the data is expected to be empty; its content is not checked.
                    chunkState = 0;
                } else if (text.Length == 0) {
                    // Trailer lines are skipped, and the first blank line ends the body.
                    EndBody();
                }
            }
        }

        private void Received(byte[] data, int offset, int count) {
            if (count <= 0) {
                return;
            }
            byte[] piece = ipe81bl.h(data, offset, count);
            replyBody.d(piece);
            received += count;
            // Percent stays 0 while the length is unknown (-1).
            bd(1, received, Percent(received, contentLength), piece);
        }

        private void EndBody() {
            phase = 3;
            if (!quiet) {
                e7(1);
            }
        }

        /* Authentication */

        // The credentials: User and Password, else those written in the URL.
        private string User() {
            // User and password go together. The URL's password is used only when the URL's user
            // is.
            return user.Length > 0 ? user : urlUser;
        }

        private string Password() {
            return user.Length > 0 ? password : urlPassword;
        }

        // Answers a 401 challenge with digest, NTLM or negotiate (NTLM) when that is the scheme and
        // a user is set.
        private bool AnswerChallenge(string method) {
            if ((authScheme == 4 || authScheme == 5) && User().Length > 0) {
                string name = authScheme == 4 ? "NTLM " : "Negotiate ";
                int at = authenticate.IndexOf(name, StringComparison.OrdinalIgnoreCase);
                if (at < 0) {
                    return false;
                }
                // The token runs up to the next comma or space.
                string token = authenticate.Substring(at + name.Length).Split(',', ' ')[0];
                answer = Ntlm(Convert.FromBase64String(token));
                return true;
            }
            // After a 401 only digest is retried. Basic was already sent with the request.
            if (authScheme != 1 || User().Length == 0) {
                return false;
            }
            int start = authenticate.ToLower().IndexOf("digest");
            if (start < 0) {
                return false;
            }
            nsoftware.core.j2cs.ipe81g challenge = HeaderParameter.a(authenticate.Substring(start + 6), ',');
            string realm = HeaderParameter.a(challenge, "realm");
            string nonce = HeaderParameter.a(challenge, "nonce");
            string opaque = HeaderParameter.a(challenge, "opaque");
            string qop = HeaderParameter.a(challenge, "qop");
            string algorithm = HeaderParameter.a(challenge, "algorithm");
            // Only MD5 is accepted, or no algorithm at all.
            if (algorithm.Length > 0 && !ipe81bl.c(algorithm, "MD5")) {
                throw new ipe81dd(157, "Unsupported digest algorithm: " + algorithm);
            }
            // ha1 hashes user:realm:password; ha2 hashes method:path, query included.
            string ha1 = Md5(User() + ":" + realm + ":" + Password());
            string ha2 = Md5(method + ":" + path);
            string response;
            // 16 hex characters taken from a fresh GUID.
            string cnonce = Guid.NewGuid().ToString("N").Substring(0, 16);
            // "auth" must be a whole item, so "auth,auth-int" matches and "auth-int" alone falls
            // back to the form without qop.
            bool auth = ("," + qop.Replace(" ", ipe81cg.d) + ",").IndexOf(",auth,") >= 0;
            if (auth) {
                // The nonce count is fixed at 00000001 because each challenge is answered only
                // once.
                response = Md5(ha1 + ":" + nonce + ":00000001:" + cnonce + ":auth:" + ha2);
            } else {
                response = Md5(ha1 + ":" + nonce + ":" + ha2);
            }
            answer = "Digest username=\"" + User() + "\", realm=\"" + realm + "\", nonce=\"" + nonce + "\", uri=\"" + path + "\", response=\"" + response + "\"";
            if (auth) {
                answer += ", qop=auth, nc=00000001, cnonce=\"" + cnonce + "\"";
            }
            if (opaque.Length > 0) {
                answer += ", opaque=\"" + opaque + "\"";
            }
            if (algorithm.Length > 0) {
                answer += ", algorithm=" + algorithm;
            }
            return true;
        }

        // The Authorization value of an NTLM step: the negotiate message, or the answer to the challenge.
        private string Ntlm(byte[] challenge) {
            byte[] message = new nsoftware.Sys.Internal.Private.ipe81e(false).a(ipe81cg.d, Environment.MachineName, ipe81cg.d, User(), Password(), challenge);
            return (authScheme == 4 ? "NTLM " : "Negotiate ") + ipe81bl.a(ipe81bl.f(message));
        }

        private static string Md5(string text) {
            return ipe81bl.a(8, ipe81bl.a(6, text));
        }

        /* Cookies */

        private string CookieHeader() {
            string header = ipe81cg.d;
            for (int index = 0; index < cookies.a(); index++) {
                HTTPCookieInternal cookie = (HTTPCookieInternal)cookies.b(index);
                if (cookie.secure && !scheme.Equals("https")) continue;
                if (cookie.domain.Length > 0 && !DomainMatches(cookie.domain)) continue;
                // A plain prefix test, so the path "/a" also matches "/abc".
                if (cookie.path.Length > 0 && !path.StartsWith(cookie.path)) continue;
                header += (header.Length > 0 ? "; " : ipe81cg.d) + cookie.name + "=" + cookie.value;
            }
            return header;
        }

        private bool DomainMatches(string domain) {
            string name = domain.TrimStart('.').ToLower();
            string target = host.ToLower();
            // ".a.b" and "a.b" both match "a.b" and "w.a.b", but not "xa.b".
            return target.Equals(name) || target.EndsWith("." + name);
        }

        private void SetCookie(string text) {
            string[] parts = text.Split(';');
            int equals = parts[0].IndexOf('=');
            // A cookie with no '=' or an empty name is ignored, and no event is raised.
            if (equals <= 0) {
                return;
            }
            HTTPCookieInternal cookie = new HTTPCookieInternal(parts[0].Substring(0, equals).Trim(), parts[0].Substring(equals + 1).Trim());
            for (int index = 1; index < parts.Length; index++) {
                string attribute = parts[index].Trim();
                int split = attribute.IndexOf('=');
                string key = split < 0 ? attribute : attribute.Substring(0, split).Trim();
                string value = split < 0 ? ipe81cg.d : attribute.Substring(split + 1).Trim();
                // Other attributes, such as Max-Age, are ignored. expires is kept as text and not
                // checked here.
                if (ipe81bl.c(key, "expires")) cookie.expires = value;
                else if (ipe81bl.c(key, "domain")) cookie.domain = value;
                else if (ipe81bl.c(key, "path")) cookie.path = value;
                else if (ipe81bl.c(key, "secure")) cookie.secure = true;
            }
            // Raised before the cookie is stored, including when it replaces one already known.
            ad(cookie.name, cookie.value, cookie.expires, cookie.domain, cookie.path, cookie.secure);
            for (int index = 0; index < cookies.a(); index++) {
                HTTPCookieInternal known = (HTTPCookieInternal)cookies.b(index);
                // A cookie with the same name, domain and path is replaced in place, so the order
                // of the Cookie header stays the same.
                if (known.name.Equals(cookie.name) && known.domain.Equals(cookie.domain) && known.path.Equals(cookie.path)) {
                    cookies.b(cookie, index);
                    return;
                }
            }
            cookies.a(cookie);
        }

        /* URLs */

        private static string SchemeOf(string target) {
            int colon = target.IndexOf("://");
            return colon < 0 ? ipe81cg.d : target.Substring(0, colon);
        }

        private static string HostOf(string target) {
            try {
                // A relative or invalid URL gives "", which counts as a change of host.
                return new Uri(target).Host;
            } catch (UriFormatException) {
                return ipe81cg.d;
            }
        }

        private static string Resolve(string current, string target) {
            try {
                return new Uri(new Uri(current), target).AbsoluteUri;
            } catch (UriFormatException) {
                return target;
            }
        }
    }
}
