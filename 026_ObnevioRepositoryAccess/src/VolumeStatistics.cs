using System;

using System.Xml;
using System.Globalization;

using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Contains the results of a "statistics" query on a Volume
    /// </summary>
    [Serializable]
    public sealed class VolumeStatistics
    {
        #region Public Enums (1)

        /// <summary>
        /// One bit per statistic, so callers can combine several with bitwise OR; TotalDiskSpace
        /// has no bit of its own.
        /// </summary>
        [Flags, Serializable]
        public enum Flags
        {
            None = 0,
            RemovableFileCount = 0x1,
            FixedFileCount = 0x2,
            RemovableSize = 0x4,
            FixedSize = 0x8,
            DocumentCount = 0x10,
            IndexedDocumentCount = 0x20,
            PageCount = 0x40,
            UniqueTemplateCount = 0x80,
            OldestDocumentCreation = 0x100,
            NewestDocumentCreation = 0x200,
            MostRecentModification = 0x400,
            SizeOnDisk = 0x800,
            LiveRemovableFileCount = 0x1000,
            LiveFixedFileCount = 0x2000,
            LiveRemovableFileSize = 0x4000,
            LiveFixedFileSize = 0x8000,
            LiveDocumentCount = 0x10000,
            LiveIndexedDocumentCount = 0x20000,
            LivePageCount = 0x40000,
            LiveUniqueTemplateCount = 0x80000,
            OldestLiveDocumentCreation = 0x100000,
            NewestLiveDocumentCreation = 0x200000,
            LiveMostRecentModification = 0x400000,
            FreeDiskSpace = 0x800000,
        };

        #endregion Enums

        #region Private Fields (2)

        [NonSerialized]
        private ISession session;
        /// <summary>
        /// Raw element text keyed by local name; values are parsed on every property read, so a bad
        /// value throws there and not while loading.
        /// </summary>
        private Dictionary<string, string> props = new Dictionary<string, string>(8); // initial capacity: size we are expecting in the response

        #endregion Private Fields

        #region Public Properties (34)

        /// <summary>
        /// Gets the creation date of the oldest document in the volume in UTC.
        /// <seealso cref="VolumeStatistics.OldestDocumentCreation"/>
        /// </summary>
        public DateTime OldestDocumentCreationUtc
        {
            get
            {
                return GetDateTime("oldestdoc");
            }
        }

        /// <summary>
        /// Gets the creation date of the oldest document in the volume [localized].
        /// <seealso cref="VolumeStatistics.OldestDocumentCreationUtc"/>
        /// </summary>
        public DateTime OldestDocumentCreation
        {
            get
            {
                // For efficiency, don't call ToLocalTime unless needed
                if (OldestDocumentCreationUtc == DateTime.MinValue)
                {
                    return OldestDocumentCreationUtc;
                }
                // Conversion goes through the session locale rather than the machine's time zone;
                // the session field is not serialized, so a deserialized instance has a null
                // session.
                ILfLocale i = (ILfLocale)session.GetSessionLocale();
                return i.ToLocalTime(OldestDocumentCreationUtc);
            }
        }

        /// <summary>
        /// Gets the creation date of the newest document in the volume in UTC.
        /// <seealso cref="VolumeStatistics.NewestDocumentCreation"/>
        /// </summary>
        public DateTime NewestDocumentCreationUtc
        {
            get
            {
                return GetDateTime("newestdoc");
            }
        }

        /// <summary>
        /// Gets the creation date of the newest document in the volume [localized].
        /// <seealso cref="VolumeStatistics.NewestDocumentCreationUtc"/>
        /// </summary>
        public DateTime NewestDocumentCreation
        {
            get
            {
                // For efficiency, don't call ToLocalTime unless needed
                if (NewestDocumentCreationUtc == DateTime.MinValue)
                {
                    return NewestDocumentCreationUtc;
                }
                ILfLocale i = (ILfLocale)session.GetSessionLocale();
                return i.ToLocalTime(NewestDocumentCreationUtc);
            }
        }

        /// <summary>
        /// Gets the latest modification date of any document in the volume in UTC.
        /// <seealso cref="VolumeStatistics.MostRecentModification"/>
        /// </summary>
        public DateTime MostRecentModificationUtc
        {
            get
            {
                return GetDateTime("lastmodified");
            }
        }

        /// <summary>
        /// Gets the latest modification date of any document in the volume [localized].
        /// <seealso cref="VolumeStatistics.MostRecentModificationUtc"/>
        /// </summary>
        public DateTime MostRecentModification
        {
            get
            {
                // For efficiency, don't call ToLocalTime unless needed
                if (MostRecentModificationUtc == DateTime.MinValue)
                {
                    return MostRecentModificationUtc;
                }
                ILfLocale i = (ILfLocale)session.GetSessionLocale();
                return i.ToLocalTime(MostRecentModificationUtc);
            }
        }

        /// <summary>
        /// Gets the size of all fixed disk files.
        /// </summary>
        public long FixedSize
        {
            get
            {
                // Size properties use GetLongSize, which returns -1 when a value is missing, while
                // count properties use GetLong or GetInt, which return 0.
                return GetLongSize("fixsize");
            }
        }

        /// <summary>
        /// Gets the size of all removable disk files.
        /// </summary>
        public long RemovableSize
        {
            get
            {
                return GetLongSize("remsize");
            }
        }

        /// <summary>
        /// Gets the number of fixed disk files.
        /// </summary>
        public long FixedFileCount
        {
            get
            {
                return GetLong("fixfiles");
            }
        }

        /// <summary>
        /// Gets the number of removable disk files.
        /// </summary>
        public long RemovableFileCount
        {
            get
            {
                return GetLong("remfiles");
            }
        }

        /// <summary>
        /// Gets the number of documents in the volume.
        /// </summary>
        public int DocumentCount
        {
            get
            {
                return GetInt("doc-count");
            }
        }

        /// <summary>
        /// Gets the number of indexed documents in the volume.
        /// </summary>
        public int IndexedDocumentCount
        {
            get
            {
                return GetInt("indexed-count");
            }
        }

        /// <summary>
        /// Gets the number of unique templates in the volume.
        /// </summary>
        public int UniqueTemplateCount
        {
            get
            {
                return GetInt("pset-count");
            }
        }

        /// <summary>
        /// Gets the number of pages in the volume.
        /// </summary>
        public int PageCount
        {
            get
            {
                return GetInt("page-count");
            }
        }

        /// <summary>
        /// Gets the number of removable files in the volume that are currently in use.
        /// </summary>
        public int LiveRemovableFileCount
        {
            get
            {
                return GetInt("remfiles-live");
            }
        }

        /// <summary>
        /// Gets the number of fixed files in the volume that are currently in use.
        /// </summary>
        public int LiveFixedFileCount
        {
            get
            {
                return GetInt("fixfiles-live");
            }
        }

        /// <summary>
        /// Gets the size of removable files in the volume that are currently in use.
        /// </summary>
        public long LiveRemovableFileSize
        {
            get
            {
                return GetLongSize("remsize-live");
            }
        }

        /// <summary>
        /// Gets the size of fixed files in the volume that are currently in use.
        /// </summary>
        public long LiveFixedFileSize
        {
            get
            {
                return GetLongSize("fixsize-live");
            }
        }

        /// <summary>
        /// Gets the number of live documents in the volume.
        /// </summary>
        public int LiveDocumentCount
        {
            get
            {
                return GetInt("doc-count-live");
            }
        }

        /// <summary>
        /// Gets the number of live and indexed documents in the volume.
        /// </summary>
        public int LiveIndexedDocumentCount
        {
            get
            {
                return GetInt("indexed-count-live");
            }
        }

        /// <summary>
        /// Gets the number of pages in live documents in the volume.
        /// </summary>
        public int LivePageCount
        {
            get
            {
                return GetInt("page-count-live");
            }
        }

        /// <summary>
        /// Gets the number of unique templates used by live documents in the volume.
        /// </summary>
        public int LiveUniqueTemplateCount
        {
            get
            {
                return GetInt("pset-count-live");
            }
        }

        /// <summary>
        /// Gets the creation date of the oldest document in the volume in UTC that is live.
        /// <seealso cref="VolumeStatistics.OldestLiveDocumentCreation"/>
        /// </summary>
        public DateTime OldestLiveDocumentCreationUtc
        {
            get
            {
                return GetDateTime("oldestdoc-live");
            }
        }

        /// <summary>
        /// Gets the creation date of the oldest document in the volume that is live [localized].
        /// <seealso cref="VolumeStatistics.OldestLiveDocumentCreationUtc"/>
        /// </summary>
        public DateTime OldestLiveDocumentCreation
        {
            get
            {
                // For efficiency, don't call ToLocalTime unless needed
                if (OldestLiveDocumentCreationUtc == DateTime.MinValue)
                {
                    return OldestLiveDocumentCreationUtc;
                }
                ILfLocale i = (ILfLocale)session.GetSessionLocale();
                return i.ToLocalTime(OldestLiveDocumentCreationUtc);
            }
        }

        /// <summary>
        /// Gets the creation date of the newest document in the volume in UTC that is live.
        /// <seealso cref="VolumeStatistics.NewestLiveDocumentCreation"/>
        /// </summary>
        public DateTime NewestLiveDocumentCreationUtc
        {
            get
            {
                return GetDateTime("newestdoc-live");
            }
        }

        /// <summary>
        /// Gets the creation date of the newest document in the volume that is live [localized].
        /// <seealso cref="VolumeStatistics.NewestLiveDocumentCreationUtc"/>
        /// </summary>
        public DateTime NewestLiveDocumentCreation
        {
            get
            {
                // For efficiency, don't call ToLocalTime unless needed
                if (NewestLiveDocumentCreationUtc == DateTime.MinValue)
                {
                    return NewestLiveDocumentCreationUtc;
                }
                ILfLocale i = (ILfLocale)session.GetSessionLocale();
                return i.ToLocalTime(NewestLiveDocumentCreationUtc);
            }
        }

        /// <summary>
        /// Gets the latest modification date of any document in the volume in UTC that is live.
        /// <seealso cref="VolumeStatistics.LiveMostRecentModification"/>
        /// </summary>
        public DateTime LiveMostRecentModificationUtc
        {
            get
            {
                return GetDateTime("lastmodified-live");
            }
        }

        /// <summary>
        /// Gets the latest modification date of any document in the volume that is live [localized].
        /// <seealso cref="VolumeStatistics.LiveMostRecentModificationUtc"/>
        /// </summary>
        public DateTime LiveMostRecentModification
        {
            get
            {
                // For efficiency, don't call ToLocalTime unless needed
                if (LiveMostRecentModificationUtc == DateTime.MinValue)
                {
                    return LiveMostRecentModificationUtc;
                }
                ILfLocale i = (ILfLocale)session.GetSessionLocale();
                return i.ToLocalTime(LiveMostRecentModificationUtc);
            }
        }

        /// <summary>
        /// Gets the size of all docs in the volume on disk
        /// that are currently in use. This includes pages that are
        /// incomplete.
        /// </summary>
        public long SizeOnDisk
        {
            get
            {
                return GetLongSize("dsksize");
            }
        }

        /// <summary>
        /// Gets the free space on the disk in which the node resides.
        /// </summary>
        public long FreeDiskSpace
        {
            get
            {
                return GetLongSize("dskfree");
            }
        }

        /// <summary>
        /// Gets the total disk space in which the node resides.
        /// </summary>
        public long TotalDiskSpace
        {
            get
            {
                return GetLongSize("dsktotal");
            }
        }

        #endregion Public Properties

        #region Constructors (1)

        internal VolumeStatistics(ISession session)
        {
            this.session = session;
        }

        #endregion Constructors

        #region Internal Methods (1)

        #region FromXml (1)

        /// <summary>
        /// Read this volume statistics info from an XmlReader
        /// "volume" element
        /// </summary>
        /// <param name="reader">
        /// Must read from a &lt;volume&gt; element
        /// </param>
        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Accepts a reader already positioned on the volume element, or searches forward for
            // one; without one the response is rejected as malformed.
            if (reader.NodeType != XmlNodeType.Element ||
                reader.NamespaceURI != "http://obnevio.com/namespaces/cr/" ||
                reader.LocalName != "volume")
            {
                if (!reader.ReadToFollowing("volume", "http://obnevio.com/namespaces/cr/"))
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
            }

            // Every element inside the volume is stored, and reading stops at the volume end tag;
            // a repeated local name makes Dictionary.Add throw ArgumentException.
            int volumeDepth = reader.Depth;
            if (reader.IsEmptyElement)
            {
                return;
            }
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Depth == volumeDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // this leaves the reader positioned on the /value end element
                    if (reader.IsEmptyElement)
                    {
                        // An empty element is stored as "", which every getter then treats as not
                        // set.
                        props.Add(reader.LocalName, "");
                    }
                    else
                    {
                        // ReadString collects the text content and leaves the reader on the end
                        // tag, so the next Read moves on to the following sibling.
                        props.Add(reader.LocalName, reader.ReadString());
                    }
                }
            }
        }

        #endregion FromXml

        #region GetDateTime (1)

        private DateTime GetDateTime(string key)
        {
            if (!props.ContainsKey(key))
            {
                return DateTime.MinValue;
            }
            if (String.IsNullOrEmpty(props[key]))
            {
                return DateTime.MinValue;
            }
            // TryParseExact leaves d as DateTime.MinValue when parsing fails, so a badly formed
            // date reads the same as a missing one.
            DateTime d = DateTime.MinValue;
            /*
    For RFC 1123 (that is, the "R" or "r" standard format specifier), you use 
    either DateTimeFormatInfo.InvariantInfo or the DateTimeFormatInfo properties 
    that return hard-coded pattern strings. You do not use the RFC1123Pattern property.
    ref: http://msdn2.microsoft.com/en-us/library/az4se3k1(VS.71).aspx#RFC1123
    */
            DateTime.TryParseExact(props[key], "r",
                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out d);
            return d;
        }

        #endregion GetDateTime

        #region GetInt (1)

        private int GetInt(string key)
        {
            if (!props.ContainsKey(key) || String.IsNullOrEmpty(props[key]))
            {
                return 0;
            }
            // XmlConvert throws FormatException or OverflowException for text that is not an
            // Int32, so a bad value surfaces on the property read.
            return System.Xml.XmlConvert.ToInt32(props[key]);
        }

        #endregion GetInt

        #region GetLong (1)

        private long GetLong(string key)
        {
            if (!props.ContainsKey(key) || String.IsNullOrEmpty(props[key]))
            {
                return 0;
            }
            return ParseLong(props[key]);
        }

        #endregion GetLong

        #region GetLongSize (1)

        private long GetLongSize(string key)
        {
            if (!props.ContainsKey(key) || string.IsNullOrEmpty(props[key]))
            {
                // -1 separates "not reported" from a real size of zero.
                return -1L; // property not set < 0
            }
            return ParseLong(props[key]);
        }

        #endregion GetLongSize

        #region ParseLong (1)

        private long ParseLong(string value)
        {
            /*
            we cannot use XmlConvert.ToInt64 because it is limited to 63 bits (signed); i.e. positive values only
            of the full 64 bits, so we use ToDecimal and handle overflow conversion carefully
            */
            decimal dec = System.Xml.XmlConvert.ToDecimal(value);
            // For example, 18446744073709551615 (2^64 - 1) becomes -1, and 9223372036854775808
            // becomes Int64.MinValue.
            if (dec > Int64.MaxValue)
            {
                // we don't want to throw exception on overflow;
                // unsigned 64-bit values are wrapped into the signed range
                dec -= 18446744073709551616.0M;
            }
            // can still throw OverflowException in Convert.ToInt64 for values of 2^64 or more
            return System.Convert.ToInt64(dec);
        }

        #endregion ParseLong

        #endregion Methods
    }
}
