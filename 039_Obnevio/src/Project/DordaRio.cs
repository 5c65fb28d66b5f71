using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Microsoft.Win32;

namespace Obnevio.Project
{
    public static class DordaRio
    {
        public class ShowHelpRequestedEventArgs : EventArgs
        {
            public string HelpTopic { get; set; }
            public string Parameter { get; set; }
            public HelpEventSource Source { get; set; }
            
            public ShowHelpRequestedEventArgs(string helpTopic, HelpEventSource source = HelpEventSource.Unknown, string parameter = null)
            {
                this.HelpTopic = helpTopic;
                this.Parameter = parameter;
                this.Source = source;
            }
        }
        #region Control HelpInfo members


        /// <summary>
        /// Helper class to store the on-demand loaded Control HelpInfo.
        /// </summary>
        private class HelpInfo
        {
            string url;
            string keyword;
            HelpNavigator navigator;

            /// <summary>
            /// Copy constructor for type conversion
            /// </summary>
            /// <param name="info">Existing HelpInfo</param>
            public HelpInfo(HelpInfo info)
            {
                // Only the three base fields are copied, so a HelpInfoEx passed in loses its
                // control and method.
                this.url = info.url;
                this.keyword = info.keyword;
                this.navigator = info.navigator;
            }

            /// <summary>
            /// Infomation about registered help - includes its target and where it points to
            /// </summary>
            /// <param name="url">Url or directory containing target</param>
            /// <param name="keyword">Target page to navigate to</param>
            /// <param name="navigator">Type of help being display, see HelpNavigator</param>
            public HelpInfo(string url, string keyword, HelpNavigator navigator)
            {
                this.url = url;
                this.keyword = keyword;
                this.navigator = navigator;
            }

            /// <summary>
            /// Url to destination (directory for local html, uri for online)
            /// </summary>
            public string Url
            {
                [DebuggerStepThrough]
                get { return url; }
                [DebuggerStepThrough]
                set { url = value; }
            }

            /// <summary>
            /// Destination page
            /// </summary>
            public string Keyword
            {
                [DebuggerStepThrough]
                get { return keyword; }
                [DebuggerStepThrough]
                set { keyword = value; }
            }

            /// <summary>
            /// Destination type
            /// </summary>
            public HelpNavigator Navigator
            {
                [DebuggerStepThrough]
                get { return navigator; }
                [DebuggerStepThrough]
                set { navigator = value; }
            }
        }

        /// <summary>
        /// helper class storing info to be used in the helpthread
        /// </summary>
        private class HelpInfoEx : HelpInfo
        {
            /// <summary>
            /// One instance carries a single request to the pool thread. The worker rewrites Url
            /// and Keyword on it, never on the entries in helpInfos.
            /// </summary>
            Control control;
            HelpProviderMethod helpMethod;

            public HelpInfoEx(Control control, string url, string keyword, HelpNavigator navigator, HelpProviderMethod helpMethod) :
                base(url, keyword, navigator)
            {
                this.control = control;
                this.helpMethod = helpMethod;
            }

            public Control Control
            {
                [DebuggerStepThrough]
                get { return control; }
                [DebuggerStepThrough]
                set { control = value; }
            }

            public HelpProviderMethod HelpMethod
            {
                [DebuggerStepThrough]
                get { return helpMethod; }
                [DebuggerStepThrough]
                set { helpMethod = value; }
            }
        }

        private static bool opening = false;
        private static Dictionary<Type, HelpInfo> cachedInfo = new Dictionary<Type, HelpInfo>();
        /// <summary>
        /// Redirect keys compare case-insensitively, so "Setup" and "SETUP" are one entry.
        /// </summary>
        private static Dictionary<string, string> helpTopicRedirect = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Registered controls stay referenced here until UnregisterControl.
        /// </summary>
        private static Dictionary<Control, HelpInfo> helpInfos = new Dictionary<Control, HelpInfo>();
        private static string defaultUrl;
        private static HelpProviderMethod providerMethod = HelpProviderMethod.None;
        private static HelpProviderLocalization localizationMethod = HelpProviderLocalization.CultureRegion;
        private static bool canCheckForInternet = true;
        private static string customUrl;
        private static string defaultHelpDirectory;
        private static string defaultHelpPage = "index";
        private static string defaultHelpExt = "htm";
        private static string helpFileBase;
        private static string webHelpFileBase;
        /// <summary>
        /// Ping timeout in milliseconds.
        /// </summary>
        private static int onlineHelpTimeout = 1000;

        private static CultureInfo helpCulture = null;
        #endregion

        #region Events

		/// <summary>
		/// LocalHelpNotFound event is fired when a local help file could not be located.
		/// </summary>
		public static event LocalHelpNotFoundHandler LocalHelpNotFound;

        /// <summary>
        /// Fired when a method has not been selected and needs to be selected for help to be displayed.
        /// </summary>
        public static event EventHandler NeedProviderMethod;

