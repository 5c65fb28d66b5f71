/*
 * Shows process types as clickable links grouped under category headers, with an owner-drawn
 * tooltip for each link. SetProcesses reads each type's attributes into per-category sorted lists
 * of ProcessLink and registers a tooltip entry keyed by the type's full name. It then calls
 * UpdateSizes, which measures headers and links, and UpdatePositions, which stacks them top to
 * bottom, shows or hides the vertical scrollbar and repaints. ProcessLink measures itself through
 * its host's width, font and text flags, so its sizes depend on the host's current state. The
 * mouse, keyboard and focus handlers all work from the stored link rectangles, and a left click or
 * Return hands the chosen type on to be added as a process.
 */
namespace Obnevio.BatchProcessor.UI
{
  using Obnevio.BatchProcessor.ComponentModel;
  using Obnevio.BatchProcessor.ComponentModel.Design;
  using Obnevio.ComponentModel;
  using Obnevio.Project;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;

  /// <summary>
  /// One entry of the list: key, text, image, description and type are fixed at construction, while
  /// Height and TextExtent are recomputed by UpdateHeight from the host's current width, font and
  /// flags.
  /// </summary>
  public class ProcessLink
  {
    private string text;
    private Image image;
    private string description;
    private int height;
    private Rectangle textExtent;
    private ProcessLinkList host;
    private string key;
    private Type type;

    /// <summary>
    /// Key and text must be non-empty, and an empty string throws the same argument-null exception
    /// as null. The host is read at once by UpdateHeight, so it must be a constructed
    /// ProcessLinkList.
    /// </summary>
    public ProcessLink(ProcessLinkList host, string key, string text, Image image, string description, System.Type type)
    {
      if (string.IsNullOrEmpty(key))
      {
        throw ER.NewArgumentNullException(nameof (key));
      }
      else
      {
        if (string.IsNullOrEmpty(text))
        {
          throw ER.NewArgumentNullException(nameof (text));
        }
        this.host = host;
        this.key = key;
        this.text = text;
        this.image = image;
        this.description = description;
        this.type = type;
        this.UpdateHeight();
      }
    }

    public string Key => this.key;

    public string Text => this.text;

    public Image Image => this.image;

    public string Description => this.description;

    public Type Type => this.type;

    public int Height => this.height;

    public Rectangle TextExtent => this.textExtent;

    /// <summary>
    /// Wraps the text to the host's client width, less the image and the 6 px indent. The row
    /// height is the taller of the text and the image. Example: client width 200 and a 16x16 image
    /// give a wrap width of 178. A text measuring 150x13 then gives height 16, text top (16-13)/2 =
    /// 1 and, left to right, text left 6+16 = 22.
    /// </summary>
    public void UpdateHeight()
    {
      int imageWidth = this.Image != null ? this.Image.Width : 0;
      int width = this.host.ClientWidth - imageWidth - 6;
      Size proposedSize = new Size(width, int.MaxValue);
      Size size = TextRenderer.MeasureText(this.text, this.host.LinkFont, proposedSize, this.host.LinkFlags);
      this.height = Math.Max(size.Height, this.Image != null ? this.Image.Height : 0);
      // Right to left, the text is right-aligned, so its left edge is counted back from the full
      // control width past the indent, the image and the text width.
      int textLeft = this.host.RightToLeft == RightToLeft.No ? 6 + imageWidth : this.host.Width - imageWidth - 6 - size.Width;
      // The extent is vertically centred in the row. HitTest uses it, so only the drawn text
      // reacts to the mouse and the empty rest of the row does not.
      this.textExtent = new Rectangle(textLeft, (this.height - size.Height) / 2, size.Width, size.Height);
    }
  }

