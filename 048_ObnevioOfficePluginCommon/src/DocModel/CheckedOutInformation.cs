using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Microsoft.Win32;
using System;
using Obnevio.OfficePlugin.WebAccess.Monitor;
using System.Globalization;
using Obnevio.OfficePlugin.Base.Utility;



namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// the information of an check out record
    /// </summary>
    internal class CheckedOutInformation
    {
        private string metadataPath = string.Empty;
        private string userName = string.Empty;
        private string comment = string.Empty;

        public CheckedOutInformation()
        {

        }
        /// <summary>
        /// the file name of the checked-out document
        /// </summary>
        public string DocName { get; set; }
        /// <summary>
        /// the entry id of the checked-out document
        /// </summary>
        public int EntryID { get; set; }
        /// <summary>
        /// the path of the lf version of the checked-out document
        /// </summary>
        public string LFPath { get; set; }
        /// <summary>
        /// the process id who checks out the document
        /// </summary>
        public int ProcessId { get; set; }
        /// <summary>
        /// the repository adapter
        /// </summary>
        public RepositoryAdapter Repository { get; set; }
        /// <summary>
        /// the user who check out the document
        /// </summary>
        public string UserName
        {
            // The getter never returns null, even when null was assigned.
            get { return (userName == null) ? string.Empty : userName; }
            set { userName = value; }
        }
        /// <summary>
        /// The check out comment
        /// </summary>
        public string Comment
        {
            get { return (comment == null) ? string.Empty : comment; }
            set { comment = value; }
        }
        /// <summary>
        /// represent the date ant time of plocking
        /// </summary>
        public DateTime PLockDateTime { get; set; }
        /// <summary>
        /// the file time (lastModifiedTime) of the local file, to identify the aame file with different names
        /// </summary>
        public DateTime LastModifiedTime { get; set; }
        /// <summary>
        /// the local path of the entry
        /// </summary>
        public string LocalPath { get; set; }
        
        /// <summary>
        /// does this doc be checked out by LFWA, has to auto-checkout-in when closing?
        /// </summary>
        public bool AutoCheckoutCheckIn { get; set; }
        /// <summary>
        /// get the plock date in string format like: 01/01/2006 12:00:00 PM.
        /// </summary>
        public string GetDateAsString()
        {
            // The invariant culture keeps the stored date format the same across user locales, for
            // example "03/07/2021 4:05:09 PM".
            return PLockDateTime.ToString("MM/dd/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// convert the string format file time (high and low parts separated by a space) to a date object
        /// </summary>
        /// <param name="str">the file time in string format</param>
        /// <returns>the file time in DateTime</returns>
        public static DateTime GetFileTimeFromString(string str)
        {
            if (string.IsNullOrEmpty(str))
                return DateTime.MinValue;

            string[] items = str.Split(' ');
            if (items.Length != 2)
            {
                return DateTime.MinValue;
            }

            long hi = 0;
            long lo = 0;
            if (!long.TryParse(items[0], out hi))
            {
                return DateTime.MinValue;
            }

            if (!long.TryParse(items[1], out lo))
            {
                return DateTime.MinValue;
            }
            
            // The high part is shifted into the upper 32 bits. For example, "1 5" becomes
            // 0x100000005 in 100-nanosecond ticks. FromFileTime can still throw on out-of-range
            // values.
            return DateTime.FromFileTime((hi << 32) | lo);
            
        }
        /// <summary>
        /// convert the file time to a string of its high and low parts separated by a space
        /// </summary>
        /// <returns></returns>
        public string GetFileTimeAsString()
        {
            long fileTimeLong = LastModifiedTime.ToFileTime();
            
            // The low part is masked to an unsigned 32-bit value, so both parts print as
            // non-negative numbers.
            return ((fileTimeLong >> 32).ToString(CultureInfo.InvariantCulture)+ " " + (fileTimeLong & 0xffffffff).ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// compute the MetadataXML path based on the local path
        /// to take advantage of lazy-init feature, 
        /// </summary>
        public string MetadataXMLPath
        {
            // Computed once and cached. Assigning an empty string makes the next get compute the
            // path again. LocalPath must be non-null here.
            get
            {
                if (string.IsNullOrEmpty(this.metadataPath))
                {
                    // compute it if necessary
                    string ext = LongPath.GetExtension(LocalPath) ?? string.Empty;
                    // For example, "C:\d\report.docx" becomes "C:\d\report_lfx.xml".
                    this.metadataPath = LocalPath.Substring(0, LocalPath.Length - ext.Length) + "_lfx.xml";
                }
                return this.metadataPath;
            }
            set
            {
                this.metadataPath = value;
            }
        }

        /// <summary>
        /// generate the key name of the temporary registry entry
        /// </summary>
        /// <param name="entryName">the name of the entry without document extension</param>
        /// <param name="entryId">the entry id</param>
        /// <returns>the key name</returns>
        public static string GetKeyName(string entryName, int entryId)
        {
            string keyNameEnd = string.Format(CultureInfo.InvariantCulture, " ({0})", entryId);
            if (entryName.Length + keyNameEnd.Length > 255)
            {
                return (entryName).Substring(0, 255 - keyNameEnd.Length) + keyNameEnd;
            }
            else
            {
                return (entryName) + keyNameEnd;
            }
        }

        /// <summary>
        /// load the check out record based on the specified document id and name from registry
        /// </summary>
        /// <param name="repo">the repository of the entry</param>
        /// <param name="entryId">the entry id</param>
        /// <param name="entryName">the entry name</param>
        /// <returns>the loaded record, or null if there is none</returns>
        public static CheckedOutInformation Load(RepositoryAdapter repo, int entryId, string entryName)
        {
            RegistryKey key_Doc = null;
            try
            {
                string docRegKeyStr = GetDocRegistryKey(repo.Name, GetKeyName(entryName, entryId));
                key_Doc = Registry.CurrentUser.OpenSubKey(docRegKeyStr);
                if (key_Doc != null)
                {
                    bool autoCheckoutCheckIn;
                    // A missing or non-string value parses as false.
                    bool.TryParse(key_Doc.GetValue("AutoCheckoutCheckIn", bool.FalseString) as string, out autoCheckoutCheckIn);
                    DateTime fileTime = GetFileTimeFromString(key_Doc.GetValue("FileTime") as string);
                    // create an entry as the wrapper
                    return new CheckedOutInformation()
                    {
                        EntryID = entryId,
                        DocName = entryName,
                        Repository = repo,
                        Comment = (string)key_Doc.GetValue("Comment", ""),
                        LFPath = (string)key_Doc.GetValue("LFPath", ""),
                        LastModifiedTime = fileTime,
                        MetadataXMLPath = (string)key_Doc.GetValue("MetadataXMLPath", ""),
                        LocalPath = (string)key_Doc.GetValue("Path", ""),
                        AutoCheckoutCheckIn = autoCheckoutCheckIn
                    };
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                if (key_Doc != null)
                {
                    key_Doc.Close();
                }
            }

        }
        /// <summary>
        /// generate the registry path of check out information
        /// </summary>
        /// <param name="repoName">the name of the repository</param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        internal static string GetDocRegistryKey(string repoName, string keyName)
        {
            return "Software\\Obnevio\\Client8\\Profile\\Checked Out Documents_" + repoName + "\\" + keyName;
        }


        // Read/write in checkout comment
        public void SaveComment(string newComment)
        {
            comment = newComment;
            RegistryKey key_Doc = null;
            try
            {
                string docRegKeyStr = GetDocRegistryKey(this.Repository.Name, GetKeyName(this.DocName, this.EntryID));

                key_Doc = Registry.CurrentUser.CreateSubKey(docRegKeyStr, RegistryKeyPermissionCheck.ReadWriteSubTree);
                key_Doc.SetValue("Comment", this.Comment, RegistryValueKind.String);
            }
            finally
            {
                if (key_Doc != null)
                {
                    key_Doc.Close();
                }
            }
        }
        /// <summary>
        /// save the informaiton into registry
        /// </summary>
        public void Save()
        {
            RegistryKey key_Doc = null;
            try
            {
                string docRegKeyStr = GetDocRegistryKey(this.Repository.Name, GetKeyName(this.DocName, this.EntryID));

                key_Doc = Registry.CurrentUser.CreateSubKey(docRegKeyStr, RegistryKeyPermissionCheck.ReadWriteSubTree);
                key_Doc.SetValue("Comment", this.Comment, RegistryValueKind.String);
                key_Doc.SetValue("Date", this.GetDateAsString(), RegistryValueKind.String);
                key_Doc.SetValue("FileTime", this.GetFileTimeAsString(), RegistryValueKind.String);
                key_Doc.SetValue("LFPath", this.LFPath, RegistryValueKind.String);
                key_Doc.SetValue("MetaXMLPath", this.MetadataXMLPath, RegistryValueKind.String);
                key_Doc.SetValue("Path", this.LocalPath, RegistryValueKind.String);
                // Port is written only when it is positive. Server and WAUrl are always written.
                if (this.Repository.Port > 0)
                {
                    // write the port number if it exists.
                    string port_str = this.Repository.Port.ToString(CultureInfo.InvariantCulture);
                    key_Doc.SetValue("Port", port_str, RegistryValueKind.String);
                }
                key_Doc.SetValue("Server", this.Repository.ServerName, RegistryValueKind.String);
                key_Doc.SetValue("UserName", this.UserName, RegistryValueKind.String);
                key_Doc.SetValue("WAUrl", this.Repository.WAURL, RegistryValueKind.String);

                key_Doc.SetValue("AutoCheckoutCheckIn", this.AutoCheckoutCheckIn ? bool.TrueString : bool.FalseString, RegistryValueKind.String);
            }
            finally
            {
                if (key_Doc != null)
                {
                    key_Doc.Close();
                }
            }
        }

        /// <summary>
        /// delete the record from the registry
        /// </summary>
        public void Delete()
        {
            // The metadata file is removed first. A failure there is only logged and does not
            // block removal of the registry record.
            try
            {
                // remove the meta-data xml as well
                if (!string.IsNullOrEmpty(MetadataXMLPath) && LongFile.Exists(MetadataXMLPath))
                {
                    LongFile.Delete(MetadataXMLPath);
                }
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }

            RegistryKey key_root = null;
            try
            {
                // try straight deletion.
                string rootKey = "Software\\Obnevio\\Client8\\Profile\\Checked Out Documents" + "_" + this.Repository.Name;
                string uniqueDocName = string.Format(CultureInfo.InvariantCulture, "{0}", GetKeyName(this.DocName, this.EntryID));
                key_root = Registry.CurrentUser.CreateSubKey(rootKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                // A missing subkey is not treated as an error.
                key_root.DeleteSubKey(uniqueDocName, false);

                // This runs only when the key deletion succeeded. Any failure is logged and never
                // thrown back to the caller.
                DisableExplicitCheckInCheckOutIfFromWebAccess();

                return;
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
            finally
            {
                if (key_root != null)
                {
                    key_root.Close();
                }
            }


            return;
        }

        /// <summary>
        /// The explicit check-in requirement is cleared in the document info of the local file's
        /// folder, if that folder has one.
        /// </summary>
        private void DisableExplicitCheckInCheckOutIfFromWebAccess()
        {
            string dir = System.IO.Path.GetDirectoryName(LocalPath);
            if (ObnevioDocInfo.Exists(dir))
            {
                ObnevioDocInfo docInfo = ObnevioDocInfo.Load(dir);
                docInfo.RequiresExplicitUserCheckIn = false;
                docInfo.Save();
            }
        }
    }
}
