using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using nsoftware.SynoVel;
using Xunit;

namespace SynoVel.Tests
{
    public class ProfilemgrTests
    {
        /// <summary>
        /// Every manager here starts with DataDir set. Without it, SaveProfile fails with 602, as
        /// ErrorsResetAndConfig shows.
        /// </summary>
        static Profilemgr Manager(string dataDir)
        {
            var mgr = Licensed.Pass(new Profilemgr());
            mgr.DataDir = dataDir;
            return mgr;
        }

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
                var mgr = Manager(dir.Path);
                mgr.SetProperty("Email", "me@example.test");
                // The profile named "self" is stored as me.cfg in DataDir.
                mgr.SaveProfile("self");
                Assert.True(File.Exists(dir.File("me.cfg")));
                var other = Manager(dir.Path);
                other.LoadProfile("self");
                Assert.Equal("me@example.test", other.GetProperty("Email"));
                Assert.Equal("me@example.test", other.Email);
            }
        }

        [Fact]
        public void PartnerProfilesAreListedLoadedAndDeleted()
        {
            using (var dir = new TempDir())
            {
                var mgr = Manager(dir.Path);
                mgr.Url = "http://acme.test/as2";
                mgr.SaveProfile("Acme Corp");
                // Reset also clears DataDir, so it must be set again before the next save.
                mgr.Reset();
                mgr.DataDir = dir.Path;
                mgr.Url = "http://beta.test/as2";
                // Partner names are used as given, spaces and "*" included. Each partner gets its
                // own folder with an Incoming subfolder.
                mgr.SaveProfile("beta*");
                Assert.True(Directory.Exists(dir.File("Acme Corp/Incoming")));

                var partners = new List<string>();
                mgr.OnPartner += (s, e) => partners.Add(e.PartnerIdentifier + "|" + e.PartnerUrl);
                mgr.ListPartners();
                // Only the set of partners is checked, not the order OnPartner reports them in.
                partners.Sort();
                Assert.Equal(new[] { "Acme Corp|http://acme.test/as2", "beta*|http://beta.test/as2" }, partners);
                Assert.Equal(2, mgr.PartnerCount);

                mgr.LoadProfile("Acme Corp");
                Assert.Equal("http://acme.test/as2", mgr.Url);
                Assert.Equal(Path.Combine(dir.Path, "Acme Corp", "Incoming"), mgr.DirIncoming);
                var properties = new Dictionary<string, string>();
                mgr.OnProperty += (s, e) => properties[e.PropName] = e.PropValue;
                mgr.ListProperties();
                // A partner profile saved with only a Url still reports Organization as its name
                // and RequestMDNSigned as "true".
                Assert.Equal("Acme Corp", properties["Organization"]);
                Assert.Equal("true", properties["RequestMDNSigned"]);
                string info = mgr.GetTPInfo("Acme Corp");
                Assert.Contains("<PartnerInfo>", info);
                Assert.Contains("<Url>http://acme.test/as2</Url>", info);

                mgr.DeleteProfile("beta*");
                partners.Clear();
                mgr.ListPartners();
                Assert.Equal(new[] { "Acme Corp|http://acme.test/as2" }, partners);
            }
        }

        [Fact]
        public void CertificatesAreSavedWithTheProfile()
        {
            using (var dir = new TempDir())
            {
                var mgr = Manager(dir.Path);
                mgr.SigningCert = TestFiles.Pfx("alice.pfx");
                mgr.EncryptionCert = new Certificate(TestFiles.Cert("bob.cer"));
                mgr.SaveProfile("self");

                var other = Manager(dir.Path);
                other.LoadProfile("self");
                Assert.Contains("CN=alice", other.SigningCert.Subject);
                // The pfx keeps its private key across save and load; the .cer certificate never
                // had one.
                Assert.True(other.SigningCert.PrivateKeyAvailable);
                Assert.Contains("CN=bob", other.EncryptionCert.Subject);
                Assert.False(other.EncryptionCert.PrivateKeyAvailable);
            }
        }

        [Fact]
        public void ErrorsResetAndConfig()
        {
            using (var dir = new TempDir())
            {
                var mgr = Licensed.Pass(new Profilemgr());
                Assert.Equal(602, Assert.Throws<SynoVelProfilemgrException>(() => mgr.SaveProfile("self")).Code);
                // A DataDir that does not exist is refused with 601, and the valid one is set
                // right after.
                Assert.Equal(601, Assert.Throws<SynoVelProfilemgrException>(() => mgr.DataDir = dir.File("missing")).Code);
                mgr.DataDir = dir.Path;
                Assert.Equal(606, Assert.Throws<SynoVelProfilemgrException>(() => mgr.LoadProfile("nobody")).Code);
                Assert.NotEqual("", mgr.Config("NodeID"));
                mgr.Email = "x@example.test";
                mgr.Reset();
                // After Reset, DataDir reads as "" while Email reads as null.
                Assert.Equal("", mgr.DataDir);
                Assert.Null(mgr.Email);
            }
        }
    }
}
