/*
 * Index entry that points from a job id to its archive file and converts to and from the five
 * string fields of a delimited text line.
 */
using System;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.Jobs
{
    [DataContract]
    public class ArchivedJobIndexRecord
    {
        [DataMember]
        public JobId JobId { get; set; }

        [DataMember]
        public DateTime DateLastUpdated { get; set; }

        [DataMember]
        public string ArchiveFilePath { get; set; }

        public string[] ConvertToDeliminatedTextFileFields()
        {
            // Field order is job number, group number, session creation ticks, last-updated date,
            // file path. The date uses the current culture's default format, so reading it back
            // needs the same culture.
            return new string[]{
                this.JobId.JobNo.ToString(), 
                this.JobId.JobGroupId.GroupNum.ToString(), 
                this.JobId.SessionId.CreationTimeTicks.ToString(),
                DateLastUpdated.ToString(),
                ArchiveFilePath};
        }

        public static ArchivedJobIndexRecord ParseFromDeliminatedTextFileFields(string[] fields)
        {
            int jobNo = int.Parse(fields[0]);
            int jobGroupId = int.Parse(fields[1]);
            long sessionId = long.Parse(fields[2]);
            DateTime dateLastUpdated = DateTime.Parse(fields[3]);
            string archivedJobFilePath = fields[4];
            // The JobId constructor takes the number, session and group in that order, which
            // differs from the field order.
            return new ArchivedJobIndexRecord() { JobId = new JobId(jobNo, new SessionId(sessionId), new JobGroupId(jobGroupId)), DateLastUpdated = dateLastUpdated, ArchiveFilePath = archivedJobFilePath };
        }

        public static bool TryParseFromDeliminatedTextFileFields(string[] fields, out ArchivedJobIndexRecord record)
        {
            record = null;
            // Anything other than exactly five fields, or any parse failure, gives false with
            // record left null.
            if (fields == null || fields.Length != 5) return false;
            try
            {
                record = ParseFromDeliminatedTextFileFields(fields);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
