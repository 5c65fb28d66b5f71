/*
 * Hosts the add-in inside Outlook. It checks the Office version, creates an
 * Outlook2013DocumentSaver at startup, serves ribbon XML and the ribbon callback object, and tears
 * everything down at quit or shutdown. Startup creates the saver and subscribes to Quit.
 * StartupComplete then creates a UIMonitor with this object as its host, and UpdateUI uses the
 * ribbon stored by ObnevioRibbon_Load to refresh controls. The Quit handler, Shutdown and
 * ShutdownComplete each dispose a member only while it is non-null and then null it, so a member
 * is disposed at most once, whichever path runs first.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Obnevio.OfficePlugin.Resource.Error;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common.ComponentModel;

namespace Obnevio.OfficePlugin
{
    public sealed class SaveToLFOutlook : SellaDexBase, IUIMonitorHost
    {
        #region Member Variables

        private Microsoft.Office.Interop.Outlook.Application _application = null;
        private SellaDexRibbonWrapper _ribbonWrapper = null;
        /// <summary>
        /// Outlook's Application interface exposes both a Quit method and a Quit event, so the
        /// event is subscribed through this events interface to avoid the name clash.
        /// </summary>
        private ApplicationEvents_11_Event _applicationEvents_11_Event = null;
        private Outlook2013DocumentSaver _docSaver = null;
        /// <summary>
        /// ObnevioRibbon_Load sets this field. It stays null until Office loads the ribbon, and
        /// until then UpdateUI skips invalidation.
        /// </summary>
        private IRibbonUI _ribbonUI = null;
        private UIMonitor _uiMonitor = null;
        #endregion

        #region Implementation of abstract methods in parent class

        protected override string ApplicationCaption
        {
            get { return "Outlook"; }
        }

        protected override string ApplicationVersion
        {
            get { return "2013"; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs on Outlook's Quit event and disposes the monitor before the saver. The log lines
        /// use caption and version, giving for example "... for 'Outlook 2013' is unloaded.".
        /// </summary>
        void SaveToLFOutlook_Quit()
        {
            EventLogger.LogInformation("Start to unload Obnevio Office Integration for '{0} {1}'.", this.ApplicationCaption, ApplicationVersion);
            if (_uiMonitor != null)
            {
                _uiMonitor.Dispose();
                _uiMonitor = null;
            }

            if (_docSaver != null)
            {
                _docSaver.Dispose();
                _docSaver = null;
            }

            EventLogger.LogInformation("Obnevio Office Integration for '{0} {1}' is unloaded.", this.ApplicationCaption, ApplicationVersion);
        }
        #endregion

        #region Overrides of base class

        /// <summary>
        /// The add-in only loads when OfficeUtil reports Office 2013 or later.
        /// </summary>
        protected override bool PreConditionCheck()
        {
            return Operation.Utility.OfficeUtil.IsOffice2013() || Operation.Utility.OfficeUtil.IsOfficeLatestOrHigher();
        }

        /// <summary>
        /// The argument must be an Outlook Application. The as cast gives null for any other
        /// object, and subscribing to Quit through the null events reference would then throw.
        /// </summary>
        protected override void Startup(object application)
        {
            _application = application as Microsoft.Office.Interop.Outlook.Application;
            _docSaver = new Outlook2013DocumentSaver(_application);
            // The interop Application interface inherits the events interface, so this assignment
            // needs no explicit cast.
            _applicationEvents_11_Event = _application;
            _applicationEvents_11_Event.Quit += SaveToLFOutlook_Quit;
        }

        protected override void StartupComplete()
        {
            if (_uiMonitor == null)
            {
                // The monitor is created only once, after startup has finished, and it receives
                // this object as its IUIMonitorHost.
                _uiMonitor = new UIMonitor(this);
            }
        }
        protected override void Shutdown()
        {
            if (_uiMonitor != null)
            {
                _uiMonitor.Dispose();
                _uiMonitor = null;
            }
        }

        /// <summary>
        /// The saver is disposed before the COM reference to Application is released, since the
        /// saver was built from that Application. The IsComObject check is needed because
        /// ReleaseComObject accepts only runtime-callable wrappers.
        /// </summary>
        protected override void ShutdownComplete()
        {
            if (_docSaver != null)
            {
                _docSaver.Dispose();
                _docSaver = null;
            }

            if (_application != null)
            {
                if (Marshal.IsComObject(_application)) Marshal.ReleaseComObject(_application);
                _application = null;
            }
        }

        protected override ILfDocumentSaver GetSaverProxy()
        {
            return null;
        }

        #endregion

        #region Override of office 2013 onwards interface

        public override void ObnevioRibbon_Load(object ribbonUI) {
            _ribbonUI = ribbonUI as IRibbonUI;
        }

        /// <summary>
        /// Chooses ribbon XML by Office ribbon id. Compose ids get the compose XML; appointment,
        /// contact, task and journal get the inspector XML; read-style ids get the mail-read XML;
        /// and the explorer gets its own. For example, Microsoft.Outlook.Contact yields the
        /// inspector XML. Any other id is logged and gets an empty string, and so does every id
        /// while StartedInUI is false.
        /// </summary>
        public override string GetCustomUI(string RibbonID)
        {
            if (!StartedInUI)
            {
                return String.Empty;
            }

            if (RibbonID == "Microsoft.Outlook.Mail.Compose" ||
                RibbonID == "Microsoft.Outlook.Post.Compose" ||
                RibbonID == "Microsoft.Outlook.MeetingRequest.Send")
            {
                return Outlook2013DocumentSaver.GetOutlookMailComposeCustomUI();
            }
            else if (RibbonID == "Microsoft.Outlook.Appointment" ||
                     RibbonID == "Microsoft.Outlook.Contact" ||
                     RibbonID == "Microsoft.Outlook.Task" ||
                     RibbonID == "Microsoft.Outlook.Journal")
            {
                return Outlook2013DocumentSaver.GetOutlookInspectorCustomUI();
            }
            else if (RibbonID == "Microsoft.Outlook.Mail.Read" ||
                     RibbonID == "Microsoft.Outlook.Report" ||
                     RibbonID == "Microsoft.Outlook.Post.Read" ||
                     RibbonID == "Microsoft.Outlook.Response.Read" ||
                     RibbonID == "Microsoft.Outlook.MeetingRequest.Read" ||
                     RibbonID == "Microsoft.Outlook.DistributionList")
            {
                return Outlook2013DocumentSaver.GetOutlookMailReadCustomUI();
            }
            else if (RibbonID == "Microsoft.Outlook.Explorer")
            {
                return Outlook2013DocumentSaver.GetOutlookExplorerCustomUI();
            }

            EventLogger.LogInformation("The ribbon {0} doesn't have customization.", RibbonID);
            return string.Empty;
        }

        /// <summary>
        /// The wrapper is created once, and only after Startup has created the saver. Before that
        /// this returns null, and later calls return the same wrapper.
        /// </summary>
        public override ISellaDexRibbon GetRibbons()
        {
            if (_ribbonWrapper == null && _docSaver != null)
            {
                _ribbonWrapper = new SellaDexRibbonWrapper(_docSaver);
            }
            return _ribbonWrapper;
        }
        #endregion
        #region IUIMonitorHost Members

        /// <summary>
        /// The whole ribbon is invalidated only when the saver reports that an update is needed and
        /// the ribbon is loaded; Office then calls the getters again for its controls.
        /// UpdateCustomizedControl runs on every call, whether or not the ribbon was invalidated.
        /// </summary>
        void IUIMonitorHost.UpdateUI()
        {
            if (_docSaver != null)
            {
                if (_docSaver.UpdateUIRequired() && _ribbonUI != null)
                {
                    _ribbonUI.Invalidate();
                }

                _docSaver.UpdateCustomizedControl();
            }
        }
        #endregion
    }
}
