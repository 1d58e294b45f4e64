using System;
using System.IO;
using nsoftware.SynoVel;
using Xunit;

namespace SynoVel.Tests
{
    public class As2receiverTests
    {
        const string Signed = "signed-receipt-protocol=optional, pkcs7-signature; signed-receipt-micalg=optional, sha1";

        static void Give(As2receiver receiver, byte[] message, string options = Signed)
        {
            string headers;
            byte[] body;
            As2Message.Request(message, out headers, out body, options);
            receiver.RequestHeadersString = headers;
            receiver.RequestB = body;
        }

        static int Code(Action action)
        {
            return Assert.Throws<SynoVelAs2receiverException>(action).Code;
        }

        [Theory]
        [InlineData("plain")]
        [InlineData("plain, unbuffered")]
        [InlineData("signed, unbuffered to a temp file")]
        [InlineData("signed")]
        [InlineData("encrypted")]
        [InlineData("compressed")]
        [InlineData("compressed signed encrypted")]
        [InlineData("signed encrypted, CryptoAPI")]
        public void ParseRequestOpensEveryLayer(string layers)
        {
            byte[] message = As2Message.Entity(), signedContent = message;
            if (layers.Contains("compressed")) message = signedContent = As2Message.Compress(message);
            if (layers.Contains("signed")) message = As2Message.Sign(message);
            if (layers.Contains("encrypted")) message = As2Message.Encrypt(message);
            var receiver = As2Message.Receiver();
            receiver.SignerCert = null;
            receiver.Config("AcceptAnySignerCert=true");
            if (layers.Contains("CryptoAPI")) receiver.Config("UseCryptoAPI=true");
            if (layers.Contains("unbuffered")) receiver.Config("BufferData=false");
            if (layers.Contains("temp file")) receiver.Config("DecodeToTempDir=" + Path.GetTempPath());
            Give(receiver, message);

            receiver.ParseRequest();

            Assert.Equal(As2Message.Payload, layers.Contains("temp file") ? File.ReadAllText(receiver.EDIData.FileName) : receiver.EDIData.Data);
            Assert.Equal("application/edi-x12", receiver.EDIData.ContentType);
            Assert.Equal("order.x12", receiver.EDIData.OriginalFileName);
            Assert.Equal("alice", receiver.AS2From);
            Assert.Contains("AS2-To: bob\r\n", receiver.RequestHeadersString);
            Assert.Equal(layers.Contains("signed") ? "application/pkcs7-signature" : "", receiver.Config("SignatureType"));
            Assert.Equal(layers.Contains("encrypted") ? "application/pkcs7-mime" : "", receiver.Config("EncryptionType"));
            Assert.Equal(layers.Contains("compressed") ? As2receiverCompressionFormats.cfZlib : As2receiverCompressionFormats.cfNone, receiver.CompressionFormat);
            if (layers.Contains("signed")) Assert.Contains("CN=alice", receiver.SignerCert.Subject);
            else Assert.Null(receiver.SignerCert);
            receiver.CreateMDNReceipt("", "", "");
            byte[] micContent = layers.StartsWith("plain") ? As2Message.Bytes(As2Message.Payload) : layers.Contains("signed") ? signedContent : As2Message.Entity();
            Assert.Equal(As2Message.Sha1(micContent), receiver.MDNReceipt.MICValue);
            if (layers.Contains("temp file")) File.Delete(receiver.EDIData.FileName);
        }