        /// <summary>
        /// Event hook to provide the calling assembly with information
        /// about which help topic is being requested, and if asynchronous,
        /// the success or failure of the help request.
        /// </summary>
        public static event EventHandler<ShowHelpRequestedEventArgs> AfterShowHelpRequestedEvent;
        #endregion

        #region Properties

        /// <summary>
        /// Returns a list of help topics that should be redirected. For example:
        /// <br>"TopicToDeprecate" -> "ReplacementTopic"</br>
        /// </summary>
        public static Dictionary<string, string> HelpRedirects
        {
            get { return helpTopicRedirect; }
        }

		/// <summary>
		/// Gets or sets the Guardian help chm filename.
		/// </summary>
		public static string ChmFileName { get; set; }

        /// <summary>
        /// Set the default URL for help: No trailing slash.
        /// </summary>
        public static string DefaultUrl
        {
            get { return DordaRio.defaultUrl; }
            set { DordaRio.defaultUrl = value; }
        }

        /// <summary>
        /// Gets or sets a help culture.
        /// </summary>
        public static CultureInfo HelpCulture
        {
            get { return helpCulture; }
            set { helpCulture = value; }
        }

        /// <summary>
        /// Setup the HelpFileBase for program specific prefix to help urls/files.
        /// This will only apply to non "DefaultHelpPage" pages. 
        /// </summary>
        public static string HelpFileBase
        {
            get { return DordaRio.helpFileBase; }
            set 
            { 
                DordaRio.helpFileBase = value;
                // Make helpFileBase and webHelpFileBase equal if not already
                if (string.IsNullOrEmpty(webHelpFileBase))
                {
                    webHelpFileBase = helpFileBase;
                }
            }
        }

        /// <summary>
        /// Setup the webHelpFileBase for program web specific prefix to help urls/files.
        /// This will only apply to non "DefaultHelpPage" pages. This is the setting for web based help files. 
        /// </summary>
        public static string WebHelpFileBase
        {
            get { return DordaRio.webHelpFileBase; }
            set { DordaRio.webHelpFileBase = value; }
        }

		/// <summary>
		/// Get or set the time to wait for an online help response.
		/// </summary>
		public static int OnlineHelpTimeout
		{
			get { return DordaRio.onlineHelpTimeout; }
			set { DordaRio.onlineHelpTimeout = value; }
		}

		/// <summary>
		/// Stores the page that is the Default Help Page for your site. If a user asks for help but we don't have a context specific help file
		/// for that control then we will show help specified here and not give status of 404.
		/// </summary>
		public static string DefaultHelpPage
		{
			get{ return DordaRio.defaultHelpPage;}
			set{DordaRio.defaultHelpPage = value;}
		}

		/// <summary>
		/// Stores the extension that is the Default Extension for your help files. If a user asks for help but we don't have a context specific help file
		/// for that control then we will show help specified here and not give status of 404.
		/// </summary>
		public static string DefaultHelpExt
		{
			get {return DordaRio.defaultHelpExt;}
			set {DordaRio.defaultHelpExt = value;}
		}

        /// <summary>
        /// A location to store help as set by the user. This url will always be used when ProviderMethod.CustomWeb is set.
        /// </summary>
        public static string CustomUrl
        {
            get { return DordaRio.customUrl;}
            set { DordaRio.customUrl = value;}
        }

        /// <summary>
        /// Folder that contains HTML help files: Must have backslash at end: Can be relative to the executable directory or an absoloute directory e.g. Help\ or c:\MyWeb\Help\ Only used for local HTML help files
        /// </summary>
        public static string DefaultHelpDirectory
        {
            get { return DordaRio.defaultHelpDirectory;}
            set { DordaRio.defaultHelpDirectory = value;}
        }

        /// <summary>
        /// This allows one to change the type of help programatically. Also see CanCheckForInternet flag.
        /// </summary>
        public static HelpProviderMethod ProviderMethod
        {
            get { return DordaRio.providerMethod;}
            set { DordaRio.providerMethod = value;}
        }

        /// <summary>
        /// The provider has the ability to check to see if there is a connection to the internet before
        /// attempting an online help connection. This will look to see if it is able to ping the site specified.
        /// If this fails it will attempt to use local help. If the user has external internet access and a firewall will not allow
        /// the ping command then they will be forced to use local help. If this is the case this can be disabled.
        /// </summary>
        public static bool CanCheckForInternet
        {
            get { return DordaRio.canCheckForInternet; }
            set { DordaRio.canCheckForInternet = value; }
        }

