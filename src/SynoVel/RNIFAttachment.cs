/*
 * Exposes ipe81i4 records as RNIFAttachment objects with file name, id, description, MIME type and
 * data, and a list of them as RNIFAttachmentList. Data can be set as bytes through DataB, as a
 * string through Data, or as a slice through SetData; all three write the same record through
 * overloads of obj.a, and both getters read obj.d(). An ipe81dd from any setter is rethrown as
 * SynoVelException. The list stores ipe81i4 records and converts at each call: reads wrap a record
 * in a new RNIFAttachment, and writes unwrap an attachment to its record. RNIFAttachmentEnumerator
 * wraps each item during enumeration.
 */
using System;
using nsoftware.core;
using System.Collections;
using System.Collections.Generic;

namespace nsoftware.SynoVel
{
	/// <summary>
	/// ExpandableObjectConverter lets a property grid expand the attachment's fields. After
	/// Dispose, obj is null and member access throws NullReferenceException.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class RNIFAttachment : ICloneable, IDisposable, nsoftware.core.IDescriptiveObject
	{
		/// <summary>
		/// Owned when created by a public constructor, shared with a list when created by the
		/// internal one.
		/// </summary>
		private ipe81i4 obj = null;

		public RNIFAttachment()
		{
			this.obj = new ipe81i4();
		}

		public RNIFAttachment(string file)
		{
			// Each constructor overload passes its arguments to the matching ipe81i4 constructor.
			this.obj = new ipe81i4(file);
		}

		public RNIFAttachment(string file, string id)
		{
			this.obj = new ipe81i4(file, id);
		}

		public RNIFAttachment(string file, string id, string description)
		{
			this.obj = new ipe81i4(file, id, description);
		}

		public RNIFAttachment(string file, string id, string description, string mimeType)
		{
			this.obj = new ipe81i4(file, id, description, mimeType);
		}

		internal RNIFAttachment(ipe81i4 obj)
		{
			this.obj = obj;
		}

		internal ipe81i4 Unwrap()
		{
			return obj;
		}

		// properties

		public byte[] DataB
		{
			get
			{
				// Returns what obj.d() gives; this getter makes no copy of its own.
				return obj.d();
			}
			set
			{
				try
				{
					// The array is cloned before it is stored, so later changes to the caller's
					// array don't reach the attachment. Null is passed as null.
					obj.a(value != null ? (byte[])value.Clone() : null);
				}
				catch(ipe81dd ex)
				{
					throw new SynoVelException(ex);
				}
			}
		}

		public string Data 
		{ 
			get
			{
				// Reads the same data as DataB, passed through ipe81i.a on the way out.
				return nsoftware.core.j2cs.ipe81i.a(obj.d());
			}
			set
			{
				try
				{
					// Converted by ipe81i.a and stored through the same obj.a overload that DataB
					// uses.
					obj.a(nsoftware.core.j2cs.ipe81i.a(value));
				}
				catch(ipe81dd ex)
				{
					throw new SynoVelException(ex);
				}
			}
		}

		public void SetData(byte[] data, int offset, int length)
		{
			try
			{
				// Unlike DataB, this hands the caller's array to obj as it is, together with
				// offset and length. Any range check is done there, and an ipe81dd it throws
				// becomes SynoVelException.
				obj.a(data, offset, length);
			}
			catch(ipe81dd ex)
			{
				throw new SynoVelException(ex);
			}
		}

		[System.ComponentModel.DefaultValue("")]
		public string Description
		{
			get
			{
				// Description reads through obj.c() but writes through obj.e().
				return obj.c();
			}
			set
			{
				try
				{
					obj.e(value);
				}
				catch(ipe81dd ex)
				{
					throw new SynoVelException(ex);
				}
			}
		}

		[System.ComponentModel.DefaultValue("")]
		public string FileName
		{
			get
			{
				// FileName reads via obj.e() and writes via obj.d(), so its letters do not match
				// Description's.
				return obj.e();
			}
			set
			{
				try
				{
					obj.d(value);
				}
				catch(ipe81dd ex)
				{
					throw new SynoVelException(ex);
				}
			}
		}

		[System.ComponentModel.DefaultValue("")]
		public string Id
		{
			get
			{
				// Id is the only text property read and written through the same letter, obj.b().
				return obj.b();
			}
			set
			{
				try
				{
					obj.b(value);
				}
				catch(ipe81dd ex)
				{
					throw new SynoVelException(ex);
				}
			}
		}

		[System.ComponentModel.DefaultValue("")]
		public string MIMEType
		{
			get
			{
				// MIMEType reads through obj.a() and writes through obj.c().
				return obj.a();
			}
			set
			{
				try
				{
					obj.c(value);
				}
				catch(ipe81dd ex)
				{
					throw new SynoVelException(ex);
				}
			}
		}

		// methods

		public void Dispose()
		{
			// A second call does nothing, since obj is cleared. An attachment read from a list
			// shares its record, so disposing it touches the list's entry.
			if ((obj != null) && (obj is System.IDisposable))
			{
				((System.IDisposable)obj).Dispose();
			}
			obj = null;
		}

		// ICloneable

		public object Clone()
		{
			// Wraps the record's own clone, not obj.
			return new RNIFAttachment((ipe81i4)obj.Clone());
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public string[] GetDescriptiveProps()
		{
			if (obj is nsoftware.core.IDescriptiveObject) 
			{
				// Defers to the record when it implements IDescriptiveObject; otherwise returns an
				// empty array.
				return ((nsoftware.core.IDescriptiveObject)obj).GetDescriptiveProps();
			} 

			return new string[0];
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool GetShouldSerialize()
		{
			if (obj is nsoftware.core.IDescriptiveObject)
			{
				// Returns false when the record is not an IDescriptiveObject.
				return ((nsoftware.core.IDescriptiveObject)obj).GetShouldSerialize();
			} 
			
			return false;
		}
	}

	/// <summary>
	/// Same forwarding list as the other entity types, for ipe81i4 records.
	/// </summary>
	public sealed class RNIFAttachmentList : System.Collections.Generic.IList<RNIFAttachment>, System.Collections.IList, ICloneable
	{
		private IList m_List = null;
		/// <summary>
		/// When true, every change to membership throws NotSupportedException; element properties
		/// can still be set.
		/// </summary>
		private bool readOnly = false;

		internal RNIFAttachmentList(IList list, bool readOnly)
		{
			this.m_List = list;
			this.readOnly = readOnly;
		}
		
		// System.Collections.Generic.IList<RNIFAttachment>

		public void Add (RNIFAttachment value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// Stores only the record behind the attachment; null is stored as null.
			m_List.Add(UnwrapHelper(value));
		}

		public bool Contains (RNIFAttachment value)
		{
			// Compared by record, so an attachment read from this list is found.
			return m_List.Contains(UnwrapHelper(value));
		}

		public int IndexOf (RNIFAttachment value)
		{
			return m_List.IndexOf(UnwrapHelper(value));
		}

		public void Insert (int index, RNIFAttachment value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.Insert(index, UnwrapHelper(value));
		}

		public bool Remove (RNIFAttachment value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// Measured before removal because the inner Remove reports nothing.
			bool contains = m_List.Contains(UnwrapHelper(value));
			m_List.Remove(UnwrapHelper(value));
			return contains;
		}

		public void CopyTo (RNIFAttachment[] array, int index)
		{
			IEnumerator iterator = this.GetEnumerator();
			// Yields already-wrapped attachments, which Wrap returns unchanged. Copying ends when
			// the array is full: 6 items from index 3 into a 5-slot array copy 2.
			while (iterator.MoveNext() && index < array.Length)
				array.SetValue(WrapHelper(iterator.Current), index++);
		}

		public IEnumerator<RNIFAttachment> GetEnumerator ()
		{
			// A new enumerator per call, wrapping through the Wrap callback.
			return new RNIFAttachmentEnumerator(m_List.GetEnumerator(), new WrapCallback(Wrap));
		}

		// System.Collections.IList

		public int Add (object value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// Throws InvalidCastException for any value that is not RNIFAttachment, ipe81i4 or
			// null.
			return m_List.Add(UnwrapHelper(value));
		}

		public bool Contains (object value)
		{
			return m_List.Contains(UnwrapHelper(value));
		}

		public int IndexOf (object value)
		{
			return m_List.IndexOf(UnwrapHelper(value));
		}

		public void Insert (int index, object value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.Insert(index, UnwrapHelper(value));
		}

		object IList.this[int index]
		{
			get
			{
				// Each read returns a new wrapper over the stored record.
				return WrapHelper(m_List[index]);
			}
			set
			{
				if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
				m_List[index] = UnwrapHelper(value);
			}
		}

		public void Remove (object value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.Remove(UnwrapHelper(value));
		}

		public void CopyTo (Array array, int index)
		{
			// Raw records, wrapped one by one.
			IEnumerator iterator = m_List.GetEnumerator();
			while (iterator.MoveNext() && index < array.Length)
				array.SetValue(WrapHelper(iterator.Current), index++);
		}

		private static Object Wrap(Object o)
		{
			if (o is RNIFAttachment) return o;
			// No copy is made, so the new attachment reads and writes the list's record.
			return new RNIFAttachment((ipe81i4)o);
		}

		private static Object Unwrap(Object o)
		{
			if (o is ipe81i4) return o;
			// Other types fail the cast to RNIFAttachment.
			return ((RNIFAttachment)o).Unwrap();
		}

		private Object WrapHelper(Object o)
		{
			return o == null ? null : Wrap(o);
		}

		private Object UnwrapHelper(Object o)
		{
			return o == null ? null : Unwrap(o);
		}

		// System.Collections.Generic.ICollection

		public int Count
		{
			get
			{
				return m_List.Count;
			}
		}

		// System.Collections.ICollection

		public bool IsSynchronized
		{
			get
			{
				return m_List.IsSynchronized;
			}
		}

		public Object SyncRoot
		{
			get
			{
				return m_List.SyncRoot;
			}
		}

		public void AddRange (RNIFAttachmentList coll)
		{
			// Adds clones, so this list gets its own records; the first Add throws if this list is
			// read-only.
			foreach( RNIFAttachment val in coll)
				this.Add((RNIFAttachment)val.Clone());
		}

		public void Clear ()
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.Clear();
		}

		public bool IsFixedSize
		{
			get
			{
				return m_List.IsFixedSize;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				// This wrapper's flag, not m_List.IsReadOnly.
				return readOnly;
			}
		}

		public void RemoveAt (int index)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.RemoveAt(index);
		}

		public RNIFAttachment this[int index]
		{
			get
			{
				return (RNIFAttachment)WrapHelper(m_List[index]);
			}
			set
			{
				if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
				m_List[index] = UnwrapHelper(value);
			}
		}

		// System.Collections.IEnumerable

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// Non-generic enumeration goes through ipe81jc with the same callback.
			return new ipe81jc(m_List.GetEnumerator(), new WrapCallback(Wrap));
		}