  /// <summary>
  /// A scrollable list of process links. Its layout lives in linkRects and categoryRects:
  /// UpdateSizes fills in the sizes and UpdatePositions the locations, and painting and hit testing
  /// read both.
  /// </summary>
  public class ProcessLinkList : UserControl, IResizable
  {
    private const int linkSpacing = 4;
    private const int categorySpacing = 6;
    public const int LinkIndent = 6;
    /// <summary>
    /// Maps a category name to its links, keyed and sorted by display text. Categories are drawn in
    /// the order this dictionary enumerates them, and SetProcesses inserts the CategoryOrder
    /// entries first.
    /// </summary>
    private Dictionary<string, SortedList<string, ProcessLink>> links;
    /// <summary>
    /// Row rectangle of each link in client coordinates, already shifted by the scroll offset.
    /// Painting, hit testing and focus invalidation index it directly, so every link must have
    /// passed through UpdatePositions first.
    /// </summary>
    private Dictionary<ProcessLink, Rectangle> linkRects;
    /// <summary>
    /// Shared by header and link text for both measuring and drawing; OnRightToLeftChanged adds or
    /// removes the Right and RightToLeft bits.
    /// </summary>
    private TextFormatFlags flags;
    /// <summary>
    /// The last non-zero size seen by OnResize. It decides between a full remeasure and a
    /// reposition, and it supplies the old values of the size-changed events.
    /// </summary>
    private int previousWidth;
    private int previousHeight;
    private Color linkColor;
    /// <summary>
    /// Font used when mouse is hot tracked.
    /// </summary>
    private Font hotLinkFont;
    private Font categoryFont;
    /// <summary>
    /// Set while SetProcesses rebuilds the list, so the SelectedLink setter does not repaint a
    /// half-built layout.
    /// </summary>
    private bool suspendLayout;
    private ProcessLink selectedLink;
    private VScrollBar scrollbar;
    /// <summary>
    /// Header rectangle per category. UpdateSizes sets the size and keeps the location, and
    /// UpdatePositions does the reverse, so each entry must exist before either runs.
    /// </summary>
    private Dictionary<string, Rectangle> categoryRects;
    /// <summary>
    /// False until the first SetProcesses; until then OnPaint draws nothing but the background.
    /// </summary>
    private bool initialized;
    private Pen categoryBorderPen;
    private Color categoryBackColor;
    private Color categoryGradientColor;
    private string[] categoryOrder;
    private ProcessLinkToolTip tooltip;
    private Timer tooltipTimer;
    /// <summary>
    /// Starts true in the constructor, so no tooltip appears until DisableToolTips is set to false.
    /// </summary>
    private bool disableTooltips;
    /// <summary>
    /// The link under the mouse, drawn with hotLinkFont; OnMouseMove and OnMouseLeave update it.
    /// </summary>
    private ProcessLink hotTrackedLink;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// The scrollbar starts hidden and docked right, and each change of its value reruns the
    /// layout. Colours and the header border pen come from BPTheme.Default.
    /// </summary>
    public ProcessLinkList()
    {
      this.links = new Dictionary<string, SortedList<string, ProcessLink>>();
      this.linkRects = new Dictionary<ProcessLink, Rectangle>();
      this.categoryRects = new Dictionary<string, Rectangle>();
      this.categoryOrder = new string[0];
      this.InitializeComponent();
      this.flags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
      this.DoubleBuffered = true;
      this.scrollbar = new VScrollBar();
      this.scrollbar.Visible = false;
      this.scrollbar.Dock = DockStyle.Right;
      this.scrollbar.ValueChanged += new EventHandler(this.Scrollbar_ValueChanged);
      this.Controls.Add(scrollbar);
      this.hotLinkFont = new Font(this.Font, FontStyle.Regular);
      this.categoryFont = new Font(this.Font, FontStyle.Bold);
      this.linkColor = BPTheme.Default.ProcessListLinkColor;
      this.BackColor = BPTheme.Default.ProcessListBackColor;
      this.ForeColor = BPTheme.Default.ProcessListCategoryTextColor;
      this.categoryBackColor = BPTheme.Default.ProcessListCategoryBackColor;
      this.categoryGradientColor = BPTheme.Default.ProcessListCategoryGradientColor;
      this.categoryBorderPen = new Pen(BPTheme.Default.ProcessListCategoryBorderColor);
      this.DoubleBuffered = true;
      this.disableTooltips = true;
    }

    /// <summary>
    /// Scrolling recomputes every rectangle with the new offset instead of moving pixels.
    /// </summary>
    private void Scrollbar_ValueChanged(object sender, System.EventArgs e)
    {
      this.UpdatePositions();
    }

    /// <summary>
    /// Only stored here; the order takes effect on the next SetProcesses call.
    /// </summary>
    public string[] CategoryOrder
    {
      get => this.categoryOrder;
      set => this.categoryOrder = value;
    }

    /// <summary>
    /// Whether the processes of the application's own categories (those of CategoryOrder) are listed
    /// together under the default category, the custom categories apart; read by SetProcesses.
    /// </summary>
    public bool UseMasterCategory { get; set; }

