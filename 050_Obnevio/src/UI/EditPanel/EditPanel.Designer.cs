namespace Obnevio.UI.EditPanel
{
    using System.Windows.Forms;

    partial class EditPanel {
        private System.ComponentModel.IContainer components;
        private AutoEllipsisToolStripLabel TitleLabel;
        private ToolStripButton CloseButton;
        private ToolStripButton HelpButton;
        private AutoSizingLabel HelpLabel;
        private AutoSizingLabel InstructionsLabel;
        private AutoSizingLabel AutoSizeMeasurer;
        private ToolStripButton ErrorButton;
        private ToolTip uxToolTip;
        private ThemedToolStrip HeaderBar;

        #region Component Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPanel));
            this.HeaderBar = new ThemedToolStrip();
            this.CloseButton = new ToolStripButton();
            this.HelpButton = new ToolStripButton();
            this.TitleLabel = new AutoEllipsisToolStripLabel();
            this.ErrorButton = new ToolStripButton();
            this.uxToolTip = new ToolTip(this.components);
            this.InstructionsLabel = new AutoSizingLabel();
            this.HelpLabel = new AutoSizingLabel();
            this.AutoSizeMeasurer = new AutoSizingLabel();
            this.HeaderBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // HeaderBar
            // 
            resources.ApplyResources(this.HeaderBar, "HeaderBar");
            this.HeaderBar.CanOverflow = false;
            this.HeaderBar.GripStyle = ToolStripGripStyle.Hidden;
            this.HeaderBar.Items.AddRange(new ToolStripItem[] {
            this.CloseButton,
            this.HelpButton,
            this.TitleLabel,
            this.ErrorButton});
            this.HeaderBar.Name = "HeaderBar";
            this.HeaderBar.MouseClick += new MouseEventHandler(this.EditPanel_MouseClick);
            this.HeaderBar.MouseDoubleClick += new MouseEventHandler(this.HeaderBar_MouseDoubleClick);
            this.HeaderBar.MouseEnter += new System.EventHandler(this.HeaderBar_MouseEnter);
            this.HeaderBar.MouseLeave += new System.EventHandler(this.HeaderBar_MouseLeave);
            // 
            // CloseButton
            // 
            this.CloseButton.Alignment = ToolStripItemAlignment.Right;
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.AutoToolTip = false;
            this.CloseButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.CloseButton.Margin = new Padding(0, 2, 1, 2);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Overflow = ToolStripItemOverflow.Never;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // HelpButton
            // 
            this.HelpButton.Alignment = ToolStripItemAlignment.Right;
            resources.ApplyResources(this.HelpButton, "HelpButton");
            this.HelpButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.HelpButton.Margin = new Padding(0, 2, 0, 2);
            this.HelpButton.Name = "HelpButton";
            this.HelpButton.Overflow = ToolStripItemOverflow.Never;
            this.HelpButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // TitleLabel
            // 
            this.TitleLabel.Alignment = ToolStripItemAlignment.Right;
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.TitleLabel.Margin = new Padding(0, 2, 0, 2);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Overflow = ToolStripItemOverflow.Never;
            // 
            // ErrorButton
            // 
            resources.ApplyResources(this.ErrorButton, "ErrorButton");
            this.ErrorButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ErrorButton.Margin = new Padding(2, 0, 0, 0);
            this.ErrorButton.Name = "ErrorButton";
            this.ErrorButton.Overflow = ToolStripItemOverflow.Never;
            this.ErrorButton.Click += new System.EventHandler(this.ErrorButton_Click);
            // 
            // uxToolTip
            // 
            this.uxToolTip.AutoPopDelay = 5000;
            this.uxToolTip.InitialDelay = 500;
            this.uxToolTip.ReshowDelay = 500;
            this.uxToolTip.Popup += new PopupEventHandler(this.HandlePopup);
            // 
            // InstructionsLabel
            // 
            resources.ApplyResources(this.InstructionsLabel, "InstructionsLabel");
            this.InstructionsLabel.Name = "InstructionsLabel";
            this.InstructionsLabel.MouseClick += new MouseEventHandler(this.EditPanel_MouseClick);
            // 
            // HelpLabel
            // 
            resources.ApplyResources(this.HelpLabel, "HelpLabel");
            this.HelpLabel.Name = "HelpLabel";
            this.HelpLabel.MouseClick += new MouseEventHandler(this.EditPanel_MouseClick);
            // 
            // AutoSizeMeasurer
            // 
            resources.ApplyResources(this.AutoSizeMeasurer, "AutoSizeMeasurer");
            this.AutoSizeMeasurer.Name = "AutoSizeMeasurer";
            // 
            // EditPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.InstructionsLabel);
            this.Controls.Add(this.HelpLabel);
            this.Controls.Add(this.HeaderBar);
            this.Controls.Add(this.AutoSizeMeasurer);
            this.Name = "EditPanel";
            this.HeaderBar.ResumeLayout(false);
            this.HeaderBar.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
