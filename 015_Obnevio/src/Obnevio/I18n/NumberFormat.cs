using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.I18n
{
	public partial class NumberFormat : ICloneable, IDisposable
	{
		/// <summary>
		/// Format instance of Number.
		/// </summary>
		protected unsafe icu_62.NumberFormat* m_pNF; // Don't change the name or type.

		/// <summary>
		/// Called from Dispose(true); both disposal paths end in ReleaseNative.
		/// </summary>
		private void OnDispose()
		{
			this.ReleaseNative();
		}

		#region IDisposable members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing">True if this is being initially Disposed, instead of closed by the finalizer.</param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
				OnDispose();
			else
			{
				ReleaseNative();
			}
		}

		/// <summary>
		/// Releases all resources used by the I18n object.
		/// </summary>
		public void Dispose() 
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion IDisposable members

		/// <summary>
		/// Gets the hash code for this object.
		/// </summary>
		/// <returns>A hash code for the current <c>object</c>.</returns>
		public override int GetHashCode()
		{
			// A constant hash keeps equality rules simple at the cost of hash performance.
			return 0;
		}

		/// <summary>
		/// Gets the parse integer only property.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public unsafe bool ParseIntegerOnly
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool ret = m_pNF->isParseIntegerOnly() != 0;
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Returns the grouping property.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public unsafe bool IsGroupingUsed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				bool ret = m_pNF->isGroupingUsed() != 0;
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Gets the maximum number of digits allowed in the integer portion of a number.
		/// </summary>
		public unsafe int MaximumIntegerDigits
		{
			get
			{
				int ret = m_pNF->getMaximumIntegerDigits();
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Gets the minimum number of digits allowed in the integer portion of a number.
		/// </summary>
		public unsafe int MinimumIntegerDigits
		{
			get
			{
				int ret = m_pNF->getMinimumIntegerDigits();
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Gets the maximum number of digits allowed in the fraction portion of a number.
		/// </summary>
		public unsafe int MaximumFractionDigits
		{
			get
			{
				int ret = m_pNF->getMaximumFractionDigits();
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Gets the minimum number of digits allowed in the fraction portion of a number.
		/// </summary>
		public unsafe int MinimumFractionDigits
		{
			get
			{
				int ret = m_pNF->getMinimumFractionDigits();
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Gets the currency in use.  Only used when formatting currencies.
		/// </summary>
		public unsafe string Currency
		{
			get 
			{
				// The currency is copied into a new managed string, so the result does not depend
				// on the formatter's lifetime.
				string ret = new string(m_pNF->getCurrency());
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Takes ownership of an ICU NumberFormat* and returns a new C# wrapper around it.
		/// </summary>
		/// <param name="pNF"></param>
		protected unsafe NumberFormat(icu_62.NumberFormat* pNF)
		{
			// The wrapper takes ownership of pNF and releases it when disposed.
			m_pNF = pNF;
		}
	}
}
