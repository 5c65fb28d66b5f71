using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Text.RegularExpressions;
using System.Security.Permissions;

using Obnevio.HttpClient;
using Obnevio.HttpClient.Protocol;

namespace Obnevio.RepositoryAccess
{
    [Serializable]
    public struct ImageFileIdentifier
    {
        /// <summary>
        /// The regex is not anchored, so it finds the first four comma-separated numbers anywhere
        /// in a token and ignores any text around them.
        /// </summary>
        private static readonly Regex reImageId = new Regex(@"(\d+),(\d+),(\d+),(\d+)");

        public int EntryId;
        public int Version;
        public int PageNumber;
        public int StoreId;

        /// <summary>
        /// Parses "entry,version,page,store". A value too large for int makes int.Parse throw
        /// OverflowException instead of MalformedDataException.
        /// </summary>
        internal ImageFileIdentifier(string strStoreID)
        {
            var match = reImageId.Match(strStoreID);
            if (!match.Success)
                throw new MalformedDataException("invalid image identifier");

            EntryId = int.Parse(match.Groups[1].ToString(), CultureInfo.InvariantCulture);
            Version = int.Parse(match.Groups[2].ToString(), CultureInfo.InvariantCulture);
            // The page is zero-based in the server text and one-based here: "12,1,0,3" gives page
            // 1.
            PageNumber = int.Parse(match.Groups[3].ToString(), CultureInfo.InvariantCulture) + 1;
            StoreId = int.Parse(match.Groups[4].ToString(), CultureInfo.InvariantCulture);
        }

        internal static ImageFileIdentifier[] ParseIds(string strStoreIds)
        {
            // A null or empty list gives an empty array, never null.
            if (!string.IsNullOrEmpty(strStoreIds))
            {
                // Tokens are separated by spaces; runs of spaces are skipped. One bad token throws
                // for the whole list.
                string[] values = strStoreIds.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                ImageFileIdentifier[] ids = new ImageFileIdentifier[values.Length];
                for (int i = 0; i < values.Length; ++i)
                {
                    ids[i] = new ImageFileIdentifier(values[i]);
                }
                return ids;
            }
            return new ImageFileIdentifier[0];
        }
    }

    [Serializable]
    public struct ElectronicFileIdentifier
    {
        /// <summary>
        /// The regex is not anchored: it takes the first three comma-separated numbers found in the
        /// token.
        /// </summary>
        private static readonly Regex reElecId = new Regex(@"(\d+),(\d+),(\d+)");

        public int EntryId;
        public int Version;
        public int StoreId;

        /// <summary>
        /// Parses "entry,version,store". Unlike images, there is no page number here.
        /// </summary>
        internal ElectronicFileIdentifier(string strStoreID)
        {
            var match = reElecId.Match(strStoreID);
            if (!match.Success)
                throw new MalformedDataException("invalid electronic file identifier");

            EntryId = int.Parse(match.Groups[1].ToString(), CultureInfo.InvariantCulture);
            Version = int.Parse(match.Groups[2].ToString(), CultureInfo.InvariantCulture);
            StoreId = int.Parse(match.Groups[3].ToString(), CultureInfo.InvariantCulture);
        }

        internal static ElectronicFileIdentifier[] ParseIds(string strStoreIds)
        {
            // A null or empty list gives an empty array, never null.
            if (!string.IsNullOrEmpty(strStoreIds))
            {
                string[] values = strStoreIds.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                ElectronicFileIdentifier[] ids = new ElectronicFileIdentifier[values.Length];
                for (int i = 0; i < values.Length; ++i)
                {
                    ids[i] = new ElectronicFileIdentifier(values[i]);
                }
                return ids;
            }
            return new ElectronicFileIdentifier[0];
        }
    }

    [Serializable]
    public struct AttachmentFileIdentifier
    {
        /// <summary>
        /// The five groups are entry, version, page, item and store, in that order.
        /// </summary>
        private static readonly Regex reAttachId = new Regex(@"(\d+),(\d+),(\d+),(\d+),(\d+)");

        public int EntryId;
        public int Version;
        public int PageNumber;
        public int ItemId;
        public int StoreId;