        [Theory]
        [InlineData("asp.net")]
        [InlineData("stream")]
        [InlineData("file")]
        public void ParseRequestReadsTheRequestFromEachSource(string source)
        {
            string headers;
            byte[] body;
            As2Message.Request(As2Message.Sign(As2Message.Entity()), out headers, out body);
            byte[] whole = As2Message.Bytes(headers + "\r\n").Concat(body);
            string data = null;
            if (source == "asp.net")
            {
                using (var host = new AspNetHost(context => {
                    var receiver = As2Message.Receiver();
                    receiver.ReadRequest();
                    receiver.ParseRequest();
                    data = receiver.EDIData.Data;
                    receiver.AckRequest();
                }))
                {
                    byte[] reply;
                    As2Message.Post(host.Url, headers, body, out reply);
                    Assert.Equal("", As2Message.Text(reply));
                }
            }
            else
            {
                using (var dir = new TempDir())
                {
                    var receiver = As2Message.Receiver();
                    if (source == "stream") receiver.SetRequestStream(new MemoryStream(whole));
                    else
                    {
                        File.WriteAllBytes(dir.File("request"), whole);
                        receiver.Config("RequestFile=" + dir.File("request"));
                    }
                    receiver.ParseRequest();
                    data = receiver.EDIData.Data;
                    Assert.Equal("<order-20261213.1@alice.test>", receiver.MessageId);
                }
            }
            Assert.Equal(As2Message.Payload, data);
        }

