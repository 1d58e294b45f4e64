using System;

namespace nsoftware.core
{
	/// <summary>
	/// Signing parameters (CRYPT_SIGN_MESSAGE_PARA) of the CryptoAPI signing in ipe81g8.
	/// </summary>
	internal unsafe struct SignMessagePara
	{
		internal int Size;
		internal int EncodingType;
		internal void* SigningCert;
		internal ipe81en HashAlgorithm;
		internal void* HashAuxInfo;
		internal int CertCount;
		internal void** Certs;
		internal int CrlCount;
		internal void** Crls;
		internal int AuthAttrCount;
		internal void* AuthAttrs;
		internal int UnauthAttrCount;
		internal void* UnauthAttrs;
		internal int Flags;
		internal int InnerContentType;
	}

	/// <summary>
	/// Verification parameters (CRYPT_VERIFY_MESSAGE_PARA) of the CryptoAPI verification in
	/// ipe81g8: the callback that returns the signer's certificate (ipe81hq.fy) and its argument.
	/// </summary>
	internal unsafe struct VerifyMessagePara
	{
		internal int Size;
		internal int EncodingType;
		internal IntPtr Provider;
		internal IntPtr GetSignerCertificate;
		internal void* GetArgument;
	}
}
