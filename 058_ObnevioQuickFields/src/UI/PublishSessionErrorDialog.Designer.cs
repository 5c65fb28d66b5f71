namespace Obnevio.QuickFields.UI
{
   partial class PublishSessionErrorDialog
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PublishSessionErrorDialog));
         this.uxWarning = new System.Windows.Forms.PictureBox();
         this.label1 = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.uxSave = new System.Windows.Forms.Button();
         this.uxRetry = new System.Windows.Forms.Button();
         this.uxCancel = new System.Windows.Forms.Button();
         ((System.ComponentModel.ISupportInitialize)(this.uxWarning)).BeginInit();
         this.SuspendLayout();
         // 
         // uxWarning
         // 
         resources.ApplyResources(this.uxWarning, "uxWarning");
         this.uxWarning.Name = "uxWarning";
         this.uxWarning.TabStop = false;
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // uxSave
         // 
         this.uxSave.DialogResult = System.Windows.Forms.DialogResult.Abort;
         resources.ApplyResources(this.uxSave, "uxSave");
         this.uxSave.Name = "uxSave";
         this.uxSave.UseVisualStyleBackColor = true;
         // 
         // uxRetry
         // 
         this.uxRetry.DialogResult = System.Windows.Forms.DialogResult.Retry;
         resources.ApplyResources(this.uxRetry, "uxRetry");
         this.uxRetry.Name = "uxRetry";
         this.uxRetry.UseVisualStyleBackColor = true;
         // 
         // uxCancel
         // 
         this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         resources.ApplyResources(this.uxCancel, "uxCancel");
         this.uxCancel.Name = "uxCancel";
         this.uxCancel.UseVisualStyleBackColor = true;
         // 
         // PublishSessionErrorDialog
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.uxCancel);
         this.Controls.Add(this.uxRetry);
         this.Controls.Add(this.uxSave);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.uxWarning);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "PublishSessionErrorDialog";
         ((System.ComponentModel.ISupportInitialize)(this.uxWarning)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion

      private System.Windows.Forms.PictureBox uxWarning;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Button uxSave;
      private System.Windows.Forms.Button uxRetry;
      private System.Windows.Forms.Button uxCancel;
   }
}
