using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using nsoftware.SynoVel;
using Xunit;

namespace SynoVel.Tests
{
    public class SftpTests : IClassFixture<SshServer>
    {
        readonly SshServer server;

        public SftpTests(SshServer server) { this.server = server; }

        Sftp Client(SftpSSHAuthModes mode = SftpSSHAuthModes.amPassword)
        {
            var sftp = Licensed.Pass(new Sftp());
            sftp.SSHUser = SshServer.User;
            sftp.SSHPassword = SshServer.Password;
            sftp.SSHAuthMode = mode;
            sftp.Timeout = 20;
            // Pins the server's public key file, so logon succeeds without handling the server
            // authentication event.
            sftp.SSHAcceptServerHostKey = new Certificate(CertStoreTypes.cstSSHPublicKey, File.ReadAllBytes(server.HostKey), "", "*");
            return sftp;
        }

        Sftp LoggedOn()
        {
            var sftp = Client();
            sftp.SSHLogon("127.0.0.1", server.Port);
            return sftp;
        }

        [Fact]
        public void LogonWithPasswordAndPublicKey()
        {
            // No host key is pinned here, so the handler below must set Accept or logon fails.
            var sftp = Licensed.Pass(new Sftp());
            sftp.SSHUser = SshServer.User;
            sftp.SSHPassword = SshServer.Password;
            var status = new List<string>();
            string fingerprint = null, algorithm = null;
            byte[] shown = null;
            sftp.OnSSHStatus += (s, e) => status.Add(e.Message);
            sftp.OnSSHServerAuthentication += (s, e) => { shown = e.HostKeyB; fingerprint = e.Fingerprint; algorithm = e.KeyAlgorithm; e.Accept = true; };
            sftp.SSHLogon("127.0.0.1", server.Port);
            Assert.True(sftp.Connected);
            Assert.Equal("ssh-rsa", algorithm);
            // The key file reads "ssh-rsa <base64> ...", and the second field is the raw key blob.
            byte[] hostKey = Convert.FromBase64String(File.ReadAllText(server.HostKey).Split(' ')[1]);
            Assert.Equal(hostKey, shown);
            // The fingerprint is the MD5 of that blob as lowercase hex pairs joined by colons,
            // e.g. "3f:a0:...".
            Assert.Equal(BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(hostKey)).Replace('-', ':').ToLower(), fingerprint);
            Assert.Contains("Key exchange complete.", status);
            Assert.Contains("User authentication succeeded.", status);
            Assert.Equal(server.Root, sftp.RemotePath);
            sftp.SSHLogoff();
            Assert.False(sftp.Connected);

            var keyed = Client(SftpSSHAuthModes.amPublicKey);
            // The password is blanked so a successful logon can only come from the key.
            keyed.SSHPassword = "";
            keyed.SSHCert = new Certificate(CertStoreTypes.cstPEMKeyFile, server.UserKey, "", "*");
            keyed.SSHLogon("127.0.0.1", server.Port);
            Assert.True(keyed.Connected);
            keyed.SSHLogoff();

            var prompted = Client(SftpSSHAuthModes.amKeyboardInteractive);
            string prompt = null;
            prompted.OnSSHKeyboardInteractive += (s, e) => { prompt = e.Prompt; e.Response = SshServer.Password; };
            // Blank again, so the password reaches the server only as the prompt's response.
            prompted.SSHPassword = "";
            prompted.SSHLogon("127.0.0.1", server.Port);
            Assert.Contains("Password", prompt);
            prompted.SSHLogoff();
        }

        [Fact]
        public void RefusedHostKeyEndsLogon()
        {
            var sftp = Licensed.Pass(new Sftp());
            sftp.SSHUser = SshServer.User;
            sftp.SSHPassword = SshServer.Password;
            bool asked = false;
            // Accept is left unset, which refuses the key and ends the logon with an exception.
            sftp.OnSSHServerAuthentication += (s, e) => asked = true;
            var error = Assert.Throws<SynoVelSftpException>(() => sftp.SSHLogon("127.0.0.1", server.Port));
            Assert.True(asked);
            Assert.Equal(1030, error.Code);
            Assert.False(sftp.Connected);
        }

