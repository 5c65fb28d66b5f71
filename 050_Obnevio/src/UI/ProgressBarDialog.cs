using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
  /// <summary>
  /// Displays a series of progress bars with an optional cancel button.
  /// </summary>
  public class ProgressBarDialog : Form
  {
    /// <summary>
    /// Keyed by ProgressBarItem.Key; the caption label and the bar created for an item both take
    /// this key as their Name.
    /// </summary>
    private Dictionary<String, ProgressBarItem> items = new Dictionary<string, ProgressBarItem>();

    #region Constructors

    /// <summary>
    /// Initializes a new dialog instance.
    /// </summary>
    public ProgressBarDialog()
    {
      InitializeComponent();
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Returns/sets whether the cancel button has been clicked.
    /// </summary>
    public bool IsCancelled
    {
      // Cancellation is stored only as the cancel button's Enabled state, so disabling the button
      // anywhere counts as cancelled.
      get { return !uxCancel.Enabled; }
      set { uxCancel.Enabled = !value; }
    }

    /// <summary>
    /// Gets the progress bar items displayed by the dialog.
    /// </summary>
    public IEnumerable<ProgressBarItem> Items
    {
      get
      {
        return items.Values;
      }
    }
    
    /// <summary>
    /// Get/sets whether to show cancel button and an X in the upper right hand corner
    /// </summary>
    public bool ShowCancel
    {
      get { return uxCancel.Visible; }
      set
      {
        uxCancel.Visible = value;
        // The title-bar X is shown and hidden together with the cancel button.
        ControlBox = value;
        if (value)
        {
          ClientSize = new Size(ClientSize.Width, uxCancel.Bottom + 10);
        }
        else
        {
          Height = uxProgressPanels.Bottom + 10;
        }
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Adds the <see cref="ProgressBarItem"/> to the dialog.
    /// </summary>
    /// <param name="item">The item to add to the dialog.</param>
    public void AddItem(ProgressBarItem item)
    {
      // make sure we're on the proper thread
      if (this.InvokeRequired)
      {
        // Invoke is synchronous, so the item exists when AddItem returns on any thread.
        Invoke(new ItemInvoke(AddItem), new object[] { item });
      }
      else
      {
        uxProgressPanels.SuspendLayout();

        // add this item to our list of managed items
        items.Add(item.Key, item);

        // add a label control to display the caption
        AutoSizingLabel caption = new AutoSizingLabel();
        // UpdateStatus and RemoveItem find both controls by this shared Name.
        caption.Name = item.Key;
        caption.Margin = new Padding(3, 5, 3, 3);
        // Width is the dialog width less twice the panel's horizontal padding; MaximumSize keeps
        // the caption from growing past it.
        caption.MaximumSize = new Size(Width - uxProgressPanels.Padding.Horizontal * 2, int.MaxValue);
        caption.Text = item.Caption;
        caption.Width = Width - uxProgressPanels.Padding.Horizontal * 2;

        uxProgressPanels.Controls.Add(caption);

        // add a progress bar add control to display the progress bar
        ProgressBar bar = new ProgressBar();
        bar.Name = item.Key;

        bar.Width = Width - uxProgressPanels.Padding.Horizontal * 2;

        bar.Minimum = item.Minimum;
        bar.Maximum = item.Maximum;
        bar.Step = item.Step;

        uxProgressPanels.Controls.Add(bar);

        uxProgressPanels.ResumeLayout(true);

        Refresh();
      }
    }

    /// <summary>
    /// Returns whether the given key is already in use by the dialog.
    /// </summary>
    /// <param name="key">Key to check.</param>
    /// <returns>True if key is in use.</returns>
    public bool IsItem(String key)
    {
      return items.ContainsKey(key);
    }
    
    /// <summary>
    /// Retrieve the <see cref="ProgressBarItem"/> associated with the given key.
    /// </summary>
    /// <param name="key">Item key.</param>
    /// <returns><see cref="ProgressBarItem"/> associated with given key.</returns>
    public ProgressBarItem GetItem(String key)
    {
      if (items.ContainsKey(key))
      {
        return items[key];
      }
      return null;
    }
    
    /// <summary>
    /// Update the given item in the dialog.  The item must already exist.
    /// </summary>
    /// <param name="item">Item to update.</param>
    public void UpdateItem(ProgressBarItem item)
    {
      // Replaces only the stored item. Changed range or step values reach the bar on the next
      // UpdateStatus call.
      items[item.Key] = item;
    }

    /// <summary>
    /// Removes the <see cref="ProgressBarItem"/> from the dialog.
    /// </summary>
    /// <param name="item">The item to remove from the dialog.</param>
    public void RemoveItem(ProgressBarItem item)
    {
      if (InvokeRequired)
      {
        Invoke(new ItemInvoke(RemoveItem), new object[] { item });
      }
      else
      {
        items.Remove(item.Key);

        // manage the controls displayed on the dialog
        uxProgressPanels.SuspendLayout();

        // Label and bar share the key, and each call removes one of them.
        uxProgressPanels.Controls.RemoveByKey(item.Key);
        uxProgressPanels.Controls.RemoveByKey(item.Key);

        uxProgressPanels.ResumeLayout();

        // cause the new layout to be shown on the dialog
        Refresh();
      }
    }
    
    /// <summary>
    /// Update the contained progress bar to advance to the next step
    /// </summary>
    /// <param name="key">ProgressBarItem Key</param>
    public void StepStatus(String key)
    {
      StepStatus(key, false);
    }

    /// <summary>
    /// Update the contained progress bar to advance to the next step
    /// </summary>
    /// <param name="key">ProgressBarItem Key</param>
    /// <param name="async">Processing is done in an async fashion. When false, Application.DoEvents() is called OFTEN to allow rendering of control.</param>
    public void StepStatus(String key, bool async)
    {
        // A value of -1 tells UpdateStatus to perform one step instead of setting a value.
        UpdateStatus(key, -1, items[key].Caption, async);
    }

    /// <summary>
    /// Update the given <see cref="ProgressBarItem"/> to reflect the progress and optionally update the caption.
    /// </summary>
    /// <param name="key">ProgressBarItem Key</param>
    /// <param name="value">Current progress of the item</param>
    /// <param name="caption">Caption to be displayed</param>
    public void UpdateStatus(String key, int value, String caption)
    {
      UpdateStatus(key, value, caption, false);
    }

    /// <summary>
    /// Update the given <see cref="ProgressBarItem"/> to reflect the progress and optionally update the caption.
    /// </summary>
    /// <param name="key">ProgressBarItem Key</param>
    /// <param name="value">Current progress of the item</param>
    /// <param name="caption">Caption to be displayed</param>
    /// <param name="async">Processing is done in an async fashion. When false, Application.DoEvents() is called OFTEN to allow rendering of control.</param>
    public void UpdateStatus(String key, int value, String caption, bool async)
    {
      if (InvokeRequired | async)
      {
        // BeginInvoke returns before the update is applied. The queued call passes async false, so
        // on the UI thread it runs directly instead of queueing again.
        BeginInvoke(new UpdateStatusInvoke(UpdateStatus), new object[] { key, value, caption, false });
        return;
      }

      // update the existing control
      ProgressBarItem item = GetItem(key);
      // Returns both the caption label and the bar for this key.
      Control[] controls = uxProgressPanels.Controls.Find(key, false);
      foreach (Control c in controls)
      {
        Label captionControl = c as Label;
        if (captionControl != null)
        {
          // A null caption leaves the current caption unchanged.
          if (caption != null)
          {
            captionControl.Text = caption;
            item.Caption = caption;
            captionControl.Refresh();
          }
        }

        ProgressBar barControl = c as ProgressBar;
        if (barControl != null)
        {
          // The bar takes range and step from the stored item, so UpdateItem changes appear here.
          if (item.Maximum != barControl.Maximum)
          {
            barControl.Maximum = item.Maximum;
          }
          if (item.Minimum != barControl.Minimum)
          {
            barControl.Minimum = item.Minimum;
          }
          if (item.Step != barControl.Step)
          {
            barControl.Step = item.Step;
          }

          // -1 steps the bar, int.MinValue leaves its value alone, and any other value is clamped.
          // With a range of 0 to 100, 150 becomes 100 and -5 becomes 0.
          if (value == -1)
          {
            barControl.PerformStep();
          }
          else if (value != int.MinValue)
          {
            if (value > barControl.Maximum)
            {
              value = barControl.Maximum;
            }
            else if (value < barControl.Minimum)
            {
              value = barControl.Minimum;
            }
            barControl.Value = value;
          }

          // Keeps the item's Value in step with what the bar shows after a step or clamp.
          item.Value = barControl.Value;
        }
        if (!async)
        {
          // Pumps messages so the bar repaints and a cancel click can be handled while the caller
          // holds the UI thread. This runs once for each matched control.
          Application.DoEvents();
        }
      }
    }

    #endregion

    #region Events

    ///<inheritdoc/>
    override protected void OnLoad(EventArgs e)
    {
      // Sizes the dialog for the controls added before it was shown.
      HandleSizeChanged(this, e);
      base.OnLoad(e);
    }
    
    /// <summary>
    /// Handler method for size changing events.
    /// </summary>
    /// <param name="sender">Suppied by caller.</param>
    /// <param name="e">Unused.</param>
    private void HandleSizeChanged(object sender, EventArgs e)
    {
      if (uxCancel.Visible || !IsHandleCreated)
      {
        // The cancel button sits 20 px below the panels, with 40 px under it. With panels ending
        // at 200 and a 23 px button, the height is 283 and the button's top is 220.
        int extraHeight = uxProgressPanels.Bottom + uxCancel.Height + 60;
        if (extraHeight != Height)
        {
          uxCancel.Top = extraHeight - uxCancel.Height - 40;

          Height = extraHeight;
          uxCancel.Refresh();
          Application.DoEvents();
        }
      }
      else
      {
        Height = uxProgressPanels.Bottom + 40;
      }
    }

    /// <summary>
    /// Set IsCancelled to true when cancel button is clicked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void HandleCancelClicked(object sender, EventArgs e)
    {
      // Disabling the button is the cancel signal read through IsCancelled. DoEvents lets the
      // disabled state paint at once.
      uxCancel.Enabled = false;
      Application.DoEvents();
    }

    /// <summary>
    /// Set by a close requested through the window's system menu, title-bar X or Alt+F4, and
    /// cleared when that close reaches HandleFormClosing.
    /// </summary>
    private bool closeFromSystemMenu;

    /// <inheritdoc/>
    protected override void WndProc(ref Message m)
    {
      // WM_SYSCOMMAND with SC_CLOSE marks a close started by the user rather than by code. The
      // WM_CLOSE it leads to comes within this call on Windows, and as the next message under
      // Mono on X11.
      if (m.Msg == WM.WM_SYSCOMMAND && ((int)m.WParam.ToInt64() & 0xFFF0) == 0xF060)
      {
        closeFromSystemMenu = true;
      }
      base.WndProc(ref m);
    }

    private void HandleFormClosing(object sender, FormClosingEventArgs e)
    {
      // Closing by the user is turned into a cancel request, and the dialog stays open. Closes
      // from code still go through.
      if (e.CloseReason == CloseReason.UserClosing && closeFromSystemMenu)
      {
        e.Cancel = true;
        uxCancel.Enabled = false;
      }
      closeFromSystemMenu = false;
    }
    #endregion

    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressBarDialog));
      this.uxProgressPanels = new System.Windows.Forms.FlowLayoutPanel();
      this.uxCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      //
      // uxProgressPanels
      //
      resources.ApplyResources(this.uxProgressPanels, "uxProgressPanels");
      this.uxProgressPanels.MaximumSize = new System.Drawing.Size(420, 450);
      this.uxProgressPanels.MinimumSize = new System.Drawing.Size(420, 0);
      this.uxProgressPanels.Name = "uxProgressPanels";
      this.uxProgressPanels.Resize += new System.EventHandler(this.HandleSizeChanged);
      //
      // uxCancel
      //
      resources.ApplyResources(this.uxCancel, "uxCancel");
      this.uxCancel.Name = "uxCancel";
      this.uxCancel.UseVisualStyleBackColor = true;
      this.uxCancel.Click += new System.EventHandler(this.HandleCancelClicked);
      //
      // ProgressBarDialog
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxProgressPanels);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ProgressBarDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HandleFormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.ComponentModel.IContainer components = null;
    private FlowLayoutPanel uxProgressPanels;
    private Button uxCancel;

    #region Delegates
    private delegate void ItemInvoke(ProgressBarItem item);

    private delegate void UpdateStatusInvoke(String key, int value, String caption, bool async);
    #endregion
  }
}
