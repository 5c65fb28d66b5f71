using System.Collections.Generic;
using Obnevio.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;


namespace Obnevio.UI.EditPanel
{
    /// <summary>
    /// Defines an interface that must be implemented in order to 
    /// be hosted by an IPanelableTabbedHost.  This
    /// interface defines the additional properties required
    /// to define an embeddable panel.
    /// </summary>
    public interface IEditPanel : IResizable, IResizableWidth,
        IResizableHeight, IHeightDependsOnWidth
    {
        /// <summary>
        /// This method is called to save the panel state.
        /// </summary>
        void Save(System.Xml.XmlWriter writer);
        /// <summary>
        /// This method is called to load the panel state.
        /// </summary>
        void Load(System.Xml.XmlReader reader);
        /// <summary>
        /// Provides notification to the panel that the host is
        /// displaying the panel.
        /// </summary>
        void NotifyPanelShown();
        /// <summary>
        /// Gets the edit panel control this panel holds.
        /// </summary>
        EditPanelControlBase EditControl
        {
            // Get-only, so callers cannot swap the hosted control through this interface.
            get;
        }
        /// <summary>
        /// Gets the title to display for the panel.
        /// </summary>
        string Title
        {
            get;
        }
        /// <summary>
        /// Gets the border to appear in between panels.
        /// </summary>
        int Border
        {
            get;
        }
        /// <summary>
        /// Gets the sort order of the panel if the panels are sorted.
        /// </summary>
        int Rank
        {
            // Only matters when the panels are sorted.
            get;
        }
        /// <summary>
        /// Gets the location in which the tabbed panel should be displayed.
        /// </summary>
        EditPanelLocation EditPanelLocation
        {
            get;
        }
        /// <summary>
        /// This property tells whether the panel should be sequential
        /// or not.
        /// </summary>
        bool IsSequential
        {
            get;
            // Settable, unlike most members here, so a caller can switch the panel between
            // sequential and non-sequential mode after creation.
            set;
        }
        /// <summary>
        /// Whether there should be a scroll bar if the panel is too large.
        /// </summary>
        bool IsScrollablePanel
        {
            // When false, a panel larger than its area gets no scroll bar.
            get;
        }
        /// <summary>
        /// Offset of slide panels, in pixels
        /// </summary>
        int Offset { get; }
        /// <summary>
        /// Title of the help
        /// </summary>
        string HelpTitle { get; }
        /// <summary>
        /// Body of the help
        /// </summary>
        string HelpBody { get; }
        /// <summary>
        /// List of items of help
        /// </summary>
        List<HelpListItem> HelpItems { get; }
        /// <summary>
        /// Whether the panel can scroll in sequential mode
        /// </summary>
        bool SequentialModeIgnore { get; }
        /// <summary>
        /// Category of the panels, and can also be used as icon category
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Whether the panel is ignoring the scroll appearance of its panel.
        /// </summary>
        bool SuspendUpdateLayout
        {
            get;
            // Settable, so a caller can suspend the panel's handling of its scroll appearance and
            // later resume it. While it is true, the panel ignores that appearance.
            set;
        }
        /// <summary>
        /// Updates the theme after the user chooses a new theme.  When this method is called, the corners will be changed,
        /// the colors will be changed, the gradient will be different, etc.
        /// </summary>
        void UpdateTheme();
    }
}
