using System.Drawing;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

/// <summary>
/// Indicates the tree view image and selected images to
/// use in a tree view for the item
/// </summary>
public interface IItemImageDesigner
{
    /// <summary>
    /// Keys name images in a list, while Image and SelectedImage supply the images directly.
    /// </summary>
    string ImageKey { get; }

    string SelectedImageKey { get; }

    Image Image { get; }
    
    Image SelectedImage { get; }

}
