using System;
using System.IO;
using nsoftware.SynoVel;
using Xunit;
using static SynoVel.Tests.TestErrors;
using Xunit.Abstractions;

namespace SynoVel.Tests
{
    public class As1Tests
    {
        /// <summary>
        /// The AS1 tests send the same document as the AS2 tests.
        /// </summary>
        const string Payload = As2Message.Payload;
        readonly ITestOutputHelper output;
        public As1Tests(ITestOutputHelper output) { this.output = output; }


        /// <summary>
        /// Layers are matched by substring, so word order does not matter. A string with none of
        /// the three words, such as "plain", sends the bare document.
        /// </summary>
        As1sender Sender(MailServer mail, string layers = "signed")
        {
            var sender = Licensed.Pass(new As1sender());
            sender.MailServer = "127.0.0.1";
            // The sender needs both ports: it sends by SMTP and reads the receipt back from
            // alice's mailbox by POP3.
            sender.Config("SMTPPort=" + mail.SmtpPort);
            sender.Config("POPPort=" + mail.PopPort);
            sender.User = "alice";
            sender.Password = MailServer.Password("alice");
            sender.From = "alice@localhost";
            sender.SendTo = "bob@localhost";
            sender.MDNTo = "alice@localhost";
            // The receipt comes back signed by bob, so the sender checks it against bob's
            // certificate.
            sender.ReceiptSignerCert = new Certificate(TestFiles.Cert("bob.cer"));
            sender.EDIData = new EDIData { Data = Payload, ContentType = "application/edi-x12" };
            if (layers.Contains("signed")) sender.SigningCert = TestFiles.Pfx("alice.pfx");
            if (layers.Contains("encrypted")) sender.RecipientCert = new Certificate(TestFiles.Cert("bob.cer"));
            if (layers.Contains("compressed")) sender.CompressionFormat = As1senderCompressionFormats.cfZLIB;
            // The protocol trace goes to the test output, so a failing run shows the mail
            // dialogue.
            sender.OnPITrail += (s, e) => output.WriteLine("S " + e.Direction + " " + e.Message);
            return sender;
        }

        /// <summary>
        /// Bob reads alice's document from his own mailbox. He decrypts with bob.pfx and checks
        /// alice's signature.
        /// </summary>
        As1receiver Receiver(MailServer mail)
        {
            var receiver = Licensed.Pass(new As1receiver());
            receiver.MailServer = "127.0.0.1";
            receiver.Config("SMTPPort=" + mail.SmtpPort);
            receiver.Config("POPPort=" + mail.PopPort);
            receiver.User = "bob";
            receiver.Password = MailServer.Password("bob");
            receiver.Certificate = TestFiles.Pfx("bob.pfx");
            receiver.SignerCert = new Certificate(TestFiles.Cert("alice.cer"));
            receiver.OnPITrail += (s, e) => output.WriteLine("R " + e.Direction + " " + e.Message);
            return receiver;
        }


        // The document goes out by SMTP, the receiver takes it from POP3 and mails the
        // signed MDN back, the sender reads and checks it from its own mailbox.
        [Theory]
        [InlineData("plain", "application/edi-x12")]
        [InlineData("signed", "multipart/signed")]
        [InlineData("encrypted", "application/pkcs7-mime; smime-type=enveloped-data")]
        [InlineData("compressed", "application/pkcs7-mime; smime-type=compressed-data")]
        [InlineData("compressed signed encrypted", "application/pkcs7-mime; smime-type=enveloped-data")]
        public void DocumentAndReceiptGoByMail(string layers, string contentType)
        {
            using (var mail = new MailServer())
            {
                var sender = Sender(mail, layers);
                sender.Send();
                string sent = Assert.Single(mail.Messages("bob"));
                // The leading CRLF anchors the match to the start of a header line, not to the
                // tail of another header.
                Assert.Contains("\r\nContent-Type: " + contentType, sent);
                Assert.Contains("\r\nDisposition-Notification-To: alice@localhost\r\n", sent);

                var receiver = Receiver(mail);
                receiver.Connect();
                // With one message in the mailbox, the connected message is number 1.
                Assert.Equal(1, receiver.MailMessageNumber);
                receiver.ReadRequest();
                receiver.ParseRequest();
                Assert.Equal(Payload, receiver.EDIData.Data);
                Assert.Equal("alice@localhost", receiver.From);
                receiver.CreateMDNReceipt("", "", "");
                receiver.SendResponse();
                receiver.DeleteMessage();
                receiver.Disconnect();
                // POP3 removes messages marked for deletion only when the session ends, so the
                // mailbox is checked after Disconnect.
                Assert.Empty(mail.Messages("bob"));
                Assert.Contains("\r\nSubject: Message Disposition Notification for", Assert.Single(mail.Messages("alice")));

                sender.Connect();
                sender.ReadReceipt();
                sender.VerifyReceipt();
                Assert.Equal("application/pkcs7-signature", sender.MDNReceipt.SigningProtocol);
                // The sender's MIC carries the algorithm after a comma; the receiver's holds the
                // digest alone. For example, "abc=" on the receiver side reads "abc=, sha1" on the
                // sender side.
                Assert.Equal(receiver.MDNReceipt.MICValue + ", sha1", sender.MDNReceipt.MICValue);
                sender.DeleteMessage();
                sender.Disconnect();
                Assert.Empty(mail.Messages("alice"));
            }
        }

