using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;

namespace nsoftware.core {
	// CMS CompressedData (RFC 3274): version 0, compressionAlgorithm c (algorithm a, parameters b),
	// encapContentInfo with content type b.a; the eContent [0] is left open for the compressed
	// octets.
	internal class ipe81ac : BerValue {
		internal Content b = new Content();
		internal Algorithm c = new Algorithm();

		internal class Content {
			internal BerObjectId a = new BerObjectId();
		}

		internal class Algorithm {
			internal BerObjectId a = new BerObjectId();
			internal BerAny b = new BerAny();
		}

		public override byte[] d() {
			MemoryStream encoded = new MemoryStream();
			encoded.Write(OpenSequence, 0, 2);
			byte[] part = new DerInteger(0).GetEncoded();
			encoded.Write(part, 0, part.Length);
			Asn1Encodable parameters = c.b.abq == null ? null : Asn1Object.FromByteArray(c.b.abq.d());
			part = new AlgorithmIdentifier(new DerObjectIdentifier(c.a.a), parameters).GetEncoded();
			encoded.Write(part, 0, part.Length);
			encoded.Write(OpenSequence, 0, 2);
			part = b.a.d();
			encoded.Write(part, 0, part.Length);
			encoded.Write(OpenExplicit0, 0, 2);
			kd = 3;
			return encoded.ToArray();
		}
	}
}
