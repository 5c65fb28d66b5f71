/*
 * Parses a web-service launch URL into the repository, entry, operation and application it asks
 * the add-in to act on. ProcessUrl splits the query with ParseQuery into a case-insensitive
 * dictionary of URL-decoded pairs and copies recognized keys into typed properties. It strips the
 * query and fragment to get Url, then has ValidateCommandLine reject incomplete requests by
 * throwing. ToBoolean is a separate helper that maps flag strings to bool.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Web;
using Obnevio.OfficePlugin.Resource;

namespace Obnevio.OfficePlugin.Base
{
    public class WebServiceArguments
    {
        /// <summary>
        /// full raw url
        /// </summary>
        public string RawUrl
        {
            get;
            set;
        }

        /// <summary>
        /// url remove everything except path
        /// </summary>
        public string Url
        {
            get;
            set;
        }

        /// <summary>
        /// parsed from "r" field
        /// </summary>
        public string Repository
        {
            get;
            set;
        }

        /// <summary>
        ///  parsed from "d" field
        /// </summary>
        public int EntryId
        {
            get;
            set;
        }

        /// <summary>
        /// parsed from "k" field
        /// </summary>
        public string SharingKey
        {
            get;
            set;
        }

        /// <summary>
        /// parsed from "op" field, value can be open, diff or checkout
        /// </summary>
        public string Operation
        {
            get;
            set;
        }

        /// <summary>
        /// first version number, only applicable for diff operation
        /// </summary>
        public int Version1
        {
            get;
            set;
        }

        /// <summary>
        /// second version number, only applicable for diff operation
        /// </summary>
        public int Version2
        {
            get;
            set;
        }

        /// <summary>
        /// parsed from "t" field, value word, excel or powerpoint
        /// </summary>
        public string Application
        {
            get;
            set;
        }
        
        /// <summary>
        /// enum value readonly, edit or fill
        /// </summary>
        public WebServiceOpenMode OpenMode
        {
            get;
            set;
        }

        /// <summary>
        /// parsed from "lang" field
        /// </summary>
        public string LanguageCode
        {
            get;
            set;
        }
        /// <summary>
        /// the query string as stored in dictionary, might needs to transfer to context
        /// </summary>
        public IDictionary<string, string> Queries
        {
            get;
            set;
        }

#pragma warning disable CA1055
        public static WebServiceArguments ProcessUrl(string strUri)
#pragma warning restore CA1055
        {
            WebServiceArguments ret = new WebServiceArguments();
            ret.RawUrl = strUri;
            // A string that cannot form a Uri yields null rather than an exception.
            if (!Uri.TryCreate(strUri, UriKind.RelativeOrAbsolute, out Uri uri))
            {
                return null;
            }

            // Keys compare case-insensitively, so "R=x" fills Repository just like "r=x".
            Dictionary<string, string> dicQueries = new Dictionary<string,string>(StringComparer.InvariantCultureIgnoreCase);
            // The query is taken from Query, which Uri has already escaped, and each part is
            // then URL-decoded as UTF-8.
            int iStartOfQuery = uri.AbsoluteUri.IndexOf('?');
            //use System.Uri's parser for escape
            if (iStartOfQuery != -1)
            {
                string queryString = uri.Query;

                // remove ? and split parts
                if (queryString.Length > 0)
                {
                    // Uri.Query keeps its leading "?", which is dropped before splitting.
                    queryString = queryString.Substring(1);
                    ParseQuery(dicQueries, queryString, true, Encoding.UTF8);
                }
            }
            UriBuilder builder = new UriBuilder(uri);
            builder.Query = string.Empty;
            builder.Fragment = string.Empty;
            builder.Path = uri.AbsolutePath;
            // Keeps scheme, host, port and path while dropping the query and fragment.
            ret.Url = builder.ToString();
            string v = string.Empty;
            if (dicQueries.TryGetValue("r", out v))
            {
                ret.Repository = v;
            }
            if (dicQueries.TryGetValue("t", out v))
            {
                ret.Application = v;
            }
            if(dicQueries.TryGetValue("d",out v))
            {
                // EntryId, Version1 and Version2 use int.Parse, so a non-numeric value throws
                // FormatException out of ProcessUrl. Absent keys leave them 0, which always fails
                // validation for d and fails it for v1 and v2 on a diff.
                ret.EntryId = int.Parse(v);
            }

            if (dicQueries.TryGetValue("op", out v))
            {
                ret.Operation = v;
            }

            if (dicQueries.TryGetValue("v1", out v))
            {
                ret.Version1 = int.Parse(v);
            }

            if (dicQueries.TryGetValue("v2", out v))
            {
                ret.Version2 = int.Parse(v);
            }

            if (dicQueries.TryGetValue("mode", out v))
            {
                // Only "ro", in any case, sets ReadOnly; other or missing values leave OpenMode at
                // its default.
                if (string.Equals(v, "ro", StringComparison.InvariantCultureIgnoreCase))
                {
                    ret.OpenMode = WebServiceOpenMode.ReadOnly; 
                }
            }
            if (dicQueries.TryGetValue("lang", out v))
            {
                try
                {
                    // The code is kept only if the runtime knows the culture. An unknown name
                    // throws inside GetCultureInfo, and LanguageCode stays null.
                    var ci = System.Globalization.CultureInfo.GetCultureInfo(v);
                    ret.LanguageCode = v;
                }
                catch
                { }
            }

            string k = null;
            if (dicQueries.TryGetValue("k", out k))
            {
                // Only the text before the first '|' is kept, so k=abc|xyz yields SharingKey
                // "abc".
                int iPipe = k.IndexOf('|');
                if (iPipe >= 0)
                {
                    ret.SharingKey = k.Substring(0, iPipe);
                }
                else
                {
                    ret.SharingKey = k;
                }
            }

            ValidateCommandLine(ret);
            // Queries is assigned after validation, so only accepted requests carry every decoded
            // pair, recognized or not.
            ret.Queries = dicQueries;
            return ret;
        }

        /// <summary>
        /// changes to boolen value
        /// true is "T" || "True" || "1" || "Y" || "Yes"
        /// false is every else
        /// </summary>
#pragma warning disable CA1031
        public static bool ToBoolean(string value)
#pragma warning restore CA1031
        {
            // Matches t, true, y or yes ignoring case, plus an exact "1". Null and every other
            // value, such as "No" or "0", give false.
            return string.Compare(value, "t", true) == 0 ||
                string.Compare(value, "true", true) == 0 ||
                value == "1" ||
                string.Compare(value, "y", true) == 0 ||
                string.Compare(value, "yes", true) == 0;
        }

        private static void ValidateCommandLine(WebServiceArguments args)
        {
            bool valid = true;
            // Each rule only clears valid, so any number of failures ends in the single exception
            // thrown at the end.
            if (args.EntryId <= 0)
            {
                valid = false;
            }

            if (string.IsNullOrEmpty(args.Repository))
            {
                valid = false;
            }

            // Operation and Application compare case-sensitively here, even though query keys were
            // matched ignoring case. So op=Diff takes the other branch, and t=Word fails.
            if (args.Operation == "diff")
            {
                // A diff needs both versions above zero; Application may be empty or one of word,
                // ppt or excel.
                if (args.Version1 <= 0 || args.Version2 <= 0)
                {
                    valid = false;
                }
                if (!string.IsNullOrEmpty(args.Application) && args.Application != "word" && args.Application != "ppt" && args.Application != "excel")
                {
                    valid = false;
                }
            }
            else
            {
                // Any other operation, including none, requires Application to be exactly word,
                // ppt or excel.
                if ((args.Application != "word") && (args.Application != "ppt") && (args.Application != "excel"))
                {
                    valid = false;
                }
            }

            if (!valid)
            {
                throw new Exception(Obnevio.OfficePlugin.Resource.Properties.Resources.ERROR_INVALID_LFWA_PROTOCOL);
            }
        }

        private static void ParseQuery(Dictionary<string, string> items, string s, bool urlencoded, Encoding encoding)
        {
            // A null string parses as no pairs.
            int numchars = (s != null) ? s.Length : 0;
            for (int i = 0; i < numchars;)
            {
                int startPos = i;
                int length = -1;

                while (i < numchars)
                {
                    char ch = s[i];
                    // Only the first '=' of a segment splits key from value; later ones stay in
                    // the value, so a=b=c gives key a and value b=c. The length variable holds
                    // that '=' position as an index into s, not a length.
                    if (ch == '=')
                    {
                        if (length < 0)
                        {
                            length = i;
                        }
                    }
                    else if (ch == '&')
                    {
                        break;
                    }
                    i++;
                }

                string key = null;
                string value = null;

                if (length >= 0)
                {
                    key = s.Substring(startPos, length - startPos);
                    // Trace for r=Repo&d=12: the first segment has '=' at 1, so the key is
                    // Substring(0, 1) "r" and the value Substring(2, 4) "Repo". The second segment
                    // starts at 7 with '=' at 8, giving "d" and "12".
                    value = s.Substring(length + 1, i - length - 1);
                }
                else
                {
                    value = s.Substring(startPos, i - startPos);
                }
                // A value wrapped in single quotes loses them, so 'abc' becomes abc; a lone quote
                // is left as it is.
                if (!string.IsNullOrEmpty(value) && value.Length > 1 && value[0] == '\'' && value[value.Length - 1] == '\'')
                    value = value.Substring(1, value.Length - 2);
                // Keys are added, not overwritten, so a repeated key such as r=a&R=b throws
                // ArgumentException.
                if (urlencoded)
                    items.Add(HttpUtility.UrlDecode(key, encoding), HttpUtility.UrlDecode(value, encoding));
                else
                    items.Add(key, value);
                // Skips the '&' that ended the segment.
                i++;
            }
        }
    }
}
