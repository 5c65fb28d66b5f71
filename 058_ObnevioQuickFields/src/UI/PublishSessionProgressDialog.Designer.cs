namespace Obnevio.QuickFields.UI
{
    partial class PublishSessionProgressDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the unmanaged and, optionally, the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new VoidDelegate(Dispose));
                    return;
                }

                if (disposing && components != null)
                {
                    components.Dispose();
                }
                try
                {
                    if (dotTimer != null)
                    {
                        dotTimer.Enabled = false;
                        dotTimer.Dispose();
                    }
                }
                catch (System.Exception ex) { ExceptionHandler.DiagnosticException(ex); }


                if (uxSession != null && uxSession.Image != null)
                {
                    uxSession.Image.Dispose();
                    uxSession.Image = null;
                }
                if (uxServer != null && uxServer.Image != null)
                {
                    uxServer.Image.Dispose();
                    uxServer.Image = null;
                }

                if (uxDot1 != null)
                {
                    if (uxDot1.Image != null)
                    {
                        uxDot1.Image.Dispose();
                        uxDot1.Image = null;
                    }
                    uxDot1.Dispose();
                }

                if (uxDot2 != null)
                {
                    if (uxDot2.Image != null)
                    {
                        uxDot2.Image.Dispose();
                        uxDot2.Image = null;
                    }
                    uxDot2.Dispose();
                }

                if (uxDot3 != null)
                {
                    if (uxDot3.Image != null)
                    {
                        uxDot3.Image.Dispose();
                        uxDot3.Image = null;
                    }
                    uxDot3.Dispose();
                }

                if (uxDot4 != null)
                {
                    if (uxDot4.Image != null)
                    {
                        uxDot4.Image.Dispose();
                        uxDot4.Image = null;
                    }
                    uxDot4.Dispose();
                }

                if (uxDot5 != null)
                {
                    if (uxDot5.Image != null)
                    {
                        uxDot5.Image.Dispose();
                        uxDot5.Image = null;
                    }
                    uxDot5.Dispose();
                }

                if (uxDot6 != null)
                {
                    if (uxDot6.Image != null)
                    {
                        uxDot6.Image.Dispose();
                        uxDot6.Image = null;
                    }
                    uxDot6.Dispose();
                }

                if (uxDot7 != null)
                {
                    if (uxDot7.Image != null)
                    {
                        uxDot7.Image.Dispose();
                        uxDot7.Image = null;
                    }
                    uxDot7.Dispose();
                }

                if (uxDot8 != null)
                {
                    if (uxDot8.Image != null)
                    {
                        uxDot8.Image.Dispose();
                        uxDot8.Image = null;
                    }
                    uxDot8.Dispose();
                }

                if (uxDot9 != null)
                {
                    if (uxDot9.Image != null)
                    {
                        uxDot9.Image.Dispose();
                        uxDot9.Image = null;
                    }
                    uxDot9.Dispose();
                }

                if (uxDot10 != null)
                {
                    if (uxDot10.Image != null)
                    {
                        uxDot10.Image.Dispose();
                        uxDot10.Image = null;
                    }
                    uxDot10.Dispose();
                }

                if (uxDot11 != null)
                {
                    if (uxDot11.Image != null)
                    {
                        uxDot11.Image.Dispose();
                        uxDot11.Image = null;
                    }
                    uxDot11.Dispose();
                }

                if (uxDot12 != null)
                {
                    if (uxDot12.Image != null)
                    {
                        uxDot12.Image.Dispose();
                        uxDot12.Image = null;
                    }
                    uxDot12.Dispose();
                }
                base.Dispose(disposing);
            }
            catch
            { }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PublishSessionProgressDialog));
            this.uxSession = new System.Windows.Forms.PictureBox();
            this.uxDot5 = new System.Windows.Forms.PictureBox();
            this.uxDot4 = new System.Windows.Forms.PictureBox();
            this.uxDot3 = new System.Windows.Forms.PictureBox();
            this.uxDot2 = new System.Windows.Forms.PictureBox();
            this.uxDot1 = new System.Windows.Forms.PictureBox();
            this.uxServer = new System.Windows.Forms.PictureBox();
            this.uxDot6 = new System.Windows.Forms.PictureBox();
            this.uxDot7 = new System.Windows.Forms.PictureBox();
            this.uxDot8 = new System.Windows.Forms.PictureBox();
            this.uxDot9 = new System.Windows.Forms.PictureBox();
            this.uxDot10 = new System.Windows.Forms.PictureBox();
            this.uxDot11 = new System.Windows.Forms.PictureBox();
            this.uxDot12 = new System.Windows.Forms.PictureBox();
            this.uxCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxSession)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot12)).BeginInit();
            this.SuspendLayout();
            // 
            // uxSession
            // 
            resources.ApplyResources(this.uxSession, "uxSession");
            this.uxSession.Name = "uxSession";
            this.uxSession.TabStop = false;
            // 
            // uxDot5
            // 
            this.uxDot5.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot5, "uxDot5");
            this.uxDot5.Name = "uxDot5";
            this.uxDot5.TabStop = false;
            // 
            // uxDot4
            // 
            this.uxDot4.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot4, "uxDot4");
            this.uxDot4.Name = "uxDot4";
            this.uxDot4.TabStop = false;
            // 
            // uxDot3
            // 
            this.uxDot3.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot3, "uxDot3");
            this.uxDot3.Name = "uxDot3";
            this.uxDot3.TabStop = false;
            // 
            // uxDot2
            // 
            this.uxDot2.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot2, "uxDot2");
            this.uxDot2.Name = "uxDot2";
            this.uxDot2.TabStop = false;
            // 
            // uxDot1
            // 
            this.uxDot1.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot1, "uxDot1");
            this.uxDot1.Name = "uxDot1";
            this.uxDot1.TabStop = false;
            // 
            // uxServer
            // 
            resources.ApplyResources(this.uxServer, "uxServer");
            this.uxServer.Name = "uxServer";
            this.uxServer.TabStop = false;
            // 
            // uxDot6
            // 
            this.uxDot6.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot6, "uxDot6");
            this.uxDot6.Name = "uxDot6";
            this.uxDot6.TabStop = false;
            // 
            // uxDot7
            // 
            this.uxDot7.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot7, "uxDot7");
            this.uxDot7.Name = "uxDot7";
            this.uxDot7.TabStop = false;
            // 
            // uxDot8
            // 
            this.uxDot8.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot8, "uxDot8");
            this.uxDot8.Name = "uxDot8";
            this.uxDot8.TabStop = false;
            // 
            // uxDot9
            // 
            this.uxDot9.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot9, "uxDot9");
            this.uxDot9.Name = "uxDot9";
            this.uxDot9.TabStop = false;
            // 
            // uxDot10
            // 
            this.uxDot10.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot10.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot10, "uxDot10");
            this.uxDot10.Name = "uxDot10";
            this.uxDot10.TabStop = false;
            // 
            // uxDot11
            // 
            this.uxDot11.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot11.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot11, "uxDot11");
            this.uxDot11.Name = "uxDot11";
            this.uxDot11.TabStop = false;
            // 
            // uxDot12
            // 
            this.uxDot12.BackColor = System.Drawing.SystemColors.Control;
            this.uxDot12.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxDot12, "uxDot12");
            this.uxDot12.Name = "uxDot12";
            this.uxDot12.TabStop = false;
            // 
            // uxCancel
            // 
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // PublishSessionProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxDot12);
            this.Controls.Add(this.uxDot11);
            this.Controls.Add(this.uxDot10);
            this.Controls.Add(this.uxDot9);
            this.Controls.Add(this.uxDot8);
            this.Controls.Add(this.uxDot7);
            this.Controls.Add(this.uxDot6);
            this.Controls.Add(this.uxServer);
            this.Controls.Add(this.uxDot1);
            this.Controls.Add(this.uxDot2);
            this.Controls.Add(this.uxDot3);
            this.Controls.Add(this.uxDot4);
            this.Controls.Add(this.uxDot5);
            this.Controls.Add(this.uxSession);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PublishSessionProgressDialog";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.PublishSessionProgressDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uxSession)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxDot12)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox uxSession;
        private System.Windows.Forms.PictureBox uxDot5;
        private System.Windows.Forms.PictureBox uxDot4;
        private System.Windows.Forms.PictureBox uxDot3;
        private System.Windows.Forms.PictureBox uxDot2;
        private System.Windows.Forms.PictureBox uxDot1;
        private System.Windows.Forms.PictureBox uxServer;
        private System.Windows.Forms.PictureBox uxDot6;
        private System.Windows.Forms.PictureBox uxDot7;
        private System.Windows.Forms.PictureBox uxDot8;
        private System.Windows.Forms.PictureBox uxDot9;
        private System.Windows.Forms.PictureBox uxDot10;
        private System.Windows.Forms.PictureBox uxDot11;
        private System.Windows.Forms.PictureBox uxDot12;
        private System.Windows.Forms.Button uxCancel;
    }
}
