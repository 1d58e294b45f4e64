using System;
using System.Diagnostics;
using System.IO;

namespace SynoVel.Tests
{
    // Debian's proftpd on 127.0.0.1 for the Ftps tests: user "tester" (password "secret") with a
    // temporary root and uploads up to 1 MB, plain FTP; with tls, mod_tls on a certificate made for the run (explicit AUTH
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
            int uid, gid;
            // When Owner returns true, proftpd runs as nobody/nogroup. Either way, the uid and gid
            // go into the passwd line.
            string runAs = TestProcesses.Owner(Root, out uid, out gid) ? "User nobody\nGroup nogroup\n" : "";
            // passwd fields are name:hash:uid:gid:gecos:home:shell. The home is Root, which
            // DefaultRoot ~ makes "/". /bin/false is accepted because RequireValidShell is off.
            File.WriteAllText(dir.File("passwd"), User + ":" + PasswordHash + ":" + uid + ":" + gid + "::" + Root + ":/bin/false\n");
            File.WriteAllText(dir.File("group"), "ftp:x:" + gid + ":\n");
            TestProcesses.Run("chmod", "600 " + dir.File("passwd") + " " + dir.File("group"));
            string conf = "ServerType standalone\nDefaultServer on\nPort " + Port + "\nDefaultAddress 127.0.0.1\nSocketBindTight on\nUseIPv6 off\n" + runAs +
                "PidFile " + dir.File("proftpd.pid") + "\nScoreboardFile " + dir.File("scoreboard") + "\nDelayTable none\nWtmpLog off\nTransferLog none\n" +
                "SystemLog " + dir.File("system.log") + "\nUseReverseDNS off\n";
            // Users and file rules, for the server and for its implicit TLS host.
            string users = "AuthOrder mod_auth_file.c\nAuthUserFile " + dir.File("passwd") + "\nAuthGroupFile " + dir.File("group") +
                "\nRequireValidShell off\nDefaultRoot ~\nAllowOverwrite on\nAllowStoreRestart on\nAllowRetrieveRestart on\nUmask 022\nMaxStoreFileSize 1 Mb\n";
            conf += users;
            if (tls)
            {
                // Without tls, ImplicitPort stays 0.
                ImplicitPort = TestPorts.Free();
                // -nodes leaves the key unencrypted so proftpd can load it without a passphrase.
                // The clients accept exactly this certificate.
                TestProcesses.Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=127.0.0.1 -keyout " + dir.File("key.pem") + " -out " + dir.File("cert.pem"));
                string tlsConf = "TLSEngine on\nTLSRSACertificateFile " + dir.File("cert.pem") + "\nTLSRSACertificateKeyFile " + dir.File("key.pem") +
                    "\nTLSOptions NoSessionReuseRequired\nTLSRequired off\nTLSLog " + dir.File("tls.log") + "\n";
                // mod_tls must be loaded before any TLS directive, so those lines go first. The
                // implicit host repeats the TLS lines with UseImplicitSSL added.
                conf = "ModulePath /usr/lib/proftpd\nLoadModule mod_tls.c\n" + conf + tlsConf +
                    "<VirtualHost 127.0.0.1>\nPort " + ImplicitPort + "\n" + tlsConf.Replace("NoSessionReuseRequired", "NoSessionReuseRequired UseImplicitSSL") +
                    users + "</VirtualHost>\n";
            }
            File.WriteAllText(dir.File("proftpd.conf"), conf);
            // The ports passed are the ones this configuration listens on.
            process = TestProcesses.Start("proftpd", "-n -q -c " + dir.File("proftpd.conf"), tls ? new[] { Port, ImplicitPort } : new[] { Port });
        }

        // The certificate the server presents (PEM), with tls.
        public string CertificateFile { get { return dir.File("cert.pem"); } }

        public byte[] Read(string name) { return File.ReadAllBytes(Path(name)); }

        public void Write(string name, byte[] data)
        {
            File.WriteAllBytes(Path(name), data);
            // World-writable, so the FTP user can overwrite or delete the file whatever user
            // proftpd runs as.
            TestProcesses.Run("chmod", "666 " + Path(name));
        }

        public void Dispose()
        {
            TestProcesses.Stop(process);
            dir.Dispose();
        }
    }
}
