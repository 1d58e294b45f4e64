/*
 * Keeps a multi-valued string map that ignores case. Keys are lowercased, each key maps to an
 * ipe81g list of values, and order records each key once, when it is first inserted.
 */
using System;
using System.Collections;
using nsoftware.core.j2cs;
namespace nsoftware.core
{
    internal class ipe81da
    {
        public void a()
        {
            table.Clear();
            order.a(0);
        }
        /// <summary>
        /// Appends rather than replaces, so a repeated key collects several values. A new key gets
        /// its own list and one entry in order.
        /// </summary>
        public void a(String key, String value)
        {
            key = key.ToLower();
            ipe81g values = b(key);
            if (values == null)
            {
                values = new ipe81g();
                table[key] = values;
                order.Add(key);
            }
            values.Add(value);
        }
        public ipe81g b(String key)
        {
            key = key.ToLower();
            return (ipe81g)table[key];
        }
        /// <summary>
        /// Returns only the first value, or null when the key is absent or its list is empty.
        /// </summary>
        public string a(String key)
        {
            ipe81g values = b(key);
            if (values == null || values.a() == 0) return null;
            return (String)values.b(0);
        }
        public override string ToString()
        {
            j2cs.ipe81j builder = new j2cs.ipe81j();
            // Emits one "key: value\r\n" line per stored value, walking keys got from ipe81id.a
            // over the table rather than from order.
            IEnumerator keys = ipe81id.a((IDictionary)table);
            while (keys.MoveNext())
            {
                String key = (String)keys.Current;
                ipe81g values = b(key);
                for (int i = 0; i < values.a(); i++)
                {
                    builder.a(key + ": " + (String)values.b(i) + "\r\n");
                }
            }
            return builder.a();
        }
        private ipe81g order = new ipe81g();
        private Hashtable table = new Hashtable();
        public ipe81da()
        {
        }
    }
}
