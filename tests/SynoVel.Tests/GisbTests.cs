using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using nsoftware.SynoVel;
using Xunit;
using static SynoVel.Tests.TestErrors;

namespace SynoVel.Tests
{
    public class GisbTests
    {
        const string Edi = "ISA*00*          *00*          *ZZ*SENDER         *ZZ*RECEIVER       *240101*1200*U*00401*000000001*0*T*>~IEA*0*000000001~";
        const string Receipt = "<html>\r\nrequest-status=ok*\r\ntrans-id=T123*\r\n</html>\r\n";
        static readonly string Provider = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PgpProvider.dll");

        static Gisbsender Sender(string url)
        {
            var s = Licensed.Pass(new Gisbsender());
            s.URL = url;
            s.DataFrom = "sender-id";
            s.DataTo = "receiver-id";
            s.EDIData = Edi;
            s.Timeout = 20;
            return s;
        }

        static void Keys(Action<string, string> setParam, string self, string partner)
        {
            setParam("PublicKeyFile", TestFiles.Data("pgp/" + partner + ".pub.asc"));
            setParam("SecretKeyFile", TestFiles.Data("pgp/" + self + ".sec.asc"));
            setParam("Passphrase", self + "-pass");
        }

        static Gisbreceiver Receiver(string secretKey = null)
        {
            var r = Licensed.Pass(new Gisbreceiver());
            if (secretKey != null)
            {
                r.PGPProvider = Provider;
                Keys(r.SetPGPParam, secretKey, "sender");
            }
            return r;
        }


        [Fact]
        public void PostReachesReceiverInAspNetHost()
        {
            var seen = new List<string>();
            string transId = null;
            using (var host = new AspNetHost(ctx =>
            {
                var r = Receiver();
                if (seen.Count == 0)
                {
                    r.ReadRequest();
                    r.ParseRequest();
                    var fields = new List<string>();
                    foreach (DataElement e in r.DataElements) fields.Add(e.Name + "=" + e.Value);
                    seen.Add(r.DataFrom + "|" + r.DataTo + "|" + r.GISBVersion + "|" + r.EDIType + "|" + string.Join(",", fields) + "|" + r.EDIData);
                    r.CreateResponse();
                }
                else
                {
                    ctx.Response.AppendHeader("Set-Cookie", "session=abc123; path=/");
                    r.ProcessRequest();
                    seen.Add(r.DataFrom + "|" + r.DataTo + "|" + r.EDIData);
                }
                transId = r.TransactionId;
                r.SendResponse();
            }))
            {
                var s = Sender(host.Url);
                s.DataElements.Add(new DataElement("comment", "first post"));
                s.Post();
                Assert.Equal("sender-id|receiver-id|1.4|X12|from=sender-id,to=receiver-id,input-format=X12,comment=first post|" + Edi, seen[0]);
                Assert.Equal("ok", s.RequestStatus);
                Assert.Equal(transId, s.TransactionId);
                Assert.Contains("request-status=ok*", s.ResponseContent);

                string cookie = null;
                s.OnSetCookie += (o, e) => cookie = e.Name + "=" + e.Value;
                s.Post();
                Assert.Equal("sender-id|receiver-id|" + Edi, seen[1]);
                Assert.Equal("session=abc123", cookie);
                Assert.Equal(transId, s.TransactionId);
            }
        }

        [Fact]
        public void SignedAndEncryptedPostGetsSignedReceipt()
        {
            string seen = null;
            using (var host = new AspNetHost(ctx =>
            {
                var r = Receiver("receiver");
                r.ReadRequest();
                r.ParseRequest();
                r.CreateResponse();
                seen = r.GISBVersion + "|" + r.SignatureType + "|" + r.EncryptionType + "|" + r.EDIData;
                r.SendResponse();
            }))
            {
                var s = Sender(host.Url);
                s.GISBVersion = "1.6";
                s.ReceiptTo = "mailto:edi@sender.test";
                s.PGPProvider = Provider;
                Keys(s.SetPGPParam, "sender", "receiver");
                s.SignData = true;
                s.EncryptData = true;
                s.Post();
                Assert.Equal("1.6|application/pgp-signature|application/pgp-encrypted|" + Edi, seen);
                Assert.Equal("ok", s.RequestStatus);
                Assert.Equal("application/pgp-signature", s.ReceiptSigningProtocol);
                Assert.Contains("multipart/signed", s.ReplyHeaders);
            }
        }

