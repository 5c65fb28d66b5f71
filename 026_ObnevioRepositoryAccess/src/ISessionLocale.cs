using System;
using System.Globalization;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents a session locale interface.
/// </summary>
public interface ISessionLocale : ILfLocale
{
    /// <summary>
    /// Gets the display name.
    /// </summary>
    string DisplayName { get; }

    /// <summary>
    /// Gets a value specifying whether a object instance is properly initialized and committed.
    /// </summary>
    bool IsCompleted { get; }

    /// <summary>
    /// Gets the culture information of the session locale.
    /// </summary>
    CultureInfo Locale { get; }

    /// <summary>
    /// Long date pattern for this locale; changes are written by Save.
    /// </summary>
    string LongDatePattern { get; set; }

    /// <summary>
    /// Gets or set the long date and time pattern.
    /// </summary>
    string LongDateTimePattern { get; set; }

    /// <summary>
    /// Long time pattern for this locale.
    /// </summary>
    string LongTimePattern { get; set; }

    /// <summary>
    /// Gets the session.
    /// </summary>
    ISession Session { get; }

    /// <summary>
    /// Short date pattern for this locale.
    /// </summary>
    string ShortDatePattern { get; set; }

    /// <summary>
    /// Short date and time pattern for this locale.
    /// </summary>
    string ShortDateTimePattern { get; set; }

    /// <summary>
    /// Short time pattern for this locale.
    /// </summary>
    string ShortTimePattern { get; set; }

    /// <summary>
    /// Gets the time zone of the session locale.
    /// </summary>
    TimeZoneInfo TimeZone { get; }

    /// <summary>
    /// Gets or sets a value specifying whether to use a locale specifying the cultural preferences, language and sublanguage
    /// together with calendar information and country/region override or default locale.
    /// </summary>
    bool UseUserOverride { get; set; }

    /// <summary>
    /// Replaces the time zone of this locale.
    /// </summary>
    void SetTimeZone(TimeZoneInfo info);

    /// <summary>
    /// Returns the format string for the given format type.
    /// </summary>
    string GetFormat(LocaleFormat formatType);

    /// <summary>
    /// Refreshes session.
    /// </summary>
    void Refresh();

    /// <summary>
    /// Hides the Save of ILfLocale so this locale writes its own settings.
    /// </summary>
    new void Save();

    /// <summary>
    /// Sets the calendar by name.
    /// </summary>
    void SetCalendarType(string name);

    /// <summary>
    /// Sets the culture by name.
    /// </summary>
    void SetLocale(string name);
}
