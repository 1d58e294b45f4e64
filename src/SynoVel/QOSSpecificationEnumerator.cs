/*
 * Adapts a non-generic enumerator into a typed sequence of QOSSpecification, passing each element
 * through a wrap callback given at construction. MoveNext and Reset go straight to the inner
 * enumerator, and Current wraps on every read without caching the result.
 */
namespace nsoftware.SynoVel {
  using System;
  using System.Collections.Generic;
  using System.Collections;


	public class QOSSpecificationEnumerator : IEnumerator<QOSSpecification> {
		#region QOSSpecificationEnumerator Default Members
		private nsoftware.core.WrapCallback Wrap;
		private IEnumerator m_Enumerator = null;

    internal QOSSpecificationEnumerator(IEnumerator enumerator, nsoftware.core.WrapCallback wrap) {
			m_Enumerator = enumerator;
			Wrap = wrap;
		}


		protected object WrapHelper(Object o) {
      // Null elements come back as null without invoking the callback.
      return (o == null) ? null : Wrap(o);
		}
		#endregion QOSSpecificationEnumerator Default Members

		#region QOSSpecification Additions

		#region QOSSpecification Properties
		public QOSSpecification Current
		{
			get
			{
				return (QOSSpecification)WrapHelper(m_Enumerator.Current);
			}
		}
		#endregion QOSSpecification Properties

		#endregion QOSSpecification Additions
		#region System.Collections.IEnumerator Members
		object IEnumerator.Current
		{
			get
			{
				return WrapHelper(m_Enumerator.Current);
			}
		}

		public bool MoveNext()
		{
			return m_Enumerator.MoveNext();
		}

		public void Reset()
		{
			m_Enumerator.Reset();
		}

		public void Dispose()
		{
			// Only drops the reference; any later MoveNext, Reset or Current throws
			// NullReferenceException.
			m_Enumerator = null;
		}
		#endregion System.Collections.IEnumerator Members


#pragma warning disable 67

#pragma warning restore 67
	}

}
