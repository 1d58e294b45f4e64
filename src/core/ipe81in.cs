namespace nsoftware.core
{
	/// <summary>
	/// Certificate context (CERT_CONTEXT): a encoding type, b encoded certificate, c its length,
	/// d certificate info, e store.
	/// </summary>
	internal unsafe struct ipe81in
	{
		internal uint a;
		internal byte* b;
		internal uint c;
		internal void* d;
		internal void* e;
	}
}
