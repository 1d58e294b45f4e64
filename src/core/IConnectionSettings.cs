using nsoftware.SynoVel;
using System.Runtime.CompilerServices;

namespace nsoftware.core
{
    /// <summary>
    /// Get and set accessors for host, port, timeout, mode and options, plus read-only checks of
    /// connection state.
    /// </summary>
    internal interface IConnectionSettings
    {
        void SetHost(string host);
        string GetHost();
        void SetPort(int port);
        int GetPort();
        void SetTimeout(int timeout);
        int GetTimeout();
        void SetMode(int mode);
        int GetMode();
        bool IsConnected();
        bool IsSecure();
        bool IsIdle();
        void SetOptions(ipe81i options);
        ipe81i GetOptions();
    }
}
