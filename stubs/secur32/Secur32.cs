// Stand-in for secur32.dll, the Windows security support provider interface (SSPI), with its
// SChannel package (TLS), which these Linux machines do not have. It offers the functions that the
// library's import declarations (nsoftware.core.ipe81iq, nsoftware.Sys.Internal.Private.ipe81f)
// call, under their Windows names, with the native structure layouts and the SSPI contract:
// handles, SCHANNEL_CRED, client InitializeSecurityContext with SEC_I_CONTINUE_NEEDED,
// SEC_E_INCOMPLETE_MESSAGE, SECBUFFER_EXTRA/MISSING and allocated output tokens, stream
// Encrypt/DecryptMessage in place, stream sizes and the remote certificate, the shutdown token.
// The TLS work is done by BouncyCastle's TlsClientProtocol in non-blocking mode.
// Limits: outbound (client) credentials without a client certificate; the server certificate is
// left to the caller to validate (the library always asks for manual validation); no
// renegotiation and no session cache.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tls;
using Org.BouncyCastle.Tls.Crypto;
using Org.BouncyCastle.Tls.Crypto.Impl.BC;

namespace Secur32Stub
{
	[StructLayout(LayoutKind.Sequential)]
	public struct SecHandle
	{
		public IntPtr dwLower;
		public IntPtr dwUpper;
	}

	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct SecBuffer
	{
		public uint cbBuffer;
		public uint BufferType;
		public byte* pvBuffer;
	}

	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct SecBufferDesc
	{
		public uint ulVersion;
		public uint cBuffers;
		public SecBuffer* pBuffers;
	}

	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct SCHANNEL_CRED
	{
		public uint dwVersion;
		public uint cCreds;
		public void** paCred;
		public void* hRootStore;
		public uint cMappers;
		public void** aphMappers;
		public uint cSupportedAlgs;
		public uint* palgSupportedAlgs;
		public uint grbitEnabledProtocols;
		public uint dwMinimumCipherStrength;
		public uint dwMaximumCipherStrength;
		public uint dwSessionLifespan;
		public uint dwFlags;
		public uint dwCredFormat;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SecPkgContext_StreamSizes
	{
		public uint cbHeader;
		public uint cbTrailer;
		public uint cbMaximumMessage;
		public uint cBuffers;
		public uint cbBlockSize;
	}

	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct CERT_CONTEXT
	{
		public uint dwCertEncodingType;
		public byte* pbCertEncoded;
		public uint cbCertEncoded;
		public void* pCertInfo;
		public void* hCertStore;
	}

	public static unsafe class Secur32
	{
		public const int SEC_E_OK = 0;
		public const int SEC_I_CONTINUE_NEEDED = 0x00090312;
		public const int SEC_I_CONTEXT_EXPIRED = 0x00090317;
		public const int SEC_E_INVALID_HANDLE = unchecked((int)0x80090301);
		public const int SEC_E_UNSUPPORTED_FUNCTION = unchecked((int)0x80090302);
		public const int SEC_E_INTERNAL_ERROR = unchecked((int)0x80090304);
		public const int SEC_E_SECPKG_NOT_FOUND = unchecked((int)0x80090305);
		public const int SEC_E_INVALID_TOKEN = unchecked((int)0x80090308);
		public const int SEC_E_NO_CREDENTIALS = unchecked((int)0x8009030E);
		public const int SEC_E_CONTEXT_EXPIRED = unchecked((int)0x80090317);
		public const int SEC_E_INCOMPLETE_MESSAGE = unchecked((int)0x80090318);
		public const int SEC_E_BUFFER_TOO_SMALL = unchecked((int)0x80090321);
		public const int SEC_E_ILLEGAL_MESSAGE = unchecked((int)0x80090326);
		public const int SEC_E_CERT_UNKNOWN = unchecked((int)0x80090327);
		public const int SEC_E_DECRYPT_FAILURE = unchecked((int)0x80090330);
		public const int SEC_E_ALGORITHM_MISMATCH = unchecked((int)0x80090331);

		public const uint SECBUFFER_EMPTY = 0, SECBUFFER_DATA = 1, SECBUFFER_TOKEN = 2, SECBUFFER_MISSING = 4,
			SECBUFFER_EXTRA = 5, SECBUFFER_STREAM_TRAILER = 6, SECBUFFER_STREAM_HEADER = 7;
		public const int SECPKG_CRED_OUTBOUND = 2;
		public const uint ISC_REQ_ALLOCATE_MEMORY = 0x100;
		public const uint SECPKG_ATTR_STREAM_SIZES = 4, SECPKG_ATTR_REMOTE_CERT_CONTEXT = 0x53;
		public const uint SCHANNEL_CRED_VERSION = 4, SCHANNEL_SHUTDOWN = 1;
		public const string UNISP_NAME = "Microsoft Unified Security Protocol Provider";

		private const int MaxMessage = 16384;
		// Room past the record overhead for protocol messages (alerts, key updates) that were queued
		// since the last call and go out in front of the next record.
		private const int QueuedRoom = 512;

		private static readonly object sync = new object();
		private static readonly Dictionary<long, object> handles = new Dictionary<long, object>();
		private static long lastHandle = 0;
		private static readonly TlsCrypto crypto = new BcTlsCrypto(new SecureRandom());
		private static Dictionary<int, string> suiteNames;

		private sealed class Credential
		{
			internal ProtocolVersion[] versions;
			internal int minStrength, maxStrength;
		}

		private sealed class Context : DefaultTlsClient, TlsAuthentication
		{
			internal readonly TlsClientProtocol protocol = new TlsClientProtocol();
			internal readonly Credential credential;
			internal bool complete, shutdown;
			internal byte[] serverCertificate;

			internal Context(Credential cred) : base(crypto) { credential = cred; }

			protected override ProtocolVersion[] GetSupportedVersions() { return credential.versions; }

			public override int[] GetCipherSuites()
			{
				List<int> allowed = new List<int>();
				foreach(int suite in base.GetCipherSuites())
				{
					int strength = Strength(suite);
					if(strength >= credential.minStrength && (credential.maxStrength == 0 || strength <= credential.maxStrength)) allowed.Add(suite);
				}
				return allowed.ToArray();
			}

			public override TlsAuthentication GetAuthentication() { return this; }

			public void NotifyServerCertificate(TlsServerCertificate serverCert)
			{
				if(!serverCert.Certificate.IsEmpty) serverCertificate = serverCert.Certificate.GetCertificateAt(0).GetEncoded();
			}

			public TlsCredentials GetClientCredentials(CertificateRequest request) { return null; }

			public override void NotifyHandshakeComplete() { base.NotifyHandshakeComplete(); complete = true; }
		}

		// Cipher strength as SChannel counts it: the bulk cipher key length in bits.
		private static int Strength(int suite)
		{
			lock(sync)
			{
				if(suiteNames == null)
				{
					suiteNames = new Dictionary<int, string>();
					foreach(FieldInfo f in typeof(CipherSuite).GetFields(BindingFlags.Public | BindingFlags.Static))
						if(f.IsLiteral && f.FieldType == typeof(int)) suiteNames[(int)f.GetValue(null)] = f.Name;
				}
			}
			string name;
			if(!suiteNames.TryGetValue(suite, out name)) return 0;
			if(name.Contains("CHACHA20") || name.Contains("_256_")) return 256;
			if(name.Contains("3DES")) return 168;
			if(name.Contains("_128_")) return 128;
			return 0;
		}

		private static long Add(object item)
		{
			lock(sync) { handles[++lastHandle] = item; return lastHandle; }
		}

		private static T Get<T>(SecHandle* handle) where T : class
		{
			if(handle == null) return null;
			object item;
			lock(sync) handles.TryGetValue((long)handle->dwLower, out item);
			return item as T;
		}

		private static bool Remove(SecHandle* handle)
		{
			if(handle == null) return false;
			lock(sync) return handles.Remove((long)handle->dwLower);
		}

		private static SecBuffer* Find(SecBufferDesc* desc, uint type)
		{
			if(desc == null) return null;
			for(int i = 0; i < desc->cBuffers; i++)
				if(desc->pBuffers[i].BufferType == type) return desc->pBuffers + i;
			return null;
		}

		// Size of the TLS record that starts at data (length bytes there), or minus the number of
		// bytes still missing when the record is not complete.
		private static int RecordSize(Context context, byte* data, int length)
		{
			if(length < 5) return -(5 - length);
			int size = context.protocol.PreviewInputRecord(Crypt32.Copy(data, 5)).RecordSize;
			return length < size ? -(size - length) : size;
		}

		private static void SetSecond(SecBufferDesc* desc, uint type, int count, byte* data)
		{
			if(desc == null || desc->cBuffers < 2) return;
			desc->pBuffers[1].BufferType = type;
			desc->pBuffers[1].cbBuffer = (uint)count;
			desc->pBuffers[1].pvBuffer = data;
		}

		// Hands the protocol's pending output to the caller's token buffer.
		private static int PutToken(Context context, uint request, SecBufferDesc* output)
		{
			SecBuffer* token = Find(output, SECBUFFER_TOKEN);
			int count = context.protocol.GetAvailableOutputBytes();
			if(token == null) return count == 0 ? SEC_E_OK : SEC_E_INVALID_TOKEN;
			if((request & ISC_REQ_ALLOCATE_MEMORY) != 0) token->pvBuffer = null;
			else if(token->cbBuffer < count) return SEC_E_BUFFER_TOO_SMALL;
			token->cbBuffer = (uint)count;
			if(count == 0) return SEC_E_OK;
			byte[] data = new byte[count];
			context.protocol.ReadOutput(data, 0, count);
			if((request & ISC_REQ_ALLOCATE_MEMORY) != 0) token->pvBuffer = (byte*)Marshal.AllocHGlobal(count);
			Marshal.Copy(data, 0, (IntPtr)token->pvBuffer, count);
			return SEC_E_OK;
		}

		private static int Failure(Exception error)
		{
			if(error is TlsFatalAlertReceived) return SEC_E_ILLEGAL_MESSAGE;
			TlsFatalAlert alert = error as TlsFatalAlert;
			if(alert == null) return SEC_E_INTERNAL_ERROR;
			switch(alert.AlertDescription)
			{
				case AlertDescription.bad_record_mac: return SEC_E_DECRYPT_FAILURE;
				case AlertDescription.handshake_failure:
				case AlertDescription.protocol_version:
				case AlertDescription.insufficient_security: return SEC_E_ALGORITHM_MISMATCH;
				case AlertDescription.bad_certificate:
				case AlertDescription.unsupported_certificate:
				case AlertDescription.certificate_unknown: return SEC_E_CERT_UNKNOWN;
				default: return SEC_E_ILLEGAL_MESSAGE;
			}
		}

		public static int AcquireCredentialsHandle(string pszPrincipal, string pszPackage, int fCredentialUse, void* pvLogonId,
			void* pAuthData, void* pGetKeyFn, void* pvGetKeyArgument, SecHandle* phCredential, long* ptsExpiry)
		{
			if(!string.Equals(pszPackage, UNISP_NAME, StringComparison.OrdinalIgnoreCase)
				&& !string.Equals(pszPackage, "Schannel", StringComparison.OrdinalIgnoreCase)) return SEC_E_SECPKG_NOT_FOUND;
			if(phCredential == null) return SEC_E_INVALID_HANDLE;
			// Inbound use needs a server certificate with its private key: this stand-in has none.
			if(fCredentialUse != SECPKG_CRED_OUTBOUND) return SEC_E_NO_CREDENTIALS;
			SCHANNEL_CRED* auth = (SCHANNEL_CRED*)pAuthData;
			if(auth != null && auth->dwVersion != SCHANNEL_CRED_VERSION) return SEC_E_INTERNAL_ERROR;
			if(auth != null && auth->cCreds != 0) return SEC_E_NO_CREDENTIALS;

			Credential cred = new Credential();
			uint protocols = auth == null ? 0 : auth->grbitEnabledProtocols;
			List<ProtocolVersion> versions = new List<ProtocolVersion>();
			// SP_PROT_* client and server bits of TLS 1.3, 1.2, 1.1 and 1.0; zero means the system default.
			if(protocols == 0 || (protocols & 0x3000) != 0) versions.Add(ProtocolVersion.TLSv13);
			if(protocols == 0 || (protocols & 0x0C00) != 0) versions.Add(ProtocolVersion.TLSv12);
			if((protocols & 0x0300) != 0) versions.Add(ProtocolVersion.TLSv11);
			if((protocols & 0x00C0) != 0) versions.Add(ProtocolVersion.TLSv10);
			if(versions.Count == 0) return SEC_E_ALGORITHM_MISMATCH;
			cred.versions = versions.ToArray();
			cred.minStrength = auth == null ? 0 : (int)auth->dwMinimumCipherStrength;
			cred.maxStrength = auth == null ? 0 : (int)auth->dwMaximumCipherStrength;

			phCredential->dwLower = (IntPtr)Add(cred);
			phCredential->dwUpper = IntPtr.Zero;
			if(ptsExpiry != null) *ptsExpiry = long.MaxValue;
			return SEC_E_OK;
		}

		public static int FreeCredentialsHandle(SecHandle* phCredential)
		{
			return Remove(phCredential) ? SEC_E_OK : SEC_E_INVALID_HANDLE;
		}

		public static int InitializeSecurityContext(SecHandle* phCredential, SecHandle* phContext, string pszTargetName,
			uint fContextReq, uint Reserved1, uint TargetDataRep, SecBufferDesc* pInput, uint Reserved2,
			SecHandle* phNewContext, SecBufferDesc* pOutput, uint* pfContextAttr, long* ptsExpiry)
		{
			Context context = null;
			int status;
			try
			{
				if(phContext == null || phContext->dwLower == IntPtr.Zero)
				{
					Credential cred = Get<Credential>(phCredential);
					if(cred == null || phNewContext == null) return SEC_E_INVALID_HANDLE;
					// pszTargetName is not passed on, so the client hello carries no server name
					// indication. SChannel sends the target name as SNI.
					context = new Context(cred);
					context.protocol.Connect(context);
					phNewContext->dwLower = (IntPtr)Add(context);
					phNewContext->dwUpper = IntPtr.Zero;
					status = SEC_I_CONTINUE_NEEDED;
				}
				else
				{
					context = Get<Context>(phContext);
					if(context == null) return SEC_E_INVALID_HANDLE;
					if(phNewContext != null && phNewContext != phContext) *phNewContext = *phContext;
					if(context.shutdown)
					{
						// After the shutdown token the call yields the close_notify alert.
						if(!context.protocol.IsClosed) context.protocol.Close();
						status = SEC_E_OK;
					}
					else if(context.complete) return SEC_E_UNSUPPORTED_FUNCTION;
					else
					{
						SecBuffer* input = Find(pInput, SECBUFFER_TOKEN);
						if(input == null) return SEC_E_INVALID_TOKEN;
						int length = (int)input->cbBuffer;
						byte[] data = Crypt32.Copy(input->pvBuffer, length);
						// Only whole records are consumed; what follows the last handshake record is
						// left to the caller as SECBUFFER_EXTRA.
						int used = 0, size = 0;
						while(!context.complete && (size = RecordSize(context, input->pvBuffer + used, length - used)) > 0)
						{
							context.protocol.OfferInput(data, used, size);
							used += size;
						}
						if(used == 0)
						{
							SetSecond(pInput, SECBUFFER_MISSING, -size, null);
							return SEC_E_INCOMPLETE_MESSAGE;
						}
						if(used < length) SetSecond(pInput, SECBUFFER_EXTRA, length - used, input->pvBuffer + used);
						else SetSecond(pInput, SECBUFFER_EMPTY, 0, null);
						status = context.complete ? SEC_E_OK : SEC_I_CONTINUE_NEEDED;
					}
				}
			}
			catch(Exception error)
			{
				status = Failure(error);
				// With extended errors the alert the protocol raised goes to the caller as the token.
				if(context != null) { try { PutToken(context, fContextReq, pOutput); } catch {} }
				return status;
			}
			// The requested flags are returned as the granted ones. SChannel reports the ISC_RET_*
			// attributes it actually set.
			if(pfContextAttr != null) *pfContextAttr = fContextReq;
			if(ptsExpiry != null) *ptsExpiry = long.MaxValue;
			int put = PutToken(context, fContextReq, pOutput);
			return put != SEC_E_OK ? put : status;
		}

		public static int EncryptMessage(SecHandle* phContext, uint fQOP, SecBufferDesc* pMessage, uint MessageSeqNo)
		{
			Context context = Get<Context>(phContext);
			if(context == null || !context.complete) return SEC_E_INVALID_HANDLE;
			if(context.protocol.IsClosed) return SEC_E_CONTEXT_EXPIRED;
			SecBuffer* header = Find(pMessage, SECBUFFER_STREAM_HEADER);
			SecBuffer* data = Find(pMessage, SECBUFFER_DATA);
			SecBuffer* trailer = Find(pMessage, SECBUFFER_STREAM_TRAILER);
			if(header == null || data == null || trailer == null) return SEC_E_INVALID_TOKEN;
			try
			{
				byte[] plain = Crypt32.Copy(data->pvBuffer, (int)data->cbBuffer);
				context.protocol.WriteApplicationData(plain, 0, plain.Length);
				int count = context.protocol.GetAvailableOutputBytes();
				if(count > header->cbBuffer + data->cbBuffer + trailer->cbBuffer) return SEC_E_BUFFER_TOO_SMALL;
				byte[] record = new byte[count];
				context.protocol.ReadOutput(record, 0, count);
				// The records fill header, data and trailer in turn; each buffer's size is set to what
				// it received.
				int offset = 0;
				foreach(IntPtr part in new IntPtr[] { (IntPtr)header, (IntPtr)data, (IntPtr)trailer })
				{
					SecBuffer* buffer = (SecBuffer*)part;
					int n = buffer == trailer ? count - offset : Math.Min((int)buffer->cbBuffer, count - offset);
					Marshal.Copy(record, offset, (IntPtr)buffer->pvBuffer, n);
					buffer->cbBuffer = (uint)n;
					offset += n;
				}
				return SEC_E_OK;
			}
			catch(Exception error)
			{
				return Failure(error);
			}
		}

		public static int DecryptMessage(SecHandle* phContext, SecBufferDesc* pMessage, uint MessageSeqNo, uint* pfQOP)
		{
			Context context = Get<Context>(phContext);
			if(context == null || !context.complete) return SEC_E_INVALID_HANDLE;
			if(context.protocol.IsClosed) return SEC_I_CONTEXT_EXPIRED;
			SecBuffer* data = Find(pMessage, SECBUFFER_DATA);
			if(data == null || pMessage->cBuffers < 4) return SEC_E_INVALID_TOKEN;
			int length = (int)data->cbBuffer;
			byte* start = data->pvBuffer;
			SecBuffer* buffers = pMessage->pBuffers;
			try
			{
				int size = RecordSize(context, start, length);
				if(size <= 0)
				{
					SetSecond(pMessage, SECBUFFER_MISSING, -size, null);
					return SEC_E_INCOMPLETE_MESSAGE;
				}
				// A record without application data, such as a TLS 1.3 session ticket, is consumed
				// here and leaves an empty data buffer with SEC_E_OK. SChannel returns
				// SEC_I_RENEGOTIATE for it.
				context.protocol.OfferInput(Crypt32.Copy(start, size), 0, size);
				int count = context.protocol.GetAvailableInputBytes();
				if(count > size - 5) return SEC_E_INTERNAL_ERROR;
				byte[] plain = new byte[count];
				context.protocol.ReadInput(plain, 0, count);
				// Decrypted in place: the plaintext follows the record header inside the caller's data.
				Marshal.Copy(plain, 0, (IntPtr)(start + 5), count);
				buffers[0].BufferType = SECBUFFER_STREAM_HEADER; buffers[0].cbBuffer = 5; buffers[0].pvBuffer = start;
				buffers[1].BufferType = SECBUFFER_DATA; buffers[1].cbBuffer = (uint)count; buffers[1].pvBuffer = start + 5;
				buffers[2].BufferType = SECBUFFER_STREAM_TRAILER; buffers[2].cbBuffer = (uint)(size - 5 - count); buffers[2].pvBuffer = start + 5 + count;
				buffers[3].BufferType = length > size ? SECBUFFER_EXTRA : SECBUFFER_EMPTY;
				buffers[3].cbBuffer = (uint)(length - size);
				buffers[3].pvBuffer = length > size ? start + size : null;
				if(pfQOP != null) *pfQOP = 0;
				// A close_notify from the peer ends the context.
				return context.protocol.IsClosed ? SEC_I_CONTEXT_EXPIRED : SEC_E_OK;
			}
			catch(Exception error)
			{
				return Failure(error);
			}
		}

		public static int QueryContextAttributes(SecHandle* phContext, uint ulAttribute, void* pBuffer)
		{
			Context context = Get<Context>(phContext);
			if(context == null) return SEC_E_INVALID_HANDLE;
			if(ulAttribute == SECPKG_ATTR_STREAM_SIZES)
			{
				if(!context.complete) return SEC_E_INVALID_HANDLE;
				SecPkgContext_StreamSizes* sizes = (SecPkgContext_StreamSizes*)pBuffer;
				int record = context.protocol.PreviewOutputRecord(MaxMessage).RecordSize;
				sizes->cbHeader = 5;
				sizes->cbMaximumMessage = MaxMessage;
				sizes->cbTrailer = (uint)(record - 5 - MaxMessage + QueuedRoom);
				sizes->cBuffers = 4;
				sizes->cbBlockSize = 16;
				return SEC_E_OK;
			}
			if(ulAttribute == SECPKG_ATTR_REMOTE_CERT_CONTEXT)
			{
				byte[] encoded = context.serverCertificate;
				if(encoded == null) return SEC_E_NO_CREDENTIALS;
				*(CERT_CONTEXT**)pBuffer = Crypt32.NewContext(encoded, null);
				return SEC_E_OK;
			}
			return SEC_E_UNSUPPORTED_FUNCTION;
		}

		public static int ApplyControlToken(SecHandle* phContext, SecBufferDesc* pInput)
		{
			Context context = Get<Context>(phContext);
			if(context == null) return SEC_E_INVALID_HANDLE;
			SecBuffer* token = Find(pInput, SECBUFFER_TOKEN);
			// Only SCHANNEL_SHUTDOWN is accepted here. SChannel also takes other control tokens,
			// such as SCHANNEL_ALERT.
			if(token == null || token->cbBuffer < 4 || *(uint*)token->pvBuffer != SCHANNEL_SHUTDOWN) return SEC_E_UNSUPPORTED_FUNCTION;
			context.shutdown = true;
			return SEC_E_OK;
		}

		public static int DeleteSecurityContext(SecHandle* phContext)
		{
			return Remove(phContext) ? SEC_E_OK : SEC_E_INVALID_HANDLE;
		}

		public static int FreeContextBuffer(void* pvContextBuffer)
		{
			if(pvContextBuffer != null) Marshal.FreeHGlobal((IntPtr)pvContextBuffer);
			return SEC_E_OK;
		}
	}
}
