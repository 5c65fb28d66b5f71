namespace Obnevio.BatchProcessor.UI
{
    partial class SampleImageEditControl
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SampleImageEditControl));
            this.SuspendLayout();
            // 
            // SampleImageEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "SampleImageEditControl";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
