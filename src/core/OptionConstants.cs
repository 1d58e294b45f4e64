using nsoftware.SynoVel;

namespace nsoftware.core
{
    internal class OptionConstants : ipe81y
    {
        /// <summary>
        /// Assigns the inherited values 0, 1 and 2 once, when the type is first used.
        /// </summary>
        static OptionConstants()
        {
            a = 0;
            b = 1;
            c = 2;
        }
    }
}
