using System;
using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Unmanaged table with pointer fields, so these values stay valid only while the memory they
    /// point to is kept alive.
    /// </summary>
    internal struct NativeTable
    {
        internal uint Count;
        internal uint Capacity;
        internal unsafe ipe81in** Nodes;
        internal unsafe void* Data;
        internal uint DataSize;
        internal unsafe void** Items;
        internal uint ItemCount;
        internal unsafe uint* Offsets;
        internal int Flags;
        internal int State;
        internal int Mode;
        internal uint Reserved1;
        internal uint Reserved2;
        internal uint Reserved3;
    }
}
