/*
 * Public field bag: two ArrayLists created empty, a byte array starting null, strings, flags, two
 * ipe81b5, two ipe81d9 and one ipe81ks. It has no methods, so any rules tying the fields together
 * are kept by the code that fills them.
 */
using System;
using System.Collections;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
    class ipe81gf
    {
		public ArrayList v = new ArrayList();

		public ArrayList w = new ArrayList();

		public byte[] x = null;

		public String a;

		public String b;

		public String c;

		public String d;

		public String e;

		public String f;

		public String g;

		public String h;

		public bool i;

		public bool j;

		public bool k;

		public bool l;

		public String m;

		public String n;

		public String o;

		public String p;

		public String q;

		public bool r;

		public bool s;

		public bool t;

		public bool u;

		public ipe81b5 y;

		public ipe81b5 z;

		public ipe81d9 aa;

		public ipe81d9 ab;

		public ipe81ks ac;

		public bool ad;

		public bool ae;
    }
}
