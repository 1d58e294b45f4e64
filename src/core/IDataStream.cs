using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// A stream must be opened before writing; append chooses whether existing content is kept.
    /// </summary>
    internal interface IDataStream
    {
        void Open(bool append);
        void Write(byte[] buffer, int offset, int count);
        void Flush();
        void Close();
    }
}
