/*
 * Shows an exception together with its chain of inner exceptions. On Load, the outer exception and
 * each InnerException in turn are added to the list box. Selecting a list entry copies that
 * exception's message and stack trace into the two read-only boxes. A custom layout stretches both
 * boxes toward the form's right edge.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Obnevio.UI
{
	/// <summary>
	/// Summary description for <c>ExceptionReporter</c>.
	/// </summary>
	public class ExceptionReporter : System.Windows.Forms.Form
	{
		private Exception m_err;        // the exception we are reporting on
		private System.ComponentModel.IContainer components;
		private ListBox lbExceptions;
		private SelneDorBox tbException;
		private SelneDorBox tbStackTrace;
		private Label label1;

		/// <summary>
		/// Constructs the <c>ExceptionReporter</c> with a title and an exception.
		/// </summary>
		public ExceptionReporter(string title, Exception e)
		{
            this.InitializeComponent();
			this.Text = title;
			this.m_err = e;
			this.DoubleBuffered = true;
		}



		private void ExceptionReporter_Load(object sender, System.EventArgs e)
		{
			if (this.m_err != null)
			{
				lbExceptions.Items.Add(this.m_err);

				// Walks the chain until InnerException is null, so the list runs outermost first.
				Exception inner_exc = this.m_err.InnerException;
				while (inner_exc != null)
				{
					lbExceptions.Items.Add(inner_exc);
					inner_exc = inner_exc.InnerException;
				}

				// Selecting index 0 raises SelectedIndexChanged, which fills the text boxes. With
				// a null exception the list and boxes stay empty.
				lbExceptions.SelectedIndex = 0;
			}
		}

		private void lbExceptions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Exception exc = (Exception)lbExceptions.SelectedItem;
			tbException.Text = exc.Message;
			tbStackTrace.Text = exc.StackTrace;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			// Leaves a 20 pixel margin: width 600 and left 12 give a 568 pixel box.
			tbStackTrace.SetBounds(tbStackTrace.Left, tbStackTrace.Top, Width - 20 - tbStackTrace.Left, Height - 20 - tbStackTrace.Top);
			tbException.SetBounds(tbException.Left, tbException.Top, Width - 20 - tbException.Left, tbException.Height);
			base.OnLayout (levent);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
		}

		protected override void Dispose(bool disposing )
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

		//Required method for Designer support - do not modify
		//the contents of this method with the code editor.
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionReporter));
            this.lbExceptions = new System.Windows.Forms.ListBox();
            this.tbException = new SelneDorBox();
            this.tbStackTrace = new SelneDorBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbExceptions
            // 
            this.lbExceptions.FormattingEnabled = true;
            resources.ApplyResources(this.lbExceptions, "lbExceptions");
            this.lbExceptions.Name = "lbExceptions";
            this.lbExceptions.SelectedIndexChanged += new System.EventHandler(this.lbExceptions_SelectedIndexChanged);
            // 
            // tbException
            // 
            resources.ApplyResources(this.tbException, "tbException");
            this.tbException.Name = "tbException";
            this.tbException.ReadOnly = true;
            // 
            // tbStackTrace
            // 
            resources.ApplyResources(this.tbStackTrace, "tbStackTrace");
            this.tbStackTrace.Name = "tbStackTrace";
            this.tbStackTrace.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ExceptionReporter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbStackTrace);
            this.Controls.Add(this.lbExceptions);
            this.Controls.Add(this.tbException);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExceptionReporter";
            this.Load += new System.EventHandler(this.ExceptionReporter_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

	}
}
