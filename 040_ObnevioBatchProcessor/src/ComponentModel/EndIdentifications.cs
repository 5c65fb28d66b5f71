using Obnevio.ComponentModel;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Marks the end of the identification processes in a document class; it accepts only
    /// identification processes.
    /// </summary>
    [BPItem(AdminItem = true)]
    [SRDisplayName("EndIdentificationsDisplayName")]
    [SRBitmap("EndIdentifications")]
    [Designer(typeof(EndIdentificationsDesigner), typeof(BPItemDesigner))]
    public class EndIdentifications : ProcessList
    {
        #region Constructors
        public EndIdentifications() :
            base("EndProcesses") { }
        #endregion
        #region Properties

        [DesignerVisible(false)]
        [Browsable(false)]
        public override ProcessCategoryTypes SupportedProcessTypes  => ProcessCategoryTypes.Identifications;


        #endregion
    }
}
