/*
 * An ipe81ks subclass holding four more ipe81ks references, an ipe81i2 and two ArrayLists created
 * empty; it has no methods.
 */
using System.Collections;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
    class ipe81d9 : ipe81ks
    {
		public ipe81ks a = null;

		public ArrayList b = new ArrayList();

		public ipe81i2 c = null;

		public ipe81ks d = null;

		public ipe81ks e = null;

		public ipe81ks f = null;

		public ArrayList g = new ArrayList();

    }
}
