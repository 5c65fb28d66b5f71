using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Obnevio.UI
{
    /// <summary>
    /// Hosts a single child control that fills the whole panel.
    /// </summary>
    public class PanelControl : UserControl
	{
        private Control m_Control;
		private System.ComponentModel.IContainer components;

		public PanelControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

        public Control Control
        {
            get { return this.m_Control; }
            set 
            {
                // Assigning the same control does nothing. Otherwise the old control is removed
                // but not disposed, so its owner keeps responsibility for it. Null just clears the
                // panel.
                if (this.m_Control != value)
                {
                    if (this.m_Control != null)
                        this.Controls.Remove(this.m_Control);

                    this.m_Control = value;

                    if (this.m_Control != null)
                    {
                        this.Controls.Add(this.m_Control);
                        this.m_Control.Dock = DockStyle.Fill;
                        // The panel takes the child's back colour once, at assignment, and does
                        // not follow later changes to it.
                        this.BackColor = this.m_Control.BackColor;
                    }

                    this.Refresh();
                }

            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PanelControl));
			this.SuspendLayout();
			// 
			// PanelControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "PanelControl";
			this.ResumeLayout(false);

		}

		#endregion

	}
}
