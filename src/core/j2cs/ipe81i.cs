namespace nsoftware.core.j2cs
{
    /// <summary>Bytes to text and back, one byte per character.</summary>
    class ipe81i
    {
        internal static string a(byte[] data)
        {
            return ipe81bl.b(data);
        }

        internal static byte[] a(string text)
        {
            return ipe81bl.e(text);
        }
    }
}
