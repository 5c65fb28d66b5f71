using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.I18n
{
	public sealed partial class ParsePosition : IDisposable
	{
		private void OnDispose()
		{
			this.ReleaseNative();
		}

		#region Comparison
		[return: MarshalAs(UnmanagedType.U1)]
		public sealed override unsafe bool Equals(object obj)
		{
			ParsePosition that = obj as ParsePosition;

			if (that == null)
				return false;

			// Compares the index and error index through ICU's equality operator.
			bool ret = *m_pp == *that.m_pp;
			GC.KeepAlive(this);
			return ret;
		}

		public sealed override unsafe int GetHashCode()
		{
			// The index moves into the high 16 bits and the error index is XORed into the low
			// bits. Index 4 with error index -1 gives 262144 XOR -1, which is -262145.
			int index = m_pp->getIndex() << 16;
			int hash = m_pp->getErrorIndex() ^ index;
			GC.KeepAlive(this);
			return hash;
		}
		#endregion // Comparison

		#region Attributes
		public unsafe int Index
		{
			get 
			{
				int ret = m_pp->getIndex();
				GC.KeepAlive(this);
				return ret;
			}
			set
			{
                // No range check; ICU takes the value as given.
                m_pp->setIndex(value);
                GC.KeepAlive(this);
			}
		}

		public unsafe int ErrorIndex
		{
			get
			{
				int ret = m_pp->getErrorIndex();
				GC.KeepAlive(this);
				return ret;
			}
			set
			{
                // By ICU's convention, -1 means no error.
                m_pp->setErrorIndex(value);
                GC.KeepAlive(this);
			}
		}
		#endregion // Attributes
		
		/// <summary>
		/// Gets the pointer to the ICU ParsePosition that this ParsePosition relies on.
		/// This method returns a const pointer that can be passed to any location.
		/// </summary>
		/// <returns></returns>
		internal unsafe icu_62.ParsePosition* Ptr()
		{
			return m_pp;
		}

		/// <summary>
		/// Gets the pointer to the ICU ParsePosition that this ParsePosition relies on.
		/// This method returns a pointer that is not const.
		/// </summary>
		/// <returns></returns>
		internal unsafe icu_62.ParsePosition* Ref()
		{
			return m_pp;
		}

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing"></param>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches release the native object.
			if (disposing)
			{
				this.ReleaseNative();
			}
			else
			{
				this.ReleaseNative();
			} // end else
		}

		/// <summary>
		/// Releases all resources used by the I18n object.
		/// </summary>
		public void Dispose() 
		{
			this.Dispose(true);
			GC.SuppressFinalize( this );
		}

		#endregion

		/// <summary>
		/// The ICU ParsePosition instance.
		/// </summary>
		private unsafe icu_62.ParsePosition* m_pp;
	}
}
