/*
 * An ipe81fi whose ak ignores its flag and creates each part as an ipe81i4 owned by this entity.
 */
using System;
using nsoftware.core.j2cs;
namespace nsoftware.core
{
    internal class ipe81b6 : ipe81fi
    {
        public ipe81b6(Object owner) : base(null, owner)
        {
        }
        protected internal override ipe81c0 ak(bool flag)
        {
            return new ipe81i4(false, this);
        }
    }
}
