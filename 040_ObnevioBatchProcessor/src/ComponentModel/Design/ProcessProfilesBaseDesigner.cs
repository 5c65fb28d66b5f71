/*
 * Designer for a collection of process profiles. Its child add, remove and move hooks do nothing,
 * and the one rule it adds is on paste: only process profiles are accepted, and only when no
 * profile already in the collection has the same name.
 */
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Designer for the ProcessProfiles collection.
    /// </summary>
    public class ProcessProfilesBaseDesigner
      : BPTypedItemDesigner<ProcessProfilesBase>, ICompositeItemDesigner
    {
        #region ICompositeItemDesigner Members

        public virtual void OnChildAdded(ISessionItem child)
        {
        }

        public virtual void OnChildRemoved(ISessionItem child, int previousIndex)
        {
        }

        public virtual void OnChildMoved(ISessionItem child, int previousIndex)
        {
        }

        public virtual void OnChildMoved(ISessionItem child, ISessionItem previousParent, int previousIndex)
        {
        }

        #endregion

        protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            if (sessionItemType == SessionItemType.ProcessProfile)
            {
                //don't allow paste of profiles with the same name
                ProcessProfile clipboardProf = clipboardItem as ProcessProfile;
                if (clipboardProf != null)
                {
                    foreach (ProcessProfile existingProf in this.Item)
                    {
                        // The string == is ordinal and case-sensitive, so a pasted "Scan" is
                        // refused beside "Scan" but allowed beside "scan".
                        if (existingProf.Name == clipboardProf.Name)
                        {
                            return false;
                        }
                    }
                }

                // Clipboard items of the profile type that are not ProcessProfile objects skip the
                // name check, and the base designer decides.
                return base.CanPasteItem(sessionItemType, clipboardItem);
            }

            // Any other item type, such as a single process, is refused here.
            return false;
        }

    }
}
