using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Obnevio.UI
{
  /// <summary>
  /// TreeView that moves nodes by drag and drop, or copies them when Control is held, with an
  /// optional floating label and a per-node disabled state.
  /// </summary>
  public class DragDropTreeView : TreeView
  {
    /// <summary>
    /// Custom form that renders the dragging icon and drag text
    /// </summary>
    internal class DragForm : Form
    {
      private Label uxLabel;
      private PictureBox uxImage;
      private System.ComponentModel.Container components = null;
      private int border = 0;

      public DragForm()
      {
        InitializeComponents();
      }

      /// <summary>
      /// Display the proper alignment on first show
      /// </summary>
      protected override void OnShown(EventArgs e)
      {
        base.OnShown(e);
        // Layout runs again once the window is shown, so the label's auto-sized width is used
        // rather than the designer size.
        this.UpdateControls();
      }

      protected override void Dispose(bool disposing)
      {
        if (disposing && components != null)
        {
          components.Dispose();
        }
        base.Dispose(disposing);
      }

      /// <summary>
      /// Initialize all controls on drag form
      /// </summary>
      private void InitializeComponents()
      {
        this.components = new System.ComponentModel.Container();
        this.uxLabel = new System.Windows.Forms.Label();
        this.uxImage = new System.Windows.Forms.PictureBox();

        this.SuspendLayout();

        // label
        this.uxLabel.AutoSize = true;
        this.uxLabel.BackColor = System.Drawing.Color.Transparent;
        this.uxLabel.Location = new System.Drawing.Point(18, 2);
        this.uxLabel.Name = "dragText";
        this.uxLabel.Size = new System.Drawing.Size(100, 16);
        this.uxLabel.TabIndex = 0;

        // image
        this.uxImage.Location = new System.Drawing.Point(2, 2);
        this.uxImage.Name = "dragIcon";
        this.uxImage.Size = new System.Drawing.Size(16, 16);
        // AutoSize makes the picture box take the image's size, so DragImage can tell whether a
        // relayout is needed.
        this.uxImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;

        // frmDragForm
        this.BackColor = System.Drawing.SystemColors.Control;
        this.ClientSize = new System.Drawing.Size(100, 20);
        this.Controls.Add(this.uxImage);
        this.Controls.Add(this.uxLabel);
        this.Size = new System.Drawing.Size(115, 16);
        this.FormBorderStyle = FormBorderStyle.None;
        this.Opacity = 0.3;
        this.ShowInTaskbar = false;

        // Mirroring only applies while RightToLeft is Yes, which OnDragOver copies from the tree
        // before showing the form.
        this.RightToLeftLayout = true;

        this.ResumeLayout(false);
      }

      /// <summary>
      /// Setting and getting the drag text
      /// </summary>
      public string DragText
      {
        get { return uxLabel.Text; }
        set
        {
          // Equal text skips the relayout.
          if (uxLabel.Text != value)
          {
            this.uxLabel.Text = value;
            this.UpdateControls();
          }
        }
      }

      /// <summary>
      /// Setting and getting the drag font
      /// </summary>
      public Font DragFont
      {
        get { return uxLabel.Font; }
        set
        {
          if (this.uxLabel.Font != value)
          {
            this.uxLabel.Font = value;
            this.UpdateControls();
          }
        }
      }

      /// <summary>
      /// Setting and getting the drag icon
      /// </summary>
      public Image DragImage
      {
        get { return uxImage.Image; }
        set
        {
          if (this.uxImage.Image != value)
          {
            // The old size is kept so a new image of the same size does not trigger a relayout.
            Size sz = this.uxImage.Size;
            this.uxImage.Image = value;
            if (sz != this.uxImage.Size)
            {
              this.UpdateControls();
            }
          }
        }
      }

      /// <summary>
      /// Update size and position of drag form using the icon and label
      /// </summary>
      private void UpdateControls()
      {
        // realign
        int h = Math.Max(uxImage.Height, uxLabel.Height) + (2 * border);
        // Height is the taller of icon and label, and both are centred in it. For example, with
        // border 0, a 16 px icon and a 13 px label: h = 16, the label's y = ceil(3 / 2) = 2, and w
        // = 16 + label width.
        int w = border + this.uxImage.Width + this.uxLabel.Width + border;
        this.uxImage.Location = new Point(2, (int)Math.Ceiling(((double)(h - uxImage.Height)) / 2));
        this.uxLabel.Location = new Point(uxImage.Right, (int)Math.Ceiling(((double)(h - uxLabel.Height)) / 2));
        this.Size = new Size(w, h);
      }
    }// class - DragForm

    public enum DragCursorTypes
    {
      None,
      Icon,
      Custom,

      // Names other versions of the callers give the same cursors.
      UseStandardCursor = None,
      Move = None,
      UseDragImage = Icon
    }

    /// <summary>
    /// Prefix for the keys of the greyed image copies kept in the ImageList. EnableNode strips
    /// exactly this many characters, so both methods must keep using the same constant.
    /// </summary>
    private const string DISABLED_TEXT = "[Disabled] ";

    // Classes
    private DragForm m_DragForm;
    // Controls
    private Cursor m_dragCursor;
    // Types
    private DragCursorTypes m_DragCursorType;
    // Variables
    private Color m_DragOverNodeForeColor = SystemColors.HighlightText;
    private Color m_DragOverNodeBackColor = SystemColors.Highlight;
    private Brush m_DragOverNodeBackColorBrush;
    private DragDropEffects allowedDragActions = DragDropEffects.Move | DragDropEffects.Copy;
    private int m_DragIconIndex = -1;
    private string m_DragIconKey;
    // Objects
    private TreeNode m_previousNode;
    private TreeNode m_DragNode;

    private List<TreeNode> disabledNodes = new List<TreeNode>();

    public DragDropTreeView()
    {
      this.AllowDrop = true;
      this.m_DragForm = new DragForm();
      this.m_DragForm.DragFont = this.Font;
      this.m_DragForm.BackColor = this.BackColor;
      if (this.DragCursorType == DragCursorTypes.Custom &&
          this.DragCursor != null)
      {
        this.DragCursor = m_dragCursor;
      }
      // Shared brush for drag-over painting. OnDrawNode never disposes it; only the
      // DragOverNodeBackColor setter replaces it.
      this.m_DragOverNodeBackColorBrush = new SolidBrush(m_DragOverNodeBackColor);
      this.HideSelection = true;
      // OnDrawNode is only called once the draw mode is owner-drawn.
      this.DrawMode = TreeViewDrawMode.OwnerDrawText;
    }

    protected override void OnDrawNode(DrawTreeNodeEventArgs e)
    {
      base.OnDrawNode(e);

      // There is nothing to paint for a node whose bounds have zero height.
      if (e.Bounds.Height == 0)
        return;

      // skip default painting
      e.DrawDefault = false;

      // the "drag over node" highlighting, when the user is dragging one TreeNode over another
      bool nodeIsDragOverTarget = e.Node.BackColor != this.BackColor && e.Node.BackColor != Color.Empty;

      // the normal selection hightlight when the TreeNode is selected
      bool nodeIsSelected = (e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected;

      // We want to dim the node text if the node or any of its ancestors are disabled,
      bool shouldDisableNode = ShowNodeDisabled(e.Node);

      // While the label edit box covers the node, the text is left alone. A drop target is
      // recognised only by its BackColor differing from the tree's, so any other code that sets a
      // node's BackColor makes it paint as a drop target.
      if (!e.Node.IsEditing)
      {
        // NoPrefix shows '&' literally instead of as a mnemonic underline.
        TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
        if (this.RightToLeft == RightToLeft.Yes)
          flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;

        // Set the default colors
        Color backColor = SystemColors.Window;
        Color foreColor = SystemColors.ControlText;
        Brush backColorBrush = System.Drawing.SystemBrushes.Window;
        // ForeColor and BackColor overrides
        if (shouldDisableNode)
        {
          // If we're coming in for the selected node, we want the whole row to look disabled
          if (nodeIsSelected)
          {
            foreColor = Color.FromArgb(150, 150, 150);
            backColor = Color.FromArgb(235, 235, 235);
            // This is the only brush created per paint. It is disposed at the end under the same
            // disabled-and-selected condition; every other branch uses system or shared brushes
            // that must not be disposed.
            backColorBrush = new SolidBrush(backColor);
          }
          else
            foreColor = Color.Gray;
        }
        else
        {
          if (nodeIsSelected)
          {
            backColor = System.Drawing.SystemColors.Highlight;
            foreColor = System.Drawing.SystemColors.HighlightText;
            backColorBrush = System.Drawing.SystemBrushes.Highlight;
          }
          else if (nodeIsDragOverTarget)
          {
            backColor = DragOverNodeBackColor;
            foreColor = DragOverNodeForeColor;
            backColorBrush = this.m_DragOverNodeBackColorBrush;
          }
        }

        // Right-to-left mirrors the fill horizontally. For example, with a client width of 200,
        // Left 20 and Width 50, the fill starts at x = 200 - 20 - 50 - 1 = 129.
        Rectangle point = ((int)this.RightToLeft == 0) ? e.Bounds : new Rectangle(this.ClientSize.Width - e.Bounds.Left - e.Bounds.Width - 1, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);

        // Fill the background
        e.Graphics.FillRectangle(backColorBrush, point);

        // Draw the text
        TextRenderer.DrawText(e.Graphics, e.Node.Text, this.Font, e.Bounds, foreColor, backColor, flags);

        //
        // draw node bounding rectangle
        //

        Rectangle backgroundBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width + 1, e.Bounds.Height);

        int backgroundBorderSize = 1;
        // The focus rectangle appears only while the control has focus. Otherwise a
        // window-coloured outline is drawn over the same area, erasing any focus rectangle left
        // from an earlier paint.
        if (this.ContainsFocus & nodeIsSelected)
        {
          if (!shouldDisableNode)
            ControlPaint.DrawFocusRectangle(e.Graphics, backgroundBounds, Color.Yellow, backColor);

          // When the selected node is disabled, ControlPaint's focus rectangle doesn't look good with gray color. Using windows color instead.
          else
          {
            // The width and height are reduced by one because DrawRectangle draws one pixel past
            // the given size.
            e.Graphics.DrawRectangle(SystemPens.Window, backgroundBounds.X, backgroundBounds.Y, backgroundBounds.Width - backgroundBorderSize, backgroundBounds.Height - backgroundBorderSize);
            ControlPaint.DrawFocusRectangle(e.Graphics, backgroundBounds, Color.LightGray, System.Drawing.SystemColors.Window);
          }
        }

        // draw treeview border around treenode
        // Allow the windows behavior of rendering this rectangle whenever the control no longer has focus.
        else
          e.Graphics.DrawRectangle(SystemPens.Window, backgroundBounds.X, backgroundBounds.Y, backgroundBounds.Width - backgroundBorderSize, backgroundBounds.Height - backgroundBorderSize);

        // Used for a selected node, disabled or not
        if (shouldDisableNode && nodeIsSelected)
          backColorBrush.Dispose();
      }
    }

    /// <summary>
    /// Occurs when an item starts being dragged.
    /// </summary>
    public event TreeViewDragItemStartEventHandler DragStart;

    /// <summary>
    /// Occurs when the item is dropped to the drop area.
    /// </summary>
    public event TreeViewDragCompleteEventHandler DragComplete;

    /// <summary>
    /// Occurs when the drag action is cancelled
    /// </summary>
    public event TreeViewDragItemEventHandler DragCancel;

    /// <summary>
    /// Occurs when the treenode is over a new treenode
    /// </summary>
    public event TreeViewDragAllowEventHandler DragOverNewNode;

    // Properties
    /// <summary>
    /// Gets or sets the text that is displayed when dragging
    /// </summary>
    [Browsable(true)]
    public string DragDropText
    {
      get
      {
        return m_DragForm.DragText;
      }
      set
      {
        m_DragForm.DragText = value;
      }
    }

    /// <summary>
    /// Gets or sets the icon that is displayed when dragging. Only used
    /// when DragCursorType is Icon.
    /// </summary>
    [Browsable(true)]
    public int DragIconIndex
    {
      get
      {
        return m_DragIconIndex;
      }
      set
      {
        // A node without an index reports -1. That value is ignored, so the current drag image
        // stays.
        if (value < 0)
          return;
        if (this.ImageList != null &&
            this.ImageList.Images.Count > 0 &&
            this.ImageList.Images[value] != null)
          m_DragForm.DragImage = this.ImageList.Images[value];
        m_DragIconIndex = value;
      }
    }


    /// <summary>
    /// Gets or sets the icon that is displayed when dragging. Only used
    /// when DragCursorType is Icon.
    /// Overrides the DragIconIndex property.
    /// </summary>
    [Browsable(true)]
    public string DragIconKey
    {
      get { return m_DragIconKey; }
      set
      {
        // An empty key is ignored, so the image chosen from DragIconIndex stays.
        if (string.IsNullOrEmpty(value))
          return;
        if (ContainsImage(value))
          this.m_DragForm.DragImage = this.ImageList.Images[value];
        m_DragIconKey = value;
      }
    }

    protected bool ContainsImage(string value)
    {
      return this.ImageList != null && this.ImageList.Images.Count > 0 && this.ImageList.Images[value] != null;
    }

    /// <summary>
    /// Gets or sets the Cursor used when dragging. Only used when 
    /// DragCursorType is Custom
    /// </summary>
    [Browsable(true)]
    public Cursor DragCursor
    {
      get
      {
        return this.m_dragCursor;
      }
      set
      {
        this.m_dragCursor = value;
      }
    }

    /// <summary>
    /// Gets or sets the drag cursor type.
    /// </summary>
    [Browsable(true)]
    public DragCursorTypes DragCursorType
    {
      get
      {
        return m_DragCursorType;
      }
      set
      {
        m_DragCursorType = value;
      }
    }

    /// <summary>
    /// Gets or sets the font used for the drag window.
    /// </summary>
    [Browsable(true)]
    public Font DragDropFont
    {
      get
      {
        return m_DragForm.DragFont;
      }
      set
      {
        m_DragForm.DragFont = value;
      }
    }

    /// <summary>
    /// Gets or sets the opacity of the item that
    /// is being dragged.
    /// </summary>
    [Browsable(true)]
    public double DragNodeOpacity
    {
      get
      {
        return m_DragForm.Opacity;
      }
      set
      {
        m_DragForm.Opacity = value;
      }
    }

    /// <summary>
    /// Gets or sets the background color of the node the item is 
    /// being dragged over.
    /// </summary>
    [Browsable(true)]
    public Color DragOverNodeBackColor
    {
      get
      {
        // An empty colour falls back to the system highlight colour.
        if (m_DragOverNodeBackColor.IsEmpty)
          return SystemColors.Highlight;
        else
          return m_DragOverNodeBackColor;
      }
      set
      {
        // The brush is rebuilt only on a real change, and the old one is disposed first.
        if (m_DragOverNodeBackColor != value)
        {
          m_DragOverNodeBackColor = value;
          if (this.m_DragOverNodeBackColorBrush != null)
            this.m_DragOverNodeBackColorBrush.Dispose();
          this.m_DragOverNodeBackColorBrush = new SolidBrush(m_DragOverNodeBackColor);
        }
      }
    }


    /// <summary>
    /// Gets or sets the foreground color of the node the item is 
    /// being dragged over.
    /// </summary>
    [Browsable(true)]
    public Color DragOverNodeForeColor
    {
      get
      {
        if (m_DragOverNodeForeColor.IsEmpty)
          return SystemColors.HighlightText;
        else
          return m_DragOverNodeForeColor;
      }
      set
      {
        m_DragOverNodeForeColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the allowed actions for when an item gets dropped onto the TreeView.  The default is Move and Copy.
    /// </summary>
    [Browsable(true)]
    public DragDropEffects AllowedDragActions { get => allowedDragActions; set => allowedDragActions = value; }

    [System.Diagnostics.DebuggerStepThrough]
    protected override void WndProc(ref Message m)
    {
      // The background erase is swallowed because OnDrawNode fills each row itself; erasing first
      // would make rows flicker while dragging.
      if (m.Msg == WM.ERASEBKGND) // Supress the wm_eraseBkgrnd message
      {
        m.Msg = 0;
        return;
      }

      base.WndProc(ref m);
    }

    /// <summary>
    /// This only recolours nodes and never updates m_previousNode. Callers must assign
    /// m_previousNode afterwards, or the old target is not restored on the next call. Restored
    /// colours are the tree's, not the node's earlier ones.
    /// </summary>
    private void HighlightNode(TreeNode treeNode)
    {
      // if we're highlighting an already-highlighted node, don't do anything.
      // if we're highlighting a different node, and had a different node
      // highlighted previously, unhighlight that node, then highlight the new one.
      if (m_previousNode != treeNode)
      {
        if (m_previousNode != null)
        {
          m_previousNode.BackColor = this.BackColor;
          m_previousNode.ForeColor = this.ForeColor;
        }
        if (treeNode != null)
        {
          treeNode.BackColor = DragOverNodeBackColor;
          treeNode.ForeColor = DragOverNodeForeColor;
        }
      }
    }

    protected override void OnItemDrag(ItemDragEventArgs e)
    {
      // determine which treeview node is being dragged, and if we're allowed to drag it
      m_DragNode = (TreeNode)e.Item;
      // Cleared so the first DragOver highlights its node.
      m_previousNode = null;
      DataObject data;
      if (DragStart != null)
      {
        TreeViewDragItemStartEventArgs valueArgs = new TreeViewDragItemStartEventArgs();
        valueArgs.Node = m_DragNode;
        valueArgs.AllowDrag = true;
        DragStart(this, valueArgs);
        if (valueArgs.AllowDrag == false)
          return; // not allowed to drag it
      }

      // The key is applied after the index, so a node with an ImageKey shows that image.
      DragIconIndex = m_DragNode.ImageIndex;
      DragIconKey = m_DragNode.ImageKey;
      m_DragForm.DragText = m_DragNode.Text;

      data = new DataObject();
      data.SetData(typeof(TreeNode), e.Item);
      // DoDragDrop blocks until the drop or cancel is finished. The node is stored under
      // typeof(TreeNode), which is the key OnDragEnter and OnDragDrop look up.
      DoDragDrop(data, this.allowedDragActions);
    }

    protected override void OnDragEnter(DragEventArgs drgevent)
    {
      // determine which treeview node we are dragging (if any)
      base.OnDragEnter(drgevent);
      // This also sets m_DragNode for a drag that did not start in this control's OnItemDrag.
      if (drgevent.Data.GetDataPresent(typeof(TreeNode)))
        m_DragNode = (TreeNode)drgevent.Data.GetData(typeof(TreeNode));
    }

    protected override void OnDragOver(DragEventArgs drgevent)
    {
      // find out the point (within treeview coordinates) that we are currently
      // hovering over, and find the treeview node currently there
      Point pt = PointToClient(new Point(drgevent.X, drgevent.Y));
      TreeNode sourceNode = GetNodeAt(pt);
      HighlightNode(sourceNode);

      // if we're over a different node than last time, see if a caller-supplied event
      // handler says that this node is a valid drag target or not
      bool allowdrag = true;
      // Only Control on its own gives Copy; Control+Shift or no key gives Move.
      drgevent.Effect = ModifierKeys == Keys.Control ? DragDropEffects.Copy : DragDropEffects.Move;

      if (DragOverNewNode != null)
      {
        TreeViewDragAllowEventArgs valueArgs = new TreeViewDragAllowEventArgs();
        valueArgs.DataObject = drgevent.Data;
        valueArgs.SourceNode = m_DragNode;
        valueArgs.TargetNode = sourceNode;
        DragOverNewNode(this, valueArgs);
        allowdrag = valueArgs.AllowDrag;
      }

      // Covers the dragged node itself, its direct parent and any descendant. Only Move is refused
      // for these; a Copy onto them is allowed, since the drop adds a clone.
      bool nodeIsChild = sourceNode == m_DragNode ||
                          (m_DragNode != null && m_DragNode.Parent == sourceNode) ||
                          IsChild(m_DragNode, sourceNode);

      if (allowdrag)
      {
        if (drgevent.Effect == DragDropEffects.Move &&
            nodeIsChild)
        {
          // disallow dragging an item onto one of its own children, or
          // onto itself
          drgevent.Effect = DragDropEffects.None;
        }
      }
      else
      {
        drgevent.Effect = DragDropEffects.None;
      }

      // Stored after HighlightNode so the next call can restore this node.
      m_previousNode = sourceNode;

      if (m_DragCursorType == DragCursorTypes.Icon)
      {
        // Event X and Y are screen coordinates, so the form sits 5 px right of and 5 px above the
        // cursor.
        this.m_DragForm.Location = new Point(drgevent.X + 5, drgevent.Y - 5);
        if (!this.m_DragForm.Visible)
        {
          this.m_DragForm.RightToLeft = this.RightToLeft;
          this.m_DragForm.Show(this);
        }
      }
      else if (m_DragCursorType == DragCursorTypes.None &&
        !this.m_DragForm.Visible)
      {
        this.m_DragForm.Visible = false;
      }

      // scroll the treeview if we're at the very bottom edge of the treeview,
      // so that the user can drag items from the very bottom beyond the bottom edges into higher items.
      if (pt.Y + 10 > this.ClientSize.Height)
      {
        WinAPI.SendMessage(this.Handle, WinAPI.WM_VSCROLL, (IntPtr)WinAPI.SB_LINEDOWN, (IntPtr)0);
      }

      // similarly to the above: if dragging a treenode very close to the top,
      // the user is requesting to scroll up, so do so.
      else if (pt.Y < 10)
      {
        WinAPI.SendMessage(this.Handle, WinAPI.WM_VSCROLL, (IntPtr)WinAPI.SB_LINEUP, (IntPtr)0);
      }
    }

    protected override void OnDragLeave(EventArgs e)
    {
      // Both are captured before being cleared, so DragCancel can still report them. DragCancel is
      // raised whenever the cursor leaves the control during a drag.
      TreeNode previousNode = m_previousNode;
      TreeNode dragNode = this.m_DragNode;
      if (this.m_DragNode != null)
        this.SelectedNode = this.m_DragNode;
      // Unhighlight the previously-selected target node
      HighlightNode(null);
      this.m_DragForm.Visible = false;
      this.m_DragNode = null;

      // The drag-drop has been cancelled. Call the event handler, if any.
      if (DragCancel != null)
      {
        TreeViewDragItemEventArgs valueArgs = new TreeViewDragItemEventArgs();
        valueArgs.Node = dragNode;
        valueArgs.TargetNodeWhenCancelled = previousNode;
        DragCancel(this, valueArgs);
      }
    }

    protected override void OnDragDrop(DragEventArgs drgevent)
    {
      // The drag form and highlight are cleared before DragComplete runs, so handlers see normal
      // colours.
      this.m_DragForm.Visible = false;
      HighlightNode(null);

      TreeNode targetNode = this.GetNodeAt(PointToClient(new Point(drgevent.X, drgevent.Y)));
      if (targetNode != null)
      {
        if (drgevent.Effect == DragDropEffects.Move ||
            drgevent.Effect == DragDropEffects.Copy)
        {
          TreeNode sourceNode = null;
          bool cont = true;
          if (drgevent.Data.GetDataPresent(typeof(TreeNode)))
            sourceNode = (TreeNode)drgevent.Data.GetData(typeof(TreeNode));
          // The drag-drop operation is complete. Call the event handler, if any.
          if (DragComplete != null)
          {
            TreeViewDragCompleteEventArgs valueArgs = new TreeViewDragCompleteEventArgs();
            valueArgs.Effect = drgevent.Effect;
            valueArgs.SourceNode = sourceNode;
            valueArgs.TargetNode = targetNode;
            valueArgs.DataObject = drgevent.Data;
            valueArgs.PerformDefaultAction = true;
            DragComplete(this, valueArgs);
            cont = valueArgs.PerformDefaultAction;
          }
          // A handler can set PerformDefaultAction to false to do the move itself. The default
          // clones the source, subtree included, adds it under the target and expands the target.
          // For Move it then removes the original, which DragOver has kept from being an ancestor
          // of the target.
          if (cont && sourceNode != null)
          {
            TreeNode dropNode = (TreeNode)sourceNode.Clone();
            targetNode.Nodes.Add(dropNode);

            // make sure we see the changes.
            targetNode.Expand();

            // if we're not copying, need to remove the treenode from its old position
            // (performing a copy instead of move is really easy, just don't do the following things):
            if (drgevent.Effect == DragDropEffects.Move)
              sourceNode.Remove();
          }
        }

        // the node is no longer highlighted as being possible to receive a drop, so we reset backcolor and forecolor
        targetNode.BackColor = this.BackColor;
        targetNode.ForeColor = this.ForeColor;
      }

      this.m_previousNode = null;
      this.m_DragNode = null;

      base.OnDragDrop(drgevent);
    }

    protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
    {
      // Only nodes in the disabled list itself are kept from expanding.
      e.Cancel = IsNodeDisabled(e.Node);
      base.OnBeforeExpand(e);
    }

    public bool IsDraggingItem
    {
      get { return m_DragForm.Visible == true; }
    }

    /// <summary>
    /// Escape restores the selection and colours and raises DragCancel with no target node.
    /// </summary>
    protected override void OnKeyUp(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        // Cleanup the drag process
        // Check that there is a node being dragged
        if (this.m_DragNode != null)
          // Reset the selection back to the node being dragged
          this.SelectedNode = this.m_DragNode;
        // Reset the color of the node that the dragged node was last hovering over
        if (this.m_previousNode != null)
        {
          this.m_previousNode.BackColor = this.BackColor;
          this.m_previousNode.ForeColor = this.ForeColor;
        }
        // Set the cursor to default
        this.Cursor = Cursors.Default;
        // Hide the drag form
        this.m_DragForm.Visible = false;

        // The drag-drop has been cancelled. Call the event handler, if any.
        if (DragCancel != null)
        {
          TreeViewDragItemEventArgs valueArgs = new TreeViewDragItemEventArgs();
          valueArgs.Node = m_DragNode;
          DragCancel(this, valueArgs);
        }
      }

      // Call the base's KeyUp event at the end
      base.OnKeyUp(e);
    }

    /// <summary>
    /// True when targetNode lies anywhere below dragNode. It walks up the parents and stops at a
    /// root; a null on either side gives false.
    /// </summary>
    private bool IsChild(TreeNode dragNode, TreeNode targetNode)
    {
      if (dragNode == null)
        return false;
      if (targetNode == null)
        return false;
      if (targetNode.Parent == dragNode)
        return true;
      if (targetNode.Parent == null)
        return false;
      else
        return IsChild(dragNode, targetNode.Parent);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(DragDropTreeView));
      this.SuspendLayout();
      resources.ApplyResources(this, "$this");
      this.ResumeLayout(false);
    }

    #region Toggle disabled nodes

    /// <summary>
    /// Marks a node disabled, collapses it, and swaps its image keys for greyed copies. The
    /// StartsWith checks stop repeated calls from stacking the prefix.
    /// </summary>
    protected virtual void DisableNode(TreeNode node)
    {
      // Add to disabled nodes
      if (!disabledNodes.Contains(node))
      {
        disabledNodes.Add(node);
        if (node.Nodes.Count > 0)
          node.Collapse();
      }
      if (this.ShowNodeDisabled(node))
      {
        // disabled the images
        if (!node.ImageKey.StartsWith(DISABLED_TEXT))
        {
          string oldImageKey = node.ImageKey;
          node.ImageKey = DISABLED_TEXT + node.ImageKey;
          EnsureImageExists(node, oldImageKey, node.ImageKey);
        }
        if (!node.StateImageKey.StartsWith(DISABLED_TEXT))
        {
          string oldStateImageKey = node.StateImageKey;
          node.StateImageKey = DISABLED_TEXT + node.StateImageKey;
          EnsureImageExists(node, oldStateImageKey, node.StateImageKey);
        }
        if (!node.SelectedImageKey.StartsWith(DISABLED_TEXT))
        {
          string oldSelectedImageKey = node.SelectedImageKey;
          node.SelectedImageKey = DISABLED_TEXT + node.SelectedImageKey;
          EnsureImageExists(node, oldSelectedImageKey, node.SelectedImageKey);
        }
      }
    }

    /// <summary>
    /// The grey copy is made once, sized to the ImageList, and reused on later calls because its
    /// key then exists. Nothing is added when the old key is not in the list.
    /// </summary>
    private void EnsureImageExists(TreeNode node, string oldImageKey, string newImageKey)
    {
      if (ImageList != null && ImageList.Images.ContainsKey(oldImageKey) && !ImageList.Images.ContainsKey(newImageKey))
      {
        Bitmap grayImage = new Bitmap(ImageList.ImageSize.Width, ImageList.ImageSize.Height);
        using (Graphics g = Graphics.FromImage(grayImage))
        {
          ControlPaint.DrawImageDisabled(g, ImageList.Images[oldImageKey], 0, 0, BackColor);
        }
        ImageList.Images.Add(newImageKey, grayImage);
      }
    }

    /// <summary>
    /// The keys are restored even for a node not in the disabled list. The grey copies stay in the
    /// ImageList for reuse, and ExpandAll opens every descendant, not just direct children.
    /// </summary>
    protected virtual void EnableNode(TreeNode node)
    {
      // Remove DISABLED_TEXT if it begins with DISABLED_TEXT
      if (node.ImageKey.StartsWith(DISABLED_TEXT))
      {
        node.ImageKey = node.ImageKey.Remove(0, DISABLED_TEXT.Length);
      }
      if (node.StateImageKey.StartsWith(DISABLED_TEXT))
      {
        node.StateImageKey = node.StateImageKey.Remove(0, DISABLED_TEXT.Length);
      }
      if (node.SelectedImageKey.StartsWith(DISABLED_TEXT))
      {
        node.SelectedImageKey = node.SelectedImageKey.Remove(0, DISABLED_TEXT.Length);
      }

      // Expand if it has children
      if (disabledNodes.Contains(node))
      {
        disabledNodes.Remove(node);
        if (node.Nodes.Count > 0)
          node.ExpandAll();
      }
    }

    /// <summary>
    /// A node shows as disabled when it or any ancestor is in the list. The walk ends at a null
    /// parent above the roots.
    /// </summary>
    protected virtual bool ShowNodeDisabled(TreeNode node)
    {
      if (node == null)
        return false;
      if (IsNodeDisabled(node))
        return true;
      return this.ShowNodeDisabled(node.Parent);
    }

    protected virtual bool IsNodeDisabled(TreeNode node)
    {
      return disabledNodes.Contains(node);
    }

    /// <summary>
    /// Use depth first search to find a list of all the nodes.
    /// </summary>
    protected IList<TreeNode> AllNodes
    {
      // Includes collapsed descendants. Because of the stack, the order is not display order: with
      // roots A and B, B and its subtree come before A.
      get
      {
        List<TreeNode> nodes = new List<TreeNode>();
        Stack<TreeNode> remaining = new Stack<TreeNode>();

        foreach (TreeNode child in this.Nodes)
          remaining.Push(child);
        while (remaining.Count > 0)
        {
          TreeNode node = remaining.Pop();
          nodes.Add(node);
          foreach (TreeNode child in node.Nodes)
            remaining.Push(child);
        }
        return nodes;
      }
    }
    #endregion
  }
}
