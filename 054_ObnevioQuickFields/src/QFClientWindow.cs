using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using Obnevio.UI;
using System.IO;
using Obnevio.QuickFields;
using Obnevio.QuickFields.Properties;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Creates an invisible top-level form to act as our "host" window.
    /// </summary>
    /// <remarks>
    /// 
    /// The invisible window serves two main functions:
    /// * Hosts our MainForm as an Owned window, which makes sure the MainForm acts
    ///   like a top-level there for the taskbar, Cntl+Esc, and Alt+Tab. 
    /// * Accepts messages to raise our MainForm if user attempts to
    ///   launch second copy of product instead of making us multi-instance.
    ///     * The host window is where we will handle WM_COPYDATA messages from other
    ///       instances so that the new instance will hand over the session file
    ///       (if any) and will tell this instance to bring its window to the foreground.
    ///   
    /// </remarks>
    internal class QFClientWindow : Form
    {
        #region Fields

        private bool checkForActivates;
        /// <summary>
        /// Starts at construction time, so a WM_ACTIVATE within two seconds of creating the window
        /// does not raise the main form.
        /// </summary>
        private DateTime lastActivate = DateTime.Now;
        private TimeSpan activateCooldown = TimeSpan.FromSeconds(2);
        /// <summary>
        /// The message box pumps messages, so a further handoff can run OpenSession while it is
        /// open. This flag keeps a second box from stacking on the first.
        /// </summary>
        private bool displayingCantCloseYetMessage;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates and initializes an instance of this class.
        /// </summary>
        public QFClientWindow()
        {
            Visible = false;
            InitializeComponent();
            Visible = false;
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Checks to see if this client window will respond to activate
        /// </summary>
        public bool CheckForActivates
        {
            get
            {
                return checkForActivates;
            }
            set
            {
                checkForActivates = value;
            }
        }
        #endregion Properties

        #region TestForOtherWindow

        /// <summary>
        /// Tests whether there's already another version of this product running
        /// and prepare to hand over this instance's files, if any, via WM_COPYDATA
        /// messages.
        /// </summary>
        internal bool TestForOtherWindow(bool activateOther)
        {
            // Every instance uses the same caption, set in InitializeComponent, so this finds the
            // host window of an instance already running. Changing the caption breaks the
            // detection.
            IntPtr handle = WinAPI.FindWindowByCaption(0, Text);

            if ((handle != IntPtr.Zero) & activateOther)
            {
                // The receiving window turns this into WM_NULL and raises its main form.
                WinAPI.SendMessage(handle, WinAPI.WM_ACTIVATE, IntPtr.Zero, IntPtr.Zero);
            }

            if (handle != IntPtr.Zero)
            {
                string[] commandLineArgs = Environment.GetCommandLineArgs();
                if (commandLineArgs.Length > 1)
                {
                    WinAPI.COPYDATASTRUCT cdStruct;
                    // Index 0 is the executable path, so only the first real argument is handed
                    // over. Base64 of its UTF-8 bytes is plain ASCII, so the Encoding.Default byte
                    // count equals its length, and the extra byte counts the terminating null. A
                    // path of 8 bytes becomes 12 Base64 characters and cbData 13.
                    string sendFileName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(commandLineArgs[1]));
                    Byte[] sArr = System.Text.Encoding.Default.GetBytes(sendFileName);
                    cdStruct.cbData = sArr.Length + 1;
                    cdStruct.lpData = sendFileName;
                    // The receiver opens a session only when dwData is 2049.
                    cdStruct.dwData = (IntPtr)2049;
                    // SendMessage waits until the other window has handled the message. The
                    // receiver only queues the work, so this returns quickly.
                    WinAPI.SendMessage(handle, WinAPI.WM_COPYDATA, this.Handle,
                                     ref cdStruct);
                }
            }

            return (handle != IntPtr.Zero);
        }

        #endregion TestForOtherWindow

        #region WndProc
        /// <summary>
        /// Overides the standard WndProc so that the gui can handle new requests from other 
        /// Quick Fields threads.
        /// </summary>
        /// <param name="m">The windows message.</param>
        [DebuggerStepThrough]
        protected override void WndProc(ref Message m)
        {
            // The message becomes WM_NULL before base.WndProc, so the form's own activation
            // handling never sees it.
            if (m.Msg == WinAPI.WM_ACTIVATE)
            {
                m.Msg = WinAPI.WM_NULL;
                m.Result = IntPtr.Zero;

                Visible = false; // This should make this window stop flashing

                if (checkForActivates && BPManager.Instance.MainForm != null)
                {
                    // At most one activation every two seconds.
                    if (DateTime.Now - lastActivate > activateCooldown)
                    {
                        BPManager.Instance.MainForm.Activate();
                        lastActivate = DateTime.Now;
                    }
                }
            }
            if (m.Msg == WinAPI.WM_COPYDATA)
            {
                WinAPI.COPYDATASTRUCT cdStruct = (WinAPI.COPYDATASTRUCT)
                    m.GetLParam(typeof(WinAPI.COPYDATASTRUCT));
                string sFileName = cdStruct.lpData;
                // Data that is not valid Base64 is dropped, and the message never reaches
                // base.WndProc.
                try
                {
                    byte[] data = Convert.FromBase64String(sFileName);
                    sFileName = System.Text.Encoding.UTF8.GetString(data);
                }
                catch
                {
                    return;
                }
                if (cdStruct.dwData.ToInt32() == 2049)
                {
                    // Queued rather than run here, so the sending instance's SendMessage returns
                    // before the session is opened.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(OpenSession), sFileName);
                }
            }
            base.WndProc(ref m);
        }
        /// <summary>
        /// Runs first on a thread-pool thread and calls itself back on the UI thread through
        /// Invoke. Requests are dropped while the main form is hidden or missing, or while
        /// scanning, storing or an open dialog blocks them.
        /// </summary>
        protected void OpenSession(object state)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new WaitCallback(OpenSession), new object[] { state });
                }
                else if (BPManager.Instance.MainForm != null &&
                    BPManager.Instance.MainForm.Visible)
                {
                    if (BPManager.Instance.SessionProcessor.IsProcessing)
                    {
                        if (!displayingCantCloseYetMessage)
                        {
                            displayingCantCloseYetMessage = true;
                            RtlMessageBox.Show(BPManager.Instance.MainForm,
                                Resources.MustFinishScanning,
                                BaseProject.Name, MessageBoxButtons.OK,
                                MessageBoxIcon.None);
                            displayingCantCloseYetMessage = false;
                        }
                        return;
                    }

                    if (BPManager.Instance.SessionProcessor.IsStoring)
                    {
                        if (!displayingCantCloseYetMessage)
                        {
                            displayingCantCloseYetMessage = true;
                            RtlMessageBox.Show(BPManager.Instance.MainForm,
                                Resources.MustFinishStoring,
                                BaseProject.Name, MessageBoxButtons.OK,
                                MessageBoxIcon.None);
                            displayingCantCloseYetMessage = false;
                        }
                        return;
                    }

                    if (IsChildWindowOpen())
                    {
                        if (!displayingCantCloseYetMessage)
                        {
                            displayingCantCloseYetMessage = true;
                            RtlMessageBox.Show(BPManager.Instance.MainForm,
                                Resources.MustCloseAnyOpenDialogs,
                                BaseProject.Name, MessageBoxButtons.OK,
                                MessageBoxIcon.None);
                            displayingCantCloseYetMessage = false;
                        }
                        return;
                    }

                    string fileName = state as string;

                    using (BPManager.OpenSessionLock sessionLock =
                        BPManager.Instance.RequestOpenSessionLock())
                    {
                        if (sessionLock.CanOpenSession)
                        {
                            // ".qex" files, in any letter case, are imported through
                            // SessionExporter; any other file is opened as a session.
                            bool isQEX = String.Equals(Path.GetExtension(fileName), ".qex",
                                StringComparison.OrdinalIgnoreCase);

                            if (File.Exists(fileName))
                            {
                                Thread.Sleep(100);

                                // Nothing is opened unless ChangeSession(null) returns true.
                                if (BPManager.Instance.SessionProcessor.ChangeSession(null))
                                {
                                    if (isQEX)
                                    {
                                        SessionExporter sessionExporter = new SessionExporter();

                                        if (sessionExporter.ImportSession(fileName, false) &&
                                            BPManager.Instance.CurrentSession != null)
                                        {
                                            QFManager.Instance.CancelSessionDialog();
                                        }
                                    }
                                    else if (QFManager.Instance.OpenNewSession(fileName, true) != null)
                                        QFManager.Instance.CancelSessionDialog();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception escaping a thread-pool callback ends the process, so everything is
                // reported here.
                BaseProject.ShowErrorMessage(ex, true);
            }
        }

        #region ChildWindowsExist
        /// <summary>
        /// True when a modal window or message box is flagged, or when the UI thread (the one this
        /// runs on) owns a visible, titled window other than the main form and the session
        /// dialog.
        /// </summary>
        private static bool IsChildWindowOpen()
        {
            if (BaseProject.ModalWindowDisplaying || RtlMessageBox.MessageBoxShowing)
                return true;

            WinAPI.EnumWindowProc lpEnumFunc =
                new WinAPI.EnumWindowProc(CanWindowBeLeftOpen);

            // EnumThreadWindows returns false when the callback stops it, which is what marks a
            // blocking window.
            return !WinAPI.EnumThreadWindows((uint)AppDomain.GetCurrentThreadId(),
                lpEnumFunc, IntPtr.Zero);
        }

        /// <summary>
        /// Returning false stops the enumeration. Invisible or untitled windows are ignored, which
        /// also skips this host window, since it is kept invisible.
        /// </summary>
        private static bool CanWindowBeLeftOpen(IntPtr handle, IntPtr pointer)
        {
            if (handle != BPManager.Instance.MainForm.Handle &&
                !IsSessionDialog(handle) &&
                WinAPI.IsWindowVisible(handle) &&
                (WinAPI.GetWindowTextLength(handle) > 0))
                return false;

            return true;
        }

        private static bool IsSessionDialog(IntPtr handle)
        {
            return (QFManager.Instance.CurrentSessionDialog != null) &&
                (handle == QFManager.Instance.CurrentSessionDialog.Handle);
        }
        #endregion ChildWindowsExist

        #endregion WndProc

        /// <summary>
        /// The main form is closed first. If it is still alive afterwards, closing the host is
        /// cancelled too, so the host outlives the main form.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (BPManager.Instance.MainForm != null)
            {
                RtlMessageBox.SuppressValidationErrors = true;
                BPManager.Instance.MainForm.Close();
                if (!BPManager.Instance.MainForm.IsDisposed)
                    e.Cancel = true;
            }

            base.OnClosing(e);
        }
        /// <summary>
        /// Nothing is drawn; the window has Opacity 0 and no border.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        protected override void OnLoad(EventArgs e)
        {
            Visible = false; // Start off invisible and then make sure we are
            base.OnLoad(e);
        }
        /// <summary>
        /// Activating the hidden host passes the activation on to the main form.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            Visible = false; // Start off invisible and then make sure we are
            if (BPManager.Instance.MainForm != null)
            {
                BPManager.Instance.MainForm.Activate();
            }
        }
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
            this.SuspendLayout();
            // 
            // QFClientWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(229, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QFClientWindow";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "{E8ECBC3C-A61D-42f1-B9F0-B2A32CD1BF9B}";
            this.ResumeLayout(false);
        }
        private IContainer components;
    }
}
