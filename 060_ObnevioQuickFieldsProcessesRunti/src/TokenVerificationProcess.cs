using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project.Data;
using Obnevio.Project.Data.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Runtime
{
    /// <summary>
    /// Summary description for TokenVerification.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("D2C71368-1725-40A7-AF11-1EB6D19C455A")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ProgId("TokenVerification10.BPProcessEx.1"), System.Runtime.InteropServices.ComVisibleAttribute(true),
    LicenseProvider(typeof(QFLicenseProvider))]
    public partial class TokenVerificationProcess : BPProcess, IBPProcessEx
    {
        private List<TokenVerificationItem> items;
        private LookupAdapter adapter;
        private SourceInformation source;
        private bool markTokens;
        private bool clearToken;
        private string lastDocumentId;

        /// <summary>
        /// Initialize a new instance of the <see cref="TokenVerificationProcess"/> class.
        /// </summary>
        public TokenVerificationProcess()
        {
            // Items are replaced wholesale on each load, so the list starts empty rather than
            // null, and a process with no loaded items verifies nothing.
            items = new List<TokenVerificationItem>();
            // An empty id never equals a generated document key, so the first call after
            // construction always runs the checks.
            lastDocumentId = string.Empty;

            System.ComponentModel.LicenseManager.Validate(typeof(TokenVerificationProcess), this);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to mark tokens unverified status.
        /// </summary>
        /// <value>True to mark token verification status.</value>
        protected bool MarkTokens
        {
            get
            {
                return this.markTokens;
            }

            set
            {
                this.markTokens = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to clear token value.
        /// </summary>
        /// <value>True to clear token value.</value>
        protected bool ClearData
        {
            get
            {
                return this.clearToken;
            }

            set
            {
                this.clearToken = value;
            }
        }

        /// <summary>
        /// Verifies, marks and clears the specified tokens.
        /// </summary>
        /// <param name="context">The page.</param>
        /// <returns>True to indicate it executed successfully, false otherwise.  Exceptions are returned
        /// as false.</returns>
        protected override bool OnProcess(IBPContext context)
        {
            try
            {
                /*
                 * We are careful to check for existence of context.Page wherever this methods signature mentions a page.
                 */
                IBPTokenResolver tokenResolver = null;
                IBPTokenManager resolutionTokenManager = null;
                IBPPageEx processingPage = context.Page;
                IBPStatusMessages statusMessages = null;
                var eventsTokenManager = context.GetTokenManager();

                // With no page, tokens and messages come from the document, and the remembered
                // document id is reset so a document-level run is never skipped as a repeat.
                if (processingPage == null)
                {
                    IBPDocumentEx processingDocument = context.Document;
                    lastDocumentId = string.Empty;

                    if (processingDocument == null)
                    {
                        //probably impossible since by definition a process must have at least one of a page or
                        //document, and when a document is processed in runtime there are null valued pages present
                        return true;
                    }

                    resolutionTokenManager = processingDocument.GetTokenManager();
                    statusMessages = processingDocument.GetStatusMessages();

                }
                else
                {
                    resolutionTokenManager = processingPage.GetTokenManager();
                    statusMessages = processingPage.GetStatusMessages();
                }

                // With no token manager there is nothing to verify or mark, so the step reports
                // success rather than failure.
                if (resolutionTokenManager == null)
                {
                    return true;
                }

                // Retrieve the data coordinates.
                string newDocumentID = string.Empty;

                // The key combines the TDCount context value with the document id, for example
                // "3_ABC" for count 3 and id ABC, so that each page of one document maps to the
                // same key.
                if (!string.IsNullOrEmpty(context.DocumentID) &&
                 (this.Mode & BPProcessMode.bpProcessModeTest) != BPProcessMode.bpProcessModeTest)
                {
                    newDocumentID = context["TDCount"];
                    newDocumentID = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", newDocumentID, context.DocumentID);
                }
                else
                {
                    // The GUID here is designed for a test run or if the doucmentID is NULL.
                    newDocumentID = System.Guid.NewGuid().ToString();
                }

                // Verification runs once per document: later pages carrying the same key return
                // before any lookup is made.
                if (!string.IsNullOrEmpty(newDocumentID) && string.Equals(this.lastDocumentId, newDocumentID, StringComparison.OrdinalIgnoreCase))
                {
                    // This document has already been verified.
                    return true;
                }

                foreach (var item in items)
                {
                    try
                    {
                        string delimiter = item.Delimiter;
                        bool shouldMarkToken = true;
                        List<string> values = new List<string>();

                        List<TokenParserMatch> tokenMatches = null;
                        // An item runs only when its value names at least one token and every
                        // named token exists; otherwise it is skipped without a message.
                        if (item.ShouldExecuteItem(resolutionTokenManager, item.Value, out tokenMatches))
                        {
                            //resolve our item value set and the set of tokens within each value in our set of items
                            string preResolutionValue = item.Value;
                            // The key is recorded only once an item actually executes, so a
                            // document where no item applied is checked again on its next page.
                            lastDocumentId = newDocumentID;

                            // The resolver is created lazily, at most once per call, and only when
                            // some item needs it.
                            if (tokenResolver == null)
                            {
                                tokenResolver = CreateTokenResolver();
                            }
                            preResolutionValue = tokenResolver.ResolveTokens(resolutionTokenManager, item.Value);

                            if (string.IsNullOrEmpty(delimiter))
                            {
                                values.Add(preResolutionValue);
                            }
                            else
                            {
                                // Empty pieces are dropped, so "a,,b" with delimiter "," gives two
                                // lookups, and a value made only of delimiters gives none.
                                values.AddRange(preResolutionValue.Split(new string[] { item.Delimiter }, StringSplitOptions.RemoveEmptyEntries));
                            }
                            for (int i = 0; i < values.Count; i++)
                            {
                                // The shared adapter is re-initialised for each value, so the
                                // count read next belongs to this value alone.
                                item.PrepareForExecute(adapter, values[i]);
                                int rowCount = 0;

                                bool typeMismatch = false;
                                try
                                {
                                    rowCount = adapter.ExecuteResultCount();
                                }
                                catch (DataTypeMismatchException dtmex)
                                {
                                    typeMismatch = true;
                                    ReportStatusMessage(statusMessages, dtmex.Message, BPStatusMessageType.bpStatusTypeWarning);
                                }

                                if (rowCount == 0)
                                {
                                    if (!typeMismatch)
                                    {
                                        string spsMsg = string.Format(CultureInfo.CurrentCulture, Resources.TokenVerificationWarning, item.Name, values[i]);
                                        ReportStatusMessage(statusMessages, spsMsg, BPStatusMessageType.bpStatusTypeWarning);
                                    }

                                    // Several failing values of one item mark the tokens only
                                    // once.
                                    if (shouldMarkToken)
                                    {
                                        this.MarkUnverified(resolutionTokenManager, eventsTokenManager, processingPage, tokenMatches);
                                        shouldMarkToken = false;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catch exceptions within the loop rather than at a higher level so that if an item encounters an exception, 
                        // the process will continue with the next item.
                        ReportStatusMessage(statusMessages, ex.Message, BPStatusMessageType.bpStatusTypeError);
                    }
                }
            }
            catch (Exception ex)
            {
                return ThrowHelper<bool>(ex);
            }

            return true;
        }

        /// <summary>
        /// Saves properties to the XML stream.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        public override void SaveProperties(IBPXMLMarkup xmlWriter)
        {
            ////Save properties is not supported by the premium process, only QWDesigner is allowed to save the process properties
        }

        /// <summary>
        /// Loads properties from the XML stream.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        public override void LoadProperties(IBPXMLMarkup xmlReader)
        {
            try
            {
                using (BpXmlReader reader = new BpXmlReader(xmlReader))
                {
                    // Element order matters: base properties, source, clear flag, mark flag, then
                    // the optional Verifications list, each read in sequence.
                    if (reader.Name == "Process")
                    {
                        ReadBaseProperties(reader);
                        source = new SourceInformation();
                        source.ReadXml((XmlReader)reader, null, null);
                        clearToken = reader.ReadElementContentAsBoolean();
                        markTokens = reader.ReadElementContentAsBoolean();

                        // Load token verification items.
                        if (reader.Name == "Verifications")
                        {
                            this.items.Clear();
                            // An empty Verifications element has no end tag, so it is stepped over
                            // with a single read instead of ReadEndElement.
                            if (reader.IsEmptyElement)
                            {
                                reader.Read();
                            }
                            else
                            {
                                reader.Read();
                                // Each item's ReadXml consumes its own end tag, leaving the reader
                                // on the next sibling, which ends the loop when it is no longer a
                                // Verification.
                                while (reader.Name == "Verification")
                                {
                                    TokenVerificationItem item = new TokenVerificationItem();
                                    item.ReadXml(reader);
                                    items.Add(item);
                                }

                                reader.ReadEndElement();
                            }
                        }

                        EndReadBaseProperties(reader);
                    }
                }

                // The adapter is built from the source just loaded, so a lookup before any load
                // has no adapter.
                OnCreateAdapter();
            }
            catch (Exception ex)
            {
                ThrowHelper(ex);
            }
        }

        protected virtual void OnCreateAdapter()
        {
            try
            {
                adapter = new LookupAdapter(source);
            }
            catch (Exception ex)
            {
                ThrowHelper(ex);
            }
        }

        /// <summary>
        /// Tokens are reached through the resolution token manager; the context manager and page
        /// parameters are not used here.
        /// </summary>
        protected virtual void MarkUnverified(IBPTokenManager tokenManager, IBPTokenManager contextTokenManager, IBPPageEx pageToProcess, List<TokenParserMatch> tokenMatches)
        {
            if (MarkTokens || ClearData)
            {
                foreach (var tokenMatch in tokenMatches)
                {
                    IBPToken token = tokenManager.GetToken(tokenMatch.TokenName);
                    if (ClearData)
                    {
                        token.TokenValue = string.Empty;
                    }

                    if (MarkTokens)
                    {
                        token.VerificationStatus = BPTokenVerificationStatus.bpTokenStatusUnverified;
                    }

                    // The external flag is added to each touched token without clearing any other
                    // type bits.
                    if ((token.TokenType & (int)BPTokenType.bpTokenTypeExternal) != (int)BPTokenType.bpTokenTypeExternal)
                    {
                        token.TokenType |= (int)BPTokenType.bpTokenTypeExternal;
                    }
                }
            }
        }

        #region Internal Implementation objects
        /// <summary>
        /// Stores the Delimiter, Table, Column, and Value used for
        /// a verification lookup. 
        /// </summary>
        public sealed partial class TokenVerificationItem
        {
            public Table Table { get; set; }

            public Column Column { get; set; }

            public string Name { get; set; }

            public string Value { get; set; }

            public string Delimiter { get; set; }

            /// <summary>
            /// Returns false when the value contains no tokens, and the loop stops at the first
            /// token the manager does not know.
            /// </summary>
            internal bool ShouldExecuteItem(IBPTokenManager tokenManager, string value, out List<TokenParserMatch> tokenMatches)
            {
                tokenMatches = TokenParser.RetrieveTokens(value);
                bool shouldExecute = tokenMatches.Count > 0;

                for (int i = 0; i < tokenMatches.Count && shouldExecute; shouldExecute &= tokenManager.IsToken(tokenMatches[i].TokenName), i++)
                {

                }

                return shouldExecute;
            }

            internal void PrepareForExecute(LookupAdapter adapter, string value)
            {
                Criteria criteria = new Criteria();
                criteria.Table = Table;
                // A single criterion, column equal to the value, is all the lookup needs; only the
                // returned row count is used.
                Criterion criterion = new Criterion(Column, value);
                criteria.Add(criterion);
                //Lookup only need one column to do the verification. 
                //The returned row count is the important input to the token verfication process.
                List<string> columns = new List<string>();
                columns.Add(Column.Name);
                adapter.InitializeCommand(criteria, columns);
            }

            /// <summary>
            /// Child elements are read strictly in the order table, column, name, value, delimiter.
            /// </summary>
            internal void ReadXml(BpXmlReader reader)
            {
                if (reader.Name == "Verification")
                {
                    reader.Read();
                    string tableName = reader.ReadElementContentAsString();
                    string columnName = reader.ReadElementContentAsString();
                    Name = reader.ReadElementContentAsString();
                    Value = reader.ReadElementContentAsString();
                    Delimiter = reader.ReadElementContentAsString();
                    this.Table = new Table(tableName);
                    this.Column = new Column(columnName);
                    reader.ReadEndElement();
                }
            }
        }

        private class MySR
        {
        }
        #endregion

    }
}
