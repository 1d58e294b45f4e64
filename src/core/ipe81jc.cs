using System.Collections;

namespace nsoftware.core {
	// Enumerates a list of engine records, handing out each one wrapped for the public API.
	internal class ipe81jc : IEnumerator {
		private IEnumerator inner;
		private WrapCallback wrap;

		public ipe81jc(IEnumerator inner, WrapCallback wrap) {
			this.inner = inner;
			this.wrap = wrap;
		}

		public object Current {
			get {
				object item = inner.Current;
				return item == null ? null : wrap(item);
			}
		}

		public bool MoveNext() {
			return inner.MoveNext();
		}

		public void Reset() {
			inner.Reset();
		}
	}
}
