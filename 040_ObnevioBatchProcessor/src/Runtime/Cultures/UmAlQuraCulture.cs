using System.Globalization;
using System;

namespace Obnevio.BatchProcessor.Runtime.Cultures
{
	/// <summary>
	/// Culture info for Represents culture info for Saudi Arabia using Umm Al-Qura.
	/// </summary>
	class UmAlQuraCulture : CultureInfo
	{
		/// <summary>
		/// Created on first read of Default and shared afterwards.
		/// </summary>
		private static UmAlQuraCulture instance;

		/// <summary>
		/// Singleton instance of the culture info.
		/// </summary>
		public static UmAlQuraCulture Default
		{
			get
			{
				if (instance == null)
					instance = new UmAlQuraCulture();
				return instance;
			}
		}
			
		/// <summary>
		/// Gets the Umm Al-Qura which represents Saudi Arabia culture.
		/// </summary>
		public override Calendar Calendar
		{
			get
			{
				return UmAlQuraCalendar;
			}
		}
		/// <summary>
		/// Initialized before any static member is first used, so the calendar is ready before the
		/// constructor runs.
		/// </summary>
		private static readonly Calendar UmAlQuraCalendar = new UmAlQuraCalendar();

		/// <summary>
		/// Starts from ar-SA with user overrides on. It takes the short date pattern, time
		/// separator and AM/PM designators from the culture current when Default is first read.
		/// Later changes are not applied to the shared instance.
		/// </summary>
		private UmAlQuraCulture()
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
				// The same mutable format object comes back on each read, so the constructor's
				// assignments persist.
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
