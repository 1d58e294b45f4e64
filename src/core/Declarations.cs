namespace nsoftware.Sys.Internal.Private {
  using System.ComponentModel;
  using System.Runtime.InteropServices;
	#pragma warning disable

	[EditorBrowsable(EditorBrowsableState.Never)]
	[StructLayout(LayoutKind.Sequential)]
		public unsafe struct TimeParts
	{
		internal short	Year;
		internal short	Month;
		internal short	DayOfWeek;
		internal short	Day;
		internal short	Hour;
		internal short	Minute;
		internal short	Second;
		internal short	Milliseconds;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	[StructLayout(LayoutKind.Sequential)]
		public unsafe struct UIntPair
	{
		internal uint	First;
		internal uint	Second;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	[StructLayout(LayoutKind.Sequential)]
		internal unsafe struct TextTriple
	{
		[MarshalAs(UnmanagedType.I2)]
		internal char*	FirstText;
		internal int	FirstLength;
		[MarshalAs(UnmanagedType.I2)]
		internal char*	SecondText;
		internal int	SecondLength;
		[MarshalAs(UnmanagedType.I4)]
		internal char*	ThirdText;
		internal int	ThirdLength;
		internal int	Flags;
	}
}
	#pragma warning restore
namespace nsoftware.core {
  using System;
  using System.Runtime.InteropServices;
  using System.ComponentModel;
#if !__MonoCS__
  using nsoftware.Sys.Internal.Private;
#endif
  using System.Web;
	#pragma warning disable

	[StructLayout(LayoutKind.Sequential)]
	internal struct NativeBlock
	{
		internal int	Size;
		internal nint	Pointer;
	}

	internal interface IMessageReceiver : ipe81cr
	{
		void OnError(int A_0, string A_1);
		void OnConnectionStatus(string A_0, int A_1, string A_2);
		void OnConnected(int A_0, string A_1);
		void OnDisconnected(int A_0, string A_1);
		void OnSSLStatus(string A_0);
		void OnData(string A_0, byte[] A_1);
		void OnLogMessage(string A_0);
		void OnPayload(string A_0, string A_1, byte[] A_2, bool[] A_3);
		void OnPayloadPart(string A_0, string A_1, byte[] A_2);
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct NativeRegion
	{
		internal int	Left;
		internal int	Top;
		internal nint	Node;
		internal ipe81hq.fy Kind;
		internal nint	Index;
	}

	internal interface IKeyHolder
	{
		ipe81hs GetPublicKey();
		ipe81hs GetPrivateKey();
		ipe81hs GetCertificate();
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct ByteRanges
	{
		internal int	Count;
		internal byte*	Ranges;
		internal int	Capacity;
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct NativeArea
	{
		internal int	Left;
		internal int	Top;
		internal nint	Node;
		internal NamedReference Name;
		internal void*	Context;
		internal int	Index;
		internal int	Handle;
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct PacketData
	{
		internal int	Id;
		internal uint	Source;
		internal uint	PacketCount;
		internal uint	DataSize;
		internal void*	Data;
	}

	internal interface IProgressReceiver
	{
	    void OnConnectionStatus(string A_0, int A_1, string A_2);
	    void OnSSLStatus(string A_0);
	    void OnError(int A_0, string A_1);
	    void OnStartTransfer(int A_0);
	    void OnTransferProgress(int A_0, long A_1, int A_2);
	    void OnEndTransfer(int A_0);
	    void OnDisconnected(int A_0, string A_1);
	}

	internal interface IHttpReceiver
	{
	    void OnConnectionStatus(string A_0, int A_1, string A_2);
		void OnError(int A_0, string A_1);
	    void OnHeader(string A_0, string A_1);
		void OnProgress(long A_0);
		void OnConnected(int A_0, string A_1);
	    void OnSSLStatus(string A_0);
		void OnServerAuthentication(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct CharBuffer
	{
		internal int	Count;
		internal uint	ItemWidth;
		internal uint	Size;
		internal char*	Buffer;
	}


	internal interface IDataReceiver
	{
		void OnStartTransfer(int A_0);
		void OnData(int A_0, string A_1, byte[] A_2);
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct IntPair
	{
		internal int	First;
		internal int	Second;
	}

	internal interface ITextSource
	{
		string GetText();
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct TokenTable
	{
		internal uint	Count;
		internal sbyte**	Tokens;
	}

	[StructLayout(LayoutKind.Sequential, Size = 512)]
	unsafe internal struct DeviceInfo
	{
		internal char*	DriverName;
		internal char*	DeviceName;
		internal uint	Handle;
		internal uint	Width;
		internal uint	Height;
		internal void*	Device;
		internal uint	Context;
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct NamedReference
	{
		internal byte*	Name;
		internal NativeBlock Target;
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct PointerTable
	{
		internal int	Length;
		internal int	Open;
		internal int	Used;
		internal void**	Items;
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct LineMetrics
	{
		internal int	Spacing;
		internal int	Width;
	}

	internal interface IDigestSource
	{
		ipe81hs GetDigest();
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct ScriptStatus
	{
		internal int	Status;
		internal sbyte*	MessageBuffer;
		internal char*	Text;
		internal int	BufferSize;
		internal int	BodyStatus;
		internal NativeBlock Block;
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct PageContent
	{
		internal byte*	Operator;
		internal bool	Flag;
		internal NativeBlock Block;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct MemoryContext
	{
		internal uint	Size;
		internal TokenTable Tokens;
	}


	internal interface IAttachmentReceiver
	{
		void OnAttachment(byte[] A_0, string A_1, string A_2, string A_3, int A_4, int A_5);
		void OnAttachmentInfo(byte[] A_0, string A_1, string A_2, string A_3, bool A_4);
		void OnRecipient(string A_0, int A_1, string A_2, int A_3);
		void OnError(int A_0, string A_1);
		void OnSSLStatus(string A_0);
	}

	internal interface IRequestReceiver
	{
		void OnError(int A_0, string A_1);
		void OnConnectionStatus(string A_0, int A_1, string A_2);
		void OnConnected(int A_0, string A_1);
		void OnEndTransfer(int A_0);
		void OnDisconnected(int A_0, string A_1);
		void OnHeader(string A_0, string A_1);
	    void OnRedirect(string A_0, bool[] A_1);
	    void OnSetCookie(string A_0, string A_1, string A_2, string A_3, string A_4, bool A_5);
		void OnReply(string A_0, int A_1, string A_2);
		void OnStartTransfer(int A_0);
		void OnTransfer(int A_0, long A_1, int A_2, byte[] A_3);
	}

	internal interface IHttpClientReceiver
	{
	    void OnConnectionStatus(string A_0, int A_1, string A_2);
	    void OnError(int A_0, string A_1);
	    void OnHeader(string A_0, string A_1);
	    void OnProgress(long A_0);
	    void OnConnected(int A_0, string A_1);
	    void OnSSLStatus(string A_0);
        void OnServerAuthentication(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
	}

	internal interface IAttachmentSource
	{
		byte[] GetBytes();
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct GlyphMap
	{
		internal uint	FirstEncoding;
		internal ushort	FirstKey;
		internal uint	SecondEncoding;
		internal ushort	SecondKey;
		internal uint	ThirdEncoding;
		internal ushort	ThirdKey;
		internal uint	Existing;
	}

	internal interface IWritable
	{
		void Write(byte[] A_0, int A_1, int A_2);
	}

	internal interface IKeySource
	{
    IKeyHolder GetKeys();
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct BoundingBox
	{
		internal int	Left;
		internal int	Bottom;
		internal int	Right;
		internal int	Top;
		internal int	SpaceWidth;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct ScaledColumns
	{
		internal int	Count;
		internal MemoryContext Context;
	}


}
	#pragma warning restore
