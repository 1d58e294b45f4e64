using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using nsoftware.SynoVel;
using Xunit;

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

    // The programs the test servers run: a command's output, a server started and waited for until
    // it accepts on each of its ports (its output drained), and a server stopped.
    static class TestProcesses
    {
        public static string Run(string file, string arguments)
        {
            var p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            string output = p.StandardOutput.ReadToEnd();
            p.StandardError.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        // The ids a server's files get: the caller's, or nobody's (65534) when run as root, the folder
        // then handed to nobody. True when run as root.
        public static bool Owner(string folder, out int uid, out int gid)
        {
            uid = int.Parse(Run("id", "-u"));
            gid = int.Parse(Run("id", "-g"));
            if (uid != 0) return false;
            uid = gid = 65534;
            Run("chown", "65534:65534 " + folder);
            return true;
        }

        public static Process Start(string file, string arguments, params int[] ports)
        {
            var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            foreach (int port in ports)
                for (int tries = 0; ; tries++)
                {
                    try { using (new TcpClient("127.0.0.1", port)) break; }
                    catch (SocketException) when (tries < 200 && !process.HasExited) { Thread.Sleep(50); }
                }
            return process;
        }

        public static void Stop(Process process)
        {
            if (process == null || process.HasExited) return;
            Run("kill", process.Id.ToString());
            process.WaitForExit(5000);
        }
    }
}

namespace SynoVel.Tests
{
    static class TestFiles
    {
        public static string Data(string name) { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", name); }

        public static string Cert(string name) { return Data(System.IO.Path.Combine("certs", name)); }

        // A test certificate with its private key (PFX files made for the tests, password "test").
        public static Certificate Pfx(string name) { return new Certificate(CertStoreTypes.cstPFXFile, Cert(name), "test", "*"); }
    }

    static class TestErrors
    {
        // The error code of the component error the call ends with.
        public static int Code(Action call) { return Assert.ThrowsAny<SynoVelException>(call).Code; }

        // Makes the call on another thread; the error it ends with, or null. Fails when the call
        // has not returned within the time.
        public static Exception OnAnotherThread(Action call, int seconds)
        {
            Exception error = null;
            var thread = new System.Threading.Thread(() => error = Record.Exception(call));
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(seconds)), "the call did not return");
            return error;
        }
    }
}
