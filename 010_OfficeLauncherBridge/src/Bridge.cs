namespace OfficeLauncherBridge
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using Obnevio.OfficePlugin;
    using Obnevio.OfficePlugin.Base;

    /// <summary>
    /// An interface used to control the Office plugins
    /// </summary>
    [System.Runtime.InteropServices.Guid("2CEA8B34-3F49-493E-B549-CB5A5CC19DBB")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBridge
    {
        /// <summary>
        /// This is called when the COM add-ins are updated
        /// </summary>
        void OnAddInsUpdate();
        
        /// <summary>
        /// This is called when the Office application is shutting down
        /// </summary>
        void OnBeginShutdown();

        /// <summary>
        /// This is called when the Office application is loaded and this plugin
        /// is connected
        /// </summary>
        /// <param name="Application">The Office application being connected to</param>
        void OnConnection(object Application);

        /// <summary>
        /// This is called when the Office application is unloaded and this plugin
        /// is disconnected
        /// </summary>
        void OnDisconnection();

        /// <summary>
        /// This is called when the Office application has finished loading
        /// and is fully initialized
        /// </summary>
        void OnStartupComplete();

        /// <summary>
        /// Loads the XML markup customization for the wizard buttons.
        /// </summary>
        /// <param name="RibbonID">Passed from the ribbon object.</param>
        string GetCustomUI(string RibbonID);

        /// <summary>
        /// Called when the ribbon is loaded
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        void ObnevioRibbon_Load(object ribbon);

        /// <summary>
        /// Get the content for the ribbon tab
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        string GetContent(object ribbon);

        /// <summary>
        /// Get the description of the ribbon button
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        string GetDescription(object ribbon);

        /// <summary>
        /// Check if the ribbon button is enabled
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        bool GetEnabled(object ribbon);

        /// <summary>
        /// Get the image for the ribbon button
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        object GetImage(object ribbon);

        /// <summary>
        /// Get the label of the ribbon button
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        string GetLabel(object ribbon);

        /// <summary>
        /// Get the tooltip of the ribbon button
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        string GetSupertip(object ribbon);

        /// <summary>
        /// Check if the ribbon button should be displayed in the ribbon
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        bool GetVisible(object ribbon);

        /// <summary>
        /// Action to execute on wizard trigger.
        /// </summary>
        /// <param name="ribbon"> An IRibbon object.</param>
        void Action(object ribbon);

        /// <summary>
        /// Process a WA Url.
        /// </summary>
        /// <param name="url">WA Url.</param>
        string ProcessWAUrl(string url);
    }

    /// <summary>
    /// A wrapper around the Office plugins.
    /// </summary>
    
    [System.Runtime.InteropServices.Guid("33640C26-03A6-4CE1-8228-70CCFA693FA0")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Bridge : IBridge
    {
        /// <summary>
        /// This is set only by OnConnection, and only when a plugin is loaded. While it is null,
        /// every forwarding method below does nothing or returns an empty value.
        /// </summary>
        private ISellaDexBridge _instance = null;

        /// <summary>
        /// Initializes a new instance of the Bridge class.
        /// </summary>
        
        // ReSharper disable once EmptyConstructor
        public Bridge()
        {
        }

        /// <summary>
        /// Happens when COM Add-ins are updated.
        /// </summary>
        public void OnAddInsUpdate()
        {
            if (this._instance != null)
            {
                this._instance.OnAddInsUpdate();
            }
        }

        /// <summary>
        /// Happens when the Office application is beginning to shut down.
        /// </summary>
        public void OnBeginShutdown()
        {
            if (this._instance != null)
            {
                this._instance.OnBeginShutdown();
            }
        }

        /// <summary>
        /// Initializes the add-in.
        /// </summary>
        /// <param name="application">The application instance.</param>
        public void OnConnection(object application)
        {
            // The process id and name are added to every trace line. This tells apart several
            // Office processes writing to the same trace output.
            var process = Process.GetCurrentProcess();
            string leadingMessage = string.Format("Office Plugin {0} - Process [{1}] {2}", "OnConnection", process.Id, process.ProcessName);
            try
            {
                if (application != null)
                {
                    // Name is read through late binding rather than a typed interop interface, so
                    // one bridge can serve any of the four hosts.
                    string fullTypeName = application.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, application, null) as string;
                    string lfOfficeInterfaceType = string.Empty;
                    string lfOfficeDll = string.Empty;
                    if (string.IsNullOrEmpty(fullTypeName))
                    {
                        Trace.WriteLine(leadingMessage + " - empty  fullTypeName. Skip loading Office Integrations.");
                        return;
                    }

                    string versionNumberStr = Convert.ToString(application.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, application, null));
                    // The host's Version is read late-bound and may hold more than two parts. This
                    // check makes sure the parse below finds a match, so it never sees an empty
                    // string.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(versionNumberStr, @"(\d)+\.(\d)+"))
                    {
                        Trace.WriteLine(leadingMessage + " - Unexpected versionNumber: " + versionNumberStr + ". Skip loading Office Integrations.");
                        return;
                    }

                    // Only the first "digits.digits" part is parsed, with the invariant culture so
                    // a comma-decimal locale does not break it. For example, "16.0.4266" becomes
                    // 16.0.
                    float versionNumber = float.Parse(
                        System.Text.RegularExpressions.Regex.Match(versionNumberStr, @"(\d)+\.(\d)+").Value,
                        CultureInfo.InvariantCulture);

                    // Host matching uses a substring of the application name. The first branch
                    // that matches wins, in the order Word, Outlook, Excel, PowerPoint.
                    if (fullTypeName.Contains("Word"))
                    {
                        // Below the version threshold the DLL name stays empty. The type name is
                        // still set, but nothing is loaded, so on older Office every callback
                        // falls back to its default.
                        if (OfficeUtil.IsOfficeLatestOrHigher(versionNumber))
                        {
                            lfOfficeDll = "Obnevio.Word2019Plugin.dll";
                        }

                        lfOfficeInterfaceType = "Obnevio.OfficePlugin.WordSaveToObnevio";
                    }
                    else if (fullTypeName.Contains("Outlook"))
                    {
                        if (OfficeUtil.IsOfficeLatestOrHigher(versionNumber))
                        {
                            lfOfficeDll = "Obnevio.Outlook2019Plugin.dll";
                        }

                        lfOfficeInterfaceType = "Obnevio.OfficePlugin.SaveToLFOutlook";
                    }
                    else if (fullTypeName.Contains("Excel"))
                    {
                        if (OfficeUtil.IsOfficeLatestOrHigher(versionNumber))
                        {
                            lfOfficeDll = "Obnevio.Excel2019Plugin.dll";
                        }

                        lfOfficeInterfaceType = "Obnevio.OfficePlugin.ExcelSaveToObnevio";
                    }
                    else if (fullTypeName.Contains("PowerPoint"))
                    {
                        if (OfficeUtil.IsOfficeLatestOrHigher(versionNumber))
                        {
                            lfOfficeDll = "Obnevio.PPT2019Plugin.dll";
                        }

                        lfOfficeInterfaceType = "Obnevio.OfficePlugin.PPTSaveToObnevio";
                    }

                    // An unrecognised host or an older version leaves this empty. The connection
                    // then ends quietly with no plugin, and without any trace line.
                    if (!string.IsNullOrEmpty(lfOfficeDll))
                    {
                        string lfOfficeDir = LongPath.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        string fullPath = System.IO.Path.Combine(lfOfficeDir, lfOfficeDll);
                        Trace.WriteLine(leadingMessage + " - dllToLoad: " + fullPath + ", typeToCreate: " + lfOfficeInterfaceType + ".");
                        // The resolver probes the bridge's own folder for any dependency the
                        // runtime cannot find, so the plugin's companion assemblies can sit next
                        // to it without being installed elsewhere. Returning null lets other
                        // resolvers, or the normal failure, take over.
                        AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                        {
                            string localFileName = System.IO.Path.Combine(lfOfficeDir, new AssemblyName(args.Name).Name + ".dll");
                            if (!LongFile.Exists(localFileName))
                            {
                                return null;
                            }
                            else
                            {
                                return Assembly.LoadFrom(localFileName);
                            }
                        };
                        // LoadFile takes the exact path built above. The plugin's own references
                        // are then found through the resolver registered just before, which is why
                        // the handler must be attached before this load.
                        var pluginAssembly = Assembly.LoadFile(fullPath);
                        var type = pluginAssembly.GetType(lfOfficeInterfaceType);
                        // The "as" cast gives null when the created type does not implement
                        // ISellaDexBridge. Every other callback treats a null instance as "no
                        // plugin loaded".
                        this._instance = Activator.CreateInstance(type) as ISellaDexBridge;
                        this._instance.OnConnection(application);
                    }
                }
                else
                {
                    Trace.WriteLine(leadingMessage + ": Application is null. Skip loading Office Integrations.");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(leadingMessage + " - Exception: " + ex.Message + Environment.NewLine + ex.StackTrace);
                // The exception is logged with its stack trace and then rethrown unchanged. The
                // host therefore still sees the connection fail, and _instance keeps whatever
                // value it had reached.
                throw;
            }
        }

        /// <summary>
        /// Ends the connection to the application.
        /// </summary>
        public void OnDisconnection()
        {
            if (this._instance != null)
            {
                this._instance.OnDisconnection();
            }
        }

        /// <summary>
        /// Happens after the add-in is fully loaded.
        /// </summary>
        public void OnStartupComplete()
        {
            if (this._instance != null)
            {
                this._instance.OnStartupComplete();
            }
        }

        /// <summary>
        /// Loads the XML markup customization for the Obnevio tab group.
        /// </summary>
        /// <param name="RibbonID">Passed from the ribbon object.</param>
        /// <returns>The string value for GetCustomUI.</returns>
        public string GetCustomUI(string RibbonID)
        {
            if (this._instance != null)
            {
                return this._instance.GetCustomUI(RibbonID);
            }

            // An empty string is returned when no plugin is loaded, so the host adds no ribbon
            // markup.
            return string.Empty;
        }

        /// <summary>
        /// Called when the ribbon is loaded
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        public void ObnevioRibbon_Load(object ribbon)
        {
            if (this._instance != null)
            {
                this._instance.ObnevioRibbon_Load(ribbon);
            }
        }

        /// <summary>
        /// Get the content for the ribbon tab
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        public string GetContent(object ribbon)
        {
            // GetRibbons is called once for the null check and again for the call itself. When the
            // plugin gives no ribbon handler, the tab content is empty.
            if (this._instance != null && this._instance.GetRibbons() != null)
            {
                return this._instance.GetRibbons().GetContent(ribbon);
            }

            return string.Empty;
        }

        /// <summary>
        /// Get the description for the ribbon tab
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        public string GetDescription(object ribbon)
        {
            if (this._instance != null && this._instance.GetRibbons() != null)
            {
                return this._instance.GetRibbons().GetDescription(ribbon);
            }

            return string.Empty;
        }

        /// <summary>
        /// Check if the ribbon button is enabled
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        public bool GetEnabled(object ribbon)
        {
            // Short-circuiting makes the button disabled whenever no plugin or no ribbon handler
            // is present.
            return this._instance != null 
                && this._instance.GetRibbons() != null 
                && this._instance.GetRibbons().GetEnabled(ribbon);
        }

        /// <summary>
        /// Get the image for the ribbon button
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        public object GetImage(object ribbon)
        {
            if (this._instance != null && this._instance.GetRibbons() != null)
            {
                return this._instance.GetRibbons().GetImage(ribbon);
            }

            // A null image is returned when no plugin or ribbon handler is available.
            return null;
        }

        /// <summary>
        /// Get the label of the ribbon button
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        public string GetLabel(object ribbon)
        {
            if (this._instance != null && this._instance.GetRibbons() != null)
            {
                return this._instance.GetRibbons().GetLabel(ribbon);
            }

            return string.Empty;
        }

        /// <summary>
        /// Get the tooltip of the ribbon button
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        public string GetSupertip(object ribbon)
        {
            if (this._instance != null && this._instance.GetRibbons() != null)
            {
                return this._instance.GetRibbons().GetSupertip(ribbon);
            }

            return string.Empty;
        }

        /// <summary>
        /// Check if the ribbon button should be displayed in the ribbon
        /// </summary>
        /// <param name="ribbon">An IRibbon object.</param>
        public bool GetVisible(object ribbon)
        {
            // Without a plugin or ribbon handler, the button is hidden rather than shown in a
            // disabled state.
            return this._instance != null 
                && this._instance.GetRibbons() != null 
                && this._instance.GetRibbons().GetVisible(ribbon);
        }

        /// <summary>
        /// Action to execute on wizard trigger.
        /// </summary>
        /// <param name="ribbon"> An IRibbon object.</param>
        public void Action(object ribbon)
        {
            if (this._instance != null && this._instance.GetRibbons() != null)
            {
                this._instance.GetRibbons().Action(ribbon);
            }
        }

        /// <summary>
        /// Process a custom WA url. This operation is deprecated and always throws.
        /// </summary>
        /// <param name="url">Url string.</param>
        /// <returns>Output message.</returns>
        public string ProcessWAUrl(string url)
        {
            // This method always throws, whatever the url is. Callers over COM receive the failure
            // as an error result.
            throw new InvalidOperationException("ProcessWAUrl operation is deprecated.");
        }
    }
}
