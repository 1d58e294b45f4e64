using System.Runtime.InteropServices;

namespace nsoftware.Sys.Internal.Private
{
	/// <summary>
	/// SSPI credential or context handle (CredHandle / CtxtHandle), filled in by the security
	/// functions and passed back to them by reference.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class ipe81b
	{
		internal Secur32Stub.SecHandle a;
	}
}