        /// <summary>
        /// The Provider has the ability to localize some help techniques. You can for instance localize a local chm and
        /// have the CHM provider use the approriate chm for your locale.
        /// </summary>
        public static HelpProviderLocalization LocalizationMethod
        {
            get { return DordaRio.localizationMethod; }
            set { DordaRio.localizationMethod = value; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Binds a control to the HelpProvider. This generates a HelpRequested and QueryAccessibilityHelp events which launch context sensitive help.
        /// </summary>
        /// <param name="control">Control that will receive HelpNamespace and HelpTopic Members. Right now this has no effect on
        /// help topic ids</param>
        public static void RegisterControl(Control control)
        {
            HelpInfo info = ConstructHelpInfo(control);
            if (info == null)
            {
                return;
            }
            RegisterControlInternal(control, info.Url, info.Keyword, info.Navigator);
        }

        /// <summary>
        /// Binds a control to the HelpProvider. This generates a HelpRequested and QueryAccessibilityHelp events which launch context sensitive help.
        /// </summary>
        /// <param name="control">Control that will receive HelpNamespace and HelpTopic Members.</param>
        /// <param name="topicId">The topic id to use for help.</param>
        public static void RegisterControl(Control control, int topicId)
        {
            // The empty url makes the worker fall back to DefaultHelpDirectory.
            RegisterControlInternal(control, string.Empty, topicId.ToString(), HelpNavigator.TopicId);
        }

        /// <summary>
        /// Binds a control to the HelpProvider. This generates a HelpRequested and QueryAccessibilityHelp events which launch context sensitive help.
        /// </summary>
        /// <param name="control">Control that will receive HelpNamespace and HelpTopic Members.</param>
        /// <param name="keyword">The topic keyword to use for help.</param>
        public static void RegisterControl(Control control, string keyword)
        {
            HelpNavigator navigator = HelpNavigator.TableOfContents;

            int val;
            // This is the same normalisation RegisterControlInternal repeats, e.g. "0042" becomes
            // TopicId "42".
            if (int.TryParse(keyword, out val))
            {
                navigator = HelpNavigator.TopicId;
                keyword = val.ToString();
            }
            else if (!string.IsNullOrEmpty(keyword))
            {
                navigator = HelpNavigator.Topic;
            }
            else
            {
                keyword = null;
            }
            RegisterControlInternal(control, string.Empty, keyword, navigator);
        }

        /// <summary>
        /// Unbind this control so it will ignore help requests
        /// </summary>
        /// <param name="control">Control to unbind</param>
        public static void UnregisterControl(Control control)
        {
            // Null and unregistered controls are ignored.
            if (control != null && helpInfos.ContainsKey(control))
            {
                helpInfos.Remove(control);
                control.HelpRequested -= new HelpEventHandler(Control_HelpRequested);
                control.QueryAccessibilityHelp -= new QueryAccessibilityHelpEventHandler(Control_QueryAccessibilityHelp);
            }
        }

        /// <summary>
        /// Returns control registration info
        /// </summary>
        /// <param name="control">Control whose registration status is needed</param>
        public static bool IsControlRegistered(Control control)
        {
            // control must not be null, since dictionary lookups throw on a null key.
            return helpInfos.ContainsKey(control);
        }

        /// <summary>
        /// Shows help for the specified control based on this HelpProvider setting.
        /// This function is primarily intended to be used for dynamic invocation -- 
        /// user pressing F1.
        /// </summary>
        /// <param name="control">Target Control</param>
        public static void ShowHelp(Control control, bool throwEvent, HelpEventSource eventSource = HelpEventSource.Unknown, string eventParam = null)
        {
            // control must not be null, since dictionary lookups throw on a null key. An
            // unregistered control gets the table of contents with an empty keyword, which the
            // worker turns into DefaultHelpPage for web and local help.
            if (helpInfos.ContainsKey(control))
            {
                ShowHelpInternal(control, helpInfos[control].Url, helpInfos[control].Navigator, helpInfos[control].Keyword, throwEvent, eventSource, eventParam);
            }
            else
            {
                ShowHelpInternal(control, string.Empty, HelpNavigator.TableOfContents, string.Empty, throwEvent, eventSource, eventParam);
            }
        }

        /// <summary>
        /// Shows help for the control without raising the After help requested event
        /// </summary>
        /// <param name="control"></param>
        public static void ShowHelp(Control control)
        {
            ShowHelp(control, false, HelpEventSource.Unknown, null);
        }

        /// <summary>
        /// Shows help for the specified control based on this HelpProvider settings, 
        /// but ignoring the pre-registered help information. 
        /// </summary>
        /// <param name="control">The sumbmitting control: may be null. Used for local html help</param>
        /// <param name="navigator"></param>
        /// <param name="param">Content specific keyword</param>
        public static void ShowHelp(Control control, HelpNavigator navigator, string param, bool throwEvent = false, HelpEventSource eventSource = HelpEventSource.Unknown, string eventParam = null)
        {
            ShowHelpInternal(control, string.Empty, navigator, param, throwEvent, eventSource, eventParam);
        }

        /// <summary>
        /// Shows the topic of the scanning user guide.
        /// </summary>
        public static void ShowHelp(ScanningUserGuide topic)
        {
            ShowHelp(null, HelpNavigator.Topic, topic.ToString());
        }

        /// <summary>
        /// Shows help using the ProviderMethod member. If Provider Method is set to 
        /// ProviderMethod.CustomWeb than the url is retreived from CustomUrl 
        /// If it is not set to WEB or CustomWEB than local help is used with replaced user or culture
        /// strings in the file name, DefaultHelpPage and DefaultHelpExt values.
        /// Example Search.<culture>.<DefaultHelpExt>
        /// </summary>
        public static void ShowOnlineHelp(bool throwEvent = false, HelpEventSource eventSource = HelpEventSource.Unknown, string eventParam = null)
        {
            // A Chm, None or Unknown setting is overridden with Web here, so NeedProviderMethod is
            // never raised from this path.
            if (providerMethod == HelpProviderMethod.CustomWeb)
            {
                ShowHelpInternal(null, string.Empty, HelpNavigator.TableOfContents, string.Empty, HelpProviderMethod.CustomWeb, throwEvent, eventSource, eventParam);
            }
            else
            {
                ShowHelpInternal(null, string.Empty, HelpNavigator.TableOfContents, string.Empty, HelpProviderMethod.Web, throwEvent, eventSource, eventParam);
            }
        }

        /// <summary>
        /// /// Shows help using the ProviderMethod member. If Provider Method is set to 
        /// ProviderMethod.CustomWeb than the url is retreived from CustomUrl 
        /// If it is not set to WEB or CustomWEB than local help is used with replaced user or culture
        /// strings in the file name, DefaultHelpPage and DefaultHelpExt values.
        /// Example Search.<culture>.<DefaultHelpExt>
        /// url base is a keyword started with a slash (/).
        /// </summary>
        /// <param name="control"></param>
        /// <param name="navigator"></param>
        /// <param name="param"></param>
        public static void ShowOnlineHelp(Control control, HelpNavigator navigator, string param, bool throwEvent = false, HelpEventSource eventSource = HelpEventSource.Unknown, string eventParam = null)
        {
            if (providerMethod == HelpProviderMethod.CustomWeb)
            {
                ShowHelpInternal(control, string.Empty, navigator, param, HelpProviderMethod.CustomWeb, throwEvent, eventSource, eventParam);
            }
            else
            {
                ShowHelpInternal(control, string.Empty, navigator, param, HelpProviderMethod.Web, throwEvent, eventSource, eventParam);
            }
        }

        /// <summary>
        /// Sets up the Help redirects
        /// </summary>
        /// <param name="redirectFile"></param>
        public static void SetupHelpRedirects(string redirectFile)
        {
            if (string.IsNullOrWhiteSpace(redirectFile))
            {
                return;
            }

            // This takes the redirect text itself, one "Old|New" pair per line, split on
            // Environment.NewLine. Lines without exactly one "|" are ignored, and later pairs
            // replace earlier ones.
            foreach (var reserve in redirectFile.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    var items = reserve.Split('|');
                    if (items.Length == 2)
                    {
                        HelpRedirects[items[0]] = items[1];
                    }
                }
                catch (Exception)
                {
                    // ignore bad redirect
                }
            }
        }
        #endregion

        #region Internal Methods
        delegate void ShowHelpCallback(Control control, string url, HelpNavigator helpNavigator, string keyword);

        private static void ShowHelpInternal(Control control, string url, HelpNavigator helpNavigator, string keyWord, bool throwEvent, HelpEventSource eventSource, string eventParam)
        {
            ShowHelpInternal(control, url, helpNavigator, keyWord, providerMethod, throwEvent, eventSource, eventParam);
        }

        private static void ShowHelpInternal(Control control, string url, HelpNavigator helpNavigator, string keyWord, HelpProviderMethod helpMethod, bool throwEvent, HelpEventSource eventSource, string eventParam)
        {
            // While one request is queued or running, further requests are dropped, not queued.
            // ShowHelpThreaded clears the flag in its finally block, so each accepted request
            // produces exactly one worker.
            if (opening)
            {
                return;
            }

            if (helpMethod == HelpProviderMethod.None || helpMethod == HelpProviderMethod.Unknown)
            {
                // Handlers are expected to set ProviderMethod, so the static field is read again
                // after the call. With no handler subscribed the request goes on unchanged: None
                // then stops in the worker, and Unknown falls through to local HTML help.
                if (NeedProviderMethod != null)
                {
                    NeedProviderMethod.Invoke(null, EventArgs.Empty);
                    // Update the method
                    helpMethod = providerMethod;
                    if (helpMethod == HelpProviderMethod.None || helpMethod == HelpProviderMethod.Unknown)
                    {
                        return;
                    }
                }
            }
            // The flag is set before queueing because the worker resets it. Setting it afterwards
            // could let a fast worker finish first and leave the flag set for good.
            opening = true;
            ThreadPool.QueueUserWorkItem(new WaitCallback(ShowHelpThreaded), new HelpInfoEx(control, url, keyWord, helpNavigator, helpMethod));
            try
            {
                if (throwEvent && AfterShowHelpRequestedEvent != null)
                {
                    AfterShowHelpRequestedEvent(control, new ShowHelpRequestedEventArgs(keyWord, eventSource, eventParam));
                }
            }
            // We don't care if there is an unhandled exception. 
            catch {}
        }

        /// <summary>
        /// Actually shows the help. This is done in a seperate thread so we don't get hung up waiting for
        /// a ping or url response.
        /// </summary>
        /// <param name="param"></param>
        private static void ShowHelpThreaded(object param)
        {
            try
            {
                try
                {
                    // GetCultureString and GetUrl read the current thread's UI culture, so
                    // HelpCulture must be applied on this pool thread. A failure to set it is
                    // ignored.
                    if (helpCulture != null)
                    {
                        Thread.CurrentThread.CurrentUICulture = helpCulture;
                    }
                }
                catch
                {
                }

                HelpInfoEx helpInfo = (param as HelpInfoEx);
                // An empty Url falls back to DefaultHelpDirectory. Web and CustomWeb replace it
                // with their own base below.
                string helpUrl = string.IsNullOrEmpty(helpInfo.Url) ? defaultHelpDirectory : helpInfo.Url;
                bool urlBasedHelp = false;

                // None ends the request and Chm skips everything below. Unknown or any other value
                // falls through to local HTML help, using helpUrl from the line above.
                switch (helpInfo.HelpMethod)
                {
                    case HelpProviderMethod.None:
                        return;
                    case HelpProviderMethod.Chm:
                        ShowChmHelp(helpInfo);
                        return;
                    case HelpProviderMethod.Web:
                        helpUrl = DefaultUrl;
                        urlBasedHelp = true;
                        break;
                    case HelpProviderMethod.CustomWeb:
                        helpUrl = CustomUrl;
                        urlBasedHelp = true;
                        break;
                }

                int topicId;
                // Only Web and CustomWeb reach this check. A ping status other than Success or
                // DestinationProtocolUnreachable falls back to CHM help, and so does any
                // exception, including a null or relative URL that Uri rejects.
                if (CanCheckForInternet && urlBasedHelp )
                {
                    try
                    {
                        Uri uri = new Uri(helpUrl);
                        using (Ping p = new Ping())
                        {
                            var result = p.Send(uri.Host, OnlineHelpTimeout);
                            if (result.Status != IPStatus.Success &&
                                result.Status != IPStatus.DestinationProtocolUnreachable)
                            {
                                ShowChmHelp(helpInfo); //If ping fails show CHM
                                return;
                            }
                        }
                    }
                    catch
                    {
                        ShowChmHelp(helpInfo);
                        return;
                    }
                }

                // Empty or numeric keywords name no page. Table-of-contents requests get
                // DefaultHelpPage; otherwise the control's full type name is used with dots turned
                // into underscores, e.g. "App.Forms.MainForm" becomes "App_Forms_MainForm". With
                // neither, the keyword stays as it is.
                if (string.IsNullOrEmpty(helpInfo.Keyword) || int.TryParse(helpInfo.Keyword, out topicId))
                {//Topic Id's are numeric so use the default page instead this was done to allow moving guardian toc to a chm file
                    if (helpInfo.Navigator == HelpNavigator.TableOfContents)
                    {
                        helpInfo.Keyword = DefaultHelpPage;
                    }
                    else if (helpInfo.Control != null)
                    {
                        helpInfo.Keyword = helpInfo.Control.GetType().FullName.Replace(".", "_");
                    }
                }

                if (urlBasedHelp) //URL Based Help (e.g. Online Help)
                {
                    helpInfo.Url = GetWebUrl(helpUrl, helpInfo.Keyword, defaultHelpExt);
                    if (helpInfo.Control != null)
                    {
                        // URL help needs a control to marshal to the UI thread. Without one, or
                        // without an active form, nothing is shown.
                        ShowHelpWrapper(helpInfo.Control, helpInfo.Url);
                    }
                    else if (Form.ActiveForm != null)
                    {
                        ShowHelpWrapper(Form.ActiveForm, helpInfo.Url);
                    }
                }
                else //Local Help (e.g., Local HTML file)
                {
                    ShowLocalHelp(helpUrl, helpInfo.Keyword, defaultHelpExt);
                }
            }
            catch { }
            finally
            {
                // The flag is always cleared, even after early returns and swallowed errors, so
                // the next request is accepted.
                opening = false;
            }
        }

        /// <summary>
        /// Use Chm File Based Help
        /// </summary>
        /// <param name="helpInfo"></param>
        private static void ShowChmHelp(HelpInfoEx helpInfo)
        {
            // Url is replaced by the resolved CHM path. The worker owns this HelpInfoEx, so
            // registered entries are unaffected.
            helpInfo.Url = GetUrl(helpInfo.Url);

            string chmPage;
            // The null check is needed because dictionary lookups throw on a null key. A redirect
            // target replaces the keyword before the extension is added.
            if (helpInfo.Keyword == null || !helpTopicRedirect.TryGetValue(helpInfo.Keyword, out chmPage))
            {
                chmPage = helpInfo.Keyword;
            }

            // ".htm" is appended to everything but TopicId, whatever DefaultHelpExt says, and a
            // null keyword becomes just ".htm". For example "Setup" gives "Setup.htm", while
            // TopicId "777" stays "777".
            if (helpInfo.Navigator != HelpNavigator.TopicId)
            {
                chmPage += ".htm";
            }

            ShowHelpWrapper(helpInfo.Control, helpInfo.Url, helpInfo.Navigator, chmPage);
        }

        /// <summary>
        /// wrap the get Url call in an invoke to prevent thread deadlocks.
        /// </summary>
        /// <param name="control"></param>
        private static void ShowHelpWrapper(Control control, string url, HelpNavigator helpNavigator, string keyword)
        {
            ShowHelpCallback sfc = new ShowHelpCallback(ShowHelpFunction);
            // A null control falls back to the active form; if there is none, nothing is shown.
            if (control == null)
            {
                control = Form.ActiveForm;
            }
            if (control != null)
            {
                // Invoke runs the call on the control's UI thread and blocks this pool thread
                // until it returns, so the opening flag stays set until then.
                control.Invoke(sfc, new object[] { control, url, helpNavigator, keyword });
            }
        }

        private static void ShowHelpWrapper(Control control, string url)
        {
            // BeginInvoke returns at once, so the worker ends and clears the opening flag before
            // the help window opens. The control must not be null, which both callers ensure.
            control.BeginInvoke( (ShowHelpCallback) ShowHelpFunction, new object[] { control, url, HelpNavigator.TableOfContents, string.Empty});
        }

        private static void ShowHelpFunction(Control control, string url, HelpNavigator helpNavigator, string keyword)
        {
            // The owner is passed as null; the control only picked the thread to run on.
            Help.ShowHelp(null, url, helpNavigator, keyword);
        }

        /// <summary>
        /// Can specify help to appear for a given id using topic id rather than full
        /// url path.
        /// </summary>
        /// <param name="keyWord">This is a keyword containing text, or numeric keyword (e.g. 777)</param>
        /// <returns></returns>
        private static string GetWebUrl(string helpUrl, string keyWord, string extension)
        {
            //Get help page
            string helpPage;
            // keyWord must be non-null here: a null key throws, and the worker's catch-all ends
            // the request with nothing shown.
            if (helpTopicRedirect.TryGetValue(keyWord, out helpPage))
            {
                keyWord = helpPage;
            }
        
            //Job Aid keyword processing
            //Used to support help files saved directly from Fronteir for use with CHM
            if (keyWord != DefaultHelpPage)
            {
                // The prefix is skipped only for DefaultHelpPage, compared after the redirect. A
                // null WebHelpFileBase concatenates as nothing.
                keyWord = WebHelpFileBase + keyWord; //Append extra keyword
            }

            if (!string.IsNullOrEmpty(helpUrl) && !helpUrl.EndsWith("/"))
            {
                helpUrl += "/";
            }

            string strExt = "." + extension;

            if (!string.IsNullOrEmpty(keyWord) && !keyWord.EndsWith(strExt))
            {
                keyWord += strExt;
            }

            // Example: base "B", keyword "Setup", WebHelpFileBase "App_", extension "htm" and
            // culture "de-DE" under CultureRegion give "B/de-de/App_Setup.htm".
            helpUrl = string.Format("{0}{1}/{2}", helpUrl, GetCultureString().ToLower(), keyWord);
            // Backslashes in the result become "%2F", the escaped form of "/".
            helpUrl = helpUrl.Replace("\\", "%2F"); //Fix slashes and back slashes.
            return helpUrl;
        }

        /// <summary>
        /// Retreives a replacement keyword or returns null if there are none.
        /// This is used where help topic changes between releases and where you do not want to
        /// maintain a new help topic.
        /// </summary>
        public static string GetHelpRedirect(string keyWord)
        {
            string helpPage;
            if (helpTopicRedirect.TryGetValue(keyWord, out helpPage))
            {
                return helpPage;
            }
            return null;
        }

        private static void ShowLocalHelp(string helpUrl, string keyWord, string extension)
        {
            // An empty registry result falls back to starting "iexplore".
            string browserPath = GetBrowserPath();
            if (browserPath == string.Empty)
            {
                browserPath = "iexplore";
            }
            string helpLink = string.Empty;
            if (!String.IsNullOrEmpty(helpUrl) && !helpUrl.EndsWith("\\"))
            {
                helpUrl += "\\";
            }

            // Local pages are prefixed with HelpFileBase, not WebHelpFileBase. DefaultHelpPage
            // stays bare.
            if ( keyWord != DefaultHelpPage )
            {  //Job Aid keyword processing
               //Used to support help files saved directly from Fronteir for use with CHM
               keyWord = HelpFileBase + keyWord;
            }

            string strExt = "." + extension;

            if ( !String.IsNullOrEmpty(keyWord) && !keyWord.EndsWith(strExt) )
            {
                keyWord += strExt;
            }
            // Each candidate folder is chosen by whether it holds DefaultHelpPage.extension, not
            // the requested page. The order is full culture name, then the part before the dash,
            // then the help root, then "en" and "en-us". The last two open DefaultHelpPage instead
            // of the keyword, and when none exists LocalHelpNotFound is raised and no browser
            // starts.
            string cultureString = GetCultureString(HelpProviderLocalization.CultureRegion);
            if ( File.Exists( string.Format("{0}{1}\\{2}.{3}", helpUrl, cultureString, DefaultHelpPage, extension)))
            { //Culture Found
                helpLink = string.Format("File://{0}{1}\\{2}", helpUrl, cultureString, keyWord);
            }
            else
            { // try iso 639-2 Language 3 char
                cultureString = GetCultureString(HelpProviderLocalization.ISO2);
                if ( File.Exists( string.Format("{0}{1}\\{2}.{3}", helpUrl, cultureString, DefaultHelpPage, extension)))
                {
                    helpLink = string.Format("File://{0}{1}\\{2}", helpUrl, cultureString, keyWord);
                }
                else if (File.Exists(string.Format("{0}{1}.{2}", helpUrl, DefaultHelpPage, extension)))
                {    //Try help root dir
                    helpLink = string.Format("File://{0}{1}", helpUrl, keyWord);
                }
                else
                {   //Try English help files

                    cultureString = "en";
                    if (File.Exists(string.Format("{0}{1}\\{2}.{3}", helpUrl, cultureString, DefaultHelpPage, extension)))
                    {
                        helpLink = string.Format("File://{0}{1}\\{2}.{3}", helpUrl, cultureString, DefaultHelpPage, extension);
                    }
                    else
                    {
                        cultureString = "en-us";
                        if (File.Exists(string.Format("{0}{1}\\{2}.{3}", helpUrl, cultureString, DefaultHelpPage, extension)))
                        {
                            helpLink = string.Format("File://{0}{1}\\{2}.{3}", helpUrl, cultureString, DefaultHelpPage, extension);
                        }
                        else
                        {
                            if (LocalHelpNotFound != null)
                            {
                                LocalHelpNotFound();
                            }
                            return;
                        }
                    }
                }
            }
            
			Process p = new Process();
			p.StartInfo = new ProcessStartInfo(browserPath);
			// The link is quoted so a path with spaces reaches the browser as one argument.
			p.StartInfo.Arguments = "\"" + helpLink + "\"";
			p.Start();
        }

        private static string GetBrowserPath()
        {
            // first try the users locally defined browser. Default browser is the key.
            string browserPath = string.Empty;
            RegistryKey key = null;
            try
            {
                // The default value of the HTTP open command is read first, then the user's http
                // URL association.
                key = Registry.ClassesRoot.OpenSubKey("HTTP\\shell\\open\\command", false);
                if (key == null)
                {
                    key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\Shell\\Associations\\UrlAssociations\\http", false);
                }

                if (key != null)
                {
                    //trim off quotes
                    browserPath = key.GetValue(null).ToString().ToLower().Replace("\"", "");
                    // A command such as c:\apps\b.exe -1 %1, once quotes are removed and it is
                    // lower-cased, is cut after the last ".exe" to c:\apps\b.exe.
                    if (!browserPath.EndsWith("exe"))
                    {
                        //get rid of everything after the ".exe"
                        browserPath = browserPath.Substring(0, browserPath.LastIndexOf(".exe") + 4);
                    }

                    key.Close();
                }
            }
            catch
            {
                // Any failure, including a key with no default value, yields empty, so the caller
                // falls back to iexplore.
                return string.Empty;
            }

            return browserPath;
        }

        private static string GetCultureString()
        {
             return GetCultureString(localizationMethod);
        }

        private static string GetCultureString(HelpProviderLocalization method)
        {
            // This reads the current thread's UI culture, which the worker may have set from
            // HelpCulture. For "de-DE": ISO2 gives "de", ISO3 "deu", Windows "DEU", CultureRegion
            // "de-DE". ISO2 returns a name without a dash whole.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            switch (method)
            {
                case HelpProviderLocalization.ISO2:
                    string cultureProp = culture.Name;
                    int dashIndex = cultureProp.IndexOf('-');
                    if (dashIndex > 0)
                    {
                        return cultureProp.Substring(0, dashIndex);
                    }
                    return cultureProp;
                case HelpProviderLocalization.ISO3:
                    return culture.ThreeLetterISOLanguageName;
                case HelpProviderLocalization.Windows:
                    return culture.ThreeLetterWindowsLanguageName;
                case HelpProviderLocalization.CultureRegion:
                    return culture.Name;
                default:
                    return CultureInfo.InvariantCulture.Name;
            }
        }
        #endregion

        #region private methods

        private static HelpInfo ConstructHelpInfo(Control control)
        {
            Type t = control.GetType();

            // Results are cached per type only when the attribute is present, so types without it
            // repeat the reflection on every call. A cache hit returns a copy, but the first
            // lookup returns the cached instance itself. The first attribute found wins, inherited
            // ones included, and a null Url becomes empty.
            if (cachedInfo.ContainsKey(t))
            {
                return new HelpInfo(cachedInfo[t]);
            }
            else
            {
                object[] tempInfo = t.GetCustomAttributes(typeof(HelpTopicAttribute), true);
                if (tempInfo != null && tempInfo.Length != 0)
                {
                    HelpTopicAttribute htb = ((HelpTopicAttribute)tempInfo[0]);
                    HelpInfo info = new HelpInfo(
                        string.IsNullOrEmpty(htb.Url) ? string.Empty : htb.Url,
                        htb.Keyword,
                        htb.Navigator );

                    cachedInfo.Add(t, info);
                    return info;
                }
                else
                {
                    return null;
                }
            }
        }

        private static void RegisterControlInternal(Control control, string url, string keyword, HelpNavigator navigator)
        {
            int val;
            // The keyword overrides the navigator passed in. Numeric text becomes TopicId in
            // canonical form, e.g. "0042" becomes "42"; other non-empty text becomes Topic; empty
            // text becomes null and the navigator is kept.
            if (int.TryParse(keyword, out val))
            {
                navigator = HelpNavigator.TopicId;
                keyword = val.ToString();
            }
            else if (!string.IsNullOrEmpty(keyword))
            {
                navigator = HelpNavigator.Topic;
            }
            else
            {
                keyword = null;
            }

            // Registering again first unregisters, so handlers are not attached twice and Add does
            // not throw on the existing key.
            if (IsControlRegistered(control))
            {
                UnregisterControl(control);
            }

            control.HelpRequested += new HelpEventHandler(Control_HelpRequested);
            control.QueryAccessibilityHelp += new QueryAccessibilityHelpEventHandler(Control_QueryAccessibilityHelp);
            helpInfos.Add(control, new HelpInfo(url, keyword, navigator));
        }

        private static void Control_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Marking the event handled stops it bubbling to parent controls, which would
            // otherwise raise their own help.
            hlpevent.Handled = true;
            ShowHelp((Control)sender);
        }

