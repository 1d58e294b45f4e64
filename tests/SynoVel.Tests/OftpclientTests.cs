using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using nsoftware.SynoVel;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using OftpStub;
using Xunit;

namespace SynoVel.Tests
{
    public class OftpclientTests
    {
        static Oftpclient Client(OftpPeer peer, OftpclientVersions version = OftpclientVersions.oftpVer20)
        {
            var c = Licensed.Pass(new Oftpclient());
            c.RemoteHost = "127.0.0.1";
            c.RemotePort = peer.Port;
            c.ClientSSIDCode = peer.PartnerSsidCode; c.ClientPassword = peer.PartnerPassword;
            c.ServerSSIDCode = peer.SsidCode; c.ServerPassword = peer.Password;
            c.ClientSFIDCode = peer.PartnerSfidCode; c.ServerSFIDCode = peer.SfidCode;
            c.Version = version;
            return c;
        }

        static OftpPeer Peer()
        {
            var peer = new OftpPeer();
            peer.Start();
            return peer;
        }

        static X509Certificate Bc(string name) { return new X509CertificateParser().ReadCertificate(File.ReadAllBytes(TestFiles.Cert(name))); }

        // The peer is bob, the client alice.
        static void Keys(OftpPeer peer, Oftpclient c, string recipient = "bob.cer")
        {
            peer.Certificate = Bc("bob.cer");
            peer.PartnerCertificate = Bc("alice.cer");
            peer.Key = (AsymmetricKeyParameter)new PemReader(new StringReader(File.ReadAllText(TestFiles.Cert("bob.key")))).ReadObject();
            c.Certificate = TestFiles.Pfx("alice.pfx");
            c.RecipientCert = new Certificate(TestFiles.Cert(recipient));
        }

        // The peer notes a buffer after the client's call returned; wait for the session's last one.
        static void Ended(OftpPeer peer)
        {
            for (int i = 0; i < 200 && !peer.Log.Contains("<F") && peer.Error == null; i++) Thread.Sleep(10);
        }

        static byte[] Ascii(string s) { return Encoding.ASCII.GetBytes(s); }

        static string Lines(params string[] lines) { return string.Concat(lines.Select(l => l + "\r\n")); }

        static SynoVelOftpclientException Refused(Action call) { return Assert.Throws<SynoVelOftpclientException>(call); }

        [Fact]
        public void PublicCallWithoutLicenceFails()
        {
            Assert.Throws<System.ComponentModel.LicenseException>(() => new Oftpclient().Logon());
        }

        [Theory]
        [InlineData(OftpclientVersions.oftpVer13)]
        [InlineData(OftpclientVersions.oftpVer14)]
        [InlineData(OftpclientVersions.oftpVer20)]
        public void LogonAndLogoff(OftpclientVersions version)
        {
            using (var peer = Peer())
            {
                var c = Client(peer, version);
                c.Logon();
                Assert.True(c.Connected);
                Assert.Equal(version, c.Version);
                c.Logoff();
                Assert.False(c.Connected);
                Ended(peer);
                Assert.Null(peer.Error);
                Assert.Equal(new[] { ">I", "<X", ">X", "<F" }, peer.Log);
            }
        }

        [Fact]
        public void SessionStartRules()
        {
            using (var peer = Peer())
            {
                var c = Client(peer);
                c.ClientPassword = "WRONG";
                Assert.Equal(677, Refused(c.Logon).Code);
                Assert.Equal("04 Invalid password", peer.Error);

                c = Client(peer);
                c.ServerPassword = "WRONG";
                Assert.Equal(674, Refused(c.Logon).Code);
                c = Client(peer);
                c.ServerSSIDCode = "OTHER";
                Assert.Equal(672, Refused(c.Logon).Code);

                // the peer speaks OFTP 1.4 at most: the client takes its level
                peer.MaxLevel = 4;
                c = Client(peer);
                c.Logon();
                Assert.Equal(OftpclientVersions.oftpVer14, c.Version);
                c.Logoff();
            }
        }

