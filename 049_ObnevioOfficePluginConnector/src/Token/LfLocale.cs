/*
 * Declares a locale contract that formats values by preset or custom pattern and converts times to
 * local, plus the presets it takes.
 */
using System;

namespace Obnevio.OfficePlugin.Connector.Token
{
    public interface ILfLocale
    {
        string LocaleName { get; set; }

        string TokenSpelling { get; set; }

        string Format(object value, LocaleFormat localeFormat);

        string FormatCustom(object value, string pattern);

        DateTime ToLocalTime(DateTime dateTime);
    }

    [Serializable]
    public enum LocaleFormat
    {
        /// <summary>
        /// Value zero, so an unset LocaleFormat means ShortDate.
        /// </summary>
        ShortDate,
        LongDate,
        ShortDateTime,
        LongDateTime,
        ShortTime,
        LongTime,
        GeneralNumber,
        Scientific,
        Percent,
        Currency
    }
}
