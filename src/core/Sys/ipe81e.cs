using System;
using System.Text;
using Org.BouncyCastle.Crypto.Digests;

namespace nsoftware.Sys.Internal.Private
{
	/// <summary>
	/// NTLM messages for AUTH NTLM: the negotiate message (type 1), and the authenticate message
	/// (type 3) answering the server's challenge (type 2) with NTLMv2 responses.
	/// </summary>
	internal class ipe81e
	{
		/// <summary>
		/// Eight bytes including the trailing zero byte; every message starts with them.
		/// </summary>
		private static readonly byte[] signature = Encoding.ASCII.GetBytes("NTLMSSP\0");
		// Unicode, OEM, request target, NTLM, always sign, extended session security.
		private const uint flags = 0x00088207;
		private bool sendNames;

		/// <summary>sendNames: the negotiate message carries the domain and workstation.</summary>
		internal ipe81e(bool sendNames)
		{
			this.sendNames = sendNames;
		}

		/// <summary>
		/// The negotiate message when challenge is empty, otherwise the authenticate message. The
		/// configured domain wins over the given one; "domain\user" names the domain too.
		/// </summary>
		internal byte[] a(string domain, string host, string configuredDomain, string user, string password, byte[] challenge)
		{
			// The order matters. The configured domain replaces the given one, then a "CORP\bob"
			// user name overrides both with domain "CORP" and user "bob".
			if (configuredDomain != null && configuredDomain.Length > 0) domain = configuredDomain;
			int slash = user.IndexOf('\\');
			if (slash >= 0)
			{
				domain = user.Substring(0, slash);
				user = user.Substring(slash + 1);
			}
			domain = domain == null ? "" : domain;
			host = host == null ? "" : host;
			// A null or empty challenge gives the negotiate message.
			if (challenge == null || challenge.Length == 0) return Negotiate(domain, host);
			return Authenticate(domain, host, user, password == null ? "" : password, challenge);
		}

		private byte[] Negotiate(string domain, string host)
		{
			// The names are upper-cased ASCII. Without sendNames they are empty buffers, and the
			// header layout stays the same.
			byte[] domainBytes = sendNames ? Encoding.ASCII.GetBytes(domain.ToUpperInvariant()) : new byte[0];
			byte[] hostBytes = sendNames ? Encoding.ASCII.GetBytes(host.ToUpperInvariant()) : new byte[0];
			// A 32-byte header, then the domain, then the host. With "AB" and "PC" this is 36
			// bytes, the domain at 32 and the host at 34.
			byte[] message = new byte[32 + domainBytes.Length + hostBytes.Length];
			Array.Copy(signature, message, 8);
			PutInt(message, 8, 1);
			// The extra bits are added only when the names are sent.
			PutInt(message, 12, (int)(flags | (sendNames ? 0x3000u : 0u)));
			PutBuffer(message, 16, domainBytes, 32);
			PutBuffer(message, 24, hostBytes, 32 + domainBytes.Length);
			return message;
		}

