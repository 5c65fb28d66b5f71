/*
 * Read-only template combo box that, once placed inside an EditPanel, stops that panel from
 * collapsing and turns a double-click on the panel header into the Action.ChangeTemplate command.
 */
using System;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.UI;

public class QFTemplateComboBox : Obnevio.BatchProcessor.UI.TemplateComboBox
{
    private EditPanel oldParent;

    public QFTemplateComboBox()
        : base(readOnly: true)
    {
    }

    protected override void OnParentChanged(EventArgs e)
    {
        // The handler is removed from the previous panel first, so moving the control between
        // parents leaves no stale subscription that would still run the command.
        if (oldParent != null)
        {
            oldParent.HeaderDoubleClick -= new EventHandler(HandleParentDoubleClick);
        }
        oldParent = base.Parent as EditPanel;
        if (oldParent != null)
        {
            oldParent.AllowCollapse = false;
            oldParent.HeaderDoubleClick += new EventHandler(HandleParentDoubleClick);
        }
        base.OnParentChanged(e);
    }

    private void HandleParentDoubleClick(object sender, EventArgs e)
    {
        Obnevio.Project.Command command = Obnevio.Project.BaseProject.CommandManager["Action.ChangeTemplate"];
        // Nothing happens if the command is not registered or is currently disabled.
        if (command != null && command.Enabled)
        {
            command.Click(this, null, Obnevio.Project.Design.CommandSource.Toolbar);
        }
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(QFTemplateComboBox));
        base.SuspendLayout();
        componentResourceManager.ApplyResources(this, "$this");
        base.Name = "QFTemplateComboBox";
        base.ResumeLayout(false);
    }
}
