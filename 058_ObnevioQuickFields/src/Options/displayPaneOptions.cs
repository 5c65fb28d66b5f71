/*
 * Options page that shows the Quick Fields display-pane settings from QFSettings.Current and
 * writes them back. On the first OnBeforeShow, SetValuesToUI copies the settings into the
 * controls. OnApplyChanges copies the controls back through GetValuesFromUI, and OnCancelChanges
 * reloads the stored settings, which discards any edits. Two private properties translate between
 * radio-button groups and settings values: Zoom maps four zoom radios plus a numeric box to a
 * method/percent pair, and ImageToDisplay maps three radios to one enum value. Control event
 * handlers call SetDirty so the base page knows there are unapplied edits, and valuesLoaded keeps
 * two checkbox handlers quiet during the first load.
 */
namespace Obnevio.QuickFields.Options
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using Obnevio.BatchProcessor;
  using Obnevio.BatchProcessor.ComponentModel;
  using Obnevio.ComponentModel;
  using Obnevio.UI;

  /// <summary>
  /// Panel for setting/getting Quick Fields options
  /// </summary>
  [SROptionGroup("OptionGroup_Application", "QuickFields")]
  [OptionGroupPriority(OptionPriorityAttribute.OptionPriority.DefaultImportant)]
  [OptionRank(50)]
  [HelpTopic(Keyword = "Options - Quick Fields - Display Pane")]
  public class DisplayPaneOptions : OptionsPageBase
  {
    //---------------------------------------------------------------------------------------------
    //  Public Interface
    //---------------------------------------------------------------------------------------------
    #region Public Interface

    /// <summary>
    /// Creates a new Quick Fields panel.
    /// </summary>
    public DisplayPaneOptions()
    {
      this.InitializeComponent();

      // InitializeComponent does not hook this event, so it is attached here. The numeric box has
      // no value-changed handler, so leaving it is what marks the page dirty.
      this.uxZoomValue.LostFocus += this.uxZoomValue_LostFocus;

      // The icon resource is loaded at 16 by 16 and copied into a bitmap; the using block disposes
      // the icon, while the bitmap assigned to Image stays with the page.
      using (var icon = new Icon(Resources.DisplayPaneOptions, new Size(16, 16)))
      {
        this.Image = icon.ToBitmap();
      }
    }

    #endregion Public Interface

    //---------------------------------------------------------------------------------------------
    //  Private
    //---------------------------------------------------------------------------------------------
    #region Private

    /// <summary>
    /// A flag indicating whether image settings have been loaded.
    /// </summary>
    private bool valuesLoaded;

    /// <summary>
    /// Gets or sets the zoom value.
    /// </summary>
    /// <value>The zoom value.</value>
    private Collections.Pair<ImageZoomOption.ZoomMethod, int> Zoom
    {
      // Returns the first of Width, Height and Window that is checked. If none is checked, as when
      // Custom is selected, the method stays None. The percent is always read from the numeric
      // box: for example, Custom with 150 in the box gives (None, 150), and Fit to Height with 150
      // in the box gives (FitToHeight, 150).
      get
      {
        ImageZoomOption.ZoomMethod method = ImageZoomOption.ZoomMethod.None;
        if (this.uxZoomWidth.Checked)
        {
          method = ImageZoomOption.ZoomMethod.FitToWidth;
        }
        else if (this.uxZoomHeight.Checked)
        {
          method = ImageZoomOption.ZoomMethod.FitToHeight;
        }
        else if (this.uxZoomWindow.Checked)
        {
          method = ImageZoomOption.ZoomMethod.FitToWindow;
        }

        return new Collections.Pair<ImageZoomOption.ZoomMethod, int>(method, (int)this.uxZoomValue.Value);
      }

      // Any method other than the three fit methods, including None, selects the Custom radio.
      // Checking one radio clears the others in panel1.
      set
      {
        switch (value.First)
        {
          case ImageZoomOption.ZoomMethod.FitToHeight:
            this.uxZoomHeight.Checked = true;
            break;
          case ImageZoomOption.ZoomMethod.FitToWidth:
            this.uxZoomWidth.Checked = true;
            break;
          case ImageZoomOption.ZoomMethod.FitToWindow:
            this.uxZoomWindow.Checked = true;
            break;
          default:
            this.uxZoomCustom.Checked = true;
            break;
        }

        // The percent is written even for fit modes, so the box keeps the stored value when the
        // user later switches to Custom.
        this.uxZoomValue.Value = value.Second;
      }
    }

    /// <summary>
    /// Gets or sets the image to display when in "Image" mode.
    /// </summary>
    /// <value>The setting to display.</value>
    private QFSettings.ImageToDisplaySetting ImageToDisplay
    {
      // Anything that is neither Selected nor Scanned reads as BeingProcessed, including the case
      // where no radio is checked.
      get
      {
        if (this.uxImageToDisplay_Selected.Checked)
        {
          return QFSettings.ImageToDisplaySetting.SelectedTreeItem;
        }
        else if (this.uxImageToDisplay_Scanned.Checked)
        {
          return QFSettings.ImageToDisplaySetting.BeingScanned;
        }

        return QFSettings.ImageToDisplaySetting.BeingProcessed;
      }

      // An unrecognised value falls back to the Processed radio, which matches the getter's
      // fallback.
      set
      {
        if (value == QFSettings.ImageToDisplaySetting.SelectedTreeItem)
        {
          this.uxImageToDisplay_Selected.Checked = true;
        }
        else if (value == QFSettings.ImageToDisplaySetting.BeingScanned)
        {
          this.uxImageToDisplay_Scanned.Checked = true;
        }
        else
        {
          this.uxImageToDisplay_Processed.Checked = true;
        }
      }
    }

    /// <summary>
    /// Called when [before show].
    /// </summary>
    protected override void OnBeforeShow()
    {
      // these need to be done here for the current setting in the option filter to be
      // set
      if (!valuesLoaded)
      {
        // Loading happens only on the first show, so when the page is shown again the unapplied
        // edits stay in the controls.
        this.SetValuesToUI();
        // The flag is set after loading, so the two checkbox handlers that test it do not mark the
        // page dirty for changes SetValuesToUI itself makes.
        this.valuesLoaded = true;
      }

      base.OnBeforeShow();
    }

    /// <summary>
    /// Called when [apply changes].
    /// </summary>
    protected override void OnApplyChanges()
    {
      this.GetValuesFromUI();
      base.OnApplyChanges();
    }

    /// <summary>
    /// Called when [cancel changes].
    /// </summary>
    protected override void OnCancelChanges()
    {
      // Reloading from the stored settings puts every control back to its saved value and discards
      // anything entered since the last apply.
      SetValuesToUI();
      base.OnCancelChanges();
    }

    /// <summary>
    /// Sets the values to UI.
    /// </summary>
    private void SetValuesToUI()
    {
      // The Zoom setter checks a radio and writes the percent. Checking or unchecking Custom also
      // enables or disables the numeric box and its label through uxZoomCustom_CheckedChanged.
      this.Zoom = QFSettings.Current.Zoom;
      this.ImageToDisplay = QFSettings.Current.ImageToDisplay;
      this.uxAutoScrollZones.Checked = QFSettings.Current.AutoScrollToSelectedAnnotation;
      this.uxStandardZoomMode.Checked = QFSettings.Current.ImageDisplayStandardZoomSelect;
    }

    /// <summary>
    /// Gets the values from UI.
    /// </summary>
    private void GetValuesFromUI()
    {
      // The property getters turn the radio groups back into settings values, the reverse of
      // SetValuesToUI.
      QFSettings.Current.Zoom = this.Zoom;
      QFSettings.Current.ImageToDisplay = this.ImageToDisplay;
      QFSettings.Current.AutoScrollToSelectedAnnotation = this.uxAutoScrollZones.Checked;
      QFSettings.Current.ImageDisplayStandardZoomSelect = this.uxStandardZoomMode.Checked;
    }

    /// <summary>
    /// Handles the CheckedChanged event of the zoom radio buttons.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    private void uxZoom_CheckedChanged(object sender, EventArgs e)
    {
      // Wired only to the Height and Window radios. A switch to Width still reaches a handler,
      // because the radio that loses its check also raises CheckedChanged.
      base.SetDirty();
    }

    /// <summary>
    /// Handles the CheckedChanged event of the uxZoomCustom control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void uxZoomCustom_CheckedChanged(object sender, EventArgs e)
    {
      // Runs on both checking and unchecking, so the numeric box and the percent label are enabled
      // exactly while Custom is selected.
      this.SetDirty();
      this.uxZoomValue.Enabled = this.uxZoomCustom.Checked;
      this.uxZoomPercent.Enabled = this.uxZoomCustom.Checked;
    }

    /// <summary>
    /// Handles the LostFocus event of the uxZoomValue control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void uxZoomValue_LostFocus(object sender, EventArgs e)
    {
      // ContainsFocus is false only when neither the box nor any child holds focus, so moving
      // focus inside the box does not count. The page is then marked dirty without comparing the
      // old and new values.
      if (this.uxZoomValue.ContainsFocus == false)
      {
        this.SetDirty();
      }
    }

    /// <summary>
    /// Handles the CheckedChanged event of the uxDisplayTextPaneIfText control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void uxDisplayTextPaneIfText_CheckedChanged(object sender, EventArgs e)
    {
      this.SetDirty();
    }

    /// <summary>
    /// Handles the CheckedChanged event of the uxImageToDisplay_Selected control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void uxImageToDisplay_Selected_CheckedChanged(object sender, EventArgs e)
    {
      // A radio switch raises CheckedChanged on both the cleared and the newly checked button.
      // Acting only when this button is checked marks the page dirty once per switch; the Scanned
      // and Processed handlers follow the same rule.
      if (this.uxImageToDisplay_Selected.Checked)
      {
        this.SetDirty();
      }
    }

    /// <summary>
    /// Handles the CheckedChanged event of the uxImageToDisplay_Scanned control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void uxImageToDisplay_Scanned_CheckedChanged(object sender, EventArgs e)
    {
      if (this.uxImageToDisplay_Scanned.Checked)
      {
        this.SetDirty();
      }
    }

    /// <summary>
    /// Handles the CheckedChanged event of the uxImageToDisplay_Processed control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void uxImageToDisplay_Processed_CheckedChanged(object sender, EventArgs e)
    {
      if (this.uxImageToDisplay_Processed.Checked)
      {
        this.SetDirty();
      }
    }

    /// <summary>
    /// Called when [auto scroll to zones checked].
    /// </summary>
    private void HandleAutoScrollToZonesChecked(object sender, EventArgs e)
    {
      // Ignored until the first load finishes, so SetValuesToUI filling this checkbox does not
      // mark the page dirty.
      if (this.valuesLoaded)
      {
        this.SetDirty();
      }
    }

    /// <summary>
    /// Called when [ctrl zoom mode check changed].
    /// </summary>
    private void uxCtrlZoomMode_CheckedChanged(object sender, EventArgs e)
    {
      // Hooked to the uxStandardZoomMode checkbox and uses the same first-load guard as the
      // auto-scroll handler.
      if (this.valuesLoaded)
      {
        this.SetDirty();
      }
    }

    #endregion Private

    #region Auto-generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components holds designer-created non-control components and is disposed only when
      // disposing is true; base.Dispose handles the rest.
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayPaneOptions));
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.uxStandardZoomMode = new System.Windows.Forms.CheckBox();
      this.uxAutoScrollZones = new System.Windows.Forms.CheckBox();
      this.uxImageToDisplay_Processed = new System.Windows.Forms.RadioButton();
      this.uxImageToDisplay_Scanned = new System.Windows.Forms.RadioButton();
      this.uxImageToDisplay_Selected = new System.Windows.Forms.RadioButton();
      this.uxImageToDisplay = new System.Windows.Forms.Label();
      this.uxDisplayTextPaneIfText = new System.Windows.Forms.CheckBox();
      this.label1 = new System.Windows.Forms.Label();
      this.panel1 = new Obnevio.UI.RtlPanel();
      this.uxZoomWidth = new System.Windows.Forms.RadioButton();
      this.uxZoomPercent = new System.Windows.Forms.Label();
      this.uxZoomHeight = new System.Windows.Forms.RadioButton();
      this.uxZoomWindow = new System.Windows.Forms.RadioButton();
      this.uxZoomCustom = new System.Windows.Forms.RadioButton();
      this.uxZoomValue = new Obnevio.UI.LfNumericUpDown();
      this.groupBox1.SuspendLayout();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uxZoomValue)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this.uxStandardZoomMode);
      this.groupBox1.Controls.Add(this.uxAutoScrollZones);
      this.groupBox1.Controls.Add(this.uxImageToDisplay_Processed);
      this.groupBox1.Controls.Add(this.uxImageToDisplay_Scanned);
      this.groupBox1.Controls.Add(this.uxImageToDisplay_Selected);
      this.groupBox1.Controls.Add(this.uxImageToDisplay);
      this.groupBox1.Controls.Add(this.uxDisplayTextPaneIfText);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.panel1);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // uxStandardZoomMode
      // 
      resources.ApplyResources(this.uxStandardZoomMode, "uxStandardZoomMode");
      this.uxStandardZoomMode.AutoEllipsis = true;
      this.uxStandardZoomMode.Name = "uxStandardZoomMode";
      this.uxStandardZoomMode.UseVisualStyleBackColor = true;
      this.uxStandardZoomMode.CheckedChanged += new System.EventHandler(this.uxCtrlZoomMode_CheckedChanged);
      // 
      // uxAutoScrollZones
      // 
      resources.ApplyResources(this.uxAutoScrollZones, "uxAutoScrollZones");
      this.uxAutoScrollZones.Name = "uxAutoScrollZones";
      this.uxAutoScrollZones.UseVisualStyleBackColor = true;
      this.uxAutoScrollZones.CheckedChanged += new System.EventHandler(this.HandleAutoScrollToZonesChecked);
      // 
      // uxImageToDisplay_Processed
      // 
      resources.ApplyResources(this.uxImageToDisplay_Processed, "uxImageToDisplay_Processed");
      this.uxImageToDisplay_Processed.Name = "uxImageToDisplay_Processed";
      this.uxImageToDisplay_Processed.TabStop = true;
      this.uxImageToDisplay_Processed.UseVisualStyleBackColor = true;
      this.uxImageToDisplay_Processed.CheckedChanged += new System.EventHandler(this.uxImageToDisplay_Processed_CheckedChanged);
      // 
      // uxImageToDisplay_Scanned
      // 
      resources.ApplyResources(this.uxImageToDisplay_Scanned, "uxImageToDisplay_Scanned");
      this.uxImageToDisplay_Scanned.Name = "uxImageToDisplay_Scanned";
      this.uxImageToDisplay_Scanned.TabStop = true;
      this.uxImageToDisplay_Scanned.UseVisualStyleBackColor = true;
      this.uxImageToDisplay_Scanned.CheckedChanged += new System.EventHandler(this.uxImageToDisplay_Scanned_CheckedChanged);
      // 
      // uxImageToDisplay_Selected
      // 
      resources.ApplyResources(this.uxImageToDisplay_Selected, "uxImageToDisplay_Selected");
      this.uxImageToDisplay_Selected.Name = "uxImageToDisplay_Selected";
      this.uxImageToDisplay_Selected.TabStop = true;
      this.uxImageToDisplay_Selected.UseVisualStyleBackColor = true;
      this.uxImageToDisplay_Selected.CheckedChanged += new System.EventHandler(this.uxImageToDisplay_Selected_CheckedChanged);
      // 
      // uxImageToDisplay
      // 
      resources.ApplyResources(this.uxImageToDisplay, "uxImageToDisplay");
      this.uxImageToDisplay.Name = "uxImageToDisplay";
      // 
      // uxDisplayTextPaneIfText
      // 
      resources.ApplyResources(this.uxDisplayTextPaneIfText, "uxDisplayTextPaneIfText");
      this.uxDisplayTextPaneIfText.AutoEllipsis = true;
      this.uxDisplayTextPaneIfText.Name = "uxDisplayTextPaneIfText";
      this.uxDisplayTextPaneIfText.UseVisualStyleBackColor = true;
      this.uxDisplayTextPaneIfText.CheckedChanged += new System.EventHandler(this.uxDisplayTextPaneIfText_CheckedChanged);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.MaximumSize = new System.Drawing.Size(146, 26);
      this.label1.Name = "label1";
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.uxZoomWidth);
      this.panel1.Controls.Add(this.uxZoomPercent);
      this.panel1.Controls.Add(this.uxZoomHeight);
      this.panel1.Controls.Add(this.uxZoomWindow);
      this.panel1.Controls.Add(this.uxZoomCustom);
      this.panel1.Controls.Add(this.uxZoomValue);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      this.panel1.RightToLeftLayout = false;
      // 
      // uxZoomWidth
      // 
      resources.ApplyResources(this.uxZoomWidth, "uxZoomWidth");
      this.uxZoomWidth.Checked = true;
      this.uxZoomWidth.Name = "uxZoomWidth";
      this.uxZoomWidth.TabStop = true;
      this.uxZoomWidth.UseVisualStyleBackColor = true;
      // 
      // uxZoomPercent
      // 
      resources.ApplyResources(this.uxZoomPercent, "uxZoomPercent");
      this.uxZoomPercent.Name = "uxZoomPercent";
      // 
      // uxZoomHeight
      // 
      resources.ApplyResources(this.uxZoomHeight, "uxZoomHeight");
      this.uxZoomHeight.Name = "uxZoomHeight";
      this.uxZoomHeight.UseVisualStyleBackColor = true;
      this.uxZoomHeight.CheckedChanged += new System.EventHandler(this.uxZoom_CheckedChanged);
      // 
      // uxZoomWindow
      // 
      resources.ApplyResources(this.uxZoomWindow, "uxZoomWindow");
      this.uxZoomWindow.Name = "uxZoomWindow";
      this.uxZoomWindow.UseVisualStyleBackColor = true;
      this.uxZoomWindow.CheckedChanged += new System.EventHandler(this.uxZoom_CheckedChanged);
      // 
      // uxZoomCustom
      // 
      resources.ApplyResources(this.uxZoomCustom, "uxZoomCustom");
      this.uxZoomCustom.Name = "uxZoomCustom";
      this.uxZoomCustom.UseVisualStyleBackColor = true;
      this.uxZoomCustom.CheckedChanged += new System.EventHandler(this.uxZoomCustom_CheckedChanged);
      // 
      // uxZoomValue
      // 
      resources.ApplyResources(this.uxZoomValue, "uxZoomValue");
      this.uxZoomValue.Increment = new decimal(new int[] {
            25,
            0,
            0,
            0});
      this.uxZoomValue.Maximum = new decimal(new int[] {
            450,
            0,
            0,
            0});
      this.uxZoomValue.Minimum = new decimal(new int[] {
            25,
            0,
            0,
            0});
      this.uxZoomValue.Name = "uxZoomValue";
      this.uxZoomValue.UseCustomContextMenu = true;
      this.uxZoomValue.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
      // 
      // DisplayPaneOptions
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBox1);
      this.Name = "DisplayPaneOptions";
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.uxZoomValue)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.RadioButton uxZoomHeight;
    private System.Windows.Forms.RadioButton uxZoomWidth;
    private System.Windows.Forms.RadioButton uxZoomCustom;
    private System.Windows.Forms.RadioButton uxZoomWindow;
    private System.Windows.Forms.Label label1;
    /// <summary>
    /// InitializeComponent gives this box a range of 25 to 450 in steps of 25, starting at 100. The
    /// Zoom getter casts its decimal value to int.
    /// </summary>
    private Obnevio.UI.LfNumericUpDown uxZoomValue;
    private System.Windows.Forms.Label uxZoomPercent;
    private System.Windows.Forms.RadioButton uxImageToDisplay_Processed;
    private System.Windows.Forms.RadioButton uxImageToDisplay_Scanned;
    private System.Windows.Forms.RadioButton uxImageToDisplay_Selected;
    private System.Windows.Forms.Label uxImageToDisplay;
    private System.Windows.Forms.CheckBox uxDisplayTextPaneIfText;
    /// <summary>
    /// Holds the four zoom radios in their own container, so they form an exclusive group separate
    /// from the three image radios placed directly in groupBox1.
    /// </summary>
    private Obnevio.UI.RtlPanel panel1;
    private System.Windows.Forms.CheckBox uxAutoScrollZones;
    private System.Windows.Forms.CheckBox uxStandardZoomMode;
    #endregion
  }
}