        [Fact]
        public void WrongKeyAndTamperedMessageAreReported()
        {
            string status = null;
            using (var host = new AspNetHost(ctx =>
            {
                var r = Receiver("stranger");
                try { r.ProcessRequest(); } catch (SynoVelGisbreceiverException) { }
                status = r.RequestStatus;
                r.SendResponse();
            }))
            {
                var s = Sender(host.Url);
                s.GISBVersion = "1.6";
                s.ReceiptTo = "mailto:edi@sender.test";
                s.PGPProvider = Provider;
                Keys(s.SetPGPParam, "sender", "receiver");
                s.EncryptData = true;
                // The receiver cannot decrypt, and its receipt is signed with a key the sender does not know.
                Assert.Equal(732, Code(s.Post));
                Assert.StartsWith("Error", status);
            }

            using (var host = new AspNetHost(ctx =>
            {
                var r = Receiver("receiver");
                r.ReadRequest();
                r.Request = r.Request.Replace("SENDER ", "FORGED ");
                try { r.ParseRequest(); } catch (SynoVelGisbreceiverException e) { status = e.Code + ":" + r.RequestStatus; }
                r.CreateResponse();
                r.SendResponse();
            }))
            {
                var s = Sender(host.Url);
                s.PGPProvider = Provider;
                Keys(s.SetPGPParam, "sender", "receiver");
                s.SignData = true;
                Assert.Equal(662, Code(s.Post));
                Assert.StartsWith("732:Error", status);
                Assert.Contains("signature", s.RequestStatus);
            }
        }

        [Fact]
        public void ReceiverWorksFromRequestBytesWithoutHttpContext()
        {
            string headers = null;
            byte[] body = null;
            using (var host = new AspNetHost(ctx =>
            {
                var sb = new StringBuilder();
                foreach (string name in ctx.Request.Headers.AllKeys) sb.Append(name + ": " + ctx.Request.Headers[name] + "\r\n");
                headers = sb.ToString();
                body = new BinaryReader(ctx.Request.InputStream).ReadBytes((int)ctx.Request.InputStream.Length);
                ctx.Response.Write(Receipt);
            }))
            {
                Sender(host.Url).Post();
            }

            var r = Receiver();
            r.RequestHeaders = headers;
            r.RequestB = body;
            r.ProcessRequest();
            Assert.Equal("sender-id|receiver-id|" + Edi, r.DataFrom + "|" + r.DataTo + "|" + r.EDIData);
            Assert.Equal("", r.ResponseHeaders);
            Assert.Contains("request-status=ok*", r.Response);
            Assert.Contains("trans-id=" + r.TransactionId + "*", r.Response);
            Assert.Equal(721, Assert.Throws<SynoVelGisbreceiverException>(() => r.SendResponse()).Code);

            // The whole message, headers first, in Request alone.
            var whole = Receiver();
            whole.RequestB = As2Message.Bytes(headers + "\r\n").Concat(body);
            whole.ProcessRequest();
            Assert.Equal(Edi, whole.EDIData);
        }

