using System;
using System.Text;
using System.Globalization;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a date format, translated from Windows format strings to Obnevio format strings.
	/// </summary>
	[Serializable]
	class LfDateTimeFormatInfo
	{
		/// <summary>
		/// Gets or sets the short date format in Obnevio format.
		/// </summary>
		public string ShortDatePattern { get; set; } = null;

		/// <summary>
		/// Gets or sets the long date format in Obnevio format.
		/// </summary>
		public string LongDatePattern { get; set; } = null;

		/// <summary>
		/// Gets or sets the short date and time format in Obnevio format.
		/// </summary>
		public string ShortDateTimePattern { get; set; } = null;

		/// <summary>
		/// Gets or sets the long date and time format in Obnevio format.
		/// </summary>
		public string LongDateTimePattern { get; set; } = null;

		/// <summary>
		/// Gets or sets the short time format in Obnevio format.
		/// </summary>
		public string ShortTimePattern { get; set; } = null;

		/// <summary>
		/// Gets or sets the long time format in Obnevio format.
		/// </summary>
		public string LongTimePattern { get; set; } = null;

		/// <summary>
		/// Gets a user's saved Windows date format, translated from Windows format strings to Obnevio format strings.
		/// If any input value is empty or otherwise invalid, the corresponding value returned will be <c>null</c>.
		/// </summary>
		/// <param name="lcid">
		/// The input LCID.
		/// </param>
		/// <returns>
		/// An LF date format.
		/// </returns>
		public static LfDateTimeFormatInfo GetUserOverride(int lcid)
		{
			// new CultureInfo throws for an LCID the system does not know.
			return GetUserOverride(new CultureInfo(lcid));
		}

		/// <summary>
		/// Gets a user's saved Windows date format, translated from Windows format strings to Obnevio format strings.
		/// If any input value is empty or otherwise invalid, the corresponding value returned will be <c>null</c>.
		/// </summary>
		/// <param name="ci">
		/// The input CultureInfo.
		/// </param>
		/// <returns>
		/// An LF date format.
		/// </returns>
		public static LfDateTimeFormatInfo GetUserOverride(CultureInfo ci)
		{
			if (ci == null)
			{
				throw new ArgumentNullException(nameof(ci));
			}

			LfDateTimeFormatInfo dateTime = new LfDateTimeFormatInfo();
			DateTimeFormatInfo windowsDateTy = ci.DateTimeFormat;

			string shortDateStr = FromWinDatePattern(windowsDateTy.ShortDatePattern);
			string longDateStr = FromWinDatePattern(windowsDateTy.LongDatePattern);
			string longTimeStr = FromWinTimePattern(windowsDateTy.LongTimePattern);
			string shortTimeStr = FromWinTimePattern(windowsDateTy.ShortTimePattern);

			if (!string.IsNullOrEmpty(shortDateStr))
			{
				dateTime.ShortDatePattern = shortDateStr;
				// Date and time patterns combine with the long time pattern, even for the short
				// date time pattern; each part alone stays null when it is empty.
				if (!string.IsNullOrEmpty(longTimeStr))
				{
					dateTime.ShortDateTimePattern = shortDateStr + " " + longTimeStr;
				}
			}

			if (!string.IsNullOrEmpty(longDateStr))
			{
				dateTime.LongDatePattern = longDateStr;
				if (!string.IsNullOrEmpty(longTimeStr))
				{
					dateTime.LongDateTimePattern = longDateStr + " " + longTimeStr;
				}
			}

			if (!string.IsNullOrEmpty(longTimeStr))
			{
				dateTime.LongTimePattern = longTimeStr;
			}

			if (!string.IsNullOrEmpty(shortTimeStr))
			{
				dateTime.ShortTimePattern = shortTimeStr;
			}

			return dateTime;
		}

		/// <summary>
		/// Gets the equivalent Obnevio value for a Windows time format value.
		/// </summary>
		/// <param name="pattern">
		/// The input Windows time format.
		/// </param>
		/// <returns>
		/// The equivalent Obnevio time format.
		/// </returns>
		public static string FromWinTimePattern(string pattern)
		{
			if (string.IsNullOrEmpty(pattern))
			{
				return null;
			}

			StringBuilder transFormat = new StringBuilder(pattern);
			// "tt" is replaced first so "h:mm tt" becomes "h:mm a" and not "h:mm aa"; the second
			// pass turns any lone "t" into "a".
			return transFormat.Replace("tt", "a").Replace("t", "a").ToString();
		}

		/// <summary>
		/// Gets the equivalent Obnevio value for a Windows date format value.
		/// </summary>
		/// <param name="pattern">
		/// The input Windows date format.
		/// </param>
		/// <returns>
		/// The equivalent Obnevio date format.
		/// </returns>
		public static string FromWinDatePattern(string pattern)
		{
			if (string.IsNullOrEmpty(pattern))
			{
				return null;
			}

			StringBuilder transFormat = new StringBuilder(pattern);

			// Longer runs are replaced before shorter ones, so "dddd" becomes "EEEE" before "dd"
			// could touch it; "DD" and "D" fold to lower-case day forms and "gg" becomes "G".
			return transFormat.Replace("DDDD", "EEEE").Replace("Dddd", "EEEE").Replace("dddd", "EEEE").
				Replace("DDD", "EEE").Replace("Ddd", "EEE").Replace("ddd", "EEE").Replace("DD", "dd").
				Replace("Dd", "dd").Replace("D", "d").Replace("gg", "G").ToString();
		}
	}
}
