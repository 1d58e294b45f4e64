namespace nsoftware.core {
  // Text of a protocol to bytes and back. Without a character set the conversion is one to one
  // (ISO-8859-1), as the protocols expect.
  internal class TextCodec {
    private string charset = "";

    // The character set, "" for none.
    public string a() {
      return charset;
    }

    // The character set as named in a Content-Type header, "" for none.
    public string e() {
      return charset;
    }

    public byte[] a(string text) {
      if (charset.Length == 0) return ipe81bl.e(text);
      return System.Text.Encoding.GetEncoding(charset).GetBytes(text == null ? "" : text);
    }

    public string a(byte[] data) {
      if (charset.Length == 0) return ipe81bl.b(data);
      return data == null ? "" : System.Text.Encoding.GetEncoding(charset).GetString(data);
    }
  }
}
