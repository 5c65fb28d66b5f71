using System;
using System.Resources;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.I18n
{
	/// <summary>
	/// Calendars
	/// </summary>
	public unsafe partial class Calendar : ICloneable, IDisposable
	{
		/// <summary>
		/// Creates an instance of this class for the specified time zone and locale.
		/// </summary>
		/// <param name="zone">The time zone to use.</param>
		/// <param name="locale">The locale to use.</param>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="locale"/> is <c>null</c>.</exception>
		/// <exception cref="InsufficientMemoryException">Not enough memory to complete the operation.</exception>
		public static Calendar CreateInstance(TimeZone zone, Locale locale)
		{
			// Null is checked here because the locale is dereferenced below to read its calendar
			// keyword before the native calendar is built.
			if (locale == null)
				throw new ArgumentNullException("locale");

			// The "calendar" keyword of the locale picks the calendar kind, so a locale such as
			// one with a calendar keyword set yields that calendar rather than the locale's
			// default.
			return Calendar.CreateInstance(locale.GetKeywordValue("calendar"), zone, locale);
		}

		/// <summary>
		/// Creates an instance of this class for the specified locale and the default time zone.
		/// </summary>
		/// <param name="locale">The locale to use.</param>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="locale"/> is <c>null</c>.</exception>
		/// <exception cref="InsufficientMemoryException">Not enough memory to complete the operation.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public static Calendar CreateInstance(Locale locale)
		{
			// A fresh default time zone is created on every call; the new calendar receives it,
			// and this method keeps no reference to it.
			return Calendar.CreateInstance(TimeZone.CreateDefault(), locale);
		}

		/// <summary>
		/// Creates an instance of this class for the specified time zone and the current locale.
		/// </summary>
		/// <param name="zone">The time zone to use.</param>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="zone"/> is <c>null</c>.</exception>
		/// <exception cref="InsufficientMemoryException">Not enough memory to complete the operation.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public static Calendar CreateInstance(TimeZone zone)
		{
			// A new Locale with no arguments stands for the current locale.
			return Calendar.CreateInstance(zone, new Locale());
		}

		/// <summary>
		/// Creates an instance of this class for the current locale and the default time zone.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="InsufficientMemoryException">Not enough memory to complete the operation.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public static Calendar CreateInstance()
		{
			// Both the default time zone and the current locale are built fresh for each calendar.
			return Calendar.CreateInstance(TimeZone.CreateDefault(), new Locale());
		}

		/// <summary>
		/// Called from Dispose(true) so that disposal always goes through ReleaseNative.
		/// </summary>
		private void OnDispose()
		{
			this.ReleaseNative();
		}

		/// <summary>
		/// Determines whether the specified date field has been set.
		/// </summary>
		/// <param name="field">One of the <see cref="CalendarDateField"/> constants.</param>
		/// <returns><c>true</c> if the specified date field has been set; otherwise, <c>false</c>.</returns>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsFieldSet(CalendarDateField field)
		{
			// ICU returns a nonzero byte for true, so the result is compared with zero rather than
			// cast.
			bool ret = this.m_pCal->isSet((UCalendarDateFields) field) != 0;
			// Keeps this wrapper reachable until the native call returns; without it the finalizer
			// could free m_pCal while the call is still running.
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>
		/// Sets the value for a given time field.
		/// </summary>
		/// <param name="field">The date field to set.</param>
		/// <param name="value">The value to set.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
		/// <exception cref="FormattingParseException"></exception>
		/// <exception cref="InternationalizationException"></exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public void SetField(CalendarDateField field, int value)
		{
			// The field enum is cast straight to the ICU enum, so the managed CalendarDateField
			// values must match the ICU field numbers one for one.
			this.m_pCal->set((UCalendarDateFields) field, value);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sets the time of the calendar, each of the fields to the specified values, and computes the time.
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month"></param>
		/// <param name="date"></param>
		/// <param name="hour"></param>
		/// <param name="minute"></param>
		/// <param name="second"></param>
		/// <exception cref="InternationalizationException"></exception>
		/// <exception cref="ArgumentOutOfRangeException"></exception>
		/// <exception cref="FormattingParseException"></exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public void Set(int year, int month, int date, int hour, int minute, int second)
		{
			// Month follows the ICU numbering, which starts at zero for the first month.
			this.m_pCal->set(year, month, date, hour, minute, second);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sets the time of the calendar, each of the fields to the specified values, and computes the time.
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month"></param>
		/// <param name="date"></param>
		/// <param name="hour"></param>
		/// <param name="minute"></param>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="ArgumentOutOfRangeException"></exception>
		/// <exception cref="FormattingParseException"></exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public void Set(int year, int month, int date, int hour, int minute)
		{
			this.m_pCal->set(year, month, date, hour, minute);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sets the time of the calendar, each of the time fields to the specified values, and computes the time.
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month"></param>
		/// <param name="date"></param>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="ArgumentOutOfRangeException"></exception>
		/// <exception cref="FormattingParseException"></exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public void Set(int year, int month, int date)
		{
			// Only year, month and date are passed; the time fields are left as they were.
			this.m_pCal->set(year, month, date);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Clears all of the time fields of the calendar.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public void Clear()
		{
			this.m_pCal->clear();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Clears the time fields of the calendar.
		/// </summary>
		/// <param name="field">The time field to clear</param>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public void ClearField(CalendarDateField field)
		{
           // Clears only the given field and leaves the others set.
           this.m_pCal->clear((UCalendarDateFields) field);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// A constant hash keeps GetHashCode consistent with any Equals, but every calendar lands
		/// in the same hash bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}

		/// <summary>
		/// Sets the time zone with the given time zone value.
		/// </summary>
		/// <param name="zone">The given time zone.</param>
		/// <exception cref="ArgumentNullException"><paramref name="zone"/> is <c>null</c>.</exception>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public TimeZone TimeZone
		{
			set
			{
				// The parameter name "zone" is kept for the exception to match the documented
				// name, though the setter's value is called value.
				if (value == null)
					throw new ArgumentNullException("zone");

				// The native zone is passed by pointer; the managed TimeZone still owns its own
				// object.
				m_pCal->setTimeZone(value.Ptr());

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// A Boolean value which determines whether recomputation of the time fields is
		/// lenient or non-lenient. When set to <c>true</c>, the fields may have values that are
		/// outside the normal ranges. For example, in the <c>GregorianCalendar</c>, lenient
		/// recomputation of the time fields will transform February 30, 1996 to March 11,
		/// 1996. A <c>false</c> value causes recomputation of the fields to throw an exception
		/// when they are outside the normal ranges.
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public bool IsLenient
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool ret = m_pCal->isLenient() != 0;
				GC.KeepAlive(this);
				return ret;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// ICU takes its boolean as a signed byte, so true and false are mapped to 1 and 0.
				m_pCal->setLenient(value ? (sbyte)1 : (sbyte)0);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Sets what the first day of the week is
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public CalendarDayOfWeek FirstDayOfWeek
		{
			set
			{
				// The day enum is cast straight to the ICU enum, so CalendarDayOfWeek must match
				// the ICU day numbers.
				m_pCal->setFirstDayOfWeek((UCalendarDaysOfWeek) value);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Gets or sets the minimal days required in the first week
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not between 1 and 7 inclusive.</exception>
		public int MinimalDaysInFirstWeek
		{
			get
			{
				// ICU keeps this value as a byte; it widens to int without loss.
				byte ret = m_pCal->getMinimalDaysInFirstWeek();
				GC.KeepAlive(this);
				return ret;
			}
			set
			{
				// Only 1 to 7 is accepted, so the cast to byte below can never wrap; 0 or 8 throws
				// instead of reaching ICU.
				if (value >= 1 && value <= 7)
				{
					m_pCal->setMinimalDaysInFirstWeek((byte) value);
					GC.KeepAlive(this);
				}
				else
					throw new ArgumentOutOfRangeException("value");
			}
		}
	
		/// <summary>
		/// Sets the era.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
		/// <exception cref="FormattingParseException"></exception>
		/// <exception cref="InternationalizationException"></exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public int Era
		{
			set
			{
				m_pCal->set(UCalendarDateFields.UCAL_ERA, value);
                GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Sets the year
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
		public int Year
		{
			set
			{
				m_pCal->set(UCalendarDateFields.UCAL_YEAR, value);
                GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Sets the month
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
		public CalendarMonth Month
		{
			set
			{
				// The month enum is passed as its int value, so CalendarMonth must use the ICU
				// numbering that starts at zero.
				m_pCal->set(UCalendarDateFields.UCAL_MONTH, (int) value);
                GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Sets the day
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
		public int Date
		{
			set
			{
				m_pCal->set(UCalendarDateFields.UCAL_DATE, value);
                GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Sets the hour
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
		public int HourOfDay
		{
			set
			{
				m_pCal->set(UCalendarDateFields.UCAL_HOUR_OF_DAY, value);
                GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Sets the minute
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
		public int Minute
		{
			set
			{
				m_pCal->set(UCalendarDateFields.UCAL_MINUTE, value);
                GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Sets the second
		/// </summary>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
		public int Second
		{
			set
			{
				m_pCal->set(UCalendarDateFields.UCAL_SECOND, value);
                GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Returns the pointer to the ICU calendar.
		/// Use in P/Invokes.
		/// </summary>
		/// <returns>The ICU Calendar*.</returns>
		internal unsafe icu_62.Calendar* Ptr()
		{
			// The wrapper keeps ownership; callers must not free this pointer and must keep the
			// wrapper alive while they use it.
			return m_pCal;
		}

		/// <summary>
		/// Returns the pointer to the ICU calendar.
		/// Use in P/Invokes.
		/// </summary>
		/// <returns>The ICU Calendar* that is not <c>const</c>.</returns>
		internal unsafe icu_62.Calendar* Ref()
		{
			// Returns the same pointer as Ptr; the two differ only in the const intent they
			// document.
			return m_pCal;
		}

		/// <summary>
		/// Creates a calendar by taking ownership of a given ICU Calendar instance.
		/// </summary>
		/// <param name="pCal">The calendar to wrap.</param>
		protected unsafe Calendar(icu_62.Calendar* pCal)
		{
			// The wrapper takes ownership of pCal and releases it when disposed.
			m_pCal = pCal;
		}

		/// <summary>
		/// The ICU Calendar instance.
		/// </summary>
		// Don't change the name or type.
		protected unsafe icu_62.Calendar* m_pCal;

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing"></param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches release the native calendar, so the finalizer path frees it too.
			if (disposing)
				this.ReleaseNative();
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
			// After Dispose(true) the finalizer is suppressed so the native object is not released
			// a second time.
			this.Dispose(true);
			GC.SuppressFinalize( this );
		}

		#endregion
	}
}
