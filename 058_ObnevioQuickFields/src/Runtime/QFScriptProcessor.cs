/*
 * Passes documents and pages through user scripts at fixed processing events, using the shared
 * QFManager.Instance.ScriptManager. Each Run method does nothing beyond returning its input
 * unchanged when HasScripts is false. Otherwise it creates the event argument object for an event
 * id through CreateScriptEventArg, seeds it where needed, and invokes the script through
 * InvokeScript. It then reads back Cancel, Xml or Result to decide what the caller gets. Document
 * creation also runs the page-created script over every page in the document XML and rewrites the
 * XML when a page changed or was dropped.
 */
using System;
using System.IO;
using System.Xml;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Scripting;

namespace Obnevio.QuickFields.Runtime
{
    internal class QFScriptProcessor
    {
        public QFScriptProcessor()
        {

        }

        /// <summary>
        /// Returns false only when the Document.Created script cancels. Otherwise it returns true,
        /// with newDocumentXml holding the script's XML, or a re-serialized copy when page scripts
        /// changed or removed pages. Cancelling a single page drops that page but never cancels the
        /// document.
        /// </summary>
        public bool RunCreateDocumentScript(string documentXml, out string newDocumentXml)
        {
            // Seeded with the input so the out value is valid on every return path, including when
            // no scripts exist.
            newDocumentXml = documentXml;
            if (QFManager.Instance.HasScripts)
            {
                var scriptData = CreateScriptEventArg<ICancelableXmlScriptEvent>("Document.Created", documentXml);
                scriptData.Cancel = false;
                InvokeScript("Document.Created", scriptData);
                if (!scriptData.Cancel)
                {
                    newDocumentXml = scriptData.Xml;

                    var newDocument = new XmlDocument();
                    newDocument.LoadXml(newDocumentXml);

                    // GetElementsByTagName searches all descendants, so the first element named
                    // Pages anywhere in the document is used. With no Pages element, the script's
                    // document XML is returned as is.
                    var pagesNodes = newDocument.GetElementsByTagName("Pages");
                    var pagesNode = (pagesNodes.Count > 0) ? pagesNodes[0] : null;

                    bool updated = false;
                    if (pagesNode != null)
                    {
                        XmlElement pageElement;
                        System.Collections.Generic.List<XmlNode> nodesToDelete = null;

                        // Each child of Pages is treated as a page element and given its own
                        // Page.Created script call with that element's outer XML.
                        foreach (XmlElement childNode in pagesNode.ChildNodes)
                        {
                            pageElement = childNode;

                            var pageScriptData = CreateScriptEventArg<ICancelableXmlScriptEvent>("Page.Created", pageElement.OuterXml);
                            pageScriptData.Cancel = false;
                            InvokeScript("Page.Created", pageScriptData);
                            if (!pageScriptData.Cancel)
                            {
                                //TFS #139376: Ignore any changes in the root node. Attempting to replace the entire content of the Page node, such as pageElement.InnerXml = pageScriptData.Xml, can cause unexpected behavior.
                                using (var strReader = new StringReader(pageScriptData.Xml))
                                using (var reader = XmlReader.Create(strReader))
                                {
                                    // Only the inner content of the first Page element in the
                                    // script's result is taken, so attribute changes on the page
                                    // root are dropped. A string comparison avoids rewriting pages
                                    // the script left unchanged.
                                    reader.ReadToFollowing("Page");
                                    string pageInnerXml = reader.ReadInnerXml();
                                    if (pageInnerXml != pageElement.InnerXml)
                                    {
                                        pageElement.InnerXml = pageInnerXml;
                                        updated = true;
                                    }
                                }
                            }
                            else
                            {
                                // Cancelled pages are collected and removed after the loop,
                                // because removing them while enumerating the live ChildNodes
                                // collection would disturb the enumeration. Example: with three
                                // pages and the second cancelled, two pages remain and updated is
                                // set.
                                if (nodesToDelete == null)
                                    nodesToDelete = new System.Collections.Generic.List<XmlNode>();

                                nodesToDelete.Add(pageElement);
                            }
                        }

                        if (nodesToDelete != null)
                        {
                            updated = true;

                            foreach (var node in nodesToDelete)
                                pagesNode.RemoveChild(node);
                        }

                        // The document is rebuilt only when something changed, and it is written
                        // without an XML declaration.
                        if (updated)
                        {
                            using (var stringWriter = new StringWriter())
                            {
                                var settings = new XmlWriterSettings();
                                settings.OmitXmlDeclaration = true;
                                using (var xmlTextWriter = XmlWriter.Create(stringWriter, settings))
                                {
                                    newDocument.Save(xmlTextWriter);
                                }
                                newDocumentXml = stringWriter.ToString();
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Single-page form of the Page.Created call. Unlike the document path, the script's XML is
        /// returned whole, root included, and false means the script cancelled the page.
        /// </summary>
        public bool RunCreatePageScript(string pageXml, out string newPageXml)
        {
            newPageXml = pageXml;
            if (QFManager.Instance.HasScripts)
            {
                var scriptData = CreateScriptEventArg<ICancelableXmlScriptEvent>("Page.Created", pageXml);
                scriptData.Cancel = false;
                InvokeScript("Page.Created", scriptData);
                if (!scriptData.Cancel)
                {
                    newPageXml = scriptData.Xml;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends the page XML, the identify flag and the current document's page count (0 when
        /// there is no document) to the script. It then copies the script's Cancel and Xml back
        /// into args for the caller.
        /// </summary>
        public void RunShouldIdentifyPageScript(IDocument currentScanDocument, bool shouldIdentifyPage, CancelEventArgs<string> args)
        {
            if (QFManager.Instance.HasScripts)
            {
                var scriptData = CreateScriptEventArg<ICancelableXmlScriptEvent>(
                  "Page.Identified.Before", args.Value, shouldIdentifyPage, (currentScanDocument == null) ? 0 : ((System.Collections.Generic.ICollection<Page>)currentScanDocument).Count);
                InvokeScript("Page.Identified.Before", scriptData);
                args.Cancel = scriptData.Cancel;
                args.Value = scriptData.Xml;
            }
        }

        /// <summary>
        /// Cancel is seeded with the caller's value so a script can either keep or flip it. With no
        /// scripts the caller's value comes straight back.
        /// </summary>
        public bool RunAfterDocumentProcessedScript(IDocument documentProcessed, bool cancelSendImmediately)
        {
            if (QFManager.Instance.HasScripts)
            {
                var scriptData = CreateScriptEventArg<ICancelableScriptEvent>(
                  "Document.Processed.After", documentProcessed);
                scriptData.Cancel = cancelSendImmediately;
                InvokeScript("Document.Processed.After", scriptData);
                return scriptData.Cancel;
            }

            return cancelSendImmediately;
        }

        /// <summary>
        /// The script's Result replaces the end-of-document flag, so a script can end or continue
        /// the current document.
        /// </summary>
        public bool RunAfterPageProcessedScript(IDocument document, bool isEndOfDocument)
        {
            if (QFManager.Instance.HasScripts)
            {
                var scriptData = CreateScriptEventArg<IResultScriptEvent<bool>>(
                  "Page.Processed.After", document, isEndOfDocument);
                InvokeScript("Page.Processed.After", scriptData);
                isEndOfDocument = scriptData.Result;
            }

            return isEndOfDocument;
        }

        /// <summary>
        /// Runs Document.Unidentified first and re-checks IsIdentified afterwards. A document the
        /// script identifies therefore also goes through Document.Identified in the same call. A
        /// script that returns null removes the document, and null is returned.
        /// </summary>
        public QFDocument RunDocumentAddedScripts(QFDocument document)
        {
            if (document != null && QFManager.Instance.HasScripts)
            {
                if (!document.IsIdentified)
                {
                    var unidentifiedDocumentScript = CreateScriptEventArg<IResultScriptEvent<object>>(
                      "Document.Unidentified", document);
                    InvokeScript("Document.Unidentified", unidentifiedDocumentScript);
                    document = (QFDocument)unidentifiedDocumentScript.Result;
                }

                if (document != null && document.IsIdentified)
                {
                    var identifiedDocumentScript = CreateScriptEventArg<IResultScriptEvent<object>>(
                      "Document.Identified", document);
                    InvokeScript("Document.Identified", identifiedDocumentScript);
                    document = (QFDocument)identifiedDocumentScript.Result;
                }
            }

            return document;
        }

        /// <summary>
        /// Notification only: nothing is read back from the script.
        /// </summary>
        public void RunAfterDocumentStoredScript(IDocument document, StoreDocumentResult result)
        {
            if (QFManager.Instance.HasScripts)
            {
                var scriptData = CreateScriptEventArg<object>(
                  "Document.Store.Finished", document, result);
                InvokeScript("Document.Store.Finished", scriptData);
            }
        }

        /// <summary>
        /// Returns true to go ahead with storing, which is the inverse of the script's Cancel.
        /// </summary>
        public bool RunBeforeDocumentStoredScript(IDocument document)
        {
            if (QFManager.Instance.HasScripts)
            {
                var scriptData = CreateScriptEventArg<ICancelableScriptEvent>(
                  "Document.Stored.Before", document);
                scriptData.Cancel = false;
                InvokeScript("Document.Stored.Before", scriptData);
                return !scriptData.Cancel;
            }

            return true;
        }

        /// <summary>
        /// The event argument object is passed as the sole element of args.
        /// </summary>
        private void InvokeScript(string eventId, params object[] args)
        {
            QFManager.Instance.ScriptManager.InvokeScript(eventId, args);
        }

        private T CreateScriptEventArg<T>(string scriptId, params object[] initializationArguments)
        {
            return QFManager.Instance.ScriptManager.CreateSessionEventArg<T>(scriptId, initializationArguments);
        }
    }
}