        [Fact]
        public void RequestFromBytes()
        {
            using (var mail = new MailServer())
            {
                // All three layers are used, so the raw request needs decrypting, verifying and
                // decompressing.
                Sender(mail, "compressed signed encrypted").Send();
                string sent = Assert.Single(mail.Messages("bob"));
                string headers;
                byte[] body;
                // The mailed message is split into its headers and body and given to the receiver
                // directly, without a POP3 login.
                As2Message.Split(As2Message.Bytes(sent), out headers, out body);

                var receiver = Licensed.Pass(new As1receiver());
                receiver.Certificate = TestFiles.Pfx("bob.pfx");
                receiver.SignerCert = new Certificate(TestFiles.Cert("alice.cer"));
                receiver.RequestHeadersString = headers;
                receiver.SetRequest(body, 0, body.Length);
                receiver.ProcessRequest();
                Assert.Equal(Payload, receiver.EDIData.Data);
                Assert.Contains("processed", receiver.MDNReceipt.MDN);
            }
        }

        // Both sides write their mail into a queue folder and send it later.
        [Fact]
        public void QueuedMailIsSentLater()
        {
            using (var mail = new MailServer())
            using (var queue = new TempDir())
            {
                var sender = Sender(mail);
                // Queue writes exactly one .queued file and sends nothing yet.
                sender.Queue(queue.Path);
                Assert.Single(Directory.GetFiles(queue.Path, "*.queued"));
                Assert.Empty(mail.Messages("bob"));
                sender.ProcessQueue(queue.Path);
                // ProcessQueue sends the queued mail and removes its file, leaving the folder
                // empty.
                Assert.Empty(Directory.GetFiles(queue.Path));

                var receiver = Receiver(mail);
                receiver.Connect();
                receiver.ReadRequest();
                receiver.ProcessRequest();
                // The receipt waits in the queue, so alice's mailbox stays empty until
                // ProcessQueue.
                receiver.Queue(queue.Path);
                Assert.Empty(mail.Messages("alice"));
                receiver.ProcessQueue(queue.Path);
                Assert.Empty(Directory.GetFiles(queue.Path));

                sender.Connect();
                sender.ReadReceipt();
                sender.VerifyReceipt();
            }
        }

        // Calls of one component may come from any thread: a Send on a second thread, and the
        // receiver's SendResponse on another thread than the one that read the message.
        [Fact]
        public void MailGoesFromAnyThread()
        {
            using (var mail = new MailServer())
            {
                var sender = Sender(mail, "plain");
                sender.Send();
                // A second send of the same component from another thread must also arrive, giving
                // two messages.
                Assert.Null(OnAnotherThread(sender.Send, 30));
                Assert.Equal(2, mail.Messages("bob").Count);

                var receiver = Receiver(mail);
                receiver.Connect();
                receiver.ReadRequest();
                receiver.ProcessRequest();
                receiver.SendResponse();
                Assert.Null(OnAnotherThread(receiver.SendResponse, 30));
                Assert.Equal(2, mail.Messages("alice").Count);
            }
        }

