using System;

namespace nsoftware.core
{
	/// <summary>
	/// Encryption parameters (CRYPT_ENCRYPT_MESSAGE_PARA): a size, b encoding type, c provider,
	/// d content encryption algorithm, e auxiliary information, f flags, g inner content type.
	/// </summary>
	internal unsafe struct ipe81au
	{
		internal int a;
		internal int b;
		internal IntPtr c;
		internal ipe81en d;
		internal void* e;
		internal int f;
		internal int g;
	}
}
