using System.Collections.Generic;
using Obnevio.Metadata.ComponentModel;

namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// Defines an interface for user defined hooks that the fields dll will call to load entry links into the Links and
    /// Link Groups panels. After entry links are loaded, we can then allow the user to double-click the link that will
    /// call OpenEntryItem
    /// </summary>
    public interface ILinkGroupEntryLinkServices
    {
        /// <summary>
        /// Gets or sets if the user would like to view their links by link group
        /// </summary>
        bool ViewLinkGroupByDefault
        {
            // Has a setter, unlike the other flags here, so the panel can store the user's choice
            // back.
            get;
            set;
        }

        /// <summary>
        /// Gets if the user has access to the comment column in order to show the comment column 
        /// in the links panel
        /// </summary>
        bool ShowLinkComment
        {
            // When false, the comment column stays hidden.
            get;
        }

        /// <summary>
        /// Gets if the user has access to the link group column in order to show the link groups 
        /// panel and allows the user to view by link group
        /// </summary>
        bool ShowLinkGroup
        {
            // When false, the link groups panel and the view-by-group option are not offered.
            get;
        }

        /// <summary>
        /// Gets the list of entry links from the selected entry
        /// </summary>
        List<ObnevioEntryLinkInfo> LoadEntryLinkInfoList();

        /// <summary>
        /// Gets the list of entry links from the selected entry with a link group
        /// </summary>
        List<ObnevioLinkGroupInfo> LoadLinkGroupInfoList();

        /// <summary>
        /// Method that is called when user double-clicks a ObnevioEntryLinkInfo in the Links or
        /// Link Groups panel
        /// </summary>
        /// <param name="entry">Laserfice entry</param>
        void OpenEntryItem(ObnevioEntryItem entry);
    }
}