        [Theory]
        [InlineData(OftpclientVersions.oftpVer13, OftpclientVirtualFileFormats.ffUnstructured, 0)]
        [InlineData(OftpclientVersions.oftpVer14, OftpclientVirtualFileFormats.ffFixed, 70)]
        [InlineData(OftpclientVersions.oftpVer20, OftpclientVirtualFileFormats.ffVariable, 200)]
        public void SendFile(OftpclientVersions version, OftpclientVirtualFileFormats format, int recordSize)
        {
            using (var dir = new TempDir())
            using (var peer = Peer())
            {
                string text = format == OftpclientVirtualFileFormats.ffFixed
                    ? Lines(new string('f', 70), new string('g', 70))
                    : Lines("first record", new string('v', 150), "last");
                File.WriteAllText(dir.File("out.txt"), text);
                var c = Client(peer, version);
                var events = new List<string>();
                long sent = 0;
                c.OnStartTransfer += (s, e) => events.Add("start " + e.Direction + " " + e.VirtualFileName);
                c.OnTransfer += (s, e) => sent = e.BytesTransferred;
                c.OnEndTransfer += (s, e) => events.Add("end " + e.Direction + " " + e.FileSize);
                c.OnEndResponse += (s, e) => events.Add("eerp " + e.VirtualFileName + " " + e.Destination + " " + e.Originator + " " + e.ReasonCode);
                c.Logon();
                c.VirtualFileFormat = format;
                c.MaxRecordSize = recordSize;
                c.VirtualFileDate = "2024-02-29 13:14:15";
                c.SendFile(dir.File("out.txt"), "ORDERS.1");
                c.Logoff();
                Ended(peer);

                Assert.Null(peer.Error);
                OftpFile f = Assert.Single(peer.Received);
                Assert.Equal("EERP", f.Answer);
                Assert.Equal("ORDERS.1", f.Name);
                Assert.Equal(new DateTime(2024, 2, 29, 13, 14, 15), f.Stamp);
                Assert.Equal(text, Encoding.ASCII.GetString(f.Data));
                Assert.Equal(new[] { "start 0 ORDERS.1", "end 0 " + f.Units, "eerp ORDERS.1 CLIENT PEER 0" }, events);
                Assert.Equal(f.Units, sent);
            }
        }

        [Theory]
        [InlineData(OftpclientVersions.oftpVer13)]
        [InlineData(OftpclientVersions.oftpVer20)]
        public void ReceiveFiles(OftpclientVersions version)
        {
            using (var dir = new TempDir())
            using (var peer = Peer())
            {
                string plain = new string('u', 3000) + "end", records = Lines("rec one", new string('w', 100));
                peer.Outbox.Add(new OftpFile { Name = "INVOIC.1", Data = Ascii(plain) });
                peer.Outbox.Add(new OftpFile { Name = "DELFOR.2", Format = 'V', RecordSize = 200, Data = Ascii(records) });
                var c = Client(peer, version);
                c.DownloadDirectory = dir.Path + "/";
                var events = new List<string>();
                c.OnStartTransfer += (s, e) => events.Add("start " + e.Direction + " " + e.VirtualFileName + " " + e.LocalFile);
                c.OnEndTransfer += (s, e) => events.Add("end " + e.Direction + " " + e.FileSize);
                c.Logon();
                c.ReceiveFiles();
                c.Logoff();
                Ended(peer);

                Assert.Null(peer.Error);
                Assert.Equal(plain, File.ReadAllText(dir.File("INVOIC.1")));
                Assert.Equal(records, File.ReadAllText(dir.File("DELFOR.2")));
                Assert.Equal(new[] {
                    "start 1 INVOIC.1 " + dir.Path + "/INVOIC.1", "end 1 " + plain.Length,
                    "start 1 DELFOR.2 " + dir.Path + "/DELFOR.2", "end 1 " + records.Length }, events);
                Assert.All(peer.Outbox, f => Assert.Equal("EERP", f.Answer));
            }
        }

