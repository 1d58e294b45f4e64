using System;
using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Unmanaged table with pointer fields, so these values stay valid only while the memory they
    /// point to is kept alive.
    /// </summary>
    internal struct ipe81kc
    {
        internal uint a;
        internal uint b;
        internal unsafe ipe81in** c;
        internal unsafe void* d;
        internal uint e;
        internal unsafe void** f;
        internal uint g;
        internal unsafe uint* h;
        internal int i;
        internal int j;
        internal int k;
        internal uint l;
        internal uint m;
        internal uint n;
    }
}