        internal AttachmentFileIdentifier(string strStoreID)
        {
            var match = reAttachId.Match(strStoreID);
            if (!match.Success)
                throw new MalformedDataException("invalid attachment file identifier");

            EntryId = int.Parse(match.Groups[1].ToString(), CultureInfo.InvariantCulture);
            Version = int.Parse(match.Groups[2].ToString(), CultureInfo.InvariantCulture);
            // The page is zero-based in the server text and one-based here, the same as for
            // images.
            PageNumber = int.Parse(match.Groups[3].ToString(), CultureInfo.InvariantCulture) + 1;
            ItemId = int.Parse(match.Groups[4].ToString(), CultureInfo.InvariantCulture);
            StoreId = int.Parse(match.Groups[5].ToString(), CultureInfo.InvariantCulture);
        }

        internal static AttachmentFileIdentifier[] ParseIds(string strStoreIds)
        {
            // A null or empty list gives an empty array, never null.
            if (!string.IsNullOrEmpty(strStoreIds))
            {
                string[] values = strStoreIds.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                AttachmentFileIdentifier[] ids = new AttachmentFileIdentifier[values.Length];
                for (int i = 0; i < values.Length; ++i)
                {
                    ids[i] = new AttachmentFileIdentifier(values[i]);
                }
                return ids;
            }
            return new AttachmentFileIdentifier[0];
        }
    }
    
    /// <summary>
    /// Contains details about files that have mismatched checksums and
    /// missing checksums.
    /// </summary>
    [Serializable]
    public sealed class VolumeChecksumReport
    {
        /// <summary>
        /// Filled by FromXml on each completed refresh; each lowercase element name in the report maps to its text.
        /// </summary>
        Dictionary<string, string> props = new Dictionary<string, string>(8);

        // cache the arrays so we don't have to keep parsing them
        Array[] results = new Array[9];

        /// <summary>
        /// Constructs a <see cref="VolumeChecksumReport"/> object from volume Id.
        /// </summary>
        /// <param name="volumeId">The volume Id.</param>
        /// <param name="samplePercent">Percent of files to check.</param>
        /// <param name="session">Session to establish connection.</param>
        public VolumeChecksumReport(int volumeId, int samplePercent, ISession session)
            : this(new VolumeInfo(volumeId, session), samplePercent)
        {
        }
        
        /// <summary>
        /// Constructs a <see cref="VolumeChecksumReport"/> object from volume name.
        /// </summary>
        /// <param name="volumeName">The volume name.</param>
        /// <param name="samplePercent">Percent of files to check.</param>
        /// <param name="session">Session to establish connection.</param>
        public VolumeChecksumReport(string volumeName, int samplePercent, ISession session)
            : this(new VolumeInfo(volumeName, session), samplePercent)
        {
        }

        /// <summary>
        /// Constructs a <see cref="VolumeChecksumReport"/> object.
        /// </summary>
        /// <param name="volume">The volume that will be verified.</param>
        /// <param name="samplePercent">Sample percent by which to check the files.</param>
        internal VolumeChecksumReport(VolumeInfo volume, int samplePercent)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The valid range is 1 to 100 inclusive; 0 is rejected.
            if (samplePercent <= 0 || samplePercent > 100)
                throw new ArgumentOutOfRangeException("samplePercent");
            // A volume known only by name has no Id yet; Refresh fills it in before the Id is used
            // in the URL.
            if (volume.Id <= 0)
                volume.Refresh(false);

            this.Volume = volume;
            this.SamplePercent = samplePercent;
            HttpUrl url = new HttpUrl("/+LF/volcksum");
            url.InsertQuery("id", volume.Id);
            url.InsertQuery("samplepct", samplePercent);
            // This only starts the server check; the result fields stay empty until Refresh finds
            // the operation completed.
            GetLongOperation(url, Volume.Session);
        }

        /// <summary>
        /// Constructs a empty <see cref="VolumeChecksumReport"/> object.
        /// </summary>
        internal VolumeChecksumReport()
        {
        }

