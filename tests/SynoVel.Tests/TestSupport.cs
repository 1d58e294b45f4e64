using System;
using System.IO;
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
}

namespace SynoVel.Tests
{
    static class TestFiles
    {
        public static string Data(string name) { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", name); }

        public static string Cert(string name) { return Data(System.IO.Path.Combine("certs", name)); }
    }
}
