using System;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.Diagnostics
{
    /// <summary>
    /// A small window beside a form that shows which of its controls has the focus: the chain of
    /// controls from the form down to the focused one, by name and type, updated as the focus moves.
    /// </summary>
    public class FocusForm : Form
    {
        private readonly Form watchedForm;
        private readonly TextBox uxFocusPath = new TextBox();
        private readonly Timer timer = new Timer();

        public FocusForm(Form watchedForm)
        {
            this.watchedForm = watchedForm;
            this.Text = "Focus";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ClientSize = new System.Drawing.Size(360, 160);
            this.uxFocusPath.Multiline = true;
            this.uxFocusPath.ReadOnly = true;
            this.uxFocusPath.Dock = DockStyle.Fill;
            this.Controls.Add(this.uxFocusPath);
            this.timer.Interval = 250;
            this.timer.Tick += new EventHandler(this.Timer_Tick);
            this.timer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                this.timer.Dispose();
            base.Dispose(disposing);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            StringBuilder path = new StringBuilder();
            Control control = this.watchedForm;
            while (control != null)
            {
                path.AppendLine(control.Name + " (" + control.GetType().Name + ")");
                ContainerControl container = control as ContainerControl;
                control = container != null ? container.ActiveControl : null;
            }
            if (this.uxFocusPath.Text != path.ToString())
                this.uxFocusPath.Text = path.ToString();
        }
    }
}
