using System.Drawing;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

/// <summary>
/// Theme properties for the <see cref="FilterableOutputView"/>.
/// </summary>
public interface IOutputViewTheme
{
    Color OutputViewBackColor { get; }
    Color OutputViewTextColor { get; }
    /// <summary>
    /// One color per OutputMessageType: Error, Warning, Normal and Token.
    /// </summary>
    Color ErrorMessageColor { get; }
    Color WarningMessageColor { get; }
    Color NormalMessageColor { get; }
    Color TokenMessageColor { get; }
}
