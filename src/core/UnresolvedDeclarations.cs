// Declarations of src/core/Declarations.cs that are left out of the build: each names, itself or through
// another one here, a type that exists nowhere (ipe81kg, ipe81ca, ipe81j6, ipe81k0). Moved unchanged.
namespace nsoftware.core {
  using System;
  using System.Runtime.InteropServices;
	#pragma warning disable

	/// <summary>
	/// Sequential layout keeps the declared field order for native code. Reordering or inserting a
	/// field moves every later offset.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct RenderContext
	{
		internal uint	Width;
		internal NativeBlock Bounds;
		internal NamedReference Name;
		internal NativeBlock Mask;
		internal nsoftware.Sys.Internal.Private.UIntPair	Origin;
		internal nsoftware.Sys.Internal.Private.UIntPair	Viewport;
		internal NativeBlock Node;
		internal ipe81kg Mode;
		internal ByteRanges RangeRefs;
		internal ByteRanges Ranges;
		internal uint	Index;
		/// <summary>
		/// A raw pointer: nothing in the struct allocates or frees what it points to.
		/// </summary>
		internal unsafe PageContent*	Contents;
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct EncodedText
	{
		internal int	Length;
		internal NativeBlock Bits;
		internal ipe81kg Encoding;
		internal int	Flags;
		/// <summary>
		/// Text is an untyped pointer, and the struct does not record its element size.
		/// </summary>
		internal void*	Text;
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct ColorMap
	{
		internal int	Columns;
		internal IntPair Bounds;
		internal int	Count;
		/// <summary>
		/// Colors points to an array of pointers, so each element must be dereferenced twice.
		/// </summary>
		internal PatternElement** Colors;
	}

	internal interface ISignedObject : ipe81ca, IDigestSource
	{
		ipe81hs GetSignature();
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct LayoutState
	{
		internal int	Count;
		internal int	Start;
		/// <summary>
		/// Current, Hooks and Levels are raw pointers, so the struct size differs between 32-bit
		/// and 64-bit processes.
		/// </summary>
		internal GlyphBytes*	Current;
		internal NamedReference Name;
		internal void*	Decoder;
		internal int	Color;
		internal GlyphBytes**	Hooks;
		internal int	HookLevel;
		internal void**	Levels;
		internal int	WidthCount;
		internal void*	Widths;
		internal int	OffsetCount;
		internal void*	Offsets;
		internal int	WordIndex;
		internal int	Reserved;
	}

	internal interface IContentDigestSource : ipe81j6, IDigestSource
	{
		ipe81hs GetContentDigest();
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct PatternElement
	{
		internal int	ComponentCount;
		internal IntPair Depth;
		internal int	Reserved;
		internal ipe81k0**	Colors;
		internal void*	Scene;
	}

	internal interface ICertificateObject : IKeySource, ipe81j6
	{
    ipe81hs GetEncoded();
	}

	internal interface ISecureContainer : IContentDigestSource
	{
		ipe81hs GetFirst();
		ipe81hs GetSecond();
		ipe81hs GetThird();
		ipe81hs GetFourth();
		ipe81hs GetFifth();
		ipe81hs GetSixth();
	}

	internal interface ISignedDocument : IKeySource, ipe81ca
	{
		ipe81hs GetSignedInfo();
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct GlyphBytes
	{
		internal int	Length;
		internal byte*	Bytes;
		internal uint	Id;
		/// <summary>
		/// Context points back to a RenderContext, which is not freed through this struct.
		/// </summary>
		internal RenderContext*	Context;
		internal void*	Previous;
	}

}
	#pragma warning restore
