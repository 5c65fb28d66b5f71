/*
 * Hosts a RevisionTree and implements ISessionTreeViewer by forwarding each session-item operation
 * to that tree. Calls from a thread other than the UI thread are marshalled back to it. Add,
 * insert, move and update are queued with BeginInvoke and return at once, while remove, rename,
 * change, select and the editing query block with Invoke until the tree has acted. A 500 ms timer
 * polls BPManager's current item to toggle the tree's HideSelection. The tree is placed with a
 * 3-pixel inset whenever the control resizes or its RightToLeft setting changes.
 */
using System;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using System.ComponentModel;
using System.Drawing;
using AxSessionTree81Lib;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
  public partial class RevisionTreeViewer : BackendUserControl, ISessionTreeViewer
  {
    private System.ComponentModel.IContainer components;
    private RevisionTree uxRevisionTree;
    private System.Windows.Forms.Timer RefreshTimer;

    public RevisionTreeViewer()
    {
      InitializeComponent();

      Key = "RevisionTreeView";
      UpdateLayout();
    }

    public RevisionTreeViewer(string toolwindowKey)
    {
      InitializeComponent();

      // Unlike the parameterless constructor, this does not call UpdateLayout, so the tree keeps
      // its designer bounds until OnResize or OnRightToLeftChanged runs.
      this.Key = toolwindowKey;
    }

    #region IVIEWER INTEFACE IMPLEMENTATION
    public void Initialize(System.Object sender, System.IServiceProvider provider)
    {
    }

    public void SetSession(ISession session)
    {
      // A null session clears the tree's root item.
      uxRevisionTree.RootItem = (session == null ? null : session.DocumentManager);
    }

    public void AddItem(ISessionItem parent, ISessionItem sessionItem)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new AddItemInvokeDelegate(AddItem), new object[] { parent, sessionItem });
        return;
      }
      this.uxRevisionTree.AddItem(parent, sessionItem);
    }

    public void RemoveItem(ISessionItem sessionItem)
    {
      if (InvokeRequired)
      {
        // Invoke blocks the caller until the item has been removed, unlike the queued BeginInvoke
        // used by AddItem.
        Invoke(new ItemInvokeDelegate(RemoveItem), new object[] { sessionItem });
        return;
      }
      this.uxRevisionTree.RemoveItem(sessionItem);
    }

    public void InsertItem(ISessionItem parent, ISessionItem sessionItem, int index)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new InsertItemInvokeDelegate(InsertItem), new object[] { parent, sessionItem, index });
        return;
      }
      this.uxRevisionTree.InsertItem(parent, sessionItem, index);
    }

    public void MoveItem(ISessionItem childItem, ISessionItem newParent, int index)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new MoveItemInvokeDelegate(MoveItem), new object[] { childItem, newParent, index });
        return;
      }
      this.uxRevisionTree.MoveItem(childItem, newParent, index);
    }

    public void UpdateItem(ISessionItem sessionItem)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new ItemInvokeDelegate(UpdateItem), new object[] { sessionItem });
        return;
      }
      this.uxRevisionTree.Update(sessionItem);
    }

    public void RenameItem(ISessionItem sessionItem)
    {
      if (InvokeRequired)
      {
        Invoke(new ItemInvokeDelegate(RenameItem), new object[] { sessionItem });
        return;
      }
      this.uxRevisionTree.RenameItem(sessionItem);
    }

    public void ChangeItem(ISessionItem sessionItem, ISessionItem newItem)
    {
      if (InvokeRequired)
      {
        Invoke(new ChangeItemInvokeDelegate(ChangeItem), new object[] { sessionItem, newItem });
        return;
      }
      this.uxRevisionTree.ChangeItem(sessionItem, newItem);
    }

    public void SelectItem(ISessionItem sessionItem)
    {
      if(InvokeRequired)
      {
        Invoke(new ItemInvokeDelegate(SelectItem), new object[] { sessionItem });
        return;
      }
      this.uxRevisionTree.SelectedTreeItem = sessionItem;
    }

    public bool GetIsEditingItem()
    {
      if (InvokeRequired)
      {
        // Invoke returns the delegate's result boxed as object, so it is unboxed back to bool.
        return (bool)Invoke(new IsEditingDelegate(GetIsEditingItem));
      }
      return uxRevisionTree.IsEditingItem;
    }

    /// <summary>
    /// Unlike the item methods, these two do not check InvokeRequired and run on whatever thread
    /// calls them.
    /// </summary>
    public void SuspendUpdate()
    {
      this.uxRevisionTree.SuspendLayout();
    }

    public void ResumeUpdate()
    {
      this.uxRevisionTree.ResumeLayout();
    }

    public ISessionItem FindItem(string itemKey)
    {
      return null;
    }

    public object GetControlProperty(string propertyName, object defaultValue)
    {
      // Only this one property name is recognised; any other name returns defaultValue.
      if (propertyName == "IsControlSelected")
        return this.uxRevisionTree.SelectionStyle == RevisionTree.SelectionStyles.ControlSelected;

      return defaultValue;
    }

    public ISessionItem SelectedItem
    {
      get
      {
        return this.uxRevisionTree.SelectedTreeItem;
      }
      set
      {
        // The setter goes through SelectItem so that it is marshalled to the UI thread, but the
        // getter reads the tree directly.
        this.SelectItem(value);
      }
    }

    public bool IsEditingItem
    {
      get
      {
        return this.GetIsEditingItem();
      }
    }

    public bool IsDraggingItem
    {
      get
      {
        return uxRevisionTree.IsDraggingItem;
      }
    }

    private void HandleRefreshTimerTicked(object sender, EventArgs e)
    {
      // Selection is hidden whenever the current item is not an IRevisionItem, including when it
      // is null.
      bool newHideSelection = !(BPManager.Instance.CurrentItem is IRevisionItem);

      // Assigns only on a change, so ticks every 500 ms do not rewrite the property when nothing
      // differs.
      if (uxRevisionTree.HideSelection != newHideSelection)
        uxRevisionTree.HideSelection = newHideSelection;
    }

    #endregion
    #region Layout Management
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      UpdateLayout();
    }

    protected override void OnRightToLeftChanged(EventArgs e)
    {
      base.OnRightToLeftChanged(e);
      UpdateLayout();
    }

    private void UpdateLayout()
    {
      if (this.uxRevisionTree != null)
      {
        // Leaves a 3-pixel gap at the top and on the left, or on the right in right-to-left mode.
        // For example, a 200×100 control in left-to-right mode gives bounds (3, 3, 197, 97).
        this.uxRevisionTree.Bounds =
          new Rectangle
          (
            (this.RightToLeft == RightToLeft.No) ? 3 : 0,
            3,
            this.Width - 3,
            this.Height - 3
          );
      }
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      // The refresh timer was created inside components, so disposing the container also disposes
      // the timer and stops its ticks.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RevisionTreeViewer));
      this.uxRevisionTree = new RevisionTree();
      this.RefreshTimer = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // uxRevisionTree
      // 
      this.uxRevisionTree.AllowDrop = true;
      resources.ApplyResources(this.uxRevisionTree, "uxRevisionTree");
      this.uxRevisionTree.BackColor = System.Drawing.SystemColors.Window;
      this.uxRevisionTree.Name = "uxRevisionTree";
      this.uxRevisionTree.SelectedTreeItem = null;
      // 
      // RefreshTimer
      // 
      this.RefreshTimer.Enabled = true;
      this.RefreshTimer.Interval = 500;
      this.RefreshTimer.Tick += new System.EventHandler(this.HandleRefreshTimerTicked);
      // 
      // RevisionTreeViewer
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.Controls.Add(this.uxRevisionTree);
      this.Name = "RevisionTreeViewer";
      this.ResumeLayout(false);
    }
  }
}
