using System;

namespace nsoftware.core
{
	/// <summary>
	/// Algorithm identifier (CRYPT_ALGORITHM_IDENTIFIER): a the object identifier as a
	/// NUL-terminated string, b its encoded parameters.
	/// </summary>
	internal unsafe struct ipe81en
	{
		internal byte* a;
		internal DataBlob b;
	}

	/// <summary>
	/// Counted bytes (CRYPT_DATA_BLOB): a length, b data.
	/// </summary>
	internal struct DataBlob
	{
		internal int a;
		internal IntPtr b;
	}
}