    /// <summary>
    /// Lists the process types as links, sorted by name under their categories; the categories named in
    /// CategoryOrder come first, in that order, the others after them. A type without a category goes
    /// under the default one. Each type's description and before/after images become its tooltip.
    /// </summary>
    public void SetProcesses(List<Type> processes)
    {
      // Everything from the previous call is dropped: links, rectangles, selection, hover and
      // registered tooltips. ClearToolTips also disposes the images those tooltips held.
      this.suspendLayout = true;
      this.links.Clear();
      this.linkRects.Clear();
      this.categoryRects.Clear();
      this.selectedLink = null;
      this.hotTrackedLink = null;
      // The first use of ToolTip creates the tooltip and its timer. OnMouseMove does nothing with
      // tooltips until that timer exists.
      this.ToolTip.ClearToolTips();
      // Preset categories are created empty up front so they enter the dictionary, and so are
      // drawn, before any category found on a type.
      foreach (string category in this.categoryOrder)
      {
        this.links[category] = new SortedList<string, ProcessLink>();
      }
      foreach (Type processType in processes)
      {
        DisplayNameAttribute displayNameAttr = AttributeHelper.GetAttribute<DisplayNameAttribute>(processType);
        // Falls back to the type's short name when the display name attribute is absent or empty.
        string text = displayNameAttr != null && !string.IsNullOrEmpty(displayNameAttr.DisplayName) ? displayNameAttr.DisplayName : processType.Name;
        DescriptionAttribute descriptionAttr = AttributeHelper.GetAttribute<DescriptionAttribute>(processType);
        string description = descriptionAttr != null ? descriptionAttr.Description : string.Empty;
        BitmapAttribute bitmapAttr = AttributeHelper.GetAttribute<BitmapAttribute>(processType);
        BeforeProcessImageAttribute beforeAttr = AttributeHelper.GetAttribute<BeforeProcessImageAttribute>(processType);
        AfterProcessImageAttribute afterAttr = AttributeHelper.GetAttribute<AfterProcessImageAttribute>(processType);
        // The tooltip is keyed by the type's full name, the same key ToolTipTimer_Tick later
        // passes to Show. A later type with the same full name replaces the earlier entry.
        this.ToolTip.SetToolTip(processType.FullName, description, beforeAttr != null ? beforeAttr.Image : null, afterAttr != null ? afterAttr.Image : null);

        List<string> categories = new List<string>();
        // Empty names are skipped and repeats dropped, so the attributes "Filters", "" and
        // "Filters" yield just "Filters".
        CategoryAttribute[] categoryAttrs = AttributeHelper.GetAttributes<CategoryAttribute>(processType, false);
        if (categoryAttrs != null)
        {
          foreach (CategoryAttribute categoryAttr in categoryAttrs)
          {
            if (!string.IsNullOrEmpty(categoryAttr.Category) && !categories.Contains(categoryAttr.Category))
              categories.Add(categoryAttr.Category);
          }
        }
        // In master mode every preset category is replaced by the default category and duplicates
        // are collapsed. Example: A, B and Custom, with A and B in CategoryOrder, become Default,
        // Default, Custom, then Default and Custom. The preset categories stay empty and are
        // removed below.
        if (this.UseMasterCategory && this.categoryOrder != null)
        {
          for (int i = 0; i < categories.Count; i++)
          {
            if (Array.IndexOf(this.categoryOrder, categories[i]) >= 0)
              categories[i] = Resources.ProcessList_DefaultCategory;
          }
          categories = new List<string>(new HashSet<string>(categories));
        }
        // A type with no usable category goes under the default category.
        if (categories.Count == 0)
          categories.Add(Resources.ProcessList_DefaultCategory);
        foreach (string category in categories)
        {
          SortedList<string, ProcessLink> categoryLinks;
          if (!this.links.TryGetValue(category, out categoryLinks))
          {
            categoryLinks = new SortedList<string, ProcessLink>();
            this.links[category] = categoryLinks;
          }
          // Display text is the key within a category, so of two types with the same text in one
          // category only the first is kept.
          if (!categoryLinks.ContainsKey(text))
            categoryLinks.Add(text, new ProcessLink(this, processType.AssemblyQualifiedName, text, bitmapAttr != null ? bitmapAttr.Image : null, description, processType));
        }
      }
      // Drops the preset categories that received no link, so no empty header is drawn.
      foreach (string category in this.categoryOrder)
      {
        if (this.links[category].Count == 0)
          this.links.Remove(category);
      }
      // Seeds a header rectangle for every remaining category, which UpdateSizes and
      // UpdatePositions then update in place.
      foreach (string category in this.links.Keys)
      {
        this.categoryRects[category] = Rectangle.Empty;
      }
      // The layout has to be unsuspended and marked initialized before UpdateSizes repaints, or
      // the paint would be skipped.
      this.suspendLayout = false;
      this.initialized = true;
      this.UpdateSizes();
    }

    /// <summary>
    /// The width available to content. Showing the scrollbar narrows it, which changes text
    /// wrapping and forces a remeasure.
    /// </summary>
    public int ClientWidth => this.Width - (this.scrollbar.Visible ? this.scrollbar.Width : 0);

    /// <summary>
    /// The full layout pass. Each header is measured with the bold category font at the client
    /// width, keeping its current location, then each link recomputes its height, and finally
    /// UpdatePositions places everything. OnResize runs this only when the width changes.
    /// </summary>
    private void UpdateSizes()
    {
      if (this.links == null)
      {
        return;
      }

      foreach (KeyValuePair<string, SortedList<string, ProcessLink>> pair1 in this.links)
      {
        int height = TextRenderer.MeasureText(pair1.Key, this.categoryFont, new Size(this.ClientWidth, int.MaxValue), this.LinkFlags).Height;
        this.categoryRects[pair1.Key] = new Rectangle(this.categoryRects[pair1.Key].Location, new Size(this.ClientWidth, height));
        foreach (KeyValuePair<string, ProcessLink> pair2 in pair1.Value)
        {
          pair2.Value.UpdateHeight();
        }
      }
      this.UpdatePositions();
    }

    /// <summary>
    /// Stacks the content downwards from the scroll offset: 4 px top margin, then the header and 4
    /// px. Each link adds a 4 px gap plus its height, and each category ends with 8 px. Example at
    /// offset 0, with a 15 px header and two 16 px links: header at y=4, links at 27 and 47, next
    /// header at 71.
    /// </summary>
    private void UpdatePositions()
    {
      if (this.scrollbar == null)
      {
        return;
      }

      int y = -this.scrollbar.Value + 4;
      int scrollbarWidth = this.scrollbar.Visible ? this.scrollbar.Width : 0;
      foreach (KeyValuePair<string, SortedList<string, ProcessLink>> link in this.links)
      {
        // Right to left, the scrollbar docks left, so headers start after its width.
        int categoryLeft = this.RightToLeft == RightToLeft.No ? 0 : scrollbarWidth;
        this.categoryRects[link.Key] = new Rectangle(new Point(categoryLeft, y), this.categoryRects[link.Key].Size);
        y += this.categoryRects[link.Key].Height;
        y += 4;
        foreach (KeyValuePair<string, ProcessLink> pair in link.Value)
        {
          int imageWidth = pair.Value.Image != null ? pair.Value.Image.Width : 0;
          y += 4;
          // Left to right, the row starts after the indent and the image. Right to left, it starts
          // at the scrollbar edge, and the right-aligned flags keep the text clear of the image on
          // the right.
          int linkLeft = (this.RightToLeft == RightToLeft.No ? 6 + imageWidth : scrollbarWidth);
          this.linkRects[pair.Value] = new Rectangle(linkLeft, y, this.Width - 6 - imageWidth - scrollbarWidth, pair.Value.Height);
          y += pair.Value.Height;
        }
        y += 8;
      }
      // y now holds the full content height, independent of the scroll offset. LargeChange equals
      // the client height, so the highest reachable Value is Maximum - LargeChange + 1; with 500
      // px of content in a 300 px control, Value runs from 0 to 201.
      y += this.scrollbar.Value;
      // Content taller than the control needs the scrollbar. Showing or hiding it changes
      // ClientWidth, so UpdateSizes remeasures and comes back here once; by then visibility
      // already matches, so nothing toggles again. Value is reset to 0 so the content restarts at
      // the top. The check after setting Visible skips the remeasure while the control itself is
      // not shown, because Visible then still reads false.
      if (y > this.Height)
      {
        this.scrollbar.LargeChange = this.Height;
        this.scrollbar.Maximum = y;
        if (!this.scrollbar.Visible)
        {
          this.scrollbar.Value = 0;
          this.scrollbar.Visible = true;
          if (this.scrollbar.Visible)
          {
            this.UpdateSizes();
          }
        }
      }
      else
      {
        if (this.scrollbar.Visible)
        {
          this.scrollbar.Value = 0;
          this.scrollbar.Visible = false;
          if (!this.scrollbar.Visible)
          {
            this.UpdateSizes();
          }
        }
      }
      // Repaints at once so the new rectangles are drawn before the next input event.
      this.Refresh();
    }

