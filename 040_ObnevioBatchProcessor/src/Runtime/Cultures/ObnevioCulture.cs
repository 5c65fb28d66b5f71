using System.Globalization;
using System;

namespace Obnevio.BatchProcessor.Runtime.Cultures
{
	/// <summary>
	/// Culture info for Represents culture info for English using GregorianCalendar.
	/// </summary>
	class ObnevioCulture : CultureInfo
	{
		/// <summary>
		/// Created on first read of Default and shared afterwards.
		/// </summary>
		private static ObnevioCulture instance;

		/// <summary>
		/// Singleton instance of the culture info.
		/// </summary>
		public static ObnevioCulture Default
		{
			get
			{
				if (instance == null)
					instance = new ObnevioCulture();
				return instance;
			}
		}
			
		/// <summary>
		/// Gets the GregorianCalendar which represents usEnglish.
		/// </summary>
		public override Calendar Calendar
		{
			get
			{
				return GregorianCalendar;
			}
		}
		/// <summary>
		/// USEnglish selects the US English localized form of the Gregorian calendar.
		/// </summary>
		private static readonly Calendar GregorianCalendar = new GregorianCalendar(GregorianCalendarTypes.USEnglish);

		/// <summary>
		/// Starts from en-US with user overrides on. It then copies the short date pattern, time
		/// separator and AM/PM designators from the culture current at first construction. The
		/// singleton keeps these values even if the current culture changes later.
		/// </summary>
		private ObnevioCulture()
			: base("en-US", true)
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
				// assignments stay in effect.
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
