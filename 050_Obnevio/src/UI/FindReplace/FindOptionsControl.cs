/*
 * Lets callers read and write a whole FindOptions value through a group of check boxes and two
 * drop-down lists. The FindOptions getter builds a new options object from the current control
 * states, and the setter pushes an object's values back into those controls. The extension filter
 * list is filled through SetExtensionFilters, which always puts the all-files entry first. User
 * edits set HasChanged, which raises HasChangedChanged only when its value actually flips, and the
 * regex/wildcard controls also raise UseRegexOrWildcardChanged. The control's height depends on
 * whether the filter row is shown, and OnResize reports real height changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio;
using Obnevio.Collections;

namespace Obnevio.UI.FindReplace
{
    /// <summary>
    /// Represents a user control for viewing and changing the <see cref="FindOptions"/>.
    /// </summary>
    public partial class FindOptionsControl : RtlUserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FindOptionsControl"/> class.
        /// </summary>
        public FindOptionsControl()
        {
            // Must run first, because the lines below use controls that it creates.
            InitializeComponent();

            // The all-files entry has an empty Value, so a FindOptions whose ExtensionFilter is
            // empty matches it in the setter's loop.
            this.allFilesFilter = new Display<string>(string.Empty, Obnevio.Resource.FindOptionsFilter_AllFiles);

            // The getter reads index 0 as regular expressions and index 1 as wildcards, so
            // starting at 0 means regular expressions.
            this.uxUseValue.SelectedIndex = 0;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the find options.
        /// </summary>
        public FindOptions FindOptions
        {
            get
            {
                // Only one of the two flags can be true, because the index cannot be 0 and 1 at
                // once, so the FindOptions constructor below never sees both set. If the box is
                // unchecked, both flags are false.
                bool useRegex = this.uxUseRegexOrWildcard.Checked && this.uxUseValue.SelectedIndex == 0;
                bool useWildcards = this.uxUseRegexOrWildcard.Checked && this.uxUseValue.SelectedIndex == 1;
                // This requires an item to be selected in the filter list, so SetExtensionFilters
                // and a selection must come before the getter is read.
                string filter = ((Obnevio.Collections.Display<string>)this.uxExtensionFilter.SelectedItem).Value;

                return new FindOptions(this.uxMatchCase.Checked, this.uxMatchWholeWord.Checked, this.uxSearchUp.Checked, useWildcards, useRegex, filter);
            }
            set
            {
                // A null value leaves every control unchanged.
                if (value != null)
                {
                    this.uxMatchCase.Checked = value.MatchCase;
                    this.uxMatchWholeWord.Checked = value.MatchWholeWord;
                    this.uxSearchUp.Checked = value.SearchUp;
                    this.uxUseRegexOrWildcard.Checked = value.UseWildcards || value.UseRegularExpressions;
                    // For example, wildcards on gives a checked box and index 1, and regex only
                    // gives a checked box and index 0.
                    this.uxUseValue.SelectedIndex = (value.UseWildcards ? 1 : 0);
                    // Selecting all-files first makes it the fallback when no item matches. The
                    // loop then picks the last item whose Value equals the wanted filter.
                    this.uxExtensionFilter.SelectedItem = this.allFilesFilter;
                    foreach (Obnevio.Collections.Display<string> filter in this.uxExtensionFilter.Items)
                    {
                        if (filter.Value == value.ExtensionFilter)
                            this.uxExtensionFilter.SelectedItem = filter;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the extension filter is visible.
        /// </summary>
        public bool ShowExtensionFilter
        {
            get { return this.showExtensionFilter; }
            set
            {
                if (this.showExtensionFilter != value)
                {
                    this.showExtensionFilter = value;
                    this.label1.Visible = this.showExtensionFilter;
                    this.uxExtensionFilter.Visible = this.showExtensionFilter;

                    // Runs after the visibility change, because UpdateHeight measures from
                    // whichever row is now shown.
                    this.UpdateHeight();
                }
            }
        }

        /// <summary>
        /// Sets the extension filters.
        /// </summary>
        public void SetExtensionFilters(Display<string>[] filters)
        {
            if (filters != null)
            {
                // A null array keeps the existing list. Clearing the list also drops the current
                // selection, so the setter or the user must select again.
                this.uxExtensionFilter.Items.Clear();
                this.uxExtensionFilter.Items.Add(this.allFilesFilter);
                this.uxExtensionFilter.Items.AddRange(filters);
            }
        }

        /// <summary>
        /// Gets or sets whether the find options have changed since the last find.
        /// </summary>
        public bool HasChanged
        {
            get { return this.hasChanged; }
            set
            {
                // Setting the same value again raises nothing, so repeated edits while HasChanged
                // is already true raise no events.
                if (this.hasChanged != value)
                {
                    this.hasChanged = value;
                    if (this.HasChangedChanged != null)
                        this.HasChangedChanged(this, System.EventArgs.Empty);
                }
            }
        }

        private void UpdateHeight()
        {
            if (this.ShowExtensionFilter)
            {
                // The height is the bottom of the last visible row plus a 6-pixel margin. For
                // example, a Bottom of 80 gives a height of 86.
                this.Height = this.uxExtensionFilter.Bottom + 3 * 2;
            }
            else
            {
                this.Height = this.uxUseFlowPanel.Bottom + 3 * 2;
            }
        }

        #endregion Public Properties

        #region UI Events

        private void uxUseRegexOrWildcard_CheckedChanged(object sender, System.EventArgs e)
        {
            // The getter ignores the drop-down's index while the box is unchecked, so the
            // drop-down is disabled in that state.
            this.uxUseValue.Enabled = this.uxUseRegexOrWildcard.Checked;

            this.HasChanged = true;

            if (this.UseRegexOrWildcardChanged != null)
                this.UseRegexOrWildcardChanged(this, System.EventArgs.Empty);
        }

        private void uxUseValue_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.HasChanged = true;

            if (this.UseRegexOrWildcardChanged != null)
                this.UseRegexOrWildcardChanged(this, System.EventArgs.Empty);
        }

        private void uxMatchCase_CheckedChanged(object sender, System.EventArgs e)
        {
            this.HasChanged = true;
        }

        private void uxMatchWholeWord_CheckedChanged(object sender, System.EventArgs e)
        {
            this.HasChanged = true;
        }

        private void uxSearchUp_CheckedChanged(object sender, System.EventArgs e)
        {
            this.HasChanged = true;
        }

        private void uxSearchHidden_CheckedChanged(object sender, System.EventArgs e)
        {
            this.HasChanged = true;
        }

        private void uxExtensionFilter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.HasChanged = true;
        }

        #endregion UI Events

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);

            // previousHeight starts at 0, so the first resize to a nonzero height raises
            // HeightChanged.
            if ((this.Height != this.previousHeight) && (this.HeightChanged != null))
                this.HeightChanged(this, System.EventArgs.Empty);

            this.previousHeight = this.Height;
        }

        #region Public Events

        /// <summary>
        /// Occurs when the HasChanged property value changes.
        /// </summary>
        [Category("HasChanged"), Description("Occurs when the HasChanged property value changes.")]
        public event System.EventHandler HasChangedChanged;

        /// <summary>
        /// Occurs when the "Use" setting changes.
        /// </summary>
        [Category("UseRegexOrWildcardChanged"), Description("Occurs when the 'Use' setting changes.")]
        public event System.EventHandler UseRegexOrWildcardChanged;

        /// <summary>
        /// Occurs when the height of the control changes.
        /// </summary>
        [Category("HeightChanged"), Description("Occurs when the height of the control changes.")]
        public event System.EventHandler HeightChanged;

        #endregion Public Events

        #region Data Members

        private bool showExtensionFilter = true;
        /// <summary>
        /// Because this starts as true, edits made before anyone sets HasChanged to false raise no
        /// HasChangedChanged event.
        /// </summary>
        private bool hasChanged = true;
        private Obnevio.Collections.Display<string> allFilesFilter;
        private int previousHeight;

        #endregion Data Members
    }
}
