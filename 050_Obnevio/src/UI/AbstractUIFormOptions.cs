/*
 * Holds display options for tabs, auto-hide animation and tool window hints and guides, and raises
 * Changed whenever one of them takes a new value. Every property setter follows the same pattern:
 * compare with the stored field, assign, then call OnChanged. Listeners therefore hear only real
 * changes, and by the time Changed fires the field already holds the new value. No setter
 * validates its input.
 */
using System;

namespace Obnevio.UI
{
    public class AbstractUIFormOptions
    {
        private bool tabIcons;
        /// <summary>
        /// Default 150; the setter accepts any int, including zero or negative widths.
        /// </summary>
        private int tabMaxTextWidth = 150;
        /// <summary>
        /// Step counts for auto-hide show and hide, both 10 by default; like every other setter
        /// here, no range is enforced.
        /// </summary>
        private int autoHideShowSteps = 10;
        private int autoHideHideSteps = 10;
        private bool singleTabVisible = true;
        private ToolWindowHintStyle toolWindowHintStyle = ToolWindowHintStyle.Translucent;
        private ToolWindowGuideStyle toolWindowGuideStyle = ToolWindowGuideStyle.Sunken;

        #region Constructor

        public AbstractUIFormOptions() { }

        #endregion

        #region Public Event

        /// <summary>
        /// Carries only EventArgs.Empty, so handlers must read the properties back to learn what
        /// changed; one event covers all seven options.
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region Public Properties

        public int TabMaxTextWidth
        {
            get { return tabMaxTextWidth; }
            set
            {
                // Equality guard: assigning the current value again raises no Changed event.
                if (tabMaxTextWidth != value)
                {
                    tabMaxTextWidth = value;
                    OnChanged();
                }
            }
        }

        public bool TabIcons
        {
            get { return tabIcons; }
            set
            {
                if (tabIcons != value)
                {
                    tabIcons = value;
                    OnChanged();
                }
            }
        }

        public int AutoHideShowSteps
        {
            get { return autoHideShowSteps; }
            set
            {
                if (autoHideShowSteps != value)
                {
                    autoHideShowSteps = value;
                    OnChanged();
                }
            }
        }
        public int AutoHideHideSteps
        {
            get { return autoHideHideSteps; }
            set
            {
                if (autoHideHideSteps != value)
                {
                    autoHideHideSteps = value;
                    OnChanged();
                }
            }
        }

        public bool SingleTabVisible
        {
            get { return singleTabVisible; }
            set
            {
                if (singleTabVisible != value)
                {
                    singleTabVisible = value;
                    OnChanged();
                }
            }
        }

        public ToolWindowHintStyle ToolWindowHintStyle
        {
            get { return toolWindowHintStyle; }
            set
            {
                if (toolWindowHintStyle != value)
                {
                    toolWindowHintStyle = value;
                    OnChanged();
                }
            }
        }

        public ToolWindowGuideStyle ToolWindowGuideStyle
        {
            get { return toolWindowGuideStyle; }
            set
            {
                if (toolWindowGuideStyle != value)
                {
                    toolWindowGuideStyle = value;
                    OnChanged();
                }
            }
        }

        #endregion

        #region Private Methods

        private void OnChanged()
        {
            // With no subscribers OnChanged does nothing; otherwise it notifies with this instance
            // as sender.
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        #endregion
    }
}
