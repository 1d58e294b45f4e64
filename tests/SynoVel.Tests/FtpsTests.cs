using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using nsoftware.SynoVel;
using Xunit;
using Xunit.Abstractions;

namespace SynoVel.Tests
{
    public class FtpsTests
    {
        readonly ITestOutputHelper output;
        public FtpsTests(ITestOutputHelper output) { this.output = output; }

        Ftps Client(FtpServer server)
        {
            var ftp = Licensed.Pass(new Ftps());
            ftp.RemoteHost = "127.0.0.1";
            ftp.RemotePort = server.Port;
            ftp.User = FtpServer.User;
            ftp.Password = FtpServer.Password;
            ftp.SSLStartMode = FtpsSSLStartModes.sslNone;
            ftp.Timeout = 10;
            ftp.OnPITrail += (s, e) => output.WriteLine(e.Direction + " " + e.Message);
            return ftp;
        }

        [Fact]
        public void Smoke()
        {
            using (var server = new FtpServer())
            {
                server.Write("a.txt", Encoding.ASCII.GetBytes("hello\r\n"));
                var ftp = Client(server);
                ftp.OnConnectionStatus += (s, e) => output.WriteLine("CS " + e.ConnectionEvent + " " + e.StatusCode);
                ftp.OnDirList += (s, e) => output.WriteLine("DL " + e.DirEntry + "|" + e.FileName + "|" + e.FileSize);
                ftp.Logon();
                ftp.ListDirectoryLong();
                ftp.Logoff();
            }
        }
    }
}
