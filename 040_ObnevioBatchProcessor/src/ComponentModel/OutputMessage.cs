/*
 * Carries one line of processing output: its text and severity, plus optional details of the
 * process, document, page and document class it concerns. Each constructor fills a different
 * subset of those details. Fields it leaves out keep their defaults: empty strings, empty GUIDs,
 * number -1 and page number 0. Keys arrive as strings and are parsed with the Guid constructor, so
 * a key not in GUID form makes construction throw. Page numbers are one-based; they come from the
 * page's position in its document unless given outright.
 */
using System;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public class OutputMessage
    {
        private OutputMessageType type;
        private int pageNumber;
        /// <summary>
        /// Holds any caller-supplied object; no constructor sets it.
        /// </summary>
        private object tag;
        private string message = String.Empty;
        /// <summary>
        /// -1 marks a message that carries no number, and every constructor without a number
        /// argument leaves it so.
        /// </summary>
        private int number = -1;
        private string process = String.Empty;
        private string documentName = String.Empty;
        private Guid documentKey = Guid.Empty;
        private Guid pageNumberKey = Guid.Empty;
        private string documentClassName = String.Empty;
        private Guid documentClassKey = Guid.Empty;

        /// <summary>
        /// Text and severity only; every detail field keeps its default.
        /// </summary>
        public OutputMessage(string message, OutputMessageType type)
        {
            this.message = message;
            this.type = type;
        }

        /// <summary>
        /// Copies every detail straight from the arguments with no lookup; only Tag and NonFocusing
        /// stay unset.
        /// </summary>
        public OutputMessage(string message, OutputMessageType type, int number, string process, string documentName, Guid documentKey, int pageNumber, Guid pageNumberKey, string documentClassName, Guid documentClassKey)
        {
            this.message = message;
            this.type = type;
            this.number = number;
            this.process = process;
            this.documentName = documentName;
            this.documentKey = documentKey;
            this.pageNumber = pageNumber;
            this.pageNumberKey = pageNumberKey;
            this.documentClassName = documentClassName;
            this.documentClassKey = documentClassKey;
        }

        /// <summary>
        /// A message about a whole document (such as its creation), naming the document and its class.
        /// </summary>
        public OutputMessage(string message, OutputMessageType type, IDocument document)
        {
            this.message = message;
            this.type = type;
            // Reads the name through INamedItem; only the class name is filled, and the class key
            // stays Guid.Empty.
            this.documentName = ((INamedItem)document).Name;
            this.documentKey = new Guid(document.Key);
            this.documentClassName = document.DocumentClassName;
        }

        /// <summary>
        /// A message about a page of a document (such as its addition), naming the document and the
        /// page's number in it.
        /// </summary>
        /// <summary>
        /// A message about a document from the process named.
        /// </summary>
        public OutputMessage(string message, OutputMessageType type, IDocument document, string process)
            : this(message, type, document)
        {
            // Runs after the chained document constructor has filled the document fields, so only
            // the process name is added here.
            this.process = process;
        }

        public OutputMessage(string message, OutputMessageType type, IDocument document, Page page)
            : this(message, type, document)
        {
            ISessionItem pageItem = page;
            // Page numbers count from 1, so a page at index 2 becomes page 3.
            this.pageNumber = document.IndexOf(pageItem) + 1;
            // Page keys must be GUID strings, as document keys.
            this.pageNumberKey = new Guid(pageItem.Key);
        }

        /// <summary>
        /// A numbered message about a whole document: no page details are set, and class and
        /// process are reset to empty.
        /// </summary>
        public OutputMessage(string message, OutputMessageType type, int number, IDocument document)
        {
            this.message = message;
            this.type = type;
            this.number = number;
            this.documentName = document.Name;
            this.documentKey = new Guid(((ISessionItem)document).Key);
            this.documentClassName = String.Empty;
            this.documentClassKey = Guid.Empty;
            this.process = String.Empty;
        }

        public OutputMessage(string message, OutputMessageType type, int number, Page page)
        {
            this.message = message;
            this.type = type;
            this.number = number;

            ISessionItem pageItem = page;
            // Document details come from the page's parent only when that parent is a document;
            // otherwise name and key stay empty and the page number stays 0. The page key is
            // parsed either way, so page must not be null.
            IDocument parentDocument = pageItem.Parent as IDocument;
            if (parentDocument != null)
            {
                this.documentName = parentDocument.Name;
                this.documentKey = new Guid(((ISessionItem)parentDocument).Key);
                this.pageNumber = parentDocument.IndexOf(page) + 1;
            }

            this.process = String.Empty;
            this.pageNumberKey = new Guid(pageItem.Key);
            this.documentClassName = String.Empty;
            this.documentClassKey = Guid.Empty;
        }

        public OutputMessage(string message, OutputMessageType type, int number, string process, IDocument document, Page page)
        {
            this.message = message;
            this.type = type;
            this.number = number;
            this.process = process;

            ISessionItem pageItem = page;
            // The document argument is applied first, so it stands only when the page has no
            // parent document.
            if (document != null)
            {
                this.documentName = document.Name;
                this.documentKey = new Guid(((ISessionItem)document).Key);
            }

            if (pageItem != null && pageItem.Parent != null)
            {
                // A page whose parent is a document overrides the name and key taken from the
                // document argument, so the page's own parent wins when both are given.
                IDocument parentDocument = pageItem.Parent as IDocument;
                if (parentDocument != null)
                {
                    this.documentName = parentDocument.Name;
                    this.documentKey = new Guid(((ISessionItem)parentDocument).Key);
                    this.pageNumber = parentDocument.IndexOf(page) + 1;
                }
            }

            // A null page leaves the page key empty and the page number 0 instead of failing on
            // its key.
            if (pageItem != null)
                this.pageNumberKey = new Guid(pageItem.Key);
            else
                this.pageNumberKey = Guid.Empty;

            this.documentClassName = String.Empty;
            this.documentClassKey = Guid.Empty;
        }

        /// <summary>
        /// Unlike the previous overload, the page number is taken as given and the page's parent is
        /// never consulted.
        /// </summary>
        public OutputMessage(string message, OutputMessageType type, int number, string process, IDocument document, Page page, int pageNumber)
        {
            this.message = message;
            this.type = type;
            this.number = number;
            this.process = process;

            ISessionItem pageItem = page;
            if (document != null)
            {
                this.documentName = document.Name;
                this.documentKey = new Guid(((ISessionItem)document).Key);
            }

            this.pageNumber = pageNumber;

            if (pageItem != null)
                this.pageNumberKey = new Guid(pageItem.Key);
            else
                this.pageNumberKey = Guid.Empty;

            this.documentClassName = String.Empty;
            this.documentClassKey = Guid.Empty;
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public OutputMessageType Type
        {
            get { return type; }
            set { type = value; }
        }

        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        public string Process
        {
            get { return process; }
            set { process = value; }
        }

        public string DocumentName
        {
            get { return documentName; }
            set { documentName = value; }
        }

        public Guid DocumentKey
        {
            get { return documentKey; }
            set { documentKey = value; }
        }

        public int PageNumber
        {
            get { return pageNumber; }
            set { pageNumber = value; }
        }

        public Guid PageNumberKey
        {
            get { return pageNumberKey; }
            set { pageNumberKey = value; }
        }

        public string DocumentClassName
        {
            get { return documentClassName; }
            set { documentClassName = value; }
        }

        public Guid DocumentClassKey
        {
            get { return documentClassKey; }
            set { documentClassKey = value; }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// When set, showing the message does not bring the output window forward.
        /// </summary>
        public bool NonFocusing { get; set; }
    }

}
