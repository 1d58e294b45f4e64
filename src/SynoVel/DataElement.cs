/*
 * Wraps ipe81fz records in public types. DataElement exposes a settable Name and Value pair,
 * DataElementList presents an inner IList of records as a list of DataElement, and
 * DataElementEnumerator walks that list. Items cross the boundary in both directions: reads wrap
 * each stored record in a new DataElement through Wrap, and writes unwrap a DataElement to its
 * record through Unwrap, so the inner list gets only ipe81fz objects or null from these methods.
 * Wrappers share their record rather than copying it, so a change made through any wrapper is seen
 * by the list. A read-only flag given at construction blocks every method that changes the list's
 * membership.
 */
using System;
using nsoftware.core;
using System.Collections;
using System.Collections.Generic;

namespace nsoftware.SynoVel
{
	/// <summary>
	/// ExpandableObjectConverter lets a property grid show Name and Value as nested fields. Every
	/// member goes through obj; after Dispose it is null, and any property access throws
	/// NullReferenceException.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class DataElement : ICloneable, IDisposable, nsoftware.core.IDescriptiveObject
	{
		/// <summary>
		/// The wrapped record. The internal constructor shares one handed in by a list, while the
		/// public constructors create their own.
		/// </summary>
		private ipe81fz obj = null;

		public DataElement()
		{
			this.obj = new ipe81fz();
		}

		public DataElement(string name, string value)
		{
			// Both strings go straight to the ipe81fz constructor; any checks on them happen
			// there.
			this.obj = new ipe81fz(name, value);
		}

		internal DataElement(ipe81fz obj)
		{
			// No copy is made, so every wrapper built around the same ipe81fz reads and writes one
			// object.
			this.obj = obj;
		}

		internal ipe81fz Unwrap()
		{
			// Gives the list the inner object to store, so the wrapper itself never enters the
			// inner list.
			return obj;
		}

		// properties

		[System.ComponentModel.DefaultValue("")]
		public string Name
		{
			get
			{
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
					// Turns the internal exception into the public type so that callers only have
					// to catch SynoVelException.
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
					// Value reads through obj.a() and writes through obj.b(), the reverse pairing
					// of Name's accessors.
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
			// A second call does nothing, since obj is null by then. Disposing a wrapper taken
			// from a list disposes the record that list still holds, if that record is disposable.
			if ((obj != null) && (obj is System.IDisposable))
			{
				((System.IDisposable)obj).Dispose();
			}
			obj = null;
		}

		// ICloneable

		public object Clone()
		{
			// The new wrapper holds whatever ipe81fz.Clone returns, not obj, so it does not share
			// this wrapper's record reference.
			return new DataElement((ipe81fz)obj.Clone());
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public string[] GetDescriptiveProps()
		{
			// Forwards to the inner object when it implements IDescriptiveObject; otherwise there
			// are no descriptive properties and an empty array is returned.
			if (obj is nsoftware.core.IDescriptiveObject) 
			{
				return ((nsoftware.core.IDescriptiveObject)obj).GetDescriptiveProps();
			} 

			return new string[0];
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool GetShouldSerialize()
		{
			// Without an IDescriptiveObject inside, the element reports that it should not be
			// serialized.
			if (obj is nsoftware.core.IDescriptiveObject)
			{
				return ((nsoftware.core.IDescriptiveObject)obj).GetShouldSerialize();
			} 
			
			return false;
		}
	}

	/// <summary>
	/// Every member forwards to m_List and converts at the edge: arguments pass through
	/// UnwrapHelper and results through WrapHelper. Count, IsFixedSize, IsSynchronized and SyncRoot
	/// come straight from the inner list.
	/// </summary>
	public sealed class DataElementList : System.Collections.Generic.IList<DataElement>, System.Collections.IList, ICloneable
	{
		/// <summary>
		/// Holds the records, not DataElement wrappers. It is the caller's list itself, not a copy,
		/// so items added there show up here.
		/// </summary>
		private IList m_List = null;
		/// <summary>
		/// Fixed at construction. It guards only membership: an element read from a read-only list
		/// can still have its Name or Value set, and that change reaches the stored record.
		/// </summary>
		private bool readOnly = false;

		internal DataElementList(IList list, bool readOnly)
		{
			this.m_List = list;
			this.readOnly = readOnly;
		}
		
		// System.Collections.Generic.IList<DataElement>

		public void Add (DataElement value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// The wrapper is dropped and only its ipe81fz is stored, so a later read returns a
			// different DataElement over the same record.
			m_List.Add(UnwrapHelper(value));
		}

		public bool Contains (DataElement value)
		{
			// Lookup uses the unwrapped record, so a DataElement read from this list is found even
			// though the list never stored that wrapper.
			return m_List.Contains(UnwrapHelper(value));
		}

		public int IndexOf (DataElement value)
		{
			return m_List.IndexOf(UnwrapHelper(value));
		}

		public void Insert (int index, DataElement value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.Insert(index, UnwrapHelper(value));
		}

		public bool Remove (DataElement value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// Membership is checked first because the inner Remove returns nothing. Removing an
			// absent element changes nothing and returns false.
			bool contains = m_List.Contains(UnwrapHelper(value));
			m_List.Remove(UnwrapHelper(value));
			return contains;
		}

		public void CopyTo (DataElement[] array, int index)
		{
			IEnumerator iterator = this.GetEnumerator();
			// Items come from the typed enumerator and are already DataElement, so WrapHelper
			// passes them through unchanged. Copying stops at the end of the array: with 5 items,
			// a 4-slot array and index 2, only the first 2 items are written and no error is
			// raised.
			while (iterator.MoveNext() && index < array.Length)
				array.SetValue(WrapHelper(iterator.Current), index++);
		}

		public IEnumerator<DataElement> GetEnumerator ()
		{
			// Each call builds a new enumerator over m_List, with Wrap handed over as the callback
			// that turns every Current into a DataElement.
			return new DataElementEnumerator(m_List.GetEnumerator(), new WrapCallback(Wrap));
		}

		// System.Collections.IList

		public int Add (object value)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			// Returns the index the inner list reports for the new item. A value that is neither
			// DataElement nor ipe81fz fails the cast in Unwrap with InvalidCastException.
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
				// Each read builds a new wrapper, so two reads of one index give different objects
				// that share one record.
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
			// Unlike the typed CopyTo, this enumerates m_List directly and wraps each raw record
			// itself.
			IEnumerator iterator = m_List.GetEnumerator();
			while (iterator.MoveNext() && index < array.Length)
				array.SetValue(WrapHelper(iterator.Current), index++);
		}

		private static Object Wrap(Object o)
		{
			// Items that are already wrappers are returned as they are, which lets CopyTo pass
			// enumerator output through WrapHelper again.
			if (o is DataElement) return o;
			return new DataElement((ipe81fz)o);
		}

		private static Object Unwrap(Object o)
		{
			if (o is ipe81fz) return o;
			// Anything other than ipe81fz is cast to DataElement, so a foreign type throws
			// InvalidCastException here.
			return ((DataElement)o).Unwrap();
		}

		private Object WrapHelper(Object o)
		{
			// Null stays null in both directions, so null entries can be stored and read back.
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

		public void AddRange (DataElementList coll)
		{
			// Each element is cloned before it is added, so this list receives the clones rather
			// than coll's records. On a read-only target the first Add throws.
			foreach( DataElement val in coll)
				this.Add((DataElement)val.Clone());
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
				return readOnly;
			}
		}

		public void RemoveAt (int index)
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
			m_List.RemoveAt(index);
		}

		public DataElement this[int index]
		{
			get
			{
				return (DataElement)WrapHelper(m_List[index]);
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
			// The non-generic path uses ipe81jc with the same Wrap callback instead of
			// DataElementEnumerator.
			return new ipe81jc(m_List.GetEnumerator(), new WrapCallback(Wrap));
		}

		// System.ICloneable

		public Object Clone()
		{
			// The copy gets a new ipe81g as its inner list instead of sharing m_List.
			nsoftware.core.j2cs.ipe81g copy = new nsoftware.core.j2cs.ipe81g();
			for(int i = 0; i < Count; i++)
			{
				// Each element is cloned, and the copy keeps this list's read-only flag, so
				// cloning a read-only list gives another read-only list.
				copy.Add(UnwrapHelper(this[i].Clone()));
			}
			return new DataElementList(copy, readOnly);
		}	
	}

	public class DataElementEnumerator : IEnumerator<DataElement>
	{
		/// <summary>
		/// Callback from the owning list, applied to every Current.
		/// </summary>
		private WrapCallback Wrap;

		private IEnumerator m_Enumerator = null;

		internal DataElementEnumerator(IEnumerator enumerator, WrapCallback wrap)
		{
			this.m_Enumerator = enumerator;
			this.Wrap = wrap;
		}

		protected Object WrapHelper(Object o)
		{
			return o == null ? null : Wrap(o);
		}

		// System.Collections.Generic.IEnumerator

		public DataElement Current
		{
			get
			{
				// Wraps on every read of Current, so reading it twice at one position gives two
				// wrappers over one record.
				return (DataElement)WrapHelper(m_Enumerator.Current);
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
			// Only the reference is dropped; the inner enumerator's own Dispose is not called, and
			// any later MoveNext, Reset or Current throws NullReferenceException.
			m_Enumerator = null;
		}
	}
}
