/*
 * Turns a launch URL's query into typed document-operation arguments and builds a service URL from
 * them. ProcessUrl parses the query with ParseQuery into a case-insensitive dictionary and copies
 * known keys into the properties. It strips the query and fragment to form Url, then runs
 * ValidateCommandLine, which throws on an unusable combination. CreateOfficeIntegrationServiceUrl
 * later reuses Url and Repository and appends a repo query parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    /// <summary>
    /// based on http://localhost/dim/webdrawer/launch_silverlight.aspx?r=adinfo&d=12&v1=1&v2=2&op=diff&t=word
    /// </summary>
    public class WebServiceArguments
    {
        /// <summary>
        /// Operation codes compared against the op query value; only OPERATION_NAME_DIFF changes
        /// the validation rules here.
        /// </summary>
        public const string OPERATION_NAME_MANUAL_DOWNLOAD_AND_CHECKOUT = "co";
        public const string OPERATION_NAME_CHECKIN = "ci";
        public const string OPERATION_NAME_DIFF = "diff";
        string m_Url;
        string m_Repository;
        int m_EntryId;
        string m_SharingKey;
        string m_Operation;
        int m_Version1;
        int m_Version2;
        string m_Application;
        WebServiceOpenMode m_OpenMode;
        string m_languageCode;
        /// <summary>
        /// The full decoded query from ProcessUrl, with keys matched case-insensitively.
        /// </summary>
        IDictionary<string, string> m_queries;

        public string Url
        {
            get { return m_Url; }
            set { m_Url = value; }
        }

        public string Repository
        {
            get { return m_Repository; }
            set { m_Repository = value; }
        }

        public int EntryId
        {
            get { return m_EntryId; }
            set { m_EntryId = value; }
        }

        public string SharingKey
        {
            get { return m_SharingKey; }
            set { m_SharingKey = value; }
        }

        public string Operation
        {
            get { return m_Operation; }
            set { m_Operation = value; }
        }

        public int Version1
        {
            get { return m_Version1; }
            set { m_Version1 = value; }
        }

        public int Version2
        {
            get { return m_Version2; }
            set { m_Version2 = value; }
        }

        public string Application
        {
            get { return m_Application; }
            set { m_Application = value; }
        }

        public WebServiceOpenMode OpenMode
        {
            get { return m_OpenMode; }
            set { m_OpenMode = value; }
        }

        public string LanguageCode
        {
            get { return m_languageCode; }
            set { m_languageCode = value; }
        }

        public IDictionary<string, string> Queries
        {
            get { return m_queries; }
            set { m_queries = value; }
        }
        
        public static WebServiceArguments ProcessUrl(string strUri)
        {
            var res = new WebServiceArguments();
            // Returns null only for a string that is not an absolute URI; other bad input throws
            // later instead.
            if (!Uri.TryCreate(strUri, UriKind.Absolute, out var uri))
                return null;

            // Keys ignore case, so "D=12" and "d=12" both set EntryId.
            var query = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase); 

            // The query is read only when a '?' exists; uri.Query includes the leading '?', which
            // is cut before parsing.
            var q = uri.AbsoluteUri.IndexOf('?');
            if (q != -1)
            {
                var qs = uri.Query;
                if (qs.Length > 0)
                {
                    // remove '?'
                    qs = qs.Substring(1);
                    ParseQuery(query, qs, true, Encoding.UTF8);
                }
            }

            // Remove query and anything after '#'
            var ub = new UriBuilder(uri);
            // Url keeps scheme, host, port and path only; a trailing "?r=main&d=12#top" is dropped
            // entirely.
            ub.Query = string.Empty;
            ub.Fragment = string.Empty;
            ub.Path = uri.AbsolutePath;
            res.Url = ub.ToString();
            
            // For the query "r=main&d=12&t=word" the steps below give Repository "main", EntryId
            // 12 and Application "word", with Operation null, and that passes validation.
            var s = string.Empty;
            if (query.TryGetValue("r", out s))
            {
                res.Repository = s;
            }
            if (query.TryGetValue("t", out s))
            {
                res.Application = s;
            }
            if (query.TryGetValue("d", out s))
            {
                // int.Parse throws FormatException or OverflowException on a non-numeric or
                // too-large value; an absent key leaves the field at 0, which fails validation for
                // d.
                res.EntryId = int.Parse(s);
            }
            if (query.TryGetValue("op", out s))
            {
                res.Operation = s;
            }
            if (query.TryGetValue("v1", out s))
            {
                res.Version1 = int.Parse(s);
            }
            if (query.TryGetValue("v2", out s))
            {
                res.Version2 = int.Parse(s);
            }
            if (query.TryGetValue("mode", out s))
            {
                // Any mode value other than "ro", in any letter case, leaves OpenMode at Default.
                if (StringComparer.OrdinalIgnoreCase.Equals(s, "ro"))
                    res.OpenMode = WebServiceOpenMode.ReadOnly;
            }
            if (query.TryGetValue("lang", out s))
            {
                // An unknown culture name makes GetCultureInfo throw; that exception is swallowed
                // and LanguageCode stays null.
                try
                {
                    // just make sure it's a valid culture
                    CultureInfo.GetCultureInfo(s);
                    res.LanguageCode = s;
                }
                catch
                {
                }
            }

            var k = default(string);
            if (query.TryGetValue("k", out k))
            {
                // Only the text before the first '|' is kept, so "abc|xyz" gives SharingKey "abc".
                var s1 = k.IndexOf('|');
                if (s1 >= 0)
                    res.SharingKey = k.Substring(0, s1);
                else
                    res.SharingKey = k;
            }

            // Runs before Queries is set, so an invalid result throws and is never returned.
            ValidateCommandLine(res);
            res.Queries = query;
            return res;
        }

        public string CreateOfficeIntegrationServiceUrl()
        {
            // Throws ArgumentNullException for a null Repository; a null or relative Url makes the
            // Uri constructor throw.
            if (this.Repository == null) throw new ArgumentNullException(nameof(Repository));

            var serviceUrl = new Uri(this.Url, UriKind.Absolute).AbsoluteUri;
            // Cuts any query still on Url before appending; with Repository "a b" the result ends
            // in "?repo=a%20b".
            var i = serviceUrl.IndexOf("?");
            if (i > 0)
                serviceUrl = serviceUrl.Substring(0, i);
            serviceUrl = serviceUrl + "?repo=" + Uri.EscapeDataString(this.Repository);
            return serviceUrl;
        }

        /// <summary>
        /// Gathers every check, then throws one generic Exception. EntryId must be positive and
        /// Repository non-empty. A "diff" operation needs both versions positive and allows no
        /// application or word, ppt or excel. Any other operation, including none, requires one of
        /// those three. The comparisons are ordinal and case-sensitive, so "Word" fails.
        /// </summary>
        static void ValidateCommandLine(WebServiceArguments args)
        {
            bool isValid = true;
            if (args.EntryId <= 0)
                isValid = false;
            if (string.IsNullOrEmpty(args.Repository))
                isValid = false;

            if (args.Operation == OPERATION_NAME_DIFF)
            {
                if (args.Version1 <= 0 || args.Version2 <= 0)
                    isValid = false;

                if (!string.IsNullOrEmpty(args.Application) && args.Application != "word" && args.Application != "ppt" && args.Application != "excel")
                    isValid = false;
            }
            else
            {
                if (args.Application != "word" && args.Application != "ppt" && args.Application != "excel")
                    isValid = false;
            }

            if (!isValid)
                throw new Exception("Invalid WebServiceArguments.");
        }

        /// <summary>
        /// Splits on '&amp;' into pairs; the first '=' in a pair separates key from value, and
        /// later ones stay in the value, so "k=a=b" gives key "k" and value "a=b". A repeated key
        /// makes Add throw ArgumentException, including keys that differ only in case in the
        /// dictionary ProcessUrl passes.
        /// </summary>
        private static void ParseQuery(IDictionary<string, string> items, string s, bool urlencoded, Encoding encoding)
        {
            var symbolCount = s != null ? s.Length : 0;

            for (int i = 0; i < symbolCount; i++)
            {
                int start = i;
                int equal = -1;

                // Scans to the next '&' or the end; the outer loop's i++ then steps past that '&',
                // so a trailing '&' adds no entry.
                while (i < symbolCount)
                {
                    char ch = s[i];
                    if (ch == '=')
                    {
                        if (equal < 0)
                            equal = i;
                    }
                    else if (ch == '&')
                        break;

                    i++;
                }

                string key = null;
                string value = null;
                if (equal >= 0)
                {
                    key = s.Substring(start, equal - start);
                    value = s.Substring(equal + 1, i - equal - 1);
                }
                else {
                    value = s.Substring(start, i - start);
                }

                // remove surrounding quotes
                if (!string.IsNullOrEmpty(value) && value.Length > 1
                    && value[0] == '\'' && value[value.Length - 1] == '\'')
                {
                    value = value.Substring(1, value.Length - 2);
                }

                if (urlencoded)
                    items.Add(HttpUtility.UrlDecode(key, encoding), HttpUtility.UrlDecode(value, encoding));
                else
                    items.Add(key, value);
            }
        }
    }
}