        private static void Control_QueryAccessibilityHelp(object sender, 
            QueryAccessibilityHelpEventArgs e)
        {
            Control c = (Control)sender;
            if (helpInfos.ContainsKey(c))
            {
                // Clearing HelpString makes accessibility clients use the namespace and keyword
                // instead.
                e.HelpString = null;
                e.HelpNamespace = helpInfos[c].Url;
                e.HelpKeyword = helpInfos[c].Keyword;
            }
        }
        #endregion

        /// <summary>
        /// Function to return From CHM to HTML converted Help should be in #\\Help where # os the first level directory
        /// Under the root of the executable and www is 2nd level. e.g. c:\MyWeb\bin\Help, 2nd Level is Help
        /// this should also be localized files extracts in the #\\Help directory as to avoid file locking with
        /// x64 and x86 versions of the control running at the same time.
        /// </summary>
        private static string GetUrl()
        {
            return GetUrl(string.Empty);
        }

        private static string GetUrl (string url)
        {
            string locale = Thread.CurrentThread.CurrentUICulture.Name;
            // Probe order, for locale "de-DE", root "Help", ChmFileName "app.chm" and an empty
            // url: "Help\de-DE\app.chm", then "Help\de\app.chm", then "Help\app.chm". If none
            // exists, "Help" is returned unchecked. Without ChmFileName the first probes test
            // folders, which File.Exists never accepts, so the result is root combined with url.
            string helpRootDirectory = string.IsNullOrEmpty(defaultHelpDirectory) ? "." : defaultHelpDirectory;

            string directory = Path.Combine(helpRootDirectory, locale);   
            // An absolute url makes Path.Combine drop the root and locale parts.
            directory = Path.Combine(directory, url);
            if (!string.IsNullOrEmpty(ChmFileName))
            {
                directory = Path.Combine(directory, ChmFileName);
            }
            if (File.Exists(directory))
                return directory;

            int cultureIndex = locale.IndexOf('-');
            if (cultureIndex > 0)
            {
                locale = locale.Substring(0, cultureIndex);
                directory = Path.Combine(helpRootDirectory, locale);
                directory = Path.Combine(directory, url);
                if (!string.IsNullOrEmpty(ChmFileName))
                {
                    directory = Path.Combine(directory, ChmFileName);
                }
                if (File.Exists(directory))
                    return directory;
            }

            directory = Path.Combine(helpRootDirectory, url);
            if (!string.IsNullOrEmpty(ChmFileName))
            {
                directory = Path.Combine(directory, ChmFileName);
                if (File.Exists(directory))
                    return directory;
            }

            directory = Path.Combine(helpRootDirectory, url);
            return directory;
        } 
    }
}
