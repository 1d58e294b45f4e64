// Stand-in for the crypt32.dll functions the library calls (CryptoAPI): certificate contexts and
// stores (CertCreateCertificateContext, PFXImportCertStore, CertOpenStore for the system stores,
// CertEnumCertificatesInStore, CertDuplicateCertificateContext, CertCloseStore,
// CertFreeCertificateContext, which also releases the contexts that
// Secur32.QueryContextAttributes(SECPKG_ATTR_REMOTE_CERT_CONTEXT) hands out), provider contexts
// (CryptAcquireContext, CryptReleaseContext) and the PKCS#7 message functions (CryptEncryptMessage,
// CryptDecryptMessage, CryptSignMessage, CryptVerifyMessageSignature,
// CryptVerifyDetachedMessageSignature), with the native structure layouts, the two-call size
// protocol and the last error of Kernel32. A context is one block: the CERT_CONTEXT followed by the
// encoded certificate; the private key of a certificate from a store is kept beside it. The CMS
// work is done by BouncyCastle.
// Limits: X.509/PKCS#7 encoding only, RSA keys, one signer per message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace Secur32Stub
{
	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct CRYPT_DATA_BLOB
	{
		public uint cbData;
		public byte* pbData;
	}

	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct CRYPT_ALGORITHM_IDENTIFIER
	{
		public byte* pszObjId;
		public CRYPT_DATA_BLOB Parameters;
	}

	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct CRYPT_ENCRYPT_MESSAGE_PARA
	{
		public uint cbSize;
		public uint dwMsgEncodingType;
		public IntPtr hCryptProv;
		public CRYPT_ALGORITHM_IDENTIFIER ContentEncryptionAlgorithm;
		public void* pvEncryptionAuxInfo;
		public uint dwFlags;
		public uint dwInnerContentType;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct CMSG_RC2_AUX_INFO
	{
		public uint cbSize;
		public uint dwBitLen;
	}

	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct CRYPT_DECRYPT_MESSAGE_PARA
	{
		public uint cbSize;
		public uint dwMsgAndCertEncodingType;
		public uint cCertStore;
		public void** rghCertStore;
	}

	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct CRYPT_SIGN_MESSAGE_PARA
	{
		public uint cbSize;
		public uint dwMsgEncodingType;
		public CERT_CONTEXT* pSigningCert;
		public CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
		public void* pvHashAuxInfo;
		public uint cMsgCert;
		public CERT_CONTEXT** rgpMsgCert;
		public uint cMsgCrl;
		public void** rgpMsgCrl;
		public uint cAuthAttr;
		public void* rgAuthAttr;
		public uint cUnauthAttr;
		public void* rgUnauthAttr;
		public uint dwFlags;
		public uint dwInnerContentType;
	}

	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct CRYPT_VERIFY_MESSAGE_PARA
	{
		public uint cbSize;
		public uint dwMsgAndCertEncodingType;
		public IntPtr hCryptProv;
		public IntPtr pfnGetSignerCertificate;
		public void* pvGetArg;
	}

	public static class Kernel32
	{
		[ThreadStatic] private static int lastError;

		public static int GetLastError() { return lastError; }

		public static void SetLastError(int code) { lastError = code; }

		// The system text of an error code.
		public static string FormatMessage(int code)
		{
			switch((uint)code)
			{
				case 0: return "The operation completed successfully.";
				case 234: return "More data is available.";
				case 0x80070057: return "The parameter is incorrect.";
				case 0x80090006: return "Invalid Signature.";
				case 0x80090008: return "Invalid algorithm specified.";
				case 0x8009000D: return "Key does not exist.";
				case 0x80091007: return "The hash value is not correct.";
				case 0x8009100E: return "Cannot find the original signer.";
				case 0x8009200A: return "The cryptographic message type is not expected.";
				case 0x8009200C: return "Cannot find the certificate and private key for decryption.";
				case 0x80092004: return "Cannot find object or property.";
				case 0x80093102: return "ASN1 unexpected end of data.";
				case 0x80093100: return "ASN1 bad tag value met.";
				default: return "Error " + ((uint)code).ToString("X8") + ".";
			}
		}
	}

	public static unsafe class Crypt32
	{
		public const uint X509_ASN_ENCODING = 1, PKCS_7_ASN_ENCODING = 0x10000;
		public const int CERT_STORE_PROV_SYSTEM = 10;
		public const uint CERT_SYSTEM_STORE_LOCAL_MACHINE = 0x20000;
		public const int ERROR_MORE_DATA = 234;
		public const int E_INVALIDARG = unchecked((int)0x80070057);
		public const int NTE_BAD_SIGNATURE = unchecked((int)0x80090006);
		public const int NTE_BAD_ALGID = unchecked((int)0x80090008);
		public const int NTE_NO_KEY = unchecked((int)0x8009000D);
		public const int CRYPT_E_HASH_VALUE = unchecked((int)0x80091007);
		public const int CRYPT_E_SIGNER_NOT_FOUND = unchecked((int)0x8009100E);
		public const int CRYPT_E_UNEXPECTED_MSG_TYPE = unchecked((int)0x8009200A);
		public const int CRYPT_E_NO_DECRYPT_CERT = unchecked((int)0x8009200C);
		public const int CRYPT_E_NOT_FOUND = unchecked((int)0x80092004);
		public const int CRYPT_E_ASN1_BADTAG = unchecked((int)0x80093100);
		public const int CRYPT_E_ASN1_EOD = unchecked((int)0x80093102);

		private sealed class Entry
		{
			internal BcCertificate certificate;
			internal AsymmetricKeyParameter key;
		}

		private static readonly object sync = new object();
		private static readonly Dictionary<long, Entry> contexts = new Dictionary<long, Entry>();
		private static readonly Dictionary<long, List<Entry>> stores = new Dictionary<long, List<Entry>>();
		private static readonly HashSet<long> providers = new HashSet<long>();
		private static long lastHandle = 0;
		// Result of a call that asked for the output size, kept for the call that takes the output.
		[ThreadStatic] private static byte[] pendingInput, pendingOutput;

		// One block holds the context and the encoded certificate; CertFreeCertificateContext frees it.
		internal static CERT_CONTEXT* NewContext(byte[] encoded, void* store)
		{
			CERT_CONTEXT* context = (CERT_CONTEXT*)Marshal.AllocHGlobal(sizeof(CERT_CONTEXT) + encoded.Length);
			context->dwCertEncodingType = X509_ASN_ENCODING;
			context->pbCertEncoded = (byte*)(context + 1);
			context->cbCertEncoded = (uint)encoded.Length;
			context->pCertInfo = null;
			context->hCertStore = store;
			Marshal.Copy(encoded, 0, (IntPtr)context->pbCertEncoded, encoded.Length);
			return context;
		}

		private static CERT_CONTEXT* NewContext(Entry entry, void* store)
		{
			CERT_CONTEXT* context = NewContext(entry.certificate.GetEncoded(), store);
			lock(sync) contexts[(long)context] = entry;
			return context;
		}

		// The certificate of a context, with its key when it came from a store that holds one.
		private static Entry Find(CERT_CONTEXT* context)
		{
			if(context == null) return null;
			Entry entry;
			lock(sync) if(contexts.TryGetValue((long)context, out entry)) return entry;
			return new Entry { certificate = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(Copy(context->pbCertEncoded, (int)context->cbCertEncoded)) };
		}

		private static long NewHandle()
		{
			lock(sync) return ++lastHandle;
		}

		internal static byte[] Copy(byte* data, int length)
		{
			byte[] copy = new byte[length];
			if(length > 0) Marshal.Copy((IntPtr)data, copy, 0, length);
			return copy;
		}

		// The caller's parts of the content, joined.
		private static byte[] Join(uint count, byte** parts, uint* lengths)
		{
			MemoryStream joined = new MemoryStream();
			for(int i = 0; i < count; i++)
			{
				byte[] part = Copy(parts[i], (int)lengths[i]);
				joined.Write(part, 0, part.Length);
			}
			return joined.ToArray();
		}

		private static string Text(byte* text)
		{
			return text == null ? "" : Marshal.PtrToStringAnsi((IntPtr)text);
		}

		private static bool Fail(int code)
		{
			Kernel32.SetLastError(code);
			return false;
		}

		// The two-call protocol: a null output asks for the size, then the output is copied.
		private static bool Output(byte[] input, byte[] result, byte* output, uint* outputLength)
		{
			if(output == null)
			{
				pendingInput = input;
				pendingOutput = result;
				*outputLength = (uint)result.Length;
				return true;
			}
			pendingInput = pendingOutput = null;
			if(*outputLength < result.Length)
			{
				*outputLength = (uint)result.Length;
				return Fail(ERROR_MORE_DATA);
			}
			*outputLength = (uint)result.Length;
			Marshal.Copy(result, 0, (IntPtr)output, result.Length);
			Kernel32.SetLastError(0);
			return true;
		}

		// The output computed for the size query of the same input, if any.
		private static byte[] Pending(byte[] input, byte* output)
		{
			if(output == null || pendingOutput == null || pendingInput == null || pendingInput.Length != input.Length) return null;
			for(int i = 0; i < input.Length; i++) if(pendingInput[i] != input[i]) return null;
			return pendingOutput;
		}

		private static int ParseError(Exception error)
		{
			for(Exception e = error; e != null; e = e.InnerException)
				if(e is EndOfStreamException || (e.Message != null && e.Message.IndexOf("truncated", StringComparison.OrdinalIgnoreCase) >= 0)) return CRYPT_E_ASN1_EOD;
			return CRYPT_E_ASN1_BADTAG;
		}

		public static CERT_CONTEXT* CertCreateCertificateContext(uint dwCertEncodingType, byte* pbCertEncoded, uint cbCertEncoded)
		{
			try
			{
				BcCertificate certificate = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(Copy(pbCertEncoded, (int)cbCertEncoded));
				if(certificate == null) { Kernel32.SetLastError(CRYPT_E_ASN1_EOD); return null; }
				return NewContext(new Entry { certificate = certificate }, null);
			}
			catch(Exception error)
			{
				Kernel32.SetLastError(ParseError(error));
				return null;
			}
		}

		public static CERT_CONTEXT* CertDuplicateCertificateContext(CERT_CONTEXT* pCertContext)
		{
			Entry entry = Find(pCertContext);
			// CryptoAPI returns the same pointer with its reference count raised. Here every
			// duplicate is a new block that has to be freed on its own.
			return entry == null ? null : NewContext(entry, pCertContext->hCertStore);
		}

		/// <summary>
		/// The block is freed on the first call. CryptoAPI only lowers a reference count and frees
		/// the context when it reaches zero.
		/// </summary>
		public static bool CertFreeCertificateContext(void* pCertContext)
		{
			if(pCertContext != null)
			{
				lock(sync) contexts.Remove((long)pCertContext);
				Marshal.FreeHGlobal((System.IntPtr)pCertContext);
			}
			return true;
		}

		public static void* PFXImportCertStore(CRYPT_DATA_BLOB* pPFX, string szPassword, uint dwFlags)
		{
			try
			{
				Pkcs12Store pfx = new Pkcs12StoreBuilder().Build();
				pfx.Load(new MemoryStream(Copy(pPFX->pbData, (int)pPFX->cbData)), (szPassword ?? "").ToCharArray());
				List<Entry> entries = new List<Entry>();
				foreach(string alias in pfx.Aliases)
				{
					X509CertificateEntry certificate = pfx.GetCertificate(alias);
					if(certificate == null) continue;
					AsymmetricKeyEntry key = pfx.IsKeyEntry(alias) ? pfx.GetKey(alias) : null;
					entries.Add(new Entry { certificate = certificate.Certificate, key = key == null ? null : key.Key });
				}
				long handle = NewHandle();
				lock(sync) stores[handle] = entries;
				return (void*)handle;
			}
			catch(Exception)
			{
				// Every failure, a wrong password included, gives E_INVALIDARG here, and dwFlags
				// is ignored. CryptoAPI reports a wrong password as ERROR_INVALID_PASSWORD.
				Kernel32.SetLastError(E_INVALIDARG);
				return null;
			}
		}

		// Only the system store provider: the current user's or the local machine's store.
		public static void* CertOpenStore(IntPtr lpszStoreProvider, uint dwEncodingType, IntPtr hCryptProv, uint dwFlags, string pvPara)
		{
			if((long)lpszStoreProvider != CERT_STORE_PROV_SYSTEM) { Kernel32.SetLastError(E_INVALIDARG); return null; }
			List<Entry> entries = new List<Entry>();
			try
			{
				X509Store system = new X509Store(string.IsNullOrEmpty(pvPara) ? "MY" : pvPara,
					(dwFlags & CERT_SYSTEM_STORE_LOCAL_MACHINE) != 0 ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
				system.Open(OpenFlags.ReadOnly);
				try
				{
					foreach(X509Certificate2 item in system.Certificates)
						entries.Add(new Entry { certificate = DotNetUtilities.FromX509Certificate(item),
							key = item.HasPrivateKey ? DotNetUtilities.GetKeyPair(item.PrivateKey).Private : null });
				}
				finally { system.Close(); }
			}
			catch(Exception)
			{
				Kernel32.SetLastError(CRYPT_E_NOT_FOUND);
				return null;
			}
			long handle = NewHandle();
			lock(sync) stores[handle] = entries;
			return (void*)handle;
		}

		public static bool CertCloseStore(void* hCertStore, uint dwFlags)
		{
			lock(sync) stores.Remove((long)hCertStore);
			return true;
		}

		// The certificate after pPrevCertContext (which is freed), or the first; null at the end.
		public static CERT_CONTEXT* CertEnumCertificatesInStore(void* hCertStore, CERT_CONTEXT* pPrevCertContext)
		{
			List<Entry> entries;
			lock(sync) stores.TryGetValue((long)hCertStore, out entries);
			int next = 0;
			if(pPrevCertContext != null)
			{
				Entry previous = Find(pPrevCertContext);
				if(entries != null) next = entries.IndexOf(previous) + 1;
				CertFreeCertificateContext(pPrevCertContext);
			}
			if(entries == null || next <= 0 && pPrevCertContext != null || next >= entries.Count)
			{
				Kernel32.SetLastError(CRYPT_E_NOT_FOUND);
				return null;
			}
			return NewContext(entries[next], hCertStore);
		}

		public static bool CryptAcquireContext(IntPtr* phProv, string szContainer, string szProvider, uint dwProvType, uint dwFlags)
		{
			// The container, provider, type and flags are ignored, and the call always succeeds.
			// CryptoAPI fails for a container or provider that does not exist.
			long handle = NewHandle();
			lock(sync) providers.Add(handle);
			*phProv = (IntPtr)handle;
			return true;
		}

		public static bool CryptReleaseContext(IntPtr hProv, uint dwFlags)
		{
			lock(sync) return providers.Remove((long)hProv) || Fail(E_INVALIDARG);
		}

		public static bool CryptEncryptMessage(CRYPT_ENCRYPT_MESSAGE_PARA* pEncryptPara, uint cRecipientCert, CERT_CONTEXT** rgpRecipientCert,
			byte* pbToBeEncrypted, uint cbToBeEncrypted, byte* pbEncryptedBlob, uint* pcbEncryptedBlob)
		{
			byte[] content = Copy(pbToBeEncrypted, (int)cbToBeEncrypted);
			byte[] result = Pending(content, pbEncryptedBlob);
			if(result == null)
			{
				string algorithm = Text(pEncryptPara->ContentEncryptionAlgorithm.pszObjId);
				try
				{
					CmsEnvelopedDataGenerator generator = new CmsEnvelopedDataGenerator();
					int recipients = 0;
					for(int i = 0; i < cRecipientCert; i++)
					{
						if(rgpRecipientCert[i] == null) continue;
						generator.AddKeyTransRecipient(Find(rgpRecipientCert[i]).certificate);
						recipients++;
					}
					if(recipients == 0) return Fail(E_INVALIDARG);
					CmsProcessableByteArray data = new CmsProcessableByteArray(content);
					if(pEncryptPara->pvEncryptionAuxInfo != null && algorithm == CmsEnvelopedGenerator.RC2Cbc)
						result = generator.Generate(data, new Org.BouncyCastle.Asn1.DerObjectIdentifier(algorithm), (int)((CMSG_RC2_AUX_INFO*)pEncryptPara->pvEncryptionAuxInfo)->dwBitLen).GetEncoded();
					else
						result = generator.Generate(data, new Org.BouncyCastle.Asn1.DerObjectIdentifier(algorithm)).GetEncoded();
				}
				catch(Exception)
				{
					return Fail(NTE_BAD_ALGID);
				}
			}
			return Output(content, result, pbEncryptedBlob, pcbEncryptedBlob);
		}

		public static bool CryptDecryptMessage(CRYPT_DECRYPT_MESSAGE_PARA* pDecryptPara, byte* pbEncryptedBlob, uint cbEncryptedBlob,
			byte* pbDecrypted, uint* pcbDecrypted, CERT_CONTEXT** ppXchgCert)
		{
			byte[] blob = Copy(pbEncryptedBlob, (int)cbEncryptedBlob);
			byte[] result = Pending(blob, pbDecrypted);
			Entry used = null;
			if(result == null)
			{
				CmsEnvelopedData message;
				try { message = new CmsEnvelopedData(blob); }
				catch(Exception error) { return Fail(ParseError(error)); }
				for(int s = 0; s < pDecryptPara->cCertStore && result == null; s++)
				{
					List<Entry> entries;
					lock(sync) stores.TryGetValue((long)pDecryptPara->rghCertStore[s], out entries);
					if(entries == null) continue;
					foreach(Entry entry in entries)
					{
						if(entry.key == null) continue;
						foreach(RecipientInformation recipient in message.GetRecipientInfos().GetRecipients())
						{
							if(!recipient.RecipientID.Match(entry.certificate)) continue;
							try { result = recipient.GetContent(entry.key); used = entry; }
							catch(Exception) { return Fail(NTE_BAD_ALGID); }
							break;
						}
						if(result != null) break;
					}
				}
				if(result == null) return Fail(CRYPT_E_NO_DECRYPT_CERT);
			}
			if(ppXchgCert != null) *ppXchgCert = used == null ? null : NewContext(used, null);
			return Output(blob, result, pbDecrypted, pcbDecrypted);
		}

		public static bool CryptSignMessage(CRYPT_SIGN_MESSAGE_PARA* pSignPara, bool fDetachedSignature, uint cToBeSigned, byte** rgpbToBeSigned,
			uint* rgcbToBeSigned, byte* pbSignedBlob, uint* pcbSignedBlob)
		{
			byte[] content = Join(cToBeSigned, rgpbToBeSigned, rgcbToBeSigned);
			byte[] result = Pending(content, pbSignedBlob);
			if(result == null)
			{
				Entry signer = Find(pSignPara->pSigningCert);
				if(signer == null || signer.key == null) return Fail(NTE_NO_KEY);
				try
				{
					CmsSignedDataGenerator generator = new CmsSignedDataGenerator();
					// The authenticated and unauthenticated attributes in pSignPara are ignored
					// here. CryptoAPI adds them to the signer info.
					generator.AddSigner(signer.key, signer.certificate, Text(pSignPara->HashAlgorithm.pszObjId));
					List<BcCertificate> certificates = new List<BcCertificate>();
					for(int i = 0; i < pSignPara->cMsgCert; i++) certificates.Add(Find(pSignPara->rgpMsgCert[i]).certificate);
					generator.AddCertificates(CollectionUtilities.CreateStore(certificates));
					result = generator.Generate(new CmsProcessableByteArray(content), !fDetachedSignature).GetEncoded();
				}
				catch(Exception)
				{
					return Fail(NTE_BAD_ALGID);
				}
			}
			return Output(content, result, pbSignedBlob, pcbSignedBlob);
		}

		public static bool CryptVerifyDetachedMessageSignature(CRYPT_VERIFY_MESSAGE_PARA* pVerifyPara, uint dwSignerIndex, byte* pbDetachedSignBlob,
			uint cbDetachedSignBlob, uint cToBeSigned, byte** rgpbToBeSigned, uint* rgcbToBeSigned, CERT_CONTEXT** ppSignerCert)
		{
			CmsSignedData message;
			try { message = new CmsSignedData(new CmsProcessableByteArray(Join(cToBeSigned, rgpbToBeSigned, rgcbToBeSigned)), Copy(pbDetachedSignBlob, (int)cbDetachedSignBlob)); }
			catch(Exception error) { return Fail(ParseError(error)); }
			return Verify(pVerifyPara, dwSignerIndex, message, ppSignerCert);
		}

		public static bool CryptVerifyMessageSignature(CRYPT_VERIFY_MESSAGE_PARA* pVerifyPara, uint dwSignerIndex, byte* pbSignedBlob, uint cbSignedBlob,
			byte* pbDecoded, uint* pcbDecoded, CERT_CONTEXT** ppSignerCert)
		{
			byte[] blob = Copy(pbSignedBlob, (int)cbSignedBlob);
			CmsSignedData message;
			byte[] content;
			try
			{
				message = new CmsSignedData(blob);
				if(message.SignedContent == null) return Fail(CRYPT_E_UNEXPECTED_MSG_TYPE);
				MemoryStream signed = new MemoryStream();
				message.SignedContent.Write(signed);
				content = signed.ToArray();
			}
			catch(Exception error) { return Fail(ParseError(error)); }
			if(!Verify(pVerifyPara, dwSignerIndex, message, ppSignerCert)) return false;
			return pcbDecoded == null || Output(blob, content, pbDecoded, pcbDecoded);
		}

		// Verifies one signer with the certificate the caller's callback returns, or with the
		// signer's certificate from the message.
		private static bool Verify(CRYPT_VERIFY_MESSAGE_PARA* para, uint index, CmsSignedData message, CERT_CONTEXT** signerCert)
		{
			List<SignerInformation> signers = new List<SignerInformation>(message.GetSignerInfos().GetSigners());
			if(index >= signers.Count) return Fail(CRYPT_E_SIGNER_NOT_FOUND);
			SignerInformation signer = signers[(int)index];
			BcCertificate certificate = null;
			if(para->pfnGetSignerCertificate != IntPtr.Zero)
			{
				var callback = (delegate* unmanaged[Stdcall]<void*, uint, void*, void*, CERT_CONTEXT*>)para->pfnGetSignerCertificate;
				// The callback gets null for the signer id and for the message store here.
				// CryptoAPI passes the signer's CERT_INFO and the store of the message's
				// certificates.
				CERT_CONTEXT* found = callback(para->pvGetArg, para->dwMsgAndCertEncodingType, null, null);
				Entry entry = Find(found);
				if(entry != null) certificate = entry.certificate;
			}
			else
			{
				foreach(BcCertificate candidate in message.GetCertificates().EnumerateMatches(signer.SignerID))
				{
					certificate = candidate;
					break;
				}
			}
			if(certificate == null || !signer.SignerID.Match(certificate)) return Fail(CRYPT_E_SIGNER_NOT_FOUND);
			try
			{
				if(!signer.Verify(certificate)) return Fail(NTE_BAD_SIGNATURE);
			}
			catch(CmsException)
			{
				return Fail(CRYPT_E_HASH_VALUE);
			}
			if(signerCert != null) *signerCert = NewContext(new Entry { certificate = certificate }, null);
			Kernel32.SetLastError(0);
			return true;
		}
	}
}
