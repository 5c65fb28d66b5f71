using System.Globalization;
using System;

namespace Obnevio.BatchProcessor.Runtime.Cultures
{
	/// <summary>
	/// Culture info for Middle East Saudi Arabia using Hijri calendar.
	/// </summary>
	class HijriCulture : CultureInfo
	{
		/// <summary>
		/// Created on first read of Default and shared afterwards.
		/// </summary>
		private static HijriCulture instance;

		/// <summary>
		/// Singleton instance of the culture info.
		/// </summary>
		public static HijriCulture Default
		{
			get
			{
				// The check and the assignment are not atomic.
				if (instance == null)
					instance = new HijriCulture();
				return instance;
			}
		}

		/// <summary>
		/// Gets the Hijri calendar.
		/// </summary>
		public override Calendar Calendar
		{
			get
			{
				return HijriCalendar;
			}
		}
		/// <summary>
		/// Static field initializers run before any static member is reached, so the calendar
		/// exists before the constructor runs.
		/// </summary>
		private static readonly Calendar HijriCalendar = new HijriCalendar();


		/// <summary>
		/// Starts from ar-SA with user overrides on. It then copies the short date pattern, time
		/// separator and AM/PM designators from the culture current at construction. Because the
		/// instance is shared, later changes to the current culture are not reflected.
		/// </summary>
		private HijriCulture()
			: base("ar-SA", true)
        {
			this.DateTimeFormat.ShortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
			this.DateTimeFormat.TimeSeparator = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
			this.DateTimeFormat.PMDesignator = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
			this.DateTimeFormat.AMDesignator = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
		}

		/// <summary>
		/// Gets or sets the object that defines culturally appropriate
		/// formatting of dates for the current culture.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// The property is set to a null reference.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// CultureInfo object is read-only.
		/// </exception>
		public override DateTimeFormatInfo DateTimeFormat 
		{
			get
			{
				// A culture that is not read-only hands back the same mutable format object on
				// each read. The constructor's assignments therefore persist.
				DateTimeFormatInfo info = base.DateTimeFormat;
				
				// The match is case-sensitive.
				if (info.ShortDatePattern.Contains("YY") && !info.ShortDatePattern.Contains("YYYY"))
				{
					info.ShortDatePattern.Replace("YY", "YYYY");
				}

				return info;
			}
			set
			{
				base.DateTimeFormat = value;
			}
		}
	}
}
