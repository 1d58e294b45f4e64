using System;
using System.ComponentModel;
using System.IO;
using nsoftware.SynoVel;
using Xunit;

namespace SynoVel.Tests
{
    public class ProfilemgrTests
    {
        [Fact]
        public void PublicCallWithoutLicenceFails()
        {
            var mgr = new Profilemgr();
            Assert.Throws<LicenseException>(() => mgr.SaveProfile("self"));
        }

        [Fact]
        public void OwnProfileRoundTrips()
        {
            using (var dir = new TempDir())
            {
                var mgr = Licensed.Pass(new Profilemgr());
                mgr.DataDir = dir.Path;
                mgr.SetProperty("Email", "me@example.test");
                mgr.SaveProfile("self");
                Assert.True(File.Exists(dir.File("me.cfg")));
                var other = Licensed.Pass(new Profilemgr());
                other.DataDir = dir.Path;
                other.LoadProfile("self");
                Assert.Equal("me@example.test", other.GetProperty("Email"));
            }
        }
    }
}
