/*
 * Declares the image-processing list as an admin item with its own designer, keeping all list
 * behaviour from ProcessList.
 */
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [SRDisplayName("ImageProcessing_Name")]
    [BPItem(AdminItem = true)]
    [Designer(typeof(ImageProcessesDesigner), typeof(BPItemDesigner))]
    [SRBitmap("ImageProcessing")]
    public class ImageProcesses : ProcessList
    {

    }
}
