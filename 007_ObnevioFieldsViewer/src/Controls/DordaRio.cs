using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Collections.Generic;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Controls the behavior and display of the Help button and help text for a Form.
    /// </summary>
    internal static class DordaRio
    {
        private class HelpInfo
        {
            private string url;
            private string keyword;
            private HelpNavigator navigator;

            public HelpInfo(HelpInfo info)
            {
                this.url = info.url;
                this.keyword = info.keyword;
                this.navigator = info.navigator;
            }
            public HelpInfo(string url, string keyword, HelpNavigator navigator)
            {
                this.url = url;
                this.keyword = keyword;
                this.navigator = navigator;
            }
            public string Url
            {
                [DebuggerStepThrough]
                get { return url; }
                [DebuggerStepThrough]
                set { url = value; }
            }
            public string Keyword
            {
                [DebuggerStepThrough]
                get { return keyword; }
                [DebuggerStepThrough]
                set { keyword = value; }
            }
            public HelpNavigator Navigator
            {
                [DebuggerStepThrough]
                get { return navigator; }
                [DebuggerStepThrough]
                set { navigator = value; }
            }
        }
        private class HelpInfoEx : HelpInfo
        {
            private Control control;
            //Allows the HelpInfo to have its own provider method that overrides the default
            private HelpProviderMethod helpMethod;

            public HelpInfoEx(Control control, string url, string keyword, HelpNavigator navigator, HelpProviderMethod helpMethod)
                : base(url, keyword, navigator)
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
            //Allows the HelpInfo to have its own provider method that overrides the default
            public HelpProviderMethod HelpMethod
            {
                [DebuggerStepThrough]
                get { return helpMethod; }
                [DebuggerStepThrough]
                set { helpMethod = value; }
            }
        }
        static bool opening = false;
        static Dictionary<Type, HelpInfo> cachedInfo = new Dictionary<Type, HelpInfo>();
        static Dictionary<Control, HelpInfo> helpInfos = new Dictionary<Control, HelpInfo>();
        static HelpProviderMethod providerMethod = HelpProviderMethod.None;
        static HelpProviderLocalization localizationMethod = HelpProviderLocalization.CultureRegion;
        static bool canCheckForInternet = true;
        static string defaultHelpExt = "htm";
        static int onlineHelpTimeout = 1000;
        static string defaultUrl;
        static string customUrl;
        static string defaultHelpDirectory;
        static string defaultHelpPage;
        static string helpFileBase;
        static string webHelpFileBase;
        static string helpFileBaseParameter;
        static string webHelpFileBaseParameter;
        static CultureInfo helpCulture = null;

        internal static event LocalHelpNotFoundHandler LocalHelpNotFound;

        internal static event EventHandler NeedProviderMethod;

        /// <summary>
        /// Used to choose the HTML Help file when using the HelpProviderMethod.Chm help method
        /// </summary>
        internal static string ChmFileName { get; set; }
        /// <summary>
        /// Used as the base URL for web based help (HelpProviderMethod.Web).
        /// </summary>
        internal static string DefaultUrl
        {
            get { return defaultUrl; }
            set { defaultUrl = value; }
        }
        /// <summary>
        /// Gets or sets the <see cref="CultureInfo"/> used for the UI culture in which the help is displayed.
        /// </summary>
        internal static CultureInfo HelpCulture
        {
            get { return DordaRio.helpCulture; }
            set { DordaRio.helpCulture = value; }
        }
        /// <summary>
        /// Used for local (not web based) help for specifying the filename base (without extension) for HTML help files within each language folder.
        /// </summary>
        internal static string HelpFileBase
        {
            get { return helpFileBase; }
            set
            {
                helpFileBase = value;
                if (String.IsNullOrEmpty(webHelpFileBase))
                    webHelpFileBase = helpFileBase;

            }
        }
        /// <summary>
        /// A string appended to the HelpFileBase for non-web based help that is appended before the actual topic ID when each HTML help file is loaded.
        /// </summary>
        internal static string HelpFileBaseParameter
        {
            get { return helpFileBaseParameter; }
            set
            {
                helpFileBaseParameter = value;
                if (String.IsNullOrEmpty(webHelpFileBaseParameter))
                    webHelpFileBaseParameter = helpFileBaseParameter;
            }
        }
        /// <summary>
        ///Sets or returns the base part of the filename for web based HTML help for each language
        /// </summary>
        internal static string WebHelpFileBase
        {
            get { return webHelpFileBase; }
            set
            {
                webHelpFileBase = value;
            }
        }
        /// <summary>
        /// Sets or returns the string appended to each HTML HelpFileBase for
        /// web based help that is appended before the actual topic ID when each HTML 
        /// help file is loaded
        /// </summary>
        internal static string WebHelpFileBaseParameter
        {
            get { return webHelpFileBaseParameter; }
            set { webHelpFileBaseParameter = value; }
        }
        /// <summary>
        /// Time in ms to wait for a ping to see if online help can be accessed
        /// </summary>
        internal static int OnlineHelpTimeout
        {
            get { return onlineHelpTimeout; }
            set { onlineHelpTimeout = value; }
        }
        /// <summary>
        /// The default page to go to when Table of contents is the command
        /// </summary>
        internal static string DefaultHelpPage
        {
            get { return defaultHelpPage; }
            set { defaultHelpPage = value; }
        }
        /// <summary>
        /// The extension for html files
        /// </summary>
        internal static string DefaultHelpExt
        {
            get { return defaultHelpExt; }
            set { defaultHelpExt = value; }
        }
        /// <summary>
        /// Used as the base URL for web based help (HelpProviderMethod == HelpProviderMethod.CustomWeb)
        /// </summary>
        internal static string CustomUrl
        {
            get { return customUrl; }
            set { customUrl = value; }
        }
        /// <summary>
        /// Alternate location when on-line help cannot be accessed or as the base for chm help results. Use for offline help.
        /// </summary>
        internal static string DefaultHelpDirectory
        {
            get { return defaultHelpDirectory; }
            set { defaultHelpDirectory = value; }
        }
        /// <summary>
        /// Provider method to use
        /// </summary>
        internal static HelpProviderMethod ProviderMethod
        {
            get { return providerMethod; }
            set { providerMethod = value; }
        }
        /// <summary>
        /// Check to see if the user has an internet connection before providing web based help.
        /// </summary>
        internal static bool CanCheckForInternet
        {
            get { return canCheckForInternet; }
            set { canCheckForInternet = value; }
        }
        /// <summary>
        /// Choose the method of localization when using web based help
        /// </summary>
        internal static HelpProviderLocalization LocalizationMethod
        {
            get { return localizationMethod; }
            set { localizationMethod = value; }
        }
        /// <summary>
        /// Registers a control according to attributes of the control
        /// </summary>
        /// <param name="control">The Control to register.</param>
        internal static void RegisterControl(Control control)
        {
            HelpInfo info = ConstructHelpInfo(control);
            if (info == null)
                return;
            RegisterControlInternal(control, info.Url, info.Keyword, info.Navigator);
        }
        /// <summary>
        /// Registers a control with the provider based on Topic ID
        /// </summary>
        /// <param name="control">The Control to register.</param>
        /// <param name="topicId">The numerical Topic ID</param>
        internal static void RegisterControl(Control control, int topicId)
        {
            RegisterControlInternal(control, string.Empty, topicId.ToString(), HelpNavigator.TopicId);
        }
        /// <summary>
        /// Registers a control with the provider for a specific keyword(topic) within the help
        /// </summary>
        /// <param name="control">The Control to register.</param>
        /// <param name="keyword">The keyword that identifies a unique topic in the help</param>
        internal static void RegisterControl(Control control, string keyword)
        {
            HelpNavigator navigator = HelpNavigator.TableOfContents;
            int usetopicid;
            if (Int32.TryParse(keyword, out usetopicid))
            {
                navigator = HelpNavigator.TopicId;
                keyword = usetopicid.ToString();
            }
            else if (!String.IsNullOrEmpty(keyword))
                navigator = HelpNavigator.Topic;
            else
                keyword = null;
            RegisterControlInternal(control, string.Empty, keyword, navigator);
        }
        /// <summary>
        /// Removes a Control from the Provider
        /// </summary>
        /// <param name="control">The Control to unregister.</param>
        internal static void UnregisterControl(Control control)
        {
            if (DordaRio.helpInfos.ContainsKey(control))
            {
                DordaRio.helpInfos.Remove(control);
                control.HelpRequested -= new HelpEventHandler(Control_HelpRequested);
                control.QueryAccessibilityHelp -= new QueryAccessibilityHelpEventHandler(Control_QueryAccessibilityHelp);
            }
        }
        /// <summary>
        /// Returns a <see cref="Boolean"/> value indicating whether a control has been registered with this provider.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        internal static bool IsControlRegistered(Control control)
        {
            return DordaRio.helpInfos.ContainsKey(control);
        }
        /// <summary>
        /// Shows the Help according to registered Control
        /// </summary>
        /// <param name="control">The Control to use as a basis for the Help desired.</param>
        internal static void ShowHelp(Control control)
        {
            if (helpInfos.ContainsKey(control))
                DordaRio.ShowHelpInternal(control, helpInfos[control].Url, helpInfos[control].Navigator, helpInfos[control].Keyword);
            else
                DordaRio.ShowHelpInternal(control, string.Empty, HelpNavigator.TableOfContents, string.Empty);
        }
        /// <summary>
        /// Launch the Help without requiring a Control of Help chm Filename
        /// </summary>
        internal static void ShowOnlineHelp()
        {
            if (providerMethod == HelpProviderMethod.CustomWeb)
                ShowHelpInternal(null, string.Empty, HelpNavigator.TableOfContents, string.Empty, HelpProviderMethod.CustomWeb);
            else
                ShowHelpInternal(null, string.Empty, HelpNavigator.TableOfContents, string.Empty, HelpProviderMethod.Web);
        }
        /// <summary>
        /// Launch the Help without requiring the keyword from a Control.
        /// </summary>
        /// <param name="control">The Control to use as a basis for the Help desired.</param>
        /// <param name="navigator">The <see cref="HelpNavigator"/> to use in choosing the display of the help</param>
        /// <param name="param">The keyword of the help topic</param>
        internal static void ShowHelp(Control control, HelpNavigator navigator, string param)
        {
            ShowHelpInternal(control, string.Empty, navigator, param);
        }
        /// <summary>
        /// Launch web based Help without requiring the keyword from a Control.
        /// </summary>
        /// <param name="control">The Control to use as a base for the Help desired.</param>
        /// <param name="navigator">The <see cref="HelpNavigator"/> to use in choosing the display of the help</param>
        /// <param name="param"></param>
        internal static void ShowOnlineHelp(Control control, HelpNavigator navigator, string param)
        {

            if (providerMethod == HelpProviderMethod.CustomWeb)
                ShowHelpInternal(control, string.Empty, navigator, param, HelpProviderMethod.CustomWeb);
            else
                ShowHelpInternal(control, string.Empty, navigator, param, HelpProviderMethod.Web);
        }
        /// <summary>
        /// Opens the associated Help File based on the given Help Method or arguments
        /// </summary>
        /// <param name="control">The Control to use as a basis for the Help desired.</param>
        /// <param name="url">Relative URL of the page the user is ASKING for help on (for web based help only)</param>
        /// <param name="helpNavigator">The <see cref="HelpNavigator"/></param>
        /// <param name="keyWord"></param>
        static void ShowHelpInternal(Control control, string url, HelpNavigator helpNavigator, string keyWord)
        {
            DordaRio.ShowHelpInternal(control, url, helpNavigator, keyWord, providerMethod);
        }
        static void ShowHelpInternal(Control control, string url, HelpNavigator helpNavigator, string keyWord, HelpProviderMethod helpMethod)
        {
            // Only one help request runs at a time; later requests are dropped, not queued, until
            // the worker clears the flag in its finally block or early return. The flag is a plain
            // static bool, so the check and set are not atomic across threads.
            if (DordaRio.opening == true)
                //One call at a time!
                return;
            DordaRio.opening = true;
            // The lookup and launch run on a pool thread so the ping and file checks never block
            // the UI thread. A copy of the arguments travels with the work item, so later registry
            // changes don't affect a request already queued.
            ThreadPool.QueueUserWorkItem(new WaitCallback(DordaRio.ShowHelpThreaded), new HelpInfoEx(control, url, keyWord, helpNavigator, helpMethod));
        }
        static void ShowHelpThreaded(object param)
        {
            HelpInfoEx info = param as HelpInfoEx;
            // When no method is set, handlers of NeedProviderMethod get one chance to set
            // ProviderMethod. If it is still None afterwards, the request ends here and the
            // opening flag is cleared by hand, because this return sits outside the try/finally.
            if (info.HelpMethod == HelpProviderMethod.None && NeedProviderMethod != null)
            {
                NeedProviderMethod.Invoke(null, EventArgs.Empty);
                info.HelpMethod = providerMethod;
                if (info.HelpMethod == HelpProviderMethod.None)
                {
                    DordaRio.opening = false;
                    return;
                }
            }
            try
            {
                try
                {
                    // The UI culture is set on the pool thread, because GetCultureString and
                    // GetUrl read the current thread's UI culture to choose the language folder.
                    // Failures are swallowed and the thread's existing culture is kept.
                    if (helpCulture != null)
                        Thread.CurrentThread.CurrentUICulture = helpCulture;
                }
                catch
                {

                }
                // Local help uses the registered Url when one is given, otherwise
                // DefaultHelpDirectory. The Web and CustomWeb cases below replace this value.
                string baseUrl = string.IsNullOrEmpty(info.Url) ? DefaultHelpDirectory : info.Url;
                bool isWeb = false;
                switch (info.HelpMethod)
                {
                    case HelpProviderMethod.None:
                        return;
                    case HelpProviderMethod.Chm:
                        // Compiled help is resolved to a culture-specific file path and then shown
                        // on the control's UI thread through Invoke. It skips the ping and the
                        // browser launch. Control must not be null here, because ShowHelpWrapper
                        // calls Invoke on it.
                        info.Url = GetUrl(info.Url);
                        DordaRio.ShowHelpWrapper(info.Control, info.Url, info.Navigator, info.Keyword);
                        return;
                    case HelpProviderMethod.Web:
                        baseUrl = DefaultUrl;
                        isWeb = true;
                        break;
                    case HelpProviderMethod.CustomWeb:
                        baseUrl = CustomUrl;
                        isWeb = true;
                        break;
                }
                if (canCheckForInternet && isWeb)
                {
                    //check to see if computer is connected
                    try
                    {
                        // A null or relative base URL makes the Uri constructor throw. The catch
                        // below then falls back to local help, just as an offline machine would.
                        Uri webUri = new Uri(baseUrl);

                        using (Ping pingSender = new Ping())
                        {
                            PingReply reply = pingSender.Send(webUri.Host, OnlineHelpTimeout);
                            // DestinationProtocolUnreachable still counts as online, because the
                            // host answered. Any other failure status switches to local help in
                            // DefaultHelpDirectory.
                            if (reply.Status != IPStatus.Success && reply.Status != IPStatus.DestinationProtocolUnreachable)
                            {
                                baseUrl = DefaultHelpDirectory;
                                isWeb = false;
                            }
                        }
                    }
                    catch
                    {
                        //Not connected to the net, let's use the local help
                        baseUrl = DefaultHelpDirectory;
                        isWeb = false;
                    }
                }
                int val;
                // A missing keyword or a numeric topic id cannot name a page file. The Table of
                // contents uses DefaultHelpPage; otherwise the page name comes from the control's
                // type name with dots turned into underscores. For example, A.B.C becomes A_B_C.
                if (String.IsNullOrEmpty(info.Keyword) || Int32.TryParse(info.Keyword, out val))
                {
                    if (info.Navigator == HelpNavigator.TableOfContents)
                        info.Keyword = DefaultHelpPage;
                    else if (info.Control != null)
                        info.Keyword = info.Control.GetType().FullName.Replace(".", "_");
                }

                //Launch the proper website
                string helpUri;
                if (isWeb)
                {
                    helpUri = DordaRio.GetWebUrl(baseUrl, info.Keyword, defaultHelpExt);
                }
                else
                {
                    helpUri = DordaRio.GetLocalUrl(baseUrl, info.Keyword, defaultHelpExt);
                }
                // GetLocalUrl returns an empty string when no local help was found and
                // LocalHelpNotFound has already been raised, so no browser is launched.
                if (!String.IsNullOrEmpty(helpUri))
                    DordaRio.LaunchHelp(helpUri);
            }
            catch
            {
            }
            finally
            {
                DordaRio.opening = false;
            }
        }
        private delegate void ShowHelpCallback(Control control, string url, HelpNavigator helpNavigator, string keyword);
        static void ShowHelpWrapper(Control control, string url, HelpNavigator helpNavigator, string keyword)
        {
            ShowHelpCallback call = new ShowHelpCallback(ShowHelpFunction);
            // Invoke blocks this pool thread until the help viewer call finishes on the UI thread,
            // so the opening flag stays set during that time.
            control.Invoke(call, control, url, helpNavigator, keyword);
        }
        static void ShowHelpWrapper(Control control, string url)
        {
            ShowHelpCallback call = new ShowHelpCallback(ShowHelpFunction);
            control.BeginInvoke(call, control, url, HelpNavigator.TableOfContents, string.Empty);
        }
        static void ShowHelpFunction(Control control, string url, HelpNavigator helpNavigator, string keyword)
        {
            Help.ShowHelp(null, url, helpNavigator, keyword);
        }
        static void LaunchHelp(string url)
        {
            //get browser path
            string browserPath = GetBrowserPath();
            Process procLaunchBrowser = new Process();
            procLaunchBrowser.StartInfo = new ProcessStartInfo(browserPath);
            // The URL is wrapped in quotes so that paths containing spaces reach the browser as a
            // single argument.
            procLaunchBrowser.StartInfo.Arguments = "\"" + url + "\"";
            //Launch the browser
            procLaunchBrowser.Start();
        }
        /// <summary>
        /// Builds the URL of a web based help page for the current culture.
        /// </summary>
        /// <param name="helpUrl"></param>
        /// <param name="keyWord"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        static string GetWebUrl(string helpUrl, string keyWord, string extension)
        {
            // The page name is the base plus the parameter plus the keyword. For example, base
            // "help", parameter "_", keyword "x" gives "help_x".
            keyWord = WebHelpFileBase + webHelpFileBaseParameter + keyWord;
            if (!string.IsNullOrEmpty(helpUrl) && helpUrl.EndsWith(@"/"))
                return string.Format(@"{0}{1}/{2}.{3}",helpUrl, GetCultureString(), keyWord, extension);
            return string.Format(@"{0}/{1}/{2}.{3}", helpUrl, GetCultureString(), keyWord, extension);
        }
        static string GetLocalUrl(string helpUrl, string keyWord, string extension)
        {
            string helpUri = string.Empty;
            // A backslash is added so the folder and the culture names join into a path.
            if (!string.IsNullOrEmpty(helpUrl) && !helpUrl.EndsWith(@"\"))
                helpUrl += @"\";
            // The lookup order is the full culture folder (en-US), then the language-only folder
            // (en), then the help directory with no culture. Each step needs a file named exactly
            // HelpFileBase to exist, with no extension added.
            string cultureString = GetCultureString(HelpProviderLocalization.CultureRegion);
            if (System.IO.File.Exists(String.Format(@"{0}{1}\{2}", helpUrl, cultureString, HelpFileBase)))
            {
                helpUri = String.Format(@"File://{0}{1}\{2}{3}{4}.{5}", helpUrl, cultureString, HelpFileBase, helpFileBaseParameter, keyWord, extension);
            }
            else
            {
                cultureString = GetCultureString(HelpProviderLocalization.ISO2);
                if (System.IO.File.Exists(String.Format(@"{0}{1}\{2}", helpUrl, cultureString, HelpFileBase)))
                {
                    helpUri = String.Format(@"File://{0}{1}\{2}{3}{4}.{5}", helpUrl, cultureString, HelpFileBase, helpFileBaseParameter, keyWord, extension);
                }
                //see if the default help base is without extension or culturely sensitive
                else if (System.IO.File.Exists(String.Format(@"{0}{1}", helpUrl, HelpFileBase)))
                {
                    helpUri = String.Format(@"File://{0}{1}{2}{3}.{4}", helpUrl, HelpFileBase, helpFileBaseParameter, keyWord, extension);
                }
                else
                {
                    //Tell the control to worry about it
                    if (LocalHelpNotFound != null)
                        LocalHelpNotFound.Invoke();
                    return string.Empty;
                }
            }
            return helpUri;
        }
        //Get the path of the default browser
        static string GetBrowserPath()
        {
            string browserPath = string.Empty;
            RegistryKey regKey = null;
            try
            {
                //Try shell open command for mime type http
                regKey = Registry.ClassesRoot.OpenSubKey("HTTP\\shell\\open\\command", false);
                //If none get currect user http
                if (regKey == null)
                    regKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\Shell\\Associations\\UrlAssociations\\http", false);
                if (regKey != null)
                {
                    // The default registry value holds a command line such as "C:\x\b.exe" --
                    // "%1". The quotes are removed and the text is lowercased before the trailing
                    // arguments are cut off.
                    browserPath = regKey.GetValue(null).ToString().ToLower().Replace("\"", "");
                    if (!browserPath.EndsWith("exe"))
                        //get rid of the extra command line information
                        browserPath = browserPath.Substring(0, browserPath.LastIndexOf(".exe") + 4);
                    regKey.Close();
                }
            }
            catch
            {
                browserPath = string.Empty;
            }
            //Fall back to Internet Explorer when no browser could be found
            if (browserPath == string.Empty)
                browserPath = "iexplore";
            return browserPath;
        }
        static string GetCultureString()
        {
            return GetCultureString(localizationMethod);
        }
        static string GetCultureString(HelpProviderLocalization method)
        {
            CultureInfo currentCulture = CultureInfo.CurrentUICulture;
            switch (method)
            {
                case HelpProviderLocalization.CultureRegion:
                    return currentCulture.Name;
                case HelpProviderLocalization.ISO2:
                    string cultureName = currentCulture.Name;
                    int dashIndex = cultureName.IndexOf('-');
                    // A dash at index 0 or no dash at all returns the whole name. For the
                    // invariant culture this is an empty string.
                    if (dashIndex > 0)
                        return cultureName.Substring(0, dashIndex);
                    else
                        return cultureName;
                case HelpProviderLocalization.ISO3:
                    return currentCulture.ThreeLetterISOLanguageName;
                case HelpProviderLocalization.Windows:
                    return currentCulture.ThreeLetterWindowsLanguageName;
                default:
                    return CultureInfo.InvariantCulture.Name;
            }
        }
        static HelpInfo ConstructHelpInfo(Control control)
        {
            Type t = control.GetType();
            //we don't want to use reflection and GetCustomAttributes
            //repeatedly for controls of the same type
            if (cachedInfo.ContainsKey(t))
                return new HelpInfo(cachedInfo[t]);
            //get the topic info associated with the control
            object[] attributes = t.GetCustomAttributes(typeof(HelpTopicAttribute), true);
            // Only the first HelpTopicAttribute is used, inherited ones included. Types with no
            // attribute are not cached, so reflection runs again on every call for them.
            if (attributes != null && attributes.Length > 0)
            {
                HelpTopicAttribute helptopic = (HelpTopicAttribute)attributes[0];
                HelpInfo info = new HelpInfo(
                    string.IsNullOrEmpty(helptopic.Url) ? string.Empty : helptopic.Url,
                    helptopic.Keyword,
                    helptopic.Navigator);
                cachedInfo.Add(t, info);
                return info;
            }
            else
                return null;
        }
        static void RegisterControlInternal(Control control, string url, string keyword, HelpNavigator navigator)
        {
            int useTopicId;
            // A numeric keyword always means TopicId, and a non-empty keyword means Topic,
            // whatever navigator was passed in. Only an empty keyword keeps the given navigator,
            // and the keyword is then stored as null.
            if (Int32.TryParse(keyword, out useTopicId))
            {
                navigator = HelpNavigator.TopicId;
                keyword = useTopicId.ToString();
            }
            else if (!String.IsNullOrEmpty(keyword))
                navigator = HelpNavigator.Topic;
            else
                keyword = null;
            //if the control is already registered, unregister it first so the new settings apply
            if (IsControlRegistered(control))
                UnregisterControl(control);
            //Attach event handlers to show the help
            control.HelpRequested += new HelpEventHandler(Control_HelpRequested);
            control.QueryAccessibilityHelp += new QueryAccessibilityHelpEventHandler(Control_QueryAccessibilityHelp);
            helpInfos.Add(control, new HelpInfo(url, keyword, navigator));
        }
        #region EventHandlers
        static void Control_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Marking the event as handled stops it from bubbling up to the parent controls and
            // the form.
            hlpevent.Handled = true;
            ShowHelp((Control)sender);
        }
        static void Control_QueryAccessibilityHelp(object sender, QueryAccessibilityHelpEventArgs e)
        {
            Control control = (Control)sender;
            if (DordaRio.helpInfos.ContainsKey(control))
            {
                e.HelpString = null;
                e.HelpNamespace = DordaRio.helpInfos[control].Url;
                e.HelpKeyword = DordaRio.helpInfos[control].Keyword;
            }
        }
        #endregion
        static string GetUrl()
        {
            return GetUrl(string.Empty);
        }
        static string GetUrl(string url)
        {
            string helpPath;
            //locate the provided urlstring based on the current culture
            //first look for best match (fr-BE)
            string helpUiCulture = Thread.CurrentThread.CurrentUICulture.Name;
            //protect against no data directory found
            string dataPath = string.IsNullOrEmpty(defaultHelpDirectory) ? "." : defaultHelpDirectory;
            helpPath = Path.Combine(dataPath, helpUiCulture);
            helpPath = Path.Combine(helpPath, url);
            //use provided default chm filename if we have it, otherwise use url (directory) as filename
            if (!String.IsNullOrEmpty(ChmFileName))
                helpPath = Path.Combine(helpPath, ChmFileName);
            if (File.Exists(helpPath))
            {
                return helpPath;
            }
            else //second only take language (fr)
            {
                int helpDashIndex = helpUiCulture.IndexOf('-');
                if (helpDashIndex > 0)
                {
                    string fr = helpUiCulture.Substring(0, helpDashIndex);
                    helpPath = Path.Combine(dataPath, fr);
                    helpPath = Path.Combine(helpPath, url);
                    //use provided default chm filename if we have it, otherwise use url (directory) as filename
                    if (!String.IsNullOrEmpty(ChmFileName))
                        helpPath = Path.Combine(helpPath, ChmFileName);
                    if (File.Exists(helpPath))
                    {
                        return helpPath;
                    }
                }
                //third look for default install (no culture in the path), just use given url
                helpPath = Path.Combine(dataPath, url);
                if (!String.IsNullOrEmpty(ChmFileName))
                {
                    helpPath = Path.Combine(helpPath, ChmFileName);
                    if (File.Exists(helpPath))
                        return helpPath;
                }
                // When nothing exists, the culture-free path without ChmFileName is returned
                // unchecked, so the help viewer receives a path that may not exist.
                helpPath = Path.Combine(dataPath, url);
                return helpPath;
            }
        }
    }
}