        // Logins with user and password; a refused login and an unreachable server come
        // back with the clients' errors.
        [Fact]
        public void LoginsAndUnreachableServers()
        {
            using (var mail = new MailServer())
            {
                var sender = Sender(mail);
                // The SMTP login uses its own user and password settings, apart from User and
                // Password, which serve POP3.
                sender.Config("SMTPUser=alice");
                sender.Config("SMTPPassword=" + MailServer.Password("alice"));
                sender.Send();
                Assert.Single(mail.Messages("bob"));

                sender.Config("SMTPPassword=wrong");
                // A refused SMTP login stops the send with error 161.
                Assert.Equal(161, Code(sender.Send));
                sender.Password = "wrong";
                // A wrong POP3 password makes Connect fail with error 171.
                Assert.Equal(171, Code(sender.Connect));

                var receiver = Receiver(mail);
                receiver.Connect();
                receiver.ReadRequest();
                receiver.ProcessRequest();
                // Port 1 is not the test server's SMTP port, so the receipt cannot be delivered.
                receiver.Config("SMTPPort=1");
                Assert.Equal(10061, Code(receiver.SendResponse));
                receiver.Config("POPPort=1");
                receiver.Disconnect();
                Assert.Equal(10061, Code(receiver.Connect));
            }
        }

        // SMTP replies: multi-line replies are read to their last line and 3xx replies go on (every
        // send rests on that); any other reply stops the send with error 161 and the server's text.
        [Fact]
        public void SmtpRefusalStopsTheSend()
        {
            using (var mail = new MailServer())
            {
                var sender = Sender(mail);
                // Carol has no mailbox on the test server. Her refusal stops the whole send, so
                // bob gets nothing either.
                sender.SendTo = "bob@localhost, carol@localhost";
                var error = Assert.IsAssignableFrom<SynoVelException>(Record.Exception(sender.Send));
                Assert.Equal(161, error.Code);
                Assert.Contains("550 5.1.1 No such user here", error.Message);
                Assert.Empty(mail.Messages("bob"));
            }
        }

        // POP3 replies: a message ends at the "." line and its doubled leading dots are undone;
        // LIST, UIDL and TOP fill the mailbox properties; -ERR is error 171 with the server's text.
        [Fact]
        public void PopMailboxAndDotLines()
        {
            using (var mail = new MailServer())
            {
                var sender = Sender(mail);
                sender.Send();
                // The second message gets its own subject so the two can be told apart.
                sender.Subject = "Second";
                sender.Send();

                var receiver = Receiver(mail);
                receiver.Connect();
                Assert.Equal(2, receiver.MailMessageCount);
                // After Connect, the selected message is the last one in the mailbox.
                Assert.Equal(2, receiver.MailMessageNumber);
                Assert.Equal("Second", receiver.MailMessageSubject);
                receiver.MailMessageNumber = 1;
                // "AS1 Message" is the subject of the first send, which never set one.
                Assert.Equal("AS1 Message", receiver.MailMessageSubject);
                Assert.Equal("alice@localhost", receiver.MailMessageFrom);
                // The size reported by the server equals the stored message's length.
                Assert.Equal(mail.Messages("bob")[0].Length, receiver.MailMessageSize);
                Assert.NotEqual("", receiver.MailMessageUID);
                receiver.ReadRequest();
                receiver.ParseRequest();
                Assert.Equal(Payload, receiver.EDIData.Data);
                // These lines begin with dots, and one is a lone "." that would end a POP3 message
                // early. The text must arrive unchanged, which shows the stuffed dots are undone.
                receiver.CreateMDNReceipt("", "", ".one\r\n..two\r\n.\r\nend");
                receiver.SendResponse();
                // The mailbox has only two messages, so selecting number 3 draws -ERR.
                var error = Assert.IsAssignableFrom<SynoVelException>(Record.Exception(() => receiver.MailMessageNumber = 3));
                Assert.Equal(171, error.Code);
                Assert.Contains("-ERR", error.Message);
                receiver.Disconnect();

                sender.Connect();
                sender.ReadReceipt();
                Assert.Contains(".one\r\n..two\r\n.\r\nend", sender.MDNReceipt.Message);
                sender.VerifyReceipt();
            }
        }
    }
}
