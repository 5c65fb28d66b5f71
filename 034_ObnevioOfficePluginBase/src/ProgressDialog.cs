/*
 * Shows a progress window while a caller-supplied workload runs on a BackgroundWorker. Loading the
 * form starts a 100 ms UI timer that polls CountPercentage, and starts the worker, which runs
 * OnWorkload and records its result or exception. When the worker completes the dialog closes, and
 * closing disposes the timer and worker. Callers set the delegates before showing the form and
 * read RunWorkerSuccess and CaughtException afterward.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource;

namespace Obnevio.OfficePlugin.Base
{
    public partial class ProgressDialog : FormWithLocalizer
    {
        public delegate int PercentageCounter();
        public delegate bool BackGroundWork(Object arguments);
        public delegate void CancelWork();
        
        public PercentageCounter CountPercentage;        
        public BackGroundWork OnWorkload;
        public CancelWork OnCancel;

        private const int NO_CLOSE_BUTTON = 0x200;

        private BackgroundWorker bgWorker = new BackgroundWorker();
        private string caption = string.Empty;
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public ProgressDialog(string captain, bool supportCancel)
        {
            InitializeComponent();
            // The caption must be stored before SetRightToLeftLayout, which calls
            // LoadLocalizedStrings and reads it for the window title.
            caption = captain;
            this.panel1.Visible = supportCancel;
            SetRightToLeftLayout();
        }

        protected override void LoadLocalizedStrings()
        {
            this.bnCancel.Text = Resource.Properties.Resources.RES12009;
            // An empty caption falls back to a resource title.
            if (string.IsNullOrEmpty(this.caption))
            {
                this.Text = Resource.Properties.Resources.RES13501;
            }
            else
            {
                this.Text = this.caption;
            }
            this.AccessibleName = this.Text;

            base.LoadLocalizedStrings();
        }

        public bool RunWorkerSuccess
        {
            get;
            private set;
        }

        public Exception CaughtException
        {
            get;
            private set;
        }

        private void UpdateProgressBar(object sender, EventArgs e)
        {
            try
            {
                if (CountPercentage != null)
                {
                    int value = CountPercentage();
                    // The bar only moves forward. A value above the bar's maximum throws inside
                    // the setter and is logged rather than shown.
                    if (value > progressBar.Value)
                    {
                        progressBar.Value = value;
                    }
                }
            }
            catch (Exception ex)
            {
                EventLogger.LogException(ex);
            }
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (OnWorkload != null)
                {
                    // Without OnWorkload, RunWorkerSuccess stays false but DialogResult is still
                    // set to OK.
                    this.RunWorkerSuccess = OnWorkload(e.Argument);
                }
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception ex)
            {
                this.RunWorkerSuccess = false;
                // The exception is kept for the caller instead of surfacing through the worker,
                // and DialogResult is left unchanged in this case.
                this.CaughtException = ex;
            }
        }

        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Close();
        }

        #region CreateParams can not close this dialog by using sytem close button
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams param = base.CreateParams;
                // CS_NOCLOSE on the window class disables the title bar close button, so the
                // dialog closes when the work completes.
                param.ClassStyle = param.ClassStyle | NO_CLOSE_BUTTON;
                return param;
            }
        }
        #endregion

        private void ProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The null checks and nulled fields keep a second closing pass from disposing them
            // again.
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer.Dispose();
                this.timer = null;
            }
            if (this.bgWorker != null)
            {
                this.bgWorker.Dispose();
                this.bgWorker = null;
            }
        }

        private void ProgressDialog_Load(object sender, EventArgs e)
        {
            timer.Interval = 100;
            timer.Tick += this.UpdateProgressBar;
            timer.Start();

            this.bgWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            this.bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);
            this.bgWorker.RunWorkerAsync();
        }

        private void bnCancel_Click(object sender, EventArgs e)
        {
            // Disabling the button limits cancellation to one request. The dialog stays open until
            // the workload returns, and a later return from OnWorkload overwrites the false set
            // here.
            this.bnCancel.Enabled = false;
            if (OnCancel != null)
            {
                OnCancel();
                this.RunWorkerSuccess = false;
            }
        }
    }
}
