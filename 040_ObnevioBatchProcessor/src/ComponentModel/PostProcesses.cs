/*
 * A process list keyed "PostProcesses", marked as an admin item with its own designer, display
 * name and bitmap, that accepts only the `Processes` category of process types.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [SRDisplayName("PostProcessing_Name")]
    [BPItem(AdminItem = true)]
    [Designer(typeof(PostProcessDesigner), typeof(BPItemDesigner))]
    [SRBitmap("PostProcessing")]
    public class PostProcesses : ProcessList
    {
        public PostProcesses()
            : base("PostProcesses")
        { 
        }

        [DesignerVisible(false)]
        [Browsable(false)]
        public override ProcessCategoryTypes SupportedProcessTypes
        {
            get
            {
                return ProcessCategoryTypes.Processes;
            }
        }
    }
}
