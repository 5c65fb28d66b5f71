namespace Obnevio.QuickFields.Wizards
{
    partial class CreateProcessWizardDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateProcessWizardDialog));
            this.modalPropertyViewer1 = new Obnevio.BatchProcessor.UI.ModalPropertyViewer();
            this.SuspendLayout();
            // 
            // modalPropertyViewer1
            // 
            resources.ApplyResources(this.modalPropertyViewer1, "modalPropertyViewer1");
            this.modalPropertyViewer1.FadeOnTransition = true;
            this.modalPropertyViewer1.IsRunMode = true;
            this.modalPropertyViewer1.Item = null;
            this.modalPropertyViewer1.ItemDesigner = null;
            this.modalPropertyViewer1.LinkCommandInstructions = "More Options:";
            this.modalPropertyViewer1.LinkCommands = null;
            this.modalPropertyViewer1.MinimumSize = new System.Drawing.Size(0, 92);
            this.modalPropertyViewer1.Name = "modalPropertyViewer1";
            this.modalPropertyViewer1.PropertiesMode = true;
            this.modalPropertyViewer1.RightToLeftLayout = false;
            // 
            // CreateProcessWizardDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.modalPropertyViewer1);
            this.Name = "CreateProcessWizardDialog";
            this.ResumeLayout(false);
        }

        private Obnevio.BatchProcessor.UI.ModalPropertyViewer modalPropertyViewer1;
    }
}
