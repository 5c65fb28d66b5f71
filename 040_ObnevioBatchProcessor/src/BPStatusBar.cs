/*
 * Drives the application's bottom status strip. It has a progress bar that callers start, step and
 * stop, plus items refreshed on idle: the status message or scanning speed, the current document
 * page or pages acquired, free-form details, and connection state. ConstructItems must run before
 * any status-event method or Details is used, because those go through the fields it creates. The
 * start, stop and absolute-position calls marshal to the main form with BeginInvoke when called
 * off the UI thread. The description they store in statusItem is shown later by the spring item's
 * idle handler.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obnevio.Project;

namespace Obnevio.BatchProcessor
{
    public class BPStatusBar : LfStatusBar
    {
        #region fields
        LfToolbarStatusItem springItem;
        LfToolbarStatusItem details;
        LfToolbarStatusItem connected;
        LfToolbarStatusItem current;
        LfToolbarProgressItem progressItem;
        /// <summary>
        /// Last description passed to a status event. springItem_IdleUpdate copies it into the
        /// spring item when it is not empty and no scan is active; StopStatusEvent resets it to
        /// empty.
        /// </summary>
        private string statusItem = null;
        /// <summary>
        /// Shared by both idle handlers and set while a scan is active, so that the spring item
        /// falls back to the default message exactly once after scanning ends.
        /// </summary>
        private bool isScanning = false;
        #endregion

        #region Status handling

        //this handles the status bar progress bar
        public void StartStatusEvent(string description, int min, int max, int step)
        {
            // The synchronous start pumps messages so the progress bar can repaint before the
            // caller continues.
            StartStatusEvent(description, min, max, step, false);
        }

        /// <summary>
        /// Starts a status event with its progress range; an asynchronous start leaves the
        /// message loop alone (no repaint pumped here).
        /// </summary>
        public virtual void StartStatusEvent(string description, int min, int max, int step, bool async)
        {
            statusItem = description;
            // From a worker thread, Initialize is queued onto the UI thread with BeginInvoke, and
            // the caller does not wait for it to run.
            if ((BPManager.Instance.MainForm).InvokeRequired)
            {
                (BPManager.Instance.MainForm).BeginInvoke(new LfToolbarProgressItem.InitializeHandler(progressItem.Initialize), new object[] { min, max, step, description });
            }
            else
            {
                progressItem.Initialize(min, max, step, description);
            }
            // DoEvents runs on the calling thread, letting pending paints and input be processed
            // during a long operation.
            if (!async)
                Application.DoEvents();
        }

        /// <summary>Ends the current status event: hides the progress bar and clears its text.</summary>
        public virtual void StopStatusEvent()
        {
            // Clearing the description stops the spring item's idle handler from putting the old
            // text back.
            statusItem = String.Empty;
            // Checks for a missing main form before asking InvokeRequired, so stopping still works
            // when no form exists.
            if ((BPManager.Instance.MainForm) != null && (BPManager.Instance.MainForm).InvokeRequired)
                (BPManager.Instance.MainForm).BeginInvoke(new MethodInvoker(() => progressItem.Visible = false));
            else
                progressItem.Visible = false;
        }

        public virtual void UpdateStatusEvent(string description, int value)
        {
            statusItem = description;
            // Only the position change is marshalled; the description reaches the strip on the
            // next idle update.
            if ((BPManager.Instance.MainForm).InvokeRequired)
            {
                (BPManager.Instance.MainForm).BeginInvoke(new LfToolbarProgressItem.SetPositionHandler(progressItem.SetPosition), new object[] { value });
            }
            else
            {
                progressItem.SetPosition(value);
            }
        }
        //handles update status
        public virtual void UpdateStatusEvent(string description)
        {
            statusItem = description;
            // Unlike the other start, stop and position methods, this has no thread check, so it
            // expects to be called on the UI thread.
            progressItem.Increment();
        }

        /// <summary>Moves the progress bar on by the given number of positions.</summary>
        public virtual void StepStatusEvent(int step)
        {
            // Moves relative to the current position; for example, Position 10 with step 5 sets
            // the bar to 15.
            progressItem.SetPosition(progressItem.Position + step);
            Application.DoEvents();
        }

        /// <summary>Ends every status event.</summary>
        public virtual void ClearStatusEvents()
        {
            StopStatusEvent();
        }

        //handles update status
        public virtual void StepStatusEvent()
        {
            progressItem.Increment();
            Application.DoEvents();
        }
        #endregion

        /// <summary>
        /// Static, so the default message is shared by every BPStatusBar; setting it through one
        /// instance changes it for all.
        /// </summary>
        static string defaultStatusMessage;

        #region constructors
        public BPStatusBar()
        {
            // Name is also the key under which GenerateStatusStrip registers this bar with the
            // toolbar system.
            Name = "StatusBar";
            DefaultStatusMessage = Resources.DefaultStatusMessage; 
        }
        #endregion

        protected internal virtual void ConstructItems()
        {
            // Items are appended in this order: message, progress bar, current page, separator,
            // details, connection icon.
            AddSpringItem();

            progressItem = new LfToolbarProgressItem();
            progressItem.Marquee = false;
            // Holds a placeholder range of 1 to 100 and stays hidden until a status event
            // initializes it; StopStatusEvent hides it again.
            progressItem.Min = 1;
            progressItem.Max = 100;
            progressItem.Visible = false;
            Items.Add(progressItem);

            AddCurrentItem();
            Items.AddSeparator();
      
            AddDetailsItem();

            //connection
            connected = new LfToolbarStatusItem();
            connected.ShowText = false;            
            // The connection text is recomputed on every idle update.
            connected.IdleUpdate += new EventHandler(connected_IdleUpdate);
            connected.Command.IconFile = Resources.Connected;
            Items.Add(connected);
        }

        /// <summary>
        /// Adds the item that shows the status message, or the scanning speed while scanning.
        /// </summary>
        protected void AddSpringItem()
        {
            springItem = new LfToolbarStatusItem();
            springItem.IdleUpdate += new EventHandler(springItem_IdleUpdate);
            springItem.Text = DefaultStatusMessage;
            springItem.Spring = true;
            springItem.TextAlignment = ContentAlignment.MiddleLeft;
            // Subscribes to the static project event and wraps its value in StringArgs; each call
            // adds another subscription. Text set this way is replaced by the next idle update
            // when scanning or when statusItem is not empty.
            BaseProject.ApplicationStatusMessageChanged += (sender, e) => BaseProject_ApplicationStatusMessageChanged(sender, new StringArgs(e.Value));
            Items.Add(springItem);
        }

        /// <summary>
        /// Adds the item that shows the current page of the document, or the pages acquired while scanning.
        /// </summary>
        protected void AddCurrentItem()
        {
            current = new LfToolbarStatusItem();
            current.Text = string.Empty;
            current.ShowTextOnRight = true;
            current.TextAlignment = ContentAlignment.MiddleLeft;
            current.IdleUpdate += new EventHandler(current_IdleUpdate);
            current.ShowRightBorder = true;
            Items.Add(current);
        }

        /// <summary>
        /// Adds the item that shows <see cref="Details"/>.
        /// </summary>
        protected void AddDetailsItem()
        {
            //status text
            details = new LfToolbarStatusItem();
            details.Text = string.Empty;
            details.TextAlignment = ContentAlignment.MiddleLeft;
            Items.Add(details);
        }

        void connected_IdleUpdate(object sender, EventArgs e)
        {
            try
            {
                // Builds one line per connection as Repository(User), so two connections give two
                // lines. Any exception while retrieving status is swallowed, leaving the previous
                // text in place.
                var s = ConnectionManager.RetrieveConnectionStatus();
                if (s.Count == 0)
                    connected.Name = "Disconnected";
                else
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (ConnectionStatusData d in s)
                    {
                        // Adds a line break only between entries, so there is no trailing newline.
                        if (sb.Length > 0)
                            sb.AppendLine();
                        sb.AppendFormat("{0}({1})", d.Repository, d.User);
                    }
                    connected.Command.DisplayName = sb.ToString();
                }
            }
            catch { }
        }

        void springItem_IdleUpdate(object sender, EventArgs e)
        {
            var p = BPManager.Instance.SessionProcessor;
            // Nothing changes when there is no session processor or no scanning stats.
            if (p != null && p.ScanningStats != null)
            {
                if (p.ScanningStats.IsActive)
                {
                    isScanning = true;
                    // Shows pages per minute while scanning, formatted by the resource string.
                    springItem.Text = string.Format(Resources.PPM, p.ScanningStats.PagesPerMinute);
                }
                else if (isScanning)
                {
                    isScanning = false;
                    springItem.Text = DefaultStatusMessage;
                }
                else if (!string.IsNullOrEmpty(statusItem))
                    springItem.Text = statusItem;
            }
        }

        void current_IdleUpdate(object sender, EventArgs e)
        {
            var p = BPManager.Instance.SessionProcessor;
            if (p != null && p.ScanningStats != null && p.ScanningStats.IsActive)
            {
                isScanning = true;
                current.Text = string.Format(Resources.PagesAcquired, p.ScanningStats.TotalPages);
                // Drops the command while scanning; the document branch puts Navigate.GotoPage
                // back when it finds the command null.
                current.Command = null;
                current.Dirty = true;
            }
            else if (BPManager.Instance.CurrentItem != null && BPManager.Instance.CurrentItem.ItemType == SessionItemType.Document && BPManager.Instance.CurrentPage != null)
            {
                if (current.Command == null)
                    current.Command = BaseProject.CommandManager["Navigate.GotoPage"];
                // IndexOf is zero-based, hence the +1: the third page of five gives the arguments
                // 3 and 5.
                var d = BPManager.Instance.CurrentItem as ComponentModel.Document;
                current.Text = (string.Format(Resources.DocumentPageStatus,
                    d.IndexOf(BPManager.Instance.CurrentPage) + 1, d.Count));
            }
            else
                current.Text = string.Empty;   
        }

        void BaseProject_ApplicationStatusMessageChanged(object source, StringArgs e)
        {
            springItem.Text = e.StringData;
        }

        public string DefaultStatusMessage
        {
            get { return defaultStatusMessage; }
            set { defaultStatusMessage = value; }
        }

        protected internal System.Windows.Forms.StatusStrip GenerateStatusStrip()
        {
            // Registers the bar under Name before the WinForms strip is generated from it.
            BaseProject.ToolbarSystem.AddFrameToolbar(Name, this);

            StatusStrip strip = LfStatusBar.GenerateStatusStrip(this);
            strip.Dock = DockStyle.Bottom;
            strip.Stretch = true;
            strip.BackColor = SystemColors.Control;
            strip.ForeColor = SystemColors.ControlText;
            
            return strip;
        }

    

     public string Details
        {
            // Needs ConstructItems to have created the details item first.
            get { return details.Text; }
            set { details.Text = value; }
        }
    }
}
