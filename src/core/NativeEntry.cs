using System;
using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Layout of one native entry, holding raw pointers into unmanaged memory that the garbage
    /// collector does not track.
    /// </summary>
    internal struct NativeEntry
    {
        internal int Kind;
        internal unsafe ipe81in* Node;
        internal ipe81d0 Descriptor;
        internal nint Handle;
        internal unsafe ipe81dz* First;
        internal unsafe ipe81dz* Last;
        internal unsafe char* Text;
    }
}
