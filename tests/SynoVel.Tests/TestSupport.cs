using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace SynoVel.Tests
{
    // Starts components behind the licence check, as a licensed run leaves them.
    static class Licensed
    {
        public static T Pass<T>(T component)
        {
            typeof(T).GetField("rtk_pass", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, true);
            return component;
        }
    }

    // A fresh folder under the system temp folder, removed on dispose.
    sealed class TempDir : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "synovel-" + Guid.NewGuid().ToString("N"));

        public TempDir() { Directory.CreateDirectory(Path); }

        public string File(string name) { return System.IO.Path.Combine(Path, name); }

        public void Dispose() { try { Directory.Delete(Path, true); } catch (IOException) { } }
    }

    // A free port on 127.0.0.1 for a test server; never the same one twice in a run, so servers
    // started side by side don't get each other's port before they bind it.
    static class TestPorts
    {
        static readonly HashSet<int> given = new HashSet<int>();

        public static int Free()
        {
            lock (given)
                while (true)
                {
                    var listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                    listener.Stop();
                    if (given.Add(port)) return port;
                }
        }
    }
}

namespace SynoVel.Tests
{
    static class TestFiles
    {
        public static string Data(string name) { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", name); }

        public static string Cert(string name) { return Data(System.IO.Path.Combine("certs", name)); }
    }
}
