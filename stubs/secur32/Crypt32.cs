// Stand-in for crypt32.dll's CertFreeCertificateContext, which releases the certificate contexts
// that Secur32.QueryContextAttributes(SECPKG_ATTR_REMOTE_CERT_CONTEXT) hands out (one block each,
// the CERT_CONTEXT followed by the encoded certificate).
using System.Runtime.InteropServices;

namespace Secur32Stub
{
	public static unsafe class Crypt32
	{
		public static bool CertFreeCertificateContext(void* pCertContext)
		{
			if(pCertContext != null) Marshal.FreeHGlobal((System.IntPtr)pCertContext);
			return true;
		}
	}
}
