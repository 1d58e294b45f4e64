/*
 * Presents ipe81i9 listing records as read-only DirEntry objects, and a list of them as an IList
 * of DirEntry. DirEntry has only getters and an internal constructor, so outside code gets
 * instances from a DirEntryList or from Clone. DirEntryList converts at every call: records read
 * from the inner list are wrapped in new DirEntry objects by Wrap, and DirEntry arguments are
 * unwrapped to their ipe81i9 by Unwrap before they reach it. DirEntryEnumerator does the same
 * wrapping for each step of a foreach.
 */
using System;
using nsoftware.core;
using System.Collections;
using System.Collections.Generic;

namespace nsoftware.SynoVel
{
	/// <summary>
	/// One entry of a directory listing: the line as the server listed it, and the file name,
	/// size, time and directory flag read from it.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class DirEntry : ICloneable
	{
		/// <summary>
		/// Every getter reads through this record, which is assigned only in the constructor.
		/// </summary>
		private ipe81i9 obj = null;

		/// <summary>
		/// Shares the given record, so list wrappers read the engine's own entries.
		/// </summary>
		internal DirEntry(ipe81i9 obj)
		{
			this.obj = obj;
		}

		internal ipe81i9 Unwrap()
		{
			// Lets DirEntryList store the record rather than the wrapper.
			return obj;
		}

		/// <summary>The entry as the server listed it.</summary>
		public string Entry
		{
			get { return obj.a(); }
		}

		/// <summary>The name of the file or directory.</summary>
		public string FileName
		{
			get { return obj.d(); }
		}

		/// <summary>The size of the file in bytes.</summary>
		public long FileSize
		{
			// A long, so sizes past int.MaxValue fit without conversion.
			get { return obj.e(); }
		}

		/// <summary>The time of the file as listed.</summary>
		public string FileTime
		{
			// No DateTime conversion is done here; callers get the string obj.f() returns.
			get { return obj.f(); }
		}

		/// <summary>Whether the entry is a directory.</summary>
		public bool IsDir
		{
			get { return obj.b(); }
		}

		public object Clone()
		{
			// The copy wraps the record's own clone rather than obj.
			return new DirEntry((ipe81i9)obj.Clone());
		}
	}

	/// <summary>
	/// Same wrapping scheme as the other entity lists: m_List holds ipe81i9 records, and readOnly,
	/// set by the internal constructor, makes every change to membership throw
	/// NotSupportedException.
	/// </summary>
	public sealed class DirEntryList : System.Collections.Generic.IList<DirEntry>, System.Collections.IList, ICloneable
	{
		/// <summary>
		/// The caller's list itself, stored without copying.
		/// </summary>
		private IList m_List = null;
		private bool readOnly = false;

		internal DirEntryList(IList list, bool readOnly)
		{
			this.m_List = list;
			this.readOnly = readOnly;
		}
		
		// System.Collections.Generic.IList<DirEntry>

		public void Add (DirEntry value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// Only the unwrapped record is stored; a null value is stored as null.
			m_List.Add(UnwrapHelper(value));
		}

		public bool Contains (DirEntry value)
		{
			// Compares the underlying record, so a DirEntry read from this list is found although
			// a new wrapper was built for it.
			return m_List.Contains(UnwrapHelper(value));
		}

		public int IndexOf (DirEntry value)
		{
			return m_List.IndexOf(UnwrapHelper(value));
		}

		public void Insert (int index, DirEntry value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.Insert(index, UnwrapHelper(value));
		}

		public bool Remove (DirEntry value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// The result comes from this check, made before removing, because the inner Remove
			// returns nothing.
			bool contains = m_List.Contains(UnwrapHelper(value));
			m_List.Remove(UnwrapHelper(value));
			return contains;
		}

		public void CopyTo (DirEntry[] array, int index)
		{
			IEnumerator iterator = this.GetEnumerator();
			// The typed enumerator already yields DirEntry objects, and Wrap returns those
			// unchanged. Items past the array's end are skipped: 3 items into a 3-slot array at
			// index 1 copy only 2.
			while (iterator.MoveNext() && index < array.Length)
				array.SetValue(WrapHelper(iterator.Current), index++);
		}

		public IEnumerator<DirEntry> GetEnumerator ()
		{
			// A new enumerator on each call, converting each record through the Wrap callback.
			return new DirEntryEnumerator(m_List.GetEnumerator(), new WrapCallback(Wrap));
		}

		// System.Collections.IList

		public int Add (object value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// Returns the position the inner list reports. Values other than DirEntry, ipe81i9 or
			// null throw InvalidCastException in Unwrap.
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
				// Returns a new DirEntry on every read.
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
			// Walks the raw records and wraps each one, unlike the typed overload.
			IEnumerator iterator = m_List.GetEnumerator();
			while (iterator.MoveNext() && index < array.Length)
				array.SetValue(WrapHelper(iterator.Current), index++);
		}

		private static Object Wrap(Object o)
		{
			if (o is DirEntry) return o;
			// A record is wrapped without copying, so the DirEntry reads the list's own record.
			return new DirEntry((ipe81i9)o);
		}

		private static Object Unwrap(Object o)
		{
			if (o is ipe81i9) return o;
			// Any type other than ipe81i9 is cast to DirEntry, which throws InvalidCastException
			// for foreign types.
			return ((DirEntry)o).Unwrap();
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

		public void AddRange (DirEntryList coll)
		{
			// Adds clones of coll's entries, not the entries themselves; a read-only target throws
			// on the first one.
			foreach( DirEntry val in coll)
				this.Add((DirEntry)val.Clone());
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
				// Reports the flag given at construction, not the inner list's own read-only
				// state.
				return readOnly;
			}
		}

		public void RemoveAt (int index)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.RemoveAt(index);
		}

		public DirEntry this[int index]
		{
			get
			{
				return (DirEntry)WrapHelper(m_List[index]);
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
			// The non-generic enumerator is an ipe81jc that gets the same Wrap callback.
			return new ipe81jc(m_List.GetEnumerator(), new WrapCallback(Wrap));
		}

		// System.ICloneable

		public Object Clone()
		{
			nsoftware.core.j2cs.ipe81g copy = new nsoftware.core.j2cs.ipe81g();
			for(int i = 0; i < Count; i++)
			{
				// Builds a new ipe81g from clones of each entry and keeps the read-only flag.
				copy.Add(UnwrapHelper(this[i].Clone()));
			}
			return new DirEntryList(copy, readOnly);
		}	
	}

	public class DirEntryEnumerator : IEnumerator<DirEntry>
	{
		/// <summary>
		/// Supplied by DirEntryList; turns each raw item into a DirEntry.
		/// </summary>
		private WrapCallback Wrap;

		private IEnumerator m_Enumerator = null;

		internal DirEntryEnumerator(IEnumerator enumerator, WrapCallback wrap)
		{
			this.m_Enumerator = enumerator;
			this.Wrap = wrap;
		}

		protected Object WrapHelper(Object o)
		{
			return o == null ? null : Wrap(o);
		}

		// System.Collections.Generic.IEnumerator

		public DirEntry Current
		{
			get
			{
				// Wraps anew on each read of Current.
				return (DirEntry)WrapHelper(m_Enumerator.Current);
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
			// Drops the reference without disposing the inner enumerator; later calls throw
			// NullReferenceException.
			m_Enumerator = null;
		}
	}
}