        [Fact]
        public void ListDirectory()
        {
            Directory.CreateDirectory(server.Path("list/sub"));
            File.WriteAllText(server.Path("list/a.txt"), "12345");
            File.WriteAllText(server.Path("list/b.dat"), "1");
            File.SetLastWriteTimeUtc(server.Path("list/a.txt"), new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc));
            var sftp = LoggedOn();
            var events = new List<SftpDirListEventArgs>();
            sftp.OnDirList += (s, e) => events.Add(e);
            // A relative path is resolved against the current one and read back as absolute.
            sftp.RemotePath = "list";
            Assert.Equal(server.Path("list"), sftp.RemotePath);
            sftp.ListDirectory();
            // Listing order is not guaranteed, hence the sort; "." and ".." are not reported.
            Assert.Equal(new[] { "a.txt", "b.dat", "sub" }, events.Select(e => e.FileName).OrderBy(n => n));
            var a = events.Single(e => e.FileName == "a.txt");
            Assert.Equal(5, a.FileSize);
            Assert.False(a.IsDir);
            // FileTime is local time in MM/dd/yyyy HH:mm:ss, so the UTC stamp is converted first.
            Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc).ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"), a.FileTime);
            Assert.Contains("a.txt", a.DirEntry);
            Assert.StartsWith("-rw", a.DirEntry);
            Assert.True(events.Single(e => e.FileName == "sub").IsDir);
            Assert.Equal(3, sftp.DirList.Count);

            // A wildcard in RemoteFile filters the listing, leaving out b.dat and sub.
            sftp.RemoteFile = "*.txt";
            sftp.ListDirectory();
            Assert.Equal("a.txt", sftp.DirList.Single().FileName);
            Assert.Equal(5, sftp.DirList[0].FileSize);
            sftp.SSHLogoff();
        }

        [Fact]
        public void TransfersFromFilesAndStreams()
        {
            using (var local = new TempDir())
            {
                byte[] data = FtpsTests.Data(300000);
                File.WriteAllBytes(local.File("up.bin"), data);
                var sftp = LoggedOn();
                var directions = new List<string>();
                long transferred = 0;
                int percent = 0;
                sftp.OnStartTransfer += (s, e) => directions.Add("start" + e.Direction);
                sftp.OnEndTransfer += (s, e) => directions.Add("end" + e.Direction);
                sftp.OnTransfer += (s, e) => { transferred = e.BytesTransferred; percent = e.PercentDone; };

                sftp.LocalFile = local.File("up.bin");
                sftp.RemoteFile = "up.bin";
                sftp.Upload();
                Assert.Equal(data, server.Read("up.bin"));
                Assert.Equal(300000, transferred);
                Assert.Equal(100, percent);
                // The remote file now exists and Overwrite is still off, so a repeat upload
                // throws.
                Assert.Equal(148, Assert.Throws<SynoVelSftpException>(() => sftp.Upload()).Code);

                sftp.SetUploadStream(new MemoryStream(Encoding.ASCII.GetBytes("tail")));
                sftp.Append();
                Assert.Equal(data.Concat(Encoding.ASCII.GetBytes("tail")), server.Read("up.bin"));

                // Clearing the stream makes LocalFile the source or target again.
                sftp.SetUploadStream(null);
                sftp.LocalFile = local.File("down.bin");
                sftp.Download();
                Assert.Equal(server.Read("up.bin"), File.ReadAllBytes(local.File("down.bin")));
                // The local file now exists, so a repeat download throws the same way.
                Assert.Equal(148, Assert.Throws<SynoVelSftpException>(() => sftp.Download()).Code);

                var stream = new MemoryStream();
                sftp.SetDownloadStream(stream);
                // The remote file is 300000 + 4 bytes, so starting at 299990 yields 10 data bytes
                // plus "tail" = 14.
                sftp.StartByte = 299990;
                sftp.Download();
                Assert.Equal(data.Skip(299990).Concat(Encoding.ASCII.GetBytes("tail")), stream.ToArray());
                Assert.Equal(14, transferred);

                sftp.SetDownloadStream(null);
                sftp.Overwrite = true;
                sftp.StartByte = 0;
                // With Overwrite on, the upload replaces the file rather than appending, shrinking
                // it to 3 bytes.
                sftp.SetUploadStream(new MemoryStream(Encoding.ASCII.GetBytes("new")));
                sftp.Upload();
                Assert.Equal("new", Encoding.ASCII.GetString(server.Read("up.bin")));
                // 0 marks uploads (Append included) and 1 downloads, one start/end pair per
                // transfer.
                Assert.Equal(new[] { "start0", "end0", "start0", "end0", "start1", "end1", "start1", "end1", "start0", "end0" }, directions);
                sftp.SSHLogoff();
            }
        }

        [Fact]
        public void FileAndDirectoryOperations()
        {
            var sftp = LoggedOn();
            sftp.MakeDirectory("ops");
            Assert.True(Directory.Exists(server.Path("ops")));
            sftp.RemoteFile = "ops/f.txt";
            sftp.SetUploadStream(new MemoryStream(Encoding.ASCII.GetBytes("abc")));
            sftp.Upload();
            Assert.True(sftp.FileExists);
            var attributes = sftp.FileAttributes;
            Assert.Equal(3, attributes.Size);
            Assert.Equal(SFTPFileTypes.sftRegular, attributes.FileType);
            Assert.False(attributes.IsDir);
            // Octal 600 is 384.
            attributes.Permissions = Convert.ToInt32("600", 8);
            // 1500000000 Unix seconds is 2017-07-14 02:40:00 UTC, checked below.
            attributes.ModifiedTime = 1500000000;
            sftp.FileAttributes = attributes;
            sftp.UpdateFileAttributes();
            Assert.Equal(Convert.ToInt32("600", 8), sftp.FileAttributes.Permissions);
            Assert.Equal(new DateTime(2017, 7, 14, 2, 40, 0, DateTimeKind.Utc), File.GetLastWriteTimeUtc(server.Path("ops/f.txt")));

            sftp.RenameFile("ops/g.txt");
            Assert.True(File.Exists(server.Path("ops/g.txt")));
            // RemoteFile still names the old path, which no longer exists.
            Assert.False(sftp.FileExists);
            sftp.DeleteFile("ops/g.txt");
            Assert.False(File.Exists(server.Path("ops/g.txt")));
            // The file is deleted first because only an empty directory can be removed.
            sftp.RemoveDirectory("ops");
            Assert.False(Directory.Exists(server.Path("ops")));
            sftp.SSHLogoff();
        }

        [Fact]
        public void ErrorsCarryTheirCodes()
        {
            var wrong = Client();
            wrong.SSHPassword = "wrong";
            Assert.Equal(1032, Assert.Throws<SynoVelSftpException>(() => wrong.SSHLogon("127.0.0.1", server.Port)).Code);
            Assert.False(wrong.Connected);

            var sftp = LoggedOn();
            sftp.RemoteFile = "missing.txt";
            sftp.SetDownloadStream(new MemoryStream());
            var missing = Assert.Throws<SynoVelSftpException>(() => sftp.Download());
            Assert.Equal(2, missing.Code);
            Assert.Equal("No such file", missing.Message);

            bool disconnected = false;
            sftp.OnDisconnected += (s, e) => disconnected = true;
            server.DropSessions();
            // Polls up to 500 times at 20 ms, about 10 seconds; DoEvents lets the dropped session
            // be noticed and the event raised.
            for (int tries = 0; tries < 500 && !disconnected; tries++) { sftp.DoEvents(); System.Threading.Thread.Sleep(20); }
            Assert.True(disconnected);
            Assert.False(sftp.Connected);
            // Once disconnected, any operation throws instead of reconnecting.
            Assert.Equal(1117, Assert.Throws<SynoVelSftpException>(() => sftp.ListDirectory()).Code);
        }

        // The engine's SSH types, reached by reflection: the packet buffer and the attributes record.
        static readonly Assembly engine = typeof(Sftp).Assembly;

        static object New(string type, params object[] args)
        {
            // NonPublic is needed because these engine constructors are not public.
            return Activator.CreateInstance(engine.GetType("nsoftware.core." + type), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }

        static object Call(object target, string method, Type[] types, params object[] args)
        {
            // Parameter types are given explicitly because the short names are overloaded, e.g.
            // "c" is called both with no arguments and with a buffer slice.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null).Invoke(target, args);
        }

        static string Hex(object buffer)
        {
            // Uppercase hex without separators, matching the expected strings below.
            return BitConverter.ToString((byte[])Call(buffer, "j", Type.EmptyTypes)).Replace("-", "");
        }

        [Fact]
        public void PacketEncodesMpintsAndStrings()
        {
            var buffer = New("ipe81jb");
            var mpint = new[] { engine.GetType("nsoftware.core.ipe81hs") };
            foreach (string value in new[] { "0", "80", "-1", "7f" })
                Call(buffer, "a", mpint, New("ipe81hs", value, 16));
            Call(buffer, "b", new[] { typeof(string) }, "ssh-rsa");
            Call(buffer, "e", new[] { typeof(int) }, -2);
            // Expected bytes, in order: zero as an mpint has length 0; 0x80 gets a leading 00 so
            // it is not read as negative; -1 is the single byte FF; 7F needs no pad; the string is
            // a 4-byte length 7 then ASCII; -2 as a uint32 is FFFFFFFE.
            Assert.Equal("00000000" + "000000020080" + "00000001FF" + "000000017F" + "000000077373682D727361" + "FFFFFFFE", Hex(buffer));

            var reader = New("ipe81jb", (byte[])Call(buffer, "j", Type.EmptyTypes));
            Assert.Equal("0", Call(Call(reader, "k", Type.EmptyTypes), "k", new[] { typeof(int) }, 16));
            Assert.Equal("80", Call(Call(reader, "k", Type.EmptyTypes), "k", new[] { typeof(int) }, 16));
            Assert.Equal("-1", Call(Call(reader, "k", Type.EmptyTypes), "k", new[] { typeof(int) }, 16));
            Call(reader, "g", Type.EmptyTypes);
            Assert.Equal("ssh-rsa", Call(reader, "h", Type.EmptyTypes));
            // The -2 written above comes back unsigned: 2^32 - 2 = 4294967294.
            Assert.Equal(4294967294L, Call(reader, "d", new[] { typeof(int) }, 4));
            // Every byte has been consumed, so one more read fails; reflection wraps the engine's
            // exception in TargetInvocationException.
            Assert.Throws<TargetInvocationException>(() => Call(reader, "d", Type.EmptyTypes));
        }

        [Fact]
        public void AttributesDecodeAndEncodeVersion3()
        {
            // flags SIZE|UIDGID|PERMISSIONS|ACMODTIME|EXTENDED, size 5, uid 1000, gid 100, mode 040755,
            // atime, mtime, one extended pair, then a trailing uint32 that must stay unread.
            byte[] record = Bytes("8000000F" + "0000000000000005" + "000003E8" + "00000064" + "000041ED" + "5F000000" + "5F000001" +
                "00000001" + "00000001" + "61" + "00000002" + "6263" + "0000002A");
            var reader = New("ipe81jb", record);
            var attributes = New("ipe81kj", reader);
            // Relies on the first non-public constructor being the one that wraps the engine's
            // record.
            var wrapped = (SFTPFileAttributes)typeof(SFTPFileAttributes).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0].Invoke(new[] { attributes });
            Assert.Equal(5, wrapped.Size);
            Assert.Equal("1000", wrapped.OwnerId);
            Assert.Equal("100", wrapped.GroupId);
            Assert.Equal(Convert.ToInt32("755", 8), wrapped.Permissions);
            // Mode 041ED holds 040000, so the type is a directory while Permissions reports only
            // 0755.
            Assert.Equal(SFTPFileTypes.sftDirectory, wrapped.FileType);
            Assert.True(wrapped.IsDir);
            Assert.Equal(0x5F000001, wrapped.ModifiedTime);
            // The trailing 0x2A is still there, showing the record stopped after its one extended
            // pair.
            Assert.Equal(42, Call(reader, "d", Type.EmptyTypes));

            // Only the fields set since reading go out; permissions without the type bits.
            wrapped.Permissions = Convert.ToInt32("640", 8);
            var output = New("ipe81jb");
            Call(attributes, "a", new[] { output.GetType() }, output);
            // Flag 00000004 is permissions alone, and 0640 octal is 6*64 + 4*8 = 416 = 0x1A0, with
            // no directory type bits.
            Assert.Equal("00000004" + "000001A0", Hex(output));
            wrapped.AccessTime = 1;
            output = New("ipe81jb");
            Call(attributes, "a", new[] { output.GetType() }, output);
            // Flags 0C add ACMODTIME, which always carries both times, so the unchanged mtime
            // 5F000001 goes out beside the new atime 1.
            Assert.Equal("0000000C" + "000001A0" + "00000001" + "5F000001", Hex(output));

            wrapped.OwnerId = "alice";
            // Version 3 carries owners as numeric ids, so a non-numeric owner cannot be encoded
            // and the write throws.
            Assert.Throws<TargetInvocationException>(() => Call(attributes, "a", new[] { output.GetType() }, New("ipe81jb")));
            Assert.Equal((int)SFTPFileTypes.sftUnknown, Call(New("ipe81kj"), "b", Type.EmptyTypes));
        }

        [Fact]
        public void ZlibPacketsInflateOneByOne()
        {
            // Each packet's payload is compressed and flushed on its own, so the peer can inflate
            // it before the next one arrives; the deflate stream runs on across packets.
            var deflater = New("SshDeflater");
            var inflater = New("SshInflater");
            var chunk = new[] { typeof(byte[]), typeof(int), typeof(int) };
            // The second text repeats "first packet", so inflating it depends on the window kept
            // from the previous packet.
            foreach (string text in new[] { "first packet first packet first packet", "second packet, first packet" })
            {
                byte[] payload = Encoding.ASCII.GetBytes(text), compressed = new byte[256], inflated = new byte[256];
                Call(deflater, "b", chunk, payload, 0, payload.Length);
                int length = 0;
                do
                {
                    Call(deflater, "c", Type.EmptyTypes);
                    length += (int)Call(deflater, "a", chunk, compressed, length, compressed.Length - length);
                } while (!(bool)Call(deflater, "h", Type.EmptyTypes));
                length += (int)Call(deflater, "c", chunk, compressed, length, compressed.Length - length);
                Call(inflater, "b", chunk, compressed, 0, length);
                int count = (int)Call(inflater, "a", chunk, inflated, 0, inflated.Length);
                Assert.Equal(0, Call(inflater, "g", Type.EmptyTypes));
                Assert.Equal(text, Encoding.ASCII.GetString(inflated, 0, count));
            }
        }

        static byte[] Bytes(string hex)
        {
            // Two hex digits per byte; an odd trailing digit is dropped.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
    }
}
