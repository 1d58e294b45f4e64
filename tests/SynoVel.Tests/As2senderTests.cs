using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;
using nsoftware.SynoVel;
using Xunit;

namespace SynoVel.Tests
{
    public class As2senderTests
    {
        const string Payload = As2Message.Payload;


        static As2sender Sender(string url)
        {
            var sender = Licensed.Pass(new As2sender());
            sender.URL = url;
            sender.AS2From = "alice";
            sender.AS2To = "bob";
            sender.MDNTo = "alice@alice.test";
            sender.ReceiptSignerCert = new Certificate(TestFiles.Cert("bob.cer"));
            sender.EDIData = new EDIData { Data = Payload, ContentType = "application/edi-x12", Name = "order.x12" };
            return sender;
        }

        // An ASP.NET site whose handler failures come back to the test when it is disposed.
        sealed class Site : IDisposable
        {
            readonly AspNetHost host;
            Exception failure;
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public string Url { get { return host.Url; } }

            public Site(Action<HttpContext> handler)
            {
                host = new AspNetHost(context => {
                    try { handler(context); }
                    catch (Exception e) { failure = e; throw; }
                    finally { Done.Set(); }
                });
            }

            public void Dispose()
            {
                host.Dispose();
                if (failure != null) throw new Exception("site handler failed", failure);
            }
        }

        [Theory]
        [InlineData("plain")]
        [InlineData("signed")]
        [InlineData("encrypted")]
        [InlineData("compressed")]
        [InlineData("compressed signed encrypted attachments")]
        public void PostGetsSignedReceipt(string layers)
        {
            string data = null, attachment = null, signature = null, mic = null;
            using (var dir = new TempDir())
            using (var site = new Site(context => {
                var receiver = As2Message.Receiver();
                receiver.ReadRequest();
                receiver.ProcessRequest();
                data = receiver.EDIData.Data;
                if (receiver.Attachments.Count > 0) attachment = File.ReadAllText(receiver.Attachments[0].FileName);
                signature = receiver.Config("SignatureType");
                mic = receiver.MDNReceipt.MICValue;
                context.Response.AppendHeader("Set-Cookie", "session=abc123; path=/as2");
                receiver.SendResponse();
            }))
            {
                var sender = Sender(site.Url);
                string cookie = null;
                sender.OnSetCookie += (o, e) => cookie = e.Name + "=" + e.Value + " " + e.Path;
                if (layers.Contains("signed")) sender.SigningCert = TestFiles.Pfx("alice.pfx");
                if (layers.Contains("encrypted")) sender.RecipientCert = new Certificate(TestFiles.Cert("bob.cer"));
                if (layers.Contains("compressed")) sender.CompressionFormat = As2senderCompressionFormats.cfZLIB;
                if (layers.Contains("attachments"))
                {
                    File.WriteAllText(dir.File("notes.txt"), "Ship on Monday.");
                    sender.Attachments.Add(new EDIAttachment(dir.File("notes.txt")));
                }

                sender.Post();

                Assert.Equal(Payload, data);
                Assert.Equal(layers.Contains("attachments") ? "Ship on Monday." : null, attachment);
                Assert.Equal(layers.Contains("signed") ? "application/pkcs7-signature" : "", signature);
                Assert.Equal("application/pkcs7-signature", sender.MDNReceipt.SigningProtocol);
                Assert.Equal(mic + ", sha1", sender.MDNReceipt.MICValue);
                Assert.Equal(mic + ", sha1\r\n", sender.OriginalContentMIC);
                Assert.Equal("session=abc123 /as2", cookie);
                sender.VerifyReceipt();
            }
        }

        [Fact]
        public void AsyncReceiptIsReadAndVerified()
        {
            string verified = null;
            using (var dir = new TempDir())
            using (var web = new Site(context => {
                var sender = Licensed.Pass(new As2sender());
                sender.AsyncMDNInfoDir = dir.Path;
                sender.ReceiptSignerCert = new Certificate(TestFiles.Cert("bob.cer"));
                sender.ReadAsyncReceipt();
                sender.VerifyReceipt();
                verified = sender.MessageId + " " + sender.AS2From + " " + sender.AS2To;
            }))
            using (var site = new Site(context => {
                var receiver = As2Message.Receiver();
                receiver.ReadRequest();
                receiver.ProcessRequest();
                receiver.AckRequest();
                receiver.SendAsyncMDN(receiver.ReceiptDeliveryOption, receiver.MDNReceipt.ContentB, receiver.MDNReceipt.Headers);
            }))
            {
                var sender = Sender(site.Url);
                sender.SigningCert = TestFiles.Pfx("alice.pfx");
                sender.AsyncMDNInfoDir = dir.Path;
                sender.MDNDeliveryOption = web.Url;

                sender.Post();

                Assert.Contains("<OriginalContentMIC>" + sender.OriginalContentMIC, File.ReadAllText(dir.File(sender.MessageId)));
                Assert.True(web.Done.Wait(30000));
                Assert.Equal(sender.MessageId + " alice bob", verified);
            }
        }

