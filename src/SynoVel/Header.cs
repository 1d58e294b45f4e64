namespace nsoftware.SynoVel {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using nsoftware.core;

	/// <summary>One header: its field name and value.</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Header {
		/// <summary>
		/// Field and Value read and write straight through this object; nothing is cached in the
		/// wrapper.
		/// </summary>
		private ipe81jy obj;

		public Header() {
			obj = new ipe81jy();
		}

		public Header(string field, string value) {
			obj = new ipe81jy(field, value);
		}

		internal Header(ipe81jy obj) {
			this.obj = obj;
		}

		internal ipe81jy Unwrap() {
			return obj;
		}

		/// <summary>The name of the header.</summary>
		[DefaultValue("")]
		public string Field {
			// Unlike HTTPCookie, null is passed on unchanged here.
			get { return obj.b(); }
			set { obj.a(value); }
		}

		/// <summary>The value of the header.</summary>
		[DefaultValue("")]
		public string Value {
			get { return obj.a(); }
			set { obj.c(value); }
		}
	}

	/// <summary>
	/// A live view over a component's header list: items are stored as the component keeps them and
	/// wrapped anew on each read.
	/// </summary>
	public sealed class HeaderList : IList<Header>, IList {
		private IList list;
		private bool readOnly;

		internal HeaderList(IList list, bool readOnly) {
			this.list = list;
			this.readOnly = readOnly;
		}

		private void Writable() {
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
		}

		private static Header Wrap(object item) {
			return item == null ? null : new Header((ipe81jy)item);
		}

		private static object Unwrap(object item) {
			return item == null ? null : ((Header)item).Unwrap();
		}

		public Header this[int index] {
			get { return Wrap(list[index]); }
			set { Writable(); list[index] = Unwrap(value); }
		}

		object IList.this[int index] {
			get { return this[index]; }
			set { this[index] = (Header)value; }
		}

		public int Count { get { return list.Count; } }
		public bool IsReadOnly { get { return readOnly; } }
		/// <summary>
		/// IsFixedSize mirrors the read-only flag, not the underlying list.
		/// </summary>
		public bool IsFixedSize { get { return readOnly; } }
		public bool IsSynchronized { get { return list.IsSynchronized; } }
		public object SyncRoot { get { return list.SyncRoot; } }

		public void Add(Header item) { Writable(); list.Add(Unwrap(item)); }
		int IList.Add(object item) { Writable(); return list.Add(Unwrap(item)); }
		public void Insert(int index, Header item) { Writable(); list.Insert(index, Unwrap(item)); }
		/// <summary>
		/// The IList members cast to Header, so an item of another type throws
		/// InvalidCastException. Writes still pass through Writable in the typed overload.
		/// </summary>
		void IList.Insert(int index, object item) { Insert(index, (Header)item); }
		public bool Contains(Header item) { return list.Contains(Unwrap(item)); }
		bool IList.Contains(object item) { return Contains((Header)item); }
		public int IndexOf(Header item) { return list.IndexOf(Unwrap(item)); }
		int IList.IndexOf(object item) { return IndexOf((Header)item); }
		public void RemoveAt(int index) { Writable(); list.RemoveAt(index); }
		public void Clear() { Writable(); list.Clear(); }

		public bool Remove(Header item) {
			Writable();
			// IndexOf unwraps the item, so a wrapper from an earlier read matches. Only the first
			// match is removed.
			int index = IndexOf(item);
			if (index < 0) return false;
			list.RemoveAt(index);
			return true;
		}

		void IList.Remove(object item) { Remove((Header)item); }

		public void CopyTo(Header[] array, int index) {
			// Enumerating this yields fresh wrappers. An array that is too short throws after the
			// earlier slots are filled.
			foreach (Header item in this) array[index++] = item;
		}

		void ICollection.CopyTo(Array array, int index) {
			foreach (Header item in this) array.SetValue(item, index++);
		}

		public IEnumerator<Header> GetEnumerator() {
			foreach (object item in list) yield return Wrap(item);
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
