/*
 * Holds the property panel while the template loads: it shows a message and a marquee bar, and a
 * timer polls until the toolbar system is running. Then, once only, the timer stops, the bar is
 * hidden and the property viewer is pointed at the current item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Scanning.Logging;

namespace Obnevio.BatchProcessor.UI
{
	/// <summary>
	/// A control that shows up while the Template is loading
	/// </summary>
	public class LoadingEditControl : EditPanelControlBase
	{
        /// <summary>
        /// Keeps the hand-off from running twice if another tick arrives before the timer stops.
        /// </summary>
        private bool isLoaded = false;

		#region Designer Fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Timer timer1;
		#endregion

        /// <summary>
        /// Initializes a new instance of the LoadingEditControl class
        /// </summary>
        public LoadingEditControl()
        {
            InitializeComponent();
            // Replaces the designer's fixed text with the resource string.
            label1.Text = Resources.LoadingTemplateInformation;
        }

        /// <summary>
        /// Grabs the TabbedUI object when it is running; will only trigger once
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // The designer sets the timer to tick every 25 ms.
            if (BaseProject.ToolbarSystem.IsRunning && !isLoaded)
            {
                isLoaded = true;
                Cursor.Current = Cursors.WaitCursor;
                this.timer1.Enabled = false;
                this.progressBar1.Visible = false;
                // Giving the viewer its item is what moves the panel on to the real editors.
                BPManager.Instance.PropertyViewer.Item = BPManager.Instance.CurrentItem;
            }
        }

		#region Designer Code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(158, 30);
            this.label1.TabIndex = 0;
            this.label1.Text = "Loading template information...";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(3, 33);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(158, 15);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 1;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 25;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // LoadingEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.MinimumSize = new System.Drawing.Size(161, 555);
            this.Name = "LoadingEditControl";
            this.Size = new System.Drawing.Size(161, 555);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
