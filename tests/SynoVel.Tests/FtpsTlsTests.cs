using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using nsoftware.SynoVel;
using Xunit;

namespace SynoVel.Tests
{
    /// <summary>
    /// Shared by every test in FtpsTlsTests through IClassFixture, so the server starts once and is
    /// disposed after the last test.
    /// </summary>
    public sealed class TlsFtpServer : IDisposable
    {
        public readonly FtpServer Server = new FtpServer(true);
        public void Dispose() { Server.Dispose(); }
    }

    // Ftps over explicit and implicit TLS against proftpd's mod_tls.
    public class FtpsTlsTests : IClassFixture<TlsFtpServer>
    {
        readonly FtpServer server;
        readonly List<string> trail = new List<string>();
        /// <summary>
        /// Locked because UploadTheServerAbortsEndsWithItsError runs Upload on another thread, so
        /// OnSSLStatus can fire off the test thread. xUnit builds a new instance per test, so both
        /// lists start empty each time.
        /// </summary>
        readonly List<string> sslStatus = new List<string>();

        public FtpsTlsTests(TlsFtpServer fixture) { server = fixture.Server; }

        Ftps Client(FtpsSSLStartModes mode, int port)
        {
            var ftp = FtpsTests.Client(port, mode, trail);
            // TLS 1.2 and 1.3, client side: proftpd refuses the older protocols of the default.
            ftp.Config("SSLEnabledProtocols=" + (0x800 | 0x2000));
            ftp.OnSSLStatus += (s, e) => { lock (sslStatus) sslStatus.Add(e.Message); };
            return ftp;
        }

        /// <summary>
        /// 150000 bytes go each way. The upload is checked against what the server stored, and the
        /// download against the same bytes.
        /// </summary>
        void ListUploadDownload(Ftps ftp, string name)
        {
            byte[] data = FtpsTests.Data(150000);
            var entries = new List<string>();
            ftp.OnDirList += (s, e) => entries.Add(e.FileName);
            ftp.SetUploadStream(new MemoryStream(data));
            ftp.RemoteFile = name;
            ftp.Upload();
            Assert.Equal(data, server.Read(name));
            var stream = new MemoryStream();
            ftp.SetDownloadStream(stream);
            ftp.Download();
            Assert.Equal(data, stream.ToArray());
            ftp.RemoteFile = "";
            ftp.ListDirectoryLong();
            Assert.Contains(name, entries);
            // This "[DI]"-prefixed message is distinct from the plain one that ExplicitTls checks
            // after Logon.
            Assert.Contains("[DI] Secure channel handshake complete.", sslStatus);
        }

        [Fact]
        public void ExplicitTls()
        {
            var ftp = Client(FtpsSSLStartModes.sslExplicit, server.Port);
            ftp.SSLAcceptServerCert = new Certificate(server.CertificateFile);
            ftp.Logon();
            // Trail entries start with "0 " for commands sent and "1 " for replies read. Entries 0
            // and 1 come before these, so AUTH TLS must be the first command after the greeting.
            Assert.Equal(new[] { "0 AUTH TLS", "1 234 AUTH TLS successful" }, trail.GetRange(2, 2));
            Assert.Contains("0 PROT P", trail);
            Assert.Contains("Secure channel handshake complete.", sslStatus);
            Assert.Equal(new Certificate(server.CertificateFile).EncodedB, ftp.SSLServerCert.EncodedB);
            ListUploadDownload(ftp, "explicit.bin");
            ftp.Logoff();
            Assert.False(ftp.Connected);
        }

        [Theory]
        [InlineData(FtpsSSLStartModes.sslImplicit)]
        [InlineData(FtpsSSLStartModes.sslAutomatic)]
        public void ImplicitTls(FtpsSSLStartModes mode)
        {
            var ftp = Client(mode, server.ImplicitPort);
            ftp.OnSSLServerAuthentication += (s, e) => e.Accept = e.CertSubject == "CN=127.0.0.1";
            ftp.Logon();
            Assert.DoesNotContain("0 AUTH TLS", trail);
            // With implicit TLS no AUTH TLS is sent, and the greeting arrives already secured.
            // sslAutomatic must reach the same result on this port.
            Assert.Equal("1 220 ProFTPD Server (ProFTPD) [127.0.0.1]", trail[1]);
            ListUploadDownload(ftp, mode + ".bin");
            ftp.Logoff();
        }

