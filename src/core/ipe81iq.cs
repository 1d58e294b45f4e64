using nsoftware.Sys.Internal.Private;
using Secur32Stub;

namespace nsoftware.core
{
	/// <summary>
	/// Imports of the Windows security functions (secur32.dll, crypt32.dll), bound to the stand-in
	/// in stubs/secur32. adm DeleteSecurityContext, adn DecryptMessage, ado EncryptMessage, adp
	/// ApplyControlToken, adl QueryContextAttributes.
	/// </summary>
	internal static unsafe class ipe81iq
	{
		internal static int adm(ipe81b context)
		{
			fixed(SecHandle* handle = &context.a) { return Secur32.DeleteSecurityContext(handle); }
		}

		internal static int adn(ipe81b context, ByteBufferList* message, int sequence, uint* quality)
		{
			fixed(SecHandle* handle = &context.a) { return Secur32.DecryptMessage(handle, (SecBufferDesc*)message, (uint)sequence, quality); }
		}

		internal static int ado(ipe81b context, int quality, ByteBufferList* message, int sequence)
		{
			fixed(SecHandle* handle = &context.a) { return Secur32.EncryptMessage(handle, (uint)quality, (SecBufferDesc*)message, (uint)sequence); }
		}

		internal static int adp(ipe81b context, ref ByteBufferList input)
		{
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
	}

	/// <summary>
	/// Stream sizes of a secure channel (SecPkgContext_StreamSizes): a header, b trailer, c largest
	/// message, d buffer count, e block size.
	/// </summary>
	internal struct StreamSizes
	{
		internal uint a;
		internal uint b;
		internal uint c;
		internal uint d;
		internal uint e;
	}
}
