/*
 * Four COM-visible batch steps that work on tokens; each loads its settings from an IBPXMLMarkup
 * stream in LoadProperties and writes them back in SaveProperties. The token steps act in
 * OnProcess on the token manager of the current page, or of the document when the context has no
 * page. TokenAggregatorProcess appends the resolved values of a token expression to a multivalued
 * token named after the step. TokenAssignerProcess creates or updates a list of single or
 * multivalued tokens, and TokenIdentifier evaluates a composite condition, handing it the token
 * manager and a deduplicating message callback through a service container.
 * TextSubstitutionProcess keeps its substitution rules in parallel lists, one index per rule, and
 * most failures surface as a COMException carrying a fixed HRESULT per class.
 */
using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Runtime
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("TokenAggregator10.BPProcessEx.1")]
    [Guid("269C14F6-D3D6-4612-9A1F-D8DEE46C14D2")]
    public partial class TokenAggregatorProcess : BPProcess, IBPProcessEx
    {
        /// <summary>
        /// Token expression read from the TokenCapture element; when it is null or whitespace
        /// OnProcess does nothing and returns true.
        /// </summary>
        private string tokenToCapture;

        public override void LoadProperties(IBPXMLMarkup xmlReader)
        {
            try
            {
                using (BpXmlReader reader = new BpXmlReader(xmlReader, false))
                {
                    // Only a Process element is parsed; if the reader starts elsewhere no property
                    // is changed.
                    if (reader.Name == "Process")
                    {
                        Name = reader.GetAttribute("Name");
                        // Children are checked in the fixed order PageRange then TokenCapture, so
                        // a PageRange placed after TokenCapture is not read.
                        reader.Read();
                        // Get the range
                        if (reader.Name == "PageRange")
                        {
                            PageRange.Range = reader.GetAttribute("Range");
                            reader.Read();
                        }

                        if (reader.Name == "TokenCapture")
                        {
                            tokenToCapture = reader.ReadElementContentAsString();
                            reader.ReadEndElement();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any load failure, including malformed XML, is rethrown as a COMException with
                // HRESULT 0x8003FFFF, the same code used by SaveProperties and OnProcess here,
                // keeping the original message.
                throw new COMException(e.Message, unchecked((int)0x8003FFFF));
            }
        }

        public override void SaveProperties(IBPXMLMarkup xmlWriter)
        {
            try
            {
                // Elements are written in the order PageRange then TokenCapture, the order
                // LoadProperties expects; the expression goes in as the second argument of
                // WriteStartElement, the same way TokenAssignerProcess writes Name and TokenValue
                // content.
                xmlWriter.WriteStartElement("PageRange", null);
                xmlWriter.WriteAttribute("Range", PageRange.Range);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("TokenCapture", tokenToCapture);
                xmlWriter.WriteEndElement();
            }
            catch (Exception e)
            {
                throw new COMException(e.Message, unchecked((int)0x8003FFFF));
            }
        }

        /// <summary>
        /// Resolves the expression to an array and appends it to a multivalued token whose name is
        /// this step's Name, creating the token when needed; returns true unless an exception is
        /// rethrown.
        /// </summary>
        protected override bool OnProcess(IBPContext context)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(tokenToCapture))
                {
                    // Get a token manager
                    IBPTokenManager tokenManager = null;
                    // The page's token manager is preferred; the document's is used only when
                    // there is no page.
                    if (context.Page != null)
                    {
                        tokenManager = context.Page.GetTokenManager();
                    }
                    else if (context.Document != null)
                    {
                        tokenManager = context.Document.GetTokenManager();
                    }

                    // With no token manager there is nothing to aggregate onto, and the step still
                    // reports success.
                    if (tokenManager == null)
                    {
                        return true;
                    }

                    // An expression in which TokenResolver finds no token references adds nothing;
                    // for example a plain literal leaves the target token untouched.
                    if (TokenResolver.ContainsTokens(tokenToCapture))
                    {
                        // Resolve the token value
                        IBPToken token = null;
                        // The expression is resolved to an array of strings, all of which are
                        // appended below.
                        string[] tokenVal = ResolveTokensToArray(tokenManager, tokenToCapture);
                        try
                        {
                            // A lookup that throws is treated like a missing token: token stays
                            // null and a new one is created below.
                            token = tokenManager.GetToken(Name);
                        }
                        catch (Exception)
                        {
                        }

                        // An existing token is reused only if its TokenType has bit 4096 set. For
                        // example, a token of type 512 gives 512 & 4096 = 0, so a new token object
                        // with the same name is created instead.
                        if (token == null || (token.TokenType & 4096) != 4096)
                        {
                            token = CreateToken(Name);
                        }

                        // Get current token value to see if we are adding to or creating a new set of values
                        token.TokenType = 4618;
                        // TokenType has just been set to 4618, which includes bit 4096 (4618 &
                        // 4096 = 4096), so a token created here passes the reuse check on the next
                        // run.
                        object tokenValue = token.TokenValueEx;
                        List<object> valueList = null;
                        // Decides whether AddToken is called; it is set only when no prior values
                        // were found.
                        bool createNew = false;
                        // A null value or an empty string counts as "no values yet"; any other
                        // value is cast to object[], and a value of another type throws and
                        // surfaces as the COMException below.
                        if (tokenValue != null)
                        {
                            // Check for empty multivalued token
                            if (tokenValue is string && string.IsNullOrEmpty(tokenValue as string))
                            {
                                valueList = null;
                            }
                            else
                            {
                                valueList = new List<object>((object[])tokenValue);
                            }
                        }
                        if (valueList == null)
                        {
                            valueList = new List<object>();
                            createNew = true;
                        }

                        // Add our values
                        valueList.AddRange(tokenVal);
                        // Values are concatenated without removing duplicates, e.g. existing
                        // ["A","B"] plus resolved ["C"] gives ["A","B","C"].
                        token.TokenValueEx = valueList.ToArray();
                        // A token that already had values is updated in place and not added to the
                        // manager a second time.
                        if (createNew)
                        {
                            tokenManager.AddToken(token);
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message, unchecked((int)0x8003FFFF));
            }
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("TokenAssigner10.BPProcessEx.1")]
    [Guid("188DA48E-367C-4C30-BED6-4EA6F5283C39")]
    public partial class TokenAssignerProcess : BPProcess, IBPProcessEx
    {
        private partial class TAOptions
        {
            /// <summary>
            /// When true the named token is looked up and updated; when false a new token is
            /// created and added. It is persisted as the UpdateExistingTokens attribute.
            /// </summary>
            public bool IsExistingToken { get; set; }
            public bool IsMultivalued { get; set; }
            /// <summary>
            /// Consulted only for multivalued tokens that update an existing token.
            /// </summary>
            public bool AppendValues { get; set; }
            public string TokenName { get; set; }
            /// <summary>
            /// Raw value expressions in document order; null when the TokenValues element was
            /// empty. Single-valued tokens use only the first entry.
            /// </summary>
            public string[] TokenValue { get; set; }
        }

        /// <summary>
        /// One entry per CreateToken element, in the order read; LoadProperties appends to it and
        /// OnProcess applies the entries in that order.
        /// </summary>
        private List<TAOptions> options;

        public TokenAssignerProcess()
        {
            this.options = new List<TAOptions>();
        }

        /// <summary>
        /// Two phases: first skip forward to AssignedTokens, picking up Name and Range on the way,
        /// then read CreateToken entries until an element named Process, taken as the end of this
        /// step's markup, is reached.
        /// </summary>
        public override void LoadProperties(IBPXMLMarkup xmlReader)
        {
            try
            {
                string currentElement = xmlReader.GetCurrentElementName();
                while (currentElement != "AssignedTokens")
                {
                    if (currentElement == "Process")
                    {
                        Name = xmlReader.ReadAttribute("Name");
                    }

                    if (currentElement == "PageRange")
                    {
                        string range = xmlReader.ReadAttribute("Range");
                        PageRange.Range = range;
                    }
                    xmlReader.ReadToNextElement();
                    currentElement = xmlReader.GetCurrentElementName();
                }

                // Move to next node
                xmlReader.ReadToNextElement();

                // Walks the children of AssignedTokens; every element other than a CreateToken
                // start is skipped.
                currentElement = xmlReader.GetCurrentElementName();
                while (currentElement != "Process")
                {
                    // The IsStartElement check stops a closing CreateToken tag from being parsed
                    // as a new entry.
                    if (currentElement == "CreateToken" && xmlReader.IsStartElement())
                    {
                        TAOptions tokenOptions = new TAOptions();
                        // Boolean.Parse accepts only true or false (any case, surrounding spaces
                        // allowed) and throws otherwise; SaveProperties writes bool.ToString()
                        // values, which parse back. A failure becomes COMException 0x8003FFFE.
                        tokenOptions.IsMultivalued = Boolean.Parse(xmlReader.ReadAttribute("IsMultivalued"));
                        tokenOptions.IsExistingToken = Boolean.Parse(xmlReader.ReadAttribute("UpdateExistingTokens"));
                        tokenOptions.AppendValues = Boolean.Parse(xmlReader.ReadAttribute("AppendValues"));
                        // Move to next node
                        xmlReader.ReadToNextElement();
                        // The text of the element after CreateToken is taken as the token name;
                        // that element's name is not checked.
                        tokenOptions.TokenName = xmlReader.ReadData();

                        // Move to next node
                        xmlReader.ReadToNextElement();
                        currentElement = xmlReader.GetCurrentElementName();
                        // An optional ProcessName element is read and discarded.
                        if (currentElement == "ProcessName")
                        {
                            xmlReader.ReadData();
                            xmlReader.ReadToNextElement();
                        }

                        // Only a non-empty TokenValues element is scanned; an empty one leaves
                        // TokenValue null.
                        if (!xmlReader.IsElementEmpty())
                        {
                            xmlReader.ReadToNextElement();
                            currentElement = xmlReader.GetCurrentElementName();
                            List<string> values = new List<string>();
                            while (currentElement == "TokenValue")
                            {
                                values.Add(xmlReader.ReadData());

                                // Move to next node
                                xmlReader.ReadToNextElement();
                                currentElement = xmlReader.GetCurrentElementName();
                            }
                            // For example, TokenValue elements "a" then "b" give ["a","b"];
                            // scanning stops at the first element with another name.
                            tokenOptions.TokenValue = values.ToArray();
                        }

                        // Move to next Node
                        xmlReader.ReadToNextElement();

                        // The entry is added only after all of its values have been read.
                        this.options.Add(tokenOptions);
                    }

                    // Move to next node
                    xmlReader.ReadToNextElement();
                    currentElement = xmlReader.GetCurrentElementName();
                }
            }
            catch (Exception e)
            {
                // Load failures use HRESULT 0x8003FFFE, the code shared by this class's
                // SaveProperties and OnProcess.
                throw new COMException(e.Message, unchecked((int)0x8003FFFE));
            }
        }

        /// <summary>
        /// Writes the same shape LoadProperties reads: PageRange, then AssignedTokens holding one
        /// CreateToken per option, with the three flags as attributes, a Name element and a
        /// TokenValues element. No ProcessName element is written.
        /// </summary>
        public override void SaveProperties(IBPXMLMarkup xmlWriter)
        {
            try
            {
                xmlWriter.WriteStartElement("PageRange", null);
                xmlWriter.WriteAttribute("Range", PageRange.Range);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("AssignedTokens", null);
                for (int index = 0; index < this.options.Count; index++)
                {
                    TAOptions tokenOptions = this.options[index];
                    xmlWriter.WriteStartElement("CreateToken", null);
                    xmlWriter.WriteAttribute("IsMultivalued", tokenOptions.IsMultivalued.ToString());
                    xmlWriter.WriteAttribute("UpdateExistingTokens", tokenOptions.IsExistingToken.ToString());
                    xmlWriter.WriteAttribute("AppendValues", tokenOptions.AppendValues.ToString());
                    xmlWriter.WriteStartElement("Name", tokenOptions.TokenName);
                    xmlWriter.WriteEndElement();

                    // TokenValues is written even with no values, so on reload IsElementEmpty
                    // decides whether values are scanned.
                    xmlWriter.WriteStartElement("TokenValues", null);
                    if (tokenOptions.TokenValue != null)
                    {
                        foreach (var value in tokenOptions.TokenValue)
                        {
                            xmlWriter.WriteStartElement("TokenValue", value);
                            xmlWriter.WriteEndElement();
                        }
                    }
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }
            catch (Exception e)
            {
                throw new COMException(e.Message, unchecked((int)0x8003FFFE));
            }
        }

        protected override bool OnProcess(IBPContext context)
        {
            try
            {
                // Tokens and messages come from the page when there is one, otherwise from the
                // document.
                IBPPageEx page = context.Page;
                IBPTokenManager tokenManager = null;
                IBPStatusMessages statusMessages = null;
                if (page != null)
                {
                    tokenManager = page.GetTokenManager();
                    statusMessages = page.GetStatusMessages();
                }
                else if (context.Document != null)
                {
                    tokenManager = context.Document.GetTokenManager();
                    statusMessages = context.Document.GetStatusMessages();
                }

                // Unlike TokenAggregatorProcess, a missing token manager makes this step fail.
                if (tokenManager == null)
                {
                    return false;
                }

                // With no options and no status messages, the loop below simply does nothing and
                // the step still returns true.
                if (options.Count == 0 && statusMessages != null)
                {
                    // Just say we pass if there are no tokens to create
                    PrintMessage(Resources.NoTokensSpecified, statusMessages, BPStatusMessageType.bpStatusTypeWarning);
                    return true;
                }

                // Entries are applied in load order, each as either a multivalued or a
                // single-valued assignment.
                foreach (TAOptions tokenOptions in options)
                {
                    if (tokenOptions.IsMultivalued)
                    {
                        // Assign the multivalued token
                        this.AssignMultivaluedToken(tokenManager, tokenOptions, statusMessages);
                    }
                    else
                    {
                        this.AssignSingleValueToken(tokenManager, tokenOptions, statusMessages);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message, unchecked((int)0x8003FFFE));
            }
            return true;
        }

        /// <summary>
        /// Only the first value expression is used; a null or empty list resolves the empty string
        /// instead.
        /// </summary>
        private void AssignSingleValueToken(IBPTokenManager tokenManager, TAOptions option, IBPStatusMessages statusMessages)
        {
            // Resolve the value
            string resolvedValue = ResolveTokens(tokenManager, option.TokenValue == null || option.TokenValue.Length == 0 ? string.Empty : option.TokenValue[0]);

            if (option.IsExistingToken)
            {
                try
                {
                    // A lookup that throws, or returns null and so throws on the assignment, is
                    // caught and reported as a TokenNotFound warning; processing moves on to the
                    // next option.
                    tokenManager.GetToken(option.TokenName).TokenValue = resolvedValue;
                }
                catch
                {
                    var strMessage = string.Format(Runtime.Resources.TokenNotFound, option.TokenName);
                    PrintMessage(strMessage, statusMessages, BPStatusMessageType.bpStatusTypeWarning);
                }
            }
            else
            {
                // A new token is created and added without checking whether one with that name
                // already exists.
                IBPToken token = CreateToken(option.TokenName, resolvedValue);
                tokenManager.AddToken(token);
            }

            // The information message is printed in both branches, including after a TokenNotFound
            // warning.
            string strMsg = string.Format(Resources.PatternMatchingTestFormat, option.TokenName, resolvedValue);
            if (statusMessages != null)
            {
                PrintMessage(strMsg, statusMessages, BPStatusMessageType.bpStatusTypeInformation);
            }
        }

        /// <summary>
        /// Each expression is resolved to an array and all results are concatenated in order; with
        /// no expressions the value list holds one empty string.
        /// </summary>
        private void AssignMultivaluedToken(IBPTokenManager tokenManager, TAOptions option, IBPStatusMessages statusMessages)
        {
            List<object> tokenValues = new List<object>();
            StringBuilder resolvedVals = new StringBuilder();
            if (option.TokenValue == null || option.TokenValue.Length == 0)
            {
                tokenValues.Add(string.Empty);
                resolvedVals.Append(";");
            }
            else
            {
                foreach (string val in option.TokenValue)
                {
                    string[] resolvedValues = ResolveTokensToArray(tokenManager, val);
                    tokenValues.AddRange(resolvedValues);
                    // The status text lists the unresolved expressions, e.g. ["a","b"] gives "a;
                    // b; ", while an empty list gives ";".
                    resolvedVals.Append(val + "; ");
                }
            }

            string strMsg = string.Format(Resources.PatternMatchingTestFormat, option.TokenName, resolvedVals.ToString());
            if (statusMessages != null)
            {
                PrintMessage(strMsg, statusMessages, BPStatusMessageType.bpStatusTypeInformation);
            }

            // For an existing token, AppendValues false overwrites the value. True puts the new
            // values after the old ones when the current value is an array; a null or non-array
            // value is replaced.
            if (option.IsExistingToken)
            {
                try
                {
                    IBPToken token = tokenManager.GetToken(option.TokenName);
                    if (option.AppendValues)
                    {
                        if (token.TokenValueEx != null)
                        {
                            // The cast to Array accepts an array of any element type, and its
                            // elements are copied into the object list one by one.
                            Array oldValues = token.TokenValueEx as Array;
                            if (oldValues != null)
                            {
                                List<object> allVals = new List<object>();
                                foreach (object val in oldValues)
                                {
                                    allVals.Add(val);
                                }

                                allVals.AddRange(tokenValues);
                                // For example, old ["x"] and new ["y","z"] give ["x","y","z"].
                                token.TokenValueEx = allVals.ToArray();
                            }
                            else
                            {
                                token.TokenValueEx = tokenValues.ToArray();
                            }
                        }
                        else
                        {
                            // Empty multivalued token
                            token.TokenValueEx = tokenValues.ToArray();
                        }
                    }
                    else
                    {
                        // Overwrite token
                        token.TokenValueEx = tokenValues.ToArray();
                    }
                }
                catch
                {
                    // Any failure in the update, including a missing token, becomes a warning, and
                    // the remaining options still run.
                    var strMessage = string.Format(Runtime.Resources.TokenNotFound, option.TokenName);
                    PrintMessage(strMessage, statusMessages, BPStatusMessageType.bpStatusTypeWarning);
                }
            }
            else
            {
                // The new token uses the array data type and TokenType 512. Since 512 & 4096 = 0,
                // TokenAggregatorProcess will not reuse a token created here and will create its
                // own.
                IBPToken token = this.CreateToken(option.TokenName, tokenValues.ToArray(), BPTokenDataType.bpTokenDataTypeArray);
                token.TokenType = 512;
                tokenManager.AddToken(token);
            }
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("TokenIdentifier10.BPProcessEx.1")]
    [Guid("56E8913F-4381-4380-9128-25086F304DDA")]
    [System.ComponentModel.LicenseProvider(typeof(QFLicenseProvider))]
    public partial class TokenIdentifier : BPProcess, IBPProcessEx
    {
        /// <summary>
        /// Rebuilt on each LoadProperties; while it is null OnProcess leaves the result false.
        /// </summary>
        private Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx tokenIdCondition;
        /// <summary>
        /// COM type resolved from a ProgID at construction; it is the service key under which the
        /// token manager is offered to the condition.
        /// </summary>
        private Type tokenManagerType;

        public TokenIdentifier()
        {
            this.tokenManagerType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPTokenManager.1");
            // LicenseManager.Validate throws a LicenseException when no valid license is granted,
            // so construction fails.
            System.ComponentModel.LicenseManager.Validate(typeof(Obnevio.QuickFields.Processes.Runtime.TokenIdentifier), this);
        }

        public override void LoadProperties(IBPXMLMarkup xmlReader)
        {
            try
            {
                this.tokenIdCondition = new Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx();
                // Expects the properties action
                string node = xmlReader.ReadNode();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(node);
                this.Name = xmlDoc.DocumentElement.GetAttribute("Name");
                // Reading starts at the root's first child and moves to the first following
                // Property element, from which the condition reads its own XML.
                using (XmlNodeReader nodeReader = new XmlNodeReader(xmlDoc.DocumentElement.FirstChild))
                {
                    nodeReader.ReadToFollowing("Property");
                    this.tokenIdCondition.ReadXml(nodeReader);
                }
            }
            catch (Exception e)
            {
                // Load failures use HRESULT 0x80040000, the same code as SaveProperties.
                throw new COMException(e.Message, unchecked((int)0x80040000));
            }
        }

        protected override bool OnProcess(IBPContext context)
        {
            // Declared outside the try so that the catch block can report the error against the
            // page.
            IBPPageEx page = null;
            try
            {
                page = context.Page;
                ServiceContainer serviceProvider = new ServiceContainer();
                IBPTokenManager tokenManager = null;
                IBPStatusMessages statusMessages = null;
                if (page != null)
                {
                    tokenManager = page.GetTokenManager();
                    statusMessages = page.GetStatusMessages();
                }
                else if (context.Document != null)
                {
                    tokenManager = context.Document.GetTokenManager();
                    statusMessages = context.Document.GetStatusMessages();
                }

                if (tokenManager == null)
                {
                    return false;
                }

                // Maps each token's full token string to the messages already printed for it
                // during this call, so repeats are suppressed.
                Dictionary<string, HashSet<string>> messageMap = new Dictionary<string, HashSet<string>>();
                // Only messages sent by TokenCondition objects are printed, and each distinct text
                // once per token per run. For example, two conditions on the same token reporting
                // the same text print it once, while two different texts both print.
                PrintMessageCallback printCallback = (sender, messageType, message, processName) =>
                {
                    TokenCondition senderCondition = sender as TokenCondition;
                    if (senderCondition != null)
                    {
                        // If passing token or default value, print error message if it hasn't been printed already
                        string tokenName = senderCondition.Definition.FullTokenString;
                        HashSet<string> messageSet = null;
                        if (!messageMap.TryGetValue(tokenName, out messageSet))
                        {
                            messageSet = new HashSet<string>();
                            messageMap[tokenName] = messageSet;
                        }

                        // Set should only allow 1 message per token name
                        if (!messageSet.Contains(message))
                        {
                            messageSet.Add(message);
                            this.PrintMessage(message, statusMessages, messageType, processName);
                        }
                    }
                };
                // The condition reaches the token manager and the callback through this container,
                // the manager keyed by tokenManagerType and the callback by its delegate type.
                serviceProvider.AddService(tokenManagerType, tokenManager);
                serviceProvider.AddService(typeof(PrintMessageCallback), printCallback);

                bool result = false;
                IConditionEvaluator evaluator = tokenIdCondition;
                if (evaluator != null)
                {
                    result = evaluator.Evaluate(serviceProvider);
                }

                // Results are shown in test mode or when a derived class forces display, and only
                // when there is a page; document-level runs print nothing here.
                if (this.AlwaysDisplayResults || Mode == BPProcessMode.bpProcessModeTest)
                {
                    string strMsg = result ? this.TestSucceededMessage : this.TestFailedMessage;
                    if (page != null)
                    {
                        PrintMessage(strMsg, statusMessages, BPStatusMessageType.bpStatusTypeInformation);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown here: the message is reported against the page,
                // which may be null, and the step fails.
                PrintErrorMessage(ex.Message, page);
                return false;
            }
        }

        /// <summary>
        /// Overridable by derived classes to print the result outside test mode.
        /// </summary>
        protected virtual bool AlwaysDisplayResults
        {
            get { return false; }
        }

        /// <summary>
        /// Overridable success and failure texts used in the result message.
        /// </summary>
        protected virtual string TestSucceededMessage
        {
            get { return Resources.TokenIdSuccessMessage; }
        }

        protected virtual string TestFailedMessage
        {
            get { return Resources.TokenIdFailedMessage; }
        }

        /// <summary>
        /// Only the page range is written, as element content rather than a Range attribute.
        /// </summary>
        public override void SaveProperties(IBPXMLMarkup xmlWriter)
        {
            try
            {
                xmlWriter.WriteStartElement("PageRange", this.PageRange.Range);
                xmlWriter.WriteEndElement();
            }
            catch (Exception e)
            {
                throw new COMException(e.Message, unchecked((int)0x80040000));
            }
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("TokenSubstitution10.BPProcessEx.1")]
    [Guid("416D5608-506B-4767-AFB6-FFAC46136C4D")]
    [System.ComponentModel.LicenseProvider(typeof(QFLicenseProvider))]
    public partial class TextSubstitutionProcess : BPProcess, IBPProcessEx
    {
        // one entry per rule in each list
        private List<string> names;
        /// <summary>
        /// Every list is aligned by index, so entry i in each describes rule i; LoadProperties adds
        /// to all of them in one pass per Substitution, and SaveProperties walks regexps.Count
        /// indexing the others.
        /// </summary>
        private List<bool> matchTokens;
        private List<string> searchInputs;
        private List<string> lines;
        private List<string> regexps;
        private List<string> substitutions;
        private List<bool> matchCases;
        private List<bool> subInPlaces;
        private List<bool> clearInvalids;
        /// <summary>
        /// Set when LoadProperties fails, just before the COMException is rethrown.
        /// </summary>
        private bool loadError;
        /// <summary>
        /// Becomes true if any loaded rule has Type Text and is not reset by later rules.
        /// </summary>
        private bool useText;

        public TextSubstitutionProcess()
        {
            this.names = new List<string>();
            this.matchTokens = new List<bool>();
            this.searchInputs = new List<string>();
            this.lines = new List<string>();
            this.regexps = new List<string>();
            this.substitutions = new List<string>();
            this.matchCases = new List<bool>();
            this.subInPlaces = new List<bool>();
            this.clearInvalids = new List<bool>();
            // Construction fails with a LicenseException when no valid license is granted.
            System.ComponentModel.LicenseManager.Validate(typeof(Obnevio.QuickFields.Processes.Runtime.TextSubstitutionProcess), this);
        }

        public override void LoadProperties(IBPXMLMarkup xmlReader)
        {
            try
            {
                string currentElement = xmlReader.GetCurrentElementName();
                // Same two-phase walk as TokenAssignerProcess: skip to Substitutions while reading
                // Name and Range, then read rules until an element named Process is reached.
                while (currentElement != "Substitutions")
                {
                    if (currentElement == "Process")
                    {
                        this.Name = xmlReader.ReadAttribute("Name");
                    }

                    if (currentElement == "PageRange")
                    {
                        string strRange = xmlReader.ReadAttribute("Range");
                        this.PageRange.Range = strRange;
                    }

                    xmlReader.ReadToNextElement();
                    currentElement = xmlReader.GetCurrentElementName();
                }

                // Move to next node
                xmlReader.ReadToNextElement();

                currentElement = xmlReader.GetCurrentElementName();
                while (currentElement != "Process")
                {
                    if (currentElement == "Substitution")
                    {
                        names.Add(xmlReader.ReadAttribute("Name"));
                        string strType = xmlReader.ReadAttribute("Type");
                        // Enum.Parse throws on a name not in SearchType. Only whether the type is
                        // Token is kept, so on save any other value is written back as Text.
                        SearchType type = (SearchType)Enum.Parse(typeof(SearchType), strType);
                        matchTokens.Add(type == SearchType.Token);
                        if (type == SearchType.Text)
                        {
                            useText = true;
                        }
                        searchInputs.Add(xmlReader.ReadAttribute("SearchText"));
                        lines.Add(xmlReader.ReadAttribute("Lines"));
                        var strRegExp = xmlReader.ReadAttribute("RegExp");
                        // A pattern of ".*" is stored as ".+", so an empty match is no longer
                        // possible, and SaveProperties writes ".+" back.
                        if (strRegExp == ".*")
                            regexps.Add(".+");
                        else
                            regexps.Add(strRegExp);
                        substitutions.Add(xmlReader.ReadAttribute("Replacement"));
                        // MatchCase and SubstituteInPlace are required and throw if missing or not
                        // true or false, whereas ClearNotFound defaults to false when absent,
                        // empty or unparseable.
                        matchCases.Add(Boolean.Parse(xmlReader.ReadAttribute("MatchCase")));
                        subInPlaces.Add(Boolean.Parse(xmlReader.ReadAttribute("SubstituteInPlace")));
                        var clearNotFound = xmlReader.ReadAttribute("ClearNotFound");
                        var value = false;
                        if (!string.IsNullOrEmpty(clearNotFound) && Boolean.TryParse(clearNotFound, out value))
                        {
                            clearInvalids.Add(value);
                        }
                        else
                        {
                            clearInvalids.Add(false);
                        }
                    }
                    xmlReader.ReadToNextElement();
                    currentElement = xmlReader.GetCurrentElementName();
                }
            }
            catch (Exception e)
            {
                // loadError is set before rethrowing with HRESULT 0x80040005, the code also used
                // by SaveProperties.
                loadError = true;
                throw new COMException(e.Message, unchecked((int)0x80040005));
            }
        }

        public override void SaveProperties(IBPXMLMarkup xmlWriter)
        {
            try
            {
                xmlWriter.WriteStartElement("PageRange", null);
                xmlWriter.WriteAttribute("Range", this.PageRange.Range);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Substitutions", null);
                // One Substitution element is written per rule with every attribute LoadProperties
                // reads, ClearNotFound included, so a saved step loads back with the same rules.
                for (int count = 0; count < this.regexps.Count; count++)
                {
                    xmlWriter.WriteStartElement("Substitution", null);
                    xmlWriter.WriteAttribute("Name", this.names[count]);
                    xmlWriter.WriteAttribute("Type", (this.matchTokens[count] ? SearchType.Token : SearchType.Text).ToString());
                    xmlWriter.WriteAttribute("SearchText", this.searchInputs[count]);
                    xmlWriter.WriteAttribute("Lines", this.lines[count]);
                    xmlWriter.WriteAttribute("RegExp", this.regexps[count]);
                    xmlWriter.WriteAttribute("Replacement", this.substitutions[count]);
                    xmlWriter.WriteAttribute("MatchCase", this.matchCases[count].ToString());
                    xmlWriter.WriteAttribute("SubstituteInPlace", this.subInPlaces[count].ToString());
                    xmlWriter.WriteAttribute("ClearNotFound", this.clearInvalids[count].ToString());
                    xmlWriter.WriteEndElement(); //</Substitution>
                }
                xmlWriter.WriteEndElement(); // </Substitutions>
            }
            catch (Exception e)
            {
                throw new COMException(e.Message, unchecked((int)0x80040005));
            }
        }
    }
}
