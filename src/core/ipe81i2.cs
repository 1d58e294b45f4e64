/*
 * Adds two public int fields to ipe81ks, with no methods.
 */
using nsoftware.core.j2cs;

namespace nsoftware.core
{
    class ipe81i2 : ipe81ks
    {
		public int a;

		public int b;
    }
}
