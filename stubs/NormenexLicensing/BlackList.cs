// Stand-in for the NormenexLicensing library: the licence server's blacklist answer, read as
// '|'-separated entries whose first entry echoes the request's timestamp.
using System.Collections.Generic;
using System.Linq;

namespace NormenexLicensing
{
    public class BlackList
    {
        public class Entry
        {
            public string Serial;
        }

        public List<Entry> Serials = new List<Entry>();

        /// <summary>The sent serials that the answer lists as revoked (the timestamp entry aside).</summary>
        public List<string> GetBlackSerials(IEnumerable<string> sentSerials)
        {
            return Serials.Skip(1).Select(e => e.Serial).Where(s => sentSerials.Contains(s)).ToList();
        }
    }

    public static class BlackListParser
    {
        public static BlackList Read(string answer)
        {
            BlackList blackList = new BlackList();
            foreach (string serial in answer.Split('|'))
                blackList.Serials.Add(new BlackList.Entry { Serial = serial });
            return blackList;
        }
    }
}
