#region

using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.Encryption;
using Obnevio.Project;
using Obnevio.Serialization;

#endregion

namespace Obnevio.QuickFields.Configuration
{
    /// <summary>
    /// Represents all activation information
    /// </summary>
    public class ActivationInformation
    {
        #region Public Fields

        /// <summary>
        /// Constant name of attribute to read/write the version of the xml
        /// </summary>
        public const string XmlAttributeVersion = "version";

        #endregion

        #region Private Fields

        // Do not edit or change this number under any circumstances.
        // Please create a new ActivationCipherKey
        /// <summary>
        /// The activation cipher key used in version 2 of encryption
        /// </summary>
        private const string ActivationCipherKey = "ACTIVATION_CIPHER_KEY_PLACEHOLDER";
        private const int CurrentEncryptionVersion = 3;
        private long activationFileTime; // The activation time
        private bool activationExpired; // Assume that activation hasn't expired yet
        private string activationKey; // Empty means not licensed
        private int gracePeriod; // Assume no grace period
        private string licenseFile = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the ActivationInformation
        /// </summary>
        private ActivationInformation()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the license file for Quick Fields
        /// </summary>
        /// <value>The license file path.</value>
        public string LicenseFile
        {
            get { return licenseFile; }
            set { licenseFile = value; }
        }

        /// <summary>
        /// Gets or sets the activation date.
        /// </summary>
        /// <value>The activation date.</value>
        public DateTime ActivationDate
        {
            get { return DateTime.FromFileTime(activationFileTime).ToLocalTime(); }
            set { activationFileTime = value.ToUniversalTime().ToFileTime(); }
        }

