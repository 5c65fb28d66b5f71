using System;
using System.Globalization;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The locale of a session: the culture, date and time patterns and time zone the user set
    /// in the repository ("/+LF/sess/locale": elements locale, timezone, shortdate, longdate,
    /// shorttime, longtime, shortdatetime, longdatetime, useroverride, calendar, tokenspelling).
    /// Until it is read from the server it uses the client's culture and time zone.
    /// </summary>
    [Serializable]
    public sealed class LFLocale : ISessionLocale
    {
        /// <summary>
        /// Not serialized, so it is null in a deserialized copy. Only the local formatting and time
        /// members work there; Refresh, Save and Session need the session.
        /// </summary>
        [NonSerialized]
        private readonly Session session;
        private CultureInfo culture;
        /// <summary>
        /// The client's time zone applies until Refresh reads "timezone" or SetTimeZone is called.
        /// </summary>
        private TimeZoneInfo timeZone = TimeZoneInfo.Local;
        private string calendarName;

        internal LFLocale(Session session)
        {
            this.session = session;
            // Starts from the session's culture until the server's locale is read.
            SetCulture(session.Locale);
        }

        private void SetCulture(CultureInfo info)
        {
            // Cloned so the culture can change here without touching the shared CultureInfo.
            culture = (CultureInfo)info.Clone();
            DateTimeFormatInfo dtf = culture.DateTimeFormat;
            // Applying a culture overwrites all six patterns, so custom patterns must be set after
            // it.
            ShortDatePattern = dtf.ShortDatePattern;
            LongDatePattern = dtf.LongDatePattern;
            ShortTimePattern = dtf.ShortTimePattern;
            LongTimePattern = dtf.LongTimePattern;
            // There is no short date-time pattern in DateTimeFormatInfo, so it is composed as
            // short date, a space, then short time.
            ShortDateTimePattern = dtf.ShortDatePattern + " " + dtf.ShortTimePattern;
            LongDateTimePattern = dtf.FullDateTimePattern;
        }

        public string DisplayName
        {
            get { return culture.DisplayName; }
        }

        public bool IsCompleted { get; private set; }

        public CultureInfo Locale
        {
            get { return culture; }
        }

        public string LocaleName
        {
            get { return culture.Name; }
        }

        public string TokenSpelling { get; private set; }

        public string LongDatePattern { get; set; }
        public string LongDateTimePattern { get; set; }
        public string LongTimePattern { get; set; }
        public string ShortDatePattern { get; set; }
        public string ShortDateTimePattern { get; set; }
        public string ShortTimePattern { get; set; }
        public bool UseUserOverride { get; set; }

        public ISession Session
        {
            get { return session; }
        }

        public TimeZoneInfo TimeZone
        {
            get { return timeZone; }
        }

        public void SetTimeZone(TimeZoneInfo info)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            timeZone = info;
        }

        public void SetLocale(string name)
        {
            SetCulture(CultureInfo.GetCultureInfo(name));
        }

        public void SetCalendarType(string name)
        {
            calendarName = name;
        }

        /// <summary>The .NET format string of a locale format.</summary>
        public string GetFormat(LocaleFormat formatType)
        {
            switch (formatType)
            {
                case LocaleFormat.ShortDate: return ShortDatePattern;
                case LocaleFormat.LongDate: return LongDatePattern;
                case LocaleFormat.ShortDateTime: return ShortDateTimePattern;
                case LocaleFormat.LongDateTime: return LongDateTimePattern;
                case LocaleFormat.ShortTime: return ShortTimePattern;
                case LocaleFormat.LongTime: return LongTimePattern;
                // Number formats are fixed standard format strings that use the culture's number
                // settings, not the stored patterns.
                case LocaleFormat.GeneralNumber: return "G";
                case LocaleFormat.Scientific: return "E";
                case LocaleFormat.Percent: return "P";
                case LocaleFormat.Currency: return "C";
                default: throw new ArgumentOutOfRangeException("formatType");
            }
        }

        /// <summary>Formats a value (number, date, time of day) in one of the locale's formats.</summary>
        public string Format(object value, LocaleFormat format)
        {
            return FormatCustom(value, GetFormat(format));
        }

        public string FormatCustom(object value, string format)
        {
            if (value == null)
                return string.Empty;
            // TimeOfDay is turned into a DateTime so that date-time format strings apply to it.
            if (value is TimeOfDay)
                value = ((TimeOfDay)value).ToDateTime();
            IFormattable formattable = value as IFormattable;
            // A value that is not IFormattable ignores the format and uses its plain ToString.
            return formattable != null ? formattable.ToString(format, culture) : value.ToString();
        }

        public string FormatCurrency(object value, string currencySymbol)
        {
            // Cloned so the currency symbol override does not change the culture's own format.
            NumberFormatInfo nfi = (NumberFormatInfo)culture.NumberFormat.Clone();
            if (!string.IsNullOrEmpty(currencySymbol))
                nfi.CurrencySymbol = currencySymbol;
            // Strings are parsed with the invariant culture, so "1234.5" is 1234.5 in any locale.
            // Null converts to 0, unlike Format, which returns an empty string.
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString("C", nfi);
        }

        public DateTime ToLocalTime(DateTime utcTime)
        {
            // MinValue and MaxValue pass through unchanged; shifting them could fall outside
            // DateTime's range.
            if (utcTime == DateTime.MinValue || utcTime == DateTime.MaxValue)
                return utcTime;
            // The input is treated as UTC whatever its Kind. The result is in the repository time
            // zone, not the machine's, even though it is marked Local.
            return DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc), timeZone), DateTimeKind.Local);
        }

        public TimeOfDay ToLocalTime(TimeOfDay utcTime)
        {
            // Today's UTC date supplies the offset, including daylight saving; 14:00 UTC in a
            // UTC+2 zone gives 16:00.
            DateTime today = DateTime.UtcNow.Date + utcTime.ToDateTime().TimeOfDay;
            return TimeOfDay.FromDateTime(ToLocalTime(today));
        }

        public DateTime ToUniversalTime(DateTime localTime)
        {
            if (localTime == DateTime.MinValue || localTime == DateTime.MaxValue)
                return localTime;
            // Kind is set to Unspecified because ConvertTimeToUtc rejects a Local or Utc value
            // whose kind does not match the zone.
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localTime, DateTimeKind.Unspecified), timeZone);
        }

        /// <summary>Reads the locale from the server.</summary>
        public void Refresh()
        {
            using (HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/sess/locale")))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        reader.Read();
                        while (!reader.EOF)
                        {
                            // The root element holds the settings, one child element each.
                            if (reader.NodeType != XmlNodeType.Element || reader.NamespaceURI != ProtocolUtil.NAMESPACE_CR || reader.Depth == 0)
                            {
                                reader.Read();
                                continue;
                            }
                            // Each case reads past its element, so the loop is already on the next node.
                            switch (reader.LocalName)
                            {
                                // Applying the locale resets every pattern, so a "locale" element
                                // after pattern elements overwrites them.
                                case "locale": SetLocale(reader.ReadElementContentAsString()); break;
                                // An unknown zone ID throws, which ends Refresh with IsCompleted
                                // still false.
                                case "timezone": timeZone = TimeZoneInfo.FindSystemTimeZoneById(reader.ReadElementContentAsString()); break;
                                case "shortdate": ShortDatePattern = reader.ReadElementContentAsString(); break;
                                case "longdate": LongDatePattern = reader.ReadElementContentAsString(); break;
                                case "shorttime": ShortTimePattern = reader.ReadElementContentAsString(); break;
                                case "longtime": LongTimePattern = reader.ReadElementContentAsString(); break;
                                case "shortdatetime": ShortDateTimePattern = reader.ReadElementContentAsString(); break;
                                case "longdatetime": LongDateTimePattern = reader.ReadElementContentAsString(); break;
                                case "useroverride": UseUserOverride = XmlUtil.ToBoolean(reader.ReadElementContentAsString()); break;
                                case "calendar": calendarName = reader.ReadElementContentAsString(); break;
                                case "tokenspelling": TokenSpelling = reader.ReadElementContentAsString(); break;
                                default: reader.Skip(); break;
                            }
                        }
                    }
                }
            }
            // Set only after the whole response is read; any exception above leaves it unchanged.
            IsCompleted = true;
        }

        /// <summary>Writes the locale to the server.</summary>
        public void Save()
        {
            using (HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/sess/locale")))
            {
                request.Method = "PUT";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream()))
                {
                    writer.WriteStartElement(XmlUtil.LF_PREFIX, "locale-settings", ProtocolUtil.NAMESPACE_CR);
                    writer.WriteElementString("locale", ProtocolUtil.NAMESPACE_CR, culture.Name);
                    writer.WriteElementString("timezone", ProtocolUtil.NAMESPACE_CR, timeZone.Id);
                    writer.WriteElementString("shortdate", ProtocolUtil.NAMESPACE_CR, ShortDatePattern);
                    writer.WriteElementString("longdate", ProtocolUtil.NAMESPACE_CR, LongDatePattern);
                    writer.WriteElementString("shorttime", ProtocolUtil.NAMESPACE_CR, ShortTimePattern);
                    writer.WriteElementString("longtime", ProtocolUtil.NAMESPACE_CR, LongTimePattern);
                    writer.WriteElementString("shortdatetime", ProtocolUtil.NAMESPACE_CR, ShortDateTimePattern);
                    writer.WriteElementString("longdatetime", ProtocolUtil.NAMESPACE_CR, LongDateTimePattern);
                    writer.WriteElementString("useroverride", ProtocolUtil.NAMESPACE_CR, UseUserOverride ? "1" : "0");
                    // The calendar is sent only when set. TokenSpelling is never sent; only the
                    // server sets it.
                    if (!string.IsNullOrEmpty(calendarName))
                        writer.WriteElementString("calendar", ProtocolUtil.NAMESPACE_CR, calendarName);
                    writer.WriteEndElement();
                }
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    int status = (int)response.StatusCode;
                    // Both 200 and 204 count as success.
                    if (status != 200 && status != 204)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }
    }
}
