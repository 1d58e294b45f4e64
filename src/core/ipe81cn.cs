/*
 * Five static ints: a, b and c are 1, 2 and 3; d and e are 1 and 2.
 */
using System.Net.Sockets;

namespace nsoftware.core
{
    class ipe81cn
    {

		public static int a = 1;

		public static int b = 2;

		public static int c = 3;


		public static int d = 1;

		public static int e = 2;
    }
}
