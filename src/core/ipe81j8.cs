using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Callbacks raised while a document is parsed; errors arrive through e8 rather than
    /// as exceptions, so implementers must handle both paths.
    /// </summary>
    internal interface ipe81j8
    {
        void a(byte[] data);
        void b(string name);
        void c(string name, string value, string path, bool isEmpty);
        void d(string name);
        void e8(int code, string message);
        void e(string name, string[] values);
        void f(string name);
        void g(string name);
        void h(string text);
        void i(string name, string value);
        void j(string name, string value, string path, bool isEmpty);
        void k(string name, string value);
    }
}
