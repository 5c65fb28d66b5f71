using System.Drawing;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Provides basic tasks for viewing OCR results
/// </summary>
public interface ITextViewer
{
    /// <summary>
    /// Returns the current available text file.  If not available
    /// returns a null ref
    /// </summary>
    string CurrentTextFile { get; set; }

    /// <summary>
    /// Gets/Sets the font of the text viewer
    /// </summary>
    Font TextFont { set; }

    /// <summary>
    /// Gets or sets whether the user may edit the text.
    /// </summary>
    bool IsReadOnly { get; set; }
}
