using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using nsoftware.SynoVel;
using Xunit;

namespace SynoVel.Tests
{
    /// <summary>
    /// One proftpd serves every FtpsTests test, so files persist between tests; each test uses its
    /// own names.
    /// </summary>
    public sealed class PlainFtpServer : IDisposable
    {
        public readonly FtpServer Server = new FtpServer();
        public void Dispose() { Server.Dispose(); }
    }

    // Ftps over plain FTP against proftpd.
    public class FtpsTests : IClassFixture<PlainFtpServer>
    {
        readonly FtpServer server;
        /// <summary>
        /// xUnit makes a new instance per test, so each test starts with an empty trail.
        /// </summary>
        readonly List<string> trail = new List<string>();

        public FtpsTests(PlainFtpServer fixture) { server = fixture.Server; }

        internal static byte[] Data(int length)
        {
            var data = new byte[length];
            // Seeded by the length, so the same length always yields the same bytes.
            new Random(length).NextBytes(data);
            return data;
        }

        Ftps Client() { return Client(server.Port, FtpsSSLStartModes.sslNone, trail); }

        // A client of the test server on the port, its PI trail kept in trail.
        internal static Ftps Client(int port, FtpsSSLStartModes mode, List<string> trail)
        {
            var ftp = Licensed.Pass(new Ftps());
            ftp.RemoteHost = "127.0.0.1";
            ftp.RemotePort = port;
            ftp.User = FtpServer.User;
            ftp.Password = FtpServer.Password;
            ftp.SSLStartMode = mode;
            // 20 seconds; RefusedPassiveTransfersEndWithTheServersReply requires its twenty
            // refusals to finish within this.
            ftp.Timeout = 20;
            ftp.TransferMode = FtpsTransferModes.tmBinary;
            // Trail lines read "0 <command>" for what the client sent and "1 <reply>" for what the
            // server answered. The lock is there because Abort runs on another thread.
            ftp.OnPITrail += (s, e) => { lock (trail) trail.Add(e.Direction + " " + e.Message); };
            return ftp;
        }

        [Fact]
        public void LogonAndLogoff()
        {
            var ftp = Client();
            var status = new List<string>();
            ftp.OnConnectionStatus += (s, e) => status.Add(e.ConnectionEvent);
            ftp.Logon();
            Assert.True(ftp.Connected);
            Assert.Contains("1 230 User tester logged in", trail);
            ftp.Logoff();
            Assert.False(ftp.Connected);
            Assert.Equal(new[] { "Remote host connection complete.", "Remote host disconnected." }, status);
            // The password is masked in the trail.
            Assert.Contains("0 PASS ********", trail);
            Assert.Contains("0 QUIT", trail);
        }

        [Fact]
        public void WrongPasswordIsAnError()
        {
            var ftp = Client();
            ftp.Password = "wrong";
            var status = new List<string>();
            ftp.OnConnectionStatus += (s, e) => status.Add(e.ConnectionEvent);
            var error = Assert.Throws<SynoVelFtpsException>(() => ftp.Logon());
            Assert.Equal(141, error.Code);
            Assert.Contains("530", error.Message);
            // The connection is made before the 530 rejects the login.
            Assert.Contains("Remote host connection complete.", status);
            Assert.Contains(trail, line => line.StartsWith("1 530"));
        }

        [Fact]
        public void ListDirectoryAndListDirectoryLong()
        {
            Directory.CreateDirectory(server.Path("listed"));
            server.Write("listed/one.bin", Data(1234));
            server.Write("listed/name with spaces.txt", Data(5));
            Directory.CreateDirectory(server.Path("listed/sub"));
            var ftp = Client();
            var entries = new List<FtpsDirListEventArgs>();
            ftp.OnDirList += (s, e) => entries.Add(e);
            ftp.Logon();
            ftp.RemotePath = "listed";
            ftp.ListDirectory();
            // Sorted by Names, so the server's listing order does not matter.
            Assert.Equal(new[] { "name with spaces.txt", "one.bin", "sub" }, Names(entries));
            entries.Clear();
            ftp.ListDirectoryLong();
            Assert.Equal(new[] { "name with spaces.txt", "one.bin", "sub" }, Names(entries));
            var one = entries.Find(e => e.FileName == "one.bin");
            Assert.Equal(1234, one.FileSize);
            Assert.False(one.IsDir);
            Assert.StartsWith("-rw", one.DirEntry);
            // A recently written file is listed with a time of day rather than a year.
            Assert.Matches(@"^\w{3} +\d+ +\d\d:\d\d$", one.FileTime);
            Assert.True(entries.Find(e => e.FileName == "sub").IsDir);
            // DirList holds the entries of the last listing only.
            Assert.Equal(3, ftp.DirList.Count);
            Assert.Contains(ftp.DirList, d => d.FileName == "one.bin" && d.FileSize == 1234 && !d.IsDir);
            ftp.Logoff();
        }

