/*
 * Exposes ipe81jh records as QOSSpecification objects with a settable Code and Value, and a list
 * of them as QOSSpecificationList. The list keeps records in m_List; each read wraps one in a new
 * QOSSpecification, and each write unwraps a QOSSpecification to its record, with null passing
 * through unchanged. Because wrappers share their record, setting Code or Value on an element read
 * from the list changes the stored entry even when the list is read-only, since the flag guards
 * only membership. The typed enumerator is QOSSpecificationEnumerator and the non-generic one is
 * ipe81jc, both given the list's Wrap callback.
 */
using System;
using nsoftware.core;
using System.Collections;
using System.Collections.Generic;

namespace nsoftware.SynoVel
{
	/// <summary>
	/// ExpandableObjectConverter lets property grids expand Code and Value. Members use obj, which
	/// Dispose sets to null.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class QOSSpecification : ICloneable, IDisposable, nsoftware.core.IDescriptiveObject
	{
		/// <summary>
		/// Shared with list wrappers when built by the internal constructor, owned when built by a
		/// public one.
		/// </summary>
		private ipe81jh obj = null;

		public QOSSpecification()
		{
			this.obj = new ipe81jh();
		}

		public QOSSpecification(string code, string value)
		{
			// code and value are handed to ipe81jh unchanged; any validation is inside it.
			this.obj = new ipe81jh(code, value);
		}

		internal QOSSpecification(ipe81jh obj)
		{
			this.obj = obj;
		}

		internal ipe81jh Unwrap()
		{
			return obj;
		}

		// properties

		[System.ComponentModel.DefaultValue("")]
		public string Code
		{
			get
			{
				// Code reads via obj.b() and writes via obj.a(); Value uses the opposite pair.
				return obj.b();
			}
			set
			{
				try
				{
					obj.a(value);
				}
				catch(ipe81dd ex)
				{
					// An ipe81dd from the inner setter reaches callers as a SynoVelException
					// wrapping it.
					throw new SynoVelException(ex);
				}
			}
		}

		[System.ComponentModel.DefaultValue("")]
		public string Value
		{
			get
			{
				return obj.a();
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

		// methods

		public void Dispose()
		{
			// Repeat calls do nothing because obj is null after the first. Disposing an element
			// taken from a list affects the record that list still holds.
			if ((obj != null) && (obj is System.IDisposable))
			{
				((System.IDisposable)obj).Dispose();
			}
			obj = null;
		}

		// ICloneable

		public object Clone()
		{
			// Wraps the record's own clone rather than obj.
			return new QOSSpecification((ipe81jh)obj.Clone());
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
				// Returns false when the record does not implement IDescriptiveObject.
				return ((nsoftware.core.IDescriptiveObject)obj).GetShouldSerialize();
			} 
			
			return false;
		}
	}

	/// <summary>
	/// Forwards each IList member to m_List, unwrapping arguments and wrapping results.
	/// </summary>
	public sealed class QOSSpecificationList : System.Collections.Generic.IList<QOSSpecification>, System.Collections.IList, ICloneable
	{
		private IList m_List = null;
		/// <summary>
		/// Set once by the constructor. Every Add, Insert, Remove, RemoveAt, Clear and indexer set
		/// checks it first.
		/// </summary>
		private bool readOnly = false;

		internal QOSSpecificationList(IList list, bool readOnly)
		{
			this.m_List = list;
			this.readOnly = readOnly;
		}
		
		// System.Collections.Generic.IList<QOSSpecification>

		public void Add (QOSSpecification value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// A null value is stored as null; otherwise only its ipe81jh goes in.
			m_List.Add(UnwrapHelper(value));
		}

		public bool Contains (QOSSpecification value)
		{
			// Matching uses the record, so an element read from this list is found.
			return m_List.Contains(UnwrapHelper(value));
		}

		public int IndexOf (QOSSpecification value)
		{
			return m_List.IndexOf(UnwrapHelper(value));
		}

		public void Insert (int index, QOSSpecification value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.Insert(index, UnwrapHelper(value));
		}

		public bool Remove (QOSSpecification value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// Checked before removal, since the inner Remove reports nothing. Absent values give
			// false with no change.
			bool contains = m_List.Contains(UnwrapHelper(value));
			m_List.Remove(UnwrapHelper(value));
			return contains;
		}

		public void CopyTo (QOSSpecification[] array, int index)
		{
			IEnumerator iterator = this.GetEnumerator();
			// Stops when the array is full: 4 items into a 2-slot array from index 0 copy items 0
			// and 1 only.
			while (iterator.MoveNext() && index < array.Length)
				array.SetValue(WrapHelper(iterator.Current), index++);
		}

		public IEnumerator<QOSSpecification> GetEnumerator ()
		{
			// Each call returns a new QOSSpecificationEnumerator over the inner list, with the
			// Wrap callback.
			return new QOSSpecificationEnumerator(m_List.GetEnumerator(), new WrapCallback(Wrap));
		}

		// System.Collections.IList

		public int Add (object value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// The index comes from the inner list. Types other than QOSSpecification or ipe81jh
			// throw InvalidCastException.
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
				// A new wrapper on each read.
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
			IEnumerator iterator = m_List.GetEnumerator();
			// Enumerates raw records and wraps each itself.
			while (iterator.MoveNext() && index < array.Length)
				array.SetValue(WrapHelper(iterator.Current), index++);
		}

		private static Object Wrap(Object o)
		{
			// Already-wrapped items are passed back, so wrapped enumerator output can go through
			// WrapHelper again.
			if (o is QOSSpecification) return o;
			return new QOSSpecification((ipe81jh)o);
		}

		private static Object Unwrap(Object o)
		{
			if (o is ipe81jh) return o;
			return ((QOSSpecification)o).Unwrap();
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

		public void AddRange (QOSSpecificationList coll)
		{
			// Clones each element before adding it, so this list gets new records rather than
			// coll's.
			foreach( QOSSpecification val in coll)
				this.Add((QOSSpecification)val.Clone());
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
				// The wrapper's flag, independent of m_List's own IsReadOnly.
				return readOnly;
			}
		}

		public void RemoveAt (int index)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.RemoveAt(index);
		}

		public QOSSpecification this[int index]
		{
			get
			{
				return (QOSSpecification)WrapHelper(m_List[index]);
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
			// The non-generic enumerator is an ipe81jc with the same callback.
			return new ipe81jc(m_List.GetEnumerator(), new WrapCallback(Wrap));
		}

		// System.ICloneable

		public Object Clone()
		{
			nsoftware.core.j2cs.ipe81g copy = new nsoftware.core.j2cs.ipe81g();
			for(int i = 0; i < Count; i++)
			{
				// Each element is cloned into a new ipe81g, and the read-only flag carries over.
				copy.Add(UnwrapHelper(this[i].Clone()));
			}
			return new QOSSpecificationList(copy, readOnly);
		}	
	}
}
