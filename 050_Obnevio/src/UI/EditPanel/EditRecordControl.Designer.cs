namespace Obnevio.UI.EditPanel
{
    partial class EditRecordControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRecordControl));
            this.uxRecords = new RecordList();
            this.SuspendLayout();
            // 
            // uxRecords
            // 
            this.uxRecords.AddButtonEnabled = true;
            this.uxRecords.AddButtonText = "&Add New...";
            this.uxRecords.DefaultValues = new object[0];
            resources.ApplyResources(this.uxRecords, "uxRecords");
            this.uxRecords.HotColor = System.Drawing.SystemColors.Control;
            this.uxRecords.Name = "uxRecords";
            this.uxRecords.NormalColor = System.Drawing.SystemColors.Control;
            this.uxRecords.PressedColor = System.Drawing.SystemColors.Control;
            this.uxRecords.ReadOnly = false;
            this.uxRecords.SubjectColor = System.Drawing.Color.Black;
            this.uxRecords.SubjectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uxRecords.Subjects = new string[0];
            this.uxRecords.TitleColor = System.Drawing.Color.Black;
            this.uxRecords.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.uxRecords.ValueColor = System.Drawing.Color.Black;
            this.uxRecords.ValueFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // EditRecordControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxRecords);
            this.Name = "EditRecordControl";
            this.ResumeLayout(false);
        }

        private RecordList uxRecords;
    }
}
