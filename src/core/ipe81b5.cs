/*
 * Field holder: an ipe81ks, an ArrayList created empty and an ipe81i2.
 */
using System.Collections;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
    class ipe81b5
    {
		public ipe81ks a = null;

		public ArrayList b = new ArrayList();

		public ipe81i2 c = null;

    }
}
