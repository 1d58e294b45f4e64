using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SynoVel.Tests
{
    // Mail on 127.0.0.1 for the AS1 tests: Debian's aiosmtpd (TestData/maildrop.py) takes SMTP on
    // SmtpPort and drops each message into the recipient's Maildir; Debian's dovecot serves those
    // Maildirs over POP3 on PopPort. Users "alice" and "bob" (passwords Password(user)), addresses
    // user@localhost.
    sealed class MailServer : IDisposable
    {
        /// <summary>
        /// The passwords are fixed strings built from the user name, so a test can work out any
        /// user's password without the server, e.g. "alice" gives "alice-secret".
        /// </summary>
        public static readonly string[] Users = { "alice", "bob" };
        public static string Password(string user) { return user + "-secret"; }

        readonly TempDir dir = new TempDir();
        readonly Process smtp, dovecot;
        /// <summary>
        /// Both ports are taken before the constructor runs, so the config files and the start
        /// commands below can already use them.
        /// </summary>
        public readonly int SmtpPort = TestPorts.Free(), PopPort = TestPorts.Free();
        string Mail { get { return dir.File("mail"); } }

        public MailServer()
        {
            Directory.CreateDirectory(Mail);
            Directory.CreateDirectory(dir.File("run"));
            int uid, gid;
            string asUser = "";
            // When TestProcesses.Owner reports false, dovecot's internal and login users are set
            // to the account running the tests (from id -un). The uid and gid written to the users
            // file still come from Owner's out values.
            if (!TestProcesses.Owner(Mail, out uid, out gid))
            {
                string me = TestProcesses.Run("id", "-un");
                asUser = "default_internal_user = " + me + "\ndefault_login_user = " + me + "\n";
            }
            // One passwd-file line per user: name, {PLAIN} password, uid, gid, an empty field,
            // home and an empty field, e.g.
            // "alice:{PLAIN}alice-secret:<uid>:<gid>::<mail>/alice::".
            File.WriteAllText(dir.File("users"), string.Concat(Users.Select(u =>
                u + ":{PLAIN}" + Password(u) + ":" + uid + ":" + gid + "::" + Path.Combine(Mail, u) + "::\n")));
            // ssl = no with disable_plaintext_auth = no lets the tests log in with clear passwords
            // over plain POP3, and port 0 turns the pop3s listener off. %n is the user part of the
            // login, so "alice" and "alice@localhost" reach the same Maildir.
            File.WriteAllText(dir.File("dovecot.conf"), "protocols = pop3\nlisten = 127.0.0.1\nbase_dir = " + dir.File("run") +
                "\nstate_dir = " + dir.File("run") + "\nlog_path = " + dir.File("dovecot.log") + "\nssl = no\ndisable_plaintext_auth = no\n" +
                "auth_mechanisms = plain login cram-md5 apop\nfirst_valid_uid = 1\n" + asUser +
                "mail_location = maildir:" + Mail + "/%n/Maildir\nservice pop3-login {\n  inet_listener pop3 {\n    port = " + PopPort +
                "\n  }\n  inet_listener pop3s {\n    port = 0\n  }\n}\npassdb {\n  driver = passwd-file\n  args = scheme=PLAIN username_format=%n " +
                dir.File("users") + "\n}\nuserdb {\n  driver = passwd-file\n  args = username_format=%n " + dir.File("users") + "\n}\n");
            // -F keeps dovecot in the foreground, so the returned Process is the server itself and
            // Stop can end it.
            dovecot = TestProcesses.Start("/usr/sbin/dovecot", "-F -c " + dir.File("dovecot.conf"), PopPort);
            // maildrop.py gets the mail root, the SMTP port, the uid and one user:password pair
            // per user, in that order.
            smtp = TestProcesses.Start("/usr/bin/python3", TestFiles.Data("maildrop.py") + " " + Mail + " " + SmtpPort + " " + uid + " " +
                string.Join(" ", Users.Select(u => u + ":" + Password(u))), SmtpPort);
        }

        // The messages in a user's Maildir as the SMTP server stored them (CRLF line ends), oldest first.
        public List<string> Messages(string user)
        {
            string box = Path.Combine(Mail, user, "Maildir");
            // A user who has no new or cur folder yet gets an empty list. Code page 28591 maps
            // each byte to one char, so bytes outside ASCII come back unchanged.
            return new[] { "new", "cur" }.Select(d => Path.Combine(box, d)).Where(Directory.Exists)
                .SelectMany(Directory.GetFiles).OrderBy(File.GetLastWriteTimeUtc)
                .Select(f => File.ReadAllText(f, System.Text.Encoding.GetEncoding(28591)).Replace("\n", "\r\n")).ToList();
        }

        public void Dispose()
        {
            // Both servers are stopped before the directory holding their files and sockets is
            // deleted.
            TestProcesses.Stop(smtp);
            TestProcesses.Stop(dovecot);
            dir.Dispose();
        }
    }
}
