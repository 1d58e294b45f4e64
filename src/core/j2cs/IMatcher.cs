using System;

namespace nsoftware.core.j2cs
{
    /// <summary>
    /// Decides whether an item satisfies a pattern.
    /// </summary>
    internal interface IMatcher
    {
        bool Matches(ipe81p item, String pattern);
    }
}
