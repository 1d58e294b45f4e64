using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using nsoftware.SynoVel;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Xunit;
using static SynoVel.Tests.TestErrors;
using Xunit.Abstractions;

namespace SynoVel.Tests
{
    // AS3 through one proftpd: alice's As3sender leaves the message, bob's As3receiver reads it and
    // leaves the MDN, which alice reads and verifies.
    public class As3Tests
    {
        readonly ITestOutputHelper output;
        readonly List<string> trail = new List<string>();
        public As3Tests(ITestOutputHelper output) { this.output = output; }

        /// <summary>
        /// The message is checked byte for byte after the round trip, so its CRLF line ends must
        /// survive. It is pure ASCII, so Edi.Length is also its byte count.
        /// </summary>
        const string Edi = "ISA*00*          *00*          *ZZ*ALICE          *ZZ*BOB            *260101*1200*U*00401*000000001*0*T*>~\r\nIEA*0*000000001~\r\n";

        As3sender Sender(FtpServer server, bool tls = false)
        {
            var s = Licensed.Pass(new As3sender());
            if (tls)
            {
                s.SSLStartMode = As3senderSSLStartModes.sslExplicit;
                // Only the certificate proftpd made for this run is accepted: self-signed,
                // CN=127.0.0.1.
                s.SSLAcceptServerCert = new Certificate(server.CertificateFile);
                s.Config("SSLEnabledProtocols=10240");
            }
            s.RemoteHost = "127.0.0.1"; s.RemotePort = server.Port; s.User = FtpServer.User; s.Password = FtpServer.Password;
            // Sender and receiver write to the same trail, so OverExplicitTls can count PROT P
            // from both sessions.
            s.OnPITrail += (o, e) => { trail.Add(e.Message); output.WriteLine("S " + e.Message); };
            s.AS3From = "alice"; s.AS3To = "bob";
            s.SigningCert = TestFiles.Pfx("alice.pfx");
            s.RecipientCert = new Certificate(TestFiles.Cert("bob.cer"));
            // The MDN is signed by the receiver with bob.pfx, so bob's certificate is what
            // VerifyReceipt checks it against.
            s.ReceiptSignerCert = new Certificate(TestFiles.Cert("bob.cer"));
            s.CompressionFormat = As3senderCompressionFormats.cfZLIB;
            s.MDNTo = "alice@example.org";
            s.EDIData = new EDIData { ContentType = "application/edi-x12", DataB = Encoding.ASCII.GetBytes(Edi), Name = "order.x12" };
            // Each helper returns a component that is already logged on; the tests call Send,
            // ReadRequest and the listings without a Logon of their own.
            s.Logon();
            return s;
        }

        As3receiver Receiver(FtpServer server, bool tls = false)
        {
            var r = Licensed.Pass(new As3receiver());
            if (tls)
            {
                r.SSLStartMode = As3receiverSSLStartModes.sslExplicit;
                r.SSLAcceptServerCert = new Certificate(server.CertificateFile);
                r.Config("SSLEnabledProtocols=10240");
            }
            r.RemoteHost = "127.0.0.1"; r.RemotePort = server.Port; r.User = FtpServer.User; r.Password = FtpServer.Password;
            r.OnPITrail += (o, e) => { trail.Add(e.Message); output.WriteLine("R " + e.Message); };
            r.Certificate = TestFiles.Pfx("bob.pfx");
            r.SignerCert = new Certificate(TestFiles.Cert("alice.cer"));
            r.Logon();
            return r;
        }

        static string Text(byte[] data) { return Encoding.ASCII.GetString(data); }


