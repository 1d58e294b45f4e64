using System;

namespace nsoftware.core
{
	/// <summary>
	/// A CryptoAPI provider context held while a message is encrypted; the provider is named by its
	/// name, or is the default provider when the name is empty. b() releases it.
	/// </summary>
	internal class ipe81er
	{
		private IntPtr provider = IntPtr.Zero;

		internal ipe81er(string providerName)
		{
			// PROV_RSA_AES, CRYPT_VERIFYCONTEXT
			if (!ipe81iq.CryptAcquireContext(ref provider, null, providerName == null || providerName.Length == 0 ? null : providerName, 24, unchecked((int)0xF0000000)))
			{
				throw new ipe81dd(nsoftware.Sys.Internal.Private.ipe81c.b(), nsoftware.Sys.Internal.Private.ipe81c.a());
			}
		}

		internal void b()
		{
			if (provider != IntPtr.Zero)
			{
				ipe81iq.CryptReleaseContext(provider, 0);
				provider = IntPtr.Zero;
			}
		}
	}
}
