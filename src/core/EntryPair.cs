using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Groups two related values so they can be passed or stored together.
    /// </summary>
    internal struct EntryPair
    {
        internal ipe81en First;
        internal ipe81ar Second;
    }
}
