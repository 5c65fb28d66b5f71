/*
 * Turns informational engine messages into status-bar progress. The message type is read as start,
 * page count, step progress or stop, and the text as colon-separated fields; all other messages go
 * to the base proxy. The document name and page count are kept in fields between calls, so a type
 * 2 message must come before the type 1 and 4 messages that relate to it.
 */
using Obnevio.BatchProcessor.Runtime;
using System;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Proxies calls to underlying COM objects.
    /// </summary>
    public class EngineProxyWithProgress : EngineProxy
    {
        /// <summary>
        /// Step codes matched against the second field of a type 4 message.
        /// </summary>
        private const int PdfAnnotationsStep = 0;
        private const int PdfTextStep = 1;
        private const int PdfImageStep = 2;
        int totalPDFPages = 0;
        string docName = string.Empty;

        /// <summary>
        /// Constructs a new instance of <see cref="EngineProxyWithProgress"/>.
        /// </summary>
        /// <param name="progID"></param>
        public EngineProxyWithProgress(string progID)
            : base(progID)
        {
        }

        /// <summary>
        /// Called when a status message is displayed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Message arguments.</param>
        protected override void OnMessage(object sender, MessageArgs e)
        {
            if (e.Message == ComponentModel.Message.Info)
            {
                string[] splitMessage = e.Text.Split(':');
                // Without a status bar, informational messages fall through to the base handler,
                // as do message types the switch does not handle.
                if (BPManager.Instance.StatusBar != null)
                {
                    switch (e.MessageType)
                    {
                        case 2:
                            if (BPManager.Instance.SessionProcessor != null && BPManager.Instance.SessionProcessor.ScanningStats != null)
                                BPManager.Instance.SessionProcessor.ScanningStats.StartImportingEdoc();
                            docName = splitMessage[0];
                            totalPDFPages = 0;
                            BPManager.Instance.StatusBar.StartStatusEvent(string.Format(Resources.GenerateEdoc_OpeningDoc, docName), 0, 1, 1);
                            return;
                        case 1:
                            // TryParse sets the count to 0 when the text is not a number, so later
                            // step bars get a maximum of 0.
                            int.TryParse(splitMessage[0], out totalPDFPages);
                            return;
                        case 4:
                            int currentPage;
                            int currentStep;
                            // For a type 4 message with text 3:1, the page is 3 and the step is 1,
                            // so the Text label is shown with a bar from 0 to totalPDFPages
                            // positioned at 3.
                            if (int.TryParse(splitMessage[0], out currentPage) && int.TryParse(splitMessage[1], out currentStep))
                            {
                                string label;
                                // An unknown step code returns without updating the bar and
                                // without reaching the base handler.
                                if (currentStep == PdfAnnotationsStep)
                                    label = Resources.GenerateEdoc_Annotations;
                                else if (currentStep == PdfTextStep)
                                    label = Resources.GenerateEdoc_Text;
                                else if (currentStep == PdfImageStep)
                                    label = Resources.GenerateEdoc_Images;
                                else
                                    return;
                                label = string.Format(label, docName);
                                BPManager.Instance.StatusBar.StartStatusEvent(label, 0, totalPDFPages, 1);
                                BPManager.Instance.StatusBar.UpdateStatusEvent(null, currentPage);
                            }
                            return;
                        case 3:
                            BPManager.Instance.StatusBar.StopStatusEvent();
                            return;
                    }
                }
            }
            base.OnMessage(sender, e);
        }
    }
}
