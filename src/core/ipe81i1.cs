using System.IO;
using Org.BouncyCastle.Asn1;

namespace nsoftware.core {
	// An ASN.1 value as the CMS writers put it out: d() is its BER encoding, and kd counts the
	// constructions d() leaves open (indefinite length), so that a streaming writer (ipe81hz) can
	// add the content octets and close them.
	internal abstract class BerValue {
		internal int kd = 0;

		public abstract byte[] d();

		internal static readonly byte[] OpenSequence = new byte[] { 0x30, 0x80 };
		internal static readonly byte[] OpenExplicit0 = new byte[] { 0xa0, 0x80 };
	}

	// OBJECT IDENTIFIER field.
	internal class BerObjectId {
		internal string a = ipe81cg.d;

		internal byte[] d() {
			return new DerObjectIdentifier(a).GetEncoded();
		}
	}

	// Field holding any value (an [0] EXPLICIT content, algorithm parameters).
	internal class BerAny {
		internal BerValue abq = null;
	}

	// CMS ContentInfo (RFC 5652): contentType a, content [0] EXPLICIT b.
	internal class ipe81i1 : BerValue {
		internal BerObjectId a = new BerObjectId();
		internal BerAny b = new BerAny();

		public override byte[] d() {
			MemoryStream encoded = new MemoryStream();
			encoded.Write(OpenSequence, 0, 2);
			byte[] type = a.d();
			encoded.Write(type, 0, type.Length);
			encoded.Write(OpenExplicit0, 0, 2);
			byte[] content = b.abq.d();
			encoded.Write(content, 0, content.Length);
			kd = 2 + b.abq.kd;
			return encoded.ToArray();
		}
	}
}
