using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Receives a single integer value pushed by its owner.
    /// </summary>
    internal interface ipe81ky
    {
        void m(int value);
    }
}
