using System;
using nsoftware.core;
using Secur32Stub;

namespace nsoftware.Sys.Internal.Private
{
	/// <summary>
	/// The SSPI function table (InitSecurityInterface): gb AcquireCredentialsHandle, gc
	/// FreeCredentialsHandle, gd FreeContextBuffer, ge InitializeSecurityContext. The entries are
	/// bound to the secur32 stand-in (stubs/secur32).
	/// </summary>
	internal static unsafe class ipe81f
	{
		internal delegate int AcquireCredentialsHandle(string principal, string package, int credentialUse, void* logonId,
			void* authData, uint getKeyFunction, uint getKeyArgument, ipe81b credential, void* expiry);
		internal delegate int FreeCredentialsHandle(ipe81b credential);
		internal delegate int FreeContextBuffer(void* buffer);
		internal delegate int InitializeSecurityContext(ipe81b credential, ipe81b context, string targetName, uint flags,
			int reserved1, int dataRepresentation, ByteBufferList* input, int reserved2, ipe81b newContext,
			ByteBufferList* output, ref uint attributes, ref ulong expiry);

		/// <summary>
		/// The delegates take ipe81b objects, and the private wrappers below turn them into handle
		/// pointers for Secur32.
		/// </summary>
		internal static readonly AcquireCredentialsHandle gb = Acquire;
		internal static readonly FreeCredentialsHandle gc = Free;
		internal static readonly FreeContextBuffer gd = Secur32.FreeContextBuffer;
		internal static readonly InitializeSecurityContext ge = Initialize;

		private static int Acquire(string principal, string package, int credentialUse, void* logonId, void* authData,
			uint getKeyFunction, uint getKeyArgument, ipe81b credential, void* expiry)
		{
			// fixed pins the handle field of the credential object, so the native call can write
			// the new credential handle into it. The pointer is valid only inside this block.
			fixed(SecHandle* handle = &credential.a)
			{
				return Secur32.AcquireCredentialsHandle(principal, package, credentialUse, logonId, authData,
					(void*)getKeyFunction, (void*)getKeyArgument, handle, (long*)expiry);
			}
		}

		private static int Free(ipe81b credential)
		{
			fixed(SecHandle* handle = &credential.a) { return Secur32.FreeCredentialsHandle(handle); }
		}

		private static int Initialize(ipe81b credential, ipe81b context, string targetName, uint flags, int reserved1,
			int dataRepresentation, ByteBufferList* input, int reserved2, ipe81b newContext, ByteBufferList* output,
			ref uint attributes, ref ulong expiry)
		{
			// none only gives fixed something to pin when an argument is null. Its address is
			// never passed, because null arguments become null pointers below.
			ipe81b none = new ipe81b();
			fixed(SecHandle* credentialHandle = &(credential ?? none).a, contextHandle = &(context ?? none).a,
				newHandle = &(newContext ?? none).a)
			fixed(uint* attributesPtr = &attributes)
			fixed(ulong* expiryPtr = &expiry)
			{
				// A null credential, context or new context is passed as a null pointer. The casts
				// to uint keep the bits of the reserved and representation values unchanged.
				return Secur32.InitializeSecurityContext(credential == null ? null : credentialHandle,
					context == null ? null : contextHandle, targetName, flags, (uint)reserved1, (uint)dataRepresentation,
					(SecBufferDesc*)input, (uint)reserved2, newContext == null ? null : newHandle, (SecBufferDesc*)output,
					attributesPtr, (long*)expiryPtr);
			}
		}
	}
}