		private byte[] Authenticate(string domain, string host, string user, string password, byte[] challenge)
		{
			// A challenge needs at least 32 bytes and message type 2 at offset 8.
			if (challenge.Length < 32 || GetInt(challenge, 8) != 2)
			{
				throw new nsoftware.core.ipe81dd(0, "Invalid NTLM challenge.");
			}
			byte[] serverChallenge = new byte[8];
			Array.Copy(challenge, 24, serverChallenge, 0, 8);
			byte[] targetInfo = new byte[0];
			if (challenge.Length >= 48)
			{
				// The target info has a 16-bit length at 40 and its offset at 44. If it does not
				// fit inside the challenge it is left out, and the response is built without it.
				int length = challenge[40] | challenge[41] << 8;
				int offset = GetInt(challenge, 44);
				if (length > 0 && offset + length <= challenge.Length)
				{
					targetInfo = new byte[length];
					Array.Copy(challenge, offset, targetInfo, 0, length);
				}
			}

			MD4Digest md4 = new MD4Digest();
			byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
			byte[] ntHash = new byte[16];
			md4.BlockUpdate(passwordBytes, 0, passwordBytes.Length);
			md4.DoFinal(ntHash, 0);
			// The user is upper-cased but the domain is used as given.
			byte[] v2Hash = new nsoftware.core.HmacMd5(ntHash).a(Encoding.Unicode.GetBytes(user.ToUpperInvariant() + domain));

			byte[] clientChallenge = nsoftware.core.ipe81h9.a(8);
			// The blob is 28 header bytes, then the target info, then 4 zero bytes. The bytes not
			// set below stay zero.
			byte[] blob = new byte[28 + targetInfo.Length + 4];
			blob[0] = 1;
			blob[1] = 1;
			// A FILETIME (100 ns ticks since 1601) goes at byte 8 and the client challenge at byte
			// 16.
			Array.Copy(BitConverter.GetBytes(DateTime.UtcNow.ToFileTimeUtc()), 0, blob, 8, 8);
			Array.Copy(clientChallenge, 0, blob, 16, 8);
			Array.Copy(targetInfo, 0, blob, 28, targetInfo.Length);

			byte[] ntResponse = Response(v2Hash, serverChallenge, blob);
			// The LM response covers the 8-byte client challenge, giving 24 bytes.
			byte[] lmResponse = Response(v2Hash, serverChallenge, clientChallenge);

			byte[] domainBytes = Encoding.Unicode.GetBytes(domain);
			byte[] userBytes = Encoding.Unicode.GetBytes(user);
			byte[] hostBytes = Encoding.Unicode.GetBytes(host);
			// A 64-byte header, then the payloads in the order the buffers are written below.
			byte[] message = new byte[64 + lmResponse.Length + ntResponse.Length + domainBytes.Length + userBytes.Length + hostBytes.Length];
			Array.Copy(signature, message, 8);
			PutInt(message, 8, 3);
			int position = 64;
			position = PutBuffer(message, 12, lmResponse, position);
			position = PutBuffer(message, 20, ntResponse, position);
			position = PutBuffer(message, 28, domainBytes, position);
			position = PutBuffer(message, 36, userBytes, position);
			position = PutBuffer(message, 44, hostBytes, position);
			// The session key is empty, pointing at the end of the payload.
			PutBuffer(message, 52, new byte[0], position);
			// The name bits added in Negotiate are never set here.
			PutInt(message, 60, (int)flags);
			return message;
		}

		// HMAC-MD5 over the server challenge and the data, followed by the data.
		private static byte[] Response(byte[] key, byte[] serverChallenge, byte[] data)
		{
			byte[] input = new byte[8 + data.Length];
			Array.Copy(serverChallenge, input, 8);
			Array.Copy(data, 0, input, 8, data.Length);
			byte[] proof = new nsoftware.core.HmacMd5(key).a(input);
			byte[] response = new byte[16 + data.Length];
			Array.Copy(proof, response, 16);
			Array.Copy(data, 0, response, 16, data.Length);
			return response;
		}

		// A security buffer (length, length, offset) at field, its data at position.
		private static int PutBuffer(byte[] message, int field, byte[] data, int position)
		{
			// Only the low 16 bits of the length are stored, so data must stay below 65536 bytes.
			message[field] = message[field + 2] = (byte)data.Length;
			message[field + 1] = message[field + 3] = (byte)(data.Length >> 8);
			PutInt(message, field + 4, position);
			Array.Copy(data, 0, message, position, data.Length);
			return position + data.Length;
		}

		private static void PutInt(byte[] data, int offset, int value)
		{
			Array.Copy(BitConverter.GetBytes(value), 0, data, offset, 4);
		}

		private static int GetInt(byte[] data, int offset)
		{
			return BitConverter.ToInt32(data, offset);
		}
	}
}
