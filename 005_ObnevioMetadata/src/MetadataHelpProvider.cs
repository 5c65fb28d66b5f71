using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Provides loading of metadata help file and web help links.
    /// </summary>
    public static class MetadataHelpProvider
    {
        /// <summary>
        /// Set before queuing help work and cleared only when that work finishes or bails out, so a
        /// second help request made while one is in flight is dropped rather than queued.
        /// </summary>
        private static bool opening = false;

        /// <summary>
        /// Occurs when local help file is not found.
        /// </summary>
        public static event EventHandler LocalHelpNotFound;

        /// <summary>
        /// The method to invoke when all methods fail.
        /// </summary>
        public static event EventHandler NeedProviderMethod;

        /// <summary>
        /// Gets or sets the name of the CHM file.
        /// </summary>
        public static string ChmFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the default URL which contains all Help Files mapped by locale.
        /// </summary>
        public static string DefaultUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the help culture.
        /// </summary>
        /// <value>The help culture.</value>
        public static System.Globalization.CultureInfo HelpCulture
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the help file base.
        /// </summary>
        /// <value>The help file base.</value>
        public static string HelpFileBase
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the help file base parameter.
        /// </summary>
        /// <value>The help file base parameter.</value>
        public static string HelpFileBaseParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the help file base for Web Help.
        /// </summary>
        public static string WebHelpFileBase
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the help file base parameter for Web Help.
        /// </summary>
        public static string WebHelpFileBaseParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the default page.
        /// </summary>
        public static string DefaultHelpPage
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the default help directory.
        /// </summary>
        /// <value>The default help directory.</value>
        public static string DefaultHelpDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the provider method.
        /// </summary>
        /// <value>The provider method.</value>
        public static MetadataHelpProviderMethod ProviderMethod
        {
            get;
            set;
        }
		
        /// <summary>
        /// Gets or sets a value indicating whether we can check for internet.
        /// </summary>
        public static bool CanCheckForInternet
        {
            get;
            set;
        }
		
        /// <summary>
        /// Returns immediately; the lookup, the network check and any browser launch run on a
        /// thread-pool thread so the UI thread is not blocked by the ping timeout.
        /// </summary>
        private static void ShowHelpInternal(Control control, string keyword, MetadataHelpProviderMethod helpMethod)
        {
            if (opening)
            {
                return;
            }

            opening = true;
            // The control, keyword and method are captured in a HelpParameter because WaitCallback
            // carries a single object argument.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ShowHelpThreaded), new HelpParameter(control, keyword, helpMethod));
        }

        /// <summary>
        /// Runs on a thread-pool thread. Every exit path must clear the opening flag, or all later
        /// help requests are silently ignored.
        /// </summary>
        private static void ShowHelpThreaded(object param)
        {
            HelpParameter help = param as HelpParameter;
            // A NeedProviderMethod handler can set ProviderMethod; the value read after the
            // handler returns overrides the method passed by the caller.
            if (NeedProviderMethod != null)
            {
                NeedProviderMethod.Invoke(null, EventArgs.Empty);
                help.HelpMethod = ProviderMethod;
            }

            if (help.HelpMethod == MetadataHelpProviderMethod.None)
            {
                // This return sits before the try block, so the finally below does not run and the
                // flag is cleared here by hand.
                opening = false;
                return;
            }

            try
            {
                string url = string.Empty;
                bool useOnline = false;
                if (help.HelpMethod == MetadataHelpProviderMethod.Chm)
                {
                    // CHM mode returns straight away and skips the keyword defaulting further
                    // down, so an empty keyword reaches ShowHelpFunction as ".htm".
                    url = GetChmFileUrl();
                    ShowHelpWrapper(help.Control, url, help.Keyword);
                    return;
                }
                else if (help.HelpMethod == MetadataHelpProviderMethod.Web)
                {
                    url = DefaultUrl;
                    useOnline = true;
                }

                // Ping is sent to the host of DefaultUrl with onlineHelpTimeout, 1000 ms. Any
                // status other than Success or DestinationProtocolUnreachable, or any exception
                // including a malformed URL, switches to local help.
                if (CanCheckForInternet && useOnline)
                {
                    try
                    {
                        var uri = new Uri(url);
                        using (var pinger = new Ping())
                        {
                            PingReply reply = pinger.Send(uri.Host, onlineHelpTimeout);
                            if (reply.Status != IPStatus.Success &&
                                reply.Status != IPStatus.DestinationProtocolUnreachable)
                            {
                                url = DefaultHelpDirectory;
                                useOnline = false;
                            }
                        }
                    }
                    catch
                    {
                        url = DefaultHelpDirectory;
                        useOnline = false;
                    }
                }

                // Applies only to the web and local-file paths; the CHM branch has already
                // returned.
                if (string.IsNullOrEmpty(help.Keyword))
                {
                    help.Keyword = DefaultHelpPage;
                }

                if (useOnline)
                {
                    string appendedUrl = GetWebUrl(url, help.Keyword, defaultHelpExt);
                    if (!string.IsNullOrEmpty(appendedUrl))
                    {
                        LaunchHelp(appendedUrl);
                    }
                }
                else
                {
                    // The url chosen on the fallback path is overwritten here; local help always
                    // resolves through GetChmFileUrl.
                    url = GetChmFileUrl();

                    if (!System.IO.File.Exists(url))
                    {
                        // Raised on the worker thread, so a handler that touches UI must marshal
                        // to the UI thread itself.
                        if (LocalHelpNotFound != null)
                        {
                            LocalHelpNotFound(null, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        ShowHelpWrapper(help.Control, url, help.Keyword);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Runs for every path inside the try, including the CHM early return and swallowed
                // exceptions.
                opening = false;
            }
        }

        // delegate for the ShowHelpFunction method
        private delegate void ShowHelpCallback(Control control, string url, string keyword);

        /// <summary>
        /// Help.ShowHelp needs the control's owning thread, so the call is marshalled with
        /// Control.Invoke. This blocks the worker until the UI thread runs it and throws if the
        /// control's handle has not been created.
        /// </summary>
        private static void ShowHelpWrapper(Control control, string url, string keyword)
        {
            ShowHelpCallback showHelpCallback = new ShowHelpCallback(ShowHelpFunction);
            control.Invoke(showHelpCallback, new object[] { control, url, keyword });
        }

        private static void ShowHelpFunction(Control control, string url, string keyword)
        {
            // we have to append a .htm to the keyword or it won't load in ie, a purity thing
            keyword = string.Format("{0}.{1}", keyword, defaultHelpExt);
            // Example: keyword "Start" opens topic "Start.htm" inside the file at url.
            Help.ShowHelp(control, url, HelpNavigator.Topic, keyword);
        }

        /// <summary>
        /// The URL is quoted as a single argument so a space inside it does not split it into
        /// several arguments.
        /// </summary>
        private static void LaunchHelp(string url)
        {
            string browser = GetBrowserPath();

            Process browserProc = new Process();
            browserProc.StartInfo = new ProcessStartInfo(browser);

            // even if there are no spaces, putting quotes won't kill us
            browserProc.StartInfo.Arguments = "\"" + url + "\"";
            browserProc.Start();
        }

        /// <summary>
        /// Tries DIR/ab-CD/file, then DIR/ab/file, then DIR/file, where DIR is DefaultHelpDirectory
        /// or "." when that is empty. Example: culture "fr-CA" tries "./fr-CA/x.chm", then
        /// "./fr/x.chm", then "./x.chm".
        /// </summary>
        private static string GetChmFileUrl()
        {
            string file = HelpCulture.Name;

            string helpDirectory = string.IsNullOrEmpty(DefaultHelpDirectory) ? "." : DefaultHelpDirectory;

            // try SUBDIR/culturename/filename
            string attempted_file = System.IO.Path.Combine(helpDirectory, file);
            if (!string.IsNullOrEmpty(ChmFileName))
            {
                attempted_file = System.IO.Path.Combine(attempted_file, ChmFileName);
            }

            // With no ChmFileName the candidate is a directory path, and File.Exists returns false
            // for directories, so the first two tries always fail in that case.
            if (System.IO.File.Exists(attempted_file))
            {
                return attempted_file;
            }

            // try SUBDIR/twocharculturename/filename
            int i = file.IndexOf('-');
            if (i > 0)
            {
                string neutral = file.Substring(0, i);
                attempted_file = System.IO.Path.Combine(helpDirectory, neutral);
                if (!string.IsNullOrEmpty(ChmFileName))
                {
                    attempted_file = System.IO.Path.Combine(attempted_file, ChmFileName);
                }

                if (System.IO.File.Exists(attempted_file))
                {
                    return attempted_file;
                }
            }

            // try third style, just SUBDIR/filename
            attempted_file = helpDirectory;
            // The last candidate is returned whether it exists or not; the caller checks existence
            // on the local path.
            if (!string.IsNullOrEmpty(ChmFileName))
            {
                attempted_file = System.IO.Path.Combine(attempted_file, ChmFileName);
                System.IO.File.Exists(attempted_file);
                return attempted_file;
            }

            return attempted_file;
        }

        private static string GetWebUrl(string helpUrl, string keyword, string extension)
        {
            keyword = WebHelpFileBase + WebHelpFileBaseParameter + keyword;
            string culture = GetCultureString();
            return !string.IsNullOrEmpty(helpUrl) && helpUrl.EndsWith("/") ? string.Format("{0}{1}/{2}.{3}", helpUrl, culture, keyword, extension) : string.Format("{0}/{1}/{2}.{3}", helpUrl, culture, keyword, extension);
        }

        /// <summary>
        /// Reads the registered http open command, strips quotes and keeps the text up to and
        /// including the last ".exe". Returns "iexplore" when nothing is found or reading fails,
        /// leaving the system to resolve that name.
        /// </summary>
        private static string GetBrowserPath()
        {
            string exe = string.Empty;

            Microsoft.Win32.RegistryKey key = null;
            try
            {
                key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false);

                // this should give us (or shortcut to) "c:\program files\internet explorer\iexplore.exe -nohome
                if (key == null)
                {
                    // Vista fix
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http", false);
                }

                if (key != null)
                {
                    // trim off quotes and " -nohome"
                    exe = key.GetValue(null).ToString().ToLower().Replace("\"", string.Empty);
                    // The value is lower-cased first, so a path ending in ".EXE" also counts as
                    // ending in "exe".
                    if (!exe.EndsWith("exe"))
                    {
                        exe = exe.Substring(0, exe.LastIndexOf(".exe") + 4);
                    }
                }
            }
            catch
            {
                exe = string.Empty;
            }
            finally
            {
                // check for null key, in case an exception occurred above.
                if (key != null)
                {
                    key.Dispose();
                }
            }

            if (exe == string.Empty)
            {
                exe = "iexplore"; //can't get the location from the registry, so just let the system find it
            }

            return exe;
        }

        /// <summary>
        /// Maps to the folder names used on the web server: every "en" culture gives "en-us", and
        /// "pt" gives "pt-BR". "zh-CHS" gives "zh-Hans" and every other "zh" culture gives
        /// "zh-Hant". Otherwise only the neutral prefix is kept, so fr and es resolve to "fr" and
        /// "es" after their remapping.
        /// </summary>
        private static string GetCultureString()
        {
            string culture = HelpCulture.Name;
            if (culture.StartsWith("en"))
            {
                return "en-us";
            }

            if (culture.StartsWith("fr"))
            {
                culture = "fr-ca";
            }
            else if (culture.StartsWith("es"))
            {
                culture = "es-mx";
            }
            else if (culture.StartsWith("pt"))
            {
                return "pt-BR";
            }
            else if (culture.StartsWith("zh"))
            {
                if (string.Compare(culture, "zh-CHS", true) == 0)
                {
                    return "zh-Hans";
                }

                return "zh-Hant";
            }

            // Example: "de-AT" becomes "de" and "fr-ca" becomes "fr".
            int i = culture.IndexOf('-');
            if (i > 0)
            {
                return culture.Substring(0, i);
            }

            return culture;
        }

        private static void RegisterControlInternal(Control control, string keyword, HelpNavigator navigator)
        {
            // Unregistering first removes the old handlers and entry, so the same control is never
            // subscribed twice and the Add below does not throw on a duplicate key.
            if (IsControlRegistered(control))
            {
                UnregisterControl(control);
            }

            control.HelpRequested += Control_HelpRequested;
            control.QueryAccessibilityHelp += Control_QueryAccessibilityHelp;
            helpKeywords.Add(control, keyword);
        }

        private static void Control_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Marked handled so Windows Forms does not also run its own F1 help on top of this
            // one.
            hlpevent.Handled = true;
            ShowHelp((Control)sender);
        }

        private static void Control_QueryAccessibilityHelp(object sender, QueryAccessibilityHelpEventArgs e)
        {
            Control source = (Control)sender;
            if (helpKeywords.ContainsKey(source))
            {
                // Supplies only the keyword for accessibility clients and clears the help string
                // and namespace.
                e.HelpString = null;
                e.HelpNamespace = string.Empty;
                e.HelpKeyword = helpKeywords[source];
            }
        }

        // This method should use reflection to load up the help topic attributes for a particular control
        // This will be the method exposed to the programmer
        // Inputs: the name of the control object
        // Outputs: none
        public static void RegisterControl(Control control)
        {
            // grab the first help keyword
            string help_keyword = RetrieveHelpKeyword(control);

            // check if a valid keyword was retrived. Cancel registration if not
            if (string.IsNullOrEmpty(help_keyword))
            {
                // Controls whose type has no HelpTopic attribute stay unregistered.
                return;
            }

            RegisterControlInternal(control, help_keyword, HelpNavigator.Topic);
        }

        public static void UnregisterControl(Control control)
        {
            // check if control is already registered
            if (helpKeywords.ContainsKey(control))
            {
                helpKeywords.Remove(control);
                control.HelpRequested -= Control_HelpRequested;
                control.QueryAccessibilityHelp -= Control_QueryAccessibilityHelp;
            }
        }

        public static bool IsControlRegistered(Control control)
        {
            return helpKeywords.ContainsKey(control);
        }

        public static void ShowHelp(Control control)
        {
            // check if control is registered before trying to show help
            if (helpKeywords.ContainsKey(control))
            {
                // Unregistered controls are ignored, with no help and no event.
                ShowHelpInternal(control, helpKeywords[control], ProviderMethod);
            }
        }

        public static void ShowHelp(Control control, string keyword)
        {
            ShowHelpInternal(control, keyword, ProviderMethod);
        }

        /// <summary>
        /// Retrieves the help keyword from HelpTopic attributes for a particular control.
        /// </summary>
        /// <param name="control">The control whose keyword is requested.</param>
        /// <returns>A keyword for use in a CHM file.</returns>
        private static string RetrieveHelpKeyword(Control control)
        {
            // Results are cached per type. A keyword found for one control is reused for every
            // control of the same type, but a type with no attribute is not cached and is looked
            // up again each time.
            Type type = control.GetType();
            if (cachedKeywords.ContainsKey(type))
            {
                return cachedKeywords[type];
            }

            // With inherit set to true, an attribute on a base class also applies; only the first
            // attribute returned is used.
            object[] help_topics = type.GetCustomAttributes(typeof(HelpTopicAttribute), true);
            if ((help_topics != null) && (help_topics.Length > 0))
            {
                HelpTopicAttribute topic = (HelpTopicAttribute)help_topics[0];
				// Throws if HelpUrls has no entry for the id, and the type is then not cached.
				cachedKeywords.Add(type, MetadataHelpId.HelpUrls[topic.HelpId]);
                return cachedKeywords[type];
            }

            return null;
        }

        // Holds help topics which have had RegisterControl() called.
        private static Dictionary<Type, string> cachedKeywords = new Dictionary<Type, string>();
        // Holds help topics for all objects which have had RegisterControl() called.
        private static Dictionary<Control, string> helpKeywords = new Dictionary<Control, string>();

        private static string defaultHelpExt = "htm";

        /// <summary>
        /// Gets or sets the timeout for checking for online help.
        /// </summary>
        private static int onlineHelpTimeout = 1000;

        /// <summary>
        /// Carries one request into the worker thread. Keyword and HelpMethod are rewritten there,
        /// by defaulting and by the NeedProviderMethod handler.
        /// </summary>
        private class HelpParameter
        {
            public HelpParameter(Control control, string keyword, MetadataHelpProviderMethod helpMethod)
            {
                Control = control;
                Keyword = keyword;
                HelpMethod = helpMethod;
            }

            public Control Control { get; set; }

            public string Keyword { get; set; }

            public MetadataHelpProviderMethod HelpMethod { get; set; }
        }
    }
}
