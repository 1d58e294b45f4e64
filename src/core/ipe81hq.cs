using System;

namespace nsoftware.core
{
	/// <summary>
	/// State of one secure session; b is set once the peer has ended the session (close_notify),
	/// after which no close notice of our own is sent. fy is the shape of the CryptoAPI callback
	/// that returns the signer's certificate context.
	/// </summary>
	internal class ipe81hq
	{
		internal bool b = false;

		internal unsafe delegate ipe81in* fy(void* argument, uint encodingType, ipe81ba* signerId, IntPtr messageStore);
	}

	/// <summary>
	/// Certificate info (CERT_INFO), only passed by pointer.
	/// </summary>
	internal struct ipe81ba
	{
	}
}