        [Fact]
        public void ErrorStatusAndRefusedConnectionAreErrors()
        {
            using (var host = new AspNetHost(ctx => { ctx.Response.StatusCode = 500; ctx.Response.Write("failed"); }))
            {
                var s = Sender(host.Url);
                var e = Assert.Throws<SynoVelGisbsenderException>(() => s.Post());
                Assert.Equal(151, e.Code);
                Assert.Contains("500", e.Message);
            }
            var refused = Assert.Throws<SynoVelGisbsenderException>(() => Sender("http://127.0.0.1:" + TestPorts.Free() + "/").Post());
            Assert.Contains("refused", refused.Message);

            // Reset forgets the EDI file too, so a post without new data sends nothing old.
            using (var dir = new TempDir())
            {
                File.WriteAllText(dir.File("old.x12"), Edi);
                var s = Sender("http://127.0.0.1:" + TestPorts.Free() + "/");
                s.EDIFile = dir.File("old.x12");
                s.Reset();
                s.URL = "http://127.0.0.1:" + TestPorts.Free() + "/";
                s.DataFrom = "sender-id";
                s.DataTo = "receiver-id";
                Assert.Equal(651, Code(s.Post));
            }
        }

        [Fact]
        public void AsynchronousReceiptRequestGetsAnErrorReceipt()
        {
            string status = null;
            using (var host = new AspNetHost(ctx =>
            {
                var r = Receiver("receiver");
                r.ReadRequest();
                try { r.ParseRequest(); } catch (SynoVelGisbreceiverException e) { status = e.Code + ":" + r.RequestStatus; }
                r.CreateResponse();
                r.SendResponse();
            }))
            {
                var s = Sender(host.Url);
                s.GISBVersion = "1.6";
                s.ReceiptTo = "mailto:edi@sender.test";
                s.PGPProvider = Provider;
                Keys(s.SetPGPParam, "sender", "receiver");
                s.DataElements.Add(new DataElement("receipt-delivery-option", "https://sender.test/receipts"));
                Assert.Equal(662, Code(s.Post));
                Assert.StartsWith("771:Error", status);
                Assert.StartsWith("Error", s.RequestStatus);
            }
        }

        [Fact]
        public void ChunkedAndUnsizedRepliesAreRead()
        {
            // Pieces cut inside the CRLF and the status fields; sizes in hex, one with an extension.
            string chunked = "";
            foreach (string piece in new[] { "<html>\r", "\nrequest-status=ok*\r\ntrans-id", "=T123*\r\n</html>\r\n" + new string('x', 26) })
                chunked += piece.Length.ToString("x") + (piece.Length > 30 ? ";ext=1" : "") + "\r\n" + piece + "\r\n";
            using (var server = new RawHttp(req => req.Path == "/chunked"
                ? "HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n" + chunked + "0\r\nX-Trailer: 1\r\n\r\n"
                : "HTTP/1.1 200 OK\r\nConnection: close\r\n\r\n" + Receipt))
            {
                var s = Sender(server.Url + "chunked");
                long received = 0;
                s.OnTransfer += (o, e) => { if (e.Direction == 1) received = e.BytesTransferred; };
                s.Post();
                Assert.Equal("T123", s.TransactionId);
                Assert.Equal(Receipt.Length + 26, received);
                Assert.EndsWith(Receipt + new string('x', 26), s.ResponseContent);

                s.URL = server.Url + "unsized";
                s.Post();
                Assert.EndsWith(Receipt, s.ResponseContent);
            }
        }

        [Fact]
        public void RequestAndReplyHeaders()
        {
            using (var server = new RawHttp(req => "HTTP/1.1 200 OK\r\nContent-Length: " + Receipt.Length + "\r\nX-Folded: one\r\n two\r\n\r\n" + Receipt))
            {
                var s = Sender(server.Url + "in?x=1");
                s.UserAgent = "GisbTest/1";
                var heard = new List<string>();
                s.OnHeader += (o, e) => heard.Add(e.Field + "=" + e.Value);
                s.Post();
                var req = server.Requests[0];
                Assert.Equal("POST /in?x=1 HTTP/1.1", req.Line);
                Assert.Equal("127.0.0.1:" + server.Port, req.Header("Host"));
                Assert.Equal("GisbTest/1", req.Header("User-Agent"));
                Assert.Equal(req.Body.Length.ToString(), req.Header("Content-Length"));
                Assert.StartsWith("multipart/form-data; boundary=", req.Header("Content-Type"));
                Assert.Contains(Edi, req.Body);
                Assert.Contains("X-Folded=one two", heard);
                Assert.Contains("X-Folded: one\r\n two\r\n", s.ReplyHeaders);
            }
        }

