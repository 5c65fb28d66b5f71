using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Provides the identifications process list of the Application.
    /// </summary>
    [SRDisplayName("IdentificationsDisplayName")]
    [BPItem(AdminItem=true)]
    [System.ComponentModel.Designer(typeof(Obnevio.BatchProcessor.ComponentModel.Design.IdentificationsDesigner), typeof(BPItemDesigner))]
    [SRBitmap("Identifications")]
    public class Identifications : ProcessList
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Identifications"/> class.
        /// </summary>
        public Identifications()
        {
        }

    }
}
