/*
 * Manages the license store for the command handler. It imports license text directly, downloads
 * it over HTTP, or reads it from a single .lcx file or a zipped .lcxz package, activates and
 * deactivates licenses through a SOAP service, removes them, and answers feature queries. License
 * records live in the shared NLic.Instance.LicenseFileSet, and the license text is written as
 * files under m_sStorePath, which starts in common application data and is replaced by a
 * per-process temporary folder in SetLicenseFile. SetProductAndVersion must run before
 * GetFeatureValidity: it may refresh the server blacklist, then fills m_ValidFeatures with
 * CRC32-keyed features of matching, valid licenses, and the later queries read only that cached
 * state. Failures are logged to InternalLog and raised as ErrorCodeException with a specific
 * ErrorCode, except in the blacklist check, which only logs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using NormenexLicensing;
using System.Diagnostics;
using System.Net;
using System.ServiceModel;



namespace CommandHandler_1_1
{
    /// <summary>
    /// Holds per-instance state (the selected product, its feature map and, in external mode, the
    /// locker file and temporary store). Its finalizer releases the locker file and, in external
    /// mode, deletes the temporary store folder.
    /// </summary>
    public class LicenseFileHandler
	{
        private const string DefaultPublicKey = "<RSAKeyValue><Modulus>yCBSj8vr9fuc3imJFbL7jSN7uMAM+vFUsiqg+ly7o9VguCNMoenJ7Ewmr0QTTIHxmnPgZbLpHU35jKLwW/GYQTwJ7GN9i/oyfyHOoX7viM2/Bo8UBkstpor04nJpsWUDl0ynp24TVMmAzzwyrulatkp5xkSOySRUyevxFFl8lpk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Joins serials in GetSerials and frames the correctness flag in GetLicenseInfo; for
        /// example, serials A and B become "A|B".
        /// </summary>
        private const char SEPARATOR='|';
        public const int BLACKLISTCHECKDAYS = 30;    // if this waiting time is past check the license with the server
        /// <summary>
        /// Used by TimeToCheckBlackList as the interval between blacklist checks, and by
        /// ProductValidityOfflineWarning, where more than 30 and up to 60 offline days form the
        /// warning window.
        /// </summary>
        public const int OFFLINEDAYS = 30;           // number of days when calculating with offline licenses

		/// <summary>
		/// Receives the user-facing messages with error codes, while InternalLog gets the
		/// diagnostic traces.
		/// </summary>
		private PublicLog m_publicLog;
        /// <summary>
        /// Set by SetLicenseFile once the temporary store exists. When true it disables the
        /// blacklist check, the corruption check and the duplicate-serial check against the shared
        /// set, and it makes the finalizer delete m_sStorePath.
        /// </summary>
        private bool m_bUseExternalLicenseFile;
        /// <summary>
        /// Folder that imported and activated license files are written to; every saved path is
        /// built from it, so changing it redirects the output of both ImportLicense and
        /// ActivateLicense.
        /// </summary>
        private string m_sStorePath;
        /// <summary>
        /// Features granted by the last SetProductAndVersion call, keyed by the CRC32 of the
        /// feature name so that GetFeatureValidity can be queried with a precomputed CRC; cleared
        /// at the start of each selection.
        /// </summary>
        private Dictionary<UInt32, FeatureInfo> m_ValidFeatures = new Dictionary<UInt32, FeatureInfo>();
        /// <summary>
        /// Null until SetProductAndVersion gets past its corruption check;
        /// ProductValidityOfflineWarning returns -1 while it is null.
        /// </summary>
        private string SelectedProduct;
        private string SelectedVersion;
        /// <summary>
        /// Key passed to the last selection; the log records only whether it was given, masked as
        /// "***".
        /// </summary>
        private string SecretKey;
        /// <summary>
        /// Open write handle on the locker file; holding it open keeps other processes from opening
        /// the same file, and the finalizer closes it and deletes the file.
        /// </summary>
        private FileStream lockerFile_;
        private string lockerFilePath_;
        /// <summary>
        /// Locker file path with "Store" appended; it becomes m_sStorePath in external mode.
        /// </summary>
        private string temporaryDirectory_;
       
        /// <summary>
        /// Class for storing information about features.
        /// </summary>
        private class FeatureInfo
        {
            public String m_Name;
            public String m_serial;      // serial number of the license file this feature is part of
        }

        private class GracePeriodInfo
        {
            public DateTime m_Started;
            public DateTime m_Expires;
            public GracePeriodInfo(DateTime dtStarted, DateTime dtExpires)
            {
                m_Started = dtStarted;
                m_Expires = dtExpires;
            }
        }

        /// <summary>
        /// Starts in shared-store mode, with the store under common application data;
        /// SetLicenseFile can later replace both the mode and the path.
        /// </summary>
        public LicenseFileHandler(PublicLog publicLog)
        {
            m_bUseExternalLicenseFile = false;
			m_sStorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Normenex\License Manager");
			m_publicLog = publicLog;
        }
        /// <summary>
        /// Runs only when the object is collected, so the locker file and the temporary folder stay
        /// on disk until then. The stream is closed before File.Delete because the handle opened by
        /// OpenWrite keeps the file in use.
        /// </summary>
        ~LicenseFileHandler()
        {
            if (lockerFile_ != null)
            {
                lockerFile_.Close();
                File.Delete(lockerFilePath_);
            }
            if (m_bUseExternalLicenseFile)
            {
                if (Directory.Exists(m_sStorePath))
                {
                    try
                    {
                        // Recursively deletes the temporary store together with the license files
                        // imported into it. Errors are swallowed because an exception that escapes
                        // a finalizer would end the process.
                        Directory.Delete(m_sStorePath, true); 
                    }
                    catch 
                    {
                        // do nothing
                    }
                }
            }
        }
        private void CopyStream(Stream source, Stream target)
        {
            const int bufSize = 4096;

            byte[] buf = new byte[bufSize];
            long bytesRead = 0;
            while ((bytesRead = source.Read(buf, 0, bufSize)) > 0)
                target.Write(buf, 0, (int)bytesRead);
        }
        /// <summary>
        /// This function gives back a bool whether the waiting time for the blacklist check has ellapsed or not.
        /// </summary>
        private bool TimeToCheckBlackList()
        {
            bool ret = false;
            if (!m_bUseExternalLicenseFile)
            {
                // Both sides are whole dates, because BlackListChecked stores Now.Date. If the
                // last check was 31 days ago, 31 > 30 triggers a new check, while exactly 30 days
                // does not; a corrupted store always triggers it. In external mode the method
                // always returns false.
                TimeSpan tsSinceLast = System.DateTime.Now.Date - NLic.Instance.BLLastCheckDate;
                if (NLic.Instance.Corrupted || (tsSinceLast.TotalDays > OFFLINEDAYS))
                {
                    ret = true;
                }
            }
            return ret;
        }
        /// <summary>
        /// This function checks all licenses if there are in the BlackList.
        /// </summary>
        private void CheckBlackList(List<String> listOfSerialNumbers)
        {
            // An empty list makes no server call and leaves the last-check date unchanged.
            if (listOfSerialNumbers.Count > 0)
            {
                try
                {
                    using (CommandHandler_1_1.ServiceReference1.Service1SoapClient client = new CommandHandler_1_1.ServiceReference1.Service1SoapClient())
                    {
                        ProxyManager.SetProxy(null, null);			// let the server use the Windows settings 
                        client.Open();

                        // copy the list from input
                        CommandHandler_1_1.ServiceReference1.ArrayOfString sendList = new CommandHandler_1_1.ServiceReference1.ArrayOfString();
                        sendList.AddRange(listOfSerialNumbers);

                        // add a timestamp locally
                        String sTimestamp = "#" + DateTime.Now.ToString();
                        sendList.Add(sTimestamp);

                        // The server receives this machine's fingerprint together with the
                        // serials.
                        String hardwareFingerprint = GetHardwareFingerprint();

                        String strBlackList = client.CheckBlacklist(sendList, hardwareFingerprint);

                        // create an object
                        if (String.IsNullOrEmpty(strBlackList))
                        {
                            // An empty reply is handled like a corrupted one: it is caught below,
                            // logged, and the check date is not saved.
                            throw new BlackListCorruptionException("Returned list is empty.");
                        }
                        BlackList blackList = BlackListParser.Read(strBlackList);

                        // Serials from the sent list that the parsed blacklist marks as revoked.
                        List<String> sList = blackList.GetBlackSerials(sendList);

                        // check for time stamp
                        String timeStampIn = blackList.Serials[0].Serial;
                        if (timeStampIn.CompareTo(sTimestamp) != 0)
                        {
                            throw new BlackListCorruptionException(String.Format("Date is corrupt: " +
                                                                                 "Sent date = '{0}' Received date = '{1}'.", 
                                                                                 sTimestamp, timeStampIn));
                        }
                        // remove these serial numbers from the list
                        NLic.Instance.LicenseFileSet.Remove(sList, true);

                        foreach (string serial in sList)
                        {
                            InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                                       "CheckBlackList: Serial revoked: {0}.", serial);
                            m_publicLog.Log(ErrorCode.LICENSE_VALIDITY_REVOKED, "License validity is revoked by license server for serial '" + serial + "'.");
                        }

                        // if nothing broke, we can store the datum of the last check
                        BlackListChecked(System.DateTime.Now.Date);
                    }
                }
                catch (BlackListCorruptionException e)
                {
                    InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                               "CheckBlackList: Black list corrupted: {0}.", e.Message);
					m_publicLog.Log(ErrorCode.FAILED_TO_COMMUNICATE_WITH_LICENSE_SERVER, "Communication to the license server is corrupted.");
                }
                catch (Exception e)
                {
                    InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                              "CheckBlackList: The server threw an exception:\n{0}\n{1}", e.ToString(), e.Message);
					m_publicLog.Log(ErrorCode.FAILED_TO_COMMUNICATE_WITH_LICENSE_SERVER, "Communication to the license server is corrupted.");
                }
            }
        }
        /// <summary>
        /// Interface function for providing the blacklist check result,
        /// storing it, so next time the license check can be skipped.
        /// </summary>
        /// <param name="dtTimeStamp">date of the last successful check</param>
        private void BlackListChecked(DateTime dtTimeStamp)
        {
            // Saving through NLic.Instance.Save keeps the date across restarts, so
            // TimeToCheckBlackList skips the check for the following 30 days.
            NLic.Instance.BLLastCheckDate = dtTimeStamp;
            // store it if necessary
            NLic.Instance.Save();
        }
        /// <summary>
        /// This function send all licenses to the server to check if any one of them is black listed.
        /// </summary>
        private void CheckAllLicensesInBlackList()
        {
            // LicensesToCheck decides which serials are sent; an empty result skips the server
            // entirely.
            List<String> listOfSerialNumbers = NLic.Instance.LicenseFileSet.LicensesToCheck();
            if (listOfSerialNumbers.Count > 0)
            {
                CheckBlackList(listOfSerialNumbers);
            }
        }

        /// <summary>
        /// Returns this computer's hardware fingerprint.
        /// </summary>
        /// <returns>The hardware fingerprint in string form</returns>
        public static string GetHardwareFingerprint()
        {
            // Every fingerprint comparison in this class (selection, import, license info,
            // blacklist and deactivation) uses this value.
            return HWFP.GetHWFP();
        }

        /// <summary>
        /// Returns the serials of the shared set joined by '|', with no trailing separator; an
        /// empty set gives "".
        /// </summary>
        public string GetSerials()
        {
            StringBuilder serials = new StringBuilder(256);
            string[] list = NLic.Instance.LicenseFileSet.GetSerials();
            // Suppresses the separator before the first item, so three serials produce exactly two
            // separators.
            bool first = true;
            foreach (string str in list)
            {
                if (first == false)
                    serials.Append(LicenseFileHandler.SEPARATOR);
                else
                    first = false;
                serials.Append(str);
            }
            return serials.ToString();
        }

        /// <summary>
        /// Returns the license's own info string followed by "|correct|" or "|incorrect|", or ""
        /// for an unknown serial.
        /// </summary>
        public string GetLicenseInfo(string serial)
        {
            LicFile pFile = NLic.Instance.LicenseFileSet[serial];
            if (pFile != null)
            {
                string str = pFile.GetLicenseInfo();

                bool correct = false;
                // An OEM license counts as correct without a fingerprint check. A license that is
                // neither OEM nor activated stays "incorrect".
                if (pFile.m_product.m_features.Contains("OEM"))
                    correct = true;
                else if(pFile.IsActivated())
                {
                    string fp = GetHardwareFingerprint();
                    correct = pFile.IsCorrectlyActivated(fp);
                }

                // For example, info text "X" for a correctly activated license becomes
                // "X|correct|".
                str += LicenseFileHandler.SEPARATOR + (correct ? "correct" : "incorrect");
                str += LicenseFileHandler.SEPARATOR;
                return str;
            }
            return "";
        }

        /// <summary>
        /// This function returns with a string which describes the features of the license with the given serial.
        /// If there is no license with the serial, it returns with an empty string.
        /// </summary>
        public string GetFeatures(string serial)
        {
            // An unknown serial gives "". Otherwise the serial is passed through to
            // LicFile.GetFeatures, which builds the text.
            LicFile pFile = NLic.Instance.LicenseFileSet[serial];
            if (pFile != null)
            {
                string str = pFile.GetFeatures(serial);
                return str;
            }
            return "";
        }

        public string GetCustomerInfo(string serial)
        {
            // An unknown serial gives "", the same convention as GetLicenseInfo and GetFeatures.
            LicFile pFile = NLic.Instance.LicenseFileSet[serial];
            if (pFile != null)
            {
                string str = pFile.GetCustomerInfo();
                return str;
            }
            return "";
        }
		/// <summary>
		/// Sends a license activation request to the server.
        /// If the activation succeeds, it registers the license, otherwise it throws an exception with the error code.
		/// </summary>
		/// <param name="serial">serial number of the product to activate</param>
		/// <param name="key">activation key or OEM key</param>
		public void ActivateLicense(string serial, string key)
		{
            // Steps run in this order so nothing is sent to the server before the local checks
            // pass, and nothing is stored before the server's reply is verified. Each step throws
            // ErrorCodeException and stops the rest.
            LicFile originalLicenseFile = GetLicenseFileForActivation(serial);
            CheckLicenseFileForActivation(serial, originalLicenseFile);
            // For a license that IsActivating, the key is sent as given; otherwise it is treated
            // as an OEM key and replaced by its EncryptOEMKey hash. The same value is later used
            // to verify the reply.
            string hwfpToUse = GetHWFPForActivation(originalLicenseFile, key);
            string activatedLicenseContent = ActivateByServer(originalLicenseFile, hwfpToUse);
            LicFile activatedLicenseFile = LoadActivatedLicenseFile(activatedLicenseContent, hwfpToUse);
            // The store path keeps the original file's name, not the serial as ImportLicense uses,
            // and the activated record replaces the original under the same serial.
            AddActivatedLicenseToTheStore(serial, CalculatePathInStore(originalLicenseFile), activatedLicenseFile);
            InternalLog.Log.TraceEvent(TraceEventType.Information, 0, 
                                       String.Format("ActivateLicense: The file '{0}' was successfully activated.", activatedLicenseFile.m_filePath));
		}
        /// <summary>
        /// Tests the connection to the license server.
        /// </summary>
        /// <param name="info">proxy informations to use</param>
        /// <returns>true if the server can be reached</returns>
        public bool TestConnection(ProxyInformation info)
        {
            bool testResult = TestConnectionByServer(info);
            // logging
            if (testResult)
                InternalLog.Log.TraceEvent(TraceEventType.Information, 0,
                                           "TestConnection: The connection can be estabilished.");
            else
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "TestConnection: The connection cannot be estabilished.");
            return testResult;
        }
        /// <summary>
        /// This is the only server call here that applies the caller's proxy settings; the others
        /// pass null. It returns true only when the service answers exactly "ACK"; any other answer
        /// gives false, while transport failures throw.
        /// </summary>
        private bool TestConnectionByServer(ProxyInformation info)
        {
            bool testSucceeded = false;
            // send it to the license server
            try
            {
                using (CommandHandler_1_1.ServiceReference1.Service1SoapClient client = new CommandHandler_1_1.ServiceReference1.Service1SoapClient())
                {
                    ProxyManager.SetProxy(null, info);
                    client.Open();
                    try
                    {
                        string result = client.TestConnection();
                        if (result.CompareTo("ACK") == 0)
                            testSucceeded = true;
                    }
                    finally
                    {
                        // The client is closed in finally even when TestConnection throws; the
                        // using block then disposes it.
                        client.Close();
                    }

                }
            }
            catch (WebException we)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "TestConnection: A webexception occurred while testing the connection.\n{0}", we.Message);
                ErrorCode ec = WebErrorConverter.GetErrorCodeFromException(we);
                String strErrorCode = WebErrorConverter.GetPublicErrorStringFromException(we);
                throw new ErrorCodeException(ec, strErrorCode + " Testing connection failed.");
            }
            catch (CommunicationException ce)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "TestConnection: A service model communication exception occured while testing the conenction.\n{0}", ce.Message);
                ErrorCode ec = WebErrorConverter.GetErrorCodeFromException(ce);
                String strErrorCode = WebErrorConverter.GetPublicErrorStringFromException(ce);
                throw new ErrorCodeException(ec, strErrorCode + " Testing connection failed.");
            }
            catch (Exception e)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           String.Format("TestConnection: The server could not be reached.\n{0}", e.Message));
                throw new ErrorCodeException(ErrorCode.UNKNOWN_ERROR, "Unknown error. Couldn't test connection.");
            }

            return testSucceeded;
        }
        /// <summary>
        /// Unknown serials throw INVALID_SERIAL before any server contact.
        /// </summary>
        private LicFile GetLicenseFileForActivation(String serial)
        {
            LicFile originalLicenseFile = NLic.Instance.LicenseFileSet[serial];
            if (originalLicenseFile == null)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ActivateLicense: Invalid serial: {0}.", serial);
                throw new ErrorCodeException(ErrorCode.INVALID_SERIAL, "Invalid serial '" + serial + "'.");
            }
            return originalLicenseFile;
        }
        /// <summary>
        /// Rejects licenses that are already activated and licenses whose stored content is empty,
        /// since that content is exactly what ActivateByServer sends.
        /// </summary>
        private void CheckLicenseFileForActivation(String serial, LicFile originalLicenseFile)
        {
            if (originalLicenseFile.IsActivated())
            {
                InternalLog.Log.TraceEvent(TraceEventType.Warning, 0,
                                           "ActivateLicense: The license file '{0}' is already activated.", originalLicenseFile.m_filePath);
                throw new ErrorCodeException(ErrorCode.SERIAL_IS_ALREADY_ACTIVATED, "Serial '" + serial + "' is already activated.");
            }
            if (originalLicenseFile.GetFileContent().Length == 0)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ActivateLicense: File content could not be retrieved for '" + originalLicenseFile.m_filePath + "'");
                throw new ErrorCodeException(ErrorCode.CANT_READ_LICENSE_FILE,
                                             "License file '" + originalLicenseFile.m_filePath + "' couldn't be read.");
            }
        }
        /// <summary>
        /// For a license that IsActivating, the value is passed through unchanged. Otherwise, with
        /// key K, it is the first 12 characters of LicenseHelper.GenerateMD5(K). DeactivateLicense
        /// passes the machine fingerprint as the key, so the same rule applies there.
        /// </summary>
        private static String GetHWFPForActivation(LicFile originalLicenseFile, String key)
        {
            return originalLicenseFile.IsActivating() ? key : EncryptOEMKey(key);
        }
        /// <summary>
        /// Public and static, so other callers can derive the same 12-character value that the
        /// server receives for OEM activations.
        /// </summary>
        public static string EncryptOEMKey(string key)
        {
            return LicenseHelper.GenerateMD5(key).Substring(0, 12);
        }
        /// <summary>
        /// Sends the original license text with the chosen fingerprint and returns the activated
        /// license text from the server.
        /// </summary>
        private String ActivateByServer(LicFile originalLicenseFile, String hwfpToUse)
        {
            string activatedLicenseContent = null;
            try
            {
                using (CommandHandler_1_1.ServiceReference1.Service1SoapClient client = new CommandHandler_1_1.ServiceReference1.Service1SoapClient())
                {
                    ProxyManager.SetProxy(null, null);			// let the server use the Windows settings 
                    client.Open();
                    try
                    {
                        CommandHandler_1_1.ServiceReference1.ActivationResult ret = client.ActivateLic(originalLicenseFile.GetFileContent(), hwfpToUse);
                        // A non-zero iRet leaves the content null, which is reported below as
                        // ACTIVATION_NO_RESULT rather than as FAILED_TO_ACTIVATE.
                        if (ret.iRet == 0)
                            activatedLicenseContent = ret.lic;
                    }
                    finally
                    {
                        client.Close();
                    }
                }
            }
            catch (Exception e)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           String.Format("ActivateLicense: The server could not activate license '{0}'.\n{1}",
                                                         originalLicenseFile.m_filePath,
                                                         e.Message));
                throw new ErrorCodeException(ErrorCode.FAILED_TO_ACTIVATE, "The server couldn't activate " +
                                                                            "license '" + originalLicenseFile.GetSerial() + "'.");
            }
            if (String.IsNullOrEmpty(activatedLicenseContent))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           String.Format("ActivateLicense: The server could not activate license '{0}'",
                                                         originalLicenseFile.m_filePath));
                throw new ErrorCodeException(ErrorCode.ACTIVATION_NO_RESULT,
                                             "The server couldn't activate license '"+originalLicenseFile.GetSerial()+"'.");
            }
            return activatedLicenseContent;
        }
        /// <summary>
        /// Parses the server's reply the same way as an imported license (LOADTYPE.New, then
        /// ExtractInfo) and then verifies it; a parse failure logs the full returned text.
        /// </summary>
        private LicFile LoadActivatedLicenseFile(String activatedLicenseContent, String hwfpToUse)
        {
            LicFile activatedLicenseFile = new LicFile();
            if (!activatedLicenseFile.LoadLicFile(activatedLicenseContent,LicFile.LOADTYPE.New) || !activatedLicenseFile.ExtractInfo())
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ActivateLicense: Syntax error in the returned license file.\n{0}\n",
                                           activatedLicenseContent);
                throw new ErrorCodeException(ErrorCode.ACTIVATION_INVALID_LICENSE_FILE,
                                             "Activated license file is corrupt.");
            }
            CheckActivatedLicenseFile(activatedLicenseFile, hwfpToUse);
            return activatedLicenseFile;
        }
        /// <summary>
        /// Every reply must have a valid signature. The fingerprint match is checked only for
        /// licenses that IsActivating, against the value that was sent.
        /// </summary>
        private void CheckActivatedLicenseFile(LicFile activatedLicenseFile, String hwfp)
        {
            // compare the signature
            if (!activatedLicenseFile.IsSignatureValid())
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ActivateLicense: The returned license file is corrupt.");
                throw new ErrorCodeException(ErrorCode.ACTIVATION_INVALID_SIGNATURE_IN_RESULT,
                                             "Activated license file is corrupt.");
            }
            if (activatedLicenseFile.IsActivating() && !activatedLicenseFile.IsCorrectlyActivated(hwfp))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ActivateLicense: The returned license file is not correctly activated.");
                throw new ErrorCodeException(ErrorCode.FAILED_TO_VERIFY_SIGNATURE_RESULT,
                                             "Activated license file is corrupt.");
            }
        }
        private void AddActivatedLicenseToTheStore(String serial, String pathInStore, LicFile activatedLicenseFile)
        {
            // Saving comes first, so if saving fails the shared set still holds the original,
            // unactivated license.
            SaveActivatedLicense(activatedLicenseFile, pathInStore);
            NLic.Instance.LicenseFileSet.SetLicense(serial, activatedLicenseFile);
        }
        private String CalculatePathInStore(LicFile originalLicenseFile)
        {
            // Only the file name of the original is kept; for example, an original named lic1.lcx
            // anywhere on disk maps to lic1.lcx inside m_sStorePath.
            return Path.Combine(m_sStorePath, Path.GetFileName(originalLicenseFile.m_filePath));
        }
        private void SaveActivatedLicense(LicFile activatedLicenseFile, String sPathInStore)
        {
            if (!activatedLicenseFile.SaveContent(sPathInStore))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ActivateLicense: The activated license file could not be saved.");

                throw new ErrorCodeException(ErrorCode.CANT_SAVE_ACTIVATED_LICENSE_FILE,
                                             "The activated license file couldn't be saved to the path '" + sPathInStore + "'.");
            }
            // m_filePath is updated only after a successful save, so later removal and lookups
            // point at the stored copy.
            activatedLicenseFile.m_filePath = sPathInStore;
        }
        /// <summary>
        /// Sends a license deactivation request to the server.
        /// If the deactivation succeeds, it unregisters the license, otherwise it throws an exception with the error code.
		/// </summary>
		/// <param name="serial">serial number of the product to deactivate</param>
		public void DeactivateLicense(string serial)
		{
            // Local checks run first. The license is removed from the set and its file removed
            // through RemoveLicense only after the server confirms, so a refused deactivation
            // leaves the license in place.
            LicFile licenseFile = GetLicenseForDeactivation(serial);
            CheckLicenseFileForDeactivation(serial, licenseFile);
            // For a license that IsActivating, the server gets the machine fingerprint as is;
            // otherwise it gets the fingerprint's EncryptOEMKey hash.
            string hwfpToUse = GetHWFPForActivation(licenseFile, GetHardwareFingerprint());
            DeactivateByServer(licenseFile, hwfpToUse);	    
		    RemoveLicense(serial);
            InternalLog.Log.TraceEvent(TraceEventType.Information, 0,
                                       "DeactivateLicense: License '{0}' successfully deactivated.", serial);
		}
        private LicFile GetLicenseForDeactivation(string serial)
        {
            LicFile pFile = NLic.Instance.LicenseFileSet[serial];
            if (pFile == null)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "DeactivateLicense: Invalid serial: {0}.", serial);
                throw new ErrorCodeException(ErrorCode.INVALID_SERIAL, "Invalid serial '" + serial + "'.");
            }

            return pFile;
        }
        /// <summary>
        /// Rejects licenses that are not activated and licenses with empty content, and then any
        /// license carrying the DontCall feature, which cannot be deactivated.
        /// </summary>
        private static void CheckLicenseFileForDeactivation(string serial, LicFile licenseFile)
        {
            if (!licenseFile.IsActivated())
            {
                InternalLog.Log.TraceEvent(TraceEventType.Warning, 0,
                                           "DeactivateLicense: The license '{0}' is not activated yet.", licenseFile.m_filePath);
                throw new ErrorCodeException(ErrorCode.SERIAL_IS_NOT_ACTIVATED, "Serial '" + serial + "' is not yet activated.");
            }
            if (licenseFile.GetFileContent().Length == 0)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "DeactivateLicense: File content could not be retrieved for '{0}'", licenseFile.m_filePath);
                throw new ErrorCodeException(ErrorCode.DEACTIVATION_NO_FILE_CONTENT,
                                            string.Format("License file '{0}' is empty or not accessible.", licenseFile.m_filePath));
            }
            if (licenseFile.m_product.m_features.Contains("DontCall"))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "DeactivateLicense: The license '{0}' is a DontCall license, which is forbidden to disable.",
                                           licenseFile.m_filePath);
                throw new ErrorCodeException(ErrorCode.NOT_A_DEACTIVABLE_LICENSE, "License '" + serial + "' is not a deactivable license.");
            }
        }
        /// <summary>
        /// Identifies the license to the server by m_product.m_serialNum together with the
        /// fingerprint chosen in DeactivateLicense.
        /// </summary>
        private void DeactivateByServer(LicFile licenseFile, String hwfpToUse)
        {
            try
            {
                using (CommandHandler_1_1.ServiceReference1.Service1SoapClient client = new CommandHandler_1_1.ServiceReference1.Service1SoapClient())
                {
                    ProxyManager.SetProxy(null, null);			// let the server use the Windows settings
                    client.Open();
                    try
                    {
                        if (!client.DeactivateSN(licenseFile.m_product.m_serialNum, hwfpToUse))
                        {
                            InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                                       String.Format("DeactivateLicense: The server could not deactivate '{0}'",
                                                                     licenseFile.m_filePath));
                            // This exception is thrown inside the outer try, so the catch below
                            // replaces it with FAILED_TO_DEACTIVATE; callers see that code both
                            // for a refusal and for a transport failure.
                            throw new ErrorCodeException(ErrorCode.DEACTIVATION_REFUSED, "Server didn't deactivate the license '" + licenseFile.GetSerial() + "'.");
                        }
                    }
                    finally
                    {
                        client.Close();
                    }
                }
            }
            catch (Exception e)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           String.Format("DeactivateLicense: The server could not deactivate '{0}'.\n{1}",
                                                         licenseFile.m_filePath, e.Message));
                throw new ErrorCodeException(ErrorCode.FAILED_TO_DEACTIVATE, "Server didn't deactivate the license '"+licenseFile.GetSerial()+"'.");
            }
        }

		/// <summary>
		/// Imports the given license content into the license store.
		/// </summary>
		/// <param name="licenseContent">content of the license file</param>
		/// <returns>the imported license file</returns>
		public LicFile ImportLicense(string licenseContent)
		{
            // Logs the full license text at Information level before any parsing.
            InternalLog.Log.TraceEvent(TraceEventType.Information, 0, 
                                       "ImportLicense: License contents:\n{0}\n", licenseContent);

            // Steps run in order: parse, verify, write the file, then register it. A failure at
            // any step throws ErrorCodeException. In external mode the file lands in the temporary
            // store because SetLicenseFile has already swapped m_sStorePath.
            LicFile licFile = LoadAndExtractLicenseFile(licenseContent);
            CheckLicenseFileValidity(licFile);
            SaveLicenseFileToTheStore(licFile);
            AddLicenseFileToTheLicenseSet(licFile);
            
            InternalLog.Log.TraceEvent(TraceEventType.Information, 0, 
                                       "ImportLicense: File imported successfully.");
            return licFile;
		}
        /// <summary>
        /// A LOADTYPE.New load failure gives CANT_LOAD_LICENSE_FILE; a failure of ExtractInfo gives
        /// LICENSE_FILE_IS_CORRUPTED.
        /// </summary>
        private static LicFile LoadAndExtractLicenseFile(string licenseContent)
        {
            LicFile licFile = new LicFile();
            if (!licFile.LoadLicFile(licenseContent, LicFile.LOADTYPE.New))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0, 
                                           "ImportLicense: Couldn't load license file.");
                throw new ErrorCodeException(ErrorCode.CANT_LOAD_LICENSE_FILE, "Couldn't load license.");
            }
            if (!licFile.ExtractInfo())
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ImportLicense: Couldn't extract information from license file.");
                throw new ErrorCodeException(ErrorCode.LICENSE_FILE_IS_CORRUPTED, "License file is corrupted.");
            }
            return licFile;
        }
        private void CheckLicenseFileValidity(LicFile licFile)
        {
            // check sign
            if (!licFile.IsSignatureValid())
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0, "ImportLicense: Invalid signature.");
                throw new ErrorCodeException(ErrorCode.INVALID_LICENSE_SIGNATURE, "License signature is invalid or license file is corrupted.");
            }
            // get serial number
            string serial = licFile.m_product.m_serialNum;
            if (String.IsNullOrEmpty(serial))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0, "ImportLicense: Invalid serial in license file.");
                throw new ErrorCodeException(ErrorCode.INVALID_SERIAL_IN_LICENSE_FILE, "Serial number in the license file is invalid.");
            }
            // already exists
            if (!m_bUseExternalLicenseFile && (NLic.Instance.LicenseFileSet[serial] != null))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ImportLicense: Serial is already in the license set.");
                throw new ErrorCodeException(ErrorCode.SERIAL_ALREADY_EXISTS, "License is already in the store.");
            }
            
            // Only licenses that are both activated and IsActivating must match this machine at
            // import. Unactivated licenses import freely and are checked when they are activated
            // or selected.
            string hwfp = GetHardwareFingerprint();
            if (licFile.IsActivated() && licFile.IsActivating() && !licFile.IsCorrectlyActivated(hwfp))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ImportLicense: The license file is not activated correctly.");
                throw new ErrorCodeException(ErrorCode.LICENSE_FILE_HAS_WRONG_HWFP, "The license file is not activated correctly.");
            }
        }
        private void SaveLicenseFileToTheStore(LicFile licFile)
        {
            //create new name

            string serial = licFile.m_product.m_serialNum;
            // The file name is the serial plus ".lcx"; for example, serial S1 gives S1.lcx in
            // m_sStorePath. An existing file is never overwritten, so a second import of the same
            // serial fails here even when the set check is skipped.
            string filePath = GenerateLicenseFilePath(serial);
            if (File.Exists(filePath))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ImportLicense: There is a file in the store with the same name.");
                throw new ErrorCodeException(ErrorCode.FILE_ALREADY_EXISTS_WITH_SAME_NAME,
                                             String.Format("Couldn't save license file. " +
                                                           "There is a file already exists with the name '{0}'.", filePath));
            }
            // Both the SaveContent result and the file's presence on disk afterwards are required.
            if (!licFile.SaveContent(filePath) || !File.Exists(filePath))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "ImportLicense: License file could not be saved to the store.");
                throw new ErrorCodeException(ErrorCode.CANT_SAVE_LICENSE_FILE, "License file couldn't be saved to the store. Probably access right is missing.");
            }
        }
        private void AddLicenseFileToTheLicenseSet(LicFile licFile)
        {
            string serial = licFile.m_product.m_serialNum;
            // Points the record at the file that SaveLicenseFileToTheStore just wrote; both use
            // GenerateLicenseFilePath, so the paths agree.
            licFile.m_filePath = GenerateLicenseFilePath(serial);
            try
            {
                // Any exception from the set is converted to CANT_ADD_TO_STORE.
                NLic.Instance.LicenseFileSet.AddLicense(serial, licFile);
            }
            catch (Exception e)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           String.Format("ImportLicense: Exception was thrown.\n{0}", e.Message));
                throw new ErrorCodeException(ErrorCode.CANT_ADD_TO_STORE, "License couldn't be added to the store.");
            }
        }
        private String GenerateLicenseFilePath(String serial)
        {
            return Path.Combine(m_sStorePath,  serial + ".lcx");
        }
        /// <summary>
        /// Downloads the license for a serial, imports it through ImportLicense, and returns the
        /// serial read from the imported file rather than the requested one. Transport errors are
        /// mapped through WebErrorConverter; any other exception becomes UNKNOWN_DOWNLOAD_ERROR.
        /// </summary>
        public string DownloadLicense(string originalSerial)
		{
            string ret;
            try
            {
                ret = DownloadLicenseFromServer(originalSerial, GetLicenseHTTPAddress(originalSerial));
                InternalLog.Log.TraceEvent(TraceEventType.Information, 0,
                                           "DownloadLicense: License '{0}' successfully downloaded.", ret);
            }
            catch (WebException we)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "DownloadLicense: A webexception occurred while downloading the license '{0}'.\n{1}", originalSerial, we.Message);
                ErrorCode ec = WebErrorConverter.GetErrorCodeFromException(we);
                String strErrorCode = WebErrorConverter.GetPublicErrorStringFromException(we);
                throw new ErrorCodeException(ec, strErrorCode + " Couldn't download license '" + originalSerial + "'.");
            }
            catch (CommunicationException ce)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "DownloadLicense: A service model communication exception occured while downloading the license '{0}'.\n{1}", originalSerial, ce.Message);
                ErrorCode ec = WebErrorConverter.GetErrorCodeFromException(ce);
                String strErrorCode = WebErrorConverter.GetPublicErrorStringFromException(ce);
                throw new ErrorCodeException(ec, strErrorCode + " Couldn't download license '" + originalSerial + "'.");
            }
            catch (Exception e)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "DownloadLicense: An exception occurred while downloading the license '{0}'.\n{1}", originalSerial, e.Message);
                throw new ErrorCodeException(ErrorCode.UNKNOWN_DOWNLOAD_ERROR, "Unknown error. Couldn't download license '" + originalSerial + "'.");
            }
            return ret;
		}
        private static String GetLicenseHTTPAddress(String serialNum)
        {
            // The download host is the host's setting "LicenseDownloadAddress" (app.config points it at this machine).
            return System.Configuration.ConfigurationManager.AppSettings["LicenseDownloadAddress"] + "/" + serialNum + ".lcx";
        }
        private String DownloadLicenseFromServer(String originalSerial, String sUrl)
        {
            String sLicenseSerial;

            // The response body is decoded as UTF-8. An empty body throws CANT_DOWNLOAD_LICENSE,
            // and errors from ImportLicense propagate to DownloadLicense.
            using (WebClient client = new WebClient())
            {
                // Applies the proxy to this WebClient; the null second argument matches the other
                // server calls here.
                ProxyManager.SetProxy(client, null);
                byte[] data = client.DownloadData(sUrl);
                if (data.Count() > 0)
                {
                    string sLicenseContent = Encoding.UTF8.GetString(data);
                    LicFile licFile = ImportLicense(sLicenseContent);
                    sLicenseSerial = licFile.GetSerial();
                }
                else
                {
                    InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                               "DownloadLicense: Couldn't download license '{0}'.\n", originalSerial);
                    throw new ErrorCodeException(ErrorCode.CANT_DOWNLOAD_LICENSE, "Couldn't download license '" + originalSerial + "'.");
                }
            }
            return sLicenseSerial;
        }
        public void RemoveLicense(string serial)
		{
            // Looks up and validates the entry first, then removes it from the shared set and
            // confirms its file is gone from disk.
            LicFile licenseFile = GetLicenseFileForRemoving(serial);
            RemoveLicenseFile(serial, licenseFile);
            InternalLog.Log.TraceEvent(TraceEventType.Information, 0,
                                       String.Format("RemoveLicense: The license file '{0}' was successfully removed.", licenseFile.m_filePath));
		}
        private static LicFile GetLicenseFileForRemoving(string serial)
        {
            LicFile licenseFile = NLic.Instance.LicenseFileSet[serial];
            // Requires both a registered entry and an existing file at its path; otherwise it
            // throws INVALID_SERIAL.
            if (licenseFile == null || !File.Exists(licenseFile.m_filePath))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0, String.Format("RemoveLicense: Invalid serial: {0}.", serial));
                throw new ErrorCodeException(ErrorCode.INVALID_SERIAL, "Invalid serial '" + serial + "'.");
            }
            return licenseFile;
        }
        private static void RemoveLicenseFile(string serial, LicFile licenseFile)
        {
            bool resultOfRemove = NLic.Instance.LicenseFileSet.Remove(serial, true);
            if (resultOfRemove)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           String.Format("RemoveLicense: The license '{0}' could not be removed.", serial));
                throw new ErrorCodeException(ErrorCode.CANT_REMOVE_FROM_STORE, "Couldn't remove license '" + serial + "'.");
            }
            // A file still present at m_filePath after the removal from the set is reported as
            // CANT_DELETE_LICENSE_FILE.
            if (File.Exists(licenseFile.m_filePath))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           String.Format("RemoveLicense: The license file '{0}' could not be removed.", licenseFile.m_filePath));
                throw new ErrorCodeException(ErrorCode.CANT_DELETE_LICENSE_FILE, "Couldn't delete license file '" + licenseFile.m_filePath + "'.");
            }
        }
        public void SetLicenseFile(string sLicenseFile)
        {
            // Switches this instance to an external license file: it validates the file, creates a
            // private temporary store, imports the file's licenses into it through ImportLicense,
            // and then requires at least one DontCall license. The store path and mode change
            // before importing, so the files land in the temporary store and the shared-set
            // duplicate check is skipped. Nothing resets the mode or path if a later step throws.
            CheckLicenseFileForSettingIt(sLicenseFile);
            m_sStorePath = CreateTemporaryDirectoryAndLockerFile();
            m_bUseExternalLicenseFile = true;
            List<NormenexLicensing.LicFile> licenseFiles = new List<NormenexLicensing.LicFile>();
            try
            {
                // CheckLicenseFileForSettingIt has already limited the extension to .lcx or .lcxz,
                // so anything other than .lcx is read as a package; the comparison ignores case.
                string sExt = Path.GetExtension(sLicenseFile).ToLower();
                if (sExt == ".lcx")
                {
                    SetSingleLicensefile(sLicenseFile, licenseFiles);
                }
                else
                {
                    SetZippedLicenseFile(sLicenseFile, licenseFiles);
                }
            }
            catch (ErrorCodeException)
            {
                throw;
            }
            catch (Exception e)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "Couldn't read license file '{0}'. {1}", sLicenseFile, e.Message);
                throw new ErrorCodeException(ErrorCode.CANT_READ_LICENSE_FILE,
                                             String.Format("License file '{0}' couldn't be read.{1}", sLicenseFile, e.Message));
            }
            // A package whose licenses lack the DontCall feature, or one that holds no licenses at
            // all, fails here with DONTCALL_STILL_NOT_USED after any licenses it did contain have
            // already been imported.
            if (!CheckForDontCall(licenseFiles))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "DontCall not found for license file '{0}'.", sLicenseFile);
                throw new ErrorCodeException(ErrorCode.DONTCALL_STILL_NOT_USED, 
                                             String.Format("Invalid license '{0}'. This license can be used only with setting " +
                                                           "a product name and version.", sLicenseFile));
            }
        }
        private static void CheckLicenseFileForSettingIt(string sLicenseFile)
        {
            InternalLog.Log.TraceEvent(TraceEventType.Information, 0, "CheckLicenseFileForSettingIt");
            // A missing file gives CANT_READ_LICENSE_FILE; a wrong extension gives
            // INVALID_LICENSE_FILE_EXTENSION. The extension check ignores case, so a.LCXZ passes.
            if (!File.Exists(sLicenseFile))
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "License file '{0}' not found.", sLicenseFile);
                throw new ErrorCodeException(ErrorCode.CANT_READ_LICENSE_FILE,
                                             String.Format("License file '{0}' couldn't be read.", sLicenseFile));
            }
            String ext = Path.GetExtension(sLicenseFile).ToLower();
            if (ext != ".lcx" && ext != ".lcxz")
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "License file '{0}' has wrong extension.", sLicenseFile);
                throw new ErrorCodeException(ErrorCode.INVALID_LICENSE_FILE_EXTENSION,
                                             String.Format("License file name '{0}' has wrong extension.", sLicenseFile));
            }
            InternalLog.Log.TraceEvent(TraceEventType.Information, 0, "CheckLicenseFileForSettingIt: Checked.");
        }

        /// <summary>
        /// Returns true as soon as one license carries DontCall; an empty list gives false.
        /// </summary>
        private bool CheckForDontCall(List<LicFile> licenseFiles)
        {
            foreach (LicFile licenseFile in licenseFiles)
            {
                // check for DontCall
                if (licenseFile.m_product.m_features.Contains("DontCall"))
                {
                    return true;
                }
            }
            // it does not have DontCall
            return false;
        }
        private void SetZippedLicenseFile(string sLicenseFile, List<LicFile> licenseFiles)
        {
            // The .lcxz file is read as an Open Packaging Conventions package from a copy with a
            // random name in the temp folder; the copy is deleted at the end.
            String sourceLicense = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.Copy(sLicenseFile, sourceLicense);
            using (Package package = Package.Open(sourceLicense, FileMode.Open, FileAccess.Read))
            {
                PackagePartCollection parts = package.GetParts();
                if (parts.Count() > 0)
                {
                    int licCount = 0;
                    List<String> serialNumbers = new List<String>();
                    
                    foreach (PackagePart part in parts)
                    {
                        string uri = part.Uri.OriginalString;
                        String ext = Path.GetExtension(uri);
                        String name = Path.GetFileNameWithoutExtension(uri);
                        // Only parts with a .lcx extension and a non-empty base name are counted;
                        // all other parts in the package are ignored.
                        if (ext.ToLower().CompareTo(".lcx") == 0 && name != String.Empty)
                        {
                            licCount++;
                            StreamReader reader = new StreamReader(part.GetStream());
                            string licContent = reader.ReadToEnd();
                            reader.Close();

                            // An empty .lcx part is counted but not imported, so the count check
                            // below fails. For example, three .lcx parts with one empty give
                            // licCount 3 but only two serials.
                            if (licContent.Length > 0)
                            {
                                // Errors from ImportLicense, such as a bad signature or an
                                // existing file, propagate at once and stop reading the remaining
                                // parts.
                                LicFile licFile = ImportLicense(licContent);
                                licenseFiles.Add(licFile);
                                serialNumbers.Add(licFile.GetSerial());
                            }
                        }
                    }
                    if (serialNumbers.Count != licCount)
                    {
                        InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                                   "Couldn't read all licenses from license file '{0}'.", sLicenseFile);
                        throw new ErrorCodeException(ErrorCode.CANT_READ_ALL_LICS, "Couldn't read all licenses from license file '" + sLicenseFile + "'.");
                    }
                }
            }
            File.Delete(sourceLicense);
        }
        private void SetSingleLicensefile(String sLicenseFile, List<LicFile> licenseFiles)
        {
            // Reads the whole file as text and imports it as a single license.
            string sLicContent = File.ReadAllText(sLicenseFile);
            LicFile licFile = ImportLicense(sLicContent);
            licenseFiles.Add(licFile);
        }

        /// <summary>
        /// Loops until it can open a locker file and create its "Store" folder, drawing new random
        /// names on each attempt. Returns that folder, which SetLicenseFile uses as the store path.
        /// </summary>
        private String CreateTemporaryDirectoryAndLockerFile()
        {
            InternalLog.Log.TraceEvent(TraceEventType.Verbose, 0, "CreateTemporaryDirectoryAndLockerFile");

            lockerFile_ = null;
            lockerFilePath_ = null;
            temporaryDirectory_ = null;

            string localDirectory = GetPathOfLocalDirectory();

            InternalLog.Log.TraceEvent(TraceEventType.Verbose, 0,
                                       "CreateTemporaryDirectoryAndLockerFile: Local Directory = {0}", localDirectory);
            do
            {
                // CreateDirectory does nothing if the folder already exists, so repeating it on
                // every pass is harmless.
                Directory.CreateDirectory(localDirectory);
                //FindPathsForLockerFileAndTemporaryDirectory TRIES TO GENERATE NEW PATHS
                FindPathsForLockerFileAndTemporaryDirectory(localDirectory);
                InternalLog.Log.TraceEvent(TraceEventType.Verbose, 0,
                                           "CreateTemporaryDirectoryAndLockerFile: Found Directory {0}", temporaryDirectory_);

                try 
                {
                    // OpenWrite fails if the file is held elsewhere; the catch leaves lockerFile_
                    // null, which repeats the loop.
                    lockerFile_ = File.OpenWrite(lockerFilePath_);
                    InternalLog.Log.TraceEvent(TraceEventType.Verbose, 0,
                                               "CreateTemporaryDirectoryAndLockerFile: Used Locker File = {0}", lockerFile_);
                    // If the folder cannot be created, CreateTemporaryDirectory resets the fields
                    // and rethrows; the catch below swallows that, so the loop tries again.
                    CreateTemporaryDirectory();
                }
                catch 
                { 
                    // DO NOTHING BECAUSE IT CAN MEAN THAT THE FILE HAS BEEN OPENED BY ANOTHER PROCESS
                    // OR THAT THE TEMPORARY DIRECTORY HAS NOT BEEN CREATED FOR THIS PROCESS.
                }
            } while (lockerFile_ == null);
			InternalLog.Log.TraceEvent(TraceEventType.Verbose, 0,
                                       "CreateTemporaryDirectoryAndLockerFile: Succeeded ({0})", temporaryDirectory_);

            return temporaryDirectory_;
        }
        private static string GetPathOfLocalDirectory()
        {
            // Per-user local application data, unlike the shared store path in the constructor;
            // locker files and temporary stores are created here.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Normenex\License Manager");
        }

        /// <summary>
        /// On failure it closes and deletes the locker file and nulls both fields before
        /// rethrowing, so the loop in CreateTemporaryDirectoryAndLockerFile starts the next attempt
        /// from an empty state.
        /// </summary>
        private void CreateTemporaryDirectory()
        {
            InternalLog.Log.TraceEvent(TraceEventType.Verbose, 0,
                                       "CreateTemporaryDirectory: {0}", temporaryDirectory_);
            try
            {
                Directory.CreateDirectory(temporaryDirectory_);
            }
            catch
            {
                InternalLog.Log.TraceEvent(TraceEventType.Verbose, 0,
                                           "CreateTemporaryDirectory: Failed");
                temporaryDirectory_ = null;
                lockerFile_.Dispose();
                lockerFile_ = null;
                File.Delete(lockerFilePath_);
                throw;
            }
        }

        private void FindPathsForLockerFileAndTemporaryDirectory(string directory)
        {
            // Draws random names until no file exists at the locker path. The folder name is
            // derived from it; for example, a locker named x.y gives the folder x.yStore. Only the
            // file's existence is tested, not the folder's.
            do
            {
              lockerFilePath_ = Path.Combine(directory, Path.GetRandomFileName());
              temporaryDirectory_ = lockerFilePath_ + "Store";
              InternalLog.Log.TraceEvent(TraceEventType.Verbose, 0,
                                         "FindPathsForLockerFileAndTemporaryDirectory: Test Locker File {0}", lockerFilePath_);
            }
            while (File.Exists(lockerFilePath_));
        }
        
        /// <summary>
        /// This function selects the product and the version which the user wants to use the library with.
        /// It collects the features of every license of the product with the given name and major version
        /// which has a valid signature, is correctly activated (or is a beta license) and has not expired.
        /// </summary>
        /// <param name="sProduct">product name to use</param>
        /// <param name="sVersion">version number to use</param>
        /// <returns>returns with the number of valid features found, 0 if there is none</returns>
        public int SetProductAndVersion(string sProduct, string sVersion, string sKey)
        {
            int nFeatures = 0;
            // The blacklist is refreshed first, so revoked licenses are dropped before features
            // are collected; in external mode this step is skipped.
            if(TimeToCheckBlackList())
            {
                CheckAllLicensesInBlackList();
            }
            // Thrown before any state is cleared, so the previous selection stays in effect.
            if (!m_bUseExternalLicenseFile && NLic.Instance.Corrupted)
            {
                throw new CorruptionException();
            }

            m_ValidFeatures.Clear();
            SelectedProduct = null;
            SelectedVersion = "";
            SecretKey = "";
            // The major version is the text before the first dot: "5.2" gives 5 and "12" gives 12,
            // while a leading dot or non-numeric text such as "v5" leaves 0. sVersion and sKey
            // must be non-null, since both are read directly.
            int index = sVersion.IndexOf('.');
            string s = sVersion.ToLower();
            if (index > 0)
            {
                s = s.Substring(0, index);
            }
            Int32 majorVersion = 0;
            Int32.TryParse(s, out majorVersion);

            // Matching on product name and major version happens in LicensesForProduct; this loop
            // only checks validity.
            List<KeyValuePair<string, LicFile>> matchingLicenseFiles = NLic.Instance.LicenseFileSet.LicensesForProduct(sProduct, majorVersion);
            foreach (var licenseFiles in matchingLicenseFiles)
            {
                NormenexLicensing.LicFile pFile = licenseFiles.Value;
                // A license is considered only if its signature is valid and either sKey is
                // non-empty or the license IsActivating; without a key, licenses that are not
                // activating are skipped.
                if (pFile.IsSignatureValid() && (sKey.Length != 0 || pFile.IsActivating()))
                {
                    bool success = false;
                    // Beta licenses pass without activation. Otherwise an activating license must
                    // match this machine's fingerprint, and a non-activating one must match sKey.
                    if (pFile.IsActivated() || pFile.m_product.m_licenseType == "Beta")
                    {
                        if (pFile.m_product.m_licenseType == "Beta")
                        {
                            success = true;
                        }
                        else if (pFile.IsActivating())
                        {
                            String hardwareFingerprint = GetHardwareFingerprint();
                            success = pFile.IsCorrectlyActivated(hardwareFingerprint);
                        }
                        else if (sKey.Length > 0)
                        {
                            success = pFile.IsCorrectlyActivated(sKey);
                        }

                        if (success == true) 
                        {
                            bool valid = true;
                            DateTime dateToday = DateTime.Today;
                            // The end date is the earlier of m_licensevalidity and
                            // m_expirationDate when both parse, and whichever one parses
                            // otherwise. If neither parses, valid stays true and the license has
                            // no end date.
                            DateTime dateLicenseValidity, dateExpiration;
                            bool licensevalidityParseResult = DateTime.TryParse(pFile.m_licensevalidity, out dateLicenseValidity);
                            bool expirationdateParseResult = DateTime.TryParse(pFile.m_product.m_expirationDate, out dateExpiration);
                            if (licensevalidityParseResult && expirationdateParseResult)
                            {
                                dateLicenseValidity = (dateLicenseValidity <= dateExpiration) ? dateLicenseValidity : dateExpiration;
                            }
                            else if (expirationdateParseResult)
                            {
                                dateLicenseValidity = dateExpiration;
                            }

                            if (licensevalidityParseResult || expirationdateParseResult)
                            {
                                // Valid only strictly before the end date. If the end date is
                                // tomorrow, the license is valid today; on the end date itself
                                // CompareTo returns 0 and the features are not added.
                                valid = dateToday.CompareTo(dateLicenseValidity) < 0;
                            }

                            if (valid)
                            {
                                foreach (String strFeature in pFile.m_product.m_features)
                                {
                                    UInt32 iFeatureKey = LicenseHelper.GetCRC32Value(strFeature);
                                    // The first license to supply a feature keeps it, along with
                                    // its serial; later duplicates are ignored, so the count
                                    // equals the number of distinct feature names.
                                    if (!m_ValidFeatures.ContainsKey(iFeatureKey))
                                    {
                                        FeatureInfo validFeatures = new FeatureInfo();
                                        validFeatures.m_Name = strFeature;
                                        validFeatures.m_serial = pFile.m_product.m_serialNum;
                                        m_ValidFeatures.Add(iFeatureKey, validFeatures);
                                    }
                                }
                            }                            
                        }                            
                    }
                }
            }

            // Stored even when no feature was found. ProductValidityOfflineWarning then returns a
            // non-negative count, but GetFeatureValidity still answers "invalid" because the map
            // is empty.
            SelectedProduct = sProduct;
            SelectedVersion = sVersion;
            SecretKey = sKey;
            string maskedKey = String.IsNullOrEmpty(SecretKey) ? "" : "***";
			if(!String.IsNullOrEmpty(SelectedProduct) && m_ValidFeatures.Count > 0)
		    {
                // The per-feature list (name, CRC key and serial) is built only when Information
                // tracing is enabled.
                if (InternalLog.Log.Switch.ShouldTrace(TraceEventType.Information))
                {
                    StringBuilder sbloginfo = new StringBuilder(512);
                    sbloginfo.AppendLine(string.Format("There are {0} valid features found for product '{1}' of version '{2}'. (key: '{3}')",
                                                      m_ValidFeatures.Count, SelectedProduct, SelectedVersion, maskedKey));
                    foreach (KeyValuePair<UInt32, FeatureInfo> I in m_ValidFeatures)
                    {
                        sbloginfo.Append("[");
                        sbloginfo.Append(I.Value.m_Name);
                        sbloginfo.Append(",");
                        sbloginfo.Append(I.Key);
                        sbloginfo.Append(",");
                        sbloginfo.Append(I.Value.m_serial);
                        sbloginfo.Append("]");
                    }
                    InternalLog.Log.TraceEvent(TraceEventType.Information, 0, sbloginfo.ToString());
                }
                else
                {
                    InternalLog.Log.TraceEvent(TraceEventType.Information, 0, 
                                               "There are {0} valid features found for product '{1}' of version '{2}'. (key: '{3}')",
                                               m_ValidFeatures.Count, SelectedProduct, SelectedVersion, maskedKey);
                }
                nFeatures = m_ValidFeatures.Count;
            }
            else
            {
                // An empty product name also ends up here, even if features were collected, and
                // the method returns 0.
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0,
                                           "SP command failed. No license found for product {0}, ver {1}",
                                           sProduct, sVersion);
            }
            return nFeatures;
        }

        public int ProductValidityOfflineWarning()
        {
            // Returns -1 when no product is selected. Otherwise 31 means no warning and 0 to 30
            // are the remaining offline days. Licenses granting DontCall skip the offline count.
            // For example, 20 offline days give 31, 45 give 15, 60 give 0, and 61 or more give 1.
            int remainingDays = -1;

            if (SelectedProduct != null)
            {
                // DontCall is looked up by the CRC32 of its name, the same key
                // SetProductAndVersion stores.
                UInt32 iKeyInvalidLicense = NormenexLicensing.LicenseHelper.GetCRC32Value("DontCall");
                if (!m_ValidFeatures.ContainsKey(iKeyInvalidLicense))	// the check is done online
                {
                    //check for license grace period
                    if (NormenexLicensing.NLic.Instance.OfflineDays > LicenseFileHandler.OFFLINEDAYS)
                    {
                        if (NormenexLicensing.NLic.Instance.OfflineDays <= 2 * LicenseFileHandler.OFFLINEDAYS)
                        { 
                           remainingDays = 2 * LicenseFileHandler.OFFLINEDAYS - NormenexLicensing.NLic.Instance.OfflineDays;
                        }
                        else
                        {
                            remainingDays = 1;
                        }
                    }
                    else
                    {
                        remainingDays = LicenseFileHandler.OFFLINEDAYS+1;
                    }
                }
                else
                {
                    remainingDays = LicenseFileHandler.OFFLINEDAYS+1; 
                }
            }
            return remainingDays;
        }
		/// <summary>
        /// Checks if the feature with the name which can be calculated
        /// as CRC of the name, is can be used. If it is possible then returns with "valid", if it is not 
        /// possible then returns with "invalid". If the offline grace period is running then 
        /// returns with "valid-Wdd" where dd is the number of remaining offline days.
        /// You should call SetProductAndVersion with your product only once before call this function repeatedly.
        /// </summary>
        /// <param name="feature"> contains the CRC of the name of the feature</param>
		public string GetFeatureValidity(UInt32 feature)
		{
            string sRet;
            UInt32 key = feature;
            // An empty map or an unknown CRC answers "invalid" without checking the offline state.
            bool bFound = (m_ValidFeatures.Count > 0) ? m_ValidFeatures.ContainsKey(key) : false;
            if (!bFound)
                sRet = "invalid";
            else
            {
                // Maps the result: -1 gives "invalid", 0 to 30 give for example "valid-W15" for 15
                // days, and 31 gives "valid". The threshold 30 matches OFFLINEDAYS.
                int nRemainingDays = ProductValidityOfflineWarning();    // remaining offline days
                if (nRemainingDays < 0)
                    sRet = "invalid";
                else if (nRemainingDays <= 30)
					sRet = "valid-W" + nRemainingDays.ToString();
                else
                    sRet = "valid";
            }
            return sRet;
		}

        public string IncreaseProcessedPages(UInt32 nNumOfProcessedPages)
        {
            string sRet = "OK";
           
            foreach (KeyValuePair<UInt32, FeatureInfo> I in m_ValidFeatures)
            {
                if (I.Value.m_Name.ToLower().CompareTo("ServerLicense") == 0 || I.Value.m_Name.ToLower().CompareTo("DesktopLicense") == 0)
                {                    
                }

            }
            return sRet;
        }
        private UInt32 GetNumOfProcessedPages(bool bServer)
        {
            UInt32 numOfProcessedPages = 0;            
            return numOfProcessedPages;
        }
	}
}