        static string[] Names(List<FtpsDirListEventArgs> entries)
        {
            var names = entries.ConvertAll(e => e.FileName);
            names.Sort(StringComparer.Ordinal);
            return names.ToArray();
        }

        [Fact]
        public void UploadAppendAndStoreUnique()
        {
            using (var local = new TempDir())
            {
                byte[] data = Data(200000);
                File.WriteAllBytes(local.File("up.bin"), data);
                var ftp = Client();
                var events = new List<string>();
                long transferred = 0;
                ftp.OnStartTransfer += (s, e) => events.Add("start " + e.Direction);
                ftp.OnEndTransfer += (s, e) => events.Add("end " + e.Direction);
                // Each event overwrites the value, so after the upload it holds the total.
                ftp.OnTransfer += (s, e) => transferred = e.BytesTransferred;
                ftp.Logon();
                ftp.LocalFile = local.File("up.bin");
                ftp.RemoteFile = "up.bin";
                ftp.Upload();
                Assert.Equal(data, server.Read("up.bin"));
                Assert.Equal(new[] { "start 0", "end 0" }, events);
                Assert.Equal(data.Length, transferred);
                ftp.SetUploadStream(new MemoryStream(Encoding.ASCII.GetBytes("tail")));
                ftp.Append();
                // 4 bytes: "tail".
                Assert.Equal(data.Length + 4, server.Read("up.bin").Length);
                ftp.LocalFile = local.File("up.bin");
                ftp.RemoteFile = "stream.bin";
                ftp.SetUploadStream(new MemoryStream(data));
                ftp.Upload();
                Assert.Equal(data, server.Read("stream.bin"));
                ftp.SetUploadStream(new MemoryStream(Encoding.ASCII.GetBytes("unique")));
                // An empty RemoteFile leaves the name to the server, which reports it in the 150
                // reply.
                ftp.RemoteFile = "";
                ftp.StoreUnique();
                // "1 150 FILE: " is 12 characters, so the name follows it.
                string name = trail.Find(l => l.StartsWith("1 150 FILE: ")).Substring(12);
                Assert.Equal("unique", File.ReadAllText(server.Path(name)));
                ftp.Logoff();
            }
        }

        [Fact]
        public void DownloadBinaryAsciiAndResumed()
        {
            using (var local = new TempDir())
            {
                byte[] data = Data(300000);
                server.Write("down.bin", data);
                server.Write("down.txt", Encoding.ASCII.GetBytes("one\ntwo\n"));
                var ftp = Client();
                var percents = new List<int>();
                ftp.OnTransfer += (s, e) => percents.Add(e.PercentDone);
                ftp.Logon();
                ftp.RemoteFile = "down.bin";
                ftp.LocalFile = local.File("down.bin");
                ftp.Download();
                Assert.Equal(data, File.ReadAllBytes(local.File("down.bin")));
                Assert.Equal(100, percents[percents.Count - 1]);

                var stream = new MemoryStream();
                ftp.SetDownloadStream(stream);
                ftp.Download();
                Assert.Equal(data, stream.ToArray());

                // proftpd answers SIZE with 550 in ASCII mode, so the percentage is not computed.
                ftp.Config("CalculatePercentDone=false");
                ftp.TransferMode = FtpsTransferModes.tmASCII;
                ftp.RemoteFile = "down.txt";
                stream = new MemoryStream();
                ftp.SetDownloadStream(stream);
                ftp.Download();
                // ASCII mode turns each LF into CRLF on download.
                Assert.Equal("one\r\ntwo\r\n", Encoding.ASCII.GetString(stream.ToArray()));
                ftp.Config("CalculatePercentDone=true");

                ftp.TransferMode = FtpsTransferModes.tmBinary;
                // The local file already holds the first 1000 bytes. Resuming at StartByte 1000
                // completes it, and the trail shows REST 1000.
                File.WriteAllBytes(local.File("part.bin"), System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(data, 1000)));
                ftp.RemoteFile = "down.bin";
                ftp.LocalFile = local.File("part.bin");
                ftp.Overwrite = true;
                ftp.StartByte = "1000";
                ftp.Download();
                Assert.Equal(data, File.ReadAllBytes(local.File("part.bin")));
                Assert.Contains("0 REST 1000", trail);
                ftp.Logoff();
            }
        }