    public TextFormatFlags LinkFlags => this.flags;

    /// <summary>
    /// Links are measured and drawn with the control's own Font; ProcessLink reads it through this
    /// property.
    /// </summary>
    public Font LinkFont => this.Font;

    /// <summary>
    /// Repaints only on a real change and not while SetProcesses is rebuilding.
    /// </summary>
    public ProcessLink SelectedLink
    {
      get => this.selectedLink;
      set
      {
        if (this.selectedLink != value)
        {
          this.selectedLink = value;
          if (!this.suspendLayout)
          {
            this.Refresh();
          }
        }
      }
    }

    /// <summary>
    /// Created on first use together with a 500 ms hover timer. The right-to-left setting is copied
    /// only at that moment.
    /// </summary>
    private ProcessLinkToolTip ToolTip
    {
      get
      {
        if (this.tooltip == null)
        {
          this.tooltip = new ProcessLinkToolTip();
          this.tooltip.RightToLeft = this.RightToLeft == RightToLeft.Yes;
          this.tooltipTimer = new Timer();
          this.tooltipTimer.Interval = 500;
          this.tooltipTimer.Tick += new EventHandler(this.ToolTipTimer_Tick);
        }
        return this.tooltip;
      }
    }

    /// <summary>
    /// Turning tooltips off stops a pending hover timer; it does not hide a tooltip already on
    /// screen.
    /// </summary>
    public bool DisableToolTips
    {
      get => this.disableTooltips;
      set
      {
        this.disableTooltips = value;
        if (this.disableTooltips && this.tooltipTimer != null)
        {
          this.tooltipTimer.Stop();
        }
      }
    }

    /// <summary>
    /// The timer fires once per hover. It hit-tests again at the current cursor position, so the
    /// tooltip only appears if the mouse is still over a link, and places it 21 px below the
    /// cursor.
    /// </summary>
    private void ToolTipTimer_Tick(object sender, System.EventArgs e)
    {
      this.tooltipTimer.Stop();
      Point client = this.PointToClient(System.Windows.Forms.Cursor.Position);
      ProcessLink linkAtPoint = this.GetLinkAtPoint(client);
      if (linkAtPoint != null && !this.disableTooltips)
      {
        this.ToolTip.Show(linkAtPoint.Type.FullName, this, new Point(client.X, client.Y + 21));
      }
    }

    /// <summary>
    /// Flattens all links in drawing order and steps one place with wraparound. With 5 links,
    /// forward from index 4 goes to 0, and forward with no selection (index -1) goes to 0. With
    /// fewer than two links nothing changes.
    /// </summary>
    private void SelectNextLink(bool forward)
    {
      List<ProcessLink> processLinkList = new List<ProcessLink>();
      foreach (KeyValuePair<string, SortedList<string, ProcessLink>> link in this.links)
      {
        foreach (KeyValuePair<string, ProcessLink> pair in link.Value)
        {
          processLinkList.Add(pair.Value);
        }
      }
      if (processLinkList.Count <= 1)
      {
        return;
      }

      int index = processLinkList.IndexOf(this.SelectedLink);
      int nextIndex = forward ? (index + 1) % processLinkList.Count : (index - 1 + processLinkList.Count) % processLinkList.Count;
      this.SelectedLink = processLinkList[nextIndex];
    }

    /// <summary>
    /// Draws each category header and then its links, all from the rectangles computed by
    /// UpdatePositions.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (!this.initialized)
      {
        return;
      }

