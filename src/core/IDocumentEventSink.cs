using nsoftware.SynoVel;

namespace nsoftware.core
{
    /// <summary>
    /// Callbacks raised while a document is parsed; errors arrive through ReportError rather than
    /// as exceptions, so implementers must handle both paths.
    /// </summary>
    internal interface IDocumentEventSink
    {
        void OnBinaryData(byte[] data);
        void OnStartDocument(string name);
        void OnElement(string name, string value, string path, bool isEmpty);
        void OnEndDocument(string name);
        void ReportError(int code, string message);
        void OnValues(string name, string[] values);
        void OnStartSegment(string name);
        void OnEndSegment(string name);
        void OnComment(string text);
        void OnAttribute(string name, string value);
        void OnStartElement(string name, string value, string path, bool isEmpty);
        void OnEndElement(string name, string value);
    }
}
