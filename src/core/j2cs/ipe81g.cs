/*
 * Wraps ArrayList in a vector-style API whose reads, writes, inserts and removals funnel through a
 * few helpers, several of them virtual, so a subclass overriding those helpers also intercepts the
 * indexer and Insert. Resizing, last-element, string and clone helpers round it out, and
 * short-named members forward to them.
 */
using System;
using System.Collections;
using System.Text;

namespace nsoftware.core.j2cs
{
    class ipe81g : ArrayList, ICloneable
    {
        public ipe81g() {}

        public ipe81g(int capacity) : base(capacity) {}
        
        internal int Size() {
            return this.Count;
        }
        
        /// <summary>
        /// Both accessors route through ElementAt and the virtual SetElementAt rather than base, so
        /// an override of SetElementAt also sees indexer writes.
        /// </summary>
        public override object this[int index] {
            get {
                return ElementAt(index);
            }
            set {
                this.SetElementAt(value, index);
            }
        }

        /// <summary>
        /// Truncates from the end or pads with nulls: Count 2 and size 5 appends three nulls, and
        /// size 0 clears the list. A negative size makes RemoveRange throw.
        /// </summary>
        internal void SetSize(int size) {
            bool shrink = size < this.Count;
            if (shrink) {
                base.RemoveRange(size, this.Count - size);
            }
            else {
                while (size > this.Count) {
                    base.Add(null);
                }
            }
        }

        internal virtual void InsertElementAt(object element, int index) {
            // Calls base.Insert, not this.Insert, because the overridden Insert forwards here and
            // would otherwise recurse.
            base.Insert(index, element);
        }
        
        public override void Insert(int index, object value) {
            this.InsertElementAt(value, index);
        }
        
        internal virtual void AddElement(object element) {
            this.Add(element);
        }

        internal virtual void SetElementAt(object element, int index) {
            base[index] = element;
        }
        
        internal object LastElement() {
            bool empty = this.Count == 0;
            if (empty) {
                // An empty list throws a plain Exception instead of returning null.
                throw new Exception();
            }
            
            return base[base.Count - 1];
        }
        
        internal bool IsEmpty() {
            return this.Count == 0;
        }
        
        internal object ElementAt(int index) {
            return base[index];
        }
        
        internal object Get(int index) {
            return base[index];
        }
		
        internal virtual void RemoveElementAt(int index) {
            base.RemoveAt(index);
        }
		
        public override string ToString() {
            StringBuilder builder = new StringBuilder();
            
            builder.Append('[');
            
            for (int i = 0; i < this.Count; ++i) {
                if (i > 0) {
                    builder.Append(", ");
                }

                // Null elements print as null, so elements 1 and null give [1, null].
                builder.Append(base[i] == null ? "null" : base[i].ToString());
            }
            
            builder.Append(']');
            
            return builder.ToString();
        }
		
        public override Object Clone() {
            ipe81g clone = (ipe81g)this.MemberwiseClone();
            // Setting a different capacity gives the copy its own backing array.
            clone.Capacity = clone.Capacity + 1;
            return clone;
        }

        /// <summary>
        /// These short-named members and Remove(int) below forward unchanged to the helpers above.
        /// </summary>
        internal int a() {
            return Size();
        }

        internal void a(object element) {
            AddElement(element);
        }

        internal object b(int index) {
            return ElementAt(index);
        }

        internal object d(int index) {
            return Get(index);
        }

        internal void b(object element, int index) {
            SetElementAt(element, index);
        }

        internal object c() {
            return LastElement();
        }

        internal void c(int index) {
            RemoveElementAt(index);
        }

        /// <summary>
        /// With an int argument this overload wins over ArrayList.Remove(object), so Remove(3)
        /// removes the element at index 3, not the value 3.
        /// </summary>
        internal void Remove(int index) {
            RemoveElementAt(index);
        }
    }
}