        [Fact]
        public void RedirectsFollowTheSettingAndCarryCookies()
        {
            using (var server = new RawHttp(req =>
                req.Path == "/a" ? "HTTP/1.1 307 Temporary\r\nLocation: /b\r\nSet-Cookie: session=s1; Path=/\r\nContent-Length: 0\r\n\r\n"
                : req.Path == "/b" ? "HTTP/1.1 303 See Other\r\nLocation: " + "/c\r\nContent-Length: 0\r\n\r\n"
                : "HTTP/1.1 200 OK\r\nContent-Length: " + Receipt.Length + "\r\n\r\n" + Receipt))
            {
                var s = Sender(server.Url + "a");
                Assert.Equal(151, Code(s.Post));

                s.Config("FollowRedirects=1");
                s.Post();
                Assert.Equal("ok", s.RequestStatus);
                var b = server.Requests[2];
                var c = server.Requests[3];
                Assert.Equal("POST /b", b.Line.Substring(0, 7));
                Assert.Contains(Edi, b.Body);
                Assert.Equal("session=s1", b.Header("Cookie"));
                Assert.Equal("GET /c", c.Line.Substring(0, 6));
                Assert.Equal("", c.Body);
                Assert.Equal("session=s1", c.Header("Cookie"));
                Assert.Equal("s1", s.Cookies[0].Value);
            }
        }

        [Fact]
        public void ProxyGetsAbsoluteUrlOrTunnel()
        {
            using (var proxy = new RawHttp(req => "HTTP/1.1 200 OK\r\nContent-Length: " + Receipt.Length + "\r\n\r\n" + Receipt))
            {
                var s = Sender("http://receiver.test/gisb");
                s.Proxy.Server = "127.0.0.1";
                s.Proxy.Port = proxy.Port;
                s.Proxy.User = "pu";
                s.Proxy.Password = "pp";
                s.Post();
                var req = proxy.Requests[0];
                Assert.Equal("POST http://receiver.test/gisb HTTP/1.1", req.Line);
                Assert.Equal("receiver.test", req.Header("Host"));
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("pu:pp")), req.Header("Proxy-Authorization"));