        [Theory]
        [InlineData(FtpsSSLStartModes.sslExplicit)]
        [InlineData(FtpsSSLStartModes.sslImplicit)]
        public void UploadTheServerAbortsEndsWithItsError(FtpsSSLStartModes mode)
        {
            var ftp = Client(mode, mode == FtpsSSLStartModes.sslExplicit ? server.Port : server.ImplicitPort);
            ftp.SSLAcceptServerCert = new Certificate(server.CertificateFile);
            ftp.Logon();
            // 4000000 bytes is meant to exceed what the server accepts, so it aborts with 552.
            // Upload runs on another thread bounded by the client's Timeout, so a hang fails the
            // test instead of blocking it.
            ftp.SetUploadStream(new MemoryStream(FtpsTests.Data(4000000)));
            ftp.RemoteFile = "toolarge.bin";
            var error = Assert.IsType<SynoVelFtpsException>(TestErrors.OnAnotherThread(ftp.Upload, ftp.Timeout));
            Assert.StartsWith("FTP protocol error: 552", error.Message);
            // The control connection must stay usable after the aborted transfer.
            ftp.Command = "NOOP";
            Assert.StartsWith("200", ftp.LastReply);
            ftp.Logoff();
        }

        [Fact]
        public void ServerCertificateNotAcceptedEndsLogon()
        {
            var ftp = Client(FtpsSSLStartModes.sslExplicit, server.Port);
            // With no SSLAcceptServerCert and a handler that leaves Accept alone, the single
            // authentication event reports false. Logon then fails with 274 and leaves the client
            // disconnected.
            var seen = new List<FtpsSSLServerAuthenticationEventArgs>();
            ftp.OnSSLServerAuthentication += (s, e) => seen.Add(e);
            var error = Assert.Throws<SynoVelFtpsException>(() => ftp.Logon());
            Assert.Equal(274, error.Code);
            Assert.False(ftp.Connected);
            Assert.Single(seen);
            Assert.False(seen[0].Accept);
            Assert.Equal("CN=127.0.0.1", seen[0].CertIssuer);
            Assert.NotEqual("", seen[0].Status);
            Assert.Equal(new Certificate(server.CertificateFile).EncodedB, seen[0].CertEncodedB);

            // A certificate other than the server's is no reason to accept it.
            ftp = Client(FtpsSSLStartModes.sslExplicit, server.Port);
            ftp.SSLAcceptServerCert = new Certificate(TestFiles.Data("ftps-other.pem"));
            Assert.Equal(274, Assert.Throws<SynoVelFtpsException>(() => ftp.Logon()).Code);
            // "*" accepts any server certificate, as the Logon that succeeds after the refused one
            // shows.
            ftp.SSLAcceptServerCert = new Certificate(Encoding.ASCII.GetBytes("*"));
            ftp.Logon();
            ftp.Logoff();
        }

        [Fact]
        public void PeerClosingDuringHandshake()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The peer greets, answers the AUTH line with 234, reads the client's first handshake
            // bytes and closes without replying. The handshake therefore fails partway through.
            var peer = new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    byte[] greeting = Encoding.ASCII.GetBytes("220 ready\r\n");
                    stream.Write(greeting, 0, greeting.Length);
                    reader.ReadLine();
                    byte[] reply = Encoding.ASCII.GetBytes("234 go ahead\r\n");
                    stream.Write(reply, 0, reply.Length);
                    stream.Read(new byte[4096], 0, 4096);
                }
            });
            peer.Start();
            var ftp = Client(FtpsSSLStartModes.sslExplicit, ((IPEndPoint)listener.LocalEndpoint).Port);
            ftp.SSLAcceptServerCert = new Certificate(Encoding.ASCII.GetBytes("*"));
            var error = Assert.Throws<SynoVelFtpsException>(() => ftp.Logon());
            // Joined before asserting, so the peer has finished before the listener stops.
            peer.Join();
            listener.Stop();
            Assert.Equal(32000, error.Code);
            Assert.False(ftp.Connected);
            Assert.Contains("Starting secure channel handshake.", sslStatus);
        }
    }
}
