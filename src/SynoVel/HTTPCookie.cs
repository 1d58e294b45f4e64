using System;
using System.Collections;
using System.Collections.Generic;
using nsoftware.core;

namespace nsoftware.SynoVel
{
	/// <summary>
	/// An HTTP cookie: sent with the component's requests; the ones a server sets are added by
	/// name.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class HTTPCookie : ICloneable
	{
		/// <summary>
		/// All state lives in this internal object. A wrapper made by HTTPCookieList shares it, so
		/// edits through that wrapper change the stored cookie.
		/// </summary>
		private HTTPCookieInternal obj = null;

		public HTTPCookie()
		{
			obj = new HTTPCookieInternal();
		}

		public HTTPCookie(string name, string value)
		{
			obj = new HTTPCookieInternal(name, value);
		}

		internal HTTPCookie(HTTPCookieInternal obj)
		{
			this.obj = obj;
		}

		internal HTTPCookieInternal Unwrap()
		{
			return obj;
		}

		/// <summary>
		/// These setters turn null into "", so Name, Value, Domain and Path are not set to null
		/// through them.
		/// </summary>
		[System.ComponentModel.DefaultValue("")]
		public string Name { get { return obj.name; } set { obj.name = value == null ? "" : value; } }

		[System.ComponentModel.DefaultValue("")]
		public string Value { get { return obj.value; } set { obj.value = value == null ? "" : value; } }

		/// <summary>
		/// Expiration has no setter, so it changes only through the internal object.
		/// </summary>
		[System.ComponentModel.DefaultValue("")]
		public string Expiration { get { return obj.expires; } }

		[System.ComponentModel.DefaultValue("")]
		public string Domain { get { return obj.domain; } set { obj.domain = value == null ? "" : value; } }

		[System.ComponentModel.DefaultValue("")]
		public string Path { get { return obj.path; } set { obj.path = value == null ? "" : value; } }

		[System.ComponentModel.DefaultValue(false)]
		public bool Secure { get { return obj.secure; } set { obj.secure = value; } }

		/// <summary>
		/// Clone wraps a clone of the internal object instead of sharing it, as HTTPCookieList
		/// wrappers do.
		/// </summary>
		public object Clone()
		{
			return new HTTPCookie((HTTPCookieInternal)obj.Clone());
		}
	}

	/// <summary>
	/// A live view of a component's cookie list: changes go straight to the component.
	/// </summary>
	public sealed class HTTPCookieList : IList<HTTPCookie>, IList
	{
		private IList m_List;
		private bool readOnly;

		internal HTTPCookieList(IList list, bool readOnly)
		{
			this.m_List = list;
			this.readOnly = readOnly;
		}

		private void CheckWritable()
		{
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
		}

		private static object Unwrap(object o)
		{
			// The cast throws InvalidCastException when an IList member is given something other
			// than an HTTPCookie.
			return o == null ? null : ((HTTPCookie)o).Unwrap();
		}

		private static HTTPCookie Wrap(object o)
		{
			return o == null ? null : new HTTPCookie((HTTPCookieInternal)o);
		}

		public HTTPCookie this[int index]
		{
			// Every read wraps the stored item anew, so two reads of one index give different
			// HTTPCookie objects over the same item.
			get { return Wrap(m_List[index]); }
			set { CheckWritable(); m_List[index] = Unwrap(value); }
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (HTTPCookie)value; }
		}

		public int Count { get { return m_List.Count; } }
		public bool IsReadOnly { get { return readOnly; } }
		/// <summary>
		/// IsFixedSize follows the underlying list, while IsReadOnly follows the flag given at
		/// construction.
		/// </summary>
		public bool IsFixedSize { get { return m_List.IsFixedSize; } }
		public bool IsSynchronized { get { return m_List.IsSynchronized; } }
		public object SyncRoot { get { return m_List.SyncRoot; } }

		public void Add(HTTPCookie item) { CheckWritable(); m_List.Add(Unwrap(item)); }
		int IList.Add(object item) { CheckWritable(); return m_List.Add(Unwrap(item)); }
		public void Clear() { CheckWritable(); m_List.Clear(); }
		/// <summary>
		/// Lookups unwrap first, so a wrapper read earlier from this list is found again even
		/// though it is a new object. Lookups also work on a read-only list.
		/// </summary>
		public bool Contains(HTTPCookie item) { return m_List.Contains(Unwrap(item)); }
		bool IList.Contains(object item) { return m_List.Contains(Unwrap(item)); }
		public int IndexOf(HTTPCookie item) { return m_List.IndexOf(Unwrap(item)); }
		int IList.IndexOf(object item) { return m_List.IndexOf(Unwrap(item)); }
		public void Insert(int index, HTTPCookie item) { CheckWritable(); m_List.Insert(index, Unwrap(item)); }
		void IList.Insert(int index, object item) { CheckWritable(); m_List.Insert(index, Unwrap(item)); }
		public void RemoveAt(int index) { CheckWritable(); m_List.RemoveAt(index); }
		void IList.Remove(object item) { Remove((HTTPCookie)item); }

		public bool Remove(HTTPCookie item)
		{
			CheckWritable();
			int index = m_List.IndexOf(Unwrap(item));
			if (index < 0) return false;
			m_List.RemoveAt(index);
			return true;
		}

		public void CopyTo(HTTPCookie[] array, int index)
		{
			// There is no bounds check here. An array that is too short throws partway, after the
			// earlier slots are filled.
			foreach (object o in m_List) array[index++] = Wrap(o);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			foreach (object o in m_List) array.SetValue(Wrap(o), index++);
		}

		public IEnumerator<HTTPCookie> GetEnumerator()
		{
			foreach (object o in m_List) yield return Wrap(o);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
