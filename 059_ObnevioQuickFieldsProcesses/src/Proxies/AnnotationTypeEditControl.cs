using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Data.UI;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// User Interface control for the AnnotationTypeInformation editor
    /// </summary>
    public class AnnotationTypeEditControl : EditPanelControlBase
    {
        #region Data members

        int stampId;
        string stampName;
        private int[] customColors = new int[0];
        Color stampColor;
        BPRotation stampRotation;
        Color stickyNoteColor;
        Color textboxFillColor;
        Color textboxLineColor;
        int textboxFontSize;
        BPRotation textboxRotation;
        private int textboxOpacity;
        private int textboxThickness;
        private int textboxLineStyle;
        private CustomStampInfo customStampInfo;
        private System.ComponentModel.IContainer components;
        private LinkLabel uxSetHighlight;
        private RadioButton uxRedaction;
        private RadioButton uxHighlight;
        private RadioButton uxStickyNote;
        private LinkLabel uxSetSticky;
        private Label uxSampleSticky;
        private Label uxSampleHighlight;
        private RadioButton uxPublicStamp;
        private LinkLabel uxSetStamp;
        private PictureBox uxSampleStamp;
        private Label uxSampleRedaction;
        private LinkLabel uxSetRedaction;
        private LinkLabel uxSetCustomStamp;
        private RadioButton uxCustomStamp;
        private Label uxSampleCustomStamp;
        private Label uxSampleTextBox;
        private LinkLabel uxSetTextBox;
        private RadioButton uxTextBox;
        bool isLoading = true;

        /// <summary>
        /// stamp id - stamp image
        /// </summary>
        Dictionary<int, Image> stampImages = new Dictionary<int, Image>();

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of AnnotationTypeEditControl.
        /// </summary>
        public AnnotationTypeEditControl() : base()
        {
            InitializeComponent();

            SetToDefaultColors();

            uxSampleSticky.Text = Resources.DefaultStickyNoteSummary;
            uxSampleTextBox.Text = Resources.DefaultTextBoxSummary;

            // Start with no stored stamp selected, using the same -1 marker that UpdateStampImage
            // checks.
            stampId = -1;

            stampColor = Color.Yellow;
            stickyNoteColor = Color.Yellow;
            textboxFillColor = Color.Yellow;

            // The default text box font size is 12, the largest that fits the default box width
            // and height.
            textboxFontSize = 12; // set to largest possible size with the default width and height size

            textboxLineColor = Color.Black; // Windows default uses black for line color
            textboxLineStyle = 0;
            textboxOpacity = 100; // set opacity to fully opaque
            textboxRotation = BPRotation.BPRotate0; // do not alter the rotation that the document is already in
            stampRotation = BPRotation.BPRotate0;
        }
        #endregion

        /// <summary>
        /// Gets the type of value that this control expects to receive.
        /// </summary>
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(AnnotationTypeInformation);
            }
        }

        /// <summary>
        /// Triggered when the value associated with this control is changed.
        /// </summary>
        /// <param name="e">PropertyValueChangedEventArgs</param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        /// <summary>
        /// Triggered when the execution context is changed.
        /// </summary>
        protected override void OnContextChanged()
        {
            // stamp name and image are specific to a repository
            // dispose of the cached images and clear the image when a new repository is used
            uxSampleStamp.Image = null;
            // Each cached image is disposed before the dictionary is cleared. The picture box
            // image is set to null first, so it never points at a disposed image.
            foreach (int key in stampImages.Keys)
            {
                stampImages[key].Dispose();
            }
            stampImages.Clear();

            // stamps are not supported by every repository
            uxPublicStamp.Enabled = RepositoryInfo != null && RepositoryInfo.SupportsPublicStamps;

            base.OnContextChanged();
        }
        /// <summary>
        /// Get the RepositoryInfo to use with this control.
        /// </summary>
        protected virtual RepositoryInfo RepositoryInfo
        {
            get
            {
                // A repository is found only when the edited instance is an ISessionItem whose
                // document class supports connections. Otherwise the result is null.
                if (this.Context != null && this.Context.Instance is ISessionItem)
                {
                    ISupportConnections connection =
                        BPManager.Instance.FindDocumentClass(this.Context.Instance as ISessionItem)
                        as ISupportConnections;

                    if (connection != null)
                    {
                        return connection.Repository;
                    }
                }

                return null;
            }
        }
        /// <summary>
        /// Triggered when the read only mode is changed.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            // Read-only disables the whole panel, and then every preview is redrawn in its
            // inactive or active colours.
            base.Enabled = !this.ReadOnly;
            UpdateStampImage();
            UpdateCustomStampImage();

            // Previews show their real colours only for the selected kind while the control is
            // editable. Otherwise they use the system inactive colours.
            bool drawOvernioImage = (uxStickyNote.Checked && !this.ReadOnly);
            uxSampleSticky.ForeColor = (drawOvernioImage ? Color.Black : SystemColors.InactiveCaption);
            uxSampleSticky.BackColor = (drawOvernioImage ? stickyNoteColor : SystemColors.InactiveCaptionText);

            drawOvernioImage = (uxTextBox.Checked && !this.ReadOnly);
            uxSampleTextBox.ForeColor = (drawOvernioImage ? Color.Black : SystemColors.InactiveCaption);
            uxSampleTextBox.BackColor = (drawOvernioImage ? textboxFillColor : SystemColors.InactiveCaptionText);
        }

        /// <summary>
        /// Loads the default system colors.
        /// </summary>
        private void SetToDefaultColors()
        {
            int yellow = int.Parse("00FFFF", System.Globalization.NumberStyles.HexNumber);
            int orange = int.Parse("0080FF", System.Globalization.NumberStyles.HexNumber);
            int pink = int.Parse("FF80FF", System.Globalization.NumberStyles.HexNumber);
            int red = int.Parse("0000FF", System.Globalization.NumberStyles.HexNumber);
            int green = int.Parse("00FF00", System.Globalization.NumberStyles.HexNumber);
            int ltBlue = int.Parse("FFFF80", System.Globalization.NumberStyles.HexNumber);
            int blue = int.Parse("FF8000", System.Globalization.NumberStyles.HexNumber);
            int purple = int.Parse("FF4080", System.Globalization.NumberStyles.HexNumber);

            // ColorDialog.CustomColors takes integers in 0x00BBGGRR form. The hex strings above
            // are therefore written blue, green, red. For example, "0000FF" parses to 255, which
            // sets only the red byte.
            customColors = new int[] { yellow, orange, pink, red, green, ltBlue, blue, purple };
        }

        /// <summary>
        /// Redaction text was clicked. Display the Redaction color dialog.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">LinkLabelLinkClickedEventArgs</param>
        private void SetRedaction_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (Obnevio.QuickFields.Processes.UI.RedactionColorDialog colorDialog =
                new Obnevio.QuickFields.Processes.UI.RedactionColorDialog(uxSampleRedaction.BackColor))
            {
                // Apply the RightToLeft layout, so the OK and Cancel buttons at the bottom are in the proper location for RTL languages
                colorDialog.RightToLeftLayout = true;
                colorDialog.RightToLeft = this.RightToLeft;

                if (colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    uxRedaction.Checked = true;
                    // Choosing a colour also selects redaction and saves, so picking a colour is
                    // enough to make redaction the active kind.
                    uxSampleRedaction.BackColor = colorDialog.Color;
                    this.Save(); // redact annotation added
                }
            }
        }

        /// <summary>
        /// Highlight text was clicked. Display the Highlight color dialog.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">LinkLabelLinkClickedEventArgs</param>
        private void SetHighlight_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (ColorDialog colorDialog = new ColorDialog())
            {
                colorDialog.AllowFullOpen = true;
                colorDialog.Color = this.uxSampleHighlight.BackColor;
                colorDialog.CustomColors = customColors;

                if (colorDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The dialog's custom colours are read back, so colours the user adds are
                    // offered again the next time the highlight dialog opens from this control.
                    customColors = colorDialog.CustomColors;
                    uxSampleHighlight.BackColor = colorDialog.Color;
                    this.uxHighlight.Checked = true;
                    this.Save(); // highlight annotation added
                }
            }
        }

        /// <summary>
        /// Sticky Note text was clicked. Display the Sticky Note text and color dialog.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">LinkLabelLinkClickedEventArgs</param>
        private void SetSticky_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (StickyNoteAnnotationForm stickyNoteForm = new StickyNoteAnnotationForm())
            {
                // Apply the RightToLeft layout, so the OK and Cancel buttons at the bottom are in the proper location for RTL languages
                stickyNoteForm.RightToLeftLayout = true;
                stickyNoteForm.RightToLeft = this.RightToLeft;

                stickyNoteForm.Provider = this.Provider;
                // The placeholder summary shown in the preview must not be passed on as real note
                // text. Text equal to the default summary is treated as empty here, in Save and in
                // Load.
                stickyNoteForm.AnnotationText = uxSampleSticky.Text == Resources.DefaultStickyNoteSummary ? string.Empty : uxSampleSticky.Text;
                stickyNoteForm.AnnotationColor = stickyNoteColor;


                if (stickyNoteForm.ShowDialog(this) == DialogResult.OK)
                {
                    // Empty text is shown as the default summary, so the preview never appears
                    // blank. Save turns the summary back into an empty string.
                    uxSampleSticky.Text = string.IsNullOrEmpty(stickyNoteForm.AnnotationText) ? Resources.DefaultStickyNoteSummary : stickyNoteForm.AnnotationText;
                    stickyNoteColor = stickyNoteForm.AnnotationColor;
                    uxStickyNote.Checked = true;
                    this.Save(); // sticky note annotation added
                }
            }
        }

        /// <summary>
        /// Textbox is clicked. Display the Textbox form.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">LinkLabelLinkClickedEventArgs</param>
        private void SetTextBox_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (TextBoxAnnotationForm textBoxForm = new TextBoxAnnotationForm())
            {
                // Apply the RightToLeft layout, so the OK and Cancel buttons at the bottom are in the proper location for RTL languages
                textBoxForm.RightToLeftLayout = true;
                textBoxForm.RightToLeft = this.RightToLeft;

                textBoxForm.Provider = this.Provider;
                // This has the same placeholder rule as the sticky note: the default summary text
                // stands for empty annotation text.
                textBoxForm.AnnotationText = uxSampleTextBox.Text == Resources.DefaultTextBoxSummary ? string.Empty : uxSampleTextBox.Text;
                textBoxForm.FillColor = textboxFillColor;
                textBoxForm.FontSize = textboxFontSize;
                textBoxForm.LineColor = textboxLineColor;
                textBoxForm.LineThickness = textboxThickness;
                textBoxForm.Rotation = textboxRotation;
                textBoxForm.Opacity = textboxOpacity;
                textBoxForm.LineStyle = textboxLineStyle;

                if (textBoxForm.ShowDialog(this) == DialogResult.OK)
                {
                    uxSampleTextBox.Text = string.IsNullOrEmpty(textBoxForm.AnnotationText) ? Resources.DefaultTextBoxSummary : textBoxForm.AnnotationText;
                    textboxFillColor = textBoxForm.FillColor;
                    textboxFontSize = textBoxForm.FontSize;
                    textboxLineColor = textBoxForm.LineColor;
                    textboxLineStyle = textBoxForm.LineStyle;
                    textboxOpacity = textBoxForm.Opacity;
                    textboxRotation = textBoxForm.Rotation;
                    textboxThickness = textBoxForm.LineThickness;
                    uxTextBox.Checked = true;
                    this.Save(); // text box annotation added
                }
            }
        }

        /// <summary>
        /// Set Stamp text was clicked. Display the Stamp form.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">LinkLabelLinkClickedEventArgs</param>
        private void SetStamp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The repository is read once and captured by the dialog's event handlers, so every
            // request inside this dialog uses the same repository.
            RepositoryInfo repository = this.RepositoryInfo;
            if (repository != null && repository.SupportsPublicStamps)
            {
                using (PublicStampForm stampDialog = new PublicStampForm())
                {
                    // Apply the RightToLeft layout, so the OK and Cancel buttons at the bottom are in the proper location for RTL languages
                    stampDialog.RightToLeftLayout = true;
                    stampDialog.RightToLeft = this.RightToLeft;

                    // Setup event handling
                    stampDialog.RefreshStampList += delegate(object s, EventArgs ea)
                    {
                        // Refreshing asks the repository for the list again with true. The initial
                        // list below is loaded with false.
                        stampDialog.SetStampList(repository.GetPublicStampList(true));
                    };
                    stampDialog.RequestStampBitmap += delegate(object s, EventArgs ea)
                    {
                        // The list entries carry no image bytes. The full stamp is fetched only
                        // when a preview is requested, and its bytes are copied onto the entry the
                        // dialog already holds.
                        StampProperties plainStamp = stampDialog.SelectedStamp;

                        // Make sure the user has selected a stamp
                        if (plainStamp != null)
                        {
                            // Get the stamp

                            StampProperties fullStamp =
                                repository.GetPublicStamp(plainStamp.Id);

                            // Update the reference the dialog's front end has
                            plainStamp.ImageBytes = fullStamp.ImageBytes;

                            // Pass the image to the dialog for display purposes
                            stampDialog.SetSampleImage(plainStamp);
                        }
                        else
                        {
                            stampDialog.SetSampleImage(null);
                        }
                    };

                    // Get list with full stamps
                    List<StampProperties> fullStampList = new List<StampProperties>(repository.GetPublicStampList(false));

                    // build the stamp list, always show the annotation stamp, even if it deleted from the template
                    stampDialog.SetStampList(stampId, repository.GetPublicStampList(false));

                    // Setup default values based on what the user has previously configured in the cmp file
                    stampDialog.StampColor = stampColor;
                    stampDialog.StampRotation = stampRotation;
                    
                    // Open the dialog
                    if (stampDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        StampProperties userSelectedStamp = stampDialog.SelectedStamp;
                        if (userSelectedStamp != null)
                        {
                            uxPublicStamp.Checked = true;
                            stampId = userSelectedStamp.Id;
                            stampName = userSelectedStamp.Name;
                            stampColor = stampDialog.StampColor;
                            stampRotation = stampDialog.StampRotation;

                            // Add the long term stamp
                            repository.AddLongTermStamp(userSelectedStamp);
                        }
                        else
                        {
                            // User didn't select a stamp, so make sure all stamp data is cleared out
                            stampId = -1;
                            stampName = string.Empty;
                        }

                        // Refresh the image being displayed
                        UpdateStampImage();
                        this.Save(); // stamp annotation added
                    }
                }
            }
            else
            {
                // Error code 201 is used when the control has no repository and 200 when the
                // repository has no public stamp support.
                int code = repository == null
                    ? 201 // control is not bound to a repository
                    : 200; // stamps are not supported
                string message = ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, code);
                BPManager.ShowErrorBox(message);
                BaseProject.ShowErrorMessage(message);
            }
        }

        /// <summary>
        /// Set Custom Stamp text was clicked. Display the Custom Stamp form.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">LinkLabelLinkClickedEventArgs</param>
        private void SetCustomStamp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // customStampInfo may be null here when no custom stamp has been set yet.
                using (CustomTextStampDialog customStampDialog = new CustomTextStampDialog(customStampInfo))
                {
                    // Set up some default values
                    // Apply the RightToLeft layout, so the OK and Cancel buttons at the bottom are in the proper location for RTL languages
                    customStampDialog.RightToLeftLayout = true;
                    customStampDialog.RightToLeft = this.RightToLeft;
                    customStampDialog.Provider = this.Provider;
                    FixedAnnotationProcessProxy proxy = BPManager.Instance.CurrentItem as FixedAnnotationProcessProxy;
                    Zone selectedZone = null;
                    if (proxy != null)
                    {
                        // The stamp's start position comes from the selected zone of the current
                        // fixed annotation item, or else its first zone. It falls back to (0, 0)
                        // when the current item has no zones or is not that kind of item.
                        if (proxy.Zones.SelectedZone != null)
                            selectedZone = proxy.Zones.SelectedZone;
                        else if (proxy.Zones.Count > 0)
                            selectedZone = proxy.Zones[0];
                    }

                    if (selectedZone == null)
                    {
                        customStampDialog.StampLocation = new System.Drawing.Point(0, 0);
                    }
                    else
                    {
                        customStampDialog.StampLocation =
                            new System.Drawing.Point(
                            selectedZone.AbsoluteRectangle.Left, selectedZone.AbsoluteRectangle.Top);
                    }


                    // Open the dialog
                    if (customStampDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        customStampInfo = customStampDialog.GetInfo();
                        UpdateCustomStampImage();
                        uxCustomStamp.Checked = true;
                        // The custom stamp is saved here after its info and preview are updated,
                        // so the saved value carries the new stamp.
                        this.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or showing the custom stamp dialog is reported to the
                // user instead of escaping the click handler.
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Redaction information changed.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">EventArgs</param>
        private void Redaction_CheckedChanged(object sender, EventArgs e)
        {
            // Save runs only for the button that becomes checked. The CheckedChanged raised on the
            // button being unchecked just updates its preview, so each switch saves once.
            if (uxRedaction.Checked)
            {
                this.Save(); // redaction annotation added
            }
            uxSampleRedaction.Visible = uxRedaction.Checked;
        }

        /// <summary>
        /// Highlight information changed.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">EventArgs</param>
        private void Highlight_CheckedChanged(object sender, EventArgs e)
        {
            if (uxHighlight.Checked)
            {
                this.Save(); // highlight annotation added
            }
            uxSampleHighlight.Visible = uxHighlight.Checked;
        }

        /// <summary>
        /// Sticky Note information changed.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">EventArgs</param>
        private void StickyNote_CheckedChanged(object sender, EventArgs e)
        {
            if (uxStickyNote.Checked)
            {
                this.Save(); // sticky note annotation added
            }
            bool drawOvernioImage = (uxStickyNote.Checked && !this.ReadOnly);
            uxSampleSticky.ForeColor = (drawOvernioImage ? Color.Black : SystemColors.InactiveCaption);
            uxSampleSticky.BackColor = (drawOvernioImage ? stickyNoteColor : SystemColors.InactiveCaptionText);
        }

        /// <summary>
        /// Text Box information changed.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">EventArgs</param>
        private void TextBox_CheckedChanged(object sender, EventArgs e)
        {
            if (uxTextBox.Checked)
            {
                this.Save(); // text box annotation added
            }
            bool drawOvernioImage = (uxTextBox.Checked && !this.ReadOnly);
            uxSampleTextBox.ForeColor = (drawOvernioImage ? Color.Black : SystemColors.InactiveCaption);
            uxSampleTextBox.BackColor = (drawOvernioImage ? textboxFillColor : SystemColors.InactiveCaptionText);
        }

        /// <summary>
        /// Stamp information changed.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">EventArgs</param>
        private void Stamp_CheckedChanged(object sender, EventArgs e)
        {
            // UpdateStampImage runs in both directions, so the stamp preview turns grey when
            // another kind is chosen.
            if (uxPublicStamp.Checked)
            {
                this.Save(); // stamp annotation added
            }
            UpdateStampImage();
        }

        /// <summary>
        /// Custom stamp information changed.
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">EventArgs</param>
        private void CustomStamp_CheckedChanged(object sender, EventArgs e)
        {
            if (uxCustomStamp.Checked)
            {
                this.Save();
            }
            UpdateCustomStampImage();
        }

        /// <summary>
        /// Allows editing of the value. Called after construction and before 
        /// the user has interacted with the control.
        /// </summary>
        public override void EditValue()
        {
            // Editing the value moves straight on to the next property; this control opens no
            // editor of its own.
            base.SelectNextProperty();
        }

        /// <summary>
        /// Allows editing of the last focused property. Called after construction and 
        /// before the user has interacted with the control.
        /// </summary>
        public override void EditProperty()
        {
            // Focus goes to the checked kind. Text box and custom stamp are not tested, so those
            // fall through to the redaction button.
            if (this.uxStickyNote.Checked)
            {
                this.uxStickyNote.Focus();
            }
            else if (this.uxHighlight.Checked)
            {
                this.uxHighlight.Focus();
            }
            else if (this.uxPublicStamp.Checked)
            {
                this.uxPublicStamp.Focus();
            }
            else
            {
                this.uxRedaction.Focus();
            }
        }

        /// <summary>
        /// Saves the current value to the associated value strings.
        /// </summary>
        public override void Save()
        {
            AnnotationTypeInformation info = new AnnotationTypeInformation();
            // The radio buttons are tested in a fixed order and only the first checked one decides
            // the type. If none is checked, info.Type keeps whatever default
            // AnnotationTypeInformation has.
            if (uxRedaction.Checked)
            {
                info.Type = AnnotationTypeEnum.Redaction;
            }
            else if (uxHighlight.Checked)
            {
                info.Type = AnnotationTypeEnum.Highlight;
            }
            else if (uxStickyNote.Checked)
            {
                info.Type = AnnotationTypeEnum.StickyNote;
            }
            else if (uxTextBox.Checked)
            {
                info.Type = AnnotationTypeEnum.TextBox;
            }
            else if (uxPublicStamp.Checked)
            {
                info.Type = AnnotationTypeEnum.Stamp;
            }
            else if (uxCustomStamp.Checked)
            {
                info.Type = AnnotationTypeEnum.CustomTextStamp;
            }
            // The settings for every annotation kind are saved whatever type is selected, so
            // switching type does not lose the colours and text of the others.
            info.StampId = stampId;
            info.StampName = stampName;
            info.HighlightColor = uxSampleHighlight.BackColor;
            info.RedactionColor = uxSampleRedaction.BackColor;
            info.StickyNoteColor = stickyNoteColor;
            info.TextBoxFillColor = textboxFillColor;
            info.TextBoxLineColor = textboxLineColor;
            info.StampColor = stampColor;
            info.StampRotation = stampRotation;
            info.CustomStampInfo = customStampInfo;

            // The preview labels double as storage for the note and text box text. Stripping the
            // default summary keeps placeholder text out of the saved value.
            info.StickyNoteText = uxSampleSticky.Text == Resources.DefaultStickyNoteSummary ? string.Empty : uxSampleSticky.Text;
            info.TextBoxText = uxSampleTextBox.Text == Resources.DefaultTextBoxSummary ? string.Empty : uxSampleTextBox.Text;
            info.TextBoxFontSize = textboxFontSize;
            info.TextBoxLineStyle = textboxLineStyle;
            info.TextBoxLineThickness = textboxThickness;
            info.TextBoxOpacity = textboxOpacity;
            info.TextBoxRotation = textboxRotation;
            this.Value = info;
        }

        /// <summary>
        /// Loads the associated value strings into the control.
        /// </summary>
        public override void Load()
        {
            // Load returns at once when isLoading is false, so the control is only refreshed from
            // Value while this flag is true.
            if (isLoading == false)
            {
                return;
            }

            // Value is cast directly, so it must hold an AnnotationTypeInformation, matching
            // ExpectedValueType.
            AnnotationTypeInformation info = (AnnotationTypeInformation)this.Value;
            uxSampleHighlight.BackColor = info.HighlightColor;
            uxSampleRedaction.BackColor = info.RedactionColor;
            stampColor = info.StampColor;
            stampId = info.StampId;
            stampName = info.StampName;
            stickyNoteColor = info.StickyNoteColor;
            textboxFillColor = info.TextBoxFillColor;
            textboxLineColor = info.TextBoxLineColor;
            textboxLineStyle = info.TextBoxLineStyle;
            textboxOpacity = info.TextBoxOpacity;
            textboxRotation = info.TextBoxRotation;
            textboxThickness = info.TextBoxLineThickness;
            uxSampleSticky.Text = string.IsNullOrEmpty(info.StickyNoteText) ? Resources.DefaultStickyNoteSummary : info.StickyNoteText;
            uxSampleTextBox.Text = string.IsNullOrEmpty(info.TextBoxText) ? Resources.DefaultTextBoxSummary : info.TextBoxText;
            textboxFontSize = info.TextBoxFontSize;
            customStampInfo = info.CustomStampInfo;

            // Checking a radio button raises its CheckedChanged handler, and that handler calls
            // Save. All the fields above are therefore set first, so the value written back is
            // built from the loaded data.
            if (info.Type == AnnotationTypeEnum.Redaction)
            {
                uxRedaction.Checked = true;
            }
            else if (info.Type == AnnotationTypeEnum.Highlight)
            {
                uxHighlight.Checked = true;
            }
            else if (info.Type == AnnotationTypeEnum.StickyNote)
            {
                uxStickyNote.Checked = true;
            }
            else if (info.Type == AnnotationTypeEnum.TextBox)
            {
                uxTextBox.Checked = true;
            }
            else if (info.Type == AnnotationTypeEnum.Stamp)
            {
                uxPublicStamp.Checked = true;
            }
            else if (info.Type == AnnotationTypeEnum.CustomTextStamp)
            {
                uxCustomStamp.Checked = true;
            }

            // Only the checked kind gets its real colour here. The unchecked previews keep the
            // inactive colours set by the designer or by the CheckedChanged handlers.
            if (uxStickyNote.Checked)
            {
                uxSampleSticky.BackColor = stickyNoteColor;
            }
            else if (uxTextBox.Checked)
            {
               uxSampleTextBox.BackColor = textboxFillColor;
            }

            // update the images based on the color
            UpdateStampImage();
            UpdateCustomStampImage();
        }
        
        /// <summary>
        /// Refreshes the value from its UI.
        /// The property becomes set to the new value.
        /// </summary>
        public override void RefreshValue()
        {
            // Load the image if it hasn't been loaded yet. Property Editors lazily create the image, unfortunately.
            if (uxSampleStamp.Image == null)
            {
                UpdateStampImage();
            }

            base.RefreshValue();
        }

        /// <summary>
        /// Update the custom stamp image.
        /// </summary>
        private void UpdateCustomStampImage()
        {
            bool drawOvernioImage = (uxCustomStamp.Checked && !this.ReadOnly);
            uxSampleCustomStamp.BackColor = drawOvernioImage ? Color.Transparent : SystemColors.InactiveCaptionText;

            if (customStampInfo != null && !string.IsNullOrEmpty(customStampInfo.StampText))
            {
                // The preview font is capped at 24 points so that large stamp fonts still fit the
                // sample label. The stored stamp info keeps its own size.
                if (customStampInfo.Font.Size > 24f)
                {
                    uxSampleCustomStamp.Font = new Font(customStampInfo.Font.FontFamily, 24f, customStampInfo.Font.Style);
                }
                else
                {
                    uxSampleCustomStamp.Font = customStampInfo.Font;
                }
                uxSampleCustomStamp.ForeColor = drawOvernioImage ? customStampInfo.Color : SystemColors.InactiveCaption;

                // get first line from textstamp text
                int posOfEnter = customStampInfo.StampText.IndexOf(Environment.NewLine);
                if (posOfEnter == -1)
                {
                    uxSampleCustomStamp.Text = customStampInfo.StampText;
                }
                else
                {
                    uxSampleCustomStamp.Text = customStampInfo.StampText.Substring(0, posOfEnter);
                }
            }
            else
            {
                // With no info or empty stamp text, the label is reset to the default font and no
                // text.
                uxSampleCustomStamp.Font = SystemFonts.DefaultFont;
                uxSampleCustomStamp.Text = string.Empty;
            }
        }

        /// <summary>
        /// Update the image to match the settings.
        /// </summary>
        private void UpdateStampImage()
        {
            bool drawOvernioImage = (uxPublicStamp.Checked && !this.ReadOnly);
            uxSampleStamp.BackColor = drawOvernioImage ? Color.Transparent : SystemColors.InactiveCaptionText;

            // -1 is the "no stamp selected" marker, set in the constructor and when the stamp
            // dialog closes with nothing chosen. No repository lookup is made for it.
            if (stampId == -1)
            {
                uxSampleStamp.Image = null;
            }
            else
            {
                // get image from cache
                Image sampleImage = null;
                // Images are cached per stamp id so the repository is not asked for the same stamp
                // on every refresh. The cache is emptied in OnContextChanged, because ids are only
                // meaningful within one repository.
                if (!stampImages.TryGetValue(stampId, out sampleImage))
                {
                    // not in our cache, create it
                    sampleImage = GetStampImage(stampId, stampName);
                    if (sampleImage != null)
                    {
                        // Only non-null images are cached, so a failed lookup is tried again on
                        // the next refresh.
                        stampImages.Add(stampId, sampleImage);
                    }
                }

                if (sampleImage != null)
                {
                    // Modify the palette so that we get the right color
                    System.Drawing.Imaging.ColorPalette palette = sampleImage.Palette;
                    // Entry 0 of the stamp image's palette carries the stamp colour. The preview
                    // is recoloured in place rather than rebuilt, so the same cached image serves
                    // both the enabled and the disabled look.
                    palette.Entries[0] = drawOvernioImage ? stampColor : SystemColors.GrayText;
                    // A ColorPalette is returned as a copy, so the edited palette has to be
                    // assigned back before the image shows the new colour.
                    sampleImage.Palette = palette; // Must set the palette after modifying it or nothing will change

                    uxSampleStamp.Image = sampleImage;
                }
            }
        }

        /// <summary>
        /// Creates the image of the specified stamp id.
        /// </summary>
        /// <param name="stampId">Id of the stamp</param>
        /// <param name="stampName">Name of the stamp</param>
        /// <returns>Image of the stamp</returns>
        private Image GetStampImage(int stampId, string stampName)
        {
            if (Context == null)
                return null;

            // This repeats the RepositoryInfo lookup. It returns null when the context has no
            // connection or the repository lacks public stamp support.
            ISupportConnections connection = BPManager.Instance.FindDocumentClass(Context.Instance as ISessionItem) as ISupportConnections;
            if ((connection != null) && connection.Repository.SupportsPublicStamps)
            {
                // get the strong stamp type from the repository
                StampProperties templateStamp = new StampProperties();
                templateStamp.Id = stampId;
                templateStamp.Name = stampName;
                // The request may return null, and in that case no image is produced or cached.
                templateStamp = connection.Repository.RequestLongTermStamp(templateStamp, true);
                if (templateStamp != null)
                {
                    // create the bitmap from the strong stamp type
                    return templateStamp.CreateBitmap();
                }
            }
            return null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationTypeEditControl));
            this.uxSetHighlight = new System.Windows.Forms.LinkLabel();
            this.uxRedaction = new System.Windows.Forms.RadioButton();
            this.uxHighlight = new System.Windows.Forms.RadioButton();
            this.uxStickyNote = new System.Windows.Forms.RadioButton();
            this.uxSetSticky = new System.Windows.Forms.LinkLabel();
            this.uxSampleSticky = new System.Windows.Forms.Label();
            this.uxSampleHighlight = new System.Windows.Forms.Label();
            this.uxPublicStamp = new System.Windows.Forms.RadioButton();
            this.uxSetStamp = new System.Windows.Forms.LinkLabel();
            this.uxSampleStamp = new System.Windows.Forms.PictureBox();
            this.uxSampleRedaction = new System.Windows.Forms.Label();
            this.uxSetRedaction = new System.Windows.Forms.LinkLabel();
            this.uxSetCustomStamp = new System.Windows.Forms.LinkLabel();
            this.uxCustomStamp = new System.Windows.Forms.RadioButton();
            this.uxSampleCustomStamp = new System.Windows.Forms.Label();
            this.uxSampleTextBox = new System.Windows.Forms.Label();
            this.uxSetTextBox = new System.Windows.Forms.LinkLabel();
            this.uxTextBox = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.uxSampleStamp)).BeginInit();
            this.SuspendLayout();
            // 
            // uxSetHighlight
            // 
            resources.ApplyResources(this.uxSetHighlight, "uxSetHighlight");
            this.uxSetHighlight.AutoEllipsis = true;
            this.uxSetHighlight.Name = "uxSetHighlight";
            this.uxSetHighlight.TabStop = true;
            this.uxSetHighlight.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetHighlight_LinkClicked);
            // 
            // uxRedaction
            // 
            resources.ApplyResources(this.uxRedaction, "uxRedaction");
            this.uxRedaction.Name = "uxRedaction";
            this.uxRedaction.TabStop = true;
            this.uxRedaction.UseVisualStyleBackColor = true;
            this.uxRedaction.CheckedChanged += new System.EventHandler(this.Redaction_CheckedChanged);
            // 
            // uxHighlight
            // 
            resources.ApplyResources(this.uxHighlight, "uxHighlight");
            this.uxHighlight.Name = "uxHighlight";
            this.uxHighlight.TabStop = true;
            this.uxHighlight.UseVisualStyleBackColor = true;
            this.uxHighlight.CheckedChanged += new System.EventHandler(this.Highlight_CheckedChanged);
            // 
            // uxStickyNote
            // 
            resources.ApplyResources(this.uxStickyNote, "uxStickyNote");
            this.uxStickyNote.Name = "uxStickyNote";
            this.uxStickyNote.TabStop = true;
            this.uxStickyNote.UseVisualStyleBackColor = true;
            this.uxStickyNote.CheckedChanged += new System.EventHandler(this.StickyNote_CheckedChanged);
            // 
            // uxSetSticky
            // 
            resources.ApplyResources(this.uxSetSticky, "uxSetSticky");
            this.uxSetSticky.AutoEllipsis = true;
            this.uxSetSticky.Name = "uxSetSticky";
            this.uxSetSticky.TabStop = true;
            this.uxSetSticky.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetSticky_LinkClicked);
            // 
            // uxSampleSticky
            // 
            resources.ApplyResources(this.uxSampleSticky, "uxSampleSticky");
            this.uxSampleSticky.AutoEllipsis = true;
            this.uxSampleSticky.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.uxSampleSticky.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxSampleSticky.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.uxSampleSticky.Name = "uxSampleSticky";
            // 
            // uxSampleHighlight
            // 
            this.uxSampleHighlight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxSampleHighlight, "uxSampleHighlight");
            this.uxSampleHighlight.Name = "uxSampleHighlight";
            // 
            // uxPublicStamp
            // 
            resources.ApplyResources(this.uxPublicStamp, "uxPublicStamp");
            this.uxPublicStamp.Name = "uxPublicStamp";
            this.uxPublicStamp.TabStop = true;
            this.uxPublicStamp.UseVisualStyleBackColor = true;
            this.uxPublicStamp.CheckedChanged += new System.EventHandler(this.Stamp_CheckedChanged);
            // 
            // uxSetStamp
            // 
            resources.ApplyResources(this.uxSetStamp, "uxSetStamp");
            this.uxSetStamp.AutoEllipsis = true;
            this.uxSetStamp.Name = "uxSetStamp";
            this.uxSetStamp.TabStop = true;
            this.uxSetStamp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetStamp_LinkClicked);
            // 
            // uxSampleStamp
            // 
            resources.ApplyResources(this.uxSampleStamp, "uxSampleStamp");
            this.uxSampleStamp.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.uxSampleStamp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxSampleStamp.Name = "uxSampleStamp";
            this.uxSampleStamp.TabStop = false;
            // 
            // uxSampleRedaction
            // 
            this.uxSampleRedaction.BackColor = System.Drawing.Color.Black;
            this.uxSampleRedaction.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxSampleRedaction, "uxSampleRedaction");
            this.uxSampleRedaction.Name = "uxSampleRedaction";
            // 
            // uxSetRedaction
            // 
            resources.ApplyResources(this.uxSetRedaction, "uxSetRedaction");
            this.uxSetRedaction.AutoEllipsis = true;
            this.uxSetRedaction.Name = "uxSetRedaction";
            this.uxSetRedaction.TabStop = true;
            this.uxSetRedaction.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetRedaction_LinkClicked);
            // 
            // uxSetCustomStamp
            // 
            resources.ApplyResources(this.uxSetCustomStamp, "uxSetCustomStamp");
            this.uxSetCustomStamp.AutoEllipsis = true;
            this.uxSetCustomStamp.Name = "uxSetCustomStamp";
            this.uxSetCustomStamp.TabStop = true;
            this.uxSetCustomStamp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetCustomStamp_LinkClicked);
            // 
            // uxCustomStamp
            // 
            resources.ApplyResources(this.uxCustomStamp, "uxCustomStamp");
            this.uxCustomStamp.Name = "uxCustomStamp";
            this.uxCustomStamp.TabStop = true;
            this.uxCustomStamp.UseVisualStyleBackColor = true;
            this.uxCustomStamp.CheckedChanged += new System.EventHandler(this.CustomStamp_CheckedChanged);
            // 
            // uxSampleCustomStamp
            // 
            resources.ApplyResources(this.uxSampleCustomStamp, "uxSampleCustomStamp");
            this.uxSampleCustomStamp.AutoEllipsis = true;
            this.uxSampleCustomStamp.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.uxSampleCustomStamp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxSampleCustomStamp.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.uxSampleCustomStamp.Name = "uxSampleCustomStamp";
            // 
            // uxSampleTextBox
            // 
            resources.ApplyResources(this.uxSampleTextBox, "uxSampleTextBox");
            this.uxSampleTextBox.AutoEllipsis = true;
            this.uxSampleTextBox.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.uxSampleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxSampleTextBox.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.uxSampleTextBox.Name = "uxSampleTextBox";
            // 
            // uxSetTextBox
            // 
            resources.ApplyResources(this.uxSetTextBox, "uxSetTextBox");
            this.uxSetTextBox.AutoEllipsis = true;
            this.uxSetTextBox.Name = "uxSetTextBox";
            this.uxSetTextBox.TabStop = true;
            this.uxSetTextBox.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetTextBox_LinkClicked);
            // 
            // uxTextBox
            // 
            resources.ApplyResources(this.uxTextBox, "uxTextBox");
            this.uxTextBox.Name = "uxTextBox";
            this.uxTextBox.TabStop = true;
            this.uxTextBox.UseVisualStyleBackColor = true;
            this.uxTextBox.CheckedChanged += new System.EventHandler(this.TextBox_CheckedChanged);
            // 
            // AnnotationTypeEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxSampleTextBox);
            this.Controls.Add(this.uxSetTextBox);
            this.Controls.Add(this.uxTextBox);
            this.Controls.Add(this.uxSampleCustomStamp);
            this.Controls.Add(this.uxSetCustomStamp);
            this.Controls.Add(this.uxCustomStamp);
            this.Controls.Add(this.uxSampleRedaction);
            this.Controls.Add(this.uxSetRedaction);
            this.Controls.Add(this.uxSampleStamp);
            this.Controls.Add(this.uxSetStamp);
            this.Controls.Add(this.uxPublicStamp);
            this.Controls.Add(this.uxSampleHighlight);
            this.Controls.Add(this.uxSampleSticky);
            this.Controls.Add(this.uxSetSticky);
            this.Controls.Add(this.uxStickyNote);
            this.Controls.Add(this.uxHighlight);
            this.Controls.Add(this.uxRedaction);
            this.Controls.Add(this.uxSetHighlight);
            this.Name = "AnnotationTypeEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxSampleStamp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