        [Fact]
        public void SendLeavesSignedEncryptedCompressedMessage()
        {
            using (var server = new FtpServer())
            {
                var s = Sender(server);
                s.Send("msg.as3");
                byte[] file = server.Read("msg.as3");
                string text = Text(file);
                // Headers end at the first blank line and the body starts 4 bytes later. A file
                // with no blank line gives -1 here, and Substring throws.
                int end = text.IndexOf("\r\n\r\n");
                string headers = text.Substring(0, end);
                Assert.Contains("AS3-From: alice\r\n", headers);
                Assert.Contains("AS3-To: bob\r\n", headers);
                Assert.Contains("Message-Id: <" + s.MessageId + ">", headers);
                Assert.Contains("Disposition-Notification-To: alice@example.org", headers);
                Assert.Contains("smime-type=enveloped-data", headers);
                // The cast holds only if the PEM decodes to a single private key, not a key pair.
                var key = (AsymmetricKeyParameter)new PemReader(new StringReader(File.ReadAllText(TestFiles.Cert("bob.key")))).ReadObject();
                // The body is handed to CmsEnvelopedData as it stands, so it must be raw DER, not
                // base64.
                var enveloped = new CmsEnvelopedData(file.Skip(end + 4).ToArray());
                // Bob is the only recipient, so the first RecipientInfo is his.
                string inner = Text(enveloped.GetRecipientInfos().GetRecipients().First().GetContent(key));
                Assert.Contains("multipart/signed", inner);
                // Layering from the outside in: enveloped, then multipart/signed, with the
                // compressed part inside the signature.
                Assert.Contains("smime-type=compressed-data", inner);
                // The MIC ends in CRLF; SenderReadsAndVerifiesTheMdn trims it before comparing
                // with the MDN's MICValue.
                Assert.EndsWith(", sha1\r\n", s.OriginalContentMIC);
            }
        }

        [Fact]
        public void ReceiverReadsParsesAndUploadsTheMdn()
        {
            using (var server = new FtpServer())
            {
                var s = Sender(server);
                s.Send("msg.as3");
                var r = Receiver(server);
                var listed = new List<string>();
                r.OnDirList += (o, e) => listed.Add(e.FileName);
                // Every test gets a fresh server root, so only this test's upload is listed.
                r.ListDirectory("");
                Assert.Equal(new[] { "msg.as3" }, listed);
                r.ReadRequest("msg.as3");
                r.ParseRequest();
                Assert.Equal(Edi, r.EDIData.Data);
                Assert.Equal("alice", r.AS3From);
                Assert.Equal("bob", r.AS3To);
                // The receiver's MessageId carries the angle brackets and the sender's does not.
                Assert.Equal("<" + s.MessageId + ">", r.MessageId);
                Assert.Equal(As3receiverCompressionFormats.cfZlib, r.CompressionFormat);
                r.CreateMDNReceipt("", "", "");
                r.SendResponse("msg.mdn");
                string mdn = Text(server.Read("msg.mdn"));
                Assert.Contains("multipart/signed", mdn);
                Assert.Contains("Disposition: automatic-action/MDN-sent-automatically; processed\r\n", mdn);

                // The request is read again, and ProcessRequest on its own builds an MDN that
                // already carries the Received-Content-MIC.
                r.ReadRequest("msg.as3");
                r.ProcessRequest();
                Assert.Contains("Received-Content-MIC: " + s.OriginalContentMIC, r.MDNReceipt.MDN);
                r.SendResponse("again.mdn");
                Assert.True(File.Exists(server.Path("again.mdn")));
            }
        }

        [Fact]
        public void SenderReadsAndVerifiesTheMdn()
        {
            using (var server = new FtpServer())
            {
                var s = Sender(server);
                s.Send("msg.as3");
                var r = Receiver(server);
                r.ReadRequest("msg.as3");
                r.ProcessRequest();
                r.SendResponse("msg.mdn");
                s.ReadReceipt("msg.mdn");
                s.VerifyReceipt();
                Assert.Equal(s.MessageId, s.MDNReceipt.OriginalMessageId);
                // OriginalContentMIC ends in CRLF, and MICValue has no trailing whitespace.
                Assert.Equal(s.OriginalContentMIC.TrimEnd(), s.MDNReceipt.MICValue);
            }
        }

        [Fact]
        public void OverExplicitTls()
        {
            using (var server = new FtpServer(true))
            {
                var s = Sender(server, tls: true);
                s.Send("msg.as3");
                var r = Receiver(server, tls: true);
                r.ReadRequest("msg.as3");
                r.ProcessRequest();
                Assert.Equal(Edi, r.EDIData.Data);
                r.SendResponse("msg.mdn");
                s.ReadReceipt("msg.mdn");
                s.VerifyReceipt();
                Assert.Equal(s.MessageId, s.MDNReceipt.OriginalMessageId);
                // One explicit-TLS logon by the sender and one by the receiver, each sending PROT
                // P once.
                Assert.Equal(2, trail.Count(l => l == "PROT P"));
            }
        }

