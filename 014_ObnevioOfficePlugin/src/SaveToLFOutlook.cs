/*
 * Hosts the Outlook 2010 add-in. Overrides of SellaDexBase create a UIMonitor at startup, dispose
 * it and the document saver at shutdown, and release the Outlook application COM object.
 * GetCustomUI chooses which embedded ribbon XML Outlook loads for each ribbon id, and GetRibbons
 * wraps the document saver for ribbon callbacks. The IRibbonUI received in ObnevioRibbon_Load is
 * kept so that UpdateUI, reached through IUIMonitorHost, can invalidate the ribbon when the saver
 * reports that the UI needs refreshing.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Operation;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// COM visibility lets Office create this object and call its public ribbon callbacks by name.
    /// </summary>
    [ComVisible(true)]
    public sealed class SaveToLFOutlook : SellaDexBase, IUIMonitorHost
    {
        #region Members
        private Microsoft.Office.Interop.Outlook.Application application;
        /// <summary>
        /// Created on first use by GetRibbons, and stays null while _docSaver is null.
        /// </summary>
        private SellaDexRibbonWrapper _ribbonWrapper;
        private ApplicationEvents_11_Event applicationEvents_11_Event;
        private Outlook2010DocumentSaver _docSaver;
        /// <summary>
        /// Set in ObnevioRibbon_Load. While it is null, UpdateUI skips invalidation.
        /// </summary>
        private IRibbonUI _ribbonUI;
        /// <summary>
        /// Created in StartupComplete and disposed, then nulled, in Shutdown or
        /// SaveToLFOutlook_Quit.
        /// </summary>
        private UIMonitor uiMonitor = null;
        #endregion

        #region Base Class
        protected override string ApplicationCaption
        {
            get { return "Outlook"; }
        }

        /// <summary>
        /// Together with ApplicationCaption, this fills the '{0} {1}' placeholders of the load and
        /// unload log messages, giving 'Outlook 2010'.
        /// </summary>
        protected override string ApplicationVersion
        {
            get { return "2010"; }
        }

        /// <summary>
        /// Construct Obnevio Integration Add-In object.
        /// </summary>
        public SaveToLFOutlook()
        {
        }


        /// <summary>
        /// Callback when add-in is unloaded.
        /// </summary>
        private void SaveToLFOutlook_Quit()
        {
            EventLogger.LogInformation("Start to unload Obnevio Office Integration for '{0} {1}'.", ApplicationCaption, ApplicationVersion);
            // The monitor is disposed before the saver, and each field is nulled so that a later
            // Shutdown or ShutdownComplete finds nothing left to dispose.
            if (uiMonitor != null)
            {
                uiMonitor.Dispose();
                uiMonitor = null;
            }

            if (_docSaver != null)
            {
                _docSaver.Dispose();
                _docSaver = null;
            }

            EventLogger.LogInformation("Obnevio Office Integration for '{0} {1}' is unloaded.", ApplicationCaption, ApplicationVersion);
        }

        // Make sure Outlook is Outlook 2010
        protected override bool PreConditionCheck()
        {
            return OfficeUtil.IsOffice2010();
        }

        protected override void StartupComplete()
        {
            // The null check keeps the existing monitor on a repeated call instead of creating a
            // second one.
            if (uiMonitor == null)
            {
                uiMonitor = new UIMonitor(this);
            }
        }

        protected override void Shutdown()
        {
            // Nulling after Dispose makes a second call, or a later SaveToLFOutlook_Quit, skip the
            // monitor.
            if (uiMonitor != null)
            {
                uiMonitor.Dispose();
                uiMonitor = null;
            }
        }

        protected override void ShutdownComplete()
        {
            if (_docSaver != null)
            {
                _docSaver.Dispose();
                _docSaver = null;
            }

            // release every piece of COM thing here
            if (application != null)
            {
                Marshal.ReleaseComObject(application);
                application = null;
            }
        }

        protected override ILfDocumentSaver GetSaverProxy()
        {
            return null;
        }
        #endregion

        #region IRibbonExtensibility Members

        /// <summary>
        /// Call back when the ribbon is loaded
        /// </summary>
        /// <param name="ribbonUI"></param>
        public override void ObnevioRibbon_Load(object ribbonUI)
        {
            // The 'as' cast leaves _ribbonUI null if the argument is not an IRibbonUI, and
            // UpdateUI then never invalidates.
            _ribbonUI = ribbonUI as IRibbonUI;
        }

        /// <summary>
        /// Overriden from base class.
        /// Returns the XML for the ribbon depending on which ribbon is loaded.
        /// </summary>
        /// <param name="RibbonID"></param>
        /// <returns></returns>
        public override string GetCustomUI(string RibbonID)
        {
            // When the add-in was not started in the UI, every ribbon id gets an empty string, so
            // Outlook applies no customization.
            if (!StartedInUI)
            {
                return string.Empty;
            }

            // Ribbon ids are grouped by the XML they receive: compose windows, other inspectors,
            // read windows and the main explorer. For example, 'Microsoft.Outlook.Report' gets the
            // mail-read XML. Unlisted ids are logged and get an empty string.
            if (RibbonID == "Microsoft.Outlook.Mail.Compose"
                || RibbonID == "Microsoft.Outlook.Post.Compose"
                || RibbonID == "Microsoft.Outlook.MeetingRequest.Send")
            {
                return Outlook2010DocumentSaver.GetOutlookMailComposeCustomUI();
            }
            else if (RibbonID == "Microsoft.Outlook.Appointment"
                || RibbonID == "Microsoft.Outlook.Contact"
                || RibbonID == "Microsoft.Outlook.Task"
                || RibbonID == "Microsoft.Outlook.Journal")
            {
                return Outlook2010DocumentSaver.GetOutlookInspectorCustomUI();
            }
            else if (RibbonID == "Microsoft.Outlook.Mail.Read"
                || RibbonID == "Microsoft.Outlook.Report"
                || RibbonID == "Microsoft.Outlook.Post.Read"
                || RibbonID == "Microsoft.Outlook.Response.Read"
                || RibbonID == "Microsoft.Outlook.MeetingRequest.Read"
                || RibbonID == "Microsoft.Outlook.DistributionList")
            {
                return Outlook2010DocumentSaver.GetOutlookMailReadCustomUI();
            }
            else if (RibbonID == "Microsoft.Outlook.Explorer")
            {
                return Outlook2010DocumentSaver.GetOutlookExplorerCustomUI();
            }
            else
            {
                EventLogger.LogInformation("The ribbon {0} doesn't have customization.", RibbonID);
                return string.Empty;
            }
        }

        public override ISellaDexRibbon GetRibbons()
        {
            // The wrapper is built once, and only after _docSaver exists; until then this returns
            // null.
            if (_ribbonWrapper == null && _docSaver != null)
            {
                _ribbonWrapper = new SellaDexRibbonWrapper(_docSaver);
            }
            return _ribbonWrapper;
        }

        void IUIMonitorHost.UpdateUI()
        {
            if (_docSaver != null)
            {
                // Invalidate makes Office re-query every callback of this ribbon, so it runs only
                // when the saver reports a change. UpdateCustomizedControl runs on every call
                // either way.
                if (_docSaver.UpdateUIRequired())
                {
                    if (_ribbonUI != null)
                    {
                        _ribbonUI.Invalidate();
                    }
                }

                _docSaver.UpdateCustomizedControl();
            }
        }
        #endregion
    }
}
