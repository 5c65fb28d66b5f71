/*
 * Shows a WinForms panel of checkboxes and a DPI spinner that lets the user pick what is retrieved
 * from a document and how its embedded PDF content is imported. Each public or internal property
 * reads or writes one control directly. Most changes raise ValueChanged, and several handlers
 * first keep dependent controls consistent: the PDF options follow the retrieve checkbox, the
 * image sub-options follow image import, and the keep-PDF checkbox is forced off when entries are
 * not kept separate and forced on when nothing is imported. While the checkbox is forced, the
 * user's own keep-PDF choice is stored so it can be restored when the rule lifts, and a tooltip
 * explains the lock.
 */
using Obnevio.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
	/// <summary>
	/// A <see cref="T:System.Windows.Forms.UserControl" /> that allows a user to decide what info should
	/// be retrieved from a Obnevio Content Element document.
	/// </summary>
	[HelpTopic(Keyword = "SELDEVEX Document Content")]
	public class SELDEVEXDocDataTab : FlowPanel, ICustomSelectionFocus, IHelpTopicID
	{
		// Fields
		private ToolTipEx uxToolTip;
		/// <summary>
		/// Holds the keep-PDF choice the user last made freely, so that it can be put back once the
		/// rules stop forcing uxKeepPdf.
		/// </summary>
		private bool valueOfKeepPDFThatUserWants;
		private IContainer components;
		private CheckBox uxKeepEntriesSeparate;
		private CheckBox uxKeepPdf;
		private CheckBox uxPdfImportText;
		/// <summary>
		/// Enabled only when image import and the custom-DPI checkbox are both on; its range and
		/// default value are set in InitializeComponent.
		/// </summary>
		private NumericUpDown uxPdfCustomDPI;
		private CheckBox uxPdfUseCustomDPI;
		private CheckBox uxPdfMonoImages;
		private CheckBox uxPdfImportImages;
		private CheckBox uxRetrieveFields;
		private CheckBox uxRetrieveTags;
		private CheckBox uxRetrieveOrientation;
		private CheckBox uxRetrieveAnnotations;
		private CheckBox uxRetrieveText;
		private CheckBox uxRetrieveImages;
		private CheckBox uxPdfImportAnnotations;
		private Label label5;
		private Label label6;
		private CheckBox uxPdfFlattenFields;

		private Label label4;
		private CheckBox uxOverwritePages;
		/// <summary>
		/// Groups the custom-DPI checkbox with its spinner inside the PDF options panel.
		/// </summary>
		private FlowPanel uxPdfCustomDPIContainer;
		private CheckBox uxRetrieveEDoc;
		/// <summary>
		/// Holds every PDF import option, so disabling it through uxRetrieveEDoc also disables all
		/// of its child controls.
		/// </summary>
		private FlowPanel uxPDFOptionsContainer;

		// Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="SELDEVEXDocDataTab" /> class.
		/// </summary>
		public SELDEVEXDocDataTab()
		{
			// InitializeComponent must run first because the ToolTip getter builds the tooltip on
			// uxPDFOptionsContainer, which it creates.
			this.InitializeComponent();
			this.uxToolTip = this.ToolTip;
		}

		/// <summary>
		/// Sets the focus to the default control.
		/// </summary>
		/// <param name="fromBack"></param>
		public void SetSelectionFocus(bool fromBack)
		{
			// fromBack is ignored, so the first checkbox gets focus whichever direction the user
			// arrives from.
			this.uxKeepEntriesSeparate.Focus();
		}

		/// <summary>
		/// Fires the <see cref="E:ValueChanged" /> event.
		/// </summary>
		protected virtual void OnValueChanged()
		{
			// The check skips raising the event when nothing is subscribed.
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and 
		/// its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources;
		/// false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
				if (this.uxToolTip != null)
				{
					this.uxToolTip.Dispose();
					// The reference is cleared after disposal.
					this.uxToolTip = null;
				}
			}
			base.Dispose(disposing);
		}

		private void HandlePdfImportImages_CheckedChanged(object sender, EventArgs e)
		{
			// Annotations and overwrite stay usable while either kind of import is on, whereas
			// mono and custom DPI below need image import.
			this.uxPdfImportAnnotations.Enabled = this.uxPdfImportText.Checked || this.uxPdfImportImages.Checked;
			this.uxOverwritePages.Enabled = this.uxPdfImportText.Checked || this.uxPdfImportImages.Checked;
			this.uxPdfMonoImages.Enabled = this.uxPdfImportImages.Checked;
			this.uxPdfUseCustomDPI.Enabled = this.uxPdfImportImages.Checked;
			// The spinner needs both conditions, so turning images off greys it out even when
			// custom DPI stays checked.
			this.uxPdfCustomDPI.Enabled = this.uxPdfImportImages.Checked && this.uxPdfUseCustomDPI.Checked;
			// Example: separate on, keep-PDF off, images on, text off. Unchecking images stores
			// false and forces keep-PDF on. Rechecking images restores false, and the nested
			// HandleKeepPdf call records it and raises ValueChanged.
			if (((!this.uxPdfImportImages.Checked && !this.uxPdfImportText.Checked) && this.uxKeepEntriesSeparate.Checked))
			{
				this.valueOfKeepPDFThatUserWants = this.uxKeepPdf.Checked;
				this.uxKeepPdf.Checked = true;
			}
			else if (this.uxKeepEntriesSeparate.Checked)
			{
				// If the stored value already matches, this assignment causes no change and no
				// nested handler runs.
				this.uxKeepPdf.Checked = this.valueOfKeepPDFThatUserWants;
			}
			this.OnValueChanged();
		}

		private void HandlePdfImportText_CheckedChanged(object sender, EventArgs e)
		{
			// Flattening only applies when text is imported, so it follows the text checkbox
			// alone.
			this.uxPdfFlattenFields.Enabled = this.uxPdfImportText.Checked;
			this.uxPdfImportAnnotations.Enabled = this.uxPdfImportText.Checked || this.uxPdfImportImages.Checked;
			this.uxOverwritePages.Enabled = this.uxPdfImportText.Checked || this.uxPdfImportImages.Checked;
			// Applies the same keep-PDF rule as the image handler, because either checkbox can
			// bring the import count to zero.
			if ((!this.uxPdfImportImages.Checked && !this.uxPdfImportText.Checked) && this.uxKeepEntriesSeparate.Checked)
			{
				this.valueOfKeepPDFThatUserWants = this.uxKeepPdf.Checked;
				this.uxKeepPdf.Checked = true;
			}
			else if (this.uxKeepEntriesSeparate.Checked)
			{
				this.uxKeepPdf.Checked = this.valueOfKeepPDFThatUserWants;
			}
			this.OnValueChanged();
		}

		private void HandlePdfUseCustomDPI_CheckedChanged(object sender, EventArgs e)
		{
			// Unlike the image handler, this looks only at this checkbox; the checkbox itself is
			// disabled whenever image import is off.
			this.uxPdfCustomDPI.Enabled = this.uxPdfUseCustomDPI.Checked;
			this.OnValueChanged();
		}

		private void HandleKeepSeparateDocs_CheckedChanged(object sender, EventArgs e)
		{
			// Turning separation off stores the user's choice and clears keep-PDF, which
			// HandleKeepPdf would otherwise revert to unchecked.
			if (!this.uxKeepEntriesSeparate.Checked)
			{
				this.valueOfKeepPDFThatUserWants = this.uxKeepPdf.Checked;
				this.uxKeepPdf.Checked = false;
			}
			else if (!(this.uxPdfImportImages.Checked || this.uxPdfImportText.Checked))
			{
				this.valueOfKeepPDFThatUserWants = this.uxKeepPdf.Checked;
				this.uxKeepPdf.Checked = true;
			}
			else
			{
				// With separation back on and some import active, the stored choice returns; the
				// nested HandleKeepPdf call may also raise ValueChanged before the call below.
				this.uxKeepPdf.Checked = this.valueOfKeepPDFThatUserWants;
			}
			this.OnValueChanged();
		}

		private void HandleRetrieveImages_CheckedChanged(object sender, EventArgs e)
		{
			// Orientation is only meaningful for retrieved images, so it is enabled together with
			// them.
			this.uxRetrieveOrientation.Enabled = this.uxRetrieveImages.Checked;
			this.OnValueChanged();
		}

		private void HandleRetrieveEDoc_CheckedChanged(object sender, EventArgs e)
		{
			this.uxPDFOptionsContainer.Enabled = this.uxRetrieveEDoc.Checked;
			this.OnValueChanged();
		}

		private void HandleValueChanged(object sender, EventArgs e)
		{
			// Shared by the controls that need no extra logic and by the panel's own Click event.
			this.OnValueChanged();
		}

				private void HandleKeepPdf_CheckedChanged(object sender, EventArgs e)
		{
			// Enforces the same two locks as the other handlers. A forbidden change is set back,
			// which re-enters this handler with an allowed state that does nothing, and then the
			// tooltip gives the reason; in these branches no value is recorded and ValueChanged is
			// not raised.
			if (!this.uxKeepEntriesSeparate.Checked)
			{
				if (this.uxKeepPdf.Checked)
				{
					this.uxKeepPdf.Checked = false;
					this.ShowToolTip(Resources.SELDEVEX_PDFMustBeDiscarded, this.uxKeepPdf);
				}
			}
			else if (!(this.uxPdfImportImages.Checked || this.uxPdfImportText.Checked))
			{
				if (!this.uxKeepPdf.Checked)
				{
					this.uxKeepPdf.Checked = true;
					this.ShowToolTip(Resources.SELDEVEX_PDFCannotBeDiscarded, this.uxKeepPdf);
				}
			}
			else
			{
				// Only a free choice is remembered here, so forced states never overwrite the
				// user's preference.
				this.valueOfKeepPDFThatUserWants = this.uxKeepPdf.Checked;
				this.OnValueChanged();
			}
		}
		
		private void ShowToolTip(string message, Control control)
		{
			// Skips the call when a tip is already visible, so repeated reverts do not stack
			// messages.
			if (!this.ToolTip.IsShowing)
			{
				int initialDelay = this.ToolTip.InitialDelay;
				// The delay is zeroed only around this call and restored afterwards, so the change
				// does not persist for later tips.
				this.ToolTip.InitialDelay = 0;
				this.ToolTip.ShowToolTip(message, control.Location, control.Bounds);
				this.ToolTip.InitialDelay = initialDelay;
			}
		}
		
		private void uxToolTip_ShowingToolTip(object sender, ToolTipEx.ShowingToolTipEventArgs e)
		{
			// Cancels by default, so hover tips appear only over uxKeepPdf and only while one of
			// the two locks applies.
			e.Cancel = true;
			// Bounds is in the coordinates of uxPDFOptionsContainer, the control the tooltip is
			// attached to.
			if (this.uxKeepPdf.Bounds.Contains(e.Position))
			{
				if (!this.uxKeepEntriesSeparate.Checked)
				{
					e.Cancel = false;
					e.ToolTipText = Resources.SELDEVEX_PDFMustBeDiscarded;
					e.MouseMoveBounds = new Nullable<Rectangle>(this.uxKeepPdf.Bounds);
				}
				else if (!(this.uxPdfImportImages.Checked || this.uxPdfImportText.Checked))
				{
					e.Cancel = false;
					e.ToolTipText = Resources.SELDEVEX_PDFCannotBeDiscarded;
					e.MouseMoveBounds = new Nullable<Rectangle>(this.uxKeepPdf.Bounds);
				}
			}
		}


		// Properties
		/// <summary>
		/// Gets or sets a value indicating if entries should be kept separate
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool KeepEntriesSeparate
		{
			get
			{
				return this.uxKeepEntriesSeparate.Checked;
			}
			set
			{
				// Like every setter here, this assigns the control, so its CheckedChanged handler
				// runs with all its enabling, keep-PDF and ValueChanged effects.
				this.uxKeepEntriesSeparate.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if images should be retrieved
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool RetrieveImages
		{
			get
			{
				return this.uxRetrieveImages.Checked;
			}
			set
			{
				this.uxRetrieveImages.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the fields should be retrieved
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool RetrieveFields
		{
			get
			{
				return this.uxRetrieveFields.Checked;
			}
			set
			{
				this.uxRetrieveFields.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the rotation of document should be retrieved
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool RetrieveRotation
		{
			get
			{
				return this.uxRetrieveOrientation.Checked;
			}
			set
			{
				this.uxRetrieveOrientation.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the annotations should be retrieved
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool RetrieveAnnotations
		{
			get
			{
				return this.uxRetrieveAnnotations.Checked;
			}
			set
			{
				this.uxRetrieveAnnotations.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if tags should be retrieved
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool RetrieveTags
		{
			get
			{
				return this.uxRetrieveTags.Checked;
			}
			set
			{
				this.uxRetrieveTags.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the source document should be retrieved
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool RetrieveEDoc
		{
			get
			{
				return this.uxRetrieveEDoc.Checked;
			}
			set
			{
				// Setting this also enables or disables the whole PDF options panel.
				this.uxRetrieveEDoc.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if text should be retrieved
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool RetrieveText
		{
			get
			{
				return this.uxRetrieveText.Checked;
			}
			set
			{
				this.uxRetrieveText.Checked = value;
			}
		}

		/// <summary>
		/// Gets the help topic id.
		/// </summary>
		public string HelpTopicID
		{
			get
			{
				// Matches the Keyword given in the HelpTopic attribute on the class.
				return "SELDEVEX Document Content";
			}
		}

		/// <summary>
		/// Gets a value indicating if PDF content should be imported
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal bool ImportPDFs
		{
			get
			{
				// This is the same "some import is active" test that decides whether keep-PDF is
				// forced on.
				return this.uxPdfImportImages.Checked || this.uxPdfImportText.Checked;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the PDF images should be imported
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal bool ImportPDFImages
		{
			get
			{
				return this.uxPdfImportImages.Checked;
			}
			set
			{
				this.uxPdfImportImages.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the PDF Mono option should be used or not
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal bool ImportPDFMonoImages
		{
			get
			{
				return this.uxPdfMonoImages.Checked;
			}
			set
			{
				this.uxPdfMonoImages.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if a custom DPI should be used for PDF images
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal bool ImportPDFUseCustomDPI
		{
			get
			{
				return this.uxPdfUseCustomDPI.Checked;
			}
			set
			{
				this.uxPdfUseCustomDPI.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets the custom DPI used for PDF images
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal int ImportPDFCustomDPI
		{
			get
			{
				// The decimal is cast to int, which drops any fractional part.
				return (int)this.uxPdfCustomDPI.Value;
			}
			set
			{
				// NumericUpDown throws ArgumentOutOfRangeException if value lies outside its
				// Minimum and Maximum.
				this.uxPdfCustomDPI.Value = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the PDF annotations option should be imported
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal bool ImportPDFAnnotations
		{
			get
			{
				return this.uxPdfImportAnnotations.Checked;
			}
			set
			{
				this.uxPdfImportAnnotations.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the PDF Text option should be used or not
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal bool ImportPDFText
		{
			get
			{
				return this.uxPdfImportText.Checked;
			}
			set
			{
				this.uxPdfImportText.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the PDF field content should be flattened
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal bool FlattenPDFFields
		{
			get
			{
				return this.uxPdfFlattenFields.Checked;
			}
			set
			{
				this.uxPdfFlattenFields.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the PDFs should be kept along with the PDF content
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal bool ImportPDFKeepEDoc
		{
			get
			{
				return this.uxKeepPdf.Checked;
			}
			set
			{
				// HandleKeepPdf checks the new value against the current separation and import
				// state and may set it back immediately, so callers restoring saved settings
				// should set those properties first.
				this.uxKeepPdf.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the PDF should overwrite existing PDF content
		/// or be added afterwards.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		internal bool ImportPDFOverwritePages
		{
			get
			{
				return this.uxOverwritePages.Checked;
			}
			set
			{
				this.uxOverwritePages.Checked = value;
			}
		}

		private ToolTipEx ToolTip
		{
			get
			{
				// The tooltip is built once, on first use; because the constructor reads this
				// property, it exists from construction until disposal.
				if (this.uxToolTip == null)
				{
					this.uxToolTip = new ToolTipEx(this.uxPDFOptionsContainer);
					// The width is taken once at creation and is not updated if the panel is later
					// resized.
					this.uxToolTip.ToolTipMaxWidth = base.Width;
					this.uxToolTip.ShowDurationMaximum = int.MaxValue;
					this.uxToolTip.ShowDurationMultiplier = 80;
					// Subscribed only when the tooltip is created, so the filter is attached
					// exactly once.
					this.uxToolTip.ShowingToolTip += new EventHandler<ToolTipEx.ShowingToolTipEventArgs>(this.uxToolTip_ShowingToolTip);
				}
				return this.uxToolTip;
			}
		}


		// Events
		/// <summary>
		/// Occurs when Value changes.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// Each control's handler is attached after ApplyResources loads that control's settings,
		/// and the spinner's range and default are set before its ValueChanged is attached, so
		/// loading the initial values runs none of that control's handlers.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SELDEVEXDocDataTab));
			this.uxKeepEntriesSeparate = new CheckBox();
			this.uxKeepPdf = new CheckBox();
			this.uxPdfImportText = new CheckBox();
			this.uxPdfCustomDPI = new NumericUpDown();
			this.uxPdfUseCustomDPI = new CheckBox();
			this.uxPdfMonoImages = new CheckBox();
			this.uxPdfImportImages = new CheckBox();
			this.uxRetrieveFields = new CheckBox();
			this.uxRetrieveTags = new CheckBox();
			this.uxRetrieveOrientation = new CheckBox();
			this.uxRetrieveAnnotations = new CheckBox();
			this.uxRetrieveText = new CheckBox();
			this.uxRetrieveImages = new CheckBox();
			this.uxPdfImportAnnotations = new CheckBox();
			this.label5 = new Label();
			this.label6 = new Label();
			this.uxPdfFlattenFields = new CheckBox();
			this.label4 = new Label();
			this.uxOverwritePages = new CheckBox();
			this.uxPdfCustomDPIContainer = new FlowPanel();
			this.uxRetrieveEDoc = new CheckBox();
			this.uxPDFOptionsContainer = new FlowPanel();
			this.uxPdfCustomDPI.BeginInit();
			this.uxPdfCustomDPIContainer.SuspendLayout();
			this.uxPDFOptionsContainer.SuspendLayout();
			base.SuspendLayout();
			resources.ApplyResources(this.uxKeepEntriesSeparate, "uxKeepEntriesSeparate");
			this.uxKeepEntriesSeparate.AutoEllipsis = true;
			this.uxKeepEntriesSeparate.Name = "uxKeepEntriesSeparate";
			this.uxKeepEntriesSeparate.UseVisualStyleBackColor = true;
			this.uxKeepEntriesSeparate.CheckedChanged += new EventHandler(this.HandleKeepSeparateDocs_CheckedChanged);
			resources.ApplyResources(this.uxKeepPdf, "uxKeepPdf");
			this.uxKeepPdf.AutoEllipsis = true;
			this.uxKeepPdf.Name = "uxKeepPdf";
			this.uxKeepPdf.UseVisualStyleBackColor = true;
			this.uxKeepPdf.CheckedChanged += new EventHandler(this.HandleKeepPdf_CheckedChanged);
			resources.ApplyResources(this.uxPdfImportText, "uxPdfImportText");
			this.uxPdfImportText.AutoEllipsis = true;
			this.uxPdfImportText.Name = "uxPdfImportText";
			this.uxPdfImportText.UseVisualStyleBackColor = true;
			this.uxPdfImportText.CheckedChanged += new EventHandler(this.HandlePdfImportText_CheckedChanged);
			resources.ApplyResources(this.uxPdfCustomDPI, "uxPdfCustomDPI");
			int[] bits = new int[] { 0x7d00, 0, 0, 0 };
			this.uxPdfCustomDPI.Maximum = new decimal(bits);
			int[] numArray2 = new int[] { 1, 0, 0, 0 };
			this.uxPdfCustomDPI.Minimum = new decimal(numArray2);
			this.uxPdfCustomDPI.Name = "uxPdfCustomDPI";
			int[] numArray3 = new int[] { 300, 0, 0, 0 };
			this.uxPdfCustomDPI.Value = new decimal(numArray3);
			this.uxPdfCustomDPI.ValueChanged += new EventHandler(this.HandleValueChanged);
			resources.ApplyResources(this.uxPdfUseCustomDPI, "uxPdfUseCustomDPI");
			this.uxPdfUseCustomDPI.Name = "uxPdfUseCustomDPI";
			this.uxPdfUseCustomDPI.UseVisualStyleBackColor = true;
			this.uxPdfUseCustomDPI.CheckedChanged += new EventHandler(this.HandlePdfUseCustomDPI_CheckedChanged);
			resources.ApplyResources(this.uxPdfMonoImages, "uxPdfMonoImages");
			this.uxPdfMonoImages.AutoEllipsis = true;
			this.uxPdfMonoImages.Name = "uxPdfMonoImages";
			this.uxPdfMonoImages.UseVisualStyleBackColor = true;
			this.uxPdfMonoImages.CheckedChanged += new EventHandler(this.HandleValueChanged);
			resources.ApplyResources(this.uxPdfImportImages, "uxPdfImportImages");
			this.uxPdfImportImages.AutoEllipsis = true;
			this.uxPdfImportImages.Name = "uxPdfImportImages";
			this.uxPdfImportImages.UseVisualStyleBackColor = true;
			this.uxPdfImportImages.CheckedChanged += new EventHandler(this.HandlePdfImportImages_CheckedChanged);
			resources.ApplyResources(this.uxRetrieveFields, "uxRetrieveFields");
			this.uxRetrieveFields.AutoEllipsis = true;
			this.uxRetrieveFields.Name = "uxRetrieveFields";
			this.uxRetrieveFields.UseVisualStyleBackColor = true;
			this.uxRetrieveFields.CheckedChanged += new EventHandler(this.HandleValueChanged);
			resources.ApplyResources(this.uxRetrieveTags, "uxRetrieveTags");
			this.uxRetrieveTags.AutoEllipsis = true;
			this.uxRetrieveTags.Name = "uxRetrieveTags";
			this.uxRetrieveTags.UseVisualStyleBackColor = true;
			this.uxRetrieveTags.CheckedChanged += new EventHandler(this.HandleValueChanged);
			resources.ApplyResources(this.uxRetrieveOrientation, "uxRetrieveOrientation");
			this.uxRetrieveOrientation.AutoEllipsis = true;
			this.uxRetrieveOrientation.Name = "uxRetrieveOrientation";
			this.uxRetrieveOrientation.UseVisualStyleBackColor = true;
			this.uxRetrieveOrientation.CheckedChanged += new EventHandler(this.HandleValueChanged);
			resources.ApplyResources(this.uxRetrieveAnnotations, "uxRetrieveAnnotations");
			this.uxRetrieveAnnotations.AutoEllipsis = true;
			this.uxRetrieveAnnotations.Name = "uxRetrieveAnnotations";
			this.uxRetrieveAnnotations.UseVisualStyleBackColor = true;
			this.uxRetrieveAnnotations.CheckedChanged += new EventHandler(this.HandleValueChanged);
			resources.ApplyResources(this.uxRetrieveText, "uxRetrieveText");
			this.uxRetrieveText.AutoEllipsis = true;
			this.uxRetrieveText.Name = "uxRetrieveText";
			this.uxRetrieveText.UseVisualStyleBackColor = true;
			this.uxRetrieveText.CheckedChanged += new EventHandler(this.HandleValueChanged);
			resources.ApplyResources(this.uxRetrieveImages, "uxRetrieveImages");
			this.uxRetrieveImages.AutoEllipsis = true;
			this.uxRetrieveImages.Name = "uxRetrieveImages";
			this.uxRetrieveImages.UseVisualStyleBackColor = true;
			this.uxRetrieveImages.CheckedChanged += new EventHandler(this.HandleRetrieveImages_CheckedChanged);
			resources.ApplyResources(this.uxPdfImportAnnotations, "uxPdfImportAnnotations");
			this.uxPdfImportAnnotations.AutoEllipsis = true;
			this.uxPdfImportAnnotations.Name = "uxPdfImportAnnotations";
			this.uxPdfImportAnnotations.UseVisualStyleBackColor = true;
			this.uxPdfImportAnnotations.CheckedChanged += new EventHandler(this.HandleValueChanged);
			resources.ApplyResources(this.label5, "label5");
			this.label5.AutoEllipsis = true;
			this.label5.Name = "label5";
			resources.ApplyResources(this.label6, "label6");
			this.label6.AutoEllipsis = true;
			this.label6.Name = "label6";
			resources.ApplyResources(this.uxPdfFlattenFields, "uxPdfFlattenFields");
			this.uxPdfFlattenFields.AutoEllipsis = true;
			this.uxPdfFlattenFields.Name = "uxPdfFlattenFields";
			this.uxPdfFlattenFields.UseVisualStyleBackColor = true;
			this.uxPdfFlattenFields.CheckedChanged += new EventHandler(this.HandleValueChanged);
			resources.ApplyResources(this.label4, "label4");
			this.label4.AutoEllipsis = true;
			this.label4.Name = "label4";
			resources.ApplyResources(this.uxOverwritePages, "uxOverwritePages");
			this.uxOverwritePages.AutoEllipsis = true;
			this.uxOverwritePages.Name = "uxOverwritePages";
			this.uxOverwritePages.UseVisualStyleBackColor = true;
			this.uxOverwritePages.CheckedChanged += new EventHandler(this.HandleValueChanged);
			resources.ApplyResources(this.uxPdfCustomDPIContainer, "uxPdfCustomDPIContainer");
			this.uxPdfCustomDPIContainer.ArrangeByTabOrder = true;
			this.uxPdfCustomDPIContainer.Controls.Add(this.uxPdfUseCustomDPI);
			this.uxPdfCustomDPIContainer.Controls.Add(this.uxPdfCustomDPI);
			this.uxPdfCustomDPIContainer.Name = "uxPdfCustomDPIContainer";
			resources.ApplyResources(this.uxRetrieveEDoc, "uxRetrieveEDoc");
			this.uxRetrieveEDoc.AutoEllipsis = true;
			this.uxRetrieveEDoc.Name = "uxRetrieveEDoc";
			this.uxRetrieveEDoc.UseVisualStyleBackColor = true;
			this.uxRetrieveEDoc.CheckedChanged += new EventHandler(this.HandleRetrieveEDoc_CheckedChanged);
			resources.ApplyResources(this.uxPDFOptionsContainer, "uxPDFOptionsContainer");
			this.uxPDFOptionsContainer.ArrangeByTabOrder = true;
			this.uxPDFOptionsContainer.AutoSizeHeight = true;
			this.uxPDFOptionsContainer.Controls.Add(this.label4);
			this.uxPDFOptionsContainer.Controls.Add(this.uxPdfCustomDPIContainer);
			this.uxPDFOptionsContainer.Controls.Add(this.uxOverwritePages);
			this.uxPDFOptionsContainer.Controls.Add(this.uxKeepPdf);
			this.uxPDFOptionsContainer.Controls.Add(this.uxPdfImportText);
			this.uxPDFOptionsContainer.Controls.Add(this.uxPdfFlattenFields);
			this.uxPDFOptionsContainer.Controls.Add(this.uxPdfMonoImages);
			this.uxPDFOptionsContainer.Controls.Add(this.uxPdfImportAnnotations);
			this.uxPDFOptionsContainer.Controls.Add(this.uxPdfImportImages);
			this.uxPDFOptionsContainer.Name = "uxPDFOptionsContainer";
			this.uxPDFOptionsContainer.Orientation = Orientation.Vertical;
			this.uxPDFOptionsContainer.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.ToPanel | FlowPanel.AutoResize.KeepZoomed;
			base.ArrangeByTabOrder = true;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.AutoSizeHeight = true;
			base.Controls.Add(this.uxPDFOptionsContainer);
			base.Controls.Add(this.uxRetrieveEDoc);
			base.Controls.Add(this.label6);
			base.Controls.Add(this.uxRetrieveText);
			base.Controls.Add(this.label5);
			base.Controls.Add(this.uxRetrieveFields);
			base.Controls.Add(this.uxRetrieveImages);
			base.Controls.Add(this.uxRetrieveTags);
			base.Controls.Add(this.uxRetrieveAnnotations);
			base.Controls.Add(this.uxRetrieveOrientation);
			base.Controls.Add(this.uxKeepEntriesSeparate);
			base.Name = "SELDEVEXDocDataTab";
			base.Orientation = Orientation.Vertical;
			base.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.ToPanel | FlowPanel.AutoResize.KeepZoomed;
			this.Click += new EventHandler(this.HandleValueChanged);
			this.uxPdfCustomDPI.EndInit();
			this.uxPdfCustomDPIContainer.ResumeLayout(false);
			this.uxPdfCustomDPIContainer.PerformLayout();
			this.uxPDFOptionsContainer.ResumeLayout(false);
			base.ResumeLayout(false);
		}

	}
}
