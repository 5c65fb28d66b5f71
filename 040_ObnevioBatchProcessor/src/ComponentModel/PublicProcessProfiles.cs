/*
 * Collection of public process profiles, sharing all list handling with ProcessProfilesBase and
 * only reporting its own item type.
 */
using System.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [SRDisplayName("PublicProcessProfiles_Name")]
    [SRBitmap("PublicProcessProfiles")]
    [Designer(typeof(ProcessProfilesBaseDesigner), typeof(BPItemDesigner))]
    [BPItemAttribute(AdminItem=true)]
    [StandardCommandSupport(SupportPaste=true)]
    public class PublicProcessProfiles
: ProcessProfilesBase
    {
        protected override SessionItemType ItemType
        {
            get
            {
                // The same designer rejects pasting a profile whose name is already used in this
                // collection.
                return SessionItemType.PublicProcessProfiles;
            }
        }
    }
}