        /// <summary>
        /// This property is here only for serialization purposes
        /// </summary>
        [System.Configuration.ConfigurationProperty("date")]
        public long ActivationFileTime
        {
            get { return activationFileTime; }
            set { activationFileTime = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the activation of Quick Fields has expired
        /// </summary>
        public bool ActivationExpired
        {
            get { return activationExpired; }
            set { activationExpired = value; }
        }

        /// <summary>
        /// Gets or sets the activation key.
        /// </summary>
        /// <value>The activation key.</value>
        public string ActivationKey
        {
            get { return activationKey; }
            set { activationKey = value; }
        }

        /// <summary>
        /// Gets or sets the grace period.
        /// </summary>
        /// <value>The grace period.</value>
        public int GracePeriod
        {
            get { return gracePeriod; }
            set { gracePeriod = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the activation information.
        /// </summary>
        /// <returns></returns>
        public static ActivationInformation ReadActivationInformation()
        {
            ActivationInformation info = new ActivationInformation();

            string activationFilepath = GetActivationFilepath();

            if (File.Exists(activationFilepath))
            {
                info.Read(activationFilepath);
            }
            else // default
            {
                info.LicenseFile = string.Empty;
                info.ActivationFileTime = 0;
                info.ActivationExpired = false;
                info.ActivationKey = string.Empty;
                info.GracePeriod = 0;
            }

            if (string.IsNullOrEmpty(info.LicenseFile))
            {
                //If license file is not set in ActivationInformation, try the default license file
                string licFilepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                if (!licFilepath.EndsWith("\\"))
                    licFilepath += "\\"; licFilepath += @"Obnevio\Quick Fields\Licenses\LF.licx";
                if (File.Exists(licFilepath))
                {
                    info.LicenseFile = licFilepath;
                }
                else if (File.Exists(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "LF.licx")))
                {
                    //If license file doesn't exist, try to copy from the application folder to the ProgramData folder
                    try
                    {
                        File.Copy(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "LF.licx"), licFilepath);
                        info.LicenseFile = licFilepath;
                    }
                    catch (IOException ex)
                    {
                        BaseProject.ShowErrorMessage(ex, true);
                    }
                }
            }

            // if we have a license file specified, grab the activation key
            if (!string.IsNullOrEmpty(info.LicenseFile))
            {
                string activationKeyFileName = Path.Combine(Path.GetDirectoryName(info.LicenseFile), "ActivationKey");
                if (File.Exists(activationKeyFileName))
                {
                    string unencryptedActivationKey = File.ReadAllText(activationKeyFileName);
                    if (!string.IsNullOrEmpty(unencryptedActivationKey) && unencryptedActivationKey.Split('-').Length >= 5)
                        info.ActivationKey = File.ReadAllText(activationKeyFileName);
                }
            }

            return info;
        }

        /// <summary>
        /// Saves the activation information.
        /// </summary>
        public void Save()
        {
            string encryptedDetails = SaveDetails();

            FileInfo file = new FileInfo(GetActivationFilepath());
            try
            {
                bool createdNew = false;
                string tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

                try
                {
                    using (FileStream fileStream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    using (XmlTextWriter writer = new XmlTextWriter(fileStream, Encoding.UTF8))
                    {
                        writer.WriteStartElement("activation");
                        writer.WriteAttributeString("machine", System.Environment.MachineName);
                        XmlUtility.WriteAttributeString(writer, "encrypted", true);
                        writer.WriteAttributeString(XmlAttributeVersion, CurrentEncryptionVersion.ToString());

                        // write out detail information, encrypted
                        writer.WriteValue(encryptedDetails);

                        writer.WriteEndElement();
                    }

                    using (Mutex mutex = new Mutex(true, "Quick Fields 8 Activation Mutex", out createdNew))
                    {
                        if (createdNew)
                        {
                            // released, or the mutex outlives its handle (Mono) and no later save is written
                            try { File.Copy(tempFilePath, file.FullName, true); }
                            finally { mutex.ReleaseMutex(); }
                        }
                    }
                }
                finally
                {
                    File.Delete(tempFilePath);
                }
            }
            catch (Exception ex)
            {
                if (!file.Exists || (DateTime.UtcNow - file.LastWriteTimeUtc) > TimeSpan.FromHours(12)) //only report errors if it's the first time, or that the error hasn't been reported in the last 12 hours.
                {
                    BaseProject.ShowErrorMessage(ex, true);
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Reads the activation information from the specified XML file.
        /// </summary>
        /// <param name="filepath">The filepath.</param>
        /// <returns></returns>
        protected bool Read(string filepath)
        {
            try
            {
                string tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                bool copiedFile = true;
                string readFilePath = filepath;
                try
                {
                    // here we make a copy of the file to avoid deadlocks - sometimes we've seen file access to the activation file lock up,
                    // so we make a temporary file to read and get around this problem.
                    DateTime start = DateTime.Now;
                    using (Mutex mutex = new Mutex(false, "Quick Fields 8 Activation Mutex"))
                    {
                        do
                        {
                            if (mutex.WaitOne(5/*ms*/, false))
                            {
                                try { File.Copy(filepath, tempFilePath, true); }
                                finally { mutex.ReleaseMutex(); }
                                readFilePath = tempFilePath; // read from the temporary copy
                                break; // stop while loop
                            }
                        } while ((DateTime.Now - start) < TimeSpan.FromSeconds(0.25));
                    }
                }
                catch (Exception)
                {
                    copiedFile = false;
                }

                try
                {
                    // Create an XmlReader
                    using (FileStream fileStream = new FileStream(readFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // create xml read settings
                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        readerSettings.IgnoreWhitespace = true;
                        readerSettings.IgnoreComments = true;
                        readerSettings.IgnoreProcessingInstructions = true;

                        using (XmlReader reader = XmlReader.Create(fileStream, readerSettings))
                        {
                            if (reader.ReadToFollowing("activation"))
                            {
                                int encryptionVersion = XmlUtility.GetAttributeAsInt32(reader, XmlAttributeVersion, 1);
                                string encryptedDetails = reader.ReadElementContentAsString();

                                if (!string.IsNullOrEmpty(encryptedDetails))
                                {
                                    // decrypt details
                                    if (encryptionVersion < CurrentEncryptionVersion)
                                    {
                                        string decryptedDetails = LfEncryptionProvider.Decrypt(encryptedDetails,
                                                                                               ActivationCipherKey,
                                                                                               true,
                                                                                               EncryptionAlgorithm.TripleDES,
                                                                                               true, false);
                                        return ReadDetails(decryptedDetails, readerSettings);
                                    }
                                    else
                                    {
                                        string decryptedDetails = LfEncryptionProvider.Decrypt(encryptedDetails,
                                                                                               null,
                                                                                               true,
                                                                                               EncryptionAlgorithm.AesCmuamid5151,
                                                                                               false, true);
                                        return ReadDetails(decryptedDetails, readerSettings);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (copiedFile || File.Exists(tempFilePath))
                        File.Delete(tempFilePath);
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
            }

            return false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the activation filepath.
        /// </summary>
        /// <returns></returns>
        private static string GetActivationFilepath()
        {
            string directory = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            directory = Path.Combine(directory, @"Obnevio/Quick Fields/");
            if (!Directory.Exists(directory))
            {
                try
                {
                    Directory.CreateDirectory(directory);
                }
                catch (IOException ex)
                {
                    Exception ioe = ER.NewInvalidOperationException(827, ex, directory);
                    BaseProject.ShowErrorMessage(ioe, true);
                    BPManager.ShowErrorBox(ioe.Message);
                }
            }

            directory += "activation.xml";

            return directory;
        }

        /// <summary>
        /// Reads the details.
        /// </summary>
        /// <param name="xml">The XML to read the details from.</param>
        /// <param name="settings">The settings.</param>
        /// <returns>True if the details were read successfully</returns>
        private bool ReadDetails(string xml, XmlReaderSettings settings)
        {
            // read details
            using (StringReader stringReader = new StringReader(xml))
            using (XmlReader reader = XmlReader.Create(stringReader, settings))
            {
                if (reader.ReadToFollowing("details"))
                {
                    reader.Read();

                    licenseFile = reader.ReadElementContentAsString();
                    activationFileTime = reader.ReadElementContentAsLong();
                    activationExpired = reader.ReadElementContentAsBoolean();
                    activationKey = reader.ReadElementContentAsString();
                    gracePeriod = reader.ReadElementContentAsInt();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Serializes the details to an encrypted string.
        /// </summary>
        /// <returns></returns>
        private string SaveDetails()
        {
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlTextWriter writer = new XmlTextWriter(stringWriter))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartElement("details");
                    writer.WriteElementString("file", licenseFile);
                    XmlUtility.WriteElementString(writer, "date", activationFileTime);
                    XmlUtility.WriteElementString(writer, "expired", activationExpired);
                    writer.WriteElementString("key", activationKey);
                    XmlUtility.WriteElementString(writer, "grace", gracePeriod);
                    writer.WriteEndElement();
                }

                return LfEncryptionProvider.Encrypt(stringWriter.ToString(), null);
            }
        }

        #endregion
    }
}
