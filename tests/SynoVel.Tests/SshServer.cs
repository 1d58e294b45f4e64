using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;

namespace SynoVel.Tests
{
    // Debian's openssh-server on 127.0.0.1 for the Sftp tests: its own config and RSA host key,
    // the SFTP subsystem starting in Root, and the system user "synoveltest" (password
    // "Secret123", created when missing; needs root) who may also log on with the key in UserKey.
    // Only the algorithms the SSH transport speaks are added to OpenSSH's defaults.
    public sealed class SshServer : IDisposable
    {
        public const string User = "synoveltest", Password = "Secret123";

        readonly TempDir dir = new TempDir();
        readonly Process process;
        public readonly int Port = TestPorts.Free();
        public string Root { get { return dir.File("root"); } }
        public string Path(string name) { return System.IO.Path.Combine(Root, name); }
        public byte[] Read(string name) { return File.ReadAllBytes(Path(name)); }
        // The client's private key (PEM) and the server's public host key (OpenSSH line).
        public string UserKey { get { return dir.File("user_rsa"); } }
        public string HostKey { get { return dir.File("host_rsa.pub"); } }

        public SshServer()
        {
            if (TestProcesses.Run("id", "-u") != "0")
                throw new InvalidOperationException("The Sftp tests start sshd and create a test user, which needs root.");
            if (TestProcesses.Run("id", "-u " + User).Length == 0)
                TestProcesses.Run("useradd", "-M -d /nonexistent -s /bin/sh " + User);
            TestProcesses.Run("sh", "-c \"echo '" + User + ":" + Password + "' | chpasswd\"");
            Directory.CreateDirectory("/run/sshd");
            Directory.CreateDirectory(Root);
            TestProcesses.Run("chown", User + " " + Root);
            TestProcesses.Run("ssh-keygen", "-q -t rsa -b 2048 -m PEM -N \"\" -f " + dir.File("host_rsa"));
            TestProcesses.Run("ssh-keygen", "-q -t rsa -b 2048 -m PEM -N \"\" -f " + UserKey);
            File.Copy(UserKey + ".pub", dir.File("authorized_keys"));
            File.WriteAllText(dir.File("sshd_config"),
                "Port " + Port + "\nListenAddress 127.0.0.1\nHostKey " + dir.File("host_rsa") + "\nPidFile " + dir.File("sshd.pid") +
                "\nUsePAM yes\nStrictModes no\nPasswordAuthentication yes\nKbdInteractiveAuthentication yes\nAuthorizedKeysFile " +
                dir.File("authorized_keys") + "\nKexAlgorithms +diffie-hellman-group14-sha1,diffie-hellman-group1-sha1\n" +
                "HostKeyAlgorithms +ssh-rsa,ssh-dss\nPubkeyAcceptedAlgorithms +ssh-rsa,ssh-dss\nCiphers +aes256-cbc,aes128-cbc,3des-cbc\n" +
                "MACs +hmac-sha1,hmac-md5\nSubsystem sftp internal-sftp -d " + Root + " -u 022\n");
            process = TestProcesses.Start("/usr/sbin/sshd", "-D -e -f " + dir.File("sshd_config"), Port);
        }

        // Ends the sessions the server forked, with their children (the connections drop); the
        // server goes on.
        public void DropSessions()
        {
            var parents = new Dictionary<int, int>();
            foreach (string entry in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(System.IO.Path.GetFileName(entry), out pid)) continue;
                try
                {
                    string stat = File.ReadAllText(entry + "/stat");
                    parents[pid] = int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
                }
                catch (IOException) { }
            }
            var sessions = new List<int> { process.Id };
            for (int index = 0; index < sessions.Count; index++)
                sessions.AddRange(parents.Where(p => p.Value == sessions[index]).Select(p => p.Key));
            foreach (int pid in sessions.Skip(1))
                TestProcesses.Run("kill", "-9 " + pid);
        }

        public void Dispose()
        {
            if (!process.HasExited) DropSessions();
            TestProcesses.Stop(process);
            dir.Dispose();
        }
    }
}
