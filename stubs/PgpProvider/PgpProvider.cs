// Stand-in for the outside PGP provider assembly that the GISB engines (src/core/ipe81el.cs) load by path
// (Gisbsender.PGPProvider / Gisbreceiver.PGPProvider) and call by reflection. No such provider is served by
// a registry, so this small replacement does real OpenPGP through BouncyCastle.Cryptography, with keys read
// from armoured or binary key ring files:
//   SetParam("PublicKeyFile", path)  partner's public key ring: Encrypt to it, VerifySignature against it
//   SetParam("SecretKeyFile", path)  own secret key ring: Sign with it, Decrypt with it
//   SetParam("Passphrase", text)     passphrase of the secret keys
// Output of Encrypt and Sign is ASCII-armoured; Sign makes a detached SHA-1 signature (ipe81el writes
// micalg=pgp-sha1); Decrypt throws on input that is not PGP encrypted data.
using System;
using System.IO;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;

public class IPWorksGISBPGPProvider {
	private string publicKeyFile = "";
	private string secretKeyFile = "";
	private string passphrase = "";

	public IPWorksGISBPGPProvider() {
	}

	public void SetParam(string name, string value) {
		switch ((name == null ? "" : name).ToLower()) {
			case "publickeyfile": publicKeyFile = value == null ? "" : value; break;
			case "secretkeyfile": secretKeyFile = value == null ? "" : value; break;
			case "passphrase": passphrase = value == null ? "" : value; break;
			default: throw new ArgumentException("Unknown PGP parameter: " + name);
		}
	}

	public byte[] Encrypt(byte[] data) {
		PgpPublicKey key = null;
		foreach (PgpPublicKeyRing ring in PublicKeys().GetKeyRings()) {
			foreach (PgpPublicKey k in ring.GetPublicKeys()) {
				// A subkey made for encryption is preferred over a primary key that can also encrypt.
				if (k.IsEncryptionKey && (key == null || key.IsMasterKey)) key = k;
			}
			if (key != null) break;
		}
		if (key == null) throw new InvalidOperationException("No encryption key in " + publicKeyFile);

		MemoryStream literal = new MemoryStream();
		PgpCompressedDataGenerator comp = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
		using (Stream cs = comp.Open(literal)) {
			PgpLiteralDataGenerator lg = new PgpLiteralDataGenerator();
			using (Stream ls = lg.Open(cs, PgpLiteralData.Binary, PgpLiteralData.Console, data.Length, DateTime.UtcNow)) {
				ls.Write(data, 0, data.Length);
			}
		}
		byte[] plain = literal.ToArray();

		MemoryStream output = new MemoryStream();
		using (ArmoredOutputStream armour = new ArmoredOutputStream(output)) {
			PgpEncryptedDataGenerator eg = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Aes256, true, new SecureRandom());
			eg.AddMethod(key);
			using (Stream es = eg.Open(armour, plain.Length)) {
				es.Write(plain, 0, plain.Length);
			}
		}
		return output.ToArray();
	}

	public byte[] Sign(byte[] data) {
		PgpSecretKey key = null;
		foreach (PgpSecretKeyRing ring in SecretKeys().GetKeyRings()) {
			foreach (PgpSecretKey k in ring.GetSecretKeys()) {
				if (k.IsSigningKey && !k.IsPrivateKeyEmpty) { key = k; break; }
			}
			if (key != null) break;
		}
		if (key == null) throw new InvalidOperationException("No signing key in " + secretKeyFile);

		PgpSignatureGenerator sg = new PgpSignatureGenerator(key.PublicKey.Algorithm, HashAlgorithmTag.Sha1);
		sg.InitSign(PgpSignature.BinaryDocument, key.ExtractPrivateKey(passphrase.ToCharArray()));
		sg.Update(data, 0, data.Length);

		MemoryStream output = new MemoryStream();
		using (ArmoredOutputStream armour = new ArmoredOutputStream(output)) {
			sg.Generate().Encode(armour);
		}
		return output.ToArray();
	}

	public byte[] Decrypt(byte[] data) {
		PgpEncryptedDataList list = null;
		PgpObjectFactory f = new PgpObjectFactory(PgpUtilities.GetDecoderStream(new MemoryStream(data)));
		PgpObject o = f.NextPgpObject();
		if (o is PgpMarker) o = f.NextPgpObject();
		list = o as PgpEncryptedDataList;
		if (list == null) throw new InvalidOperationException("The data is not PGP encrypted data.");

		PgpSecretKeyRingBundle secret = SecretKeys();
		PgpPublicKeyEncryptedData encrypted = null;
		PgpSecretKey key = null;
		foreach (PgpEncryptedData ed in list.GetEncryptedDataObjects()) {
			PgpPublicKeyEncryptedData pked = ed as PgpPublicKeyEncryptedData;
			if (pked == null) continue;
			key = secret.GetSecretKey(pked.KeyId);
			if (key != null) { encrypted = pked; break; }
		}
		if (encrypted == null) throw new InvalidOperationException("The data is not encrypted for a key in " + secretKeyFile);

		Stream clear = encrypted.GetDataStream(key.ExtractPrivateKey(passphrase.ToCharArray()));
		PgpObjectFactory inner = new PgpObjectFactory(clear);
		o = inner.NextPgpObject();
		if (o is PgpCompressedData) {
			inner = new PgpObjectFactory(((PgpCompressedData)o).GetDataStream());
			o = inner.NextPgpObject();
		}
		PgpLiteralData lit = o as PgpLiteralData;
		if (lit == null) throw new InvalidOperationException("The encrypted data holds no literal data.");
		MemoryStream result = new MemoryStream();
		lit.GetInputStream().CopyTo(result);
		if (encrypted.IsIntegrityProtected() && !encrypted.Verify()) {
			throw new InvalidOperationException("The encrypted data failed its integrity check.");
		}
		return result.ToArray();
	}

	public bool VerifySignature(byte[] signature, byte[] signedData) {
		PgpObjectFactory f = new PgpObjectFactory(PgpUtilities.GetDecoderStream(new MemoryStream(signature)));
		PgpObject o = f.NextPgpObject();
		if (o is PgpCompressedData) {
			f = new PgpObjectFactory(((PgpCompressedData)o).GetDataStream());
			o = f.NextPgpObject();
		}
		PgpSignatureList sigs = o as PgpSignatureList;
		if (sigs == null || sigs.Count == 0) throw new InvalidOperationException("The data is not a PGP signature.");

		PgpSignature sig = sigs[0];
		PgpPublicKey key = PublicKeys().GetPublicKey(sig.KeyId);
		// A signature made by a key outside the partner's ring does not verify.
		if (key == null) return false;
		sig.InitVerify(key);
		sig.Update(signedData, 0, signedData.Length);
		return sig.Verify();
	}

	private PgpPublicKeyRingBundle PublicKeys() {
		if (publicKeyFile.Length == 0) throw new InvalidOperationException("PublicKeyFile is not set.");
		using (Stream s = File.OpenRead(publicKeyFile)) {
			return new PgpPublicKeyRingBundle(PgpUtilities.GetDecoderStream(s));
		}
	}

	private PgpSecretKeyRingBundle SecretKeys() {
		if (secretKeyFile.Length == 0) throw new InvalidOperationException("SecretKeyFile is not set.");
		using (Stream s = File.OpenRead(secretKeyFile)) {
			return new PgpSecretKeyRingBundle(PgpUtilities.GetDecoderStream(s));
		}
	}
}
