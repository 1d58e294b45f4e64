using System;

namespace nsoftware.core
{
	/// <summary>
	/// A CryptoAPI certificate store opened from a certificate's store type, store and password:
	/// the user's or the machine's system store, or a PFX file or blob. j() is the store handle
	/// (zero when it could not be opened), h() closes it.
	/// </summary>
	internal class ipe81c6
	{
		private IntPtr store = IntPtr.Zero;

		internal ipe81c6(int storeType, byte[] storeData, string password, object lockObject)
		{
			try
			{
				switch (storeType)
				{
					case ipe81i.User:
					case ipe81i.Machine:
						// CERT_STORE_PROV_SYSTEM, CERT_SYSTEM_STORE_CURRENT_USER / LOCAL_MACHINE
						store = ipe81iq.CertOpenStore(10, 0, IntPtr.Zero, storeType == ipe81i.Machine ? 0x20000 : 0x10000, storeData.Length == 0 ? "MY" : ipe81bl.b(storeData));
						break;
					case ipe81i.PFXFile:
						store = ipe81iq.PFXImportCertStore(System.IO.File.ReadAllBytes(ipe81bl.b(storeData)), password, 0);
						break;
					case ipe81i.PFXBlob:
						store = ipe81iq.PFXImportCertStore(storeData, password, 0);
						break;
				}
			}
			catch (System.IO.IOException)
			{
				store = IntPtr.Zero;
			}
		}

		internal IntPtr j()
		{
			return store;
		}

		internal void h()
		{
			if (store != IntPtr.Zero)
			{
				ipe81iq.CertCloseStore(store, 0);
				store = IntPtr.Zero;
			}
		}
	}
}