        [Fact]
        public void ManageFilesAndDirectories()
        {
            server.Write("old.txt", Encoding.ASCII.GetBytes("x"));
            var ftp = Client();
            ftp.Logon();
            ftp.MakeDirectory("made");
            Assert.True(Directory.Exists(server.Path("made")));
            ftp.RemotePath = "made";
            // RemotePath reads back the server's absolute path, and "/" is the user's root.
            Assert.Equal("/made", ftp.RemotePath);
            ftp.RemotePath = "..";
            Assert.Equal("/", ftp.RemotePath);
            ftp.RemoveDirectory("made");
            Assert.False(Directory.Exists(server.Path("made")));
            ftp.RemoteFile = "old.txt";
            Assert.True(ftp.FileExists);
            Assert.Equal(1, ftp.FileSize);
            ftp.RenameFile("new.txt");
            Assert.True(File.Exists(server.Path("new.txt")));
            ftp.DeleteFile("new.txt");
            Assert.False(File.Exists(server.Path("new.txt")));
            ftp.Command = "NOOP";
            Assert.StartsWith("200", ftp.LastReply);
            ftp.Logoff();
        }

        [Fact]
        public void ConfigSettingsReadAndSet()
        {
            var ftp = Client();
            // Config returns "True" or "False" for boolean settings.
            Assert.Equal("False", ftp.Config("UseEPSV"));
            ftp.Config("UseEPSV=true");
            Assert.Equal("True", ftp.Config("UseEPSV"));
            ftp.Config("PortRange=40000-40100");
            Assert.Equal("40000-40100", ftp.Config("PortRange"));
            using (var dir = new TempDir())
            {
                // A trace file name with no extension; each data connection's trace is named after it.
                ftp.Config("SocketTraceParams=" + dir.File("trace"));
                ftp.Logon();
                ftp.ListDirectory();
                Assert.Contains("0 EPSV", trail);
                ftp.Logoff();
            }
        }

        [Fact]
        public void AbortAndInterruptStopADownload()
        {
            using (var local = new TempDir())
            {
                // Written straight to disk, so the 1 MB MaxStoreFileSize, which limits only FTP
                // uploads, does not apply.
                server.Write("slow.bin", Data(10000000));
                var ftp = Client();
                ftp.Logon();
                ftp.RemoteFile = "slow.bin";
                ftp.LocalFile = local.File("slow.bin");
                Thread aborter = null;
                ftp.OnTransfer += (s, e) =>
                {
                    // Abort is started once, from another thread. Sleep(1) slows the transfer so
                    // ABOR arrives before 10,000,000 bytes are through.
                    if (aborter == null)
                    {
                        aborter = new Thread(() => ftp.Abort());
                        aborter.Start();
                    }
                    Thread.Sleep(1);
                };
                try { ftp.Download(); } catch (SynoVelFtpsException) { }
                aborter.Join();
                Assert.Contains("0 ABOR", trail);
                Assert.True(new FileInfo(local.File("slow.bin")).Length < 10000000);
                // After ABOR the control connection still takes commands.
                ftp.Command = "NOOP";
                Assert.StartsWith("200", ftp.LastReply);

                ftp = Client();
                ftp.Logon();
                ftp.RemoteFile = "slow.bin";
                ftp.LocalFile = local.File("slow2.bin");
                // Interrupt from inside OnTransfer ends Download with 301 and leaves the component
                // idle.
                ftp.OnTransfer += (s, e) => ftp.Interrupt();
                var error = Assert.Throws<SynoVelFtpsException>(() => ftp.Download());
                Assert.Equal(301, error.Code);
                Assert.True(ftp.Idle);
                ftp.Dispose();
            }
        }

        [Fact]
        public void PassiveAndActiveDataConnections()
        {
            using (var local = new TempDir())
            {
                byte[] data = Data(100000);
                server.Write("both.bin", data);
                var ftp = Client();
                ftp.Logon();
                foreach (bool passive in new[] { true, false })
                {
                    ftp.Passive = passive;
                    ftp.RemoteFile = "both.bin";
                    ftp.LocalFile = local.File(passive + ".bin");
                    ftp.Download();
                    Assert.Equal(data, File.ReadAllBytes(local.File(passive + ".bin")));
                }
                Assert.Contains(trail, line => line.StartsWith("0 PASV"));
                // Active mode announces the loopback address.
                Assert.Contains(trail, line => line.StartsWith("0 PORT 127,0,0,1,"));
                ftp.Logoff();
            }
        }

