using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace nsoftware.Sys.Internal.Private
{
	/// <summary>
	/// Native helpers: the last Win32 error code and its text (GetLastError and FormatMessage of the
	/// kernel32 stand-in in stubs/secur32), and a raw memory copy.
	/// </summary>
	internal static class ipe81c
	{
		internal static int b() { return Secur32Stub.Kernel32.GetLastError(); }

		internal static string a() { return Secur32Stub.Kernel32.FormatMessage(b()); }

		internal static unsafe void a(byte* destination, byte* source, int length)
		{
			Buffer.MemoryCopy(source, destination, length, length);
		}
	}
}