      foreach (KeyValuePair<string, SortedList<string, ProcessLink>> link in this.links)
      {
        // The header background reaches 4 px above and below the measured header text, so it fills
        // the 4 px spacing on both sides.
        Rectangle rect = new Rectangle(this.categoryRects[link.Key].X, this.categoryRects[link.Key].Y - 4, this.categoryRects[link.Key].Width, this.categoryRects[link.Key].Height + 8);
        using (Brush brush = new LinearGradientBrush(new Rectangle(rect.X, rect.Y - 1, rect.Width, rect.Height + 1), this.categoryBackColor, this.categoryGradientColor, LinearGradientMode.Vertical))
        {
          e.Graphics.FillRectangle(brush, rect);
        }
        // The border is drawn only when the themed pen colour is not Transparent.
        if (this.categoryBorderPen.Color != Color.Transparent)
        {
          e.Graphics.DrawRectangle(this.categoryBorderPen, new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1));
        }
        TextRenderer.DrawText(e.Graphics, link.Key, this.categoryFont, this.categoryRects[link.Key], this.ForeColor, this.flags);
        foreach (KeyValuePair<string, ProcessLink> pair in link.Value)
        {
          ProcessLink processLink = pair.Value;
          // The hovered link is drawn with hotLinkFont and all others with the control font.
          Font font = this.hotTrackedLink != processLink ? this.Font : this.hotLinkFont;
          if (processLink.Image != null)
          {
            // The image sits 6 px from the left edge, or from the full right edge right to left,
            // vertically centred in the row. HitTest computes the same box, and the two must stay
            // identical.
            int x = this.RightToLeft == RightToLeft.No ? 6 : this.Width - processLink.Image.Width - 6;
            e.Graphics.DrawImage(processLink.Image, x, this.linkRects[processLink].Y + (this.linkRects[processLink].Height - processLink.Image.Height) / 2);
            TextRenderer.DrawText(e.Graphics, processLink.Text, font, this.linkRects[processLink], this.linkColor, this.flags);
          }
          else
          {
            TextRenderer.DrawText(e.Graphics, processLink.Text, font, this.linkRects[processLink], this.linkColor, this.flags);
          }
        }
      }
    }

    /// <summary>
    /// Grows a rectangle by 1 px on each side, so invalidating a focused row also covers anything
    /// drawn just outside it.
    /// </summary>
    private Rectangle InflatedRectangle(Rectangle rect) => new Rectangle(rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);

    /// <summary>
    /// A zero width or height skips the layout and leaves the stored sizes untouched. Otherwise a
    /// width change remeasures everything, because wrapping depends on it, while a height-only
    /// change just repositions, because it can only affect the scrollbar. Example: 200x300 to
    /// 200x250 runs UpdatePositions and raises HeightChanged with 300 and 250.
    /// </summary>
    protected override void OnResize(System.EventArgs e)
    {
      if (this.Width == 0 || this.Height == 0)
      {
        base.OnResize(e);
      }
      else
      {
        if (this.previousWidth != this.Width)
        {
          this.UpdateSizes();
        }
        else
        {
          this.UpdatePositions();
        }

        if (this.HeightChanged != null && this.previousHeight != this.Height)
        {
          this.HeightChanged(this, new ChangedEventArgs<int>(this.previousHeight, this.Height));
        }

        if (this.WidthChanged != null && this.previousWidth != this.Width)
        {
          this.WidthChanged(this, new ChangedEventArgs<int>(this.previousWidth, this.Width));
        }

        // The stored sizes are updated only after both events have been raised with the old
        // values.
        this.previousHeight = this.Height;
        this.previousWidth = this.Width;
        base.OnResize(e);
      }
    }

    /// <summary>
    /// Moves the scrollbar to the reading-end side and right-aligns the text. Only the positions
    /// are recomputed; the heights are kept.
    /// </summary>
    protected override void OnRightToLeftChanged(System.EventArgs e)
    {
      base.OnRightToLeftChanged(e);
      if (this.RightToLeft == RightToLeft.Yes)
      {
        this.scrollbar.Dock = DockStyle.Left;
        this.flags |= TextFormatFlags.Right;
        this.flags |= TextFormatFlags.RightToLeft;
      }
      else
      {
        this.scrollbar.Dock = DockStyle.Right;
        this.flags &= ~TextFormatFlags.Right;
        this.flags &= ~TextFormatFlags.RightToLeft;
      }
      this.UpdatePositions();
    }

    /// <summary>
    /// A left click on a link selects it and invokes the command registered as "Action.AddProcess"
    /// with the link's process type.
    /// </summary>
    protected override void OnMouseClick(MouseEventArgs e)
    {
      base.OnClick(e);
      if (e.Button == MouseButtons.Left)
      {
        ProcessLink linkAtPoint = this.GetLinkAtPoint(e.Location);
        if (linkAtPoint != null)
        {
          this.SelectedLink = linkAtPoint;
          BaseProject.CommandManager["Action.AddProcess"].Click(this, this.SelectedLink.Type, Obnevio.Project.Design.CommandSource.Unknown);
        }
      }
    }

    /// <summary>
    /// Hot tracking: when the link under the mouse changes, both the old and the new rows are
    /// invalidated so their fonts switch, and the cursor shows a hand over a link.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      ProcessLink hotTrackedLink = this.hotTrackedLink;
      this.hotTrackedLink = this.GetLinkAtPoint(e.Location);
      if (this.hotTrackedLink != hotTrackedLink)
      {
        if (hotTrackedLink != null)
        {
          this.Invalidate(this.linkRects[hotTrackedLink]);
        }
        if (this.hotTrackedLink != null)
        {
          this.Invalidate(this.linkRects[this.hotTrackedLink]);
        }
      }
      this.Cursor = this.hotTrackedLink != null ? Cursors.Hand : Cursors.Default;
      if (this.tooltipTimer == null || this.disableTooltips)
      {
        return;
      }

      // Moving onto a different link, or off all links, hides any tooltip and starts the hover
      // timer.
      if (this.hotTrackedLink != hotTrackedLink)
      {
        this.ToolTip.Hide(this);
      }
      if (this.hotTrackedLink != hotTrackedLink)
      {
        this.tooltipTimer.Start();
      }
      else
      {
        // Moving within the same link restarts a running timer, so the tooltip waits until the
        // mouse has rested 500 ms. Once the tooltip has fired, the timer is stopped and further
        // moves leave it alone.
        if (!this.tooltipTimer.Enabled)
        {
          return;
        }

        this.tooltipTimer.Stop();
        this.tooltipTimer.Start();
      }
    }

    /// <summary>
    /// Clears the hover, repaints the row that was hot, stops a pending tooltip and hides a shown
    /// one.
    /// </summary>
    protected override void OnMouseLeave(System.EventArgs e)
    {
      base.OnMouseLeave(e);
      if (this.hotTrackedLink != null)
      {
        ProcessLink link = this.hotTrackedLink;
        this.hotTrackedLink = null;
        this.Invalidate(this.linkRects[link]);
      }
      if (this.tooltipTimer != null)
      {
        this.tooltipTimer.Stop();
        this.ToolTip.Hide(this);
      }
      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Down or Right selects the next link and Up or Left the previous one, with wraparound. Return
    /// creates a process of the selected type through the current item's factory and adds it to
    /// that item; Return is consumed even with no selection. Every other key goes to the base
    /// class.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
      if (keyData == Keys.Down || keyData == Keys.Right)
      {
        this.SelectNextLink(true);
        return true;
      }

      if (keyData == Keys.Up || keyData == Keys.Left)
      {
        this.SelectNextLink(false);
        return true;
      }

      if (keyData != Keys.Return)
      {
        return base.ProcessDialogKey(keyData);
      }

      if (this.SelectedLink != null)
      {
        // The current item is cast to ProcessList, so Return relies on that being the current
        // item's type.
        ProcessProxy proxy = ((ProcessList) BPManager.Instance.CurrentItem).Factory.CreateProcess(this.SelectedLink.Type) as ProcessProxy;
        BPManager.Instance.ItemProcessor.AddItem(BPManager.Instance.CurrentItem, proxy);
      }
      return true;
    }

    /// <summary>
    /// Getting or losing focus repaints the selected row plus a 1 px margin.
    /// </summary>
    protected override void OnGotFocus(System.EventArgs e)
    {
      base.OnGotFocus(e);
      if (this.SelectedLink == null)
      {
        return;
      }

      this.Invalidate(this.InflatedRectangle(this.linkRects[this.SelectedLink]));
    }

    protected override void OnLostFocus(System.EventArgs e)
    {
      base.OnLostFocus(e);
      if (this.SelectedLink == null)
      {
        return;
      }

      this.Invalidate(this.InflatedRectangle(this.linkRects[this.SelectedLink]));
    }

    /// <summary>
    /// Returns the first link in drawing order whose image or text contains the point, or null.
    /// </summary>
    private ProcessLink GetLinkAtPoint(Point p)
    {
      foreach (KeyValuePair<string, SortedList<string, ProcessLink>> link in this.links)
      {
        foreach (KeyValuePair<string, ProcessLink> pair in link.Value)
        {
          if (this.HitTest(p, pair.Value))
          {
            return pair.Value;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Hits either the image box, placed as in OnPaint, or a strip with the text extent's
    /// horizontal span and the row's full height. The blank area beside short text does not count.
    /// </summary>
    private bool HitTest(Point location, ProcessLink link)
    {
      if (link.Image != null)
      {
        int x = this.RightToLeft == RightToLeft.No ? 6 : this.Width - link.Image.Width - 6;
        int y = this.linkRects[link].Y + (link.Height - link.Image.Height) / 2;
        Rectangle rectangle = new Rectangle(x, y, link.Image.Width, link.Image.Height);
        if (rectangle.Contains(location))
        {
          return true;
        }
      }
      // TextExtent comes from UpdateHeight and holds no scroll offset, so only its X and width are
      // taken; the vertical span comes from the scrolled row rectangle.
      Rectangle rectangle1 = new Rectangle(link.TextExtent.X, this.linkRects[link].Location.Y, link.TextExtent.Width, this.linkRects[link].Height);
      return rectangle1.Contains(location);
    }

    public event EventHandler<ChangedEventArgs<int>> HeightChanged;

    public event EventHandler<ChangedEventArgs<int>> WidthChanged;

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (ProcessLinkList));
      this.SuspendLayout();
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Name = "ProcessLinkList";
      this.ResumeLayout(false);
    }

    int IResizableHeight.Height
    {
      get => this.Height;
      set => this.Height = value;
    }

    int IResizableWidth.Width
    {
      get => this.Width;
      set => this.Width = value;
    }
  }

  /// <summary>
  /// An owner-drawn tooltip whose content is registered per id. Show records the id in current,
  /// Popup sizes the window from that entry, and Draw paints it.
  /// </summary>
  public class ProcessLinkToolTip : ToolTip
  {
    private bool rightToLeft;
    /// <summary>
    /// Layout metrics in pixels. With the defaults the width is 8+68+13+68+8 = 165.
    /// </summary>
    private Size imageSize = new Size(68, 88);
    private Padding padding = new Padding(8, 6, 8, 6);
    private int centerSpace = 13;
    private int imageToTextSpace = 6;
    private int headerToImageSpace = 2;
    private Font font;
    private TextFormatFlags flags;
    private Dictionary<string, ProcessLinkToolTipInfo> registeredToolTips;
    /// <summary>
    /// The id passed to the last Show call; Popup and Draw look the content up by it.
    /// </summary>
    private string current;

    public ProcessLinkToolTip()
    {
      this.OwnerDraw = true;
      this.Popup += new PopupEventHandler(this.ProcessLinkToolTip_Popup);
      this.Draw += new DrawToolTipEventHandler(this.ProcessLinkToolTip_Draw);
      this.registeredToolTips = new Dictionary<string, ProcessLinkToolTipInfo>();
      this.flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.font != null && !this.font.IsSystemFont)
      {
        this.font.Dispose();
        this.font = null;
      }
      base.Dispose(disposing);
    }

    public Size ImageSize
    {
      get => this.imageSize;
      set => this.imageSize = value;
    }

    public bool RightToLeft
    {
      get => this.rightToLeft;
      set => this.rightToLeft = value;
    }

    /// <summary>
    /// A later registration for the same id replaces the earlier one.
    /// </summary>
    public void SetToolTip(string id, string description, Image beforeImage, Image afterImage)
    {
      if (!this.registeredToolTips.ContainsKey(id))
      {
        this.registeredToolTips.Add(id, new ProcessLinkToolTipInfo(description, beforeImage, afterImage));
      }
      else
      {
        this.registeredToolTips[id] = new ProcessLinkToolTipInfo(description, beforeImage, afterImage);
      }
    }

    /// <summary>
    /// Disposes the images of every entry before emptying the table. Images handed to SetToolTip
    /// therefore belong to this tooltip afterwards.
    /// </summary>
    public void ClearToolTips()
    {
      foreach (KeyValuePair<string, ProcessLinkToolTipInfo> registeredToolTip in this.registeredToolTips)
      {
        registeredToolTip.Value.Dispose();
      }
      this.registeredToolTips.Clear();
    }

    /// <summary>
    /// Unknown ids are ignored. The id is also passed as the tooltip text, but Popup and Draw look
    /// up the content through current.
    /// </summary>
    public void Show(string id, IWin32Window window, Point point)
    {
      if (!this.registeredToolTips.ContainsKey(id))
      {
        return;
      }

      this.current = id;
      base.Show(id, window, point);
    }

    private TextFormatFlags Flags => !this.rightToLeft ? this.flags : this.flags | TextFormatFlags.RightToLeft;

    /// <summary>
    /// Created on first use from the system small caption font.
    /// </summary>
    private Font Font
    {
      get
      {
        if (this.font == null)
        {
          this.font = new Font(SystemFonts.SmallCaptionFont, FontStyle.Regular);
        }
        return this.font;
      }
    }

    /// <summary>
    /// The width is fixed by two images side by side, whatever the content.
    /// </summary>
    private int ToolTipWidth => 0 + this.padding.Left + this.ImageSize.Width + this.centerSpace + this.ImageSize.Width + this.padding.Right;

    /// <summary>
    /// Cancels when the id is unknown or the entry has neither text nor an image. The height adds
    /// padding, the image and 6 px of spacing, the wrapped text, and a label row when both images
    /// are present. Example: text measuring 30 px with both images and a 13 px font gives
    /// 6+88+6+30+6+13+2 = 151, so the size is 165x151.
    /// </summary>
    private void ProcessLinkToolTip_Popup(object sender, PopupEventArgs e)
    {
      if (!this.registeredToolTips.ContainsKey(this.current))
      {
        e.Cancel = true;
      }
      else
      {
        ProcessLinkToolTipInfo registeredToolTip = this.registeredToolTips[this.current];
        int toolTipHeight = 0;
        if (string.IsNullOrEmpty(registeredToolTip.Description))
        {
          if (!registeredToolTip.HasImage)
          {
            e.Cancel = true;
          }
          else
          {
            toolTipHeight = this.padding.Top + this.ImageSize.Height + this.padding.Bottom;
          }
        }
        else
        {
          // The text wraps at the tooltip width minus the horizontal padding: 165-16 = 149 px.
          int height = TextRenderer.MeasureText(registeredToolTip.Description, this.Font, new Size(this.ToolTipWidth - this.padding.Horizontal, int.MaxValue), this.Flags).Height;
          if (!registeredToolTip.HasImage)
          {
            toolTipHeight = this.padding.Top + height + this.padding.Bottom;
          }
          else
          {
            toolTipHeight = this.padding.Top + this.ImageSize.Height + this.imageToTextSpace + height + this.padding.Bottom;
          }
        }
        if (registeredToolTip.BeforeImage != null && registeredToolTip.AfterImage != null)
        {
          toolTipHeight += this.Font.Height + this.headerToImageSpace;
        }
        e.ToolTipSize = new Size(this.ToolTipWidth, toolTipHeight);
      }
    }

    /// <summary>
    /// Without images only the wrapped text is drawn. With one image, it is centred with a 1 px
    /// black frame. With both, the images sit side by side under "before" and "after" labels with
    /// an arrow in the gap, and the description follows below.
    /// </summary>
    private void ProcessLinkToolTip_Draw(object sender, DrawToolTipEventArgs e)
    {
      e.DrawBackground();
      e.DrawBorder();
      ProcessLinkToolTipInfo registeredToolTip = this.registeredToolTips[this.current];
      if (!registeredToolTip.HasImage)
      {
        TextRenderer.DrawText(e.Graphics, registeredToolTip.Description, this.Font, new Rectangle(this.padding.Left, this.padding.Top, e.Bounds.Width - this.padding.Horizontal, e.Bounds.Height - this.padding.Vertical), this.ForeColor, this.Flags);
      }
      else
      {
        bool hasBothImages = registeredToolTip.AfterImage != null && registeredToolTip.BeforeImage != null;
        if (!hasBothImages)
        {
          Image image = registeredToolTip.AfterImage == null ? registeredToolTip.BeforeImage : registeredToolTip.AfterImage;
          Rectangle rectangle = new Rectangle((e.Bounds.Width - this.ImageSize.Width) / 2, this.padding.Top, this.ImageSize.Width, this.ImageSize.Height);
          e.Graphics.DrawRectangle(Pens.Black, rectangle.X - 1, rectangle.Y - 1, rectangle.Width + 1, rectangle.Height + 1);
          // Images are not scaled: a larger one is cropped to the 68x88 box.
          e.Graphics.DrawImageUnscaledAndClipped(image, rectangle);
        }
        else
        {
          Rectangle rectangle1 = new Rectangle(this.padding.Left, this.padding.Top + this.Font.Height + this.headerToImageSpace, this.ImageSize.Width, this.ImageSize.Height);
          e.Graphics.DrawRectangle(Pens.Black, rectangle1.X - 1, rectangle1.Y - 1, rectangle1.Width + 1, rectangle1.Height + 1);
          // Right to left, the two images swap sides, so the "before" image stays on the
          // reading-start side.
          e.Graphics.DrawImageUnscaledAndClipped(this.rightToLeft ? registeredToolTip.AfterImage : registeredToolTip.BeforeImage, rectangle1);
          Rectangle rectangle2 = new Rectangle(this.padding.Left + this.ImageSize.Width + this.centerSpace, this.padding.Top + this.Font.Height + this.headerToImageSpace, this.ImageSize.Width, this.ImageSize.Height);
          e.Graphics.DrawRectangle(Pens.Black, rectangle2.X - 1, rectangle2.Y - 1, rectangle2.Width + 1, rectangle2.Height + 1);
          e.Graphics.DrawImageUnscaledAndClipped(this.rightToLeft ? registeredToolTip.BeforeImage : registeredToolTip.AfterImage, rectangle2);
          // The arrow is half the gap wide and twice that tall, centred between the images. With
          // defaults and a 13 px font it is 6x12 at left 79, top 59; left to right its points are
          // (80,59), (80,71) and (86,65), pointing right.
          int arrowWidth = this.centerSpace / 2;
          int arrowHeight = arrowWidth * 2;
          int arrowLeft = this.padding.Left + this.ImageSize.Width + (this.centerSpace - arrowWidth) / 2;
          int arrowTop = this.padding.Top + this.Font.Height + this.headerToImageSpace + (this.ImageSize.Height - arrowHeight) / 2;
          Point[] points = new Point[0];
          if (this.rightToLeft)
          {
            points = new Point[3]
                     {
                       new Point(arrowLeft + arrowWidth, arrowTop),
                       new Point(arrowLeft + arrowWidth, arrowTop + arrowHeight),
                       new Point(arrowLeft, arrowTop + arrowHeight / 2)
                     };
          }
          else
          {
            points = new Point[3]
                     {
                       new Point(arrowLeft + 1, arrowTop),
                       new Point(arrowLeft + 1, arrowTop + arrowHeight),
                       new Point(arrowLeft + arrowWidth + 1, arrowTop + arrowHeight / 2)
                     };
          }
          e.Graphics.FillPolygon(Brushes.Black, points);
          // Labels are single-line and cut with an ellipsis to the image width.
          TextRenderer.DrawText(e.Graphics, this.rightToLeft ? Resources.Process_After : Resources.Process_Before, this.Font, new Rectangle(this.padding.Left, this.padding.Top, this.ImageSize.Width, this.Font.Height), this.ForeColor, this.Flags | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
          TextRenderer.DrawText(e.Graphics, this.rightToLeft ? Resources.Process_Before : Resources.Process_After, this.Font, new Rectangle(this.padding.Left + this.ImageSize.Width + this.centerSpace, this.padding.Top, this.ImageSize.Width, this.Font.Height), this.ForeColor, this.Flags | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
        }
        if (string.IsNullOrEmpty(registeredToolTip.Description))
        {
          return;
        }

        // The text starts below the images and, when there are two, their label row. Both images
        // and a 13 px font give 6+13+2+88+6 = 115.
        int textTop = this.padding.Top + (hasBothImages ? this.Font.Height + this.headerToImageSpace : 0) + this.ImageSize.Height + this.imageToTextSpace;
        TextRenderer.DrawText(e.Graphics, registeredToolTip.Description, this.Font, new Rectangle(this.padding.Left, textTop, e.Bounds.Width - this.padding.Horizontal, e.Bounds.Height - textTop), this.ForeColor, this.Flags);
      }
    }

    /// <summary>
    /// Holds one tooltip's description and images. Dispose releases both images and nulls them, so
    /// a second call does nothing.
    /// </summary>
    private class ProcessLinkToolTipInfo : IDisposable
    {
      private string description;
      private Image beforeImage;
      private Image afterImage;

      public ProcessLinkToolTipInfo()
      {
      }

      public ProcessLinkToolTipInfo(string description, Image beforeImage, Image afterImage)
      {
        this.description = description;
        this.beforeImage = beforeImage;
        this.afterImage = afterImage;
      }

      public string Description
      {
        get => this.description;
        set => this.description = value;
      }

      public Image BeforeImage
      {
        get => this.beforeImage;
        set => this.beforeImage = value;
      }

      public Image AfterImage
      {
        get => this.afterImage;
        set => this.afterImage = value;
      }

      public bool HasImage => this.afterImage != null || this.beforeImage != null;

      public void Dispose()
      {
        if (this.beforeImage != null)
        {
          this.beforeImage.Dispose();
          this.beforeImage = null;
        }
        if (this.afterImage == null)
        {
          return;
        }

        this.afterImage.Dispose();
        this.afterImage = null;
      }
    }
  }
}
