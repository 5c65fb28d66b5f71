/*
 * Modal dialog for choosing a stamp, its color and its rotation, with a preview of the chosen
 * stamp drawn in that color. The host fills the stamp list through SetStampList and reads the
 * choice back through SelectedStamp, StampColor and StampRotation. When a selected stamp has no
 * image bytes, or the user asks for a refresh, the form raises RequestStampBitmap or
 * RefreshStampList so the subscriber can supply the data. The preview is rebuilt whenever the
 * stamp or the color changes, and the form owns and disposes each bitmap it shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;
using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [HelpTopic(Keyword = "Fixed Annotation")]
    public class PublicStampForm : Form
    {
        private IContainer components;
        private ColorCombo uxColor;
        private System.Windows.Forms.ListBox uxStamps;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOk;
        private System.Windows.Forms.Button uxRefresh;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.PictureBox uxSampleImage;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Label lblNoStamps;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox uxRotation;
        /// <summary>
        /// Fixed palette of named colors. Index 0 serves as the default color and as the fallback
        /// for StampColor.
        /// </summary>
        private List<Display<Color>> colors = new List<Display<Color>>();

        public PublicStampForm()
        {
            InitializeComponent();

            // The rotation list shows the BPRotation enum values, formatted as numbers by
            // uxRotation_Format.
            this.uxRotation.DataSource = Enum.GetValues(typeof(BPRotation));

            InitializeColors();
            uxColor.Colors.AddRange(Colors);
            // Added after the palette colors, so the more-options item ends up last in the list.
            uxColor.AddMoreItemChoice(Resources.StampColorMoreOptions);
            uxColor.SelectedIndex = 0;

            uxColor.ResolveColorName += HandleResolveColorName;
            
            // Paired with UnregisterControl in Dispose.
            DordaRio.RegisterControl(this);
        }

        /// <summary>
        /// Raised when a selected stamp has no image bytes. The form has no way to load a bitmap on
        /// its own.
        /// </summary>
        public event EventHandler RequestStampBitmap;
        public event EventHandler RefreshStampList;

        public StampProperties SelectedStamp
        {
            get
            {
                return uxStamps.SelectedItem as StampProperties;
            }
            set
            {
                if (value == null)
                {
                    uxStamps.SelectedIndex = -1;
                    return;
                }
                // Matching uses the stamp id, not reference, so an equal stamp from another list
                // still selects the listed item. If several have the id, the last one wins.
                foreach (StampProperties sp in uxStamps.Items)
                {
                    if (sp.Id == value.Id)
                    {
                        uxStamps.SelectedItem = sp;
                    }
                }
            }
        }

        public Color StampColor
        {
            get
            {
                // With no selection, it returns the first palette color, or Color.Empty if the
                // palette is empty.
                if (uxColor.SelectedItem != null)
                    return (Color)uxColor.SelectedItem;
                else
                    return (colors != null && colors.Count > 0) ? colors[0].Value : Color.Empty;
            }
            set
            {
                // Matches on the full ARGB value, so the alpha channel counts here, unlike
                // FindColor.
                int pos = uxColor.Colors.FindIndex(x => x.ToArgb() == value.ToArgb());
                if (pos == -1)
                {
                    uxColor.Colors.Add(value);
                    // A newly added color is taken to sit second to last, just ahead of the
                    // more-options item.
                    pos = (uxColor.Items.Count - 2);
                }

                uxColor.SelectedIndex = pos;
            }
        }

        public BPRotation StampRotation
        {
            get
            {
                // Unboxes the selected item, so a selection must exist.
                return (BPRotation)this.uxRotation.SelectedItem;
            }

            set
            {
                this.uxRotation.SelectedItem = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public IEnumerable<Color> Colors
        {
            get
            {
                // Enumerated lazily, so it reflects the palette at the time of reading.
                foreach (Display<Color> c in colors)
                {                    
                    yield return c.Value;
                }
            }
        }

        public void SetStampList(IEnumerable<StampProperties> stamps)
        {
            uxStamps.Items.Clear();
                        
            // The sequence is copied once for the list box; the two-argument overload enumerates
            // it again.
            List<StampProperties> list = new List<StampProperties>(stamps);
            uxStamps.Items.AddRange(list.ToArray());
            // The no-stamps label and the list's enabled state are always kept as opposites.
            lblNoStamps.Visible = uxStamps.Items.Count == 0;
            this.uxStamps.Enabled = !lblNoStamps.Visible;
        }

        public void SetStampList(int selectedId, IEnumerable<StampProperties> stamps)
        {
            SetStampList(stamps);

            int i = -1;
            // The index counts positions in stamps, so it matches the list box only if a second
            // pass yields the same order. Unlike the SelectedStamp setter, the first match wins,
            // and with no match nothing stays selected after the Clear.
            foreach (StampProperties s in stamps)
            {
                i++;
                if (s.Id == selectedId)
                {
                    uxStamps.SelectedIndex = i;
                    return;
                }
            }
        }

        public void SetSampleImage(StampProperties properties)
        {
            if (properties != null && properties.ImageBytes != null)
            {
                Image img = null;
                try
                {
                    // The old preview is disposed and cleared first, so a failure below leaves the
                    // preview empty rather than stale.
                    if (uxSampleImage.Image != null)
                        uxSampleImage.Image.Dispose();
                    uxSampleImage.Image = null;

                    img = properties.CreateBitmap();
                    // Image.Palette returns a copy, so the edited palette must be assigned back.
                    // Entry 0 takes the chosen stamp color.
                    System.Drawing.Imaging.ColorPalette palette = img.Palette;
                    palette.Entries[0] = this.StampColor;
                    img.Palette = palette;

                    uxSampleImage.Image = img;
                }
                catch (Exception ex)
                {
                    // On any failure, the half-made bitmap is released and the message is shown to
                    // the user.
                    if (img != null)
                        img.Dispose();
                    BPManager.ShowErrorBox(ex.Message);
                }
            }
            else
            {
                if (uxSampleImage.Image != null)
                    uxSampleImage.Image.Dispose();

                uxSampleImage.Image = null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Falls back to the first entry if no color is selected by the time the form is shown.
            if (uxColor.SelectedIndex == -1 && uxColor.Items.Count > 1)
                uxColor.SelectedIndex = 0;

            lblNoStamps.Visible = uxStamps.Items.Count == 0;
            this.uxStamps.Enabled = !lblNoStamps.Visible;

            base.OnLoad(e);
        }

        private void HandleStampChanged(object sender, EventArgs e)
        {
            // With no selection, the preview image is cleared without being disposed.
            if (uxStamps.SelectedIndex == -1)
            {
                uxSampleImage.Image = null;
                return;
            }

            StampProperties sp = SelectedStamp;
            // Stamps that already carry image bytes are drawn at once; otherwise the subscriber is
            // asked for them.
            if (sp != null && sp.ImageBytes != null)
            {
                SetSampleImage(sp);
                return;
            }

            if (RequestStampBitmap != null)
            {
                RequestStampBitmap(this, EventArgs.Empty);
            }
        }

        private void HandleColorChanged(object sender, EventArgs e)
        {
            // Redraws with the new palette color; a null stamp just clears the preview.
            SetSampleImage(SelectedStamp);
        }

        private void HandleRefreshClicked(object sender, EventArgs e)
        {
            if (RefreshStampList != null)
            {
                RefreshStampList(this, EventArgs.Empty);
            }
        }

        private void InitializeColors()
        {
            if (colors == null)
            {
                colors = new List<Display<Color>>();
            }

            colors.Clear();

            colors.Add(new Display<Color>(Color.FromArgb(0, 0, 0), Resources.Color_Black));
            colors.Add(new Display<Color>(Color.FromArgb(255, 0, 0), Resources.Color_Red));
            colors.Add(new Display<Color>(Color.FromArgb(0, 192, 0), Resources.Color_Green));
            colors.Add(new Display<Color>(Color.FromArgb(0, 0, 255), Resources.Color_Blue));
            colors.Add(new Display<Color>(Color.FromArgb(255, 255, 0), Resources.Color_Yellow));
            colors.Add(new Display<Color>(Color.FromArgb(128, 128, 128), Resources.Color_Gray));
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        private void uxRotation_Format(object sender, ListControlConvertEventArgs e)
        {
            // Shows the rotation as its underlying integer instead of the enum name.
            e.Value = ((int)e.ListItem).ToString();
        }

        private void HandleResolveColorName(object sender, RequestEventArgs<string, Color> e)
        {
            // Only palette colors get a name; for other colors, e.Value stays unchanged.
            int i = FindColor(e.UserData);
            if (i != -1)
                e.Value = colors[i].DisplayValue;
        }

        /// <summary>
        /// Compares R, G and B only, ignoring alpha. For example, FromArgb(128, 255, 0, 0) still
        /// returns index 1, the red entry.
        /// </summary>
        private int FindColor(Color color)
        {
            for (int i = 0; i < colors.Count; i++)
            {
                Display<Color> c = colors[i];
                if (c.Value.R == color.R)
                {
                    if (c.Value.G == color.G)
                    {
                        if (c.Value.B == color.B)
                            return i;
                    }
                }
            }
            return -1;
        }
        
        protected override void Dispose(bool disposing)
        {
            // Unregisters even when called from the finalizer path, before the disposing check.
            DordaRio.UnregisterControl(this);

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // The preview bitmap is created by this form in SetSampleImage, so the form
                // disposes it here.
                if (uxSampleImage.Image != null)
                    uxSampleImage.Image.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PublicStampForm));
            this.uxColor = new Obnevio.UI.ColorCombo();
            this.uxStamps = new System.Windows.Forms.ListBox();
            this.lblNoStamps = new System.Windows.Forms.Label();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOk = new System.Windows.Forms.Button();
            this.uxRefresh = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.uxSampleImage = new System.Windows.Forms.PictureBox();
            this.uxHelp = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.uxRotation = new System.Windows.Forms.ComboBox();
            this.uxStamps.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxSampleImage)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxColor
            // 
            this.uxColor.AllowChooseAnyColor = false;
            resources.ApplyResources(this.uxColor, "uxColor");
            this.uxColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.uxColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxColor.MoreItemLabel = null;
            this.uxColor.Name = "uxColor";
            this.uxColor.SelectedIndexChanged += new System.EventHandler(this.HandleColorChanged);
            // 
            // uxStamps
            // 
            this.uxStamps.Controls.Add(this.lblNoStamps);
            this.uxStamps.FormattingEnabled = true;
            resources.ApplyResources(this.uxStamps, "uxStamps");
            this.uxStamps.Name = "uxStamps";
            this.uxStamps.SelectedIndexChanged += new System.EventHandler(this.HandleStampChanged);
            // 
            // lblNoStamps
            // 
            this.lblNoStamps.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblNoStamps, "lblNoStamps");
            this.lblNoStamps.Name = "lblNoStamps";
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOk
            // 
            resources.ApplyResources(this.uxOk, "uxOk");
            this.uxOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOk.Name = "uxOk";
            this.uxOk.UseVisualStyleBackColor = true;
            // 
            // uxRefresh
            // 
            resources.ApplyResources(this.uxRefresh, "uxRefresh");
            this.uxRefresh.Name = "uxRefresh";
            this.uxRefresh.UseVisualStyleBackColor = true;
            this.uxRefresh.Click += new System.EventHandler(this.HandleRefreshClicked);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.uxColor);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.uxStamps);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // uxSampleImage
            // 
            resources.ApplyResources(this.uxSampleImage, "uxSampleImage");
            this.uxSampleImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.uxSampleImage.Name = "uxSampleImage";
            this.uxSampleImage.TabStop = false;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.uxRotation);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // uxRotation
            // 
            this.uxRotation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxRotation.FormattingEnabled = true;
            resources.ApplyResources(this.uxRotation, "uxRotation");
            this.uxRotation.Name = "uxRotation";
            this.uxRotation.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.uxRotation_Format);
            // 
            // PublicStampForm
            // 
            this.AcceptButton = this.uxOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxSampleImage);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.uxRefresh);
            this.Controls.Add(this.uxOk);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PublicStampForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.uxStamps.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxSampleImage)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
