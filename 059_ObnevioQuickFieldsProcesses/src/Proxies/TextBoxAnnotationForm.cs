/*
 * Dialog that edits a text annotation's text, font size, rotation, opacity, fill and line colors,
 * line style and thickness through plain get/set properties over its controls. The constructor
 * fills both color combos from one eight-entry palette built by InitializeColors, which must run
 * before Colors is read; the fill combo also gets a leading transparent entry. FillColor and
 * LineColor map between Color values and combo positions through FindColor, which matches on red,
 * green and blue only. The text box builds its token menu through HandleResolveTokens from the
 * current batch session's tokens plus any extra ones from an ITokenTextboxService reached via
 * Provider. The form registers with DordaRio for context help and unregisters in Dispose.
 */
using Obnevio.ComponentModel;
using Obnevio.Project;
using Interop.BPINTERFACES10Lib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using BP = Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.Processes.Proxies
{
    using UI = Obnevio.UI;

    /// <summary>
    /// Provides a form for modifying and configuring a TextAnnotationBoxProxy.
    /// </summary>
    [HelpTopic(Keyword = "Fixed Annotation")]
    public partial class TextBoxAnnotationForm : Form
    {
        /// <summary>
        /// Fixed palette of colors with display names; positions in this list are the indexes
        /// FindColor returns.
        /// </summary>
        List<Collections.Display<Color>> colors;
        /// <summary>
        /// Optional service source; while null, the token menu holds only the session's tokens.
        /// </summary>
        IServiceProvider provider;

        /// <summary>
        /// Creates a new instance of TextBoxAnnotationForm.
        /// </summary>
        public TextBoxAnnotationForm()
        {
            InitializeComponent();

            // set up the annotation text context menu
            this.uxAnnotationText.ResolveTokens += new EventHandler<UI.TokenTextBox.ResolveTokensEventArgs>(this.HandleResolveTokens);
            this.uxAnnotationText.SupportsGoToDefinition = false;
            // Adds bottom anchoring to whatever anchors the resources set, so the text box grows
            // vertically with the form.
            this.uxAnnotationText.Anchor |= AnchorStyles.Bottom;

            // initialize the color combo box with our standard items
            this.InitializeColors();
            // Fill combo order becomes the transparent entry, the eight palette colors, then the
            // more-options entry, so SelectedIndex 0 selects no color.
            this.uxFillColor.AllowChooseTransparent = true;
            this.uxFillColor.AddTransparentItemChoice(Resources.NoColor);
            this.uxFillColor.Colors.AddRange(this.Colors);
            this.uxFillColor.AddMoreItemChoice(Resources.StampColorMoreOptions);
            this.uxFillColor.SelectedIndex = 0;
            this.uxFillColor.ResolveColorName += HandleResolveColorName;

            // initialize the color combo box with our standard items
            this.uxLineColor.Colors.AddRange(this.Colors);
            // The line combo has no transparent entry, only palette colors then more-options, so
            // index 0 here is the first palette color, yellow.
            this.uxLineColor.AddMoreItemChoice(Resources.StampColorMoreOptions);
            this.uxLineColor.SelectedIndex = 0;
            this.uxLineColor.ResolveColorName += HandleResolveColorName;

            // Binding to the enum values makes each item a boxed BPRotation, which the Rotation
            // property casts back and uxRotation_Format turns into text.
            this.uxRotation.DataSource = Enum.GetValues(typeof(BPRotation));

            // Paired with DordaRio.UnregisterControl in Dispose.
            DordaRio.RegisterControl(this); // enable context-sensitive help
        }

        #region properties
        /// <summary>
        /// Gets or sets the IServiceProvider used to get services.
        /// </summary>
        public IServiceProvider Provider
        {
            // Read by HandleResolveTokens each time the token menu is built, so it only needs to
            // be set before the menu opens.
            get { return this.provider; }
            set { this.provider = value; }
        }

        /// <summary>
        /// Gets or sets the annotation text.
        /// </summary>
        public string AnnotationText
        {
            get { return this.uxAnnotationText.Text; }
            set { this.uxAnnotationText.Text = value; }
        }

        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        public int FontSize
        {
            get { return (int)this.uxFontSize.Value; }
            set
            {
                // Clamps into the designer range of 8 to 144 instead of letting the control throw:
                // 200 becomes 144, 4 becomes 8.
                if (value < decimal.ToInt32(this.uxFontSize.Minimum))
                {
                    this.uxFontSize.Value = this.uxFontSize.Minimum;
                }
                else if (value > decimal.ToInt32(this.uxFontSize.Maximum))
                {
                    this.uxFontSize.Value = this.uxFontSize.Maximum;
                }
                else
                {
                    this.uxFontSize.Value = value;
                }
            }
        }

        /// <summary>
        /// Index into the five line-style entries; the getter gives -1 when nothing is selected.
        /// </summary>
        public int LineStyle
        {
            get { return this.uxLineStyle.SelectedIndex; }
            set { this.uxLineStyle.SelectedIndex = value; }
        }

        public BPRotation Rotation
        {
            // Items are the enum values bound in the constructor, so the cast holds while an item
            // is selected.
            get { return (BPRotation)uxRotation.SelectedItem; }
            set { this.uxRotation.SelectedItem = value; }
        }

        public int Opacity
        {
            get { return (int)this.uxOpacity.Value; }
            // Not clamped like FontSize: a value below the control's minimum of 1 makes it throw
            // ArgumentOutOfRangeException.
            set { this.uxOpacity.Value = value; }
        }

        public int LineThickness
        {
            get { return (int)this.uxLineThickness.Value; }
            // Also unclamped; the control allows 0 to 9999.
            set { this.uxLineThickness.Value = value; }
        }

        /// <summary>output color</summary>
        public Color FillColor
        {
            // Example: setting a fully transparent color selects the No Color entry, and reading
            // then gives Color.Transparent.
            get { return this.GetColor(this.uxFillColor); }
            set { this.SetColor(this.uxFillColor, value); }

        }

        /// <summary>output color</summary>
        public Color LineColor
        {
            get { return this.GetColor(this.uxLineColor); }
            set { this.SetColor(this.uxLineColor, value); }

        }

        /// <summary>
        /// Gets an enumeration of the standard colors.
        /// </summary>
        /// <remarks>
        /// Modifying this enumeration has no effect on the available colors.
        /// </remarks>
        [Browsable(false)]
        public IEnumerable<Color> Colors
        {
            get
            {
                // Yields only the Value of each palette entry, dropping display names, and reads
                // colors directly, so InitializeColors must have run first.
                foreach (Collections.Display<Color> color in this.colors)
                {
                    yield return color.Value;
                }
            }
        }
        #endregion

        #region private interface
        /// <summary>
        /// Maps a color to a combo position. Alpha 0 picks index 0, which is No Color in the fill
        /// combo but the first palette color in the line combo.
        /// </summary>
        void SetColor(Obnevio.UI.ColorCombo control, Color value)
        {
            if (value.A == 0)
            {
                control.SelectedIndex = 0; // set No Color (transparent)
                return;
            }

            // Example: Color.FromArgb(128, 0, 128, 255) matches palette index 6 (blue) because
            // alpha is ignored; in the fill combo the offset below makes it position 7.
            int index = this.FindColor(value);
            if (index == -1)
            {
                // Both combos have AllowChooseAnyColor false from the designer, so an unmatched
                // color falls back to index 0. When allowed, the color goes in just before the
                // final more-options entry and is selected: with 10 items it is inserted at 9,
                // Count becomes 11 and Count - 2 is 9.
                if (control.AllowChooseAnyColor)
                {
                    control.Items.Insert(control.Items.Count - 1, value);
                    control.SelectedIndex = control.Items.Count - 2;
                }
                else
                {
                    control.SelectedIndex = 0;
                }
            }
            else
            {
                // when the transparent choice is allowed it is the first item, so skip past it
                //
                if (control.AllowChooseTransparent)
                {
                    index++;
                }

                control.SelectedIndex = index;
            }

        }

        /// <summary>
        /// Reverses SetColor. A string item equal to TransparentItemLabel gives Color.Transparent;
        /// any other string item and an empty selection both give the first palette color, yellow.
        /// </summary>
        Color GetColor(Obnevio.UI.ColorCombo control)
        {
            if (control.SelectedItem is string)
            {
                if ((string)control.SelectedItem == control.TransparentItemLabel)
                {
                    return Color.Transparent;
                }
                return colors[0].Value; // for xxANY...
            }
            else return control.SelectedItem != null ? (Color)control.SelectedItem : colors[0].Value;
        }

        /// <summary>
        /// Linear search comparing only R, G and B, so alpha and named-versus-ARGB differences
        /// don't stop a match; the first match wins and -1 means not in the palette.
        /// </summary>
        int FindColor(Color color)
        {
            for (int i = 0; i < this.colors.Count; i++)
            {
                Collections.Display<Color> d = this.colors[i];
                if (d.Value.R == color.R)
                {
                    if (d.Value.G == color.G)
                    {
                        if (d.Value.B == color.B)
                        {
                            return i;   // found
                        }
                    }
                }
            }
            return -1;  // not found
        }

        /// <summary>
        /// Order matters: these positions feed FindColor, SetColor's index offset and the index 0
        /// fallbacks in GetColor.
        /// </summary>
        void InitializeColors()
        {
            this.colors = new List<Collections.Display<Color>>();
            this.colors.Add(new Collections.Display<Color>(Color.FromArgb(255, 255, 0), Resources.Color_Yellow));
            this.colors.Add(new Collections.Display<Color>(Color.FromArgb(255, 128, 0), Resources.Color_Orange));
            this.colors.Add(new Collections.Display<Color>(Color.FromArgb(255, 128, 255), Resources.Color_Pink));
            this.colors.Add(new Collections.Display<Color>(Color.FromArgb(255, 0, 0), Resources.Color_Red));
            this.colors.Add(new Collections.Display<Color>(Color.FromArgb(0, 255, 0), Resources.Color_Green));
            this.colors.Add(new Collections.Display<Color>(Color.FromArgb(128, 255, 255), Resources.Color_LightBlue));
            this.colors.Add(new Collections.Display<Color>(Color.FromArgb(0, 128, 255), Resources.Color_Blue));
            this.colors.Add(new Collections.Display<Color>(Color.FromArgb(128, 64, 255), Resources.Color_Purple));
        }
        #endregion

        #region private event handlers
        private void uxHelp_Click(object sender, EventArgs e)
        {
            // Opens context help for this form through DordaRio, which the constructor registered
            // it with.
            this.ShowHelp();
        }

        private void ShowHelp()
        {
            DordaRio.ShowHelp(this);
        }

        [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison", MessageId = "System.String.Compare(System.String,System.String)", Justification = "OK in this context.")]
        private void HandleResolveTokens(object sender, Obnevio.UI.TokenTextBox.ResolveTokensEventArgs e)
        {
            // Reads the batch manager's current item and session each time the menu is requested,
            // so the list follows whichever item is current at that moment.
            BP.ISessionItem item = BP.BPManager.Instance.CurrentItem;
            BP.ComponentModel.Session session = BP.BPManager.Instance.CurrentSession as BP.ComponentModel.Session;

            List<UI.ControlWithTokens.TokenListMenuItem> list = new List<UI.ControlWithTokens.TokenListMenuItem>();
            foreach (BP.ComponentModel.Token t in session.GetItemAvailableTokens(item))
            {
                // Each token is shown by display name, inserted by name, and marked when its type
                // carries the DefaultToken flag.
                list.Add(new UI.ControlWithTokens.TokenListMenuItem(t.DisplayName, t.Name, t.Type.HasFlag(BP.ComponentModel.TokenType.DefaultToken)));
            }

            if (this.Provider != null)
            {
                // add any tokens specified in the property grid
                BP.ComponentModel.Design.ITokenTextboxService service = (BP.ComponentModel.Design.ITokenTextboxService)this.Provider.GetService(typeof(BP.ComponentModel.Design.ITokenTextboxService));
                if (service != null)
                {
                    // Service tokens are appended after the session's tokens; custom token names
                    // go back separately through e.CustomTokens.
                    list.AddRange(service.AdditionalTokens);
                    e.CustomTokens = service.CustomTokenNames;
                }
            }

            // Without a provider or service the menu holds only session tokens.
            e.Tokens = list.ToArray();
        }

        /// <summary>
        /// Casting the boxed enum to int gives its underlying value, which becomes the displayed
        /// text instead of the member name.
        /// </summary>
        private void uxRotation_Format(object sender, ListControlConvertEventArgs e)
        {
            // e.Value = description to display
            // e.ListItem = current item in the data source

            e.Value = ((int)e.ListItem).ToString(); // use just the number of degrees rotated
        }

        private void HandleResolveColorName(object sender, RequestEventArgs<string, Color> e)
        {
            // Lets the combo show the localized palette name for any color whose RGB matches an
            // entry; for other colors e.Value is left as it was.
            int index = FindColor(e.UserData);
            if (index != -1)
            {
                e.Value = colors[index].DisplayValue;
            }
        }
        #endregion
    }
}
