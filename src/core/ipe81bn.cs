using System.Windows.Forms;






namespace nsoftware.core {
    internal class ipe81bn : ipe81y {
        /// <summary>
        /// Static constructor runs once, before first use of ipe81bn.
        /// </summary>
        static ipe81bn() {
            a = 0;
            b = 1;
            c = 2;
        }
    }
}