		// System.ICloneable

		public Object Clone()
		{
			nsoftware.core.j2cs.ipe81g copy = new nsoftware.core.j2cs.ipe81g();
			for(int i = 0; i < Count; i++)
			{
				// Clones each attachment into a new ipe81g list; the copy keeps the read-only
				// flag.
				copy.Add(UnwrapHelper(this[i].Clone()));
			}
			return new RNIFAttachmentList(copy, readOnly);
		}	
	}

	public class RNIFAttachmentEnumerator : IEnumerator<RNIFAttachment>
	{
		/// <summary>
		/// Callback from the list that turns each raw item into an RNIFAttachment.
		/// </summary>
		private WrapCallback Wrap;

		private IEnumerator m_Enumerator = null;

		internal RNIFAttachmentEnumerator(IEnumerator enumerator, WrapCallback wrap)
		{
			this.m_Enumerator = enumerator;
			this.Wrap = wrap;
		}

		protected Object WrapHelper(Object o)
		{
			return o == null ? null : Wrap(o);
		}

		// System.Collections.Generic.IEnumerator

		public RNIFAttachment Current
		{
			get
			{
				// Each read of Current wraps again, so two reads give two objects over one record.
				return (RNIFAttachment)WrapHelper(m_Enumerator.Current);
			}
		}

		// System.Collections.IEnumerator

		Object IEnumerator.Current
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

		// System.IDisposable

		public void Dispose()
		{
			// Only drops the reference; the inner enumerator is not disposed, and later calls
			// throw NullReferenceException.
			m_Enumerator = null;
		}
	}
}
