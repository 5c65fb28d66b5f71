using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Provides methods to support showing thumbnails of in an image list.
/// </summary>
public interface IThumbnailViewer : IBackendItemWithKey, IBackendItem
{
    /// <summary>
    /// Updates itself when endupdate called.
    /// </summary>
    void UpdateItem();

    /// <summary>
    /// Gets the current item associated with this viewer.
    /// </summary>
    object? TreeItem { get; set; }

    /// <summary>
    /// Selects the image at the given index and scrolls it into view.
    /// </summary>
    /// <param name="page">Page of item to select.</param>
    void Select(Page page);

    /// <summary>
    /// Adds the given item to the list.
    /// </summary>
    /// <param name="item"></param>
    void AddPage( IImageItem item );

    /// <summary>
    /// Updates an item in the list.
    /// </summary>
    /// <param name="item"></param>
    void UpdatePage( IImageItem item );

    /// <summary>
    /// Query the current provider for this page
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    IImageItem this[ int page ] { get; }

    /// <summary>
    /// Current displayed image
    /// </summary>
    IImageItem CurrentImage { get; }

    /// <summary>
    /// Is the current image a composite image or not
    /// </summary>
    bool CompositeItem { get; }

    /// <summary>
    /// Current image being displayed
    /// </summary>
    int CurrentPage { get; }

    /// <summary>
    /// Gets the indices of the currently selected images in the list.
    /// </summary>
    int[] SelectedImages { get; }

    /// <summary>
    /// Check CanZoomOut and CanZoomIn before stepping; ZoomOut and ZoomIn return nothing, so a
    /// refused step is not reported.
    /// </summary>
    void ZoomOut();
    void ZoomIn();
    bool CanZoomOut();
    bool CanZoomIn();
    /// <summary>
    /// Flips the view mode; IsList reports which mode is active after the call.
    /// </summary>
    void ToggleViewMode();

    /// <summary>
    /// Is this view mode in list mode or not
    /// </summary>
    bool IsList { get; }

    /// <summary>
    /// Pause the viewer
    /// </summary>
    void Pause();

    /// <summary>
    /// Resumes the viewer
    /// </summary>
    void Resume();

    /// <summary>
    /// Read-only here; zooming is the only size control this interface offers.
    /// </summary>
    int ThumbnailSize { get; } // in pixels
}
