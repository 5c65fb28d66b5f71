using System.Drawing;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

/// <summary>
/// Theme properties for the <see cref="ISessionTreeViewer"/>.
/// </summary>
public interface ISessionTreeTheme
{
    /// <summary>
    /// Normal back color for the tree view
    /// </summary>
    Color TreeBackColor { get; }
    
    /// <summary>
    /// Normal text color for the tree view
    /// </summary>
    Color TreeTextColor { get; }
    
    /// <summary>
    /// Hot Tracked/Claimed operator back color for the tree view.
    /// </summary>
    Color TreeHighlightBackColor { get; }
    
    /// <summary>
    /// Hot tracked/Claimed operator text color for the tree view.
    /// </summary>
    Color TreeHighlightTextColor { get; }
}
