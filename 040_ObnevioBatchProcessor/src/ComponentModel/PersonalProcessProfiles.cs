/*
 * Collection of personal process profiles: all list handling comes from ProcessProfilesBase, and
 * this class only reports its own item type.
 */
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [SRDisplayName("PersonalProcessProfiles_Name")]
    [SRBitmap("PersonalProcessProfiles")]
    [Designer(typeof(ProcessProfilesBaseDesigner), typeof(BPItemDesigner))]
    [BPItemAttribute(AdminItem = true)]
    [StandardCommandSupport(SupportPaste = true)]
    public class PersonalProcessProfiles
: ProcessProfilesBase
    {
        protected override SessionItemType ItemType
        {
            get
            {
                // This value is the only difference from PublicProcessProfiles, which uses the
                // same designer and paste support.
                return SessionItemType.PersonalProcessProfiles;
            }
        }
    }
}
