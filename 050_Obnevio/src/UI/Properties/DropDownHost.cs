/*
 * Hosts one drop-down control and hides itself when Escape is pressed or when focus leaves the
 * host and everything inside it. Adding a child moves it to the top-left corner and sizes the host
 * to match it. Adding a child also attaches the shared LostFocus handler to that child and every
 * control under it, and removing the child detaches it. Each LostFocus event checks ContainsFocus,
 * so moving focus between inner controls leaves the drop-down open.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Obnevio.UI.Properties
{
	internal class DropDownHost : RtlUserControl
	{
        private System.ComponentModel.IContainer components = null;

		public DropDownHost()
		{
            InitializeComponent();
            // The host's own LostFocus goes to the same handler as its descendants, so focus
            // leaving any level triggers the same check.
            this.LostFocus += new System.EventHandler(DropDownHost_LostFocus);
		}

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape hides the host, and returning true stops the key from reaching the parent
            // form, where it could otherwise trigger a cancel button.
            if (keyData == Keys.Escape)
            {
                this.Hide();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            SubscribeToLostFocus(e.Control, true);
            e.Control.Location = new System.Drawing.Point(0, 0);
            // The host takes the size of the most recently added child, replacing the 292x266 size
            // set in InitializeComponent.
            this.Size = e.Control.Size;
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            SubscribeToLostFocus(e.Control, false);
        }

        /// <summary>
        /// Walks the control tree breadth-first with a queue, starting at c itself, and visits only
        /// the descendants present at the time of the call.
        /// </summary>
        private void SubscribeToLostFocus(Control c, bool subscribe)
        {
            Queue<Control> queue = new Queue<Control>();
            queue.Enqueue(c);
            while (queue.Count > 0)
            {
                Control child = queue.Dequeue();
                if (subscribe)
                    child.LostFocus += new System.EventHandler(this.DropDownHost_LostFocus);
                else
                    child.LostFocus -= new System.EventHandler(this.DropDownHost_LostFocus);

                foreach (Control grandchild in child.Controls)
                {
                    queue.Enqueue(grandchild);
                }
            }
        }

        private void DropDownHost_LostFocus(object sender, System.EventArgs e)
        {
            // ContainsFocus is true while focus is on the host or any descendant, so tabbing
            // between inner controls does not close it.
            if (!this.ContainsFocus)
                this.Hide();
        }

		public void RaiseMouseDown(MouseEventArgs e)
		{	
		}

		//Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}

			base.Dispose(disposing);	
		}

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DropDownHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DropDownHost";
            this.Size = new System.Drawing.Size(292, 266);
            this.ResumeLayout(false);
        }
    }
}
