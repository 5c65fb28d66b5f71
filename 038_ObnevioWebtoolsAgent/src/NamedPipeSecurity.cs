/*
 * Decides whether a named-pipe client process may connect, using settings read from the local
 * machine registry. LoadSettingsFromRegistry builds the settings: two flags from the agent's base
 * key, and an allow list from the value names under its Client Allow List subkey.
 * CheckValidClientProcess resolves the client's process ID to the full path of its main module. It
 * admits the client if security is disabled, if that path lies under an Obnevio folder in either
 * Program Files, or if the path equals an allow-list entry, ignoring case.
 */
using Obnevio.WebtoolsAgent.CommonUtil;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Win32 = Microsoft.Win32;

namespace Obnevio.WebtoolsAgent
{
    public class NamedPipeSecurity
    {
        public bool CheckValidClientProcess(Int32 clientProcessId, NamedPipeSecuritySettings securitySettings)
        {
            if (securitySettings.DisableClientSecurity)
            {
                // Client is always allowed because of security is disabled.
                return true;
            }

            // Zero is treated as no identifiable client and denied without looking up a process.
            if (clientProcessId == 0)
            {
                return false;
            }

            try
            {
                var clientProccess = Process.GetProcessById(clientProcessId);
                // Reading MainModule can throw when the process has exited or its modules cannot
                // be read; the catch below turns that into a denial.
                var clientModule = clientProccess.MainModule;
                string clientFilename = Path.GetFullPath(clientModule.FileName);


                // Allow clients from the list.
                bool allowThisClient = false;

                // Allow Obnevio applications.
                if (securitySettings.AllowObnevioApplications)
                {
                    // If a variable is undefined, ExpandEnvironmentVariables returns the text
                    // unchanged, so the prefix built from it matches no real full path.
                    string programFilesX64Folder = Environment.ExpandEnvironmentVariables("%ProgramW6432%");
                    string programFilesX86Folder = Environment.ExpandEnvironmentVariables("%ProgramFiles(x86)%");
                    // The trailing backslash keeps a sibling folder with a longer name, such as
                    // "ObnevioTools", from passing the prefix test.
                    string obnevioFolder1 = Path.Combine(programFilesX64Folder, "Obnevio") + "\\";
                    string obnevioFolder2 = Path.Combine(programFilesX86Folder, "Obnevio") + "\\";
                    // Lower-casing both sides makes the test case-insensitive, so "C:\Program
                    // Files\Obnevio\X\app.exe" matches "c:\program files\obnevio\".
                    if (clientFilename.ToLowerInvariant().StartsWith(obnevioFolder1.ToLowerInvariant()))
                    {
                        allowThisClient = true;
                    }
                    if (clientFilename.ToLowerInvariant().StartsWith(obnevioFolder2.ToLowerInvariant()))
                    {
                        allowThisClient = true;
                    }
                }

                // Check client allow list.
                if (securitySettings.ClientApplicationAllowList != null)
                {
                    bool found = false;
                    foreach (string allowedClient in securitySettings.ClientApplicationAllowList)
                    {
                        // Whitespace is trimmed before quotes, so an entry like
                        // "C:\Tools\app.exe"  still matches. An entry that GetFullPath rejects
                        // throws, and the whole check then denies the client.
                        string trimmed = allowedClient.Trim().Trim('\"');
                        if (Path.GetFullPath(trimmed).ToLowerInvariant() == clientFilename.ToLowerInvariant())
                        {
                            found = true;
                        }
                    }
                    if (found)
                    {
                        allowThisClient = true;
                    }
                }

                string allowOrDeny = allowThisClient ? "Allowed" : "Denied";
                Logger.LogInfoMessage($"Checking client module: '{clientFilename}': {allowOrDeny}");
                return allowThisClient;
            }
            catch (Exception ex)
            {
                Logger.LogErrorMessage(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// A failure while reading the base key is swallowed, leaving the flags at the defaults set
        /// by NamedPipeSecuritySettings.
        /// </summary>
        public static NamedPipeSecuritySettings LoadSettingsFromRegistry()
        {
            var securitySetting = new NamedPipeSecuritySettings();

            Logger.LogDebugMessage("NamedPipeSecuritySettings.LoadSettingsFromRegistry");

            try
            {
                using (var baseKey = Win32.Registry.LocalMachine.OpenSubKey("Software\\Obnevio\\Webtools Agent"))
                {
                    if (baseKey != null)
                    {
                        object disableClientSecurityValue = baseKey.GetValue("DisableClientSecurity");
                        // Only string values are read; a value stored as a DWORD is not a string,
                        // so it is ignored and the default stays.
                        if (disableClientSecurityValue is string)
                        {
                            securitySetting.DisableClientSecurity = Helpers.GetBooleanValue((string)disableClientSecurityValue, false);
                        }
                        object allowObnevioApplicationsValue = baseKey.GetValue("AllowObnevioApplications");
                        if (allowObnevioApplicationsValue is string)
                        {
                            // If the string cannot be parsed, Obnevio applications are allowed by
                            // default.
                            securitySetting.AllowObnevioApplications = Helpers.GetBooleanValue((string)allowObnevioApplicationsValue, true);
                        }
                    }
                }
            }
            catch
            {
            }


            // ClientSecurity is disabled. Allow all clients, so client allow list not needed.
            if (securitySetting.DisableClientSecurity)
            {
                // An empty list is returned early because CheckValidClientProcess allows every
                // client before it consults the list.
                securitySetting.ClientApplicationAllowList = new List<string>();
                Logger.LogInfoMessage("Client allow list disabled, all clients will be allowed.");
                return securitySetting;
            }

            List<string> applications = new List<string>();
            try
            {
                using (var baseKey = Win32.Registry.LocalMachine.OpenSubKey("Software\\Obnevio\\Webtools Agent\\Client Allow List"))
                {
                    if (baseKey != null)
                    {
                        // The allowed paths are the value names, not the value data. The unnamed
                        // default value has an empty name and is skipped.
                        foreach (string keyName in baseKey.GetValueNames())
                        {
                            
                            if (!String.IsNullOrEmpty(keyName))
                            {
                                applications.Add(keyName);
                                Logger.LogDebugMessage($"Client allow list added '{keyName}'");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }


            // Only logged here; the flag itself takes effect in CheckValidClientProcess.
            if (securitySetting.AllowObnevioApplications)
            {
                Logger.LogDebugMessage("Allowing Obnevio applications.");
            }


            securitySetting.ClientApplicationAllowList = applications;
            return securitySetting;
        }
    }
}
