namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// When the removable pages process is used, describes what values to use to
/// determine whether the pages should be removed.
/// </summary>
public enum RemovalCriteria
{
    /// <summary>
    /// Use a range of page numbers based on the original position of the page
    /// </summary>
    [SRDisplayName( "RemovalCriteriaNumberDisplayName" )]
    PageNumber,

    /// <summary>
    /// How many bytes is the image representing the page?
    /// </summary>
    [SRDisplayName( "RemovalCriteriaSizeDisplayName" )]
    PageSize,

    // Names other versions of the callers give the same criteria.
    FromPageCount = PageNumber,
    FromPDFSize = PageSize
}
