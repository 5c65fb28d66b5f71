using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.I18n
{
	public partial class DecimalFormat : NumberFormat
	{
		#region Attributes

		/// <summary>
		/// Gets the multiplier.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public unsafe int Multiplier
		{
			get
			{
				// m_pDF is dereferenced with no null check; after disposal it is null.
				int ret = m_pDF->getMultiplier();
				GC.KeepAlive(this);
				return ret; 
			}
		}

		/// <summary>
		/// Gets the grouping size.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public unsafe int GroupingSize
		{
			get
			{
				int ret = m_pDF->getGroupingSize();
				GC.KeepAlive(this);
				return ret; 
			}
		}

		/// <summary>
		/// Gets the secondary grouping size.  In some locales one grouping interval is used for
		/// the least significant integer digits (the primary grouping size), and another is used
		/// for all others (the secondary grouping size).  A formatter supporting a secondary grouping
		/// size will return a positive integer from this function.  A formatter that only
		/// supports a single grouping size will return -1 from this function.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public unsafe int SecondaryGroupingSize
		{
			get
			{
				// Returns -1 when the formatter has a single grouping size.
				int ret = m_pDF->getSecondaryGroupingSize();
				GC.KeepAlive(this);
				return ret; 
			}
		}

		/// <summary>
		/// Gets a value indicating whether the decimal separator is always shown in <c>DecimalFormat.</c>.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public unsafe bool IsDecimalSeparatorAlwaysShown
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool ret = m_pDF->isDecimalSeparatorAlwaysShown() != 0;
				GC.KeepAlive(this);
				return ret; 
			}
		}

		/// <summary>
		/// Get the max number of significant digits.  The default
		/// value is six.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public unsafe int MaximumSignificantDigits
		{
			get 
			{
				int ret = m_pDF->getMaximumSignificantDigits();
				GC.KeepAlive(this); 
				return ret;
			}
			set 
			{
                // No range check here; ICU adjusts the minimum to keep minimum at or below
                // maximum.
                m_pDF->setMaximumSignificantDigits(value);
                GC.KeepAlive(this);
			}
		}
		/// <summary>
		/// Get the minimum number of significant digits.  The default 
		/// value is one.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public unsafe int MinimumSignificantDigits
		{
			get 
			{
				int ret = m_pDF->getMinimumSignificantDigits();
				GC.KeepAlive(this);
				return ret;
			}
			set 
			{
                // ICU may raise the maximum to keep it at or above this value.
                m_pDF->setMinimumSignificantDigits(value);
                GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the minimum and maximum significant digits are used.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public unsafe bool AreSignificantDigitsUsed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				bool ret = m_pDF->areSignificantDigitsUsed() != 0;
				GC.KeepAlive(this);
				return ret;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
                // ICU booleans are signed bytes, so true and false are passed as 1 and 0.
                m_pDF->setSignificantDigitsUsed(value ? (sbyte)1 : (sbyte)0);
                GC.KeepAlive(this);
			}
		}
		#endregion // Attributes

		/// <summary>
		/// The ICU DecimalFormat instance.
		/// </summary>
		private unsafe icu_62.DecimalFormat* m_pDF;

		/// <summary>
		/// Clears the derived pointer only; the formatter itself is released by the base class.
		/// </summary>
		private unsafe void InitDecimalFormat()
		{
			this.m_pDF = null;
		}

		private unsafe void ReleaseDecimalFormat()
		{
			this.m_pDF = null;
		}

		#region IDisposable members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing">True if this is being closed by the user instead of the finalizer.</param>
		[HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try 
				{
					// The derived pointer is cleared before the base releases the object, so it
					// never points at freed memory once Dispose has run.
					this.m_pDF = null;
				}
				finally 
				{
					base.Dispose(true);
				}
			}
			else // finalizer.
			{
				// The finalizer path clears the same pointer and then lets the base release the
				// native formatter.
				try 
				{
					this.m_pDF = null;
				}
				finally 
				{
					base.Dispose(false);
				} // end innermost finally
			}	// end inner [else]
		}
		#endregion IDisposable members
	}
}
