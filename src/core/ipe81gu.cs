using System;
using nsoftware.core.j2cs;

namespace nsoftware.core {
	///<summary>
	///This internal class is used internally by other EDI classes.
	///</summary>
	internal class ipe81gu {

	static protected internal System.Security.Cryptography.RandomNumberGenerator axz = null;
	static ipe81gu() {
		axz = null;
		try{
			// If no random generator can be created, axz stays null instead of the static
			// initializer failing.
			axz = System.Security.Cryptography.RandomNumberGenerator.Create();
		} catch(System.Exception) {
		}
	}

		///<summary>
		///The buffer that holds the data.
		///</summary>
		protected internal byte[] c = ipe81cg.la;

		///<summary>
		///Number of bytes held in the buffer.
		///</summary>
        internal protected int d = 0;

		///<summary>
		///Specifies current position in the buffer, that is, where
		///the next write will occur.
		///</summary>
        internal protected int e = 0;

		///<summary>
		///This boolean variable is for indicating whether or not the buffer
		///is resized to accommodate new data.
		///</summary>
		private bool resizable = true;

		///<summary>
		///If reserveSize is true, four bytes are reserved at the start of the buffer for its size.
		///</summary>
		internal ipe81gu(bool reserveSize) {
			// Reserving four zero bytes moves both d and e to 4, so the size-header methods a()
			// and b() assume this constructor form.
			if(reserveSize)
				a(new byte[4]);
			else
				c=ipe81cg.la;
		}

		///<summary>
		///Returns the size of the message, not including the 4 bytes to encode its size.
		///</summary>
		public int a() {
			// Only meaningful when four bytes were reserved; an unreserved buffer would give a
			// count of -4 bytes too few.
			return d - 4;
		}

		///<summary>
		///This method writes a marker byte and the buffer length into the first four bytes.
		///</summary>
		public void b() {
			byte[] tempsize,dummy;

			tempsize = new byte[4];
			// The first byte is fixed at 16, followed by a 24-bit big-endian length. For example,
			// a capacity of 300 is written as 16, 0, 1, 44.
			tempsize[0] = 16;
			// Writes the array capacity (c.Length), not the count d, so the two agree only when
			// growth was exact. Lengths of 2^24 bytes or more are truncated.
			tempsize[1] = (byte) ((c.Length & 0xFF0000) >> (16));
			tempsize[2] = (byte) ((c.Length & 0xFF00) >> (8));
			tempsize[3] = (byte) (c.Length & 0xFF);

			dummy = tempsize;
			for(int x=0;x<dummy.Length;x++)
				c[x] = dummy[x];
		}

		///<summary>
		///This method determines if there is enough space, and if not, adds to the array,
		///the amount of space it needs.
		///</summary>
		protected internal void b(int space) {
			bool grow;
			bool goAhead;
			int length;
			byte[] temp;

			goAhead = resizable;
			grow = goAhead;
			if(!grow)
				return;

			//Increments the size by a specific amount to acommodate future entity values.
			length = d + space - c.Length;
			grow = (length > 0);
			if (grow) {
				temp = new byte[d + length];
				j2cs.ipe81o.a(c,0,temp,0,d);
				c = temp;
			}
		}
		///<summary>
		///This method is for putting bytes in the appropriate array.
		///</summary>

		public void a(byte[] data) {
			a(data,0,data.Length);
		}

		public void a(byte[] data, int start, int length) {
			b(length);
			j2cs.ipe81o.a(data, start, c, e, length);
			e+=length;
			d+=length;
		}

		public void a(string data) {
			byte[] b1 = ipe81bl.e(data);
			// Reserving here is redundant, since a(byte[]) reserves space again, but it has no
			// effect on the result.
			b(b1.Length);
			a(b1);
		}

		public void a(int intData) {
			// Only the low 8 bits are kept, so 300 is stored as 44.
			a((byte)intData);
		}

		public void a(byte byteData) {
			b(1);
			c[e++] = byteData;
			d++;
		}
    }
}
