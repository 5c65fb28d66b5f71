/*
 * Dialog for editing a sticky-note annotation's text and color. The constructor fills an
 * eight-entry palette, loads it into the color combo and selects the first entry. AnnotationColor
 * converts between a Color and a combo index through FindColor, which matches on red, green and
 * blue only. The text box asks for its token list on demand, and the handler merges the session's
 * tokens for the current item with any extra tokens from an ITokenTextboxService found through
 * Provider. The form registers itself with DordaRio when constructed and unregisters in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [HelpTopic(Keyword = "Fixed Annotation")]
    public class StickyNoteAnnotationForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Palette entries pairing a color with its display name; a palette index equals the combo
        /// index unless the combo shows a transparent item first.
        /// </summary>
        List<Display<Color>> colors = new List<Display<Color>>();
        IServiceProvider provider;

        System.ComponentModel.IContainer components;
        System.Windows.Forms.Label uxTextDescription;
        System.Windows.Forms.Button uxHelp;
        System.Windows.Forms.Label uxColorLabel;
        System.Windows.Forms.Button uxCancel;
        System.Windows.Forms.Button uxOK;
        ColorCombo uxColor;
        BPControlWithTokens controlWithTokens1;
        TokenTextBox uxAnnotationText;
        System.Windows.Forms.TextBox textBox1;

        /* initializes the form*/
        public StickyNoteAnnotationForm()
        {
            InitializeComponent();

            uxAnnotationText.ResolveTokens += HandleStickyNoteTextResolveTokens;
            uxAnnotationText.SupportsGoToDefinition = false;
            uxAnnotationText.Anchor |= System.Windows.Forms.AnchorStyles.Bottom;

            InitializeColors();
            // Colors enumerates the palette list, so InitializeColors must run before this line or
            // the combo would stay empty.
            uxColor.Colors.AddRange(this.Colors);
            uxColor.SelectedIndex = 0;
            uxColor.ResolveColorName += HandleResolveColorName;

            DordaRio.RegisterControl(this);
        }

        public IServiceProvider Provider
        {
            get { return provider; }
            set { provider = value; }
        }

        public string AnnotationText
        {
            get { return uxAnnotationText.Text; }
            set { uxAnnotationText.Text = value; }
        }

        public Color AnnotationColor
        {
            get
            {
                // With nothing selected, the getter falls back to the first palette entry, yellow.
                if (uxColor.SelectedItem != null)
                {
                    return (Color)uxColor.SelectedItem;
                }
                else
                {
                    return colors[0].Value;
                }
            }
            set
            {
                // A color not in the palette selects index 0. When the combo offers a transparent
                // item, palette indexes shift by one: red is palette index 3 but combo index 4.
                int index = FindColor(value);
                if (index == -1)
                {
                    uxColor.SelectedIndex = 0;
                }
                else
                {
                    if (this.uxColor.AllowChooseTransparent)
                    {
                        ++index;
                    }
                    uxColor.SelectedIndex = index;
                }
            }
        }

        [Browsable(false)]
        public IEnumerable<Color> Colors
        {
            get
            {
                foreach (Display<Color> colorInfo in this.colors)
                {
                    yield return colorInfo.Value;
                }
            }
        }

        /// <summary>
        /// Returns the first palette index whose RGB matches, or -1. Alpha is not compared, so
        /// Color.FromArgb(128, 255, 0, 0) still matches red at index 3.
        /// </summary>
        int FindColor(Color color)
        {
            for (int i = 0; i < colors.Count; ++i)
            {
                Display<Color> ci = colors[i];
                if ((ci.Value.R == color.R) && (ci.Value.G == color.G) && (ci.Value.B == color.B))
                {
                    return i;
                }
            }

            return -1;
        }

        void InitializeColors()
        {
            // Clearing first keeps repeated calls from duplicating the eight entries.
            this.colors.Clear();
            this.colors.Add(new Display<Color>(Color.FromArgb(255, 255, 0), Resources.Color_Yellow));
            this.colors.Add(new Display<Color>(Color.FromArgb(255, 128, 0), Resources.Color_Orange));
            this.colors.Add(new Display<Color>(Color.FromArgb(255, 128, 255), Resources.Color_Pink));
            this.colors.Add(new Display<Color>(Color.FromArgb(255, 0, 0), Resources.Color_Red));
            this.colors.Add(new Display<Color>(Color.FromArgb(0, 255, 0), Resources.Color_Green));
            this.colors.Add(new Display<Color>(Color.FromArgb(128, 255, 255), Resources.Color_LightBlue));
            this.colors.Add(new Display<Color>(Color.FromArgb(0, 128, 255), Resources.Color_Blue));
            this.colors.Add(new Display<Color>(Color.FromArgb(128, 64, 255), Resources.Color_Purple));
        }

        /// <summary>
        /// Shows the help topic of the control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uxHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void ShowHelp()
        {
            DordaRio.ShowHelp(this);
        }

        /// <summary>
        /// Rebuilds the token list on every request, so it reflects the session's current item at
        /// that moment.
        /// </summary>
        void HandleStickyNoteTextResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            ISessionItem currentItem = BPManager.Instance.CurrentItem;
            BatchProcessor.ComponentModel.Session session =
                BPManager.Instance.CurrentSession as BatchProcessor.ComponentModel.Session;

            List<TokenListMenuItem> availableTokens = new List<TokenListMenuItem>();
            foreach (Token token in session.GetItemAvailableTokens(currentItem))
            {
                // The last argument marks tokens whose type includes the OutputActionStep flag.
                availableTokens.Add(new TokenListMenuItem(token.DisplayName, token.Name, token.Type.HasFlag(TokenType.OutputActionStep)));
            }

            // Without a Provider, or without the service, only the session tokens are offered and
            // CustomTokens is left unset.
            if (this.Provider != null)
            {
                ITokenTextboxService tokenTextboxService = this.Provider.GetService(typeof(ITokenTextboxService)) as ITokenTextboxService;

                if (tokenTextboxService != null)
                {
                    // Service tokens are appended after the session tokens.
                    availableTokens.AddRange(tokenTextboxService.AdditionalTokens);

                    e.CustomTokens = tokenTextboxService.CustomTokenNames;
                }
            }

            e.Tokens = availableTokens;
        }

        /// <summary>
        /// Supplies a palette display name only for colors FindColor recognizes; for any other
        /// color e.Value is left as it was.
        /// </summary>
        void HandleResolveColorName(object sender, RequestEventArgs<string, Color> e)
        {
            int index = FindColor(e.UserData);
            if (index != -1)
            {
                e.Value = colors[index].DisplayValue;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unregisters before the components are disposed and before the base Dispose runs.
            DordaRio.UnregisterControl(this);
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StickyNoteAnnotationForm));
            this.uxTextDescription = new System.Windows.Forms.Label();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxColorLabel = new System.Windows.Forms.Label();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxColor = new ColorCombo();
            this.controlWithTokens1 = new BPControlWithTokens();
            this.uxAnnotationText = new TokenTextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.controlWithTokens1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxTextDescription
            // 
            resources.ApplyResources(this.uxTextDescription, "uxTextDescription");
            this.uxTextDescription.Name = "uxTextDescription";
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxColorLabel
            // 
            resources.ApplyResources(this.uxColorLabel, "uxColorLabel");
            this.uxColorLabel.Name = "uxColorLabel";
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxColor
            // 
            this.uxColor.AllowChooseAnyColor = false;
            this.uxColor.AllowChooseTransparent = false;
            resources.ApplyResources(this.uxColor, "uxColor");
            this.uxColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.uxColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxColor.Name = "uxColor";
            this.uxColor.TransparentItemLabel = null;
            // 
            // controlWithTokens1
            // 
            resources.ApplyResources(this.controlWithTokens1, "controlWithTokens1");
            this.controlWithTokens1.BackColor = System.Drawing.Color.Transparent;
            this.controlWithTokens1.Controls.Add(this.uxAnnotationText);
            this.controlWithTokens1.InputControl = this.uxAnnotationText;
            this.controlWithTokens1.Name = "controlWithTokens1";
            this.controlWithTokens1.RightToLeftLayout = false;
            this.controlWithTokens1.ShowTokenDialogItem = true;
            // 
            // uxAnnotationText
            // 
            this.uxAnnotationText.AcceptsReturn = true;
            this.uxAnnotationText.AllowDrop = true;
            resources.ApplyResources(this.uxAnnotationText, "uxAnnotationText");
            this.uxAnnotationText.CaptionText = null;
            this.uxAnnotationText.Name = "uxAnnotationText";
            this.uxAnnotationText.SupportsTokenEditor = true;
            this.uxAnnotationText.UseInternalContextMenu = true;
            this.uxAnnotationText.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // StickyNoteAnnotationForm
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxTextDescription);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxColorLabel);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxColor);
            this.Controls.Add(this.controlWithTokens1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StickyNoteAnnotationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.controlWithTokens1.ResumeLayout(false);
            this.controlWithTokens1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