        // OFTP 2.0 file services: both ways, the peer checking and making them with its own keys.
        [Theory]
        [InlineData(OftpclientVirtualFileSecurityLevels.slEncrypted, false, false, false)]
        [InlineData(OftpclientVirtualFileSecurityLevels.slSigned, false, true, false)]
        [InlineData(OftpclientVirtualFileSecurityLevels.slEncryptedAndSigned, true, true, true)]
        [InlineData(OftpclientVirtualFileSecurityLevels.slNone, true, false, true)]
        public void SecureFileServices(OftpclientVirtualFileSecurityLevels level, bool compress, bool signedReceipt, bool aes)
        {
            using (var dir = new TempDir())
            using (var peer = Peer())
            {
                string text = Lines("UNH+1+ORDERS:D:96A:UN", new string('x', 5000), "UNT+2+1");
                File.WriteAllText(dir.File("out.edi"), text);
                peer.Outbox.Add(new OftpFile { Name = "IN.EDI", Data = Ascii(text), Security = (int)level, Compress = compress, SignedReceipt = signedReceipt, Aes = aes });
                var c = Client(peer);
                Keys(peer, c);
                c.SecureAuthentication = aes;
                c.VirtualFileSecurityLevel = level;
                c.Compress = compress;
                c.SignedReceipt = signedReceipt;
                c.EncryptionAlgorithm = aes ? OftpclientEncryptionAlgorithms.encraAES : OftpclientEncryptionAlgorithms.encra3DES;
                c.DownloadDirectory = dir.Path + "/";
                c.Logon();
                c.SendFile(dir.File("out.edi"), "OUT.EDI");
                c.ReceiveFiles();
                c.Logoff();
                Ended(peer);

                Assert.Null(peer.Error);
                OftpFile sent = Assert.Single(peer.Received);
                Assert.Equal("EERP", sent.Answer);
                Assert.Equal(text, Encoding.ASCII.GetString(sent.Data));
                Assert.Equal((int)level, sent.Security);
                Assert.Equal(compress, sent.Compress);
                Assert.Equal(signedReceipt, sent.SignedReceipt);
                Assert.Equal(text, File.ReadAllText(dir.File("IN.EDI")));
                Assert.Equal("EERP", peer.Outbox[0].Answer);
                Assert.Equal(signedReceipt, peer.Outbox[0].ReceiptSigned);
                Assert.Equal(aes, peer.Log.Contains("<J"));
            }
        }

        // Implicit TLS (the OFTP 2.0 port 6619 style) with bob's certificate, which the client accepts only when told.
        [Fact]
        public void UseSSL()
        {
            using (var dir = new TempDir())
            using (var peer = Peer())
            {
                var c = Client(peer);
                Keys(peer, c);
                var store = new Pkcs12StoreBuilder().Build();
                store.SetKeyEntry("bob", new AsymmetricKeyEntry(peer.Key), new[] { new X509CertificateEntry(peer.Certificate) });
                var pfx = new MemoryStream();
                store.Save(pfx, "test".ToCharArray(), new SecureRandom());
                peer.TlsCertificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(pfx.ToArray(), "test");
                c.UseSSL = true;
                Assert.Equal(6619, c.RemotePort);
                c.RemotePort = peer.Port;
                c.Config("SSLEnabledProtocols=3072");
                Refused(c.Logon);

                string subject = null;
                c.OnSSLServerAuthentication += (s, e) => { subject = e.CertSubject; e.Accept = true; };
                File.WriteAllText(dir.File("out.txt"), "over TLS");
                c.Logon();
                c.SendFile(dir.File("out.txt"), "TLS");
                c.Logoff();
                Assert.Equal("O=SynoVel Test, CN=bob", subject);
                Assert.Equal("over TLS", Encoding.ASCII.GetString(peer.Received[0].Data));
            }
        }

