/*
 * Attribute for fields that stores a single integer rank, fixed by its constructor and readable
 * through Rank.
 */
using System;
using System.Diagnostics;

namespace Obnevio.Metadata.ComponentModel
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MetadataPageRankAttribute : Attribute
    {
        public int Rank { get; private set; }

        [DebuggerStepThrough]
        public MetadataPageRankAttribute(int rank)
        {
            this.Rank = rank;
        }
    }
}
