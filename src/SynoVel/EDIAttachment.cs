namespace nsoftware.SynoVel {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using nsoftware.core;

	/// <summary>A file attached to an EDI message.</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class EDIAttachment {
		private ipe81im obj;

		public EDIAttachment() {
			obj = new ipe81im();
		}

		/// <summary>An attachment with the content of the file, named after it.</summary>
		public EDIAttachment(string fileName) {
			obj = new ipe81im(fileName);
		}

		/// <summary>
		/// Wraps an existing engine attachment without copying it, so edits through the wrapper
		/// change that same object.
		/// </summary>
		internal EDIAttachment(ipe81im obj) {
			this.obj = obj;
		}

		internal ipe81im Unwrap() {
			return obj;
		}

		/// <summary>The content type of the attachment.</summary>
		[DefaultValue("")]
		public string ContentType {
			get { return obj.a(); }
			set { obj.b(value); }
		}

		/// <summary>The file that holds the attachment.</summary>
		[DefaultValue("")]
		public string FileName {
			get { return obj.c(); }
			set { obj.c(value); }
		}

		/// <summary>The name the attachment is sent under.</summary>
		[DefaultValue("")]
		public string Name {
			get { return obj.b(); }
			set { obj.a(value); }
		}

		/// <summary>The MIME headers of the attachment's part.</summary>
		[DefaultValue("")]
		public string Headers {
			get { return obj.d(); }
			set { obj.d(value); }
		}
	}

	/// <summary>
	/// A live view over a component's attachment list: items are stored as the component keeps them
	/// and wrapped anew on each read.
	/// </summary>
	public sealed class EDIAttachmentList : IList<EDIAttachment>, IList {
		/// <summary>
		/// Holds ipe81im objects, not EDIAttachment wrappers; Wrap and Unwrap convert at every
		/// boundary.
		/// </summary>
		private IList list;
		private bool readOnly;

		internal EDIAttachmentList(IList list, bool readOnly) {
			this.list = list;
			this.readOnly = readOnly;
		}

		private void Writable() {
			if (readOnly) throw new NotSupportedException("Operation prohibited: list is read-only.");
		}

		private static EDIAttachment Wrap(object item) {
			// Each read makes a new wrapper, so two reads of one index give different
			// EDIAttachment objects around the same engine item.
			return item == null ? null : new EDIAttachment((ipe81im)item);
		}

		private static object Unwrap(object item) {
			return item == null ? null : ((EDIAttachment)item).Unwrap();
		}

		public EDIAttachment this[int index] {
			get { return Wrap(list[index]); }
			set { Writable(); list[index] = Unwrap(value); }
		}

		object IList.this[int index] {
			get { return this[index]; }
			set { this[index] = (EDIAttachment)value; }
		}

		public int Count { get { return list.Count; } }
		public bool IsReadOnly { get { return readOnly; } }
		/// <summary>
		/// A read-only list also reports a fixed size; a writable one allows Add, Insert and
		/// Remove.
		/// </summary>
		public bool IsFixedSize { get { return readOnly; } }
		public bool IsSynchronized { get { return list.IsSynchronized; } }
		public object SyncRoot { get { return list.SyncRoot; } }

		public void Add(EDIAttachment item) { Writable(); list.Add(Unwrap(item)); }
		int IList.Add(object item) { Writable(); return list.Add(Unwrap(item)); }
		public void Insert(int index, EDIAttachment item) { Writable(); list.Insert(index, Unwrap(item)); }
		void IList.Insert(int index, object item) { Insert(index, (EDIAttachment)item); }
		/// <summary>
		/// Matches by the unwrapped engine object, so a wrapper read from this list is found
		/// although it is a new object.
		/// </summary>
		public bool Contains(EDIAttachment item) { return list.Contains(Unwrap(item)); }
		bool IList.Contains(object item) { return Contains((EDIAttachment)item); }
		public int IndexOf(EDIAttachment item) { return list.IndexOf(Unwrap(item)); }
		int IList.IndexOf(object item) { return IndexOf((EDIAttachment)item); }
		public void RemoveAt(int index) { Writable(); list.RemoveAt(index); }
		public void Clear() { Writable(); list.Clear(); }

		/// <summary>
		/// Writable runs first, so a read-only list throws even when the item is absent.
		/// </summary>
		public bool Remove(EDIAttachment item) {
			Writable();
			int index = IndexOf(item);
			if (index < 0) return false;
			list.RemoveAt(index);
			return true;
		}

		void IList.Remove(object item) { Remove((EDIAttachment)item); }

		/// <summary>
		/// A destination too short throws partway through, after the earlier items have been
		/// written.
		/// </summary>
		public void CopyTo(EDIAttachment[] array, int index) {
			foreach (EDIAttachment item in this) array[index++] = item;
		}

		void ICollection.CopyTo(Array array, int index) {
			foreach (EDIAttachment item in this) array.SetValue(item, index++);
		}

		public IEnumerator<EDIAttachment> GetEnumerator() {
			foreach (object item in list) yield return Wrap(item);
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
