/*
 * Declares the output-message control and the processing-results view, both on top of the shared
 * message-view and back-end interfaces. The control adds update suspension, per-message-type
 * colours, font and auto-save settings. The results view adds two auto-show switches.
 */
using System.Drawing;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// The control showing the output messages.
    /// </summary>
    public interface IOutputViewControl : IOutputView2, IOutputView, IOutputMessageView, IBackendItem
    {
        void SuspendUpdate();

        void ResumeUpdate();

        Color ErrorColor { get; set; }

        Color WarningColor { get; set; }

        Color InformationColor { get; set; }

        Color TokenColor { get; set; }

        Color ProcessingSummaryColor { get; set; }

        Color ProcessNameColor { get; set; }

        Font Font { get; set; }

        bool AutoSave { get; set; }

        int AutoSaveFrequency { get; set; }

        /// <summary>
        /// Selects by a string tag, not by index or message object.
        /// </summary>
        void Select(string tagToSelect);
    }

    /// <summary>
    /// The view showing the results of processing.
    /// </summary>
    public interface IProcessResults : IOutputMessageView, IBackendItem
    {
        bool AutoShowEnabled { get; set; }

        bool AutoShowOnlyOnce { get; set; }
    }
}