        [Fact]
        public void PostToFileIsReadByRequestFile()
        {
            using (var dir = new TempDir())
            {
                var sender = Sender("http://127.0.0.1:1/as2");
                sender.SigningCert = TestFiles.Pfx("alice.pfx");
                sender.RecipientCert = new Certificate(TestFiles.Cert("bob.cer"));
                sender.Config("PostToFile=" + dir.File("request"));

                var receiver = As2Message.Receiver();
                receiver.Config("RequestFile=" + dir.File("request"));
                receiver.ParseRequest();
                Assert.Equal(Payload, receiver.EDIData.Data);
                Assert.Equal("<" + sender.MessageId + ">", receiver.MessageId);
                receiver.CreateMDNReceipt("", "", "");
                sender.MDNReceipt = new MDNReceipt(receiver.MDNReceipt.Headers, receiver.MDNReceipt.ContentB);
                sender.VerifyReceipt();

                // A receipt that can't be written to the log is not reported as verified.
                sender.LogDirectory = dir.File("logs");
                sender.VerifyReceipt();
                File.Delete(sender.LogFile + ".mdn");
                Directory.CreateDirectory(sender.LogFile + ".mdn");
                Assert.Throws<SynoVelAs2senderException>(() => sender.VerifyReceipt());
            }
        }

        [Fact]
        public void ProfileRequestHeaderAndReset()
        {
            string headers = null, data = null;
            using (var dir = new TempDir())
            using (var site = new Site(context => {
                var receiver = As2Message.Receiver();
                receiver.ReadRequest();
                headers = receiver.RequestHeadersString;
                receiver.ProcessRequest();
                data = receiver.EDIData.Data;
                receiver.SendResponse();
            }))
            {
                var mgr = Licensed.Pass(new Profilemgr());
                mgr.DataDir = dir.Path;
                mgr.Organization = "alice";
                mgr.Email = "alice@alice.test";
                mgr.SigningCert = TestFiles.Pfx("alice.pfx");
                mgr.SaveProfile("self");
                mgr.Reset();
                mgr.DataDir = dir.Path;
                mgr.Url = site.Url;
                mgr.EncryptionCert = new Certificate(TestFiles.Cert("bob.cer"));
                mgr.OptionSign = mgr.OptionEncrypt = mgr.OptionCompress = mgr.RequestMDN = true;
                mgr.SaveProfile("bob");

                var sender = Licensed.Pass(new As2sender());
                sender.SetTPInfo(mgr.GetTPInfo("self"));
                sender.SetTPInfo(mgr.GetTPInfo("bob"));
                Assert.Equal(site.Url, sender.URL);
                Assert.Equal("alice|bob|alice@alice.test", sender.AS2From + "|" + sender.AS2To + "|" + sender.MDNTo);
                Assert.Equal(As2senderCompressionFormats.cfZLIB, sender.CompressionFormat);
                Assert.Contains("CN=bob", sender.RecipientCert.Subject);
                Assert.Contains("CN=alice", sender.SigningCert.Subject);
                Assert.Equal(Path.Combine(dir.Path, "bob", "Logs", "Sent"), sender.LogDirectory);
                sender.EDIData = new EDIData { Data = Payload, ContentType = "application/edi-x12", Name = "order.x12" };
                sender.SetRequestHeader("X-Order-Batch", "42");

                sender.Post();

                Assert.Equal(Payload, data);
                Assert.Contains("X-Order-Batch: 42\r\n", headers);
                Assert.Contains("MDN was signed and was successfully verified", File.ReadAllText(sender.LogFile + ".log"));

                sender.Reset();
                Assert.Equal("", sender.AS2From + sender.AS2To + sender.MDNTo + sender.URL);
                Assert.Null(sender.MDNReceipt);
                Assert.Equal(651, Assert.Throws<SynoVelAs2senderException>(() => sender.Post()).Code);
            }
        }

