/*
 * Data contract type holding a count of index file entries.
 */
namespace Obnevio.DistributedProcessing.Common.Jobs
{
    using System.Runtime.Serialization;

    [DataContract]
    public class JobArchiveIndexFileInfo
    {
        public int NumEntries { get; set; }
    }
}
