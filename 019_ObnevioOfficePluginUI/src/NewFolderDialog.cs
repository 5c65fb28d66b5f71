/*
 * Asks for a new folder name and closes with OK when no ValidateItem subscriber changes that name.
 * If a subscriber rewrites the name, the dialog shows the new name with a warning, and a second OK
 * accepts it.
 */
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using System.Windows.Forms;
using Obnevio.OfficePlugin.UI.Event;
using System;

namespace Obnevio.OfficePlugin.UI
{
	public partial class NewFolderDialog : FormWithLocalizer
	{
    public event EventHandler<ItemValidationEventArgs> ValidateItem;
    public string FolderName { get { return uxFolderValue.Text; } }
    public NewFolderDialog()
    {
      InitializeComponent();
      
      //by default hide the warning message.
      panel1.Visible = false;

      SetRightToLeftLayout();
    }

    protected override void LoadLocalizedStrings()
    {
      uxFolderTitle.Text = Resources.RES12017;
      uxOK.Text = Resources.RES12008;
      uxCancel.Text = Resources.RES12009;
      Text = Resources.RES12018;
      base.LoadLocalizedStrings();
    }

    private void tbName_TextChanged(object sender, System.EventArgs e)
    {
      // The text is not trimmed, so a name made only of spaces still enables OK.
      uxOK.Enabled = !string.IsNullOrEmpty(uxFolderValue.Text);
    }

    private void bnOK_Click(object sender, System.EventArgs e)
    {
      if (ValidateItem != null)
      {
        var args = new ItemValidationEventArgs { Name = uxFolderValue.Text };
        ValidateItem(this, args);
        // For example, if a handler turns "Report" into "Report (2)", the box shows "Report (2)",
        // the warning names it, and the dialog stays open.
        if (uxFolderValue.Text != args.Name)
        {
          uxFolderValue.Text = args.Name;
          uxMessage.Text = string.Format(Resources.Warning_ObjectExist_DocumentName, uxFolderValue.Text);
          panel1.Visible = true;
          return;
        }
      }

      DialogResult = DialogResult.OK;
      Close();
    }

    private void tbFolderNameBelow_TextChanged(object sender, EventArgs e)
    {
      uxOK.Enabled = !string.IsNullOrEmpty(uxFolderValue.Text);
    }

  }
}
