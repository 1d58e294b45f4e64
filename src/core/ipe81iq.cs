using System;
using nsoftware.Sys.Internal.Private;
using Secur32Stub;

namespace nsoftware.core
{
	/// <summary>
	/// Imports of the Windows security functions (secur32.dll, crypt32.dll), bound to the stand-in
	/// in stubs/secur32. adm DeleteSecurityContext, adn DecryptMessage, ado EncryptMessage, adp
	/// ApplyControlToken, adl QueryContextAttributes; the CryptoAPI certificate, store and message
	/// functions under their Windows names.
	/// </summary>
	internal static unsafe class ipe81iq
	{
		internal static int adm(ipe81b context)
		{
			// fixed pins the handle inside the context object, and only for the length of the
			// native call.
			fixed(SecHandle* handle = &context.a) { return Secur32.DeleteSecurityContext(handle); }
		}

		internal static int adn(ipe81b context, ByteBufferList* message, int sequence, uint* quality)
		{
			// The int arguments are passed as the native unsigned types, so a negative sequence
			// number arrives as a large value.
			fixed(SecHandle* handle = &context.a) { return Secur32.DecryptMessage(handle, (SecBufferDesc*)message, (uint)sequence, quality); }
		}

		internal static int ado(ipe81b context, int quality, ByteBufferList* message, int sequence)
		{
			fixed(SecHandle* handle = &context.a) { return Secur32.EncryptMessage(handle, (uint)quality, (SecBufferDesc*)message, (uint)sequence); }
		}

		internal static int adp(ipe81b context, ref ByteBufferList input)
		{
			// Both are pinned for the call. input may be a local the caller passes by ref.
			fixed(SecHandle* handle = &context.a)
			fixed(ByteBufferList* inputPtr = &input)
			{
				return Secur32.ApplyControlToken(handle, (SecBufferDesc*)inputPtr);
			}
		}

		internal static int adl(ipe81b context, int attribute, void* buffer)
		{
			fixed(SecHandle* handle = &context.a) { return Secur32.QueryContextAttributes(handle, (uint)attribute, buffer); }
		}

		internal static bool CertFreeCertificateContext(ipe81in* context)
		{
			return Crypt32.CertFreeCertificateContext(context);
		}

		internal static IntPtr CertCreateCertificateContext(int encodingType, byte[] encoded, int length)
		{
			// length is passed apart from the array and must not exceed encoded.Length. A null
			// array gives a null pointer.
			fixed(byte* data = encoded) { return (IntPtr)Crypt32.CertCreateCertificateContext((uint)encodingType, data, (uint)length); }
		}

		internal static ipe81in* CertDuplicateCertificateContext(ipe81in* context)
		{
			return (ipe81in*)Crypt32.CertDuplicateCertificateContext((CERT_CONTEXT*)context);
		}

		internal static IntPtr PFXImportCertStore(byte[] pfx, string password, int flags)
		{
			fixed(byte* data = pfx)
			{
				// pbData points into the pinned pfx array, so the import must finish before the
				// fixed block ends.
				CRYPT_DATA_BLOB blob;
				blob.cbData = (uint)pfx.Length;
				blob.pbData = data;
				return (IntPtr)Crypt32.PFXImportCertStore(&blob, password, (uint)flags);
			}
		}

		internal static IntPtr CertOpenStore(int provider, int encodingType, IntPtr cryptProvider, int flags, string parameter)
		{
			// The int provider is widened to a pointer-sized value, which is how a provider is
			// named by number.
			return (IntPtr)Crypt32.CertOpenStore((IntPtr)provider, (uint)encodingType, cryptProvider, (uint)flags, parameter);
		}

		internal static bool CertCloseStore(IntPtr store, int flags)
		{
			return Crypt32.CertCloseStore((void*)store, (uint)flags);
		}

		internal static ipe81in* CertEnumCertificatesInStore(IntPtr store, ipe81in* previous)
		{
			// ipe81in* and CERT_CONTEXT* are reinterpreted both ways, so the layouts of the two
			// must match.
			return (ipe81in*)Crypt32.CertEnumCertificatesInStore((void*)store, (CERT_CONTEXT*)previous);
		}

		internal static bool CryptAcquireContext(ref IntPtr provider, string container, string providerName, int type, int flags)
		{
			// fixed on the ref parameter pins the caller's variable, so the acquired handle is
			// written straight into it.
			fixed(IntPtr* handle = &provider) { return Crypt32.CryptAcquireContext(handle, container, providerName, (uint)type, (uint)flags); }
		}

		internal static bool CryptReleaseContext(IntPtr provider, int flags)
		{
			return Crypt32.CryptReleaseContext(provider, (uint)flags);
		}

		internal static bool CryptEncryptMessage(ipe81au* parameters, int recipientCount, ipe81in** recipients, byte* content, int length, byte* encrypted, int* encryptedLength)
		{
			// The int* lengths are passed as uint*. They have the same size, and the native call
			// reads and writes them in place.
			return Crypt32.CryptEncryptMessage((CRYPT_ENCRYPT_MESSAGE_PARA*)parameters, (uint)recipientCount, (CERT_CONTEXT**)recipients, content, (uint)length, encrypted, (uint*)encryptedLength);
		}

		internal static bool CryptDecryptMessage(ipe81es* parameters, byte* encrypted, int length, byte* decrypted, int* decryptedLength, ipe81in** exchangeCert)
		{
			return Crypt32.CryptDecryptMessage((CRYPT_DECRYPT_MESSAGE_PARA*)parameters, encrypted, (uint)length, decrypted, (uint*)decryptedLength, (CERT_CONTEXT**)exchangeCert);
		}

		internal static bool CryptSignMessage(SignMessagePara* parameters, bool detached, int count, byte** content, int* lengths, byte* signature, int* signatureLength)
		{
			return Crypt32.CryptSignMessage((CRYPT_SIGN_MESSAGE_PARA*)parameters, detached, (uint)count, content, (uint*)lengths, signature, (uint*)signatureLength);
		}

		internal static bool CryptVerifyDetachedMessageSignature(VerifyMessagePara* parameters, int signerIndex, byte* signature, int signatureLength, int count, byte** content, int* lengths, ipe81in** signer)
		{
			return Crypt32.CryptVerifyDetachedMessageSignature((CRYPT_VERIFY_MESSAGE_PARA*)parameters, (uint)signerIndex, signature, (uint)signatureLength, (uint)count, content, (uint*)lengths, (CERT_CONTEXT**)signer);
		}

		internal static bool CryptVerifyMessageSignature(VerifyMessagePara* parameters, int signerIndex, byte* signed, int length, byte* decoded, int* decodedLength, ipe81in** signer)
		{
			return Crypt32.CryptVerifyMessageSignature((CRYPT_VERIFY_MESSAGE_PARA*)parameters, (uint)signerIndex, signed, (uint)length, decoded, (uint*)decodedLength, (CERT_CONTEXT**)signer);
		}
	}

	/// <summary>
	/// Stream sizes of a secure channel (SecPkgContext_StreamSizes): a header, b trailer, c largest
	/// message, d buffer count, e block size.
	/// </summary>
	internal struct StreamSizes
	{
		/// <summary>
		/// Kept in native field order because the struct is filled through a pointer. Do not
		/// reorder.
		/// </summary>
		internal uint a;
		internal uint b;
		internal uint c;
		internal uint d;
		internal uint e;
	}
}
