namespace nsoftware.SynoVel {
  using System;
  #region Namespace Imports...


  // Common
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Runtime.InteropServices;
  using System.Text;

#if !__MonoCS__
  using nsoftware.Sys.Internal.Private;
#endif
  #endregion
  
	[TypeConverter (typeof (ExpandableObjectConverter))]
  public class SFTPFileAttributes : nsoftware.core.ipe81n, ICloneable, IDisposable {
    private nsoftware.core.ipe81kj obj = null;

    internal SFTPFileAttributes(nsoftware.core.ipe81kj obj) {
      this.obj = obj;
    }

    internal nsoftware.core.ipe81kj Unwrap() {
      return this.obj;
    }
    #region SFTPFileAttributes Properties
    
    
    
    /// <summary>
    ///   The time of the last access.
    /// </summary>
    [DefaultValue(0)]
    public long AccessTime {
      get { return this.obj.l(); }
      set { try { this.obj.a(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The time of the last access with nanosecond precision.
    /// </summary>
    [DefaultValue(0)]
    public int AccessTimeNanos {
      get { return this.obj.q(); }
      set { try { this.obj.e(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The ACL (Access Control List) for this file.
    /// </summary>
    /// 
    /// <remarks><para>If the file has an ACL then this field will contain the ACL string. The ACL is in the standard long text form described in section 4.4.1 of the &quot;POSIX 1003.6 Draft Standard&quot;.</para></remarks>
    [DefaultValue("")]
    public string ACL {
      get { return this.obj.a(); }
      set { try { this.obj.c(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The allocation size of the file.
    /// </summary>
    /// 
    /// <remarks><para>The number of bytes used to allocate the file on the target filesystem. May not be equal to the size of the file.</para></remarks>
    [DefaultValue(0)]
    public long AllocationSize {
      get { return this.obj.t(); }
    }
    
    /// <summary>
    ///   Various attribute bits for the file.
    /// </summary>
    [DefaultValue(0)]
    public int AttributeBits {
      get { return this.obj.f(); }
    }
    
    [DefaultValue(0)]
    public int AttributeBitsValid {
      get { return this.obj.r(); }
    }
    
    /// <summary>
    ///   The time when the object was created.
    /// </summary>
    [DefaultValue(0)]
    public long CreationTime {
      get { return this.obj.d(); }
      set { try { this.obj.c(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The time when the object was created with nanosecond precision..
    /// </summary>
    [DefaultValue(0)]
    public int CreationTimeNanos {
      get { return this.obj.m(); }
      set { try { this.obj.d(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The type of this file.
    /// </summary>
    [DefaultValue(default(SFTPFileTypes))]
    public SFTPFileTypes FileType {
      get { return (SFTPFileTypes) this.obj.b(); }
    }
    
    /// <summary>
    ///   An OpenSSH-defined field, currently ignored by this class.
    /// </summary>
    /// 
    /// <remarks><para>This field is an OpenSSH-defined field, currently ignored by this class and will always be zero. You can set the value of this field but it won't be used in the std:path operations.</para></remarks>
    [DefaultValue(0)]
    public int Flags {
      get { return this.obj.g(); }
      set { try { this.obj.c(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The owning group of this file.
    /// </summary>
    [DefaultValue("")]
    public string GroupId {
      get { return this.obj.i(); }
      set { try { this.obj.d(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   True if this is actually a directory, False if not.
    /// </summary>
    [DefaultValue(false)]
    public bool IsDir {
      get { return this.obj.h(); }
    }
    
    /// <summary>
    ///   The number of links.
    /// </summary>
    [DefaultValue(0)]
    public int LinkCount {
      get { return this.obj.j(); }
    }
    
    /// <summary>
    ///   The MIMEType property allows you to find out the mimetype of the file at the specified path.
    /// </summary>
    /// 
    /// <remarks><para>This property allows you to determine the mimetype of a file at the particular path.</para></remarks>
    [DefaultValue("")]
    public string MIMEType {
      get { return this.obj.s(); }
      set { try { this.obj.a(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The time of the last modification.
    /// </summary>
    [DefaultValue(0)]
    public long ModifiedTime {
      get { return this.obj.n(); }
      set { try { this.obj.b(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The time of the last modification with nanosecond precision.
    /// </summary>
    [DefaultValue(0)]
    public int ModifiedTimeNanos {
      get { return this.obj.p(); }
      set { try { this.obj.f(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The owning user of this file.
    /// </summary>
    [DefaultValue("")]
    public string OwnerId {
      get { return this.obj.v(); }
      set { try { this.obj.b(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The POSIX permissions on the file object.
    /// </summary>
    [DefaultValue(0)]
    public int Permissions {
      get { return this.obj.c(); }
      set { try { this.obj.b(value); } 
      catch (nsoftware.core.ipe81dd e) { throw new SynoVelException(e); } }
    }
    
    /// <summary>
    ///   The size of the file.
    /// </summary>
    [DefaultValue(0)]
    public long Size {
      get { return this.obj.k(); }
    }
    
    [DefaultValue(0)]
    public int TextHint {
      get { return this.obj.o(); }
    }
    
    /// <summary>
    ///   The original name of the file as sent over the wire by the SFTP server.
    /// </summary>
    [DefaultValue("")]
    public string UntranslatedName {
      get { return this.obj.e(); }
    }
    #endregion

    /// <summary>
    /// Dispose the object and frees resources it was using. 
    /// </summary>
    public void Dispose() {
      if (this.obj != null & this.obj is IDisposable) {
        ((IDisposable)this.obj).Dispose();
      }
      this.obj = null;
    }

    public object Clone() {                                                           
      return new nsoftware.SynoVel.SFTPFileAttributes((nsoftware.core.ipe81kj)this.obj.u());
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public string[] GetDescriptiveProps() {
      if (this.obj is nsoftware.core.ipe81n) 
        return ((nsoftware.core.ipe81n)this.obj).GetDescriptiveProps(); 
      else return new string[] {};
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool GetShouldSerialize() {
      if (this.obj is nsoftware.core.ipe81n) 
        return ((nsoftware.core.ipe81n)this.obj).GetShouldSerialize();
      else return false;
    }
  }


  public sealed class SFTPFileAttributesList : System.Collections.Generic.IList<SFTPFileAttributes>, System.Collections.IList, ICloneable {

    private System.Collections.IList m_List = null;
    private bool readOnly = false;

    internal SFTPFileAttributesList(IList list, bool readOnly) {
      this.m_List = list;
      this.readOnly = readOnly;
    }

    public void Add(SFTPFileAttributes value) {
      if (this.readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
      this.m_List.Add(UnwrapHelper(value));
    }
    public bool Contains(SFTPFileAttributes value) {
      return this.m_List.Contains(UnwrapHelper(value));
    }
    public int IndexOf(SFTPFileAttributes value) {
      return this.m_List.IndexOf(UnwrapHelper(value));
    }
    public void Insert(int index, SFTPFileAttributes value) {
      if (this.readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
      this.m_List.Insert(index, UnwrapHelper(value));
    }
    public bool Remove(SFTPFileAttributes value) {
      if (this.readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
      bool _b = this.m_List.Contains(UnwrapHelper(value));
      this.m_List.Remove(UnwrapHelper(value));
      return _b;
    }

    public void CopyTo(SFTPFileAttributes[] array, int index) {
      System.Collections.IEnumerator _e = this.GetEnumerator();
      while (_e.MoveNext() && index < array.Length)
        array.SetValue(WrapHelper(_e.Current), index++);
    }

    public IEnumerator<SFTPFileAttributes> GetEnumerator() {
      return new SFTPFileAttributesEnumerator(m_List.GetEnumerator(), new nsoftware.core.WrapCallback(Wrap));
    }

    public int Add(object value) {
      if (this.readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
      return this.m_List.Add(UnwrapHelper(value));
    }
    public bool Contains(object value) {
      return this.m_List.Contains(UnwrapHelper(value));
    }
    public int IndexOf(object value) {
      return this.m_List.IndexOf(UnwrapHelper(value));
    }
    public void Insert(int index, object value) {
      if (this.readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
      this.m_List.Insert(index, UnwrapHelper(value));
    }
    Object System.Collections.IList.this[int index] {
      get { return WrapHelper(this.m_List[index]); }
      set {
        if (this.readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
        this.m_List[index] = UnwrapHelper(value);
      }
    }
    public void Remove(object value) {
      if (this.readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
      this.m_List.Remove(UnwrapHelper(value));
    }

    public void CopyTo(System.Array array, int index) {
      System.Collections.IEnumerator _e = this.m_List.GetEnumerator();
      while (_e.MoveNext() && index < array.Length)
        array.SetValue(WrapHelper(_e.Current), index++);
    }

    private static Object Wrap(Object o) {
      if (o is SFTPFileAttributes)
        return o;
      else
        return new SFTPFileAttributes((nsoftware.core.ipe81kj)o);
    }

    private static Object Unwrap(Object o) {
      if (o is nsoftware.core.ipe81kj)
        return o;
      else
        return ((SFTPFileAttributes)o).Unwrap();
    }

    private Object WrapHelper(Object o) {
      return (o == null) ? null : Wrap(o);
    }

    private Object UnwrapHelper(Object o) {
      return (o == null) ? null : Unwrap(o);
    }

    public int Count {
      get { return this.m_List.Count; }
    }

    public bool IsSynchronized {
      get { return this.m_List.IsSynchronized; }
    }

    public Object SyncRoot {
      get { return this.m_List.SyncRoot; }
    }

    public void AddRange(SFTPFileAttributesList coll) {
      foreach (SFTPFileAttributes item in coll)
        this.Add((SFTPFileAttributes)item.Clone());
    }

    public void Clear() {
      if (this.readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
      this.m_List.Clear();
    }

    public bool IsFixedSize {
      get { return this.m_List.IsFixedSize; }
    }

    public bool IsReadOnly {
      get { return this.readOnly; }
    }

    public void RemoveAt(int index) {
      if (this.readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
      this.m_List.RemoveAt(index);
    }

    public SFTPFileAttributes this[int index] {
      get { return (SFTPFileAttributes)WrapHelper(this.m_List[index]); }
      set {
        if (this.readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
        this.m_List[index] = UnwrapHelper(value);
      }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return new nsoftware.core.ipe81jc(m_List.GetEnumerator(), new nsoftware.core.WrapCallback(Wrap));
    }

    public object Clone() {
      nsoftware.core.j2cs.ipe81g list = new nsoftware.core.j2cs.ipe81g();
      for (int i = 0; i < Count; i++) {
        list.Add(this[i].Clone());
      }
      return new nsoftware.SynoVel.SFTPFileAttributesList(list, readOnly);
    }
  }



	public class SFTPFileAttributesEnumerator : IEnumerator<SFTPFileAttributes> {
		#region SFTPFileAttributesEnumerator Default Members
		private nsoftware.core.WrapCallback Wrap;
		private IEnumerator m_Enumerator = null;

    internal SFTPFileAttributesEnumerator(IEnumerator enumerator, nsoftware.core.WrapCallback wrap) {
			m_Enumerator = enumerator;
			Wrap = wrap;
		}


		protected object WrapHelper(Object o) {
      return (o == null) ? null : Wrap(o);
		}
		#endregion SFTPFileAttributesEnumerator Default Members

		#region SFTPFileAttributes Additions

		#region SFTPFileAttributes Properties
		public SFTPFileAttributes Current
		{
			get
			{
				return (SFTPFileAttributes)WrapHelper(m_Enumerator.Current);
			}
		}
		#endregion SFTPFileAttributes Properties

		#endregion SFTPFileAttributes Additions
		#region System.Collections.IEnumerator Members
		object IEnumerator.Current
		{
			get
			{
				return WrapHelper(m_Enumerator.Current);
			}
		}

		public bool MoveNext()
		{
			return m_Enumerator.MoveNext();
		}

		public void Reset()
		{
			m_Enumerator.Reset();
		}

		public void Dispose()
		{
			m_Enumerator = null;
		}
		#endregion System.Collections.IEnumerator Members


#pragma warning disable 67

#pragma warning restore 67
	}

	#pragma warning restore
}

namespace nsoftware.SynoVel {
	#pragma warning disable

public enum As1receiverCompressionFormats
{
	cfNone,
	cfZlib,
}

public enum As1receiverSSLStartModes
{
	sslAutomatic,
	sslImplicit,
	sslExplicit,
	sslNone,
}

public enum As1senderCompressionFormats
{
	cfNone,
	cfZLIB,
}

public enum As1senderSSLStartModes
{
	sslAutomatic,
	sslImplicit,
	sslExplicit,
	sslNone,
}

public enum As2receiverCompressionFormats
{
	cfNone,
	cfZlib,
}

public enum As2senderCompressionFormats
{
	cfNone,
	cfZLIB,
}

public enum As3receiverCompressionFormats
{
	cfNone,
	cfZlib,
}

public enum As3receiverSSLStartModes
{
	sslAutomatic,
	sslImplicit,
	sslExplicit,
	sslNone,
}

public enum As3senderCompressionFormats
{
	cfNone,
	cfZLIB,
}

public enum As3senderSSLStartModes
{
	sslAutomatic,
	sslImplicit,
	sslExplicit,
	sslNone,
}

public enum CertStoreTypes
{
	cstUser,
	cstMachine,
	cstPFXFile,
	cstPFXBlob,
	cstJKSFile,
	cstJKSBlob,
	cstPEMKeyFile,
	cstPEMKeyBlob,
	cstPublicKeyFile,
	cstPublicKeyBlob,
	cstSSHPublicKey,
	cstP7BFile,
	cstP7BBlob,
}

public enum FirewallTypes
{
	fwNone,
	fwTunnel,
	fwSOCKS4,
	fwSOCKS5,
}

public enum FtpsSSLStartModes
{
	sslAutomatic,
	sslImplicit,
	sslExplicit,
	sslNone,
}

public enum FtpsTransferModes
{
	tmDefault,
	tmASCII,
	tmBinary,
}

public enum OftpclientEncryptionAlgorithms
{
	encra3DES,
	encraAES,
}

public enum OftpclientVersions
{
	oftpVer12,
	oftpVer13,
	oftpVer14,
	oftpVer20,
}

public enum OftpclientVirtualFileFormats
{
	ffUnstructured,
	ffText,
	ffFixed,
	ffVariable,
}

public enum OftpclientVirtualFileSecurityLevels
{
	slNone,
	slEncrypted,
	slSigned,
	slEncryptedAndSigned,
}

public enum ProxyAuthSchemes
{
	authBasic,
	authDigest,
	authProprietary,
	authNone,
	authNtlm,
	authNegotiate,
}

public enum ProxySSLTypes
{
	psAutomatic,
	psAlways,
	psNever,
	psTunnel,
}

public enum RnifreceiverEncryptionTypes
{
	etNoEncryption,
	etEncryptServiceContent,
	etEncryptPayloadContainer,
}

public enum RnifreceiverGlobalUsageCodes
{
	gucTest,
	gucProduction,
}

public enum RnifreceiverRNIFVersions
{
	v1,
	v2,
}

public enum RnifreceiverResponseTypes
{
	rtSync,
	rtAsync,
}

public enum RnifsenderEncryptionTypes
{
	etNoEncryption,
	etEncryptServiceContent,
	etEncryptPayloadContainer,
}

public enum RnifsenderGlobalUsageCodes
{
	gucTest,
	gucProduction,
}

public enum RnifsenderRNIFVersions
{
	v1,
	v2,
}

public enum RnifsenderResponseTypes
{
	rtSync,
	rtAsync,
}

public enum SFTPFileTypes
{
	/// <summary>
	///   A regular file.
	/// </summary>
	sftRegular = 1,
	/// <summary>
	///   A directory.
	/// </summary>
	sftDirectory,
	/// <summary>
	///   A symbolic link.
	/// </summary>
	sftSymLink,
	/// <summary>
	///   A special file.
	/// </summary>
	sftSpecial,
	/// <summary>
	///   An unknown file type.
	/// </summary>
	sftUnknown,
	sftSocket,
	sftCharDevice,
	sftBlockDevice,
	sftFIFO,
}

public enum SftpSSHAuthModes
{
	amNone,
	amMultiFactor,
	amPassword,
	amPublicKey,
	amKeyboardInteractive,
	amGSSAPIWithMic,
}

	#pragma warning restore
}

namespace nsoftware.Sys.Internal.Private {
  using System.ComponentModel;
  using System.Runtime.InteropServices;
	#pragma warning disable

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
		public unsafe struct ByteBufferList
	{
		internal uint	a;
		internal uint	b;
		internal ByteBuffer*	c;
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

	internal interface IMessageReceiver : IReceiver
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

	internal interface ICryptoObject
	{
	    string GetName(); 
	    void SetName(string A_0);
		bool Check(nsoftware.core.j2cs.ipe81j A_0, string A_1);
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

	internal interface IRecordReceiver
	{
		void OnRecord(string A_0, string A_1, string A_2, string A_3, string A_4, string A_5, int A_6, string A_7);
		void OnError(int A_0, string A_1);
		void OnSize(int A_0, long A_1);
		void OnList(int A_0, string[] A_1, string A_2, string A_3);
		void OnBlock(int A_0, long A_1, byte[] A_2);
		void OnSSLStatus(string A_0);
		void OnServerAuthentication(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
	}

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
		internal unsafe PageContent*	Contents;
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

	internal interface IServerAuthReceiver
	{
		void OnSSLStatus(string A_0);
		void OnServerAuthentication(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct EncodedText
	{
		internal int	Length;
		internal NativeBlock Bits;
		internal ipe81kg Encoding;
		internal int	Flags;
		internal void*	Text;
	}

	internal interface IReceiver
	{
		void OnRequest(string A_0, string A_1, string A_2, string[] A_3, bool A_4);
		void OnStatus(string A_0);
		void OnCertificate(byte[] A_0, string A_1, string A_2, bool[] A_3);
	}

	internal interface IDataReceiver
	{
		void OnStartTransfer(int A_0);
		void OnData(int A_0, string A_1, byte[] A_2);
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct ColorMap
	{
		internal int	Columns;
		internal IntPair Bounds;
		internal int	Count;
		internal PatternElement** Colors;
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct IntPair
	{
		internal int	First;
		internal int	Second;
	}

	internal interface IStatusReceiver
	{
		void OnError(int A_0, string A_1);
		void OnConnected(int A_0, string A_1);
		void OnDisconnected(int A_0, string A_1);
		void OnHeader(string A_0, string A_1);
		void OnTransfer(int A_0, long A_1, int A_2, byte[] A_3);
	}

	internal interface ITextSource
	{
		string GetText();
	}

	internal interface ISignedObject : ipe81ca, IDigestSource
	{
		ipe81hs GetSignature();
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

	internal interface IDirectoryReceiver : IReceiver
	{
	    void OnReply(int A_0, string A_1);
	    void OnConnectionStatus(string A_0, int A_1, string A_2);
	    void OnDirList(string A_0, string A_1, bool A_2, long A_3, string A_4);
	    void OnInfo(int A_0, string A_1);
		void OnStartTransfer(int A_0);
		void OnNotice(int A_0, string A_1);
		void OnEndTransfer(int A_0);
		void OnTransfer(int A_0, long A_1, int A_2, byte[] A_3);
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct LayoutState
	{
		internal int	Count;
		internal int	Start;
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

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct LineMetrics
	{
		internal int	Spacing;
		internal int	Width;
	}

	internal interface IHeaderReceiver
	{
	    void OnError(int A_0, string A_1);
	    void OnHeader(string A_0, string A_1);
	    void OnTrailer(string A_0, string A_1);
	    void OnHeaderValues(string A_0, string[] A_1);
	}

	internal interface IDigestSource
	{
		ipe81hs GetDigest();
	}

	internal interface IContentDigestSource : ipe81j6, IDigestSource
	{
		ipe81hs GetContentDigest();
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

	internal interface ICookieReceiver
	{
 		void OnError(int A_0, string A_1);
		void OnConnected(int A_0, string A_1);
		void OnDisconnected(int A_0, string A_1);
		void OnRedirect(string A_0, bool[] A_1);
		void OnSetCookie(string A_0, string A_1, string A_2, string A_3, string A_4, bool A_5);
		void OnSSLStatus(string A_0);
	  void OnServerAuthentication(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);		
	  void OnTransfer(int A_0, long A_1, int A_2, byte[] A_3);		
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

	internal interface IFileTransferReceiver
	{
	    void OnConnectionStatus(string A_0, int A_1, string A_2);
	    void OnDirList(string A_0, string A_1, bool A_2, long A_3, string A_4);
	    void OnError(int A_0, string A_1);
	    void OnStartTransfer(int A_0);
	    void OnTransfer(int A_0, long A_1, int A_2, byte[] A_3);
	    void OnEndTransfer(int A_0);
	    void OnDisconnected(int A_0, string A_1);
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

	internal interface ISecureChannelReceiver
	{
	    void OnError(int A_0, string A_1);
	    void OnSSLStatus(string A_0);
        void OnServerAuthentication(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
	}

	internal interface IOptionsReceiver
	{
		void OnError(int A_0, string A_1);
		void OnConnected(int A_0, string A_1);
		void OnStartTransfer(int A_0);
		void OnDisconnected(int A_0, string A_1);
		void OnHeader(string A_0, string A_1);
		void OnSSLStatus(string A_0);
		void OnServerAuthentication(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
		void OnEndTransfer(int A_0);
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

	internal interface ISignedDocument : IKeySource, ipe81ca
	{
		ipe81hs GetSignedInfo();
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

	internal delegate object WrapCallback(object A_0);

	internal interface ISecureContainer : IContentDigestSource
	{
		ipe81hs GetFirst();
		ipe81hs GetSecond();
		ipe81hs GetThird();
		ipe81hs GetFourth();
		ipe81hs GetFifth();
		ipe81hs GetSixth();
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

	internal interface IListingReceiver
	{
    void OnConnectionStatus(string A_0, int A_1, string A_2);
    void OnDirList(string A_0, string A_1, bool A_2, long A_3, string A_4);
		void OnStartTransfer(int A_0);
    void OnError(int A_0, string A_1);
    void OnConnected(int A_0, string A_1);
		void OnEndTransfer(int A_0);
		void OnTransfer(int A_0, long A_1, int A_2, byte[] A_3);
    void OnSSLStatus(string A_0);
		void OnServerAuthentication(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct ScaledColumns
	{
		internal int	Count;
		internal MemoryContext Context;
	}

	internal interface IBufferReceiver
	{
		void OnError(int A_0, string A_1);
		void OnConnectionStatus(string A_0, int A_1, string A_2);
		void OnBuffer(byte[] A_0, bool A_1);
		void OnConnected(int A_0, string A_1);
		void OnDisconnected(int A_0, string A_1);
		void OnReady();
	}

	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct GlyphBytes
	{
		internal int	Length;
		internal byte*	Bytes;
		internal uint	Id;
		internal RenderContext*	Context;
		internal void*	Previous;
	}

	internal interface ITransferReceiver
	{
    void OnConnectionStatus(string A_0, int A_1, string A_2);
    void OnDirList(string A_0, string A_1, bool A_2, long A_3, string A_4);
		void OnStartTransfer(int A_0);
    void OnError(int A_0, string A_1);
    void OnConnected(int A_0, string A_1);
		void OnEndTransfer(int A_0);
		void OnTransfer(int A_0, long A_1, int A_2, byte[] A_3);
    void OnSSLStatus(string A_0);
		void OnServerAuthentication(byte[] A_0, string A_1, string A_2, string A_3, bool[] A_4);
	}
}
	#pragma warning restore
