using System.IO;
using Org.BouncyCastle.Cms;

namespace nsoftware.core {
	// Reads a CMS CompressedData (RFC 3274) and gives its decompressed content. A non-empty
	// content type has to match the encapsulated one.
	internal class CompressedDataReader : j2cs.ipe81c {
		public CompressedDataReader(j2cs.ipe81c input, string contentType) : base(Open(input, contentType)) {
		}

		private static Stream Open(j2cs.ipe81c input, string contentType) {
			Stream source = input.li;
			if (source == null) {
				source = new MemoryStream(input.ReadAll());
			}
			try {
				CmsTypedStream content = new CmsCompressedDataParser(source).GetContent();
				if (contentType.Length > 0 && content.ContentType != contentType) {
					throw new IOException("Unexpected content type " + content.ContentType + ".");
				}
				return content.ContentStream;
			} catch (CmsException ex) {
				throw new IOException(ex.Message, ex);
			}
		}
	}
}
