using System;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.QuickFields.Scripting
{
    /// <summary>Document.Created: the new document's XML, which the script may change; cancelling drops the document.</summary>
    public class DocumentCreatedArgs : EventArgs, ICancelableXmlScriptEvent
    {
        public DocumentCreatedArgs(string xml)
        {
            Xml = xml;
        }

        public string Xml { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>Page.Created: the new page's XML, which the script may change; cancelling drops the page.</summary>
    public class PageCreatedArgs : EventArgs, ICancelableXmlScriptEvent
    {
        public PageCreatedArgs(string xml)
        {
            Xml = xml;
        }

        public string Xml { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Page.Identified.Before: the page's XML and the number of pages the current document has;
    /// cancelling keeps the page from being identified (it starts cancelled when it would not be).
    /// </summary>
    public class BeforePageIdentifiedArgs : EventArgs, ICancelableXmlScriptEvent
    {
        public BeforePageIdentifiedArgs(string xml, bool shouldIdentifyPage, int documentPageCount)
        {
            Xml = xml;
            Cancel = !shouldIdentifyPage;
            DocumentPageCount = documentPageCount;
        }

        public string Xml { get; set; }

        public bool Cancel { get; set; }

        public int DocumentPageCount { get; private set; }
    }

    /// <summary>Document.Processed.After: the processed document; cancelling keeps it from being sent at once.</summary>
    public class AfterDocumentProcessedArgs : EventArgs, ICancelableScriptEvent
    {
        public AfterDocumentProcessedArgs(IDocument document)
        {
            Document = document;
        }

        public IDocument Document { get; private set; }

        public bool Cancel { get; set; }
    }

    /// <summary>Page.Processed.After: the document of the processed page; the result says whether the page ends the document.</summary>
    public class AfterPageProcessedArgs : EventArgs, IResultScriptEvent<bool>
    {
        public AfterPageProcessedArgs(IDocument document, bool isEndOfDocument)
        {
            Document = document;
            Result = isEndOfDocument;
        }

        public IDocument Document { get; private set; }

        public bool Result { get; set; }
    }

    /// <summary>Document.Identified: the identified document; the result is the document that takes its place (itself unless the script changes it).</summary>
    public class DocumentIdentifiedArgs : EventArgs, IResultScriptEvent<object>
    {
        public DocumentIdentifiedArgs(IDocument document)
        {
            Document = document;
            Result = document;
        }

        public IDocument Document { get; private set; }

        public object Result { get; set; }
    }

    /// <summary>Document.Unidentified: the unidentified document; the result is the document that takes its place (itself unless the script changes it).</summary>
    public class DocumentUnidentifiedArgs : EventArgs, IResultScriptEvent<object>
    {
        public DocumentUnidentifiedArgs(IDocument document)
        {
            Document = document;
            Result = document;
        }

        public IDocument Document { get; private set; }

        public object Result { get; set; }
    }

    /// <summary>Document.Stored.Before: the document about to be stored; cancelling keeps it from being stored.</summary>
    public class BeforeDocumentStoredArgs : EventArgs, ICancelableScriptEvent
    {
        public BeforeDocumentStoredArgs(IDocument document)
        {
            Document = document;
        }

        public IDocument Document { get; private set; }

        public bool Cancel { get; set; }
    }

    /// <summary>Document.Store.Finished: the stored document and how its storing went.</summary>
    public class DocumentStoredArgs : EventArgs
    {
        public DocumentStoredArgs(IDocument document, StoreDocumentResult result)
        {
            Document = document;
            Result = result;
        }

        public IDocument Document { get; private set; }

        public StoreDocumentResult Result { get; private set; }
    }
}
