using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Narrower callback set for code that only needs headers and errors.
    /// </summary>
    internal interface IHeaderEvents
    {
        void ReportError(int code, string message);
        void OnHeader(string name, string value);
    }
}
