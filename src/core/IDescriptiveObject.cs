using SynoVel = nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Exposes the property names used to describe the object and whether it should be serialized.
    /// </summary>
    interface IDescriptiveObject
    {
        string[] GetDescriptiveProps();
        bool GetShouldSerialize();
    }
}
