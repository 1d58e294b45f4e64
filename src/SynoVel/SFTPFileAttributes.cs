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
  public class SFTPFileAttributes : nsoftware.core.IDescriptiveObject, ICloneable, IDisposable {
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
      if (this.obj is nsoftware.core.IDescriptiveObject) 
        return ((nsoftware.core.IDescriptiveObject)this.obj).GetDescriptiveProps(); 
      else return new string[] {};
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool GetShouldSerialize() {
      if (this.obj is nsoftware.core.IDescriptiveObject) 
        return ((nsoftware.core.IDescriptiveObject)this.obj).GetShouldSerialize();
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
