/*
 * Acts as version 1.1 of a license manager service's command handler. Text chunks arrive through
 * HandleCommand and are buffered until an "<EOF>" marker, then ProcessCommand turns the buffered
 * text into one command whose first two letters select a private handler method. Before dispatch,
 * restricted mode rejects commands that change license files, OEM launch mode rejects everything
 * but SL until a license is set, and SL is rejected once one is. Each handler reads its arguments
 * from m_CommandToProcess through GetParameters and returns either a reply ending in "<EOF>" or an
 * error string, logging failures to the public log. The download, remove, activate, deactivate,
 * import, set-license, serial, product and connection-test handlers hold the mutex passed to the
 * constructor, which the public log also receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NormenexLicensing;
using CommandHandler;
using System.Threading;

namespace CommandHandler_1_1
{
    public class Handler_1_1 : IHandler
    {
        /// <summary>
        /// Raw incoming text accumulates here across HandleCommand calls; ProcessCommand removes
        /// each handled command together with its five-character "&lt;EOF&gt;" marker from the
        /// front.
        /// </summary>
        private StringBuilder m_CommandQueue;
        /// <summary>
        /// Text of the command being handled, without the marker; every handler reads its arguments
        /// from it through GetParameters.
        /// </summary>
        private String m_CommandToProcess;
        private LicenseFileHandler m_LicenseFileHandler;
        /// <summary>
        /// When set, DL, RL, AL, DA and IL are refused with a permission error before dispatch.
        /// </summary>
        private bool m_bRestrictedMode;
        /// <summary>
        /// Set on success by SetProductAndVersion, GetSerials and SetLicenseFile; it unblocks
        /// commands in OEM mode and from then on makes SL fail with ErrnoStart.
        /// </summary>
        private bool m_bLicenseFileSet;
        /// <summary>
        /// Shared with the public log and held around license store and network operations, so
        /// callers using the same mutex do not interleave with them.
        /// </summary>
        private Mutex m_storeLock;
        /// <summary>
        /// In this mode only SL is accepted until m_bLicenseFileSet becomes true.
        /// </summary>
        private Boolean m_bLMSLauncedAsOEM;
        private PublicLog m_publicLog;

        /// <summary>
        /// The public log path is chosen by the restricted flag and the log gets the same mutex;
        /// the license handler is then built on top of that log, so both report to one place.
        /// </summary>
        public Handler_1_1(Mutex storeLock, bool bRestricted, bool bOEM)
        {
            m_storeLock = storeLock;
            m_bRestrictedMode = bRestricted;
            m_bLMSLauncedAsOEM = bOEM;
            m_bLicenseFileSet = false;
            m_CommandQueue = new StringBuilder();
            m_CommandToProcess = "";
            m_publicLog = new PublicLog(PublicLog.GetFullPath(bRestricted), storeLock);
            m_LicenseFileHandler = new LicenseFileHandler(m_publicLog);
        }

        /// <summary>
        /// Finalizer that only drops the references to the command buffer and current command text.
        /// </summary>
        ~Handler_1_1()
        {
            m_CommandQueue = null;
            m_CommandToProcess = null;
        }

        /// <summary>
        /// Reports 1.1, which ReturnVersionString turns into the "GV" reply.
        /// </summary>
        public void GetVersion(out int VerMajor, out int VerMinor)
        {
            VerMajor = 1;
            VerMinor = 1;
        }

        /// <summary>
        /// Appends the chunk first, so text sent without a marker stays buffered and is handled
        /// with a later chunk that contains "&lt;EOF&gt;". When this chunk has no marker the caller
        /// gets ErrnoIpc at once, even though its text remains in the queue.
        /// </summary>
        public string HandleCommand(string data)
        {
            m_CommandQueue.Append(data);

            string MessageToReturn;
            if (data.IndexOf("<EOF>") >= 0)
            {
                MessageToReturn = ProcessCommand();
            }
            else
            {
                InternalLog.Log.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, "<EOF> is missing from the end of the command.");
                MessageToReturn = ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoIpc);
                m_publicLog.Log(ErrorCode.ErrnoIpc, "Communication between the program and the license manager service is corrupted.");
            }
            return MessageToReturn;
        }

        /// <summary>
        /// Only the text before the first "&lt;EOF&gt;" in the buffer is handled per call, and
        /// every path that returns a reply removes that command plus five characters for the
        /// marker. The three guards run in this order: restricted mode, then OEM-before-license,
        /// then repeated SL; the dispatch switch is reached only if none of them fires.
        /// </summary>
        private String ProcessCommand()
        {
            String MessageToReturn = "";
            String currentMessage = m_CommandQueue.ToString();

            m_CommandToProcess = currentMessage.Substring(0, currentMessage.IndexOf("<EOF>")); // negotiate the message from the current command

            InternalLog.Log.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, "--> ProcessCommand: " + m_CommandToProcess);

            // In restricted mode the commands that modify license files are rejected.
            if (m_bRestrictedMode)
            {
                // The first two characters are the command code, for example "DL" from "DL abc".
                switch (m_CommandToProcess.Substring(0, 2))
                {
                    case "DL":
                    case "RL":
                    case "AL":
                    case "DA":
                    case "IL":
                        // The rejected command is still removed from the buffer, so it does not
                        // stay at the front and get handled again by the next call.
                        m_CommandQueue.Remove(0, m_CommandToProcess.Length + 5);
                        m_publicLog.Log(ErrorCode.ErrnoPermission, "License manager service is not running in elevated mode or from an administrator user account.");
                        return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoPermission);
                }
            }

            // We have to block commands comming before SetLicense, if program called SM9LM with license parameter or SetLicense was not the first command.  
            if (m_bLMSLauncedAsOEM && !m_bLicenseFileSet && m_CommandToProcess.Substring(0, 2).CompareTo("SL") != 0)
            {
                m_CommandQueue.Remove(0, m_CommandToProcess.Length + 5);
                m_publicLog.Log(ErrorCode.ErrnoNoLicense, "The program called the license manager application before setting the license.");
                return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoNoLicense);
            }

            // SetLicense is blocked once a license is already set.
            if (m_bLicenseFileSet && m_CommandToProcess.Substring(0, 2).CompareTo("SL") == 0)
            {
                m_CommandQueue.Remove(0, m_CommandToProcess.Length + 5);
                m_publicLog.Log(ErrorCode.ErrnoStart, "The program called the license manager service before setting the license.");
                return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoStart);        // error: at least 1 license already set
            }

            switch (m_CommandToProcess.Substring(0, 2))
            {
                case "GV":  // Get Version
                    MessageToReturn = ReturnVersionString();
                    break;

                case "SP":  // Set Product and Version
                    MessageToReturn = SetProductAndVersion();
                    break;

                case "GF":  // Get Validity
                    MessageToReturn = GetFeatureValidity();
                    break;

                case "PR":  // Increase Processed Pages
                    MessageToReturn = IncreaseProcessedPages();
                    break;

                case "DL": // Download License file
                    MessageToReturn = DownloadLicenseFile();
                    break;

                case "RL": // Remove License file
                    MessageToReturn = RemoveLicenseFile();
                    break;

                case "AL": // Activate License file
                    MessageToReturn = ActivateLicenseFile();
                    break;

                case "DA": // Deactivate License file
                    MessageToReturn = DeactivateLicenseFile();
                    break;

                case "IL": // Import License file
                    MessageToReturn = ImportLicenseFile();
                    break;

                case "GS": // Get Serial(s)
                    MessageToReturn = GetSerials();
                    break;

                case "GC": // Get License's customer information
                    MessageToReturn = GetCustomerInfo();
                    break;

                case "GT": // Get License's features
                    MessageToReturn = GetFeatures();
                    break;

                case "GI": // Get License information
                    MessageToReturn = GetLicenseInfo();
                    break;

                case "GH": // Get Hardware fingerprint
                    MessageToReturn = GetHardwarefingerprint();
                    break;

                case "SL": // Set License file
                    MessageToReturn = SetLicenseFile();
                    break;

                case "GL": // Get public log
                    MessageToReturn = GetPublicLog();
                    break;

                case "CL": // Clear public log
                    MessageToReturn = ClearPublicLog();
                    break;

                case "CP": // Change proxy information
                    MessageToReturn = ChangeProxyInfo();
                    break;

                case "GP": // Get proxy information
                    MessageToReturn = GetProxyInfo();
                    break;

                case "TC": // Test connection
                    MessageToReturn = TestConnection();
                    break;

                case "EK": // Encrypt OEM key
                    MessageToReturn = EncryptKey();
                    break;

                // Unknown codes still fall through to the removal below, so one bad command does
                // not block later ones.
                default:
                    MessageToReturn = ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoReceive);
                    m_publicLog.Log(ErrorCode.ErrnoReceive, "Invalid message sent by program to license manager service.");
                    break;                                        
            }	

            // Removal happens after the handler runs, so each handler sees the current command in
            // m_CommandToProcess; any text after this command's marker stays queued.
            m_CommandQueue.Remove(0, m_CommandToProcess.Length + 5);
            InternalLog.Log.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, "ProcessCommand --> {0}", MessageToReturn);
            return MessageToReturn;
        }

        // Encrypt the given OEM key
        private String EncryptKey()
        {
            try
            {
                String key = GetParameters(m_CommandToProcess).Trim();
                return LicenseFileHandler.EncryptOEMKey(key) + "<EOF>";
            }
            catch
            {
                m_publicLog.Log(ErrorCode.ErrnoNotice, "Invalid key has been used.");
                return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoNotice);
            }
        }

        // Parameter: "<use_proxy>:<address>:<port_number>:<use_authentication>:<user_name>:<password>:..." where address, user name and password are Base64 encoded
        private String TestConnection()
        {
            m_storeLock.WaitOne();
            try
            {
                String parameter = GetParameters(m_CommandToProcess).Trim();
                ProxyInformation proxy = ConvertParameterToProxyInformation(parameter);
                return m_LicenseFileHandler.TestConnection(proxy) ? "Ok<EOF>" : ErrorCodeExtension.ToErrorString(ErrorCode.NltestConnectFail);
            }
            catch (ErrorCodeException e)
            {
                m_publicLog.Log(e.Code, "Test connection: " + e.Details);
                return ErrorCodeExtension.ToErrorString(e.Code);
            }
            catch
            {
                m_publicLog.Log(ErrorCode.NltestConnectFail, "Test connection: Unknown error.");
                return ErrorCodeExtension.ToErrorString(ErrorCode.NltestConnectFail);
            }
            finally
            {
                m_storeLock.ReleaseMutex();
            }
        }

        // Parameter: "<use_proxy>:<address>:<port_number>:<use_authentication>:<user_name>:<password>:..." where address, user name and password are Base64 encoded
        private string ChangeProxyInfo()
        {
            try
            {
                String parameter = GetParameters(m_CommandToProcess).Trim();
                var proxy = ConvertParameterToProxyInformation(parameter);
                if (proxy == null)
                    return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoInvalidProxy);
                ProxyRegistryStorage.Storage = proxy;
                return "OK<EOF>";
            }
            catch
            {
                m_publicLog.Log( ErrorCode.ErrnoInvalidProxy, "Couldn't save proxy settings to the registry. Probably the licensing service has no administrator rights." );
                return ErrorCodeExtension.ToErrorString( ErrorCode.ErrnoInvalidProxy );
            }
        }

        /// <summary>
        /// Expects at least seven colon-separated tokens; GetProxyInfo writes six values followed
        /// by a trailing colon, which yields the seventh, empty, token, so its output parses back
        /// here. A flag is true unless it is "false" in any letter case, so "True" and "yes" both
        /// give true. A non-numeric port makes int.Parse throw to the caller, and a port above
        /// 65535 gives null. For example, "true:YQA=:8080:false:::" gives address "a", port 8080,
        /// and empty user name and password.
        /// </summary>
        private static ProxyInformation ConvertParameterToProxyInformation(string parameter)
        {
            if (string.IsNullOrWhiteSpace(parameter))
                return null;

            var proxy = new ProxyInformation();
            var tokens = parameter.Split(':');
            if (tokens.Length < 7)
                return null;
            proxy.UseProxy = tokens[0].ToLower() != "false";
            proxy.Address = FromASCII(tokens[1]);
            proxy.Port = int.Parse(tokens[2]);
            if (proxy.Port > 65535)
                return null;
            proxy.UseAuthentication = tokens[3].ToLower() != "false";
            proxy.UserName = FromASCII(tokens[4]);
            proxy.Password = FromASCII(tokens[5]);
            return proxy;
        }

        private String GetProxyInfo()
        {
            String parameter;
            try
            {
                var proxy = ProxyRegistryStorage.Storage;
                // Booleans are written by ToString as "True"/"False", which the parser above
                // lowercases before comparing.
                parameter = String.Format("{0}:{1}:{2}:{3}:{4}:{5}:<EOF>",
                    proxy.UseProxy.ToString(),
                    ToASCII(proxy.Address),
                    proxy.Port.ToString(),
                    proxy.UseAuthentication.ToString(),
                    ToASCII(proxy.UserName),
                    ToASCII(proxy.Password));
            }
            catch
            {
                m_publicLog.Log(ErrorCode.ErrnoReadProxy, "Couldn't read proxy settings from the registry. Try to set them again." );
                parameter = ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoReadProxy);
            }
            return parameter;
        }

        /// <summary>
        /// Base64 over UTF-16 little-endian bytes keeps colons and non-ASCII characters out of the
        /// colon-separated format; "a" becomes "YQA=", and null becomes the empty string.
        /// </summary>
        private static String ToASCII(String unicodeText)
        {
            return Convert.ToBase64String(Encoding.Unicode.GetBytes(unicodeText ?? ""));
        }

        /// <summary>
        /// Inverse of ToASCII; invalid Base64 throws FormatException, which the proxy command
        /// handlers catch.
        /// </summary>
        private static String FromASCII(String asciiText)
        {
            return Encoding.Unicode.GetString(Convert.FromBase64String(asciiText ?? ""));
        }

        private String ClearPublicLog()
        {
            m_publicLog.Clear();
            return "OK<EOF>";
        }

        /// <summary>
        /// The parameter "check" (any letter case) only reports whether the trimmed log is
        /// non-empty, as "EXIST&lt;EOF&gt;" or "OK&lt;EOF&gt;". Otherwise the log is escaped so
        /// that it cannot contain the "&lt;EOF&gt;" marker.
        /// </summary>
        private String GetPublicLog()
        {
            String parameter = GetParameters( m_CommandToProcess ).Trim().ToLower();
            String log = m_publicLog.ReadLog();
            log = log.Trim();
            if( parameter == "check" )
            {
                return log.Length > 0 ? "EXIST<EOF>" : "OK<EOF>";
            }
            // Backslashes must be escaped before "<" is replaced, or the backslash added by "\B"
            // would be turned into "\S" too; "a<b\c" becomes "a\Bb\Sc".
            log = log.Replace( "\\", "\\S" );
            log = log.Replace( "<", "\\B" );
            return log + "<EOF>";
        }

        // Parameter: none
        // Return value: Server version string in the following format "VerMajor.VerMinor<EOF>"
        private String ReturnVersionString()
        {
            String VersionString;
            int verMajor, verMinor;

            GetVersion(out verMajor, out verMinor);
            VersionString = string.Format("{0}.{1}<EOF>", verMajor, verMinor);

            return VersionString;
        }

        // check whether the license manager service can answer requests from remote machines
        // Return value: true if the license manager service is enabled for remote access
        public bool CanAcceptRemoteClients()
        {
            int value = 0;
            try
            {
                Microsoft.Win32.RegistryKey lm = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey SW = lm.OpenSubKey("SOFTWARE\\Normenex\\Licensing");
                if (SW != null)
                {
                    value = (int)SW.GetValue("AcceptRemote", 0);
                    SW.Close();
                }
                lm.Close();
            }
            catch (Exception) 
            {
                return false; 
            }
            return value > 0;
        }

        // Parameter: "P=product_name,V=product_version,K=section_key<EOF>"
        // Return value: "license_count" or license_count"-W"days_left to expiration <EOF>
        private String SetProductAndVersion()
        {
            String parameter = GetParameters(m_CommandToProcess);
            String key = "";
            String version = "";
            String keyFilter = "";

            // Shorter parameters leave key and version empty and fall into the ErrnoProductInvalid
            // branch below.
            if (parameter.Length > 6)	// 2 [string key length+2] + 4 [verion length+2] + 1 [at least one char as value]
            {
                int productIndex = parameter.IndexOf("P=");
                int versionIndex = parameter.IndexOf("V=");
                int sectionKeyIndex = parameter.IndexOf("K=");
                if(productIndex == 0 && versionIndex > 3)
                {
                    key = parameter.Substring(productIndex + 2, versionIndex - 3);
                    if(sectionKeyIndex > versionIndex + 3)
                    {
                        version = parameter.Substring(versionIndex + 2, sectionKeyIndex - versionIndex - 3);
                        keyFilter = parameter.Substring(sectionKeyIndex + 2);
                    }
                    else
                    {
                        version = parameter.Substring(versionIndex + 2);
                    }
                }
            }

            if (key.Length == 0 || version.Length == 0)
            {
                m_publicLog.Log(ErrorCode.ErrnoProductInvalid, string.Format("Invalid product '{0}' or version '{1}'.", key, version));
                return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoProductInvalid);
            }

            try
            {
                int licenses = 0;
                int daysLeft = -1;
                
                // The mutex covers only the two license handler calls; the reply is built after it
                // is released.
                m_storeLock.WaitOne();
                try
                {
                    licenses = m_LicenseFileHandler.SetProductAndVersion(key, version, keyFilter);
                    daysLeft = m_LicenseFileHandler.ProductValidityOfflineWarning();

                }
                finally
                {
                    m_storeLock.ReleaseMutex();
                }

                // A negative days-left value is treated as failed validation and returns
                // ErrnoExpire without setting m_bLicenseFileSet.
                if (daysLeft < 0)
                {
                    m_publicLog.Log(ErrorCode.ErrnoExpire, string.Format("License validation hase been failed for product '{0}' version '{1}'.", key, version));
                    return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoExpire);
                }

                // With 3 licenses and 12 days left the reply is "3-W12<EOF>"; with 45 days left it
                // is just "3<EOF>".
                String retVal = (daysLeft <= 30) ? string.Format("{0}-W{1}<EOF>", licenses, daysLeft) : licenses + "<EOF>";
                m_bLicenseFileSet = true; // indicate if the license file is set once and no more setting is allowed at the same time
                return retVal;
            }
            catch (CorruptionException)
            {
                m_publicLog.Log(ErrorCode.ErrnoInvalidLicense, "License manager service is corrupted. Please reinstall application.");
                return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoInvalidLicense);
            }
        }
	
        // Parameter: "feature<EOF>"
        // Return value: "valid<EOF>" or "invalid<EOF>"
        private String GetFeatureValidity()
        {
            String retVal = "invalid<EOF>";
            
            String key;
            key = GetParameters(m_CommandToProcess);

            uint hexKey;
            if( ! uint.TryParse(key, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out hexKey) )
                return retVal;
            
            retVal = m_LicenseFileHandler.GetFeatureValidity(hexKey);
            retVal += "<EOF>";

            return retVal;			
        }

        // Parameter: "N<EOF>" where N is the number of processed pages
        // Return value: "OK<EOF>" or "Ex<EOF>" where x is the E message in the Error column of the SendingMessagesToLicnseServer.xlsx file
        private String IncreaseProcessedPages()
        {
            String retVal;
            String parameter = GetParameters(m_CommandToProcess);

            uint pages = 0;
            try
            {
                pages = UInt32.Parse(parameter);
            }
            catch
            {
                m_publicLog.Log(ErrorCode.ErrnoProcessedPages, "Unknown error.");
                return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoProcessedPages);
            }
            if (pages > 0)
            {
                retVal = m_LicenseFileHandler.IncreaseProcessedPages(pages);
                retVal += "<EOF>";
            }
            else
            {
                retVal = "OK<EOF>";
            }

            return retVal;
        }

        // Parameter: empty or something that has value only for private license manager service
        // Return value: "OK<EOF>" or "Ex<EOF>", where x is the E message in the Error column of the SendingMessagesToLicnseServer.xlsx file
        private String DownloadLicenseFile()
        {
            m_storeLock.WaitOne();
            try
            {
                String parameter = GetParameters(m_CommandToProcess);
                try
                {
                    return m_LicenseFileHandler.DownloadLicense(parameter) + "<EOF>";
                }
                catch (ErrorCodeException e)
                {
                    m_publicLog.Log(e.Code, "Download License: " + e.Details);
                    return ErrorCodeExtension.ToErrorString(e.Code);
                }
                catch
                {
                    m_publicLog.Log(ErrorCode.ErrnoDownload, string.Format("Download License: Unknown error. Couldn't download license '{0}'.", parameter));
                    return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoDownload);
                }
            }
            finally
            {
                m_storeLock.ReleaseMutex();
            }
        }

        // Parameter: empty or something that has value only for private license manager service
        // Return value: "OK<EOF>" or "Ex<EOF>", where x is the E message in the Error column of the SendingMessagesToLicnseServer.xlsx file
        private String RemoveLicenseFile()
        {
            m_storeLock.WaitOne();
            try
            {
                String parameter = GetParameters(m_CommandToProcess);
                try
                {
                    m_LicenseFileHandler.RemoveLicense(parameter);
                    return "OK<EOF>";
                }
                catch (ErrorCodeException e)
                {
                    m_publicLog.Log(e.Code, "Remove License: " + e.Details);
                    return ErrorCodeExtension.ToErrorString(e.Code);
                }
                catch
                {
                    m_publicLog.Log(ErrorCode.ErrnoRemove, string.Format("Remove License: Unknown error. Couldn't remove license '{0}'.", parameter));
                    return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoRemove);
                }
            }
            finally
            {
                m_storeLock.ReleaseMutex();
            }
        }

        // Parameter: "<serial_number><space><hardware_fingerprint>" or "<serial_number>". If hardware_fingerprint is missing then it will be requested automatically
        // Return value: "OK<EOF>" or "Ex<EOF>", where x is the E message in the Error column of the SendingMessagesToLicnseServer.xlsx file
        private String ActivateLicenseFile()
        {
            m_storeLock.WaitOne();
            try
            {
                String parameter = GetParameters(m_CommandToProcess);
                // Check if hardware fingerprint is specified
                String[] tokens = parameter.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length != 2 && tokens.Length != 1)
                {
                    m_publicLog.Log(ErrorCode.ErrnoActivate, string.Format("Activate License: Unknown error. Couldn't activate license '{0}'.", "unknown"));
                    return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoActivate);
                }
                // extract tokens from parameter
                String serial = tokens[0];
                // With only a serial, the fingerprint of the local machine is computed and used.
                String hwfp = tokens.Length == 1 ? LicenseFileHandler.GetHardwareFingerprint() : tokens[1];
                try
                {
                    m_LicenseFileHandler.ActivateLicense(serial, hwfp);
                    return "Ok<EOF>";
                }
                catch (ErrorCodeException e)
                {
                    m_publicLog.Log(e.Code, "Activate License: " + e.Details);
                    return ErrorCodeExtension.ToErrorString(e.Code);
                }
                catch
                {
                    m_publicLog.Log(ErrorCode.ErrnoActivate, string.Format("Activate License: Unknown error. Couldn't activate license '{0}'.", serial));
                    return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoActivate);
                }
            }
            finally
            {
                m_storeLock.ReleaseMutex();
            }
        }

        // Parameter: empty or something that has value only for private license manager service
        // Return value: "OK<EOF>" or "Ex<EOF>", where x is the E message in the Error column of the SendingMessagesToLicnseServer.xlsx file
        private String DeactivateLicenseFile()
        {
            m_storeLock.WaitOne();
            try
            {
                String parameter = GetParameters(m_CommandToProcess);
                try
                {
                    m_LicenseFileHandler.DeactivateLicense(parameter);
                    return "Ok<EOF>";
                }
                catch (ErrorCodeException e)
                {
                    m_publicLog.Log(e.Code, "Deativate License: " + e.Details);
                    return ErrorCodeExtension.ToErrorString(e.Code);
                }
                catch
                {
                    m_publicLog.Log(ErrorCode.ErrnoDeactivate, string.Format("Deativate License: Unknown error. Couldn't deactivate license '{0}'.", parameter));
                    return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoDeactivate);
                }
            }
            finally
            {
                m_storeLock.ReleaseMutex();
            }
        }

        // Parameter: empty or something that has value only for private license manager service
        // Return value: "OK<EOF>" or "Ex<EOF>", where x is the E message in the Error column of the SendingMessagesToLicnseServer.xlsx file
        private String ImportLicenseFile()
        {
            m_storeLock.WaitOne();
            try
            {
                String parameter = GetParameters(m_CommandToProcess);
                try
                {
                    LicFile licFile = m_LicenseFileHandler.ImportLicense(parameter);
                    return licFile.GetSerial() + "<EOF>";
                }
                catch (ErrorCodeException e)
                {
                    m_publicLog.Log(e.Code, "Import License: " + e.Details);
                    return ErrorCodeExtension.ToErrorString(e.Code);
                }
                catch
                {
                    m_publicLog.Log(ErrorCode.ErrnoImport, "Import License: Unknown error.");
                    return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoImport);
                }
            }
            finally
            {
                m_storeLock.ReleaseMutex();
            }
        }

        // Parameter: empty
        // Return value: "SN1,SN2,SN3,...,SNn<EOF>" 
        private String GetSerials()
        {
            m_storeLock.WaitOne();
            try
            {
                String retVal = m_LicenseFileHandler.GetSerials() + "<EOF>";
                m_bLicenseFileSet = true;

                return retVal;
            }
            finally
            {
                m_storeLock.ReleaseMutex();
            }
        }

        // Parameter: full path
        // Return value: "LicenseInfo<EOF>"
        private String GetLicenseInfo()
        {
            String parameter = GetParameters(m_CommandToProcess);
            String retVal = m_LicenseFileHandler.GetLicenseInfo(parameter);
            retVal += "<EOF>";

            return retVal;
        }

        // Parameter: full path
        // Return value: "CustomerInfo<EOF>"
        private String GetCustomerInfo()
        {
            String parameter = GetParameters(m_CommandToProcess);
            String retVal = m_LicenseFileHandler.GetCustomerInfo(parameter);
            retVal += "<EOF>";

            return retVal;
        }

        // Parameter: empty
        // Return value: "feature,expirydate|feature,expirydate|<EOF>"
        private String GetFeatures()
        {
            String parameter = GetParameters(m_CommandToProcess);
            if (parameter.Length > 0)
            {
                String retVal = m_LicenseFileHandler.GetFeatures(parameter);
                retVal += "<EOF>";

                return retVal;
            }

            return "<EOF>";
        }

        // Parameter: empty
        // Return value: "HardwareFingerprint<EOF>"
        private String GetHardwarefingerprint()
        {
            String retVal = LicenseFileHandler.GetHardwareFingerprint();
            retVal += "<EOF>";

            return retVal;
        }

        // Parameter: full_path_to_license_file<EOF>
        // Return value: "OK<EOF>" or "Ex<EOF>", where x is the E message in the Error column of the SendingMessagesToLicnseServer.xlsx file
        private String SetLicenseFile()
        {
	        // in case of OEM licensing more license file are supported but only if SL is used before any other commands in the command file
	        if (m_bLicenseFileSet)
	        {
	            InternalLog.Log.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, "The licenses are already set.");
	            m_publicLog.Log(ErrorCode.ErrnoStart, string.Format("Set License: The licenses are already set."));
	            return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoStart);
	        }

            m_storeLock.WaitOne();
            try
            {
                String parameter = GetParameters(m_CommandToProcess);
                try
                {
                    m_LicenseFileHandler.SetLicenseFile(parameter);
                    m_bLicenseFileSet = true;
                    return "OK<EOF>";
                }
                catch (ErrorCodeException e)
                {
                    m_publicLog.Log(e.Code, "Set License: " + e.Details);
                    return ErrorCodeExtension.ToErrorString(e.Code);
                }
                catch
                {
                    m_publicLog.Log(ErrorCode.ErrnoSetLicense, "Set License: Unknown error.");
                    return ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoSetLicense);
                }
            }
            finally
            {
                m_storeLock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Commands are a two-letter code plus one separator character, so arguments start at index
        /// 3: "SL C:\lic" gives "C:\lic", and "GV" or "GV " gives the empty string.
        /// </summary>
        private static String GetParameters(String commandMessage)
        {
            if (commandMessage.Length <= 3)
                return "";

            return commandMessage.Substring(3);
        }
    }
}
