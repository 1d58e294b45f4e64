using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Receives a single integer used to update its owner's state.
    /// </summary>
    internal interface IValueUpdater
    {
        void Update(int value);
    }
}
