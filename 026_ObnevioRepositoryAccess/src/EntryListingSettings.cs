using System;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// Settings information to pass to EntryListing functions
  /// </summary>
  [Serializable]
  public sealed class EntryListingSettings : EntryListingBaseSettings
  {
    /// <summary>
    /// Initializes a new EntryListingSettings with IncludeShortcuts set to true by default.
    /// </summary>
    public EntryListingSettings()
    {
      // Unlike the base class, whose bool properties default to false, this listing includes
      // shortcuts unless told otherwise.
      IncludeShortcuts = true;
    }
  }
}