        /// <summary>
        /// Constructs a <see cref="VolumeChecksumReport"/> object from an existing <see cref="Obnevio.RepositoryAccess.LongOperation"/>.
        /// </summary>
        /// <param name="operation">A long operation.</param>
        /// <returns>The volume checksum report.</returns>
        /// <exception cref="ArgumentNullException" />
        public static VolumeChecksumReport ConstructReport(LongOperation operation)
        {
            if (operation == null)
                throw new ArgumentNullException("operation");

            // The empty constructor leaves Volume null and SamplePercent 0; only Operation is set.
            VolumeChecksumReport report = new VolumeChecksumReport() { Operation = operation };
            report.Refresh();

            return report;
        }

        /// <summary>
        /// The volume being verified with checksums.
        /// </summary>
        public VolumeInfo Volume { get; private set; }

        /// <summary>
        /// The sample percent of file to be verified.
        /// </summary>
        public int SamplePercent { get; private set; }

        /// <summary>
        /// The active check long operation.
        /// </summary>
        public LongOperation Operation { get; private set; }

        /// <summary>
        /// Gets an array of unique ids for attachment files with checksum mismatches.
        /// </summary>
        public AttachmentFileIdentifier[] AttachmentFileMismatches
        {
            get
            {
                // Each slot parses its server list only once. A null slot means not parsed yet,
                // and after parsing, an empty list is cached as an empty array, not null.
                if (results[0] == null)
                {
                    results[0] = AttachmentFileIdentifier.ParseIds(GetString("attachmismatches"));
                }
                return (AttachmentFileIdentifier[])results[0];
            }
        }

        /// <summary>
        /// Gets an array of unique ids for attachment files checksum property missing.
        /// </summary>
        public AttachmentFileIdentifier[] AttachmentFilesMissingChecksum
        {
            get
            {
                if (results[1] == null)
                {
                    results[1] = AttachmentFileIdentifier.ParseIds(GetString("attachmissingcksums"));
                }
                return (AttachmentFileIdentifier[])results[1];
            }
        }

        /// <summary>
        /// Gets an array of unique ids for attachment file data missing.
        /// </summary>
        public AttachmentFileIdentifier[] AttachmentFilesMissingData
        {
            get
            {
                if (results[2] == null)
                {
                    results[2] = AttachmentFileIdentifier.ParseIds(GetString("attachmissingdata"));
                }
                return (AttachmentFileIdentifier[])results[2];
            }
        }

        /// <summary>
        /// Gets the count of attachment files that have been sampled.
        /// </summary>
        public int AttachmentFilesChecked
        {
            get
            {
                // The count is 0 while the value is absent, for example before the operation
                // completes.
                return GetInt("attachtotalchecked");
            }
        }

        /// <summary>
        /// Gets an array of unique ids for electronic files with checksum mismatches.
        /// </summary>
        public ElectronicFileIdentifier[] ElectronicFileMismatches
        {
            get
            {
                if (results[3] == null)
                {
                    results[3] = ElectronicFileIdentifier.ParseIds(GetString("elecmismatches"));
                }
                return (ElectronicFileIdentifier[])results[3];
            }
        }

        /// <summary>
        /// Gets an array of unique ids for electronic file checksum property missing.
        /// </summary>
        public ElectronicFileIdentifier[] ElectronicFilesMissingChecksum
        {
            get
            {
                if (results[4] == null)
                {
                    results[4] = ElectronicFileIdentifier.ParseIds(GetString("elecmissingcksums"));
                }
                return (ElectronicFileIdentifier[])results[4];
            }
        }

        /// <summary>
        /// Gets an array of unique ids for electronic file data missing.
        /// </summary>
        public ElectronicFileIdentifier[] ElectronicFilesMissingData
        {
            get
            {
                if (results[5] == null)
                {
                    results[5] = ElectronicFileIdentifier.ParseIds(GetString("elecmissingdata"));
                }
                return (ElectronicFileIdentifier[])results[5];
            }
        }

        /// <summary>
        /// Gets the count of electronic files that have been sampled.
        /// </summary>
        public int ElectronicFilesChecked
        {
            get
            {
                return GetInt("electotalchecked");
            }
        }

