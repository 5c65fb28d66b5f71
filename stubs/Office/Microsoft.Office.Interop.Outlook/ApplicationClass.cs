// Stand-in for the Office object model (Microsoft.Office.Interop.Outlook): ApplicationClass is a plain working
// stand-in for Outlook itself: one mail folder of e-mails, an explorer selection and an inspector. SaveAs writes the
// e-mail as a .msg with the served MsgKit (or as plain text headers and body); an e-mail read from a .msg file (with the
// served MsgReader, attachments included) is saved as that file. No rendering, no mail transport.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    public class ApplicationClass : Application, NameSpace, MAPIFolder, Explorer, Selection
    {
        private InspectorClass inspector;

        public event ApplicationEvents_11_QuitEventHandler Quit;

        public string Name { get { return "Outlook"; } }
        public string Version { get { return "16.0"; } }
        public NameSpace Session { get { return this; } }

        /// <summary>The e-mails of the stand-in's one folder.</summary>
        public List<MailItemClass> Inbox { get; } = new List<MailItemClass>();

        /// <summary>The e-mails selected in the explorer.</summary>
        public List<object> Selected { get; } = new List<object>();

        public Explorer ActiveExplorer()
        {
            return this;
        }

        public Inspector ActiveInspector()
        {
            return inspector;
        }

        public object ActiveWindow()
        {
            return (object)inspector ?? this;
        }

        /// <summary>Opens an item in an inspector window (what Display does).</summary>
        public void Show(object item)
        {
            inspector = new InspectorClass(item);
        }

        /// <summary>Ends Outlook: raises Quit.</summary>
        public void Exit()
        {
            Quit?.Invoke();
        }

        MAPIFolder NameSpace.PickFolder() { return this; }
        string MAPIFolder.Name { get { return "Inbox"; } }
        string MAPIFolder.FullFolderPath { get { return "\\\\" + Environment.UserName + "\\Inbox"; } }
        string Explorer.Caption { get { return "Inbox - Outlook"; } }
        Selection Explorer.Selection { get { return this; } }
        int Selection.Count { get { return Selected.Count; } }
        object Selection.this[object Index] { get { return Selected[Convert.ToInt32(Index) - 1]; } }
        IEnumerator IEnumerable.GetEnumerator() { return Selected.ToList().GetEnumerator(); }
    }

    internal class InspectorClass : Inspector
    {
        public InspectorClass(object item)
        {
            CurrentItem = item;
        }

        public string Caption { get { return (CurrentItem as MailItem)?.Subject + " - Message"; } }
        public object CurrentItem { get; }
        public OlEditorType EditorType { get { return OlEditorType.olEditorText; } }
        public object WordEditor { get { return null; } }
    }

    /// <summary>A stand-in e-mail: subject, sender, recipients, body and attached files.</summary>
    public class MailItemClass : MailItem, Attachments
    {
        private readonly ApplicationClass application;
        private readonly List<AttachmentClass> attachments = new List<AttachmentClass>();

        public MailItemClass(ApplicationClass application)
        {
            this.application = application;
        }

        /// <summary>An e-mail read from a saved .msg file, which SaveAs writes out again as a .msg.</summary>
        public MailItemClass(ApplicationClass application, string msgFile) : this(application)
        {
            using (MsgReader.Outlook.Storage.Message message = new MsgReader.Outlook.Storage.Message(msgFile, FileAccess.Read))
            {
                Subject = message.Subject;
                SenderName = message.Sender?.DisplayName;
                To = message.GetEmailRecipients(MsgReader.Outlook.RecipientType.To, false, false);
                Body = message.BodyText;
                ReceivedTime = message.ReceivedOn?.LocalDateTime ?? ReceivedTime;
                foreach (object attached in message.Attachments)
                {
                    if (attached is MsgReader.Outlook.Storage.Attachment file)
                        attachments.Add(new AttachmentClass(file.FileName, file.Data));
                    else
                    {
                        MsgReader.Outlook.Storage.Message mail = (MsgReader.Outlook.Storage.Message)attached;
                        using (MemoryStream content = new MemoryStream())
                        {
                            mail.Save(content);
                            attachments.Add(new AttachmentClass(mail.FileName, content.ToArray()));
                        }
                    }
                }
            }
            MsgFile = msgFile;
        }

        /// <summary>The .msg file the e-mail was read from, if any.</summary>
        public string MsgFile { get; }

        public string Subject { get; set; }
        public string SenderName { get; set; }
        public string To { get; set; }
        public string Body { get; set; }
        public DateTime ReceivedTime { get; set; } = DateTime.Now;
        public Attachments Attachments { get { return this; } }

        /// <summary>
        /// Writes the e-mail: as a .msg (with the served MsgKit; an e-mail read from a .msg file: that file) its subject,
        /// sender, recipients, body, time (as sent and received) and attached files; else as text: headers, a blank line, the
        /// body, then the attachment names.
        /// </summary>
        public void SaveAs(string Path, object Type)
        {
            if (Type is OlSaveAsType saveAs && (saveAs == OlSaveAsType.olMSG || saveAs == OlSaveAsType.olMSGUnicode))
            {
                if (MsgFile != null)
                {
                    File.Copy(MsgFile, Path, true);
                    return;
                }
                using (MsgKit.Email email = new MsgKit.Email(new MsgKit.Sender(SenderName, SenderName), Subject))
                {
                    foreach (string recipient in (To ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        email.Recipients.AddTo(recipient.Trim(), recipient.Trim());
                    email.BodyText = Body;
                    email.SentOn = ReceivedTime;
                    email.ReceivedOn = ReceivedTime;
                    foreach (AttachmentClass attachment in attachments)
                        email.Attachments.Add(new MemoryStream(attachment.Content), attachment.FileName);
                    email.Save(Path);
                }
                return;
            }
            StringBuilder text = new StringBuilder();
            text.Append("From: ").Append(SenderName).Append("\r\n");
            text.Append("To: ").Append(To).Append("\r\n");
            text.Append("Subject: ").Append(Subject).Append("\r\n");
            text.Append("Date: ").Append(ReceivedTime.ToString("r")).Append("\r\n\r\n");
            text.Append(Body).Append("\r\n");
            foreach (AttachmentClass attachment in attachments)
                text.Append("Attachment: ").Append(attachment.FileName).Append("\r\n");
            File.WriteAllText(Path, text.ToString(), new UTF8Encoding(false));
        }

        public void Display(object Modal)
        {
            application.Show(this);
        }

        int Attachments.Count { get { return attachments.Count; } }
        Attachment Attachments.this[object Index] { get { return attachments[Convert.ToInt32(Index) - 1]; } }
        IEnumerator IEnumerable.GetEnumerator() { return attachments.ToList().GetEnumerator(); }

        Attachment Attachments.Add(object Source, object Type, object Position, object DisplayName)
        {
            AttachmentClass attachment = new AttachmentClass((string)Source, DisplayName as string);
            attachments.Add(attachment);
            return attachment;
        }
    }

    /// <summary>An attached file, copied when the e-mail takes it.</summary>
    internal class AttachmentClass : Attachment
    {
        public AttachmentClass(string source, string displayName)
        {
            Content = File.ReadAllBytes(source);
            FileName = Path.GetFileName(source);
            DisplayName = string.IsNullOrEmpty(displayName) ? FileName : displayName;
        }

        /// <summary>An attached file of a saved e-mail.</summary>
        public AttachmentClass(string fileName, byte[] content)
        {
            Content = content;
            FileName = fileName;
            DisplayName = fileName;
        }

        public byte[] Content { get; }

        public string FileName { get; }
        public string DisplayName { get; set; }
        public OlAttachmentType Type { get { return OlAttachmentType.olByValue; } }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, Content);
        }
    }
}
