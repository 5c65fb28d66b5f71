using System.Collections.Generic;
using Obnevio.Metadata.ComponentModel;

namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// Provides ObnevioEntry specific information back to the user based on the currently selected metadata page.
    /// </summary>
    public interface IMetadataPageService
    {
        /// <summary>
        /// Current page, or UNKNOWN (-1) when not yet known.
        /// </summary>
        ObnevioMetadataPage SelectedPage
        {
            get;
        }

        /// <summary>
        /// Only the pages present for this entry; order follows the collection, not
        /// MetadataPageRank.
        /// </summary>
        ICollection<ObnevioMetadataPage> Pages
        {
            get;
        }
    }
}
