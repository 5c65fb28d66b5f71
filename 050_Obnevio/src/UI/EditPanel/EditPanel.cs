namespace Obnevio.UI.EditPanel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    
    using Obnevio.ComponentModel;
    
    
    

    /// <summary>
    /// Edit panels are basic containers inside an <see cref="EditPanelContainer" />. They host a single <see cref="EditPanelControlBase" />.
    /// </summary>
    /// <seealso cref="EditPanelContainer" />
    public partial class EditPanel : RtlUserControl,
        IEditPanel,
        IResizable,
        IResizableWidth,
        IResizableHeight,
        IHeightDependsOnWidth {
        #region Events

        /// <summary>
        /// The user has double clicked on the Edit Panel header
        /// </summary>
        public event EventHandler HeaderDoubleClick;

        #endregion // Events

        #region Private Fields
        // XmlTags
        private const string XmlVisible = "Visible";
        private const string XmlCollapsed = "Collapsed";
        private const string XmlShowHelp = "ShowHelp";

        private const int WarningIndentAmount = 25;

        private bool showHelp = true;
        private int previousHeight = 0;
        private int previousWidth = 0;
        private EditPanelControlBase editControl = null;
        private bool collapsed = false;
        private bool showInstructions = true;
        private Color borderColor;
        private bool suspendLayout = false;
        private EditPanelContainer container;
        private int rank = 0;
        private int border = 1;
        private ContextMenuStrip errorMenu;
        private List<LFValidationError> externalErrors = new List<LFValidationError>();
        private bool titleBorderOnly = false;
        private int offset = 0;
        private string category = string.Empty;
        private EditPanelLocation editPanelLocation = EditPanelLocation.Properties;
        private bool allowCollapse = true;
        private bool externalSuspendLayout = false;
        private bool scrollable = true;
        private bool isSequential = false;
        #endregion // Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EditPanel"/> class. 
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="editControl">The edit control.</param>
        /// <exception cref="ArgumentNullException"><paramref name="editControl"/> or <paramref name="container"/> is null</exception>
        public EditPanel(EditPanelContainer container, EditPanelControlBase editControl) {
            InitializeComponent();
            if (container == null)
                throw ER.NewArgumentNullException("container");
            if (editControl == null)
                throw ER.NewArgumentNullException("editControl");

            this.container = container;
            this.borderColor = container.Theme.PanelBorderColor;
            this.BackColor = container.Theme.PanelBackColor;
            TitleLabel.ForeColor = container.Theme.TitleTextColor;

            // The initial rank is the container's panel count at construction. It is also used as
            // the control Name.
            rank = container.SettingPanels.Count;

            this.HeaderBar.Renderer = TitleBarRenderer.Instance;

            this.HeaderBar.Tag = this;

            this.editControl = editControl;
            // Subscriptions made here are removed in Dispose. Any new one must be removed there as
            // well.
            this.EditControl.HeightChanged += new EventHandler<ChangedEventArgs<int>>(EditControl_HeightChanged);
            this.EditControl.WidthChanged += new EventHandler<ChangedEventArgs<int>>(EditControl_WidthChanged);
            this.EditControl.MarginChanged += new EventHandler(EditControl_MarginChanged);
            this.EditControl.MouseClick += new MouseEventHandler(EditPanel_MouseClick);
            this.EditControl.IsValidChanged += new EventHandler(EditControl_IsValidChanged);
            this.EditControl.Theme = container.Theme;
            editControl.Margin = new System.Windows.Forms.Padding(
                6,
                3,
                6,
                6);

            this.Controls.Add(editControl);

            HelpLabel.HeightChanged += new EventHandler<ChangedEventArgs<int>>(HelpLabel_HeightChanged);
            InstructionsLabel.HeightChanged += new EventHandler<ChangedEventArgs<int>>(InstructionsLabel_HeightChanged);

            HelpButton.Image = Resource.HelpHot;
            CloseButton.Image = Resource.CloseHot;
            ErrorButton.Image = Resource.ValidationErrorMini;

            errorMenu = new ThemedContextMenuStrip();
            errorMenu.ShowImageMargin = false;

            errorMenu.Opened += new EventHandler(ErrorMenu_Opened);
            errorMenu.Closed += new ToolStripDropDownClosedEventHandler(ErrorMenu_Closed);

            // Name is derived from rank. Panels built while the count is the same get the same
            // name.
            this.Name = rank.ToString();

            UpdateRightToLeft();
            UpdateBackColor(editPanelLocation);
        }

        #endregion // Public Constructors

        #region RightToLeft
        private void UpdateRightToLeft() {
            if (RightToLeft == RightToLeft.Yes) {
                CloseButton.Margin = new Padding(2, 2, 0, 2);
                ErrorButton.Margin = new Padding(0, 0, 2, 0);
            } else {
                CloseButton.Margin = new Padding(0, 2, 2, 2);
                ErrorButton.Margin = new Padding(2, 0, 0, 0);
            }
        }
        #endregion

        #region External properties

        /// <summary>
        /// Set to true to collapse the main portion of the EditPanel, leaving only the title bar and the buttons visible.
        /// </summary>
        public bool Collapsed {
            [DebuggerStepThrough]
            get { return collapsed; }
            set {
                if (collapsed != value) {
                    // The requested value is compared with the stored one before allowCollapse is
                    // applied. So with AllowCollapse false, setting true stores false and still
                    // triggers a forced layout. A later call with true repeats this each time.
                    collapsed = value && this.allowCollapse;
                    UpdateLayout(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not the panel is allowed to collapse.
        /// </summary>
        public bool AllowCollapse {
            get { return allowCollapse; }
            set { allowCollapse = value; }
        }

        /// <summary>
        /// Set to true to display help information in the EditPanel.  This can be set through the Help Button that appears in the title bar.
        /// </summary>
        public bool ShowHelp {
            [DebuggerStepThrough]
            get {
                // Reports false whenever there is no help text, whatever the stored flag is. The
                // setter compares against the stored flag instead.
                return showHelp && !String.IsNullOrEmpty(HelpText);
            }
            set {
                if (showHelp != value) {
                    showHelp = value;
                    HelpLabel.Visible = showHelp && !String.IsNullOrEmpty(this.HelpText);
                    HelpButton.Checked = showHelp;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Set to true to display instructions in the EditPanel.  Text instructions are defined in the <see cref="EditPanelControlBase"/>'s <see cref="EditPanelControlBase.Instructions"/> property.
        /// </summary>
        public bool ShowInstructions {
            [DebuggerStepThrough]
            get {
                return showInstructions && !String.IsNullOrEmpty(InstructionsText);
            }
            set {
                if (showInstructions != value) {
                    InstructionsLabel.Visible = value && !String.IsNullOrEmpty(InstructionsText);
                    showInstructions = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Indicates whether the help button should be visible next to the close button.
        /// </summary>
        protected bool ShowHelpButton {
            get {
                return HelpButton.Visible;
            }
            set {
                if (HelpButton.Visible != value) {
                    HelpButton.Visible = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Indicates whether the close button should be visible next to the title.
        /// </summary>
        protected bool ShowCloseButton {
            get {
                return this.CloseButton.Visible;
            }
            set {
                if (this.CloseButton.Visible != value) {
                    this.CloseButton.Visible = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Informational help text that appears in the <see cref="EditPanel"/>.
        /// </summary>
        public string HelpText {
            get { return HelpLabel.Text; }
            set {
                if (HelpLabel.Text != value) {
                    HelpLabel.Text = value;
                    // Label visibility follows ShowHelp. Empty text hides the help button, and any
                    // non-empty text shows it again.
                    HelpLabel.Visible = ShowHelp;
                    HelpButton.Visible = !String.IsNullOrEmpty(value);
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// The instructions for applying the text in the <see cref="EditControl"/>.  Text should be similar in tone to a hint instead of a validation message.
        /// </summary>
        public string InstructionsText {
            get { return InstructionsLabel.Text; }
            set {
                if (InstructionsLabel.Text != value) {
                    InstructionsLabel.Text = value;
                    InstructionsLabel.Visible = showInstructions && !String.IsNullOrEmpty(value);
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Displays externally created error messages.  These
        /// messages are not set automatically, but this property  
        /// is provided to make control available to the user.
        /// </summary>
        /// <seealso cref="ExternalErrorsEx"/>
        public string ExternalErrors {
            get {
                System.Text.StringBuilder errorMessages = new System.Text.StringBuilder();
                foreach (LFValidationError errorText in externalErrors)
                    errorMessages.AppendLine(errorText.ErrorText);
                return errorMessages.ToString();
            }
            set {
                List<LFValidationError> list = new List<LFValidationError>();
                // Text is split on Environment.NewLine only, and empty lines are dropped. An empty
                // string therefore gives an empty list and clears the external errors. A null
                // value throws. Every line becomes an error, never a warning.
                foreach (string errorText in value.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries)) {
                    list.Add(new LFValidationError(errorText, false));
                }
                this.ExternalErrorsEx = list;
            }
        }

        /// <summary>
        /// Displays externally created error messages.  These
        /// messages are not set automatically, but this property  
        /// is provided to make control available to the user.
        /// </summary>
        public List<LFValidationError> ExternalErrorsEx {
            get { return externalErrors; }
            set {
                // SequenceEqual throws ArgumentNullException on a null value, so this property
                // cannot be set to null. The list is stored by reference, so later changes made
                // through the caller's list are not shown until UpdateErrorMessage runs again.
                if (!externalErrors.SequenceEqual(value)) {
                    externalErrors = value;
                    UpdateErrorMessage();
                }
            }
        }
        #endregion // External properties

        #region Protected properties

        /// <summary>
        /// The client area of the <see cref="EditControl"/>.  This does not include the title bar or borders.
        /// </summary>
        protected Rectangle ClientRectangle {
            get { return new Rectangle(this.Border, HeaderBar.Bottom, Width - 2 * this.Border, Height - HeaderBar.Bottom - this.Border); }
        }
        #endregion // Protected properties

        #region Overrides
        /// <summary>
        /// Raises the <see cref="Control.Resize"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> containing event data.</param>
        protected override void OnResize(EventArgs e) {
            // The previous size is compared before it is stored, so the events carry the old and
            // new values. Height is raised before width. The width handler relayouts, which can
            // change Height again and re-enter this method.
            if (previousHeight != this.Height) {
                OnHeightChanged(new ChangedEventArgs<int>(previousHeight, this.Height));
            }
            if (previousWidth != this.Width) {
                OnWidthChanged(new ChangedEventArgs<int>(previousWidth, this.Width));
            }
            previousHeight = Height;
            previousWidth = Width;
            base.OnResize(e);
        }

        /// <summary>
        /// Raises the <see cref="HeightChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ChangedEventArgs&lt;System.Int32&gt;" /> containing event data.</param>
        protected virtual void OnHeightChanged(ChangedEventArgs<int> e) {
            if (HeightChanged != null)
                HeightChanged(this, e);
        }

        /// <summary>
        /// Raises the <see cref="WidthChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ChangedEventArgs&lt;System.Int32&gt;" /> containing event data.</param>
        protected virtual void OnWidthChanged(ChangedEventArgs<int> e) {
            if (WidthChanged != null)
                WidthChanged(this, e);
            // A width change always forces a relayout, because the height depends on the width
            // (IHeightDependsOnWidth).
            UpdateLayout(true);

        }

        /// <summary>
        /// Raises the <see cref="Control.Move"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> containing event data.</param>
        protected override void OnMove(EventArgs e) {
            base.OnMove(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseDown"/> event.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> object representing the event.</param>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Paints the background and the border of the panel.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that specifies event data.</param>
        protected override void OnPaintBackground(PaintEventArgs e) {
            // Paint errors are ignored so that a failed border draw does not stop the repaint.
            try {
                base.OnPaintBackground(e);

                // draw border 
                int xAdjust, yAdjust;

                //adjust to draw in the center of the border
                xAdjust = Border / 2;
                yAdjust = Border / 2;

                int width = Width - Border;
                int height = Height - Border;

                using (Pen borderPen = new Pen(borderColor, Border)) {
                    e.Graphics.DrawRectangle(borderPen, new Rectangle(xAdjust, yAdjust, width, height));
                }
            } catch {
                //Ignore paint errors
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.VisibleChanged"/> event. 
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> containing event data.</param>
        protected override void OnVisibleChanged(EventArgs e) {
            base.OnVisibleChanged(e);
            if (this.Visible) {
                HelpLabel.Visible = showHelp && !String.IsNullOrEmpty(this.HelpText);
                ErrorButton.Visible = errorMenu.Items.Count > 0;
                InstructionsLabel.Visible = showInstructions && !String.IsNullOrEmpty(this.InstructionsText);
                UpdateLayout(true);
            }
        }

        /// <summary>
        /// Raises the RightToLeftLayoutChanged notification and updates the header button margins.
        /// </summary>
        protected override void OnRightToLeftLayoutChanged() {
            base.OnRightToLeftLayoutChanged();
            UpdateRightToLeft();
        }

        /// <summary>
        /// Gets a value indicating whether right-to-left mirror placement is automatically supported.
        /// </summary>
        /// <returns>true if the container automatically handles mirroring of location; otherwise, false.</returns>
        protected override bool RightToLeftAutoLayout {
            get { return false; }
        }
        #endregion // Overrides
        #region Layout

        /// <summary>
        /// Updates the layout of the <see cref="EditPanel"/>.
        /// </summary>
        protected void UpdateLayout() {
            UpdateLayout(false);
        }

        /// <summary>
        /// Updates the layout of the panel.
        /// </summary>
        /// <param name="forceUpdate">If true updates the layout even if layout is suspended.</param>
        private void UpdateLayout(bool forceUpdate) {
            // Layout runs only when neither this panel nor its container has layout suspended,
            // unless forceUpdate is true; forceUpdate overrides both flags. SuspendUpdateLayout
            // (externalSuspendLayout) is checked separately and is never overridden, even by
            // forceUpdate.
            if (container != null && (!suspendLayout || forceUpdate) && (!container.IsLayoutSuspended || forceUpdate)) {
                if (!externalSuspendLayout)
                    CalculateLayout(this.Width, true, true);
            }
        }

        /// <summary>
        /// Returns what the panel's height will be based on the given width.
        /// </summary>
        /// <param name="width">The width of the hypothetical panel.</param>
        /// <param name="apply">true to actually update the panels and its edit control layouts; false to just return the new height.</param>
        /// <param name="invalidate">If apply is true, and invalidate is true, the panel is invalidated. Use this to avoid unnecessary UI updates.</param>
        /// <returns></returns>
        /// <seealso cref="GetHeight"/>
        protected int CalculateLayout(int width, bool apply, bool invalidate) {
            //If the error button is off to the right (perhaps from a recent resize), put it back to the right.
            if (ErrorButton.Bounds.Left > this.ErrorButton.Owner.Width && (RightToLeft == RightToLeft.No))
                ErrorButton.Alignment = ToolStripItemAlignment.Right;

            //get the amound of space available for components in the header
            int errorButtonWidth = ErrorButton.Visible ? (ErrorButton.Width + ErrorButton.Margin.Right + TitleLabel.Margin.Left) : (0);
            int helpButtonWidth = HelpButton.Visible ? HelpButton.Width : 0;
            int closeButtonWidth = CloseButton.Visible ? CloseButton.Width : 0;
            // Title width is what remains after header padding, the visible buttons and 4 more
            // pixels. Example: width 300, padding 4, error 16+0+2, help 16, close 16 gives
            // 300-4-18-16-16-4 = 242. This can go negative for very narrow widths.
            int titleLabelWidth = width -
                HeaderBar.Padding.Horizontal -
                errorButtonWidth -
                helpButtonWidth -
                closeButtonWidth - 4;

            // y accumulates top to bottom: header, then help (margins plus measured height), then
            // instructions, then the edit control with its margins. The final height is y plus one
            // border.
            int y; //keep track of the Y position each resize
            Bounds helpLabelBounds = new Bounds(HelpLabel);
            Bounds instructionsLabelBounds = new Bounds(InstructionsLabel);
            Bounds editControlBounds = new Bounds(EditControl);
            Bounds editPanelBounds = new Bounds(this);
            editPanelBounds.Width = width;

            // A collapsed panel shrinks to the header height only when the container is not
            // sequential. In a sequential container it keeps its full computed height even while
            // Collapsed is true.
            if (this.Collapsed && !this.container.IsSequential)
                editPanelBounds.Height = HeaderBar.Height;
            else {
                y = HeaderBar.Height;

                //Determine Help label dimensions
                if (ShowHelp) {
                    helpLabelBounds.Y = HelpLabel.Margin.Top + y;// margin
                    helpLabelBounds.X = HelpLabel.Margin.Left + Border;
                    helpLabelBounds.Width = editPanelBounds.Width - HelpLabel.Margin.Left - HelpLabel.Margin.Right - (2 * this.Border);

                    y = HelpLabel.Margin.Top + GetAutosizeLabelHeight(HelpLabel.Text, helpLabelBounds.Width) + HelpLabel.Margin.Bottom + y;
                }

                //Determine instructions label dimensions
                if (ShowInstructions) {
                    instructionsLabelBounds.Y = InstructionsLabel.Margin.Top + y;// margin
                    instructionsLabelBounds.X = InstructionsLabel.Margin.Left + Border;
                    instructionsLabelBounds.Width = editPanelBounds.Width - InstructionsLabel.Margin.Left - InstructionsLabel.Margin.Right - (2 * this.Border);
                    y = InstructionsLabel.Margin.Top + GetAutosizeLabelHeight(InstructionsLabel.Text, instructionsLabelBounds.Width) + InstructionsLabel.Margin.Bottom + y;
                }

                //Add some blank space if neither instructions nor help are being displayed
                if (!ShowInstructions && !ShowHelp)
                    y = y + 3;

                //Determine EditControl dimensions
                if (EditControl != null) {
                    editControlBounds.X = EditControl.Margin.Left + Border;//margin
                    editControlBounds.Width = editPanelBounds.Width - EditControl.Margin.Left - EditControl.Margin.Right - (2 * this.Border);
                    // The edit control's height is asked for at the inner width, so margins and
                    // both borders are removed first.
                    editControlBounds.Height = EditControl.GetHeight(editControlBounds.Width);
                    editControlBounds.Y = EditControl.Margin.Top + y; //margin
                    y = EditControl.Margin.Top + editControlBounds.Height + EditControl.Margin.Bottom + y; //margin
                }

                // Only the bottom border is added. The top is covered by the header, which starts
                // at y = 0.
                editPanelBounds.Height = y + Border;
            }

            if (apply) {
                //Actually update the panels and edit controls

                //Supress errant layout events that could throw everything into turmoil.
                suspendLayout = true;
                TitleLabel.Width = titleLabelWidth;
                this.HelpLabel.Bounds = helpLabelBounds.Rectangle;
                this.InstructionsLabel.Bounds = instructionsLabelBounds.Rectangle;

                if (EditControl != null)
                    EditControl.Bounds = editControlBounds.Rectangle;
                this.Bounds = editPanelBounds.Rectangle;
                suspendLayout = false;

                if (invalidate)
                    this.Invalidate(true);
            }

            return editPanelBounds.Height;
        }

        //returns the height of a non-sized autosize label, but at the specified width.
        //do not invoke unless you absolutely must, because it is slow.
        private int GetAutosizeLabelHeight(String text, int proposedWith) {
            AutoSizeMeasurer.Text = text;
            AutoSizeMeasurer.Width = proposedWith;
            return AutoSizeMeasurer.Height;
        }

        private void UpdateErrorMessage() {
            List<LFValidationError> errors = new List<LFValidationError>();
            List<LFValidationError> warnings = new List<LFValidationError>();
            // The edit control's own validation message always comes first and always counts as an
            // error.
            if (!String.IsNullOrEmpty(EditControl.ValidationMessage))
                errors.Add(new LFValidationError(EditControl.ValidationMessage, false));
            foreach (LFValidationError validationError in ExternalErrorsEx) {
                if (validationError.IsWarning)
                    warnings.Add(validationError);
                else
                    errors.Add(validationError);
            }

            errorMenu.Items.Clear();

            // Group headings, a separator and indentation are added only when both errors and
            // warnings exist. A single kind is listed flat.
            bool indent = (errors.Count > 0 && warnings.Count > 0);

            if (indent)
                errorMenu.Items.Add(CreateErrorLabelItem(Resource.ValidationErrorsLabel, Resource.ValidationErrorMini));

            foreach (LFValidationError error in errors) {
                CreateErrorContextItem(error, indent);
            }

            if (indent) {
                errorMenu.Items.Add(new ToolStripSeparator());
                errorMenu.Items.Add(CreateErrorLabelItem(Resource.ValidationWarningsLabel, Resource.ValidationWarningMini));
            }

            foreach (LFValidationError warning in warnings) {
                CreateErrorContextItem(warning, indent);
            }
            this.ErrorButton.Visible = errorMenu.Items.Count > 0;

            Padding titleMargin = new Padding(2, 0, 2, 0);
            if (!ErrorButton.Visible)
                titleMargin.Left = 0;
            TitleLabel.Margin = titleMargin;

            // The warning icon is used only when every entry is a warning. Any error, or an empty
            // list, keeps the error icon.
            if (warnings.Count > 0 && errors.Count == 0)
                ErrorButton.Image = Resource.ValidationWarningMini;
            else
                ErrorButton.Image = Resource.ValidationErrorMini;
            UpdateLayout();
        }

        private ToolStripItem CreateErrorLabelItem(string text, Bitmap image) {
            ToolStripLabel label = new ToolStripLabel(text, image);
            label.Margin = new Padding(5, 0, 0, 0);
            label.ImageScaling = ToolStripItemImageScaling.None;
            label.Font = new Font(label.Font, FontStyle.Bold);
            return label;
        }

        private void CreateErrorContextItem(LFValidationError error, bool indent) {
            string val = error.ErrorText;
            // The indent width is subtracted so that indented lines wrap at the same right edge as
            // flat ones. Example: a limit of 60 with indent becomes 35.
            int maxLineLength = this.EditPanelContainer.MaxLineLengthForValidationMessages;
            if (indent)
                maxLineLength -= WarningIndentAmount;
            if (val.Length > maxLineLength) {
                string[] lines = val.Split(maxLineLength);
                for (int i = 0; i < lines.Length; i++) {
                    // Continuation lines get eight leading spaces so they read as part of the item
                    // above.
                    var item = new ToolStripMenuItem(i == 0 ? lines[i] : "        " + lines[i]);
                    if (indent)
                        item.Margin = new Padding(WarningIndentAmount, 0, 0, 0);
                    errorMenu.Items.Add(item);
                }
            } else {
                var item = new ToolStripMenuItem(val);
                if (indent)
                    item.Margin = new Padding(WarningIndentAmount, 0, 0, 0);
                errorMenu.Items.Add(item);
            }
        }

        #endregion // Layout

        #region IEditPanel Members

        /// <summary>
        /// Gets or sets the text color.
        /// </summary>
        /// <value>The color of the text.</value>
        public virtual Color TextColor {
            get { return TitleLabel.ForeColor; }
            set { TitleLabel.ForeColor = value; }
        }

        /// <summary>
        /// Get the height of the panel given the supplied width.  If the supplied width is the same as the actual width, returns <see cref="Control.Height"/>.
        /// </summary>
        /// <param name="proposedWidth">The proposed width.</param>
        /// <returns>The height of the panel.</returns>
        public int GetHeight(int proposedWidth) {
            // A shortcut for the current width: the present Height is returned without measuring,
            // so it assumes the last layout is still current.
            if (this.Width == proposedWidth)
                return this.Height;
            return CalculateLayout(proposedWidth, false, false);
        }

        /// <summary>
        /// Saves the EditPanel into an XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter to write the panel to.</param>
        public virtual void Save(XmlWriter writer) {
            // Save and Load must keep this element order, Visible, Collapsed, ShowHelp, because
            // Load reads the elements one after another.
            writer.WriteElementString(XmlVisible, container.IsPanelVisible(this).ToString());
            writer.WriteElementString(XmlCollapsed, this.Collapsed.ToString());
            // This saves the effective ShowHelp value, which is false when there is no help text.
            // Loading that value turns help off even if text is added later.
            writer.WriteElementString(XmlShowHelp, ShowHelp.ToString());
        }

        /// <summary>
        /// Loads the EditPanel from an XmlReader.
        /// </summary>
        /// <param name="reader">The XmlReader to read the panel from.</param>
        public virtual void Load(XmlReader reader) {
            // Boolean.Parse throws on text that is not "True" or "False" (case ignored). The value
            // written by Save is the result of bool.ToString.
            bool visible = Boolean.Parse(reader.ReadElementString(XmlVisible));
            bool panelVisible = container.IsPanelVisible(this);
            if (visible && (!panelVisible))
                container.ShowPanel(this);
            else if ((!visible) && panelVisible)
                container.HidePanel(this);

            this.Collapsed = Boolean.Parse(reader.ReadElementString(XmlCollapsed));
            this.ShowHelp = Boolean.Parse(reader.ReadElementString(XmlShowHelp));
        }

        /// <summary>
        /// Notifies that panel is shown.
        /// </summary>
        public virtual void NotifyPanelShown() {
            if (editControl != null)
                editControl.NotifyPanelShown();
        }

        /// <summary>
        /// Gets the edit control for the panel.
        /// </summary>
        /// <value>The edit control.</value>
        public EditPanelControlBase EditControl {
            get { return editControl; }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public String Title {
            get {
                return this.Text;
            }
            set {
                if (this.Text != value) {
                    this.Text = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the title font.
        /// </summary>
        /// <value>The title font.</value>
        public Font TitleFont {
            get {
                return TitleLabel.Font;
            }
            set {
                // The old font is disposed only when it is not a system font, since system fonts
                // are shared. A caller must not reuse a font it handed in earlier after replacing
                // it.
                if (TitleLabel.Font != null && !TitleLabel.Font.IsSystemFont
                    && !ReferenceEquals(TitleLabel.Font, value) && !ReferenceEquals(TitleLabel.Font, HeaderBar.Font))
                    TitleLabel.Font.Dispose();
                TitleLabel.Font = value;
            }
        }

        /// <summary>
        /// The ToolStripRenderer which renders the EditPanel header.
        /// </summary>
        public ToolStripRenderer HeaderBarRenderer {
            get { return HeaderBar.Renderer; }
            set { HeaderBar.Renderer = value; }
        }

        /// <summary>
        /// Height of the title bar in pixels.
        /// </summary>
        public int TitleBarHeight {
            get { return HeaderBar.Height; }
            set {
                HeaderBar.Height = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Determines if the panel will render in sequential mode within a collapsible sequence panel.
        /// </summary>
        public bool IsSequential {
            get { return isSequential; }
            set {
                if (isSequential != value) {
                    isSequential = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Indicates whether to display only the border of the title bar.
        /// </summary>
        public bool TitleBorderOnly {
            get { return titleBorderOnly; }
            set {
                titleBorderOnly = value;
            }
        }

        /// <summary>
        /// Width of the panel's border.
        /// </summary>
        public int Border {
            get { return border; }
            set {
                border = value;
            }
        }
        /// <summary>
        /// Gets or sets the edit control margin.
        /// </summary>
        /// <value>The edit control margin.</value>
        public Padding EditControlMargin {
            get { return editControl.Margin; }
            set { editControl.Margin = value; }
        }
        /// <summary>
        /// The order of the panel in the <see cref="EditPanelContainer"/>. A panel with a lower rank number will be rendered first.
        /// </summary>
        public virtual int Rank {
            get { return rank; }
            set { rank = value; }
        }

        /// <summary>
        /// The border color of the edit panel.
        /// </summary>
        [SRCategory("Appearance")]
        public Color BorderColor {
            [DebuggerStepThrough]
            get { return borderColor; }
            set {
                borderColor = value;
                Invalidate(true);
            }
        }

        /// <summary>
        /// Resizes for the height changing.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;
        /// <summary>
        /// Resizes for the width changing.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> WidthChanged;

        /// <summary>
        /// Gets the text that is displayed in the panel's help window's header.
        /// </summary>
        public virtual string HelpTitle {
            get { return null; }
        }

        /// <summary>
        /// Gets the text that is displayed in the panel's help window's body.
        /// </summary>
        public virtual string HelpBody {
            get { return null; }
        }

        /// <summary>
        /// Gets additional items that are displayed in the panel's help window.
        /// </summary>
        public virtual List<HelpListItem> HelpItems {
            get { return new List<HelpListItem>(); }
        }
        /// <summary>
        /// If true, the panel will render normally instead of rendering with the sequential collapsible header in sequential mode.
        /// </summary>
        public virtual bool SequentialModeIgnore {
            get { return false; }
        }


        #endregion // IEditPanel Members

        #region Misc Event Handlers
        void ErrorButton_Click(object sender, EventArgs e) {
            if (errorMenu.Items.Count > 0) {
                // In right-to-left mode the menu is anchored at the button's right edge, otherwise
                // at its left edge.
                int errorMenuX = RightToLeft == RightToLeft.Yes ? ErrorButton.Bounds.Right : ErrorButton.Bounds.X;

                errorMenu.Show(HeaderBar, new Point(errorMenuX, ErrorButton.Bounds.Bottom));
            }
        }
        void HelpButton_Click(object sender, EventArgs e) {
            ShowHelp = !ShowHelp;
        }
        void CloseButton_Click(object sender, EventArgs e) {
            container.HidePanel(this);
        }
        void EditPanel_WidthChanged(object sender, ChangedEventArgs<int> e) {
            UpdateLayout(true);
        }
        void EditControl_IsValidChanged(object sender, EventArgs e) {
            UpdateErrorMessage();
        }

        void EditControl_MarginChanged(object sender, EventArgs e) {
            UpdateLayout();
        }
        void EditControl_WidthChanged(object sender, ChangedEventArgs<int> e) {
            container.RequestLayoutUpdate();
        }
        void EditControl_HeightChanged(object sender, ChangedEventArgs<int> e) {
            UpdateLayout(true);
        }

        /// <summary>
        /// Raises the <see cref="Control.TextChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnTextChanged(EventArgs e) {
            base.OnTextChanged(e);
            TitleLabel.Text = this.Text;
        }

        void InstructionsLabel_HeightChanged(object sender, ChangedEventArgs<int> e) {
            UpdateLayout();
        }

        void HelpLabel_HeightChanged(object sender, ChangedEventArgs<int> e) {
            UpdateLayout();
        }
        void HeaderBar_MouseDoubleClick(object sender, MouseEventArgs e) {
            // Double clicks on any visible header button are excluded from toggling collapse.
            // HeaderDoubleClick is raised in every case.
            if (!((HelpButton.Visible && HelpButton.Bounds.Contains(e.Location)) ||  //don't collapse if the help or close buttons were double clicked
                (CloseButton.Visible && CloseButton.Bounds.Contains(e.Location)) ||
                (ErrorButton.Visible && ErrorButton.Bounds.Contains(e.Location))))
                this.Collapsed = !this.Collapsed;

            OnHeaderDoubleClicked();
        }

        private void OnHeaderDoubleClicked() {
            if (HeaderDoubleClick != null)
                HeaderDoubleClick(this, EventArgs.Empty);
        }

        void EditPanel_MouseClick(object sender, MouseEventArgs e) {
            // The point is moved from the sender's coordinates into this panel's coordinates, so
            // handlers see one coordinate space whether the click came from a child or the header.
            Point inlineMouseLocation = PointToClient(((Control)sender).PointToScreen(e.Location));
            this.OnMouseClick(new MouseEventArgs(e.Button, e.Clicks, inlineMouseLocation.X, inlineMouseLocation.Y, e.Delta));
        }

        void HeaderBar_MouseEnter(object sender, EventArgs e) {
            OnHeaderMouseEnter(e);
        }

        void HeaderBar_MouseLeave(object sender, EventArgs e) {
            OnHeaderMouseLeave(e);
        }

        void ErrorMenu_Opened(object sender, EventArgs e) {
            ErrorButton.Checked = true;
        }

        private void ErrorMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            ErrorButton.Checked = false;
        }

        /// <summary>
        /// Called when the mouse enters the header bar.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> containing event data.</param>
        protected virtual void OnHeaderMouseEnter(EventArgs e) {
        }

        /// <summary>
        /// Called when the mouse leaves the header bar.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> containing event data.</param>
        protected virtual void OnHeaderMouseLeave(EventArgs e) {
        }


        #endregion // Misc control handlers

        #region IEditPanel Additions

        /// <summary>
        /// Gets the EditPanelContainer the edit panel belongs to.
        /// </summary>
        public EditPanelContainer EditPanelContainer {
            get { return this.container; }
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        public string Category {
            get {
                if (String.IsNullOrEmpty(category))
                    return Resource.DefaultCategoryName;
                return category;
            }
            set {
                category = value;
            }
        }

        /// <summary>
        /// Gets or sets the panel location
        /// </summary>
        public EditPanelLocation EditPanelLocation {
            get { return editPanelLocation; }
            set {
                // The back color is applied before the field is stored. UpdateBackColor works only
                // from the argument.
                UpdateBackColor(value);
                editPanelLocation = value;
            }
        }

        private void UpdateBackColor(EditPanelLocation value) {
            // Values other than these three leave BackColor unchanged.
            switch (value) {
                case EditPanelLocation.Header:
                    this.BackColor = this.EditPanelContainer.Theme.HeaderPanelBackColor;
                    break;
                case EditPanelLocation.Footer:
                    this.BackColor = this.EditPanelContainer.Theme.FooterPanelBackColor;
                    break;
                case EditPanelLocation.Properties:
                    this.BackColor = this.EditPanelContainer.Theme.PanelBackColor;
                    break;
            }
        }

        /// <summary>
        /// The Header offset location if EditPanelLocation==Header
        /// </summary>
        public int Offset {
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>
        /// Gets or sets the tool tip shown for the title bar.
        /// </summary>
        public string TitleToolTip {
            get { return uxToolTip.GetToolTip(HeaderBar); }
            set { uxToolTip.SetToolTip(HeaderBar, value); }
        }

        /// <summary>
        /// Gets a reference to the edit panel's tool tip control
        /// </summary>
        public ToolTip ToolTipCtl {
            get {
                return this.uxToolTip;
            }
        }

        private void HandlePopup(Object sender, PopupEventArgs e) {
            if (this.ErrorButton.Visible) {
                // The title tooltip is suppressed while the error menu is open or the mouse is
                // over the error button, so it does not cover the menu.
                var mouseInErrorButton = ErrorButton.Bounds.Contains(PointToClient(Control.MousePosition));
                e.Cancel = (ErrorButton.Checked || mouseInErrorButton);
            }
        }

        /// <summary>
        /// This panel can be scrolled off the screen
        /// </summary>
        public bool IsScrollablePanel {
            get { return scrollable; }
            set { scrollable = value; }
        }

        /// <summary>
        /// SHould be called when someone changes the theme emplemented by this instance.  Panels might want to override and update control styles.
        /// </summary>
        public void UpdateTheme() {
            // The border color is stored without Invalidate, so the new color shows on the next
            // repaint.
            this.borderColor = container.Theme.PanelBorderColor;
            this.TitleLabel.ForeColor = container.Theme.TitleTextColor;
            this.UpdateBackColor(editPanelLocation);
            this.EditControl.Theme = container.Theme;
        }
        #endregion

        #region IHeightDependsOnWidth Members

        /// <summary>
        /// Gets or sets a bool value to temporarily disable call to method UpdateLayout
        /// </summary>
        public bool SuspendUpdateLayout {
            get {
                return externalSuspendLayout;
            }
            set {
                externalSuspendLayout = value;
            }
        }

        #endregion

        #region IResizable Members

        int IResizableWidth.Width {
            get { return base.Width; }
            set { base.Width = value; }
        }

        int IResizableHeight.Height {
            get { return base.Height; }
            set { base.Height = value; }
        }

        #endregion

        #region IDisposable Members
        //Any events you subscribe to that come from sources with a larger scope (such as the container, which could clear its subscribing iEditHost)
        //must be unsubscribed to prevent memory leaks 
        protected override void Dispose(bool disposing) {
            if (disposing) {

                if (components != null) {
                    components.Dispose();
                }

                if (errorMenu != null) {
                    errorMenu.Opened -= new EventHandler(ErrorMenu_Opened);
                    errorMenu.Closed -= new ToolStripDropDownClosedEventHandler(this.ErrorMenu_Closed);
                    errorMenu.Dispose();
                    errorMenu = null;
                }
                // Clearing the reference makes UpdateLayout skip work after disposal, because it
                // checks container for null. Members that use container directly would throw.
                container = null; //the container should be invariably unsubscribed from Dispose/Disposed, since it removes the reference to iEditHost.

                if (editControl != null) {
                    // Handlers are removed with new delegates of the same target and method. These
                    // are equal, so the subscriptions from the constructor are removed.
                    editControl.HeightChanged -= new EventHandler<ChangedEventArgs<int>>(EditControl_HeightChanged);
                    editControl.WidthChanged -= new EventHandler<ChangedEventArgs<int>>(EditControl_WidthChanged);
                    editControl.MarginChanged -= new EventHandler(EditControl_MarginChanged);
                    editControl.MouseClick -= new MouseEventHandler(EditPanel_MouseClick);
                    editControl.IsValidChanged -= new EventHandler(EditControl_IsValidChanged);
                    // The edit control was added to Controls, so base.Dispose may still dispose it
                    // as a child unless it was removed first.
                    editControl = null; //Do not call Dispose() on the edit control unless you should otherwise (which is hard to establish).
                }
            }
            base.Dispose(disposing); //MUST be called!!
        }
        #endregion
    }
}
