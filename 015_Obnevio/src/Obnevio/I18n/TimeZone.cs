using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.I18n
{
	/// <summary>
	/// Time zones.
	/// </summary>
	public partial class TimeZone : ICloneable, IDisposable
	{
		/// <summary>
		/// Formats for time zone display names.
		/// </summary>
		public enum DisplayType : int
		{
			/// <summary>
			/// The short format.
			/// </summary>
			Short = 1,
			/// <summary>
			/// The long format.
			/// </summary>
			Long = 2
		}

		// The epoch.
		internal static DateTime epoch;

		/// <summary>
		/// Static constructor for TimeZone.
		/// Loads ICU data.
		/// </summary>
		static TimeZone()
		{
			// The epoch is set before the data load because the date conversions below count from
			// it in UTC.
			epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// Loading here too lets TimeZone work when it is used before any Locale.
			Locale.LoadIcuData();
		}

		/// <summary>
		/// Creates the time zone object for this machine.
		/// </summary>
		/// <returns>The default time zone.</returns>
		/// <exception cref="InsufficientMemoryException">Not enough memory to create the default TimeZone.</exception>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public static unsafe TimeZone CreateDefault()      
		{
			// Checks the data before calling ICU so a failed load shows up as an exception instead
			// of a native fault.
			if (!Locale.IsDataLoaded())
				throw new InternationalizationException("ICU data failed to load.");

			// A null result is taken to mean allocation failed.
			icu_62.TimeZone* p = icu_62.TimeZone.createDefault();
			if (p != null)
				return new TimeZone(p);
			else
				throw new InsufficientMemoryException();
		}

		/// <summary>
		/// Static method that retrieves all Time Zone IDs matching given raw offset.
		/// </summary>
		/// <param name="rawOffset">Offset from GMT specified in milliseconds.</param>
		/// <exception cref="InsufficientMemoryException">Not enough memory to instantiate enumerator.</exception>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public static unsafe IEnumerator<string> GetTimeZoneIds(int rawOffset)
		{
			if (!Locale.IsDataLoaded())
				throw new InternationalizationException("ICU data failed to load.");

			// The enumerator takes ownership of the native StringEnumeration.
			icu_62.StringEnumeration* p = icu_62.TimeZone.createEnumeration(rawOffset);
			if (p != null)
				return new StringEnumerator(p);
			else
				throw new InsufficientMemoryException();
		}

		/// <summary>
		/// Static method that retrieves all Time Zone IDs in this object.
		/// </summary>
		/// <exception cref="InsufficientMemoryException">Not enough memory to create the enumeration.</exception>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public static unsafe IEnumerator<string> GetTimeZoneIds()
		{
			if (!Locale.IsDataLoaded())
				throw new InternationalizationException("ICU data failed to load.");

			icu_62.StringEnumeration* p = icu_62.TimeZone.createEnumeration();
			if (p != null)
				return new StringEnumerator(p);
			else
				throw new InsufficientMemoryException();
		}

		private void OnDispose()
		{
			this.ReleaseNative();
		}

		#region Object members

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current <see cref="TimeZone"/>.</returns>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		public override int GetHashCode()
		{
			// Every time zone hashes the same, which stays consistent with any Equals at the cost
			// of hash performance.
			return 0;
		}

		#endregion

		/// <summary>
		/// Converts a <see cref="DateTime"/> to ICU date format.
		/// </summary>
		/// <param name="dt">The date to convert.</param>
		/// <returns></returns>
		internal static double DateTimeToUDate(DateTime dt) 
		{
			// A local DateTime is converted to UTC first; other kinds are treated as UTC. For example,
			// 1970-01-02 00:00 gives 86,400,000.
			if (dt.Kind == DateTimeKind.Local)
				dt = dt.ToUniversalTime();
			TimeSpan span = dt - epoch;
			return span.TotalMilliseconds;
		}

		/// <summary>
		/// Converts an ICU date to a <see cref="DateTime"/>.
		/// </summary>
		/// <param name="date">The date.</param>
		/// <returns>The <see cref="DateTime"/>.</returns>
		internal static DateTime UDateToDateTime(double date) 
		{
			// The cast to long drops the fraction of a millisecond before scaling to ticks at
			// 10,000 per millisecond; 1.9 ms becomes 10,000 ticks.
			TimeSpan span = new TimeSpan((long) date * 10000);
			return epoch + span;
		}

		#region Internal constructors

		// Wraps a pointer that this object must not modify.
		internal unsafe TimeZone(icu_62.TimeZone* pTZ, bool isConst)
		{
			this.m_pTZ = pTZ;
			// Read-only wrappers must not change the native zone.
			this.m_readonly = true;
		}

		// Private constructor for pointers already instantiated.
		internal unsafe TimeZone(icu_62.TimeZone* pTZ)
		{
			this.m_pTZ = pTZ;
			// Read-only is false, so this wrapper may change its native zone.
			this.m_readonly = false;
		}

		#endregion

		/// <summary>
		/// Returns the pointer to the ICU TimeZone object.
		/// </summary>
		/// <returns>The TimeZone*.</returns>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		internal unsafe icu_62.TimeZone* Ptr()
		{
			return this.m_pTZ;
		}

		/// <summary>
		/// Returns the pointer to the ICU TimeZone object.
		/// </summary>
		/// <returns>The TimeZone* that is not <c>const</c>.</returns>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		internal unsafe icu_62.TimeZone* Ref()
		{
			return this.m_pTZ;
		}

		/// <summary>
		/// Pointer to the ICU TimeZone.
		/// </summary>
		// Don't change the name or type.
		private unsafe icu_62.TimeZone* m_pTZ;

		/// <summary>
		/// True if this object is read-only.
		/// </summary>
		private bool m_readonly;

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing"></param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// Both branches end in ReleaseNative, so the finalizer frees the native zone as
				// well.
				this.OnDispose();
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
	}
}