        [Theory]
        [InlineData("error disposition", 611, "Decryption failed")]
        [InlineData("bad receipt signature", 532, "receipt signature could not be verified")]
        [InlineData("refused connection", 10061, "refused")]
        [InlineData("receipt for another message", 522, "Message ID returned by the server does not match")]
        public void FailuresAreReportedWithTheirCode(string failure, int code, string text)
        {
            using (var site = new Site(context => {
                var receiver = As2Message.Receiver();
                receiver.ReadRequest();
                try { receiver.ProcessRequest(); } catch (SynoVelAs2receiverException) { }
                if (failure == "receipt for another message")
                    receiver.CreateMDNReceipt("", "@Original-Message-ID: <other@alice.test>\r\nDisposition: automatic-action/MDN-sent-automatically; processed\r\n" +
                        "Received-Content-MIC: " + receiver.MDNReceipt.MICValue + ", sha1\r\n", "");
                receiver.SendResponse();
            }))
            {
                var sender = Sender(failure == "refused connection" ? "http://127.0.0.1:1/as2" : site.Url);
                if (failure == "error disposition") sender.RecipientCert = new Certificate(TestFiles.Cert("alice.cer"));
                if (failure == "bad receipt signature") sender.ReceiptSignerCert = new Certificate(TestFiles.Cert("alice.cer"));

                var error = Assert.Throws<SynoVelAs2senderException>(() => sender.Post());
                Assert.Equal(code, error.Code);
                Assert.Contains(text, error.Message);
            }
        }

        // A request written with PostToFile and a receipt made for it by As2receiver, with the
        // disposition fields given ({id}: the sender's Message-ID, {mic}: its MIC).
        static As2sender Receipt(string fields, string mdnOptions = "")
        {
            using (var dir = new TempDir())
            {
                var sender = Sender("http://127.0.0.1:1/as2");
                sender.SigningCert = TestFiles.Pfx("alice.pfx");
                if (mdnOptions != "") sender.MDNOptions = mdnOptions;
                sender.Config("PostToFile=" + dir.File("request"));
                var receiver = As2Message.Receiver();
                receiver.Config("RequestFile=" + dir.File("request"));
                receiver.ParseRequest();
                if (fields == null) receiver.CreateMDNReceipt("", "", "");
                else receiver.CreateMDNReceipt("", "@" + fields.Replace("{id}", sender.MessageId).Replace("{mic}", sender.OriginalContentMIC.Trim()), "");
                sender.MDNReceipt = new MDNReceipt(receiver.MDNReceipt.Headers, receiver.MDNReceipt.ContentB);
                sender.MDNOptions = "signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1, md5";
                return sender;
            }
        }

        [Theory]
        [InlineData("processed", "{mic}", "{id}", 0)]
        [InlineData("processed/Error: decryption-failed", "{mic}", "{id}", 611)]
        [InlineData("processed/Error: authentication-failed", "{mic}", "{id}", 612)]
        [InlineData("processed/Error: integrity-check-failed", "{mic}", "{id}", 613)]
        [InlineData("processed/Error: out of disk", "{mic}", "{id}", 615)]
        [InlineData("processed/Warning: authentication-failed, processing continued", "{mic}", "{id}", 621)]
        [InlineData("processed/Warning: duplicate", "{mic}", "{id}", 622)]
        [InlineData("failed/Failure: unsupported format", "{mic}", "{id}", 600)]
        [InlineData("failed/Failure: unsupported MIC-algorithms", "{mic}", "{id}", 601)]
        [InlineData("displayed", "{mic}", "{id}", 611)]
        [InlineData("processed", "AAAAAAAAAAAAAAAAAAAAAAAAAAA=, sha1", "{id}", 522)]
        [InlineData("processed", "AAAAAAAAAAAAAAAAAAAAAAAAAAA=, md5", "{id}", 524)]
        [InlineData("processed", "AAAAAAAAAAAAAAAAAAAAAAAAAAA=", "{id}", 523)]
        [InlineData("processed", "", "{id}", 521)]
        public void ReceiptDispositionMicAndMessageIdAreChecked(string disposition, string mic, string id, int code)
        {
            var sender = Receipt("Original-Message-ID: <" + id + ">\r\nDisposition: automatic-action/MDN-sent-automatically; " + disposition + "\r\n" +
                (mic == "" ? "" : "Received-Content-MIC: " + mic + "\r\n"));
            if (code == 0) sender.VerifyReceipt();
            else Assert.Equal(code, Assert.Throws<SynoVelAs2senderException>(() => sender.VerifyReceipt()).Code);
        }

        [Fact]
        public void ReceiptSignatureIsRequiredAndItsSignerTrusted()
        {
            var unsigned = Receipt(null, "none");
            Assert.Equal("", unsigned.MDNReceipt.SigningProtocol);
            Assert.Equal(531, Assert.Throws<SynoVelAs2senderException>(() => unsigned.VerifyReceipt()).Code);

            var untrusted = Receipt(null);
            untrusted.ReceiptSignerCert = null;
            Assert.Equal(532, Assert.Throws<SynoVelAs2senderException>(() => untrusted.VerifyReceipt()).Code);
            untrusted.Config("AcceptAnySignerCert=true");
            untrusted.VerifyReceipt();
            Assert.Contains("CN=bob", untrusted.ReceiptSignerCert.Subject);
        }
    }
}