        [Fact]
        public void BrowsingAndTidyingReachTheServer()
        {
            using (var server = new FtpServer())
            {
                var s = Sender(server);
                s.Send("msg.as3");
                long size = server.Read("msg.as3").Length;
                var r = Receiver(server);
                var entries = new List<string>();
                s.OnDirList += (o, e) => entries.Add("S " + e.FileName + " " + e.FileSize + " " + e.IsDir);
                r.OnDirList += (o, e) => entries.Add("R " + e.FileName + " " + e.FileSize + " " + e.IsDir);
                s.ListDirectoryLong("");
                r.ListDirectoryLong("");
                Assert.Equal(new[] { "S msg.as3 " + size + " False", "R msg.as3 " + size + " False" }, entries);
                // Cleared so that only the four replies below are counted. Where keeps their
                // order: S size, R time, R size, S time.
                trail.Clear();
                s.GetFileSize("msg.as3");
                r.GetFileTime("msg.as3");
                r.GetFileSize("msg.as3");
                s.GetFileTime("msg.as3");
                // Formatted like the MDTM reply, from the file's UTC write time.
                string stamp = File.GetLastWriteTimeUtc(server.Path("msg.as3")).ToString("yyyyMMddHHmmss");
                Assert.Equal(new[] { "213 " + size, "213 " + stamp, "213 " + size, "213 " + stamp }, trail.Where(l => l.StartsWith("213")));
                r.DeleteFile("msg.as3");
                Assert.False(File.Exists(server.Path("msg.as3")));
                s.Logoff();
                r.Logoff();
                Assert.False(s.Connected);
                Assert.False(r.Connected);
            }
        }

        [Fact]
        public void BadSignatureAndMissingFileAreReported()
        {
            using (var server = new FtpServer())
            {
                var s = Sender(server);
                // Signed only, neither encrypted nor compressed, so the EDI text sits in the file
                // as plain bytes.
                s.RecipientCert = null;
                s.CompressionFormat = As3senderCompressionFormats.cfNone;
                s.Send("msg.as3");
                byte[] file = server.Read("msg.as3");
                // One byte of the signed content is changed in place. The length stays the same,
                // so the headers still fit the body.
                file[Text(file).IndexOf("*ALICE")] = (byte)'+';
                server.Write("msg.as3", file);
                var r = Receiver(server);
                r.ReadRequest("msg.as3");
                // The content no longer matches alice's signature; ParseRequest reports 732 and
                // ScanResult is 4.
                Assert.Equal(732, Code(() => r.ParseRequest()));
                Assert.Equal(4, r.ScanResult);
                r.ReadRequest("msg.as3");
                Assert.Equal(732, Code(() => r.ProcessRequest()));
                // An MDN is still uploaded after the failure, and the sender's VerifyReceipt
                // rejects it with 613.
                r.SendResponse("msg.mdn");
                s.ReadReceipt("msg.mdn");
                Assert.Equal(613, Code(() => s.VerifyReceipt()));

                // A missing remote file surfaces as 141 on both sides, while the trail keeps the
                // server's 550.
                Assert.Equal(141, Code(() => r.ReadRequest("none.as3")));
                Assert.Equal(141, Code(() => s.ReadReceipt("none.mdn")));
                Assert.Contains("550 none.mdn: No such file or directory", trail);
            }
        }

        [Fact]
        public void PlainMessageCarriesItsContentType()
        {
            using (var server = new FtpServer())
            {
                var s = Sender(server);
                s.SigningCert = null; s.RecipientCert = null;
                s.CompressionFormat = As3senderCompressionFormats.cfNone;
                s.Send("plain.as3");
                // A plain message is just Content-Length and Content-Type headers ahead of the
                // data.
                Assert.StartsWith("Content-Length: " + Edi.Length + "\r\nContent-Type: application/edi-x12\r\n", Text(server.Read("plain.as3")));
                var r = Receiver(server);
                r.ReadRequest("plain.as3");
                r.ParseRequest();
                Assert.Equal(Edi, r.EDIData.Data);
                Assert.Equal("application/edi-x12", r.EDIData.ContentType);
            }
        }

        [Fact]
        public void RefusesWhatItLacks()
        {
            using (var server = new FtpServer())
            {
                var s = Sender(server);
                // 903 comes from an empty remote name and 651 from an empty AS3To.
                Assert.Equal(903, Code(() => s.Send("")));
                s.AS3To = "";
                Assert.Equal(651, Code(() => s.Send("msg.as3")));
                // With MDNTo empty the message still goes out; only the receiver's SendResponse
                // fails, with 1002.
                s.AS3To = "bob"; s.MDNTo = "";
                s.Send("msg.as3");
                var r = Receiver(server);
                r.ReadRequest("msg.as3");
                r.ProcessRequest();
                Assert.Equal(1002, Code(() => r.SendResponse("msg.mdn")));
            }
        }
    }
}
