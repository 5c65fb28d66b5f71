/*
 * Turns an Outlook .msg file on disk into plain values and temporary files for the rest of the
 * plugin. The constructor only stores the paths; DoParser must run first, and it opens the message
 * once and fills the subject, sender, recipient lists, times, priority and attachment names. It
 * also writes the body and a From/To/CC/BCC summary to GUID-named text files in TempFolder.
 * GetSeparatedAttachments and SaveMessageFileWithoutDeleteAttachments reopen the same source file
 * later on demand. Every file the class creates, and the source .msg itself, goes into tempFiles,
 * and Dispose deletes them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using static Obnevio.OfficePlugin.Operation.ComponentModel.Outlook.OutlookStorage;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Resource.Properties;




namespace Obnevio.OfficePlugin.Operation.ComponentModel.Outlook
{
    [System.CLSCompliant(false)]
    public class MessageParser : IMessageParser
    {
        /// <summary>
        /// Holds every path that Dispose deletes: the source .msg, the body and distribution-list
        /// text files, extracted attachment files and saved copies of the message.
        /// </summary>
        List<string> tempFiles = new List<string>();
        string mailStorePath = string.Empty;

        /// <summary>
        /// Fixed value that TimeSent and TimeReceived keep until DoParser sets them, and that they
        /// fall back to when reading the time from the message throws.
        /// </summary>
        static DateTime DefaultDateTime = new DateTime(1899, 12, 30);

        /// <summary>
        /// Set at the start of DoParser, so the message is parsed at most once per instance,
        /// whether or not that parse succeeded.
        /// </summary>
        private bool bParsed = false;

        public string TempFolder { get; }

        public string MailSubject { get; private set; } = string.Empty;
        public string MailTextFilePath { get; private set; } = string.Empty;
        public string MailDistributionListFilePath { get; private set; } = string.Empty;
        public string SenderName { get; private set; } = string.Empty;

        public string SenderEmailAddress { get; private set; } = string.Empty;

        public bool HasAttachment
        {
            // Counts only the named attachments that DoParser collected, so it is false before
            // DoParser runs and when every attachment lacks a file name.
            get { return attachments.Count > 0; }
        }

        public ICollection<AttachmentItem> Attachments
        {
            get { return attachments; }
        }

        List<AttachmentItem> attachments = new List<AttachmentItem>();

        public string[] RecipientsTo
        {
            // ToArray builds a new array on each call, so callers cannot change the internal list
            // through it.
            get { return toRep.ToArray(); }
        }
        public string RecipientsTo_String { get; private set; } = string.Empty;

        public string[] RecipientsCC
        {
            get { return ccRep.ToArray(); }
        }
        public string RecipientsCC_String { get; private set; } = string.Empty;

        public string[] RecipientsBCC
        {
            get { return bccRep.ToArray(); }
        }
        public string RecipientsBCC_String { get; private set; } = string.Empty;

        public string[] RecipientsToAddress
        {
            get { return toRepAddress.ToArray(); }
        }

        public string RecipientsToAddress_String { get; private set; } = string.Empty;

        List<string> toRepAddress = new List<string>();
        List<string> ccRepAddress = new List<string>(); 
        List<string> bccRepAddress = new List<string>(); 

        List<string> toRep = new List<string>();
        List<string> ccRep = new List<string>();
        List<string> bccRep = new List<string>();


        public string[] RecipientsCCAddress
        {
            get { return ccRepAddress.ToArray(); }
        }
        public string RecipientsCCAddress_String { get; private set; } = string.Empty;

        public string[] RecipientsBCCAddress
        {
            get { return bccRepAddress.ToArray(); }
        }
        public string RecipientsBCCAddress_String { get; private set; } = string.Empty;

        public DateTime TimeSent { get; private set; } = DefaultDateTime;
        public DateTime TimeReceived { get; private set; } = DefaultDateTime;

        public int Priority
        {
            get { return (int)priority; }
        }

        MailItemPriority priority = MailItemPriority.Normal;

        public string Priority_String
        {
            get { return AttributeHelper.GetEnumDisplayName(priority); }
        }



        /// <summary>
        /// Does not touch the file, so every parsed property holds its default until DoParser is
        /// called.
        /// </summary>
        public MessageParser(string mailStorePath, string tempFolder)
        {
            this.TempFolder = tempFolder;
            this.mailStorePath = mailStorePath;
        }

        /// <summary>
        /// Builds the sender line for the distribution list: a display name "N" with address "E"
        /// gives "N [E]", and with an empty address it gives just "N", without brackets. A null
        /// name becomes an empty string, so a null name with "E" gives " [E]".
        /// </summary>
        string FormatDisplayEntry(string displayName, string emailAddress)
        {
            if (String.IsNullOrEmpty(displayName))
                displayName = String.Empty;
            if (String.IsNullOrEmpty(emailAddress))
                emailAddress = String.Empty;
            return String.Format("{0}{1}{2}{3}", displayName,
                 String.IsNullOrEmpty(emailAddress) ? "" : " [",
                 emailAddress,
                 String.IsNullOrEmpty(emailAddress) ? "" : "]");
        }

        /// <summary>
        /// Each section below has its own try/catch, so a property that throws gets a fallback
        /// value and parsing continues. Only a failure to open or dispose the message, or to read
        /// its importance, reaches the outer catch, which makes this return false.
        /// </summary>
        public bool DoParser()
        {
            // A second call returns true even when the first call failed, and the message is not
            // parsed again.
            if (bParsed)
                return true;
            bParsed = true;

            // A missing file is not an error: the method returns true and every property keeps its
            // default.
            if (LongFile.Exists(mailStorePath))
            {
                // The parser takes ownership of the source file, so Dispose deletes it along with
                // the generated files.
                tempFiles.Add(mailStorePath);
                try
                {
                    using (Message message = new Message(mailStorePath))
                    {
                        #region sub: sub

                        try
                        {
                            this.MailSubject = message.Subject;
                            this.MailSubject = IOUtil.RemoveInvalidChars(MailSubject);
                            // Caps the cleaned subject at 251 characters. A 300-character subject
                            // keeps its first 248 characters and gets "..." added, giving 251. A
                            // subject of exactly 251 characters is left as it is.
                            if (MailSubject.Length > 251)
                                MailSubject = MailSubject.Substring(0, 248) + "...";

                            // A subject that is empty, or that becomes empty after invalid
                            // characters are removed, is replaced by the localized "untitled"
                            // text.
                            if (String.IsNullOrEmpty(MailSubject))
                            {
                                MailSubject = Resources.MailSubject_Untitled;
                            }
                        }
                        catch
                        {
                            this.MailSubject = Resources.MailSubject_Untitled;
                        }

                        #endregion

                        #region body

                        try
                        {

                            // A new GUID name gives each parse its own file in TempFolder, so
                            // parsers that share the folder do not overwrite each other's bodies.
                            MailTextFilePath = Path.Combine(TempFolder, Guid.NewGuid().ToString() + ".txt");
                            using (FileStream stream = new FileStream(MailTextFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                            {
                                // Encoding.Unicode writes UTF-16 little-endian with a byte-order
                                // mark, and readers of this file need to decode it that way.
                                StreamWriter writer = new StreamWriter(stream, Encoding.Unicode);
                                writer.Write(message.BodyText);
                                writer.Flush();
                                writer.Close();
                            }
                            // The path is recorded for deletion only after the write succeeds. If
                            // the write throws, MailTextFilePath is cleared so callers see that no
                            // body file exists.
                            tempFiles.Add(MailTextFilePath);
                        }
                        catch
                        {
                            MailTextFilePath = String.Empty;
                        }

                        #endregion

                        #region attachments
                        try
                        {
                            this.attachments.Clear();
                            foreach (IGenericAttachment att in message.AllAttachments)
                            {
                                // Attachments without a file name are skipped, so this list can be
                                // shorter than message.AllAttachments. Names are what the other
                                // methods use to match attachments.
                                if (!String.IsNullOrEmpty(att.FileName))
                                {
                                    this.attachments.Add(new AttachmentItem() { Name = att.FileName, CanBeDeleted = att.CanBeDeleted, CanBeSeparated = att.CanBeSeparated });
                                }
                            }
                        }
                        catch
                        {
                            this.attachments.Clear();
                        }

                        #endregion

                        #region sent name

                        try
                        {
                            this.SenderName = message.From;
                            if (String.IsNullOrEmpty(SenderName))
                                SenderName = String.Empty;
                        }
                        catch
                        {
                            SenderName = String.Empty;
                        }

                        #endregion

                        #region sent address

                        try
                        {
                            this.SenderEmailAddress = message.FromEmail;
                            if (String.IsNullOrEmpty(SenderEmailAddress))
                            {
                                // This localized placeholder stands in for a missing address, and
                                // it also appears in brackets on the sender line of the
                                // distribution-list file.
                                SenderEmailAddress = Resources.Outlook_Property_Unavailable;
                            }
                        }
                        catch
                        {
                            SenderEmailAddress = Resources.Outlook_Property_Unavailable;
                        }

                        #endregion

                        #region rep to

                        try
                        {
                            // This is the first of six passes over message.Recipients, each
                            // keeping one recipient type and either display names or addresses. A
                            // failure in one pass resets only that pass's results.
                            foreach (Recipient log in message.Recipients)
                            {
                                if (log.Type == RecipientType.To)
                                {
                                    toRep.Add(log.DisplayName);
                                }
                            }

                            // The names are joined with ";" and no spaces, and an empty list gives
                            // an empty string.
                            this.RecipientsTo_String = String.Join(";", toRep.ToArray());
                        }
                        catch
                        {
                            this.RecipientsTo_String = String.Empty;
                            toRep.Clear();
                        }

                        #endregion

                        #region rep cc

                        try
                        {
                            foreach (Recipient log in message.Recipients)
                            {
                                if (log.Type == RecipientType.CC)
                                {
                                    ccRep.Add(log.DisplayName);
                                }
                            }

                            this.RecipientsCC_String = String.Join(";", ccRep.ToArray());
                        }
                        catch
                        {
                            this.RecipientsCC_String = String.Empty;
                            ccRep.Clear();
                        }

                        #endregion

                        #region rep bcc

                        try
                        {
                            foreach (Recipient log in message.Recipients)
                            {
                                if (log.Type == RecipientType.BCC)
                                {
                                    bccRep.Add(log.DisplayName);
                                }
                            }
                            this.RecipientsBCC_String = String.Join(";", bccRep.ToArray());
                        }
                        catch
                        {
                            this.RecipientsBCC_String = String.Empty;
                            bccRep.Clear();
                        }

                        #endregion

                        #region rep to address

                        try
                        {
                            foreach (Recipient log in message.Recipients)
                            {
                                if (log.Type == RecipientType.To)
                                {
                                    toRepAddress.Add(log.Email);
                                }
                            }

                            this.RecipientsToAddress_String = String.Join(";", toRepAddress.ToArray());
                        }
                        catch
                        {
                            this.RecipientsTo_String = String.Empty;
                            toRep.Clear();


                            try
                            {
                                // When reading the To addresses from the recipient table throws,
                                // the code falls back to the message's ReceivedByEmail value. It
                                // splits that value on ";" and drops empty pieces, so "x;y;;z"
                                // gives three addresses.
                                this.RecipientsToAddress_String = message.ReceivedByEmail;
                                if (!String.IsNullOrEmpty(this.RecipientsToAddress_String))
                                {
                                    this.toRepAddress = this.RecipientsToAddress_String.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                                }
                                else
                                {
                                    this.RecipientsToAddress_String = String.Empty;
                                }
                            }
                            catch
                            {
                                this.RecipientsToAddress_String = String.Empty;
                                toRepAddress.Clear();

                            }

                        }

                        #endregion

                        #region rep cc address

                        try
                        {
                            foreach (Recipient log in message.Recipients)
                            {
                                if (log.Type == RecipientType.CC)
                                {
                                    ccRepAddress.Add(log.Email);
                                }
                            }

                            this.RecipientsCCAddress_String = String.Join(";", ccRepAddress.ToArray());
                        }
                        catch
                        {
                            this.RecipientsCCAddress_String = String.Empty;
                            ccRepAddress.Clear();
                        }

                        #endregion

                        #region rep bcc address

                        try
                        {
                            foreach (Recipient log in message.Recipients)
                            {
                                if (log.Type == RecipientType.BCC)
                                {
                                    bccRepAddress.Add(log.Email);
                                }
                            }
                            this.RecipientsBCCAddress_String = String.Join(";", bccRepAddress.ToArray());
                        }
                        catch
                        {
                            this.RecipientsBCCAddress_String = String.Empty;
                            bccRepAddress.Clear();
                        }

                        #endregion

                        #region sent date

                        try
                        {
                            // Takes whatever the message reports as the send time. Only an
                            // exception brings back DefaultDateTime.
                            this.TimeSent = message.TimeSent;
                        }
                        catch
                        {
                            this.TimeSent = DefaultDateTime;
                        }

                        #endregion

                        #region received date

                        try
                        {
                            this.TimeReceived = message.TimeReceived;
                        }
                        catch
                        {
                            this.TimeReceived = DefaultDateTime;
                        }

                        #endregion

                        #region priority

                        // This switch has no try/catch of its own, so if reading Importance
                        // throws, control goes to the outer catch and DoParser returns false,
                        // while the fields set above keep their values. Any importance not listed
                        // maps to Normal.
                        switch (message.Importance)
                        {
                            case MsgImportance.ImportanceHigh:
                                this.priority = MailItemPriority.High;
                                break;
                            case MsgImportance.ImportanceLow:
                                this.priority = MailItemPriority.Low;
                                break;
                            case MsgImportance.ImportanceNormal:
                            default:
                                this.priority = MailItemPriority.Normal;
                                break;
                        }

                        #endregion

                        #region distribution list

                        try
                        {
                            // Writes four prompt lines, each followed by one line of values: the
                            // formatted sender, then the To, CC and BCC display names. These names
                            // are joined with "," here, while the *_String properties use ";".
                            // Recipient addresses are not included.
                            StringBuilder sb = new StringBuilder();

                            sb.AppendLine(Resources.FROM_PROMPT);
                            sb.AppendLine(FormatDisplayEntry(SenderName, SenderEmailAddress));
                            sb.AppendLine(Resources.TO_PROMPT);
                            sb.AppendLine(String.Join(",", toRep.ToArray()));
                            sb.AppendLine(Resources.CC_PROMPT);
                            sb.AppendLine(String.Join(",", ccRep.ToArray()));
                            sb.AppendLine(Resources.BCC_PROMPT);
                            sb.AppendLine(String.Join(",", bccRep.ToArray()));

                            // Like the body file, this file gets a GUID name in TempFolder and
                            // Unicode encoding. It is registered for deletion only after it has
                            // been written.
                            MailDistributionListFilePath = Path.Combine(TempFolder, Guid.NewGuid().ToString() + ".txt");
                            using (FileStream stream = new FileStream(MailDistributionListFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                            {
                                StreamWriter writer = new StreamWriter(stream, Encoding.Unicode);
                                writer.Write(sb.ToString());
                                writer.Flush();
                                writer.Close();
                            }
                            tempFiles.Add(MailDistributionListFilePath);
                        }
                        catch
                        {
                            this.MailDistributionListFilePath = String.Empty;
                        }

                        #endregion
                    }
                }
                catch (Exception e)
                {
                    // The error is logged and the method returns false. Because bParsed is already
                    // true, calling DoParser again does not retry.
                    EventLogger.TraceDebug(e);
                    return false;
                }
            }
            // This is reached both after a parse with no errors and when the source file did not
            // exist.
            return true;
        }

        #region IMessageParser 成员

        /// <summary>
        /// Reopens the source .msg and extracts each attachment whose file name is in
        /// separatedAttachments, returning one AttachmentParser per match.
        /// </summary>
        public IEnumerable<IAttachmentParser> GetSeparatedAttachments(ICollection<string> separatedAttachments)
        {
            List<IAttachmentParser> attachments = new List<IAttachmentParser>();
            try
            {
                // A null or empty name list returns an empty collection without opening the file.
                if (separatedAttachments != null && separatedAttachments.Count > 0)
                {
                    using (Message message = new Message(this.mailStorePath))
                    {
                        foreach (IGenericAttachment att in message.AllAttachments)
                        {
                            // The match is on file name only, so when two attachments share a
                            // requested name, both are extracted.
                            if (separatedAttachments.Contains(att.FileName))
                            {
                                AttachmentParser parser = new AttachmentParser(att, this.TempFolder);
                                // The extracted file is registered so that Dispose deletes it.
                                // Callers must finish with the returned parsers before disposing
                                // this object.
                                tempFiles.Add(parser.StorePath);
                                attachments.Add(parser);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On an exception, the parsers created so far are still returned, so the result
                // may hold only some of the requested attachments.
                EventLogger.TraceDebug(e);
            }
            return attachments;
        }

        /// <summary>
        /// Writes a copy of the message that leaves out the attachments named in deleteAttachments
        /// and returns the copy's path. The source file is not changed.
        /// </summary>
        public string SaveMessageFileWithoutDeleteAttachments(ICollection<string> deleteAttachments)
        {
            string filePath = this.mailStorePath;
            try
            {
                if (deleteAttachments != null && deleteAttachments.Count > 0)
                {
                    using (Message message = new Message(this.mailStorePath))
                    {
                        bool[] attachmentActions = null;
                        List<string> deleteList = new List<string>(deleteAttachments);
                        int index = 0;
                        // The flag array has one entry per attachment, in AllAttachments order.
                        // True means keep it, and false means leave it out of the copy. For
                        // example, attachments [a, b, c] with "b" to delete give [true, false,
                        // true].
                        attachmentActions = new bool[message.AllAttachments.Count];
                        foreach (IGenericAttachment att in message.AllAttachments)
                        {
                            attachmentActions[index] = !deleteList.Contains(att.FileName);
                            index++;
                        }
                        // FileMode.CreateNew with a new GUID name means the copy never overwrites
                        // an existing file.
                        filePath = Path.Combine(this.TempFolder, Guid.NewGuid().ToString() + ".msg");
                        using (FileStream outStream = LongFile.Open(filePath, FileMode.CreateNew, FileAccess.Write,FileShare.ReadWrite))
                        {
                            StreamWriter writer = new StreamWriter(outStream, Encoding.Unicode);
                            message.Save(outStream, true, attachmentActions);
                        }
                        tempFiles.Add(filePath);
                    }
                }
            }
            catch (Exception e)
            {
                EventLogger.TraceDebug(e);
            }
            // When deleteAttachments is null or empty, this returns the untouched source path, so
            // callers always get a path to use.
            return filePath;
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Deletes every file in tempFiles, including the source .msg passed to the constructor, so
        /// nothing this object produced should be used after disposal.
        /// </summary>
        public void Dispose()
        {
            foreach (string temp in tempFiles)
            {
                IOUtil.DeleteFile(temp);
            }
            GC.SuppressFinalize(this);
        }

        #endregion
    }


}
