using System.Net;
using System.Net.Sockets;

namespace nsoftware.core.j2cs
{
    /// <summary>Java-style internet address helpers.</summary>
    class ipe81e
    {
        /// <summary>An address of this host: the first IPv4 one of its name, else loopback.</summary>
        internal static IPAddress a()
        {
            try
            {
                foreach (IPAddress address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork) return address;
                }
            }
            catch (SocketException)
            {
            }
            return IPAddress.Loopback;
        }
    }
}
