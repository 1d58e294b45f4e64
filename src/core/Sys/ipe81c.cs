using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace nsoftware.Sys.Internal.Private
{
	/// <summary>
	/// Native helpers: the last Win32 error code and its text, and a raw memory copy.
	/// </summary>
	internal static class ipe81c
	{
		internal static int b() { return Marshal.GetLastWin32Error(); }

		internal static string a() { return new Win32Exception(b()).Message; }

		internal static unsafe void a(byte* destination, byte* source, int length)
		{
			Buffer.MemoryCopy(source, destination, length, length);
		}
	}
}
