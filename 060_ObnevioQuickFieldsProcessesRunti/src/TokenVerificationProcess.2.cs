/*
 * Checks token values against a database lookup and flags the tokens whose values are not found.
 * LoadProperties reads the lookup source, the ClearData and MarkTokens flags and a list of
 * TokenVerificationItem entries, then builds the LookupAdapter from the source. OnProcess handles
 * each item whose Value refers only to existing tokens: it resolves the value, splits it by the
 * item's delimiter and asks the adapter for a result count per piece. A zero count reports a
 * warning and passes the referenced tokens to MarkUnverified. A per-document key keeps the checks
 * from running twice for the same document.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using BPINTERFACES81Lib;
using System.Security.Cryptography;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.XmlMarkup;
using Obnevio.Project.Data;
using Adapters = Obnevio.Project.Data;
using System.ComponentModel;
using Obnevio.Base;

namespace Obnevio.QuickFields.Processes.Runtime
{
    [Guid("5FA4D1CA-2185-43a1-9742-74DD766A3381")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("TokenVerification.BPProcessEx.1")]
    [ComVisible(true)]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class TokenVerificationProcess : BPProcess, BPINTERFACES81Lib.IBPProcessEx
    {
        #region " Private Member Variables "

        /// <summary>
        /// Verifications in markup order; each holds its own table, column and value template, and
        /// all of them share the single adapter.
        /// </summary>
        private List<TokenVerificationItem> items = new List<TokenVerificationItem>();
        /// <summary>
        /// Created by OnCreateAdapter after loading; PrepareForExecute reconfigures its command
        /// before every lookup.
        /// </summary>
        private LookupAdapter adapter;
        private SourceInformation source;
        /// <summary>
        /// Backs MarkTokens: the tokens of a failed lookup are set to invalid.
        /// </summary>
        private bool markTokens;
        /// <summary>
        /// Backs ClearData: the tokens of a failed lookup are emptied.
        /// </summary>
        private bool clearToken;
        /// <summary>
        /// Key of the last document for which an item ran; empty until then, and reset whenever
        /// processing happens without a page.
        /// </summary>
        private string lastDocumentId = string.Empty;

        #endregion

        #region " Constructor/ Destructor"

        public TokenVerificationProcess()
            : base()
        {
            // LicenseManager.Validate throws a LicenseException when the provider grants no valid
            // license.
            LicenseManager.Validate(typeof(TokenVerificationProcess), this);
        }

        #endregion

        #region " Properties "

        protected bool MarkTokens
        {
            get { return markTokens; }
            set { markTokens = value; }
        }
        protected bool ClearData
        {
            get { return clearToken; }
            set { clearToken = value; }
        }

        #endregion

        #region " Overridden methods "

        /// <summary>
        /// Returns true in every handled case, including when there is no document or no token
        /// manager. An error in one item is reported and the next item still runs; other exceptions
        /// go to ThrowHelper.
        /// </summary>
        protected override bool OnProcess(IBPContext context)
        {
            try
            {
                //Token resolver, we will only instanciate this if we find tokens
                IBPTokenResolver resolver = null;
                //tokens for current selected item
                IBPTokenManager tokenManager = null;

                IBPPageEx page = context.Page;
                IBPStatusMessages statusMessages = null;
                IBPTokenManager contextTokenManager = context.GetTokenManager();

                if (page == null)
                {
                    IBPDocumentEx doc = context.Document;
                    // Document-level runs clear the key, so a later call for the same document is
                    // not treated as already checked.
                    lastDocumentId = string.Empty;
                    if (doc != null)
                    {
                        tokenManager = doc.GetTokenManager();
                        statusMessages = doc.GetStatusMessages();
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    tokenManager = page.GetTokenManager();
                    statusMessages = page.GetStatusMessages();
                }

                if (tokenManager == null)
                {
                    return true;
                }

                //tdcount would be 0 in any workflow and null in scanning, when scanning, batchprocessor adds a new property for each document
                string id = string.Empty;
                // Export mode and calls without a DocumentID get a fresh GUID, which never equals
                // the stored key, so they are always checked.
                if (!string.IsNullOrEmpty(context.DocumentID) && (Mode & BPProcessMode.bpProcessForExport) != BPProcessMode.bpProcessForExport)
                {

                    //this is to cover any possible instance when document is not imported into fields and tdcount will be 0

                    id = context.get_SessionVariables("TDCount");
                    // Example: TDCount "0" and DocumentID "12" give "0_12".
                    id = String.Format("{0}_{1}", id, context.DocumentID);
                }
                else
                {

                    id = System.Guid.NewGuid().ToString();
                }

                //also, its important to perform this evaluation after properties have been resolved.
                if (!string.IsNullOrEmpty(id) && string.Equals(lastDocumentId, id, StringComparison.OrdinalIgnoreCase))
                {
                    // A repeated key means this document was already checked, so nothing is done.
                    return true;
                }

                foreach (TokenVerificationItem item in items)
                {
                    try
                    {
                        string delimiter = item.Delimiter;
                        bool firstTime = true;

                        List<string> multiValue = new List<string>();
                        List<TokenParserMatch> tokenMatches = null;
                        // An item whose Value refers to no token, or to a token missing from the
                        // manager, is skipped without a lookup.
                        if (item.ShouldExecuteItem(tokenManager, item.Value, out tokenMatches))
                        {
                            string tokenValue = item.Value;
                            // The key is stored only once an item runs, so a document where no
                            // item applied is checked again on the next call.
                            lastDocumentId = id;

                            // Created at most once per OnProcess call and reused by later items.
                            if (resolver == null)
                            {
                                resolver = CreateTokenResolver();
                            }

                            tokenValue = resolver.ResolveTokens(tokenManager, item.Value);
                            // With no delimiter the whole resolved value, even an empty one, is
                            // looked up once.
                            if (string.IsNullOrEmpty(delimiter))
                            {
                                multiValue.Add(tokenValue);
                            }
                            else
                            {
                                // Empty pieces are dropped: with delimiter ";" the resolved value
                                // "12;;34" gives lookups for "12" and "34".
                                multiValue.AddRange(tokenValue.Split(new string[] { item.Delimiter.ToString() }, StringSplitOptions.RemoveEmptyEntries));
                            }
                            for (int ctr = 0; ctr < multiValue.Count; ctr++)
                            {

                                // Reconfigures the shared adapter for this item and piece; it must
                                // precede ExecuteResultCount.
                                item.PrepareForExecute(adapter, multiValue[ctr]);
                                int resultCount = 0;
                                bool dataTypeMismatchException = false;
                                try
                                {
                                    resultCount = adapter.ExecuteResultCount();
                                }
                                catch (Obnevio.Project.Data.Runtime.DataTypeMismatchException exp)
                                {
                                    // A type mismatch is reported as its own warning and leaves
                                    // resultCount at 0, so the piece is still treated as not
                                    // found.
                                    dataTypeMismatchException = true;
                                    ReportStatusMessage(statusMessages, exp.Message, BPStatusMessageType.bpsmWarning);
                                }

                                //zero means value wasnt found in the database.
                                //the tokens are only unverified for the first missing value.
                                if (resultCount == 0)
                                {
                                    if (!dataTypeMismatchException)
                                    {
                                        string msg = string.Format(Resources.TokenVerificationWarning, item.Name, multiValue[ctr]);
                                        ReportStatusMessage(statusMessages, msg, BPStatusMessageType.bpsmWarning);
                                    }

                                    // firstTime is per item, so the item's tokens are marked only
                                    // once even when several pieces fail.
                                    if (firstTime)
                                    {
                                        MarkUnverified(tokenManager, contextTokenManager, page, tokenMatches);
                                        firstTime = false;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // The failure of one item is reported as an error and does not stop the
                        // remaining items.
                        ReportStatusMessage(statusMessages, exp.Message, BPStatusMessageType.bpsmError);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return ThrowHelper<bool>(ex);
            }
        }

        public override void SaveProperties(IBPXMLMarkup xmlWriter)
        {
        }

        /// <summary>
        /// Element names for the verification markup. ReadXml checks the literal "Verification"
        /// rather than Item, so the two must stay equal.
        /// </summary>
        private class MySR
        {
            public const string ConnectionString = "ConnectionString";
            public const string AdapterType = "AdapterType";
            public const string AdapterAssembly = "AdapterAssembly";
            public const string DataSourceTable = "DataSourceTable";
            public const string Criteria = "Criteria";
            public const string Criterion = "Criterion";
            public const string ColumnName = "ColumnName";
            public const string Value = "Value";
            public const string User = "User";
            public const string Password = "Password";
            public const string HostName = "HostName";
            public const string Items = "Verifications";
            public const string Item = "Verification";
        }

        /// <summary>
        /// Reads in a fixed order: base properties, SourceInformation, the ClearData flag, the
        /// MarkTokens flag, then the Verifications list. Elements out of this order would assign
        /// the flags to the wrong properties or make the read fail. The adapter is then built from
        /// the loaded source.
        /// </summary>
        public override void LoadProperties(IBPXMLMarkup xmlReader)
        {
            try
            {
                using (BpXmlReader reader = new BpXmlReader(xmlReader))
                {
                    if (reader.Name == "Process")
                    {
                        ReadBaseProperties(reader);
                        source = new SourceInformation();
                        source.ReadXml(reader, null, null);
                        clearToken = reader.ReadElementContentAsBoolean();
                        markTokens = reader.ReadElementContentAsBoolean();
                        if (reader.Name == MySR.Items)
                        {
                            // Loaded items replace any existing ones instead of being appended.
                            items.Clear();
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                // Each ReadXml call consumes one Verification element and leaves
                                // the reader on the next sibling; the loop ends when the reader is
                                // no longer on a Verification element.
                                while (reader.Name == MySR.Item)
                                {
                                    TokenVerificationItem item = new TokenVerificationItem();
                                    item.ReadXml(reader);
                                    items.Add(item);
                                }

                                reader.ReadEndElement();
                            }
                            else
                            {
                                // An empty Verifications element has no end tag, so a plain Read
                                // moves past it.
                                reader.Read();
                            }
                        }

                        EndReadBaseProperties(reader);
                    }
                }
                OnCreateAdapter();
            }
            catch (Exception exp)
            {
                ThrowHelper(exp);
            }
        }

        /// <summary>
        /// Virtual so that a subclass can supply a different adapter; exceptions go through
        /// ThrowHelper.
        /// </summary>
        protected virtual void OnCreateAdapter()
        {
            try
            {
                this.adapter = new LookupAdapter(source);
            }
            catch (Exception exp)
            {
                ThrowHelper(exp);
            }
        }

        /// <summary>
        /// Does nothing unless MarkTokens or ClearData is set. Every token referenced by the item's
        /// value is cleared, marked invalid, or both, and is made editable so that a user can
        /// correct it. GetToken finds each token because ShouldExecuteItem already checked that
        /// every name exists.
        /// </summary>
        protected virtual void MarkUnverified(IBPTokenManager tokenManager, IBPTokenManager contextTokenManager, IBPPageEx pageToProcess, List<TokenParserMatch> tokenMatches)
        {
            if (MarkTokens || ClearData)
            {
                foreach (TokenParserMatch match in tokenMatches)
                {
                    IBPToken current = tokenManager.GetToken(match.TokenName);
                    if (ClearData)
                    {
                        current.TokenValue = string.Empty;
                    }

                    if (MarkTokens)
                    {
                        current.VerificationStatus = BPTokenVerificationStatus.bpTVSInvalid;
                    }

                    if ((current.TokenType & (int)BPTokenType.bpTTEditable) != (int)BPTokenType.bpTTEditable)
                    {
                        current.TokenType |= (int)BPTokenType.bpTTEditable;
                    }
                }


            }
        }

        #endregion

        #region " Public classes "

        /// <summary>
        /// One verification: Value is a token template, Delimiter optionally splits its resolved
        /// text, and each piece is looked up in Column of Table.
        /// </summary>
        public sealed class TokenVerificationItem
        {
            public Table Table
            { get; set; }

            public Column Column
            { get; set; }

            public string Name { get; set; }

            public string Value { get; set; }

            public string Delimiter { get; set; }

            /// <summary>
            /// True only when the value contains at least one token reference and every referenced
            /// name is a token in the manager; the loop stops at the first missing one. The parsed
            /// references are returned for MarkUnverified.
            /// </summary>
            internal bool ShouldExecuteItem(IBPTokenManager tokenManager, string value, out List<TokenParserMatch> tokenMatches)
            {
                tokenMatches = TokenParser.RetrieveTokens(value);

                bool shouldExec = tokenMatches.Count > 0;

                for (int ctr = 0; ctr < tokenMatches.Count && shouldExec; ctr++)
                {
                    shouldExec &= tokenManager.IsToken(tokenMatches[ctr].TokenName);
                }

                return shouldExec;
            }

            /// <summary>
            /// Builds a query on Table with a single criterion pairing Column with value,
            /// requesting only that column, and loads it into the adapter.
            /// </summary>
            internal void PrepareForExecute(LookupAdapter adapter, string value)
            {
                Criteria criteria = new Criteria();
                criteria.Table = this.Table;

                Criterion criterion = new Criterion(this.Column, value);
                criteria.Add(criterion);

                List<string> columns = new List<string>();
                columns.Add(this.Column.Name);

                adapter.InitializeCommand(criteria, columns);
            }

            /// <summary>
            /// Does nothing unless the reader is on a Verification element. Otherwise it reads the
            /// child elements in a fixed order (table name, column name, Name, Value, Delimiter)
            /// and then consumes the end tag.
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
                    Table = new Table(tableName);
                    Column = new Column(columnName);

                    reader.ReadEndElement();
                }
            }
        }

        #endregion

    }
}
