using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Xml;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Searches documents that were stored within the storage directory.
    /// </summary>
    public class QFDocumentFinder : IDocumentFinder
    {
        private List<DocumentSearchResult> searchResults;
        private List<string> filesToSearch;
        private const string imageFileNodeName = "ImageFile";
        private const string textFileNodeName = "TextFile";
        private string storageDirectory;

        //these xpath expressions are used to refer to individual elements or to collections of elements within a .bxd document.
        private XPathExpression documentNameExpression = XPathExpression.Compile("qf:Document/@Name");
        private XPathExpression folderPathExpression = XPathExpression.Compile("qf:Document/qf:DocumentProperties/qf:Folder/qf:Path");
        private XPathExpression fieldsExpression = XPathExpression.Compile("qf:Document/qf:DocumentProperties/qf:Fields/qf:Field/qf:Value");
        private XPathExpression tokensExpression = XPathExpression.Compile("qf:Document/qf:TokenManager/qf:Token");
        private XPathExpression pageCountExpression = XPathExpression.Compile("qf:Document/qf:Pages/@Count");
        private XPathExpression documentClassExpression = XPathExpression.Compile("qf:Document/@DocumentClass");
        private XPathExpression hasTextOrImagesExpression = XPathExpression.Compile("qf:Document/qf:Pages/qf:Page/qf:ImageFile | qf:Document/qf:Pages/qf:Page/qf:TextFile");
        private XPathExpression isElectronicExpression = XPathExpression.Compile("qf:Document/@Electronic");

        /// <summary>
        /// Creates a QFDocumentFinder
        /// </summary>
        /// <param name="storageDirectory">The directory where QuickFields documents are being stored.</param>
        public QFDocumentFinder(string storageDirectory)
        {
            this.storageDirectory = storageDirectory;
            this.filesToSearch = new List<string>();
            this.filesToSearch.Add("*.bxd");
        }

        /// <summary>
        /// The results of the most recent search.
        /// </summary>
        protected virtual IList<DocumentSearchResult> SearchResults
        {
            get
            {
                if (this.searchResults == null)
                {
                    this.searchResults = new List<DocumentSearchResult>();
                }
                return this.searchResults;
            }
        }

        /// <summary>
        /// Gets or sets the directory where QuickFields documents are stored.
        /// </summary>
        public string StorageDirectory
        {
            set
            {
                this.storageDirectory = value;
            }
            get
            {
                return this.storageDirectory;
            }
        }

        /// <summary>
        /// Gets the number of results that were found in the most recent search.
        /// </summary>
        public int ResultsCount
        {
            get
            {
                return this.SearchResults.Count;
            }
        }

        /// <summary>
        /// Gets whether or not the search has completed. This property will always return true.
        /// </summary>
        public bool IsSearchComplete
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Executes the search for documents that match the criteria specified. The search will be performend using C#'s FILE/REGEX intrinsic functions.
        /// </summary>
        /// <param name="searchText">The text to search with.</param>
        /// <param name="options">When the search should be performed.</param>
        public bool FindDocuments(string searchText, DocumentSearchOption options)
        {
            // The "*.txt" pattern stays in filesToSearch between calls, so it is added or removed
            // here to match the current options; adding it twice would not happen because of this
            // check.
            bool searchTexts = this.filesToSearch.Contains("*.txt");
            if ((options & DocumentSearchOption.SearchText) == DocumentSearchOption.SearchText)
            {
                if (!searchTexts)
                {
                    this.filesToSearch.Add("*.txt");
                }
            }
            else
            {
                if (searchTexts)
                {
                    this.filesToSearch.Remove("*.txt");
                }
            }

            // Results from the previous call are dropped first, so a search that finds nothing
            // leaves ResultsCount at zero.
            this.SearchResults.Clear();

            ReadOnlyCollection<String> resultFiles;

            // FindInFiles is case-insensitive here and searches every subdirectory, returning
            // every .bxd and, when text search is on, every .txt whose raw content holds
            // searchText.
            resultFiles = FileSystem.FindInFiles(this.storageDirectory, searchText, true, Microsoft.VisualBasic.FileIO.SearchOption.SearchAllSubDirectories, this.filesToSearch.ToArray());

            this.ProcessResults(resultFiles, options, searchText);

            return true;
        }

        /// <summary>
        /// Gets the search result at the specified location.
        /// </summary>
        /// <param name="index">The index of the result to retrieve.</param>
        /// <returns></returns>
        public DocumentSearchResult GetResult(int index)
        {
            // An index out of range returns null rather than throwing.
            if (index >= 0 && index < this.SearchResults.Count)
            {
                return this.SearchResults[index];
            }
            return null;
        }

        /// <summary>
        /// Clears the most recent search results.
        /// </summary>
        public void ClearResults()
        {
            this.SearchResults.Clear();
        }

        /// <summary>
        /// Processes the results of the search to determine which .bxds should be loaded in the result sets.  
        /// </summary>
        /// <param name="resultFiles">The results of the initial search with FILE/REGEX</param>
        /// <param name="options">When the search should be performed.</param>
        /// <param name="searchText">The text to search with.</param>
        private void ProcessResults(ReadOnlyCollection<String> resultFiles, DocumentSearchOption options, string searchText)
        {
            // An empty file list means no .bxd or .txt held the text, so no document can match.
            if (resultFiles.Count <= 0)
            {
                return;
            }

            bool searchFields = (options & DocumentSearchOption.SearchFields) == DocumentSearchOption.SearchFields;
            bool searchTokens = (options & DocumentSearchOption.SearchTokens) == DocumentSearchOption.SearchTokens;
            bool searchTexts = (options & DocumentSearchOption.SearchText) == DocumentSearchOption.SearchText;
            bool searchPaths = (options & DocumentSearchOption.SearchPath) == DocumentSearchOption.SearchPath;

            //we need to convert all txts to uppercase, COT62850
            List<string> textFilePaths = null;
            // keyFilePaths records the .bxd files already added in the first pass, so the second
            // pass does not add them again.
            List<string> keyFilePaths = searchTexts ? new List<string>() : null;
            if (searchTexts)
            {
                foreach (string resultFile in resultFiles)
                {
                    // Text-file paths are uppercased so they compare equal to the uppercased
                    // TextFile values read from each .bxd in CheckDocumentForTextFile.
                    if (resultFile.EndsWith(".txt", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (textFilePaths == null)
                        {
                            textFilePaths = new List<string>();
                        }
                        textFilePaths.Add(resultFile.ToUpper());
                    }
                }
            }

            //look through all of the .bxd files that contain some portion of what was searched
            foreach (string resultFile in resultFiles)
            {
                // Only .bxd hits are parsed in this pass; .txt hits are matched back to their
                // owning .bxd through textFilePaths.
                if (!resultFile.EndsWith(".txt", StringComparison.InvariantCultureIgnoreCase))
                {
                    XPathDocument filix = new XPathDocument(resultFile);
                    XPathNavigator fileix = filix.CreateNavigator();

                    //establish a name space for queried documents
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(fileix.NameTable);

                    //establish the default name space
                    nsmgr.AddNamespace("qf", string.Empty);

                    // Expressions are bound only when their option is set; an unbound qf: prefix
                    // would make Select throw, so evaluation below is guarded by the same flags.
                    if (searchPaths)
                    {
                        this.documentNameExpression.SetContext(nsmgr);
                        this.folderPathExpression.SetContext(nsmgr);
                    }
                    this.isElectronicExpression.SetContext(nsmgr);
                    this.pageCountExpression.SetContext(nsmgr);
                    this.hasTextOrImagesExpression.SetContext(nsmgr);
                    this.documentClassExpression.SetContext(nsmgr);

                    if (searchFields)
                    {
                        this.fieldsExpression.SetContext(nsmgr);
                    }
                    if (searchTokens)
                    {
                        this.tokensExpression.SetContext(nsmgr);
                    }

                    string documentName = null;
                    string folderName = null;

                    bool foundSomething = false;

                    // Short-circuiting stops at the first match, so documentName or folderName
                    // stays null when an earlier test matched or the path test was skipped;
                    // GatherData then reads the value itself.
                    if (searchPaths && EvaluateExpression(this.documentNameExpression, fileix, searchText, out documentName)
                    || searchPaths && EvaluateExpression(this.folderPathExpression, fileix, searchText, out folderName)
                    || searchFields && EvaluateExpression(this.fieldsExpression, fileix, searchText)
                    || searchTokens && EvaluateExpression(this.tokensExpression, fileix, searchText))
                    {
                        foundSomething = true;
                    }

                    // This runs even when a field or token already matched, so the text file this
                    // document owns is removed from textFilePaths and the second pass does not
                    // look for it.
                    if (searchTexts && CheckDocumentForTextFile(fileix, textFilePaths))
                    {
                        foundSomething = true;
                    }

                    //if we're over here that means that some section of this document matched what we searched for.
                    if (foundSomething)
                    {
                        if (searchTexts)
                        {
                            keyFilePaths.Add(resultFile);
                        }

                        DocumentSearchResult result = this.GatherData(fileix, documentName, folderName);
                        result.DocumentStorageId = this.GetDocumentIdFromPath(resultFile);
                        this.SearchResults.Add(result);
                    }
                }
            }

            // Text files that no .bxd from the first pass claimed remain in textFilePaths; their
            // owners are found only by scanning every .bxd in the storage directory.
            if (searchTexts && textFilePaths != null && textFilePaths.Count > 0)
            {
                //need to search for just text files, because FindInFile was not able to find the ocrs
                string[] docsInStorageDir = System.IO.Directory.GetFiles(storageDirectory, "*.bxd", System.IO.SearchOption.AllDirectories);
                foreach (string docPath in docsInStorageDir)
                {
                    // A document already added in the first pass is skipped and removed from
                    // keyFilePaths, which shortens later Contains checks.
                    if (keyFilePaths != null && keyFilePaths.Contains(docPath))
                    {
                        keyFilePaths.Remove(docPath);
                        continue;
                    }
                    XPathDocument filix = new XPathDocument(docPath);
                    XPathNavigator fileix = filix.CreateNavigator();

                    //establish a name space for queried documents
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(fileix.NameTable);

                    //establish the default name space
                    nsmgr.AddNamespace("qf", string.Empty);

                    this.documentNameExpression.SetContext(nsmgr);
                    this.folderPathExpression.SetContext(nsmgr);
                    this.isElectronicExpression.SetContext(nsmgr);
                    this.pageCountExpression.SetContext(nsmgr);
                    this.hasTextOrImagesExpression.SetContext(nsmgr);
                    this.documentClassExpression.SetContext(nsmgr);
                    if (CheckDocumentForTextFile(fileix, textFilePaths))
                    {
                        DocumentSearchResult result = this.GatherData(fileix, null, null);
                        result.DocumentStorageId = this.GetDocumentIdFromPath(docPath);
                        this.SearchResults.Add(result);
                    }

                    //Once textFilePaths is empty, we'll have all the data we need
                    if (textFilePaths.Count == 0)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Determines if there is a match between what the search expression of the xml gives and the string that was searched for.
        /// </summary>
        /// <param name="expression">XPath expression that will be evaluated.</param>
        /// <param name="navigator">The xml document as represented by the XPathNavigator.</param>
        /// <param name="searchText">The string that was searched for.</param>
        /// <returns>True if there is a match; otherwise, false.</returns>
        private bool EvaluateExpression(XPathExpression expression, XPathNavigator navigator, string searchText)
        {
            string searchResult = string.Empty;
            return this.EvaluateExpression(expression, navigator, searchText, out searchResult);
        }

        /// <summary>
        /// Determines if there is a match between what the search expression of the xml gives and the string that was searched for.
        /// </summary>
        /// <param name="expression">XPath expression that will be evaluated.</param>
        /// <param name="navigator">The xml document as represented by the XPathNavigator.</param>
        /// <param name="searchText">The string that was searched for.</param>
        /// <param name="searchResult">The result of the expression.</param>
        /// <returns>True if there is a match; otherwise, false.</returns>
        private bool EvaluateExpression(XPathExpression expression, XPathNavigator navigator, string searchText, out string searchResult)
        {
            searchResult = null;
            // Any non-node-set expression is treated as no match.
            if (expression.ReturnType == XPathResultType.NodeSet)
            {
                XPathNodeIterator nodes = navigator.Select(expression);
                while (nodes.MoveNext())
                {
                    // searchResult holds the last node checked, so on a match it is the matching
                    // value, and with no match it is the last value seen, or null if nothing was
                    // selected.
                    searchResult = nodes.Current.ToString();
                    //this will cause the searching to be case insensitive. this may cause problems in instances where the locale is weird
                    if (this.Compare(searchResult, searchText))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if the input contains the search, ignoring case.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <param name="search">The string to match.</param>
        /// <returns>True if found; otherwise, false.</returns>
        private bool Compare(string input, string search)
        {
            // The search text is escaped so characters such as '.' or '*' match literally; for
            // example, "a.b" matches "A.B" but not "axb".
            return Regex.IsMatch(input, Regex.Escape(search), RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Gets the node or attribute value of the first node that matches the search criteria.
        /// </summary>
        /// <param name="expression">XPath expression that will be evaluated.</param>
        /// <param name="navigator">The xml document as represented by the XPathNavigator.</param>
        /// <returns>The value of the node or the attribute</returns>
        private string GetNodeOrAttributeValue(XPathExpression expression, XPathNavigator navigator)
        {
            string nodeOrAttributeValue = string.Empty;

            if (expression.ReturnType == XPathResultType.NodeSet)
            {
                XPathNodeIterator nodes = navigator.Select(expression);
                while (nodes.MoveNext())
                {
                    // Only the first node's value is used; with no node the result is the empty
                    // string, not null.
                    nodeOrAttributeValue = nodes.Current.ToString();
                    break;
                }
            }
            return nodeOrAttributeValue;
        }

        /// <summary>
        /// Determines if the document has any ocr value. It removes the ocr value that it finds from the set so that we can subsequently find .bxds that have those ocr values.
        /// </summary>
        /// <param name="navigator">The XPathNavigator that represents the .bxd.</param>
        /// <param name="textFiles">The set of ocr pages.</param>
        /// <returns>True if any of those ocrs values match up with the values in the .bxd; otherwise, false.</returns>
        private bool CheckDocumentForTextFile(XPathNavigator navigator, IList<string> textFiles)
        {
            if (textFiles == null)
            {
                return false;
            }
            if (this.hasTextOrImagesExpression.ReturnType == XPathResultType.NodeSet)
            {
                XPathNodeIterator nodes = navigator.Select(this.hasTextOrImagesExpression);
                while (nodes.MoveNext())
                {
                    // Only TextFile nodes count; ImageFile nodes selected by the same expression
                    // are skipped.
                    if (string.Compare(nodes.Current.Name, textFileNodeName) == 0)
                    {
                        if (!string.IsNullOrEmpty(nodes.Current.ToString()))
                        {
                            string textFile = nodes.Current.ToString().ToUpper();
                            if (textFiles.Contains(textFile))
                            {
                                // The matched path is removed so each text file is credited to one
                                // document, and so ProcessResults can tell when every text hit has
                                // been placed.
                                textFiles.Remove(textFile);
                                // The method returns after the first match, so a document with
                                // several matching text files removes only one of them per call.
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the storage id of a .bxd by removing its leading directories and its file extension.
        /// </summary>
        /// <param name="bxdPath">The path to the .bxd file.</param>
        /// <returns>The storage id of the .bxd</returns>
        private string GetDocumentIdFromPath(string bxdPath)
        {
            // the QF document ID is the name of the BXD file w/o any extension
            return Path.GetFileNameWithoutExtension(bxdPath);
        }

        /// <summary>
        /// Gathers the result data from the result .bxd.
        /// </summary>
        /// <param name="navigator">The XPathNavigator that represents the .bxd.</param>
        ///         /// <param name="documentName">The name that was found, if null then grab it from navigator</param>
        /// <param name="folderName">The folder that was found, if null then grab it from navigator</param>
        /// <returns>A DocumentSearchResult with pertinent data.</returns>
        private DocumentSearchResult GatherData(XPathNavigator navigator, string documentName, string folderName)
        {
            DocumentSearchResult result = new DocumentSearchResult();
            XmlNamespaceManager nsmgr = null;
            // A namespace manager is made only when a value must be read here; if both values were
            // passed in, nsmgr stays null and neither expression is re-bound.
            if (documentName == null || folderName == null)
            {
                //establish a name space for queried documents
                nsmgr = new XmlNamespaceManager(navigator.NameTable);

                //establish the default name space
                nsmgr.AddNamespace("qf", string.Empty);
            }

            if (documentName == null)
            {
                this.documentNameExpression.SetContext(nsmgr);
                result.Name = GetNodeOrAttributeValue(this.documentNameExpression, navigator);
            }
            else
            {
                result.Name = documentName;
            }

            if (folderName == null)
            {
                this.folderPathExpression.SetContext(nsmgr);
                result.Folder = GetNodeOrAttributeValue(this.folderPathExpression, navigator);
            }
            else
            {
                result.Folder = folderName;
            }

            // The class, electronic, page count and text-or-image expressions rely on the context
            // set by the caller for this navigator.
            result.DocumentClass = GetNodeOrAttributeValue(this.documentClassExpression, navigator);

            string elecDocAttValue = GetNodeOrAttributeValue(this.isElectronicExpression, navigator);
            if (!string.IsNullOrEmpty(elecDocAttValue))
            {
                bool isElec = false;
                // A missing or unparsable Electronic value leaves IsElectronic at its default.
                if (bool.TryParse(elecDocAttValue, out isElec))
                {
                    result.IsElectronic = isElec;
                }
            }

            string pageCountAttValue = GetNodeOrAttributeValue(this.pageCountExpression, navigator);
            if (!string.IsNullOrEmpty(pageCountAttValue))
            {
                int pageCount = 0;
                // A missing or non-numeric Count leaves PageCount at its default; for example,
                // "12" gives 12 and "abc" leaves it unset.
                if (int.TryParse(pageCountAttValue, out pageCount))
                {
                    result.PageCount = pageCount;
                }
            }

            if (this.hasTextOrImagesExpression.ReturnType == XPathResultType.NodeSet)
            {
                bool hasOcr = false;
                bool hasImage = false;
                XPathNodeIterator nodes = navigator.Select(this.hasTextOrImagesExpression);
                while (nodes.MoveNext())
                {
                    // A node with empty content does not count as an image or text page.
                    if (!hasImage && string.Compare(nodes.Current.Name, imageFileNodeName) == 0)
                    {
                        if (!string.IsNullOrEmpty(nodes.Current.ToString()))
                        {
                            hasImage = true;
                        }
                    }
                    if (!hasOcr && string.Compare(nodes.Current.Name, textFileNodeName) == 0)
                    {
                        if (!string.IsNullOrEmpty(nodes.Current.ToString()))
                        {
                            hasOcr = true;
                        }
                    }

                    // The loop stops once both kinds are found, since further pages cannot change
                    // either flag.
                    if (hasImage && hasOcr)
                    {
                        break;
                    }
                }

                result.HasImages = hasImage;
                result.HasText = hasOcr;
            }

            return result;
        }
    }
}
