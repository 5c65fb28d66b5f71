using Obnevio.OfficePlugin.Base.Utility;
using System;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// Calls the host's UpdateUI every 1.5 seconds on the UI thread. A null host means no timer is
    /// created.
    /// </summary>
    public sealed class UIMonitor : IDisposable
    {
        /// <summary>
        /// Timer for picking up changes on the office document area.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// IUIMonitorHost to monitor and sync the UI
        /// </summary>
        private IUIMonitorHost host;

        /// <summary>
        /// Flag to indicate whether IUIMonitorHost.UpdateUI() is running.
        /// </summary>
        private bool runningFlag;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the UIMonitor class.
        /// </summary>
        public UIMonitor(IUIMonitorHost host)
        {
            if (null != host)
            {
                this.host = host;
                this.timer = new Timer();
                this.timer.Interval = 1500;
                this.timer.Tick += new EventHandler(this.Timer_Tick);
                this.timer.Start();
            }
        }
        #endregion

        #region Event handling
        /// <summary>
        /// Handle the tick of a timer.
        /// </summary>
        /// <param name="sender">the request timer</param>
        /// <param name="e">the event arguments</param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Skips a tick while UpdateUI is still running, for example if it pumps messages and
            // the timer fires again during the call.
            if (this.runningFlag)
            {
                return;
            }

            this.runningFlag = true;

            try
            {
                this.host.UpdateUI();
            }
            catch (Exception exception)
            {
                // Exceptions are logged, not rethrown, so one failed update does not stop later
                // ticks.
                EventLogger.LogException(exception);
            }
            finally
            {
                this.runningFlag = false;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>Releases all object-owned resources.</summary>
        public void Dispose()
        {
            // Unhooks and stops the timer before disposing it so no tick reaches the host
            // afterwards; calling Dispose again does nothing.
            if (null != this.timer)
            {
                this.timer.Tick -= new EventHandler(this.Timer_Tick);
                this.timer.Stop();
                this.timer.Dispose();
                this.timer = null;
            }

            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