        [Fact]
        public void ErrorRepliesLeaveTheSessionUsable()
        {
            var ftp = Client();
            ftp.Logon();
            var error = Assert.Throws<SynoVelFtpsException>(() => ftp.DeleteFile("missing.txt"));
            Assert.Equal(141, error.Code);
            Assert.StartsWith("FTP protocol error: 550", error.Message);
            ftp.SetUploadStream(new MemoryStream(Encoding.ASCII.GetBytes("x")));
            ftp.RemoteFile = "nodir/x.txt";
            Assert.Throws<SynoVelFtpsException>(() => ftp.Upload());
            // Only the next 550 is ignored; the second delete throws again.
            ftp.Config("IgnorableErrors=550");
            ftp.DeleteFile("missing.txt");
            Assert.Throws<SynoVelFtpsException>(() => ftp.DeleteFile("missing.txt"));
            ftp.Command = "NOOP";
            Assert.StartsWith("200", ftp.LastReply);
            ftp.Logoff();
        }

        [Fact]
        public void RefusedPassiveTransfersEndWithTheServersReply()
        {
            var ftp = Client();
            ftp.Passive = true;
            ftp.Config("CalculatePercentDone=false");
            ftp.Logon();
            var watch = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < 10; i++)
            {
                ftp.SetUploadStream(new MemoryStream(Data(100)));
                ftp.RemoteFile = "nodir/x.txt";
                Assert.StartsWith("FTP protocol error: 550", Assert.Throws<SynoVelFtpsException>(() => ftp.Upload()).Message);
                ftp.SetDownloadStream(new MemoryStream());
                ftp.RemoteFile = "missing.bin";
                Assert.StartsWith("FTP protocol error: 550", Assert.Throws<SynoVelFtpsException>(() => ftp.Download()).Message);
            }
            // Each refusal must end on the 550 reply, and all twenty together must take less than
            // one Timeout.
            Assert.True(watch.Elapsed.TotalSeconds < ftp.Timeout);
            ftp.Logoff();
        }

        [Fact]
        public void MultiLineRepliesEndAtTheirLastLine()
        {
            var ftp = Client();
            ftp.Logon();
            ftp.Command = "FEAT";
            // The intermediate lines carry "211-"; LastReply is only the final "211 " line.
            Assert.StartsWith("211 ", ftp.LastReply);
            Assert.Contains(trail, line => line.StartsWith("1 211-"));
            ftp.Command = "HELP";
            Assert.StartsWith("214 ", ftp.LastReply);
            ftp.Command = "NOOP";
            Assert.StartsWith("200", ftp.LastReply);
            ftp.Logoff();
        }

        // Listing lines the FTP client parses, as servers other than proftpd write them.
        [Theory]
        [InlineData("drwxr-xr-x   2 user group     4096 Jan  5 10:00 docs", "docs", true, 4096L, "Jan 5 10:00")]
        [InlineData("-rw-r--r--   1 owner   5000000000 Feb 29  2024 big file.iso", "big file.iso", false, 5000000000L, "Feb 29 2024")]
        [InlineData("-rw-r--r-- 1 1000 1000 77 Mar  1 09:30 a.txt", "a.txt", false, 77L, "Mar 1 09:30")]
        [InlineData("01-05-24  10:00AM       <DIR>          Reports", "Reports", true, 0L, "01-05-24 10:00AM")]
        [InlineData("01-05-24  02:15PM             1,234,567 data file.csv", "data file.csv", false, 1234567L, "01-05-24 02:15PM")]
        public void ListingFormats(string line, string name, bool isDir, long size, string time)
        {
            // The theory's lines come from other servers' listing styles: sizes beyond int range,
            // <DIR> entries with size 0, comma-grouped sizes, and runs of spaces in the time
            // collapsed to one.
            var ftp = Client();
            FtpsDirListEventArgs entry = null;
            ftp.OnDirList += (s, e) => entry = e;
            // obj is non-public, so it is reached by reflection, and renaming it breaks this test
            // only at run time.
            object engine = typeof(Ftps).GetField("obj", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ftp);
            // The overload is chosen by its (string, bool) signature; the entry checked is the one
            // OnDirList raises during the call.
            engine.GetType().GetMethod("a", BindingFlags.Instance | BindingFlags.Public, null, new[] { typeof(string), typeof(bool) }, null).Invoke(engine, new object[] { line, true });
            Assert.Equal(line, entry.DirEntry);
            Assert.Equal(name, entry.FileName);
            Assert.Equal(isDir, entry.IsDir);
            Assert.Equal(size, entry.FileSize);
            Assert.Equal(time, entry.FileTime);
        }
    }
}
