using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Length counts used bytes within Capacity, the allocated size of Data.
    /// </summary>
    internal struct NativeBuffer
    {
        internal int Length;
        internal int Capacity;
        internal unsafe void* Data;
    }
}
