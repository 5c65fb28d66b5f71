using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    /// <summary>
    /// Toast notification in the lower right corner of the screen. One toast is shown at a time: a
    /// new one replaces the current one, and <see cref="Hide"/> closes it.
    /// </summary>
    public class ToastForm : Form, IToastForm
    {
        /// <summary>
        /// The toast that Hide closes. A toast that is no longer current closes itself and leaves
        /// this field alone.
        /// </summary>
        private static ToastForm _current;

        private readonly Action _cancelAction;
        private Label labelMessage;
        private ProgressBar progressBar;
        private Button buttonCancel;
        private Timer timerAutoHide;

        private ToastForm(string message, InformationLevel informationLevel, Action cancelAction, bool showProgress, TimeSpan? autoHideAfter)
        {
            _cancelAction = cancelAction;
            InitializeComponent();
            Message = message;
            BackColor = informationLevel == InformationLevel.Warn ? Color.LightYellow : SystemColors.Info;
            progressBar.Visible = showProgress;
            buttonCancel.Visible = cancelAction != null;
            buttonCancel.Text = buttonCancel.AccessibleName = Resources.Button_Cancel;
            if (autoHideAfter.HasValue)
            {
                // A WinForms Timer refuses an Interval below 1, so a zero or negative span becomes
                // 1 ms and hides the toast at the first tick.
                timerAutoHide.Interval = Math.Max(1, (int)autoHideAfter.Value.TotalMilliseconds);
                timerAutoHide.Start();
            }
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            // This runs after InitializeComponent, so Width and Height come from the designed
            // ClientSize. The manual start position keeps the toast 10 px inside the working area,
            // which leaves out the taskbar.
            Location = new Point(workingArea.Right - Width - 10, workingArea.Bottom - Height - 10);
        }

        /// <summary>
        /// Shows an information toast with a progress bar that starts at progressPercent.
        /// </summary>
        public static IToastForm Show(string message, int progressPercent, Action cancelAction = null)
        {
            IToastForm toastForm = Show(message, InformationLevel.Info, cancelAction, showProgress: true);
            toastForm.SetProgressBarPercent(progressPercent);
            return toastForm;
        }

        public static IToastForm Show(string message, InformationLevel informationLevel, Action cancelAction = null, bool showProgress = false, TimeSpan? autoHideAfter = null)
        {
            // The previous toast is closed before the new one takes _current, so only one toast is
            // ever tracked.
            Hide();
            _current = new ToastForm(message, informationLevel, cancelAction, showProgress, autoHideAfter);
            _current.Show();
            return _current;
        }

        /// <summary>
        /// Closes the current toast, if any.
        /// </summary>
        public static new void Hide()
        {
            // The field is cleared before Close, so nothing that runs during Close still finds the
            // closing toast current.
            ToastForm toastForm = _current;
            _current = null;
            if (toastForm != null && !toastForm.IsDisposed)
            {
                toastForm.Close();
            }
        }

        public string Message
        {
            get { return labelMessage.Text; }
            set { labelMessage.Text = labelMessage.AccessibleName = value; }
        }

        public void SetProgressBarPercent(int percent)
        {
            // The caller keeps the returned IToastForm after the toast is closed, so updates to a
            // disposed toast are dropped.
            if (IsDisposed)
            {
                return;
            }
            // Progress may come from a worker thread. The call is queued to the UI thread without
            // waiting, and IsDisposed is checked again when it runs.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SetProgressBarPercent(percent)));
                return;
            }
            // Out-of-range values are clamped because ProgressBar.Value throws. For example, 150
            // becomes 100 and -5 becomes 0 on the default 0..100 bar.
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, percent));
        }

        /// <summary>
        /// A toast never takes the focus from the window the user works in.
        /// </summary>
        protected override bool ShowWithoutActivation => true;

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            _cancelAction?.Invoke();
            // The cancel action may already have shown another toast. In that case this one was
            // closed by that Show, and the new toast must stay.
            if (_current == this)
            {
                Hide();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is not in a component container, so it has to be disposed here.
                timerAutoHide.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.progressBar = new ProgressBar();
            this.buttonCancel = new Button();
            this.timerAutoHide = new Timer();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new Point(12, 12);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(336, 48);
            this.labelMessage.TabIndex = 0;
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(12, 66);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(250, 20);
            this.progressBar.TabIndex = 1;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(268, 64);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 24);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // timerAutoHide
            // 
            this.timerAutoHide.Tick += (s, e) => { timerAutoHide.Stop(); if (_current == this) Hide(); else Close(); };
            // 
            // ToastForm
            // 
            this.ClientSize = new Size(360, 98);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ToastForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = NoTranslateResources.Obnevio_Office_Integration;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
