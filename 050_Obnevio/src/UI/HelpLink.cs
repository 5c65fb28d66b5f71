/*
 * Shows a label-based help link: a 16x16 icon for the current HelpLinkStyle next to link-styled
 * text. A mouse click, the Return key or, if enabled, the space bar calls ShowHelp. ShowHelp acts
 * on the style: it toggles a tooltip, starts a process for VideoUrl or WebsiteUrl, passes the
 * control to DordaRio.ShowHelp, or raises ShowCustomHelp. CloseHelp undoes whichever of these the
 * current style started. The control owns a regular and an underlined font and switches base.Font
 * between them, and it picks ForeColor from its pressed and visited state. Size is recomputed from
 * the image and text whenever either changes, and the control registers itself with DordaRio under
 * its HelpID or HelpKeyword until it is disposed.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

using System.Diagnostics;

using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.UI
{
    /// <summary>
    /// Generic control that provides the help image and link button that open a help resource for another control.
    /// </summary>
    [System.ComponentModel.Designer(typeof(Obnevio.UI.Design.HelpLinkDesigner))]
    public class HelpLink : System.Windows.Forms.Label, IHelpID
    {
        /// <summary>
        /// Shared by every instance: each built-in style icon is loaded from the resources at this
        /// size before being turned into a bitmap.
        /// </summary>
        private static System.Drawing.Size iconSize = new Size(16, 16);
        /// <summary>
        /// Pixels that UpdateSize adds between the image width and the text width.
        /// </summary>
        private const int TextImageGap = 3;

        /// <summary>
        /// Static caches, one bitmap per style, created on first use by the matching style-image
        /// property and then shared by all HelpLink instances.
        /// </summary>
        private static System.Drawing.Image toolTipStyleImage;
        private static System.Drawing.Image videoStyleImage;
        private static System.Drawing.Image helpFileStyleImage;
        private static System.Drawing.Image websiteStyleImage;
        private static System.Drawing.Image defaultCustomStyleImage;
        /// <summary>
        /// Per-instance image set through the Image property; while it is non-null, every
        /// style-image property returns it instead of the built-in icon.
        /// </summary>
        private System.Drawing.Image customStyleImage;

        private HelpLinkStyle helpLinkStyle = HelpLinkStyle.HelpFile;
        private string videoUrl;
        private string websiteUrl;

        /// <summary>
        /// Created on first access through the ToolTip property, and replaced when RightToLeft
        /// changes, because the right-to-left setting is given to its constructor.
        /// </summary>
        private ToolTip toolTip;
        /// <summary>
        /// UTC time when ShowHelp last showed the tooltip. It is reset to default(DateTime) when
        /// the tooltip is hidden, so the elapsed time measured in ShowHelp is then far beyond any
        /// timeout.
        /// </summary>
        private DateTime toolTipShown;
        /// <summary>
        /// Serves both as the display duration passed to ToolTip.Show and as the window in which a
        /// second click hides the tooltip instead of showing it again.
        /// </summary>
        private TimeSpan toolTipTimeout = TimeSpan.FromMilliseconds(3000);
        private string toolTipText;

        /// <summary>
        /// This control owns both fonts, and underlinedFont is always rebuilt from regularFont in
        /// the Font setter; base.Font always holds one of the two once the constructor has run.
        /// </summary>
        private Font regularFont;
        private Font underlinedFont;

        /// <summary>
        /// mouseOverLink feeds Underlined for HoverUnderline; visited and isPressed are read by
        /// UpdateColor to choose the text color.
        /// </summary>
        private bool mouseOverLink;
        private bool visited;
        private bool isPressed;

        private bool showLinksAsVisited;
        private LinkBehavior linkBehavior = LinkBehavior.AlwaysUnderline;
        private bool showImage = true;
        private System.Drawing.Color linkColor = System.Drawing.Color.Blue;
        private System.Drawing.Color activeLinkColor = System.Drawing.Color.Red;
        private System.Drawing.Color visitedLinkColor = System.Drawing.Color.Purple;
        /// <summary>
        /// -1 and the empty string mean no id or keyword; in that case the matching setter does not
        /// register the control with DordaRio.
        /// </summary>
        private int helpID = -1;
        private string helpKeyword = string.Empty;

        /// <summary>
        /// Kept so that CloseHelp can close the process that ShowHelp started for the Video or
        /// Website style.
        /// </summary>
        private Process videoProcess;
        private Process websiteProcess;

        /// <summary>
        /// Zero means the tooltip width is capped at the primary screen's working-area width
        /// instead of a fixed pixel count.
        /// </summary>
        private int maxToolTipWidth;
        /// <summary>
        /// Value last given to the TabStop setter; OnTabStopChanged writes it back to base.TabStop
        /// whenever the base value changes.
        /// </summary>
        private bool tabStop;

        private bool spaceBarClicksLink;

        /// <summary>
        /// Constructs a <see cref="Obnevio.UI.HelpLink"/> object.
        /// </summary>
        public HelpLink()
        {
            // Automatic sizing is off because UpdateSize assigns Size itself from the image and
            // the preferred text size.
            AutoSize = false;
            ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Cursor = System.Windows.Forms.Cursors.Hand;
            // Routes the inherited font through the new Font setter. regularFont is still null
            // here, so the setter adopts base.Font, builds the underlined copy and switches
            // base.Font to it, because the default behavior is AlwaysUnderline.
            this.Font = base.Font;
            // Nothing is pressed or visited yet, so this sets ForeColor to LinkColor (blue).
            this.UpdateColor();
            // The field already holds HelpFile, so this setter sees no change and does nothing;
            // the explicit UpdateImage call that follows is what assigns the icon.
            this.HelpLinkStyle = HelpLinkStyle.HelpFile;
            UpdateImage();
            // Runs after the icon is set, so the initial width includes the 16-pixel image and the
            // gap.
            UpdateSize();
        }

        /// <summary>
        /// Occurs when this <see cref="Obnevio.UI.HelpLink"/> should invoke custom help when its <see cref="HelpLinkStyle"/> is set to <see cref="HelpLinkStyle.Custom"/>.
        /// </summary>
        public event EventHandler ShowCustomHelp;

        /// <summary>
        /// Occurs when this <see cref="Obnevio.UI.HelpLink"/> should close custom help when its <see cref="HelpLinkStyle"/> is set to <see cref="HelpLinkStyle.Custom"/>.
        /// </summary>
        public event EventHandler CloseCustomHelp;

        /// <summary>
        /// Gets or sets the color of the link text when the link has not been visited.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "0, 0, 255")]
        public Color LinkColor
        {
            get
            {
                return linkColor;
            }
            set
            {
                // The color is recomputed only when the control shows neither the visited nor the
                // pressed state; otherwise the new value is kept until UpdateColor next runs.
                if (linkColor != value)
                {
                    linkColor = value;
                    if (!LinkVisited && !isPressed)
                    {
                        UpdateColor();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the link text when the link is in the process of being clicked.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "255, 0, 0")]
        public Color ActiveLinkColor
        {
            get
            {
                return activeLinkColor;
            }
            set
            {
                if (activeLinkColor != value)
                {
                    activeLinkColor = value;
                    // The active color is visible only while the mouse button is held down, so it
                    // is reapplied only then.
                    if (isPressed)
                    {
                        UpdateColor();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the link text when the link has been visited.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "128, 0, 128")]
        public Color VisitedLinkColor
        {
            get
            {
                return visitedLinkColor;
            }
            set
            {
                if (visitedLinkColor != value)
                {
                    visitedLinkColor = value;
                    // Recolors only when the link is marked visited; UpdateColor still checks
                    // ShowLinksAsVisited before it uses this color.
                    if (visited)
                    {
                        UpdateColor();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of the displayed text.
        /// </summary>
        [AmbientValue(null)]
        [Category("Appearance")]
        [Localizable(true)]
        public new Font Font
        {
            get
            {
                return this.regularFont;
            }
            set
            {
                // The control takes ownership of the value: a non-system font passed in here is
                // disposed when the font is next replaced or when the control is disposed.
                if (this.regularFont != value)
                {
                    Font oldFont = this.regularFont;
                    Font oldUnderlinedFont = this.underlinedFont;

                    this.regularFont = value;
                    // The underlined variant is always rebuilt from the new regular font, so the
                    // two fonts stay the same family and size.
                    underlinedFont = new Font(this.regularFont, FontStyle.Underline);
                    // UpdateFont assigns one of the two fonts to base.Font, which raises
                    // OnFontChanged; that handler recognises both references and does not call
                    // back into this setter.
                    this.UpdateFont();
                    UpdateSize();

                    // The old fonts are disposed only after base.Font has been switched to a new
                    // one, so the base label never keeps a disposed font; system fonts are left
                    // undisposed.
                    if (oldFont != null && !oldFont.IsSystemFont)
                    {
                        oldFont.Dispose();
                    }
                    if (oldUnderlinedFont != null)
                    {
                        oldUnderlinedFont.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the period of time (milliseconds) to keep the tool tip visible.
        /// </summary>
        [Category("Data")]
        [DefaultValue(3000)]
        public int ToolTipDuration
        {
            get
            {
                return (int)toolTipTimeout.TotalMilliseconds;
            }
            set
            {
                // Stored as a TimeSpan. The getter converts it back with an int cast, so 3000
                // round-trips as 3000.
                toolTipTimeout = TimeSpan.FromMilliseconds(value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum width the tool tip can be, in pixels.
        /// If value is zero, the width of the display device will be used.
        /// The default value is zero.
        /// </summary>
        [Category("Data")]
        [DefaultValue(0)]
        public int ToolTipMaxWidth
        {
            get
            {
                return this.maxToolTipWidth;
            }
            set
            {
                if (this.maxToolTipWidth != value)
                {
                    this.maxToolTipWidth = value;
                    // Applies to a tooltip that already exists; if none exists yet, the ToolTip
                    // property applies the same rule when it creates one.
                    if (this.toolTip != null)
                    {
                        if (value == 0)
                        {
                            // Zero uses the full working-area width of the primary screen, for
                            // example 1920 on a 1920-pixel-wide desktop.
                            this.toolTip.MaxWidth = Screen.PrimaryScreen.WorkingArea.Width;
                        }
                        else
                        {
                            this.toolTip.MaxWidth = this.maxToolTipWidth;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether links are displayed in the VisitedLinkColor color
        /// if the link has previously been clicked.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        public bool ShowLinksAsVisited
        {
            get
            {
                return this.showLinksAsVisited;
            }
            set
            {
                if (this.showLinksAsVisited != value)
                {
                    this.showLinksAsVisited = value;
                    // An unvisited link shows LinkColor either way, so the color is recomputed
                    // only for a visited link.
                    if (visited)
                    {
                        this.UpdateColor();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an image is drawn adjacent to the control.
        /// The <see cref="Obnevio.UI.HelpLink"/> will resize to accomadate the image.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        public bool ShowImage
        {
            get
            {
                return this.showImage;
            }
            set
            {
                if (this.showImage != value)
                {
                    this.showImage = value;
                    // UpdateImage sets or clears base.Image, and UpdateSize must then run so the
                    // width gains or loses the image and the gap.
                    UpdateImage();
                    UpdateSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the link has been visited.
        /// If this property is <c>true</c> and <see cref="ShowLinksAsVisited"/> is
        /// <c>true</c> the link will be drawn using the <see cref="VisitedLinkColor"/> color.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        public bool LinkVisited
        {
            get
            {
                return visited;
            }
            set
            {
                if (visited != value)
                {
                    visited = value;
                    // The visited flag changes the color only while ShowLinksAsVisited is on.
                    if (showLinksAsVisited)
                    {
                        this.UpdateColor();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the style for the link text.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(typeof(LinkBehavior), "AlwaysUnderline")]
        public LinkBehavior LinkBehavior
        {
            get
            {
                return this.linkBehavior;
            }
            set
            {
                if (this.linkBehavior != value)
                {
                    this.linkBehavior = value;
                    // Switches base.Font between the regular and the underlined font according to
                    // Underlined.
                    this.UpdateFont();
                }
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the user can give the focus to this control using the TAB key.
        /// </summary>
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DispId(-516)]
        [DefaultValue(false)]
        [Browsable(true)]
        new public bool TabStop
        {
            get
            {
                return base.TabStop;
            }
            set
            {
                // Stored as well as passed to the base, so that OnTabStopChanged can restore this
                // value if the base property is changed another way.
                this.tabStop = value;
                base.TabStop = this.tabStop;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can use the space bar to press this control.
        /// </summary>
        public bool SpaceBarClicksLink
        {
            get
            {
                return this.spaceBarClicksLink;
            }
            set
            {
                this.spaceBarClicksLink = value;
            }
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // With no text, the image is aligned to the reading-start edge: left for
                // left-to-right and right for right-to-left. When text is set again, the alignment
                // is not reset here.
                if (String.IsNullOrEmpty(Text))
                {
                    ImageAlign = RightToLeft == RightToLeft.No
                        ? ContentAlignment.MiddleLeft
                        : ContentAlignment.MiddleRight;
                }
                // The width depends on the text, so the control is resized after every change of
                // text.
                UpdateSize();
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Obnevio.ComponentModel.HelpLinkStyle"/> for this control. Determines how the
        /// HelpLink will present help information if no event handler has been defined for the click event.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(typeof(HelpLinkStyle), "HelpFile")]
        public HelpLinkStyle HelpLinkStyle
        {
            get
            {
                return helpLinkStyle;
            }
            set
            {
                if (helpLinkStyle != value)
                {
                    helpLinkStyle = value;
                    UpdateImage();
                    // With the ToolTip style, the text is shown on click by ShowHelp, so the hover
                    // tooltip is removed; every other style shows ToolTipText on hover. Reading
                    // ToolTip here creates the tooltip if it does not exist yet.
                    if (!String.IsNullOrEmpty(ToolTipText))
                    {
                        if (helpLinkStyle == HelpLinkStyle.ToolTip)
                        {
                            ToolTip.SetToolTip(this, null);
                        }
                        else
                        {
                            ToolTip.SetToolTip(this, ToolTipText);
                        }
                    }
                    // UpdateImage does not repaint by itself, so the new icon is drawn here.
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the cursor that's displayed when the pointer is over this control.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Cursor), "Hand")]
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                base.Cursor = value;
            }
        }

        /// <summary>
        /// Gets or sets a custom help image.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Image), "")]
        public new Image Image
        {
            get
            {
                return this.customStyleImage;
            }
            set
            {
                customStyleImage = value;
                UpdateImage();
                UpdateSize();
            }
        }

        /// <summary>
        /// Gets or sets the helpId that this <see cref="Obnevio.UI.HelpLink"/> references when
        /// the style is set to <see cref="HelpLinkStyle.HelpFile"/> and a help file is being used.
        /// </summary>
        [Category("Data")]
        [DefaultValue(-1)]
        public int HelpID
        {
            get
            {
                return this.helpID;
            }
            set
            {
                if (this.helpID != value)
                {
                    // The control holds one registration at a time: setting an id removes any
                    // earlier id or keyword registration, and setting -1 leaves it unregistered.
                    if (DordaRio.IsControlRegistered(this))
                    {
                        DordaRio.UnregisterControl(this);
                    }
                    helpID = value;
                    if (helpID != -1)
                    {
                        DordaRio.RegisterControl(this, helpID);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the string that this <see cref="Obnevio.UI.HelpLink"/> references when
        /// the style is set to <see cref="HelpLinkStyle.HelpFile"/> and a help file is being used.
        /// </summary>
        [Category("Data")]
        [DefaultValue("")]
        public string HelpKeyword
        {
            get
            {
                return this.helpKeyword;
            }
            set
            {
                if (this.helpKeyword != value)
                {
                    // Same rule as HelpID: the earlier registration, by id or by keyword, is
                    // dropped before the new keyword is registered.
                    if (DordaRio.IsControlRegistered(this))
                    {
                        DordaRio.UnregisterControl(this);
                    }
                    helpKeyword = value;
                    if (helpKeyword != String.Empty)
                    {
                        DordaRio.RegisterControl(this, helpKeyword);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display when the mouse pointer rests on the <see cref="Obnevio.UI.HelpLink"/>.
        /// </summary>
        [Localizable(true)]
        [Category("Data")]
        [DefaultValue("")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ToolTipText
        {
            get
            {
                return toolTipText;
            }
            set
            {
                toolTipText = value;
                // With the ToolTip style, the text is not attached for hover; ShowHelp reads it
                // when the link is clicked. Setting this property creates the tooltip.
                if (HelpLinkStyle != HelpLinkStyle.ToolTip)
                {
                    ToolTip.SetToolTip(this, toolTipText);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ToolTip title for a <see cref="Obnevio.UI.HelpLink"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/>  containing the  title of the tool tip.</returns>
        [Localizable(true)]
        [Category("Data")]
        [DefaultValue("")]
        public string ToolTipTitle
        {
            get
            {
                // Both accessors go through the ToolTip property, so even reading the title
                // creates the tooltip.
                return ToolTip.ToolTipTitle;
            }
            set
            {
                ToolTip.ToolTipTitle = value;
            }
        }

        /// <summary>
        /// Gets or sets the url to open when the link is clicked.
        /// </summary>
        [Category("Data")]
        [DefaultValue("")]
        public string VideoUrl
        {
            get
            {
                return this.videoUrl;
            }
            set
            {
                // Passed to Process.Start by ShowHelp only when the style is Video.
                videoUrl = value;
            }
        }

        /// <summary>
        /// Gets or sets the url to open when the link is clicked.
        /// </summary>
        [Category("Data")]
        [DefaultValue("")]
        public string WebsiteUrl
        {
            get
            {
                return this.websiteUrl;
            }
            set
            {
                // Passed to Process.Start by ShowHelp only when the style is Website.
                websiteUrl = value;
            }
        }

        /// <summary>
        /// Rejects anchoring to both opposite edges, because that would stretch the control while
        /// UpdateSize sets its Size from the content.
        /// </summary>
        public override AnchorStyles Anchor
        {
            get
            {
                return base.Anchor;
            }
            set
            {
                // Each edge is tested as a separate flag, so a combined value such as Top | Left
                // yields top = true and left = true.
                bool right = ((value & AnchorStyles.Right) == AnchorStyles.Right);
                bool left = ((value & AnchorStyles.Left) == AnchorStyles.Left);
                bool top = ((value & AnchorStyles.Top) == AnchorStyles.Top);
                bool bottom = ((value & AnchorStyles.Bottom) == AnchorStyles.Bottom);

                // For example, Top | Bottom or Left | Right | Top throws, while Top | Right is
                // accepted.
                if ((top && bottom) || (left && right))
                {
                    throw new ArgumentException("HelpLinks automatically resize so they can't be set to stretch vertically or horizontally.", "value");
                }

                base.Anchor = value;
            }
        }
        /// <summary>
        /// Performs the help action of the current style and then marks the link visited. Click,
        /// Return and, when enabled, the space bar all call it.
        /// </summary>
        public virtual void ShowHelp()
        {
            switch (HelpLinkStyle)
            {
                case HelpLinkStyle.ToolTip:
                    // With no tooltip text, clicking shows nothing, but the link is still marked
                    // visited below.
                    if (!String.IsNullOrEmpty(ToolTipText))
                    {
                        // The click toggles the tooltip: with the default 3000 ms, a second click
                        // 1 s after showing hides it, while a click after 4 s shows it again.
                        if (DateTime.UtcNow - toolTipShown < toolTipTimeout)
                        {
                            ToolTip.Hide(this);
                            toolTipShown = new DateTime();
                        }
                        else
                        {
                            int x = 0;
                            if (RightToLeft == RightToLeft.Yes)
                            {
                                // For right-to-left, the tooltip is measured with no width limit
                                // and moved left so its right edge lines up with the control's
                                // right edge; a 120-pixel control and a 200-pixel tooltip give x =
                                // -80.
                                System.Drawing.Size toolSize = UI.ToolTip.GetToolTipSize(ToolTipText, null, int.MaxValue);
                                x = Width - toolSize.Width;
                            }
                            // The y offset equals Height, so the tooltip opens just below the
                            // control.
                            ToolTip.Show(ToolTipText, this, x, Height, ToolTipDuration);
                            toolTipShown = DateTime.UtcNow;
                        }
                    }
                    break;

                case HelpLinkStyle.Video:
                    Process temp = null;
                    try
                    {
                        // The returned Process is kept for CloseHelp; Process.Start can return
                        // null when no new process is started.
                        temp = Process.Start(VideoUrl);
                        videoProcess = temp;
                    }
                    catch (Exception ex)
                    {
                        if (temp != null && !temp.HasExited)
                            temp.Kill();

                        // The error is shown and not rethrown, so a bad URL does not escape the
                        // click or key handler.
                        BaseProject.ShowErrorMessage(ex);
                    }
                    break;

                case HelpLinkStyle.HelpFile:
                    // The help-file style passes the control itself to DordaRio.ShowHelp, which
                    // can use the id or keyword the control was registered with.
                    DordaRio.ShowHelp(this);
                    break;
                
                case HelpLinkStyle.Website:
                    Process temp2 = null;
                    try
                    {
                        temp2 = Process.Start(WebsiteUrl);
                        websiteProcess = temp2;
                    }
                    catch (Exception ex)
                    {
                        if (temp2 != null && !temp2.HasExited)
                            temp2.Kill();

                        BaseProject.ShowErrorMessage(ex);
                    }
                    break;
                
                case HelpLinkStyle.Custom:
                    try
                    {
                        // Exceptions thrown by ShowCustomHelp handlers are caught and shown in the
                        // same way as process errors.
                        OnShowCustomHelp();
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ex);
                    }
                    break;

                default:
                    break;
            }

            // Set after every style, including when an error was shown or the tooltip was just
            // hidden; the color changes only if ShowLinksAsVisited is on.
            LinkVisited = true;
        }

        /// <summary>
        /// Undoes what ShowHelp did for the current style. The HelpFile style has no case here, so
        /// it falls through to default and nothing happens. If the style changed in between, the
        /// help opened under the old style is not closed.
        /// </summary>
        public virtual void CloseHelp()
        {
            switch (HelpLinkStyle)
            {
                case HelpLinkStyle.ToolTip:
                    // The tooltip is hidden and the show time reset, so the next click shows it
                    // again instead of toggling it off.
                    ToolTip.Hide(this);
                    toolTipShown = new DateTime();
                    break;

                case HelpLinkStyle.Video:
                    if (videoProcess != null && !videoProcess.HasExited)
                    {
                        try
                        {
                            // A process with a main window is asked to close that window; without
                            // one, Process.Close only releases this Process object and does not
                            // end the process.
                            if (videoProcess.MainWindowHandle != IntPtr.Zero)
                            {
                                videoProcess.CloseMainWindow();
                            }
                            else
                            {
                                videoProcess.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            // If closing fails and the process is still running, it is killed
                            // before the error is shown.
                            if (!videoProcess.HasExited)
                                videoProcess.Kill();

                            BaseProject.ShowErrorMessage(ex);
                        }
                    }
                    break;

                case HelpLinkStyle.Website:
                    if (websiteProcess != null && !websiteProcess.HasExited)
                    {
                        try
                        {
                            // Same close sequence as for the video process.
                            if (websiteProcess.MainWindowHandle != IntPtr.Zero)
                            {
                                websiteProcess.CloseMainWindow();
                            }
                            else
                            {
                                websiteProcess.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            if (!websiteProcess.HasExited)
                                websiteProcess.Kill();

                            BaseProject.ShowErrorMessage(ex);
                        }
                    }
                    break;

                case HelpLinkStyle.Custom:
                    try
                    {
                        // Exceptions thrown by CloseCustomHelp handlers are caught and shown.
                        OnCloseCustomHelp();
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ex);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Creates the tooltip on first access, with the current right-to-left setting, hooks its
        /// Popup event and applies the width cap. Every member that reads ToolTip can therefore
        /// create it.
        /// </summary>
        protected ToolTip ToolTip
        {
            get
            {
                if (toolTip == null)
                {
                    toolTip = new ToolTip(RightToLeft==RightToLeft.Yes);
                    toolTip.Popup += new PopupEventHandler(toolTip_Popup);

                    // This is done after the constructor to avoid "this" escapes its
                    // constructor warning.
                    if (this.maxToolTipWidth == 0)
                    {
                        this.toolTip.MaxWidth = Screen.PrimaryScreen.WorkingArea.Width;
                    }
                    else
                    {
                        this.toolTip.MaxWidth = this.maxToolTipWidth;
                    }
                }
                return toolTip;
            }
        }

        /// <summary>
        /// Unlike the ToolTip property, this does not create a tooltip when none exists yet.
        /// </summary>
        public void HideToolTip()
        {
            if (toolTip != null)
            {
                toolTip.Hide(this);
                toolTipShown = new DateTime();
            }
        }

        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
        }

        /// <summary>
        /// A custom image wins over the built-in icon. Otherwise the icon resource is loaded once
        /// at 16x16, converted to a bitmap and cached in the static field, and the temporary Icon
        /// is disposed.
        /// </summary>
        protected Image ToolTipStyleImage
        {
            get
            {
                if (customStyleImage != null)
                    return customStyleImage;

                if (toolTipStyleImage == null)
                {
                    using (Icon icon = new Icon(Obnevio.Resource.ToolTipStyleImage, iconSize))
                    {
                        toolTipStyleImage = icon.ToBitmap();
                    }
                }
                return toolTipStyleImage;
            }
        }

        /// <summary>
        /// Same lookup as ToolTipStyleImage, using the video icon resource.
        /// </summary>
        protected Image VideoStyleImage
        {
            get
            {
                if (customStyleImage != null)
                    return customStyleImage;

                if (videoStyleImage == null)
                {
                    using (Icon icon = new Icon(Obnevio.Resource.VideoStyleImage, iconSize))
                    {
                        videoStyleImage = icon.ToBitmap();
                    }
                }
                return videoStyleImage;
            }
        }

        /// <summary>
        /// Same lookup as ToolTipStyleImage, using the help-file icon resource.
        /// </summary>
        protected Image HelpFileStyleImage
        {
            get
            {
                if (customStyleImage != null)
                    return customStyleImage;

                if (helpFileStyleImage == null)
                {
                    using (Icon icon = new Icon(Obnevio.Resource.HelpFileStyleImage, iconSize))
                    {
                        helpFileStyleImage = icon.ToBitmap();
                    }
                }
                return helpFileStyleImage;
            }
        }

        /// <summary>
        /// Same lookup as ToolTipStyleImage, using the website icon resource.
        /// </summary>
        protected Image WebsiteStyleImage
        {
            get
            {
                if (customStyleImage != null)
                    return customStyleImage;

                if (websiteStyleImage == null)
                {
                    using (Icon icon = new Icon(Obnevio.Resource.WebsiteStyleImage, iconSize))
                    {
                        websiteStyleImage = icon.ToBitmap();
                    }
                }
                return websiteStyleImage;
            }
        }

        /// <summary>
        /// Same lookup as ToolTipStyleImage, but the cached default is used only when no custom
        /// image has been set.
        /// </summary>
        protected Image CustomStyleImage
        {
            get
            {
                if (customStyleImage != null)
                    return customStyleImage;

                // The default image for a custom style.
                if (defaultCustomStyleImage == null)
                {
                    using (Icon icon = new Icon(Obnevio.Resource.CustomStyleImage, iconSize))
                    {
                        defaultCustomStyleImage = icon.ToBitmap();
                    }
                }
                return defaultCustomStyleImage;
            }
        }

        /// <summary>
        /// AlwaysUnderline gives true and NeverUnderline gives false. HoverUnderline follows
        /// mouseOverLink, and any other value, such as SystemDefault, falls through to true.
        /// </summary>
        protected bool Underlined
        {
            get
            {
                if (LinkBehavior == LinkBehavior.AlwaysUnderline)
                    return true;
                if (LinkBehavior == LinkBehavior.NeverUnderline)
                    return false;
                return LinkBehavior != LinkBehavior.HoverUnderline || mouseOverLink;
            }
        }

        /// <summary>
        /// Starts from single-line, bottom-right text without clipping. NoPrefix is added when
        /// UseMnemonic is off, so an '&amp;' is drawn literally. Right-to-left drops the padding
        /// and Right flags and adds RightToLeft.
        /// </summary>
        private TextFormatFlags TextFormatFlags
        {
            get
            {
                const TextFormatFlags flags = TextFormatFlags.Bottom
                    | TextFormatFlags.NoClipping | TextFormatFlags.Right
                    | TextFormatFlags.SingleLine | TextFormatFlags.LeftAndRightPadding;

                TextFormatFlags ret = UseMnemonic ? flags : flags | TextFormatFlags.NoPrefix;

                if (RightToLeft == RightToLeft.Yes)
                {
                    ret &= ~TextFormatFlags.LeftAndRightPadding;
                    ret &= ~TextFormatFlags.Right;
                    ret |= TextFormatFlags.RightToLeft;
                }
                return ret;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A font change that did not come from UpdateFont (for example an inherited or
            // directly assigned base font) is adopted as the new regular font. The two reference
            // checks stop the Font setter from re-entering through its own base.Font assignment.
            if (!object.ReferenceEquals(base.Font, regularFont)
                && !object.ReferenceEquals(base.Font, underlinedFont))
            {
                // A copy is taken so that the font the control later disposes is its own and not
                // the object the base font came from.
                Font = new Font(base.Font, base.Font.Style);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PaddingChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            // Padding changes the preferred size, so the control is resized.
            UpdateSize();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // The flag is always updated, but the font changes only for HoverUnderline, the only
            // behavior in Underlined that reads it.
            mouseOverLink = true;
            if (LinkBehavior == LinkBehavior.HoverUnderline)
            {
                UpdateFont();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mouseOverLink = false;
            if (LinkBehavior == LinkBehavior.HoverUnderline)
            {
                UpdateFont();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The link shows ActiveLinkColor while the button is held; OnMouseUp restores the
            // normal or visited color.
            isPressed = true;
            this.UpdateColor();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            isPressed = false;
            UpdateColor();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // Help is shown on every mouse click, for any button.
            ShowHelp();

            // Tab order movement was bothering me.
            if (TabStop)
                Focus();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Use the custom focus rectangle to avoid drawing problems that the use of the
            // base control's focus rectangle causes.
            if (TabStop)
                Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            // Use the custom focus rectangle to avoid drawing problems that the use of the
            // base control's focus rectangle causes.
            if (TabStop)
                Invalidate();
        }

        protected override void OnTabStopChanged(EventArgs e)
        {
            base.OnTabStopChanged(e);
            // Writes the stored value back, so the base value always ends up as the one last given
            // to this class's TabStop setter.
            base.TabStop = this.tabStop; 
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.RightToLeftChanged"/> event. 
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data. </param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // Applies the same reading-start image alignment that the Text setter uses when there
            // is no text.
            if (String.IsNullOrEmpty(Text))
            {
                ImageAlign = RightToLeft == RightToLeft.No
                    ? ContentAlignment.MiddleLeft
                    : ContentAlignment.MiddleRight;
            }
            if (toolTip != null)
            {
                // The old tooltip is unhooked and dropped, and the property builds a new one with
                // the new right-to-left setting. Its icon, title and text are copied over before
                // the old one is disposed.
                ToolTip oldTip = toolTip;
                oldTip.Popup -= toolTip_Popup;
                toolTip = null;
                ToolTip newTip = this.ToolTip;
                newTip.ToolTipIcon = oldTip.ToolTipIcon;
                newTip.ToolTipTitle = oldTip.ToolTipTitle;
                newTip.SetToolTip(this, toolTipText);
                oldTip.Dispose();
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Return always opens help; Space does so only when SpaceBarClicksLink is on.
            // Returning true marks the key as handled, so the base class does not process it.
            if ((spaceBarClicksLink && keyData == Keys.Space) || keyData == Keys.Return)
            {
                ShowHelp();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The focus rectangle is drawn inside the padding: a 100x20 control with Padding 2 on
            // every side gets the rectangle (2, 2, 96, 16).
            if (ContainsFocus)
                ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical));
        }

        protected virtual void OnShowCustomHelp()
        {
            // Raised only through ShowHelp with the Custom style; with no handlers attached,
            // nothing happens.
            if (ShowCustomHelp != null)
            {
                ShowCustomHelp(this, EventArgs.Empty);
            }
        }

        protected virtual void OnCloseCustomHelp()
        {
            // Raised only through CloseHelp with the Custom style.
            if (CloseCustomHelp != null)
            {
                CloseCustomHelp(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Runs whether disposing or finalizing, so the control is always removed from
            // DordaRio.
            DordaRio.UnregisterControl(this);

            if (disposing)
            {
                // The fonts are released only on an explicit Dispose call; system fonts are left
                // alone, as in the Font setter.
                if (regularFont != null && !regularFont.IsSystemFont)
                {
                    regularFont.Dispose();
                }
                if (underlinedFont != null)
                {
                    underlinedFont.Dispose();
                }
            }
        }

        private void UpdateSize()
        {
            // With an image, the width is image + gap + text width and the height is the larger of
            // the two: a 16x16 icon with 60x15 text gives 79x16.
            if (base.Image != null)
            {
                Size = new Size(base.Image.Width + TextImageGap + PreferredWidth, Math.Max(base.Image.Height, PreferredHeight));
            }
            else
            {
                // Without an image, the label's own preferred size is used.
                Size = PreferredSize;
            }

            Invalidate();
        }

        private void UpdateFont()
        {
            // The only place that assigns base.Font after construction; OnFontChanged relies on it
            // always assigning one of the two owned fonts.
            base.Font = Underlined ? underlinedFont : regularFont;
        }

        private void UpdateColor()
        {
            // Pressed wins over visited, and visited counts only with ShowLinksAsVisited; anything
            // else gets LinkColor.
            if (isPressed)
            {
                ForeColor = ActiveLinkColor;
            }
            else if (visited && showLinksAsVisited)
            {
                ForeColor = VisitedLinkColor;
            }
            else
            {
                ForeColor = LinkColor;
            }
            Invalidate();
        }

        private void UpdateImage()
        {
            // The style properties already return a custom image when one is set, so the style
            // chooses only the fallback icon. This method does not resize; its callers run
            // UpdateSize afterwards.
            if (ShowImage)
            {
                switch (helpLinkStyle)
                {
                    case HelpLinkStyle.ToolTip:
                        base.Image = ToolTipStyleImage;
                        break;

                    case HelpLinkStyle.Video:
                        base.Image = VideoStyleImage;
                        break;

                    case HelpLinkStyle.HelpFile:
                        base.Image = HelpFileStyleImage;
                        break;

                    case HelpLinkStyle.Website:
                        base.Image = WebsiteStyleImage;
                        break;

                    case HelpLinkStyle.Custom:
                        base.Image = CustomStyleImage;
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // Clearing base.Image makes UpdateSize use the label's plain preferred size.
                base.Image = null;
            }
        }
    }
}
