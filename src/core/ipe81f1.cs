namespace nsoftware.core
{
	/// <summary>
	/// Auxiliary information of a variable key length cipher (CMSG_RC2_AUX_INFO): a size, b key
	/// length in bits.
	/// </summary>
	internal struct ipe81f1
	{
		internal int a;
		internal int b;
	}
}