        [Fact]
        public void ForeignSignaturesAndKeysAreRefused()
        {
            using (var dir = new TempDir())
            using (var peer = Peer())
            {
                File.WriteAllText(dir.File("out.edi"), "data");
                var c = Client(peer);
                // the client takes alice for the peer: the peer cannot decrypt and answers NERP 33
                Keys(peer, c, "alice.cer");
                int reason = 0;
                c.OnEndResponse += (s, e) => reason = e.ReasonCode;
                c.Logon();
                c.VirtualFileSecurityLevel = OftpclientVirtualFileSecurityLevels.slEncrypted;
                var nerp = Refused(() => c.SendFile(dir.File("out.edi"), "A"));
                Assert.Equal(33, reason);
                Assert.Equal("File decryption failed.", nerp.Message);

                // a receipt signed by bob is not alice's
                c = Client(peer);
                Keys(peer, c, "alice.cer");
                c.SignedReceipt = true;
                c.Logon();
                Refused(() => c.SendFile(dir.File("out.edi"), "B"));

                peer.Outbox.Add(new OftpFile { Name = "S", Data = Ascii(new string('s', 3000)), Security = 2 });
                c = Client(peer);
                Keys(peer, c, "alice.cer");
                c.DownloadDirectory = dir.Path + "/";
                c.Logon();
                Assert.Equal(679, Refused(c.ReceiveFiles).Code);
            }
        }

        [Fact]
        public void FileRefusals()
        {
            using (var dir = new TempDir())
            using (var peer = Peer())
            {
                File.WriteAllText(dir.File("out.txt"), "data");
                var c = Client(peer);
                c.ServerSFIDCode = "NOBODY";
                c.Logon();
                Assert.Equal("2: Invalid destination", Refused(() => c.SendFile(dir.File("out.txt"), "A")).Message);
                Assert.Equal("SFNA 02", peer.Received[0].Answer);
                c.Logoff();

                c = Client(peer, OftpclientVersions.oftpVer14);
                peer.RetryLater = 1;
                c.Logon();
                Assert.Equal("99: Start file refused, retry later.", Refused(() => c.SendFile(dir.File("out.txt"), "B")).Message);
                Assert.Equal("SFNA 99", peer.Received[1].Answer);
                Assert.Equal(2, peer.Received.Count);
                c.Logoff();

                File.WriteAllText(dir.File("HELD"), "older");
                peer.Outbox.Add(new OftpFile { Name = "HELD", Data = Ascii("newer") });
                c = Client(peer);
                c.DownloadDirectory = dir.Path + "/";
                c.Logon();
                Assert.Equal(681, Refused(c.ReceiveFiles).Code);
                Assert.Equal("older", File.ReadAllText(dir.File("HELD")));
            }
        }

        // Buffers as small as the SSID allows and a credit of two: the client takes the peer's sizes, splits records into
        // subrecords with the end-of-record flag on each record's last, waits for CDT and sends it.
        [Fact]
        public void ExchangeBuffersKeepToTheNegotiatedSizeAndCredit()
        {
            using (var dir = new TempDir())
            using (var peer = Peer())
            {
                peer.BufferSize = 128;
                peer.Credit = 2;
                string records = Lines(Enumerable.Range(0, 40).Select(i => new string((char)('a' + i % 26), i * 7 + 1)).ToArray());
                File.WriteAllText(dir.File("out.txt"), records);
                peer.Outbox.Add(new OftpFile { Name = "BACK", Format = 'V', RecordSize = 300, Data = Ascii(records) });
                var c = Client(peer);
                c.VirtualFileFormat = OftpclientVirtualFileFormats.ffVariable;
                c.MaxRecordSize = 300;
                c.DownloadDirectory = dir.Path + "/";
                c.Logon();
                c.SendFile(dir.File("out.txt"), "OUT");
                c.ReceiveFiles();
                c.Logoff();
                Ended(peer);

                Assert.Null(peer.Error);
                Assert.Equal(40, peer.Received[0].Records);
                Assert.Equal(records, Encoding.ASCII.GetString(peer.Received[0].Data));
                Assert.Equal(records, File.ReadAllText(dir.File("BACK")));
                Assert.True(peer.Log.Count(x => x == "<C") >= 10);
            }
        }
    }
}