                s.Proxy = new Proxy("127.0.0.1", proxy.Port) { SSL = ProxySSLTypes.psTunnel };
                s.Post();
                Assert.Equal("CONNECT receiver.test:80 HTTP/1.1", proxy.Requests[1].Line);
                Assert.Equal("POST /gisb HTTP/1.1", proxy.Requests[2].Line);
                Assert.Null(proxy.Requests[2].Header("Proxy-Authorization"));
            }
        }

        [Fact]
        public void HttpsPostGoesThroughTheTlsLayer()
        {
            using (var host = new AspNetHost(ctx => { var r = Receiver(); r.ProcessRequest(); r.SendResponse(); }))
            using (var front = new TlsFront(new Uri(host.Url).Port))
            {
                var s = Sender("https://127.0.0.1:" + front.Port + "/");
                s.Config("SSLEnabledProtocols=3072");
                s.SSLAcceptServerCert = new Certificate(TestFiles.Cert("bob.cer"));
                s.Post();
                Assert.Equal("ok", s.RequestStatus);
                Assert.Contains("CN=bob", s.SSLServerCert.Subject);

                s.SSLAcceptServerCert = new Certificate(TestFiles.Cert("alice.cer"));
                Assert.Contains("not accepted", Assert.Throws<SynoVelGisbsenderException>(() => s.Post()).Message);
            }
        }

        // TLS in front of a plain port: Debian's python3 ssl module with the bob test certificate.
        sealed class TlsFront : IDisposable
        {
            const string Script = @"
import socket, ssl, sys, threading
ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
ctx.load_cert_chain(sys.argv[1], sys.argv[2])
srv = socket.create_server(('127.0.0.1', int(sys.argv[4])))
def pump(a, b):
    try:
        while True:
            d = a.recv(65536)
            if not d: break
            b.sendall(d)
    except OSError: pass
    for x in (a, b):
        try: x.close()
        except OSError: pass
while True:
    c, _ = srv.accept()
    try: t = ctx.wrap_socket(c, server_side=True)
    except (ssl.SSLError, OSError):
        c.close()
        continue
    u = socket.create_connection(('127.0.0.1', int(sys.argv[3])))
    threading.Thread(target=pump, args=(t, u), daemon=True).start()
    threading.Thread(target=pump, args=(u, t), daemon=True).start()
";
            readonly System.Diagnostics.Process process;
            public readonly int Port = TestPorts.Free();

            public TlsFront(int backendPort)
            {
                process = TestProcesses.Start("python3", "-c \"" + Script.Replace("\"", "\\\"") + "\" " + TestFiles.Cert("bob.pem") + " " +
                    TestFiles.Cert("bob.key") + " " + backendPort + " " + Port, Port);
            }

            public void Dispose() { TestProcesses.Stop(process); }
        }

        // A bare HTTP server: each connection gets one request read and one scripted reply.
        sealed class RawHttp : IDisposable
        {
            public sealed class Request
            {
                public string Line, Head, Body;
                public string Path { get { return Line.Split(' ')[1]; } }
                public string Header(string name)
                {
                    foreach (string line in Head.Split(new[] { "\r\n" }, StringSplitOptions.None))
                        if (line.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase)) return line.Substring(name.Length + 1).Trim();
                    return null;
                }
            }

            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly List<Request> Requests = new List<Request>();
            public readonly int Port;
            public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

            public RawHttp(Func<Request, string> reply)
            {
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                new Thread(() =>
                {
                    var latin1 = Encoding.GetEncoding(28591);
                    while (true)
                    {
                        TcpClient client;
                        try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
                        using (client)
                        {
                            var stream = client.GetStream();
                            var data = new MemoryStream();
                            string text = "";
                            int end, length = 0;
                            var buffer = new byte[8192];
                            while ((end = text.IndexOf("\r\n\r\n")) < 0 || data.Length < end + 4 + length || text.StartsWith("CONNECT "))
                            {
                                if (end >= 0 && text.StartsWith("CONNECT "))
                                {
                                    // A proxy tunnel: the request after it comes on this connection.
                                    lock (Requests) Requests.Add(new Request { Line = text.Substring(0, text.IndexOf("\r\n")), Head = text.Substring(0, end), Body = "" });
                                    byte[] established = latin1.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                                    stream.Write(established, 0, established.Length);
                                    data.SetLength(0);
                                    text = "";
                                    end = -1;
                                }
                                int n = stream.Read(buffer, 0, buffer.Length);
                                if (n <= 0) break;
                                data.Write(buffer, 0, n);
                                text = latin1.GetString(data.ToArray());
                                if ((end = text.IndexOf("\r\n\r\n")) >= 0)
                                {
                                    var head = new Request { Head = text.Substring(0, end) };
                                    int.TryParse(head.Header("Content-Length") ?? "0", out length);
                                }
                            }
                            var req = new Request { Line = text.Substring(0, text.IndexOf("\r\n")), Head = text.Substring(0, end), Body = text.Substring(end + 4) };
                            lock (Requests) Requests.Add(req);
                            byte[] answer = latin1.GetBytes(reply(req));
                            // Written in two pieces so the client has to join them.
                            stream.Write(answer, 0, answer.Length / 2);
                            stream.Flush();
                            Thread.Sleep(20);
                            stream.Write(answer, answer.Length / 2, answer.Length - answer.Length / 2);
                            client.Client.Shutdown(SocketShutdown.Send);
                            while (stream.Read(buffer, 0, buffer.Length) > 0) { }
                        }
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { listener.Stop(); }
        }
    }
}
