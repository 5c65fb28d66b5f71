/*
 * Exposes read-only per-document figures: page counts by content kind, thumbnail and recycled
 * counts, total pages, and the electronic document's size and path.
 */
using Obnevio.RepositoryAccess;

namespace Obnevio.RepositoryAccess
{
    public interface IDocumentStatistics
    {
        int ImagePageCount { get; }

        int TextPageCount { get; }

        int LocationsPageCount { get; }

        int ThumbnailCount { get; }

        int RecycledPageCount { get; }

        long ElecDocumentSize { get; }

        string ElecDocumentPath { get; }

        int PageCount { get; }
    }
}