        /// <summary>
        /// Gets an array of unique ids for image files with checksum mismatches.
        /// </summary>
        public ImageFileIdentifier[] ImageFileMismatches
        {
            get
            {
                if (results[6] == null)
                {
                    results[6] = ImageFileIdentifier.ParseIds(GetString("imgmismatches"));
                }
                return (ImageFileIdentifier[])results[6];
            }
        }

        /// <summary>
        /// Gets an array of unique ids for image file checksum property missing.
        /// </summary>
        public ImageFileIdentifier[] ImageFilesMissingChecksum
        {
            get
            {
                if (results[7] == null)
                {
                    results[7] = ImageFileIdentifier.ParseIds(GetString("imgmissingcksums"));
                }
                return (ImageFileIdentifier[])results[7];
            }
        }

        /// <summary>
        /// Gets an array of unique ids for image file data missing.
        /// </summary>
        public ImageFileIdentifier[] ImageFilesMissingData
        {
            get
            {
                if (results[8] == null)
                {
                    results[8] = ImageFileIdentifier.ParseIds(GetString("imgmissingdata"));
                }
                return (ImageFileIdentifier[])results[8];
            }
        }

        /// <summary>
        /// Gets the count of page image files that have been sampled.
        /// </summary>
        public int ImageFilesChecked
        {
            get
            {
                return GetInt("imgtotalchecked");
            }
        }

        /// <summary>
        /// Refreshes the checksum report.
        /// </summary>
        /// <returns>True if new information was obtained, otherwise false.</returns>
        public bool Refresh()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Without an operation there is nothing to poll.
            if (Operation == null)
                return false;

            // The status is refreshed only while still pending, and then checked again, so a
            // completed operation is fetched without another status call.
            if (!Operation.IsCompleted)
                Operation.Refresh();
            if (Operation.IsCompleted)
            {
                HttpUrl url = new HttpUrl("/+LF/volcksum");
                url.InsertQuery("opid", Operation.Id);
                // The earlier properties and cached arrays are cleared before the names are parsed
                // again.
                props.Clear();
                Array.Clear(results, 0, results.Length);
                SendRequest(url, Operation.session);
                return true;
            }
            return false;
        }

        void GetLongOperation(HttpUrl url, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest req = SessionHelper.CreateRequest(session, url))
            using (HttpResponse res = SessionHelper.SendRequest(session, req))
            {
                // Any status other than 200 is turned into the server's decoded error.
                if (res.StatusCode != System.Net.HttpStatusCode.OK)
                    throw ProtocolUtil.DecodeError(res);

                LongOperationInfo longOpInfo = new LongOperationInfo(XmlUtil.GetStdReader(res.GetResponseStream()));

                // Checks the reported status before the operation is saved, so Operation is never
                // set when this throws.
                longOpInfo.CheckStatus();

                this.Operation = new LongOperation(longOpInfo.Id, session);
            }
        }
        internal void SendRequest(HttpUrl url, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (HttpRequest req = SessionHelper.CreateRequest(session, url))
            using (HttpResponse res = SessionHelper.SendRequest(session, req))
            {
                if (res.StatusCode != System.Net.HttpStatusCode.OK)
                    throw ProtocolUtil.DecodeError(res);

                XmlReader reader = XmlUtil.GetStdReader(res.GetResponseStream());
                FromXml(reader);
                reader.Close();
            }
        }

        void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Elements before the report root are skipped; a response with no root is rejected.
            if (!reader.ReadToFollowing("volcksumreport", "http://obnevio.com/namespaces/cr/"))
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            while (reader.Read())
            {
                // Only elements in the report namespace become properties. Repeated names throw,
                // because Add rejects duplicate keys.
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                    props.Add(reader.LocalName, reader.IsEmptyElement ? "" : reader.ReadString());
            }
        }

        string GetString(string propName)
        {
            string val;
            // A missing property reads as "", which ParseIds turns into an empty array.
            if (props.TryGetValue(propName, out val))
                return val;
            else
                return "";
        }

        int GetInt(string propName)
        {
            string val;
            // Parsing uses the invariant culture; a non-numeric value throws FormatException.
            if (props.TryGetValue(propName, out val))
                return int.Parse(val, CultureInfo.InvariantCulture);
            else
                return 0;
        }
    }
}
