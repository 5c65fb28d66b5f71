/*
 * Shows a link label with a 16x16 icon that matches its help style, followed by one line of text.
 * It sizes itself to fit the icon and text. A click on the icon or beside the text line also
 * counts as a link click. Every link click runs the action for the current style: show a tooltip
 * below the control, start the website or video URL as a process, ask DordaRio to show help, or
 * raise ShowCustomHelp. Failures show a message box. Style icons are built from resource icons on
 * first use and cached in static fields that all instances share.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Obnevio.FieldsViewer.i18n;
using Obnevio.FieldsViewer.Controls.Interfaces;
using Obnevio.FieldsViewer.Properties;
using System.ComponentModel;
using System.Drawing;

namespace Obnevio.FieldsViewer.Controls
{
    internal class HelpLink : LinkLabel, IHelpID
    {
        public event EventHandler ShowCustomHelp;

        /// <summary>
        /// Used for the layout width and height, the click hit-test bounds and the size of the
        /// bitmaps made from the resource icons.
        /// </summary>
        static Size iconSize = new Size(16, 16);

        /// <summary>
        /// These static caches are filled on first access by the matching protected properties and
        /// shared by every HelpLink.
        /// </summary>
        static Image toolTipStyleImage;
        static Image videoStyleImage;
        static Image helpFileStyleImage;
        static Image websiteStyleImage;
        static Image defaultCustomStyleImage;
        /// <summary>
        /// Per-instance image returned by Image. It is displayed only when the style changes to
        /// Custom, because only the HelpLinkStyle setter updates base.Image.
        /// </summary>
        Image customStyleImage;

        /// <summary>
        /// Pixel gap between icon and text, used by both UpdateSize and the click hit-test.
        /// </summary>
        private int textImageGap = 3;
        private HelpLinkStyle helpLinkStyle;
        private string helpId = string.Empty;
        /// <summary>
        /// OnLinkClicked does nothing while this is true. OnMouseClick clears it at the start of
        /// each click and sets it only after raising the click itself.
        /// </summary>
        private bool mouseClickHandled;
        private string _videoUrl;
        private string _websiteUrl;
        private ToolTip toolTip;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpLink"/> class.
        /// </summary>
        public HelpLink()
        {
            // Turned off because UpdateSize sets Size directly from the icon and text
            // measurements.
            AutoSize = false;

            ImageAlign = ContentAlignment.MiddleLeft;

            TextAlign = ContentAlignment.MiddleRight;

            Cursor = Cursors.Hand;

            // The setter ignores a value equal to the current field, so an icon is assigned here
            // only if HelpFile differs from the field's initial default enum value.
            HelpLinkStyle = HelpLinkStyle.HelpFile;

            UpdateSize();
        }

        /// <summary>
        /// The text shown on the label.
        /// </summary>
        [Localizable(true)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                // Resizes after every text change so the width always covers icon, gap and the
                // preferred text width.
                UpdateSize();
            }
        }

        /// <summary>
        /// The help link style.
        /// </summary>
        [DefaultValue(typeof(HelpLinkStyle), "HelpFile")]
        public HelpLinkStyle HelpLinkStyle
        {
            get { return helpLinkStyle; }
            set
            {
                // Setting the same style again does nothing. So an image given to Image while the
                // style is already Custom is not displayed until the style changes away and back.
                if (helpLinkStyle != value)
                {
                    helpLinkStyle = value;
                    // There is no default branch, so a style not listed here keeps whatever image
                    // was shown before.
                    switch (helpLinkStyle)
                    {
                        case HelpLinkStyle.ToolTip:
                            base.Image = ToolTipStyleImage;
                            break;
                        case HelpLinkStyle.Website:
                            base.Image = WebsiteStyleImage;
                            break;
                        case HelpLinkStyle.Video:
                            base.Image = VideoStyleImage;
                            break;
                        case HelpLinkStyle.HelpFile:
                            base.Image = HelpFileStyleImage;
                            break;
                        case HelpLinkStyle.Custom:
                            base.Image = CustomStyleImage;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Mapped to HelpLinkStyle
        /// </summary>
        [Localizable(false)]
        public Image Image
        {
            // This property hides the base Image. The getter returns the stored custom image, not
            // the image currently displayed.
            get { return customStyleImage; }
            set { customStyleImage = value; }
        }

        /// <summary>
        /// Help file id (string). The DordaRio requires a string for the Help ID.
        /// </summary>
        public string HelpID
        {
            get { return helpId; }
            set
            {
                // The old ID is unregistered before the new one is stored, so the control is never
                // registered under two IDs. The empty string leaves it unregistered. Null is not
                // equal to the empty string, so null is passed to RegisterControl.
                if (helpId != value)
                {
                    if (DordaRio.IsControlRegistered(this))
                    {
                        DordaRio.UnregisterControl(this);
                    }

                    helpId = value;

                    if (helpId != string.Empty)
                    {
                        DordaRio.RegisterControl(this, helpId);
                    }
                }
            }
        }

        /// <summary>
        /// For ToolTipStyle: Tool tip text to display.
        /// </summary>
        public string ToolTipText
        {
            // Reading or writing creates the ToolTip on first use. In ToolTip style, the click
            // handler reads the text back from the same object.
            get { return ToolTip.GetToolTip(this); }
            set { ToolTip.SetToolTip(this, value); }
        }

        /// <summary>
        /// For ToolTipStyle: Tool tip Title.
        /// </summary>
        public string ToolTipTitle
        {
            get { return ToolTip.ToolTipTitle; }
            set { ToolTip.ToolTipTitle = value; }
        }

        /// <summary>
        /// For VideoStyle: Url to a video to play in media player.
        /// </summary>
        public string VideoUrl
        {
            get { return _videoUrl; }
            set { _videoUrl = value; }
        }

        /// <summary>
        /// For WebsiteStyle: Url to a website to navigate to in a browser.
        /// </summary>
        public string WebsiteUrl
        {
            get { return _websiteUrl; }
            set { _websiteUrl = value; }
        }

        /// <summary>
        /// We pretend to have the full box as the hyper link, but real estate choice is to make the full
        /// width the hyper link and having only  one text line.
        /// </summary>
        private void UpdateSize()
        {
            // For example, a PreferredWidth of 80 and a PreferredHeight of 13 give a size of 16 +
            // 3 + 80 = 99 by Max(16, 13) = 16.
            Size = new Size(iconSize.Width + textImageGap + PreferredWidth, Math.Max(iconSize.Height, PreferredHeight));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            mouseClickHandled = false;

            // vertical bounds of the text line, centered against the icon when the font is smaller
            int textTop = Font.Height < iconSize.Height ? (int)Math.Floor((iconSize.Height - Font.Height) / 2d) : 0;
            // For example, a Font.Height of 13 gives textTop 1 (half of 3, floored) and textBottom
            // 14. A Font.Height of 20 gives 0 and 20, covering the full font height.
            int textBottom = Font.Height < iconSize.Height ? textTop + Font.Height : Font.Height;
            // With the 16-pixel icon and 3-pixel gap, this is 26. Clicks left of x = 26 count as
            // icon clicks.
            int textLeft = iconSize.Width + textImageGap + 7;

            // clicks on the icon or beside the text line raise the link click here
            if (e.X < textLeft || e.Y < textTop || e.Y >= textBottom)
            {
                // The first link and the mouse button are passed. mouseClickHandled is still false
                // during this call, so the style action runs. It is set to true only afterward.
                OnLinkClicked(new LinkLabelLinkClickedEventArgs(Links[0], e.Button));
                mouseClickHandled = true;
            }
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            // Make sure the LinkLabel event is NOT called twice if the OnMouseClick case is handled.
            if (!mouseClickHandled)
            {
                // The base raises the LinkClicked event before the style action runs, so
                // subscribers see every accepted click.
                base.OnLinkClicked(e);

                switch (HelpLinkStyle)
                {
                    case HelpLinkStyle.ToolTip:
                        // Only non-empty tooltip text is shown. It appears at (0, Height), just
                        // under the control's bottom edge.
                        string tip = ToolTip.GetToolTip(this);
                        if (!string.IsNullOrEmpty(tip))
                        {
                            ToolTip.Show(tip, this, 0, Height);
                        }
                        break;
                    case HelpLinkStyle.Website:
                        Process websiteProcess = null;
                        try
                        {
                            // Any exception from starting the URL is shown in a message box
                            // instead of propagating out of the click.
                            websiteProcess = Process.Start(WebsiteUrl);
                        }
                        catch (Exception ex)
                        {
                            if (websiteProcess != null && !websiteProcess.HasExited)
                            {
                                websiteProcess.Kill();
                            }

                            ShowErrorMessage(ex);
                        }
                        break;
                    case HelpLinkStyle.Video:
                        Process videoProcess = null;
                        try
                        {
                            videoProcess = Process.Start(VideoUrl);
                        }
                        catch (Exception ex)
                        {
                            if (videoProcess != null && !videoProcess.HasExited)
                            {
                                videoProcess.Kill();
                            }

                            ShowErrorMessage(ex);
                        }
                        break;
                    case HelpLinkStyle.HelpFile:
                        // Passes this control to DordaRio, under which the HelpID setter
                        // registered it when the ID was not empty.
                        DordaRio.ShowHelp(this);
                        break;
                    case HelpLinkStyle.Custom:
                        try
                        {
                            // Exceptions thrown by ShowCustomHelp subscribers are caught and shown
                            // in a message box.
                            OnShowCustomHelp();
                        }
                        catch (Exception ex)
                        {
                            ShowErrorMessage(ex);
                        }
                        break;
                }
            }
        }

        protected virtual void OnShowCustomHelp()
        {
            // With no subscribers, a Custom-style click does nothing beyond the base LinkClicked
            // event.
            if (ShowCustomHelp != null)
            {
                ShowCustomHelp(this, EventArgs.Empty);
            }
        }

        private void ShowErrorMessage(Exception ex)
        {
            // Only the exception message is shown, under a fixed caption, with an OK button and an
            // error icon.
            MessageBox.Show(ex.Message, "Fields Viewer", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected ToolTip ToolTip
        {
            get
            {
                if (toolTip == null)
                {
                    // Created once per control, on first use. The right-to-left state is passed as
                    // it is at that moment, and later RightToLeft changes are not passed again.
                    toolTip = new ToolTip(RightToLeft == RightToLeft.Yes);
                }

                return toolTip;
            }
        }

        protected virtual Image ToolTipStyleImage
        {
            get
            {
                if (toolTipStyleImage == null)
                {
                    // The resource icon is requested at 16x16 and converted to a bitmap. The icon
                    // is disposed, and only the bitmap is cached.
                    using (Icon icon = new Icon(Resources.ToolTipStyleImage, iconSize))
                    {
                        toolTipStyleImage = icon.ToBitmap();
                    }
                }
                return toolTipStyleImage;
            }
        }

        protected virtual Image VideoStyleImage
        {
            get
            {
                if (videoStyleImage == null)
                {
                    using (Icon icon = new Icon(Resources.VideoStyleImage, iconSize)) { videoStyleImage = icon.ToBitmap(); }
                }
                return videoStyleImage;
            }
        }

        protected virtual Image HelpFileStyleImage
        {
            get
            {
                if (helpFileStyleImage == null)
                {
                    using (Icon icon = new Icon(Resources.HelpFileStyleImage, iconSize)) { helpFileStyleImage = icon.ToBitmap(); }
                }
                return helpFileStyleImage;
            }
        }

        protected virtual Image WebsiteStyleImage
        {
            get
            {
                if (websiteStyleImage == null)
                {
                    using (Icon icon = new Icon(Resources.WebsiteStyleImage, iconSize)) { websiteStyleImage = icon.ToBitmap(); }
                }
                return websiteStyleImage;
            }
        }

        protected virtual Image CustomStyleImage
        {
            get
            {
                // if the user set a custom image, use it instead of the default!
                if (customStyleImage != null)
                {
                    return customStyleImage;
                }
                else
                {
                    // ok, user has not set a custom image, so we use the default for the "custom style" of help
                    if (defaultCustomStyleImage == null)
                    {
                        using (Icon icon = new Icon(Resources.CustomStyleImage, iconSize)) { defaultCustomStyleImage = icon.ToBitmap(); }
                    }
                    return defaultCustomStyleImage;
                }
            }
        }
    }
}
