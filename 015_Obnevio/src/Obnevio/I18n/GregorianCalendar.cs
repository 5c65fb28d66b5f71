using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.I18n
{
	/// <summary>
	/// GregorianCalendar is a concrete subclass of Calendar and provides the
	/// standard calendar used by most of the world.
	/// </summary>
	public partial class GregorianCalendar : Calendar
	{
		/// <summary>
		/// Releases the reference to the ICU Gregorian calendar.
		/// </summary>
		private unsafe void InitGregorianCalendar()
		{
			// Only drops the Gregorian pointer; the native object is released through the base
			// calendar's pointer.
			this.m_pGCal = null;
		}

		/// <summary>
		/// Determines if the given year is a leap year. Returns <c>true</c> if
		/// the given year is a leap year.
		/// </summary>
		/// <param name="year">The year to check.</param>
		/// <returns><c>true</c> if <paramref name="year"/> is a leap year; otherwise, <c>false</c>.</returns>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsLeapYear(int year)
		{
			// m_pGCal is dereferenced without a null check, so it must be set before this is
			// called.
			bool ret = m_pGCal->isLeapYear(year) != 0;
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>
		/// Returns the date at which the gregorian calendar
		/// began using Gregorian rules.
		/// </summary>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public unsafe DateTime GregorianChange
		{
			get 
			{
				// ICU returns milliseconds since the epoch, which UDateToDateTime turns into a UTC
				// DateTime.
				DateTime ret = TimeZone.UDateToDateTime(m_pGCal->getGregorianChange());
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing"></param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The Gregorian pointer is cleared first and the base releases the native object in
			// finally, so the base release runs even if clearing throws.
			if (disposing)
			{
				try 
				{
					this.InitGregorianCalendar();
				}
				finally 
				{
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}

		private unsafe icu_62.GregorianCalendar* m_pGCal;
	}
}
