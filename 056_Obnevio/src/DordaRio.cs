/*
 * Routes help requests from Windows Forms controls to a compiled help file, an online help site or
 * a local folder of HTML pages, depending on a static provider method and localization setting.
 * The public ShowHelp and ShowOnlineHelp overloads all go through ShowHelpInternal. It resolves a
 * None method through the NeedProviderMethod event, sets the static opening flag and passes a
 * HelpInfoEx to a thread-pool worker. The worker, ShowHelpThreaded, takes one of three paths: it
 * opens the culture-matched help file on the control's UI thread, builds a web address after an
 * optional ping, or searches the local help directory and launches the registered browser. All
 * settings are static fields exposed as properties, so they are shared process-wide and read by
 * the worker when it runs, not when the request was made.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

namespace Obnevio {
    /// <summary>
    /// DordaRio.
    /// </summary>
    public static class DordaRio {
        #region Fields

        /// <summary>
        /// Set before a request is queued and cleared in the worker's finally block, so any request
        /// made while one is in progress is dropped rather than queued.
        /// </summary>
        private static bool opening = false;

        private static Dictionary<Type, HelpInfo> cachedInfo = new Dictionary<Type, HelpInfo>();
        /// <summary>
        /// Per-control url, keyword and navigator read by ShowHelp(Control) and the accessibility
        /// handler; a control with no entry gets the table of contents.
        /// </summary>
        private static Dictionary<Control, HelpInfo> helpInfos = new Dictionary<Control, HelpInfo>();

        /// <summary>
        /// Chosen when ShowHelpInternal is called without an explicit method; the online entry
        /// points override it with Web or CustomWeb.
        /// </summary>
        private static HelpProviderMethod providerMethod = HelpProviderMethod.Chm;
        /// <summary>
        /// Decides how the culture folder in web addresses is spelled; local lookups ignore it and
        /// try CultureRegion and ISO2 themselves.
        /// </summary>
        private static HelpProviderLocalization localizationMethod = HelpProviderLocalization.CultureRegion;

        /// <summary>
        /// When false, web requests skip the ping and always go online, never falling back to the
        /// local directory.
        /// </summary>
        private static bool canCheckForInternet = true;
        /// <summary>
        /// Page used for table-of-contents requests and as the file whose presence marks a help
        /// folder as valid; a keyword equal to it is not prefixed with HelpFileBase.
        /// </summary>
        private static string defaultHelpPage = "index";
        private static string defaultHelpExt = "htm";
        /// <summary>
        /// Prepended to every other keyword, so a topic name becomes a fragment of this page rather
        /// than a page of its own.
        /// </summary>
        private static string helpFileBase = "QuickFields_Left.htm#StartTopic=";

        /// <summary>
        /// Milliseconds passed to Ping.Send when testing whether the online help host answers.
        /// </summary>
        private static int onlineHelpTimeout = 1000;

        private static string defaultUrl;
        private static string customUrl;
        /// <summary>
        /// Base folder for both the compiled help file lookup in GetUrl and the local HTML
        /// fallback.
        /// </summary>
        private static string defaultHelpDirectory;
        /// <summary>
        /// When set, the worker thread takes this as its UI culture, which in turn drives GetUrl
        /// and GetCultureString on that thread.
        /// </summary>
        private static System.Globalization.CultureInfo helpCulture = null;

        #endregion

        #region Private classes

        /// <summary>
        /// HelpInfo.
        /// </summary>
        private class HelpInfo {
            string url;
            string keyword;
            HelpNavigator navigator;

            /// <summary>
            /// Copies the three fields so a stored entry can be handed on without sharing the
            /// instance.
            /// </summary>
            public HelpInfo(HelpInfo info) {
                url = info.url;
                keyword = info.keyword;
                navigator = info.navigator;
            }

            public HelpInfo(string url, string keyword, HelpNavigator navigator) {
                this.url = url;
                this.keyword = keyword;
                this.navigator = navigator;
            }

            public string Url {
                [System.Diagnostics.DebuggerStepThrough]
                get { return url; }
                [System.Diagnostics.DebuggerStepThrough]
                set { url = value; }
            }

            public string Keyword {
                [System.Diagnostics.DebuggerStepThrough]
                get { return keyword; }
                [System.Diagnostics.DebuggerStepThrough]
                set { keyword = value; }
            }

            public HelpNavigator Navigator {
                [System.Diagnostics.DebuggerStepThrough]
                get { return navigator; }
                [System.Diagnostics.DebuggerStepThrough]
                set { navigator = value; }
            }
        }

        /// <summary>
        /// HelpInfo with the requesting control and help method.
        /// </summary>
        private class HelpInfoEx : HelpInfo {
            /// <summary>
            /// Extends HelpInfo with the requesting control and the resolved method, the single
            /// object passed to the thread-pool worker.
            /// </summary>
            Control control;
            HelpProviderMethod helpMethod;

            public HelpInfoEx(Control control, string url, string keyword, HelpNavigator navigator, HelpProviderMethod helpMethod)
                : base(url, keyword, navigator) {
                this.control = control;
                this.helpMethod = helpMethod;
            }

            public Control Control {
                [System.Diagnostics.DebuggerStepThrough]
                get { return control; }
                [System.Diagnostics.DebuggerStepThrough]
                set { control = value; }
            }

            public HelpProviderMethod HelpMethod {
                [System.Diagnostics.DebuggerStepThrough]
                get { return helpMethod; }
                [System.Diagnostics.DebuggerStepThrough]
                set { helpMethod = value; }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Raised with no arguments when none of the local folders (culture, ISO2, root, en, en-us)
        /// holds the default page.
        /// </summary>
        public static event LocalHelpNotFoundHandler LocalHelpNotFound;

        /// <summary>
        /// If we are set to ProviderMethod.None and
        /// This event will be raised to see if we can get
        /// the applications method
        /// </summary>
        public static event EventHandler NeedProviderMethod;

        public static string DefaultUrl {
            get { return DordaRio.defaultUrl; }
            set { DordaRio.defaultUrl = value; }
        }

        public static CultureInfo HelpCulture {
            get { return DordaRio.helpCulture; }
            set { DordaRio.helpCulture = value; }
        }

        public static string HelpFileBase {
            get { return DordaRio.helpFileBase; }
            set { DordaRio.helpFileBase = value; }
        }

        public static int OnlineHelpTimeout {
            get { return DordaRio.onlineHelpTimeout; }
            set { DordaRio.onlineHelpTimeout = value; }
        }

        public static string DefaultHelpPage {
            get { return DordaRio.defaultHelpPage; }
            set { DordaRio.defaultHelpPage = value; }
        }

        public static string DefaultHelpExt {
            get { return DordaRio.defaultHelpExt; }
            set { DordaRio.defaultHelpExt = value; }
        }

        public static string CustomUrl {
            get { return DordaRio.customUrl; }
            set { DordaRio.customUrl = value; }
        }

        public static string DefaultHelpDirectory {
            get { return DordaRio.defaultHelpDirectory; }
            set { DordaRio.defaultHelpDirectory = value; }
        }

        public static HelpProviderMethod ProviderMethod {
            get { return DordaRio.providerMethod; }
            set { DordaRio.providerMethod = value; }
        }

        public static bool CanCheckForInternet {
            get { return DordaRio.canCheckForInternet; }
            set { DordaRio.canCheckForInternet = value; }
        }

        public static HelpProviderLocalization LocalizationMethod {
            get { return DordaRio.localizationMethod; }
            set { DordaRio.localizationMethod = value; }
        }

        #endregion

        /// <summary>
        /// IsControlRegistered.
        /// </summary>
        public static bool IsControlRegistered(Control control) {
            return helpInfos.ContainsKey(control);
        }

        #region ShowHelp

        /// <summary>
        /// Shows the help for the specified control.
        /// </summary>
        /// <param name="control"></param>
        public static void ShowHelp(Control control) {
            // Registered controls use their stored settings; unregistered ones fall back to the
            // default directory and the table of contents.
            if (helpInfos.ContainsKey(control)) {
                ShowHelpInternal(control, helpInfos[control].Url, helpInfos[control].Navigator, helpInfos[control].Keyword);
            } else {
                ShowHelpInternal(control, string.Empty, HelpNavigator.TableOfContents, string.Empty);
            }
        }

        /// <summary>
        /// Shows the online help table of contents.
        /// This always shows the online help if it is in folder mode
        /// </summary>
        public static void ShowOnlineHelp() {
            // Forces an online method: CustomWeb stays CustomWeb, while Chm, Web or None all
            // become Web.
            if (providerMethod == HelpProviderMethod.CustomWeb) {
                ShowHelpInternal(null, string.Empty, HelpNavigator.TableOfContents, string.Empty, HelpProviderMethod.CustomWeb);
            } else {
                ShowHelpInternal(null, string.Empty, HelpNavigator.TableOfContents, string.Empty, HelpProviderMethod.Web);
            }
        }

        /// <summary>
        /// Retrieves help topics based on HelpNavigatorspecified.
        /// </summary>
        public static void ShowHelp(Control control, HelpNavigator navigator, string param) {
            // Passes an empty url so the worker substitutes the default help directory or the
            // configured web address.
            ShowHelpInternal(control, string.Empty, navigator, param);
        }

        /// <summary>
        /// Retrieves help topics based on HelpNavigatorspecified.
        /// This always shows the online help if it is in folder mode
        /// </summary>
        public static void ShowOnlineHelp(Control control, HelpNavigator navigator, string param) {
            if (providerMethod == HelpProviderMethod.CustomWeb) {
                ShowHelpInternal(control, string.Empty, navigator, param, HelpProviderMethod.CustomWeb);
            } else {
                ShowHelpInternal(control, string.Empty, navigator, param, HelpProviderMethod.Web);
            }
        }

        #endregion

        private static void ShowHelpInternal(Control control, string url, HelpNavigator helpNavigator, string keyWord) {
            ShowHelpInternal(control, url, helpNavigator, keyWord, providerMethod);
        }

        /// <summary>
        /// A None method asks NeedProviderMethod handlers to set ProviderMethod and then re-reads
        /// it, aborting if it is still None. With no handler attached, a None request is still
        /// queued, and the worker returns at once.
        /// </summary>
        private static void ShowHelpInternal(Control control, string url, HelpNavigator helpNavigator, string keyWord, HelpProviderMethod helpMethod) {
            // if help is already opening just return
            if (opening)
                return;

            // if we dont have a help method already
            // then raise the NeedProviderMethod event
            if (helpMethod == HelpProviderMethod.None && NeedProviderMethod != null) {
                // we need one
                NeedProviderMethod(null, EventArgs.Empty);

                // get the method
                helpMethod = providerMethod;

                // if the method is none after the 
                // event was set then exit
                if (helpMethod == HelpProviderMethod.None)
                    return;
            }

            // The flag is raised on the calling thread before queuing, so a second call that
            // arrives before the worker starts is already blocked.
            opening = true;
            System.Threading.ThreadPool.QueueUserWorkItem(ShowHelpThreaded, new HelpInfoEx(control, url, keyWord, helpNavigator, helpMethod));
        }

        /// <summary>
        /// Runs on a pool thread. Any exception ends the request silently, and the finally block
        /// always releases the opening flag.
        /// </summary>
        private static void ShowHelpThreaded(object param) {
            try {
                try {
                    // A culture that cannot be applied is ignored and the thread keeps its own UI
                    // culture.
                    if (helpCulture != null)
                        Thread.CurrentThread.CurrentUICulture = helpCulture;
                } catch { }

                HelpInfoEx info = param as HelpInfoEx;

                // Local fallback folder: the request's own url if it has one, otherwise the
                // default help directory; the online cases overwrite it.
                string directory = string.IsNullOrEmpty(info.Url) ?
                    DordaRio.defaultHelpDirectory : info.Url;

                bool shouldActivateTopic = false;

                switch (info.HelpMethod) {
                    case HelpProviderMethod.None:
                        return;
                    // Compiled help is resolved against the culture folders and shown
                    // synchronously through Invoke on the control, so this path needs a control
                    // and skips the ping and keyword logic.
                    case HelpProviderMethod.Chm:
                        info.Url = GetUrl(info.Url);
                        ShowHelpWrapper(info.Control, info.Url, info.Navigator, info.Keyword);
                        return;
                    // Both online methods set shouldActivateTopic, which later selects a browser
                    // url over the local file search.
                    case HelpProviderMethod.Web:
                        directory = DefaultUrl;
                        shouldActivateTopic = true;
                        break;
                    case HelpProviderMethod.CustomWeb:
                        directory = CustomUrl;
                        shouldActivateTopic = true;
                        break;
                }

                // A failed ping or a url that cannot be parsed switches the request to the local
                // help directory.
                if (canCheckForInternet && shouldActivateTopic) {
                    try {
                        System.Uri uri = new Uri(directory);
                        using (System.Net.NetworkInformation.Ping pinger = new System.Net.NetworkInformation.Ping()) {
                            System.Net.NetworkInformation.PingReply reply = pinger.Send(uri.Host, OnlineHelpTimeout);
                            // DestinationProtocolUnreachable still counts as reachable, because
                            // the host replied even though ICMP was refused.
                            if (reply.Status != System.Net.NetworkInformation.IPStatus.Success &&
                                reply.Status != System.Net.NetworkInformation.IPStatus.DestinationProtocolUnreachable) {
                                directory = DefaultHelpDirectory;
                                shouldActivateTopic = false;
                            }
                        }
                    } catch {
                        directory = DefaultHelpDirectory;
                        shouldActivateTopic = false;
                    }
                }

                int value;
                // Empty or purely numeric keywords are replaced: table-of-contents requests get
                // the default page, others a name built from the control type, e.g.
                // Obnevio.MainForm becomes Obnevio_MainForm.
                if (string.IsNullOrEmpty(info.Keyword) || int.TryParse(info.Keyword, out value)) {
                    if (info.Navigator == HelpNavigator.TableOfContents) {
                        info.Keyword = DefaultHelpPage;
                    } else if (info.Control != null)
                        info.Keyword = info.Control.GetType().FullName.Replace(".", "_");
                }

                // Online topics open through BeginInvoke on the control or the active form; with
                // neither available nothing is shown.
                if (shouldActivateTopic) {
                    info.Url = GetWebUrl(directory, info.Keyword, defaultHelpExt);

                    if (info.Control != null)
                        ShowHelpWrapper(info.Control, info.Url);
                    else if (Form.ActiveForm != null)
                        ShowHelpWrapper(Form.ActiveForm, info.Url);
                } else {
                    // Local help runs on this worker thread and launches an external browser, so
                    // no control is needed.
                    ShowLocalHelp(directory, info.Keyword, defaultHelpExt);
                }
            } catch {
                return;
            } finally {
                // Cleared even on the early returns for None and Chm, so a failed request never
                // blocks later ones.
                opening = false;
            }
        }

        private static void ShowHelpWrapper(Control control, string url, HelpNavigator helpNavigator, string keyword) {
            // Invoke blocks the worker until Help.ShowHelp returns on the UI thread, keeping the
            // opening flag set meanwhile.
            ShowHelpCallback del = new ShowHelpCallback(ShowHelpFunction);
            control.Invoke(del, control, url, helpNavigator, keyword);
        }

        private static void ShowHelpWrapper(Control control, string url) {
            // BeginInvoke returns at once, so the flag is released before the page is actually
            // shown.
            control.BeginInvoke(new ShowHelpCallback(ShowHelpFunction), control, url, HelpNavigator.TableOfContents, string.Empty);
        }

        private delegate void ShowHelpCallback(Control control, string url, HelpNavigator helpNavigator, string keyword);

        private static void ShowHelpFunction(Control control, string url, HelpNavigator helpNavigator, string keyword) {
            // The owning control is not passed as parent; it serves only to reach the UI thread.
            Help.ShowHelp(null, url, helpNavigator, keyword);
        }

        private static string GetWebUrl(string helpUrl, string keyWord, string extension) {
            // Example: keyword Foo with HelpFileBase B= becomes B=Foo, while the default page name
            // is kept as is.
            if (keyWord != DefaultHelpPage)
                keyWord = HelpFileBase + keyWord;

            // A trailing slash is not doubled: helpUrl docs/ or docs, culture fr-FR, keyword index
            // and extension htm both give docs/fr-FR/index.htm.
            if (!string.IsNullOrEmpty(helpUrl) && helpUrl.EndsWith("/"))
                return string.Format("{0}{1}/{2}.{3}", new object[] { helpUrl, GetCultureString(), keyWord, extension });

            return string.Format("{0}/{1}/{2}.{3}", new object[] { helpUrl, GetCultureString(), keyWord, extension });
        }

        private static void ShowLocalHelp(string helpUrl, string keyWord, string extension) {
            string app = GetBrowserPath();
            // An empty registry lookup falls back to launching the browser by its executable name.
            if (app == string.Empty)
                app = "iexplore";

            string location = string.Empty;

            // Adds a trailing backslash so the folder and file parts below can be concatenated
            // directly.
            if (!string.IsNullOrEmpty(helpUrl) && !helpUrl.EndsWith(@"\"))
                helpUrl += @"\";

            if (keyWord != DefaultHelpPage)
                keyWord = HelpFileBase + keyWord;

            // Each candidate folder is accepted only if it contains the default page; the
            // requested topic itself is never checked for existence.
            string culture = GetCultureString(HelpProviderLocalization.CultureRegion);

            // first test culture specific path
            if (System.IO.File.Exists(string.Format(@"{0}{1}\{2}.{3}", new object[] { helpUrl, culture, DefaultHelpPage, extension }))) {
                location = string.Format(@"File://{0}{1}\{2}.{3}", new object[] { helpUrl, culture, keyWord, extension });
            } else {
                // then iso2
                culture = GetCultureString(HelpProviderLocalization.ISO2);
                if (System.IO.File.Exists(string.Format(@"{0}{1}\{2}.{3}", new object[] { helpUrl, culture, DefaultHelpPage, extension }))) {
                    location = string.Format(@"File://{0}{1}\{2}.{3}", new object[] { helpUrl, culture, keyWord, extension });
                } else {
                    // then single path
                    if (System.IO.File.Exists(string.Format(@"{0}{1}.{2}", helpUrl, DefaultHelpPage, extension))) {
                        // Root-level help, for a directory holding the pages without culture
                        // subfolders.
                        location = string.Format(@"File://{0}{1}.{2}", helpUrl, keyWord, extension);
                    } else {
                        // then en
                        culture = "en";
                        if (System.IO.File.Exists(string.Format(@"{0}{1}\{2}.{3}", new object[] { helpUrl, culture, DefaultHelpPage, extension }))) {
                            // The en and en-us fallbacks open the default page rather than the
                            // requested topic.
                            location = string.Format(@"File://{0}{1}\{2}.{3}", new object[] { helpUrl, culture, DefaultHelpPage, extension });
                        } else {
                            // then en-US
                            culture = "en-us";
                            if (System.IO.File.Exists(string.Format(@"{0}{1}\{2}.{3}", new object[] { helpUrl, culture, DefaultHelpPage, extension }))) {
                                location = string.Format(@"File://{0}{1}\{2}.{3}", new object[] { helpUrl, culture, DefaultHelpPage, extension });
                            } else {
								// When every candidate folder misses, nothing is launched and only
								// this event reports it.
								if (DordaRio.LocalHelpNotFound != null) {
									DordaRio.LocalHelpNotFound();
								}

								return;
                            }
                        }
                    }
                }
            }

            // The location is wrapped in quotes so folder names with spaces reach the browser as
            // one argument.
            System.Diagnostics.Process.Start(app, "\"" + location + "\"");
        }

        private static string GetBrowserPath() {
            string browser = string.Empty;
            Microsoft.Win32.RegistryKey key = null;
            try {
                // The command registered for the http shell handler is tried first, then the
                // per-user http association key.
                key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false);
                if (key == null)
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http", false);

                // The default value is lowercased and stripped of quotes. When it does not end
                // with exe, the part after the last .exe is dropped, turning c:\x\b.exe -url %1
                // into c:\x\b.exe.
                if (key != null) {
                    //trim off quotes
                    browser = key.GetValue(null).ToString().ToLower().Replace("\"", "");
                    if (!browser.EndsWith("exe"))
                        //get rid of everything after the ".exe"
                        browser = browser.Substring(0, browser.LastIndexOf(".exe") + 4);
                    key.Close();
                }
            } catch {
                return string.Empty;
            }
            return browser;
        }

        private static string GetCultureString() {
            return GetCultureString(localizationMethod);
        }

        private static string GetCultureString(HelpProviderLocalization method) {
            CultureInfo info = CultureInfo.CurrentUICulture;

            switch (method) {
                // Keeps the language before the first hyphen, so pt-BR gives pt and a name without
                // a hyphen is returned whole.
                case HelpProviderLocalization.ISO2:
                    string temp = info.Name;
                    int index = temp.IndexOf('-');
                    if (index > 0)
                        return temp.Substring(0, index);

                    return temp;
                // Three-letter ISO 639-2 language code of the current UI culture.
                case HelpProviderLocalization.ISO3:
                    return info.ThreeLetterISOLanguageName;
                // Three-letter Windows language abbreviation of the current UI culture.
                case HelpProviderLocalization.Windows:
                    return info.ThreeLetterWindowsLanguageName;
                // Full culture name such as de-DE, the default localization method.
                case HelpProviderLocalization.CultureRegion:
                    return info.Name;
                // Any other enum value yields the invariant culture's name.
                default:
                    return CultureInfo.InvariantCulture.Name;
            }
        }

        #region Event Handlers

        private static void Control_HelpRequested(object sender, HelpEventArgs hlpevent) {
            // Marks the event handled so Windows Forms does not run its own help for the control
            // as well.
            hlpevent.Handled = true;
            ShowHelp((Control)sender);
        }

        private static void Control_QueryAccessibilityHelp(object sender, QueryAccessibilityHelpEventArgs e) {
            Control control = (Control)sender;
            if (helpInfos.ContainsKey(control)) {
                // Nulling the help string makes accessibility clients use the namespace and
                // keyword from the stored entry.
                e.HelpString = null;
                e.HelpNamespace = helpInfos[control].Url;
                e.HelpKeyword = helpInfos[control].Keyword;
            }
        }

        #endregion

        private static string GetUrl() {
            return GetUrl(string.Empty);
        }

        private static string GetUrl(string url) {
            // First Try to find the help file based upon the culture
            string culture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;

            // With no default directory set, lookups are relative to the current working
            // directory.
            string path = string.IsNullOrEmpty(defaultHelpDirectory) ? "." : defaultHelpDirectory;
            string filename = System.IO.Path.Combine(path, culture);
            filename = System.IO.Path.Combine(filename, url);

            // Example: UI culture de-DE and url app.chm try .\de-DE\app.chm, then .\de\app.chm,
            // then return .\app.chm.
            if (System.IO.File.Exists(filename))
                return filename;

            // Try to get just the culture string before the '-'symbol
            int index = culture.IndexOf('-');
            // Only culture names with a hyphen after the first character get the language-only
            // attempt.
            if (index > 0) {
                string culture2 = culture.Substring(0, index);

                filename = System.IO.Path.Combine(path, culture2);
                filename = System.IO.Path.Combine(filename, url);

                if (System.IO.File.Exists(filename))
                    return filename;
            }

            // The last candidate is returned without an existence check, so a missing file
            // surfaces only when Help.ShowHelp tries to open it.
            filename = System.IO.Path.Combine(path, url);
            return filename;
        }
    }
}
