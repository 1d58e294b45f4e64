/*
 * Extends ipe81cn with a public int field and a public String field.
 */
using System;
using System.Web;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
    class ipe81ks : ipe81cn
    {
		public int a;
		public String b;
    }
}
