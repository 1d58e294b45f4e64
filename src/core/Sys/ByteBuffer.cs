namespace nsoftware.Sys.Internal.Private {
  using System.ComponentModel;
  using System.Runtime.InteropServices;

	/// <summary>
	/// Sequential layout keeps the fields in declared order, so native code reads them by position.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[StructLayout(LayoutKind.Sequential)]
		public unsafe struct ByteBuffer
	{
		internal int	a;
		internal uint	b;
		internal byte*	c;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	[StructLayout(LayoutKind.Sequential)]
		public unsafe struct ByteBufferList
	{
		internal uint	a;
		internal uint	b;
		internal ByteBuffer*	c;
	}
}
