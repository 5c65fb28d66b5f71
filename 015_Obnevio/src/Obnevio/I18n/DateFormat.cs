using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.I18n
{
	public partial class DateFormat : ICloneable, IDisposable
	{
		/// <summary>
		/// The pointer holds the native formatter that this wrapper owns from its constructor
		/// onward.
		/// </summary>
		protected unsafe icu_62.DateFormat* m_pDF; // Don't rename!

		/// <summary>
		/// Creates a date-time formatter with the default style for the default locale.
		/// </summary>
		/// <returns>A date/time format instance.</returns>
		/// <exception cref="InsufficientMemoryException">Not enough memory to create a formatter.</exception>
		public static unsafe DateFormat CreateInstance()
		{
			// Unlike the other factories, this one tries the load again once before it gives up.
			if (!Locale.IsDataLoaded())
			{
				Locale.LoadIcuData();
				if (!Locale.IsDataLoaded())
					throw new InternationalizationException("ICU data failed to load.");
			}

			// Uses ICU's default style and locale.
			icu_62.DateFormat* p = icu_62.DateFormat.createInstance();
			if (p != null)
				return new DateFormat(p);
			else
				throw new InsufficientMemoryException();
		}

		/// <summary>
		/// Gets the time formatter with the given formatting Style for the given locale.
		/// </summary>
		/// <remarks>
		/// Example result: "3:30:32 PM".
		/// </remarks>
		/// <param name="style">
		/// The given formatting style. For example, <see cref="DateFormatStyle.Short"/> for "h:mm a" in the US locale.
		/// </param>
		/// <param name="locale">The given locale.</param>
		/// <returns></returns>
		public static unsafe DateFormat CreateTimeInstance(DateFormatStyle style, Locale locale)
		{
			if (locale == null)
				throw new ArgumentNullException("locale");

			// The style enum is cast straight to ICU's EStyle, so DateFormatStyle must match its
			// values.
			icu_62.DateFormat* p = icu_62.DateFormat.createTimeInstance((icu_62.DateFormat.EStyle) style, locale.Ref());
			if (p != null)
				return new DateFormat(p);
			else
				throw new InsufficientMemoryException();
		}

		/// <summary>
		/// Gets the date formatter with the given formatting Style for the given locale.
		/// </summary>
		/// <remarks>
		/// For example, for the US locale.
		/// <table>
		///   <tr>Date Formatting Style</tr><tr>Resultant Formatter</tr>
		///   <tr><see cref="DateFormatStyle.None"/></tr><tr>""</tr>
		///   <tr><see cref="DateFormatStyle.Short"/></tr><tr>"M/d/yy"</tr>
		///   <tr><see cref="DateFormatStyle.Medium"/></tr><tr>"MMM d, yyyy"</tr>
		///   <tr><see cref="DateFormatStyle.Long"/></tr><tr>"MMMM d, yyyy"</tr>
		///   <tr><see cref="DateFormatStyle.Full"/></tr><tr>"EEEE, MMMM d, yyyy"</tr>
		/// </table>
		/// </remarks>
		/// <param name="style">The given formatting style.</param>
		/// <param name="locale">The given locale.</param>
		/// <returns>The date formatter.</returns>
		public static unsafe DateFormat CreateDateInstance(DateFormatStyle style, Locale locale)
		{
			if (locale == null)
				throw new ArgumentNullException("locale");

			// The same cast as above applies; None maps to ICU's no-format style.
			icu_62.DateFormat* p = icu_62.DateFormat.createDateInstance((icu_62.DateFormat.EStyle) style, locale.Ref());
			if (p != null)
				return new DateFormat(p);
			else
				throw new InsufficientMemoryException();
		}

		/// <summary>
		/// Gets the date/time formatter with the given date and time formatting styles for the given locale.
		/// </summary>
		/// <param name="dateStyle">The given date formatting style. For example, <see cref="DateFormatStyle.Short"/> for "M/d/yy" in the US locale.</param>
		/// <param name="timeStyle">The given time formatting style. For example, <see cref="DateFormatStyle.Full"/> for "h:mm:ss a zzzz" in the US locale.</param>
		/// <param name="locale">The given locale.</param>
		/// <returns></returns>
		public static unsafe DateFormat CreateDateTimeInstance(DateFormatStyle dateStyle, DateFormatStyle timeStyle, Locale locale)
		{
			if (locale == null)
				throw new ArgumentNullException("locale");

			// Each style is cast on its own, so either may be None to format only the date or only
			// the time.
			icu_62.DateFormat* p = icu_62.DateFormat.createDateTimeInstance((icu_62.DateFormat.EStyle) dateStyle, (icu_62.DateFormat.EStyle) timeStyle, locale.Ref());
			if (p != null)
				return new DateFormat(p);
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
		/// <returns>A hash code for the current <see cref="DateFormat"/>.</returns>
		public override int GetHashCode()
		{
			// A constant hash makes all formatters collide in hashed collections.
			return 0;
		}

		#endregion

		/// <summary>
		/// Reserved.
		/// </summary>
		protected unsafe DateFormat(icu_62.DateFormat* pDF)
		{
			// The wrapper takes ownership of pDF.
			m_pDF = pDF;
		}

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing"></param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches release the native formatter.
			if (disposing)
				ReleaseNative();
			else
			{
				ReleaseNative();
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
