namespace nsoftware.core
{
	/// <summary>
	/// Decryption parameters (CRYPT_DECRYPT_MESSAGE_PARA): a size, b encoding type, c number of
	/// certificate stores, d the stores searched for the recipient's certificate and key.
	/// </summary>
	internal unsafe struct ipe81es
	{
		internal int a;
		internal int b;
		internal int c;
		internal void** d;
	}
}
