using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Accumulates written bytes so the caller can read them back whole through ToArray or measure
    /// them through GetLength.
    /// </summary>
    internal interface IByteSink
    {
        void Write(byte[] buffer, int offset, int count);
        byte[] ToArray();
        long GetLength();
    }
}
