// The half of OutlookOperationBase that writes into an e-mail's body: repository documents attached as links
// (Web Access addresses) go in as hyperlinks at the cursor of the mail's Word editor, or, without one, as lines
// at the end of the e-mail's text.
using System;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin
{
    abstract partial class OutlookOperationBase
    {
        private void InsertTextToEmailBody(Microsoft.Office.Interop.Word.Document objDoc, object item, AttachmentHyperlinkItem[] attHyperLinks)
        {
            if (objDoc != null)
            {
                Microsoft.Office.Interop.Word.Range range = objDoc.ActiveWindow.Selection.Range;
                object missing = Type.Missing;
                foreach (AttachmentHyperlinkItem link in attHyperLinks)
                {
                    object address = link.Address;
                    object text = link.Name;
                    objDoc.Hyperlinks.Add(range, ref address, ref missing, ref missing, ref text, ref missing);
                    range = objDoc.ActiveWindow.Selection.Range;
                    range.Text = Environment.NewLine;
                    range = objDoc.ActiveWindow.Selection.Range;
                }
                return;
            }

            MailItem mail = item as MailItem;
            if (mail != null)
            {
                StringBuilder body = new StringBuilder(mail.Body);
                foreach (AttachmentHyperlinkItem link in attHyperLinks)
                {
                    body.AppendLine().Append(link.Name).Append(": ").Append(link.Address);
                }
                mail.Body = body.ToString();
            }
        }
    }
}
