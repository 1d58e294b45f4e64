using System;

namespace nsoftware.core.j2cs
{
    /// <summary>
    /// Decides whether an item satisfies a pattern.
    /// </summary>
    internal interface ipe81q
    {
        bool al(ipe81p item, String pattern);
    }
}