        [Fact]
        public void ParseRequestSavesThePayloadAndTheAttachments()
        {
            string related = "Content-Type: multipart/related; boundary=\"part\"; type=\"application/edi-x12\"\r\n\r\n" +
                "--part\r\nContent-Type: application/edi-x12\r\nContent-Disposition: attachment; filename=\"order.x12\"\r\n\r\n" + As2Message.Payload +
                "\r\n--part\r\nContent-Type: text/plain\r\nContent-Disposition: attachment; filename*0*=us-ascii''no; filename*1*=tes; filename*2*=.txt\r\nContent-Transfer-Encoding: base64\r\n\r\n" +
                Convert.ToBase64String(As2Message.Bytes("Ship on Monday.")) + "\r\n--part--\r\n";
            using (var dir = new TempDir())
            {
                var receiver = As2Message.Receiver();
                receiver.IncomingDir = dir.Path;
                Give(receiver, As2Message.Sign(As2Message.Bytes(related)));

                receiver.ParseRequest();

                Assert.Equal(As2Message.Payload, File.ReadAllText(dir.File("order.x12")));
                Assert.Equal("Ship on Monday.", File.ReadAllText(dir.File("notes.txt")));
                Assert.Equal(dir.File("order.x12"), receiver.EDIData.FileName);
                Assert.Single(receiver.Attachments);
                Assert.Equal("notes.txt", receiver.Attachments[0].Name);
                Assert.Equal("text/plain", receiver.Attachments[0].ContentType);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CreateMDNReceiptSignsWhenAskedAndReportsTheDisposition(bool cryptoApi)
        {
            var receiver = As2Message.Receiver();
            receiver.Config("UseCryptoAPI=" + cryptoApi);
            Give(receiver, As2Message.Sign(As2Message.Entity()));
            receiver.ParseRequest();
            receiver.CreateMDNReceipt("", "", "");
            MDNReceipt mdn = receiver.MDNReceipt;
            Assert.Contains("multipart/signed", mdn.Headers);
            string verified = As2Message.Text(As2Message.OpenSsl("cms -verify -purpose any -CAfile " + TestFiles.Cert("bob.pem"),
                As2Message.Bytes(mdn.Headers + "\r\n").Concat(mdn.ContentB)));
            Assert.Contains("Disposition: automatic-action/MDN-sent-automatically; processed\r\n", verified);
            Assert.Contains("Original-Message-ID: <order-20261213.1@alice.test>", verified);
            Assert.Contains("Received-Content-MIC: " + As2Message.Sha1(As2Message.Entity()) + ", sha1", verified);

            var unsigned = As2Message.Receiver();
            Give(unsigned, As2Message.Entity(), null);
            unsigned.ParseRequest();
            unsigned.Config("ProcessingError=true");
            unsigned.CreateMDNReceipt("", "", "");
            Assert.Contains("Content-Type: multipart/report; report-type=disposition-notification", unsigned.MDNReceipt.Headers);
            Assert.Contains("Disposition: automatic-action/MDN-sent-automatically; processed/Error: unexpected-processing-error", unsigned.MDNReceipt.MDN);
            Assert.Contains("was NOT processed successfully", unsigned.MDNReceipt.Message);
        }

        [Fact]
        public void ProcessRequestAndSendResponseAnswerThePost()
        {
            using (var host = new AspNetHost(context => {
                var receiver = As2Message.Receiver();
                receiver.ReadRequest();
                receiver.ProcessRequest();
                receiver.SendResponse();
            }))
            {
                string headers;
                byte[] body, reply;
                As2Message.Request(As2Message.Sign(As2Message.Entity()), out headers, out body);
                var mdn = new MDNReceipt(As2Message.Post(host.Url, headers, body, out reply), reply);
                Assert.Equal("application/pkcs7-signature", mdn.SigningProtocol);
                Assert.Equal("order-20261213.1@alice.test", mdn.OriginalMessageId);
                Assert.Contains("; processed", mdn.MDN);
                Assert.Equal(As2Message.Sha1(As2Message.Entity()) + ", sha1", mdn.MICValue);

                As2Message.Post(host.Url, headers.Replace("Disposition-Notification-To: edi@alice.test\r\n", ""), body, out reply);
                Assert.Equal("200 OK", As2Message.Text(reply));
            }
        }

        [Fact]
        public void SendAsyncMDNPostsTheReceipt()
        {
            string headers = null;
            byte[] content = null;
            using (var partner = new AspNetHost(context => {
                headers = "Content-Type: " + context.Request.ContentType + "\r\nAS2-To: " + context.Request.Unvalidated.Headers["AS2-To"] + "\r\n";
                content = context.Request.BinaryRead(context.Request.ContentLength);
                context.Response.Write("received");
            }))
            {
                var receiver = As2Message.Receiver();
                Give(receiver, As2Message.Sign(As2Message.Entity()));
                receiver.ParseRequest();
                receiver.CreateMDNReceipt("", "", "");

                receiver.SendAsyncMDN(partner.Url, receiver.MDNReceipt.ContentB, receiver.MDNReceipt.Headers);
            }
            var mdn = new MDNReceipt(headers, content);
            Assert.Contains("AS2-To: alice", headers);
            Assert.Equal("application/pkcs7-signature", mdn.SigningProtocol);
            Assert.Contains("; processed", mdn.MDN);
        }

        [Fact]
        public void SetTPInfoTakesThePartnersProfile()
        {
            using (var dir = new TempDir())
            {
                var mgr = Licensed.Pass(new Profilemgr());
                mgr.DataDir = dir.Path;
                mgr.SigningCert = new Certificate(TestFiles.Cert("alice.cer"));
                mgr.RequireSign = true;
                mgr.SaveProfile("alice");
                var receiver = Licensed.Pass(new As2receiver());
                receiver.Certificate = TestFiles.Pfx("bob.pfx");

                receiver.SetTPInfo(mgr.GetTPInfo("alice"));

                Assert.Contains("CN=alice", receiver.SignerCert.Subject);
                Give(receiver, As2Message.Entity(), null);
                Assert.Equal(773, Code(receiver.ParseRequest));
                Give(receiver, As2Message.Sign(As2Message.Entity()));
                receiver.ParseRequest();
                Assert.Equal(As2Message.Payload, receiver.EDIData.Data);
            }
        }

        [Theory]
        [InlineData("tampered", 732, 4, "processed/Error: integrity-check-failed")]
        [InlineData("other signer", 731, 8, "processed/Error: authentication-failed")]
        [InlineData("other recipient", 712, 1, "processed/Error: decryption-failed")]
        [InlineData("sha256 MIC", 734, 32, "failed/Failure: unsupported MIC-algorithms")]
        [InlineData("truncated signature", 732, 4, "processed/Error: integrity-check-failed")]
        [InlineData("truncated encryption", 712, 1, "processed/Error: decryption-failed")]
        public void BadMessagesAreReportedWithTheirErrors(string fault, int code, int scanResult, string disposition)
        {
            using (var dir = new TempDir())
            {
                var receiver = As2Message.Receiver();
                byte[] message = As2Message.Sign(As2Message.Entity());
                string options = Signed;
                if (fault == "tampered") message = As2Message.Bytes(As2Message.Text(message).Replace("ISA*00", "ISA*01"));
                if (fault == "other signer") receiver.SignerCert = new Certificate(TestFiles.Cert("bob.cer"));
                if (fault == "other recipient") message = As2Message.Encrypt(message, "alice.pem");
                if (fault == "sha256 MIC")
                {
                    options = "signed-receipt-protocol=required, pkcs7-signature; signed-receipt-micalg=required, sha256";
                    receiver.LogDirectory = dir.Path;
                }
                if (fault.StartsWith("truncated"))
                {
                    if (fault.EndsWith("encryption")) message = As2Message.Encrypt(message);
                    Array.Resize(ref message, message.Length - 200);
                }
                Give(receiver, message, options);

                Assert.Equal(code, Code(receiver.ParseRequest));
                Assert.Equal(scanResult, receiver.ScanResult);
                receiver.CreateMDNReceipt("", "", "");
                Assert.Contains("Disposition: automatic-action/MDN-sent-automatically; " + disposition + "\r\n", receiver.MDNReceipt.MDN);
            }
        }

        // Multipart bodies as other software writes them: LF line ends, preamble and epilogue, a
        // line that starts like the boundary, a folded Content-Type, quoted-printable parts.
        [Theory]
        [InlineData("\r\n", false, "base64")]
        [InlineData("\n", false, "base64")]
        [InlineData("\r\n", true, "quoted-printable")]
        public void MultipartBodiesAreSplitAtTheirBoundaries(string eol, bool folded, string encoding)
        {
            string notes = "Ship = Monday.";
            string body = "preamble" + eol + "--part" + eol + "Content-Type: application/edi-x12" + eol + "Content-Disposition: attachment; filename=\"order.x12\"" + eol + eol +
                As2Message.Payload + "--partial line" + eol + eol + "--part" + eol + "Content-Type: text/plain" + eol + "Content-Transfer-Encoding: " + encoding + eol + eol +
                (encoding == "base64" ? Convert.ToBase64String(As2Message.Bytes(notes)) : "Ship =3D Mon=" + eol + "day.") + eol + "--part--" + eol + "epilogue" + eol;
            string contentType = "Content-Type: multipart/related; type=\"application/edi-x12\";" + (folded ? "\r\n\t" : " ") + "boundary=\"part\"\r\n";
            var receiver = As2Message.Receiver();
            Give(receiver, As2Message.Bytes(contentType + "\r\n" + body), null);

            receiver.ParseRequest();

            Assert.Equal(As2Message.Payload + "--partial line" + eol, receiver.EDIData.Data);
            Assert.Equal(notes, File.ReadAllText(receiver.Attachments[0].FileName));
        }

        // Layers in the other order (signed, then encrypted inside): the MIC is that of the signed
        // content, here the encrypted entity.
        [Fact]
        public void LayersAreOpenedInTheOrderTheyCome()
        {
            byte[] encrypted = As2Message.Encrypt(As2Message.Entity());
            var receiver = As2Message.Receiver();
            Give(receiver, As2Message.Sign(encrypted));

            receiver.ParseRequest();
            receiver.CreateMDNReceipt("", "", "");

            Assert.Equal(As2Message.Payload, receiver.EDIData.Data);
            Assert.Equal(As2Message.Sha1(encrypted), receiver.MDNReceipt.MICValue);
            Assert.Equal("application/pkcs7-mime", receiver.Config("EncryptionType"));
        }
    }

    static class ByteArrays
    {
        public static byte[] Concat(this byte[] first, byte[] second)
        {
            byte[] result = new byte[first.Length + second.Length];
            first.CopyTo(result, 0);
            second.CopyTo(result, first.Length);
            return result;
        }
    }
}
