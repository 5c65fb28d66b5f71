/*
 * Modal dialog that lets the user pick one session connection profile from a drop-down list.
 * Before the form loads, the caller must call SetProfiles and may set SelectedProfile to preselect
 * an entry. Load fills the combo box and selects that entry. Items are shown, and repeated in a
 * tooltip, as their LocationToString(true) text, and OK copies the chosen item back into
 * SelectedProfile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields.UI
{
  public class ChooseConnectionProfileDialog : Form
  {
    /// <summary>
    /// Kept only until Load enumerates it; it must be non-null by then, since a foreach over null
    /// throws.
    /// </summary>
    private IEnumerable<SessionConnectionProfile> internalList;
    private SessionConnectionProfile selectedItem;
    private ToolTip tooltip;
    private System.ComponentModel.IContainer components;

    public ChooseConnectionProfileDialog()
    {
      InitializeComponent();
      tooltip = new System.Windows.Forms.ToolTip();
      tooltip.AutoPopDelay = 0;
      // Zero initial and reshow delays make the tooltip appear at once; ShowAlways lets it show
      // even when the form is not active.
      tooltip.InitialDelay = 0;
      tooltip.ReshowDelay = 0;
      tooltip.ShowAlways = true;
    }

    /// <summary>
    /// Sets the list of selected items
    /// </summary>
    public void SetProfiles(IEnumerable<SessionConnectionProfile> value)
    {
      internalList = value;
    }

    /// <summary>
    /// Gets the selected item by the user after the dialog is closed
    /// </summary>
    public SessionConnectionProfile SelectedProfile
    {
      get { return selectedItem; }
      set { selectedItem = value; }
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      selectedItem = comboBoxItems.SelectedItem as SessionConnectionProfile;
      // btnOK has no DialogResult in the designer, so setting it here is what closes the form;
      // Cancel closes without touching selectedItem.
      this.DialogResult = System.Windows.Forms.DialogResult.OK;
    }

    private void ChooseItemDialog_Load(object sender, EventArgs e)
    {
      int select = 0;
      foreach (SessionConnectionProfile profile in internalList)
      {
        int index = comboBoxItems.Items.Add(profile);
        // Matching is by reference, and the object casts keep any overloaded == on the profile
        // type from being used. With profiles A, B, C and B preselected, select becomes 1; with no
        // match it stays 0 and the first item is chosen.
        if ((object)selectedItem != null && (object)profile == (object)selectedItem)
        {
          select = index;
        }
      }

      comboBoxItems.SelectedIndex = select;
    }

    private void comboBoxItems_Format(object sender, ListControlConvertEventArgs e)
    {
      if (e.ListItem is SessionConnectionProfile)
      {
        SessionConnectionProfile item = e.ListItem as SessionConnectionProfile;
        // Replaces the combo box's default ToString display with the location text.
        e.Value = item.LocationToString(true);
      }
    }

    private void comboBoxItems_SelectedIndexChanged(object sender, EventArgs e)
    {
      // SelectedIndex is -1 when nothing is selected, and then the tooltip keeps its previous
      // text.
      if (comboBoxItems.SelectedIndex >= 0)
      {
        SessionConnectionProfile selectedItem = comboBoxItems.SelectedItem as SessionConnectionProfile;
        tooltip.SetToolTip(comboBoxItems, selectedItem.LocationToString(true));
      }
    }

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseConnectionProfileDialog));
      this.comboBoxItems = new System.Windows.Forms.ComboBox();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // comboBoxItems
      // 
      resources.ApplyResources(this.comboBoxItems, "comboBoxItems");
      this.comboBoxItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxItems.FormattingEnabled = true;
      this.comboBoxItems.Name = "comboBoxItems";
      this.comboBoxItems.SelectedIndexChanged += new System.EventHandler(this.comboBoxItems_SelectedIndexChanged);
      this.comboBoxItems.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.comboBoxItems_Format);
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // ChooseConnectionProfileDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.Controls.Add(this.comboBoxItems);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.label1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ChooseConnectionProfileDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.ChooseItemDialog_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ComboBox comboBoxItems;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Label label1;
  }
}
