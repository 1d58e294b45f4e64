using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using nsoftware.SynoVel;
using Xunit;

namespace SynoVel.Tests
{
    public class GisbTests
    {
        const string Edi = "ISA*00*          *00*          *ZZ*SENDER         *ZZ*RECEIVER       *240101*1200*U*00401*000000001*0*T*>~IEA*0*000000001~";

        static Gisbsender Sender(string url)
        {
            var s = Licensed.Pass(new Gisbsender());
            s.URL = url;
            s.DataFrom = "sender-id";
            s.DataTo = "receiver-id";
            s.EDIData = Edi;
            return s;
        }

        static Gisbreceiver Receiver()
        {
            return Licensed.Pass(new Gisbreceiver());
        }

        [Fact]
        public void PostReachesReceiverInAspNetHost()
        {
            var seen = new List<string>();
            using (var host = new AspNetHost(ctx =>
            {
                var r = Receiver();
                r.ProcessRequest();
                seen.Add(r.DataFrom + "|" + r.DataTo + "|" + r.GISBVersion + "|" + r.EDIType + "|" + r.EDIData);
                r.CreateResponse();
                r.SendResponse();
            }))
            {
                var s = Sender(host.Url);
                s.Post();
                Assert.Equal("ok", s.RequestStatus);
                Assert.Equal(15, s.TransactionId.Length);
                Assert.Equal("sender-id|receiver-id|1.4|X12|" + Edi, seen[0]);
            }
        }
    }
}
