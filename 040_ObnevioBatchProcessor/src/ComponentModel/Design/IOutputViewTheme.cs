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
    /// One color per OutputMessageType: Error, Warning, Information (also read as
    /// NormalMessageColor), Token, ProcessingSummary and ProcessName.
    /// </summary>
    Color ErrorMessageColor { get; }
    Color WarningMessageColor { get; }
    Color NormalMessageColor { get; }
    Color TokenMessageColor { get; }
    Color InformationMessageColor { get; }
    Color ProcessingSummaryColor { get; }
    Color ProcessNameColor { get; }

    /// <summary>Whether the theme has a color for the message type.</summary>
    bool IsMessageTypeSupported(OutputMessageType messageType);

    /// <summary>The color of the message type.</summary>
    Color GetMessageTypeColor(OutputMessageType messageType);
}

