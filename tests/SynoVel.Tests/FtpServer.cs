using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SynoVel.Tests
{
    // Debian's proftpd on 127.0.0.1 for the Ftps tests: user "tester" (password "secret") with a
    // temporary root, plain FTP; with tls, mod_tls on a certificate made for the run (explicit AUTH
    // TLS on Port, implicit TLS on ImplicitPort).
    public sealed class FtpServer : IDisposable
    {
        public const string User = "tester", Password = "secret";
        // SHA-512 crypt of Password.
        const string PasswordHash = "$6$synovel$vjJHgohBfl3fpZG47ltmLJ1jECz0Aloa.ZJHX6Q01Mn43RM52A/KsIBm7IvabPkFSwgtg2jlN74.sTbysIJ.Y1";

        readonly TempDir dir = new TempDir();
        readonly Process process;
        public readonly int Port = TestPorts.Free(), ImplicitPort;
        public string Root { get { return dir.File("root"); } }
        public string Path(string name) { return System.IO.Path.Combine(Root, name); }

        public FtpServer(bool tls = false)
        {
            Directory.CreateDirectory(Root);
            int uid = int.Parse(Run("id", "-u")), gid = int.Parse(Run("id", "-g"));
            string runAs = "";
            if (uid == 0)
            {
                uid = gid = 65534;
                runAs = "User nobody\nGroup nogroup\n";
                Run("chown", "65534:65534 " + Root);
            }
            File.WriteAllText(dir.File("passwd"), User + ":" + PasswordHash + ":" + uid + ":" + gid + "::" + Root + ":/bin/false\n");
            File.WriteAllText(dir.File("group"), "ftp:x:" + gid + ":\n");
            Run("chmod", "600 " + dir.File("passwd") + " " + dir.File("group"));
            string conf = "ServerType standalone\nDefaultServer on\nPort " + Port + "\nDefaultAddress 127.0.0.1\nSocketBindTight on\nUseIPv6 off\n" + runAs +
                "PidFile " + dir.File("proftpd.pid") + "\nScoreboardFile " + dir.File("scoreboard") + "\nDelayTable none\nWtmpLog off\nTransferLog none\n" +
                "SystemLog " + dir.File("system.log") + "\nUseReverseDNS off\nAuthOrder mod_auth_file.c\nAuthUserFile " + dir.File("passwd") +
                "\nAuthGroupFile " + dir.File("group") + "\nRequireValidShell off\nDefaultRoot ~\nAllowOverwrite on\nAllowStoreRestart on\n" +
                "AllowRetrieveRestart on\nUmask 022\n";
            if (tls)
            {
                ImplicitPort = TestPorts.Free();
                Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=127.0.0.1 -keyout " + dir.File("key.pem") + " -out " + dir.File("cert.pem"));
                string tlsConf = "TLSEngine on\nTLSRSACertificateFile " + dir.File("cert.pem") + "\nTLSRSACertificateKeyFile " + dir.File("key.pem") +
                    "\nTLSOptions NoSessionReuseRequired\nTLSRequired off\nTLSLog " + dir.File("tls.log") + "\n";
                conf = "ModulePath /usr/lib/proftpd\nLoadModule mod_tls.c\n" + conf + tlsConf +
                    "<VirtualHost 127.0.0.1>\nPort " + ImplicitPort + "\n" + tlsConf.Replace("NoSessionReuseRequired", "NoSessionReuseRequired UseImplicitSSL") +
                    "AuthOrder mod_auth_file.c\nAuthUserFile " + dir.File("passwd") + "\nAuthGroupFile " + dir.File("group") +
                    "\nRequireValidShell off\nDefaultRoot ~\nAllowOverwrite on\nAllowStoreRestart on\nAllowRetrieveRestart on\nUmask 022\n</VirtualHost>\n";
            }
            File.WriteAllText(dir.File("proftpd.conf"), conf);
            process = Process.Start(new ProcessStartInfo("proftpd", "-n -q -c " + dir.File("proftpd.conf")) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            foreach (int port in tls ? new[] { Port, ImplicitPort } : new[] { Port })
            {
                for (int tries = 0; ; tries++)
                {
                    try { using (var probe = new TcpClient("127.0.0.1", port)) break; }
                    catch (SocketException) when (tries < 100 && !process.HasExited) { Thread.Sleep(50); }
                }
            }
        }

        // The certificate the server presents (PEM), with tls.
        public string CertificateFile { get { return dir.File("cert.pem"); } }

        public byte[] Read(string name) { return File.ReadAllBytes(Path(name)); }

        public void Write(string name, byte[] data)
        {
            File.WriteAllBytes(Path(name), data);
            Run("chmod", "666 " + Path(name));
        }

        static string Run(string file, string arguments)
        {
            var p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            string output = p.StandardOutput.ReadToEnd();
            p.StandardError.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                Run("kill", process.Id.ToString());
                process.WaitForExit(5000);
            }
            dir.Dispose();
        }
    }
}
