using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.Metadata.UI
{
  #region ToolTip

  /// <summary>
  /// A <see cref="System.Windows.Forms.ToolTip"/> that will take into consideration
  /// a string's length and changes the text to contain line breaks.
  /// </summary>
  /// <remarks>If the Tooltip is not in <see cref="System.Windows.Forms.ToolTip.Draw"/> event and is not OwnerDraw and
  ///  not ReadOnly(by default) then changes to the <see cref="System.Windows.Forms.ToolTip.ToolTipTitle"/>
  /// and <see cref="System.Windows.Forms.ToolTip.BackColor"/> will have no effect.</remarks>
  public class ToolTip : System.Windows.Forms.ToolTip
  {
    #region Fields

    /// <summary>
    /// This extended window style mirrors the tooltip window for right-to-left layout.
    /// </summary>
    private const int WS_EX_LAYOUTRTL = 0x400000;

    private bool rightToLeft;
    /// <summary>
    /// Defaults to the width of the primary screen's working area, read once when the object is
    /// created.
    /// </summary>
    private int maxWidth = Screen.PrimaryScreen.WorkingArea.Width;

    #endregion

    #region Construction

    /// <summary>
    /// Initializes a new instance of ToolTip.
    /// </summary>
    public ToolTip(bool rightToLeft)
    {
      this.rightToLeft = rightToLeft;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the maximum allowed width in pixels before separating text with line breaks.
    /// </summary>
    public int MaxWidth
    {
      [System.Diagnostics.DebuggerStepThrough]
      get { return maxWidth; }
      [System.Diagnostics.DebuggerStepThrough]
      set { maxWidth = value; }
    }
    #endregion

    #region Override

    /// <summary>
    /// Sets the tooltip string to display for a control.
    /// </summary>
    /// <param name="control">The control for which to display the tooltip.</param>
    /// <param name="caption">The tooltip string to display for the control.</param>
    public new void SetToolTip(Control control, string caption)
    {
      // Text is measured in the status font, and only text wider than MaxWidth gets wrapped.
      if (TextRenderer.MeasureText(caption, SystemFonts.StatusFont).Width > MaxWidth)
        caption = InsertLineBreaks(caption);
      base.SetToolTip(control, caption);
    }

    /// <summary>
    /// Automatically set the word wrapping before displaying.
    /// </summary>
    /// <param name="toolTipText">Text</param>
    /// <param name="window">Owner</param>
    public new void Show(string text, IWin32Window window)
    {
      if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
        text = InsertLineBreaks(text);
      base.Show(text, window);
    }

    /// <summary>
    /// Automatically set the word wrapping before displaying.
    /// </summary>
    /// <param name="toolTipText">Text</param>
    /// <param name="window">Owner</param>
    public new void Show(string text, IWin32Window window, int duration)
    {
      if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
        text = InsertLineBreaks(text);
      base.Show(text, window, duration);
    }

    /// <summary>
    /// Automatically set the word wrapping before displaying.
    /// </summary>
    /// <param name="toolTipText">Text</param>
    /// <param name="window">Owner</param>
    public new void Show(string text, IWin32Window window, Point point)
    {
      if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
        text = InsertLineBreaks(text);
      base.Show(text, window, point);
    }

    /// <summary>
    /// Automatically set the word wrapping before displaying.
    /// </summary>
    /// <param name="toolTipText">Text</param>
    /// <param name="window">Owner</param>
    public new void Show(string text, IWin32Window window, int x, int y)
    {
      if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
        text = InsertLineBreaks(text);
      base.Show(text, window, x, y);
    }

    /// <summary>
    /// Automatically set the word wrapping before displaying.
    /// </summary>
    /// <param name="toolTipText">Text</param>
    /// <param name="window">Owner</param>
    public new void Show(string text, IWin32Window window, Point point, int duration)
    {
      if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
        text = InsertLineBreaks(text);
      base.Show(text, window, point, duration);
    }

    /// <summary>
    /// Automatically set the word wrapping before displaying.
    /// </summary>
    /// <param name="toolTipText">Text</param>
    /// <param name="window">Owner</param>
    public new void Show(string text, IWin32Window window, int x, int y, int duration)
    {
      if (TextRenderer.MeasureText(text, SystemFonts.StatusFont).Width > MaxWidth)
        text = InsertLineBreaks(text);
      base.Show(text, window, x, y, duration);
    }

    /// <summary>
    /// Breaks only at spaces; a single word wider than MaxWidth stays on one line. Runs of spaces
    /// collapse and a trailing space is left on the text.
    /// </summary>
    private string InsertLineBreaks(string toolTipText)
    {
      //break the phrase into words      
      string[] words = toolTipText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

      Size[] sizes = new Size[words.Length];
      for (int i = 0; i < words.Length; i++)
        sizes[i] = TextRenderer.MeasureText(words[i], SystemFonts.StatusFont);

      int length = 0;
      StringBuilder sb = new StringBuilder(toolTipText.Length);
      for (int i = 0; i < words.Length; i++)
      {
        // The first word never breaks, because length starts at 0, unless that word alone exceeds
        // MaxWidth, which adds a leading newline.
        if (length + sizes[i].Width > MaxWidth)
        {
          sb.Append(Environment.NewLine);
          // Widths are summed per word without the space between words, so lines can end up
          // slightly wider than MaxWidth.
          length = sizes[i].Width;
        }
        else
          length += sizes[i].Width;

        sb.Append(words[i]);
        sb.Append(" ");
      }
      return sb.ToString();
    }

    /// <summary>
    /// Gets the required creation parameters when the control handle is created.
    /// </summary>
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams Params = base.CreateParams;
        // Read when the handle is created, so the flag from the constructor is the one that
        // counts.
        if (rightToLeft)
          Params.ExStyle = Params.ExStyle | WS_EX_LAYOUTRTL;
        return Params;
      }
    }
    #endregion

    void InitializeComponent()
      {
          

      }  
  }
  #endregion

}
