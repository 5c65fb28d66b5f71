/*
 * Defines a token-assigning process in three variants: a preprocess base, a paged process and an
 * identification process, whose serialization attributes name the other two as conversion targets.
 * Each instance holds a list of CreateTokenInformation entries. GetTokens turns the entries not
 * flagged as existing tokens into new tokens through CreateTokenFromItem, which derives the token
 * flags from the multivalue and append settings. Session XML stores the entries inside one
 * AssignedTokens element after the base properties, and the reader consumes them in that order.
 * The two subclasses only re-declare properties to change their edit-panel attributes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.Processes.ComponentModel;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.QuickFields.Processes.UI;
using Obnevio.Serialization;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Represents a process that can assign token values.
    /// </summary>
    [SRDisplayName("TokenAssignerDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("TokenAssignerDesc")]
    [SRBitmap("TokenAssignerIcon")]
    [DesignerCategory("preprocess")]
    [ProcessType(ProcessTypes.WithBatchProcessor)]
    [SerializationProcessConverter(ProcessCategoryTypes.Preprocess, ProcessCategoryTypes.Process, typeof(TokenAssignerPagedProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Preprocess, ProcessCategoryTypes.Identification, typeof(TokenAssignerIdentificationProcessProxy))]
    [ProcessSupport(false, false)]
    [HelpTopic(Keyword="Assign Token Values")]
    [ProcessContext(ModifyImage = true)]
    [System.ComponentModel.Designer(typeof(TokenAssignerProcessDesigner), typeof(BPItemDesigner))]
    public class TokenAssignerProcessProxy : PagedProcessProxy
    {
        #region Fields
        /// <summary>
        /// Replaced as a whole by the AssignedTokens setter and by the session reader.
        /// </summary>
        private List<CreateTokenInformation> assignedTokens;

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TokenAssignerProcessProxy()
            : base("TokenAssigner.BPProcessEx.1")
        {
            // Starts empty, so a new proxy offers no tokens and writes an empty AssignedTokens
            // element.
            assignedTokens = new List<CreateTokenInformation>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the assigned token information.
        /// </summary>
        [SRDisplayName("AssignedTokensDisplayName")]
        [Sortable(2)]
        [EditControl(typeof(AssignedTokensEditControl), false)]
        [HREditPanelHelp("AssignedTokens_Title", "AssignedTokens_Text")]
        public virtual List<CreateTokenInformation> AssignedTokens
        {
            get
            {
                return assignedTokens;
            }

            set
            {
                // This is a reference comparison: editing the current list in place and assigning
                // it again raises no event; only a different list instance does.
                if (assignedTokens != value)
                {
                    List<CreateTokenInformation> oldValue = assignedTokens;
                    assignedTokens = value;
                    OnPropertyChanged("TokenAssigner", oldValue, value);
                }
            }
        }

        #endregion

        #region ProcessProxy Overrides

        /// <summary>
        /// Gets a value indicating whether the process needs to be able to modify the image.
        /// </summary>
        /// <remarks>
        /// This is a UI integration hint to enable or disable certain features.
        /// </remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsImageRelevant
        {
            // Reported as true so the UI treats this process as one that may modify the image.
            get { return true; }
        }

        /// <summary>
        /// Gets the tokens contained by this proxy.
        /// </summary>
        /// <returns></returns>
        public override ReadOnlyCollection<Token> GetTokens()
        {
            ClearTokens();

            // The setter accepts null, so a null list simply yields no tokens from this process.
            if (this.AssignedTokens != null)
            {
                //Create outputtokens
                foreach (CreateTokenInformation token in AssignedTokens)
                {
                    // Entries flagged as existing produce no token; for entries A (new) and B
                    // (existing) the result holds only A.
                    if (token.IsExistingToken == false)
                    {
                        Token pToken = CreateTokenFromItem(token);
                        AddToken(pToken);
                    }
                }
            }

            return base.GetTokens();
        }

        /// <summary>
        /// Gets a newly instantiated token from the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>a new token or null.</returns>
        public Token CreateTokenFromItem(CreateTokenInformation item)
        {
            // Every token starts as a single-valued custom name/value token owned by this process
            // and tagged with its Name.
            Token token = new Token(item.TokenName, TokenType.CustomNamevalue, this, this.Name);

            if (item.IsMultivalued)
            {
                token.Type = token.Type | TokenType.MultipleValues;
                // The append flag only counts for multivalued items: a single-valued item with
                // AppendToExistingTokenValues set still yields a plain CustomNamevalue token.
                if (item.AppendToExistingTokenValues)
                {
                    token.Type = token.Type | TokenType.AppendToExistingValues;
                }
            }

            return token;
        }

        /// <summary>
        /// Called when session properties are being read.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            // A fresh list is built on every read, so no entries from before the load survive,
            // even when the element is absent.
            List<CreateTokenInformation> tokenList = new List<CreateTokenInformation>();
            // If the current element is not AssignedTokens, nothing is consumed and the process
            // ends up with an empty list.
            if (reader.Name == "AssignedTokens")
            {
                if (reader.IsEmptyElement)
                {
                    // An empty element has no end tag, so one Read steps past it.
                    reader.Read();
                }
                else
                {
                    // Steps into the first child entry.
                    reader.Read();
                    // Each ReadXml call must leave the reader past its own entry, or this loop
                    // never reaches the closing tag.
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        CreateTokenInformation item = new CreateTokenInformation();
                        item.ReadXml(reader, version, provider);
                        tokenList.Add(item);
                    }
                    // Consumes the closing AssignedTokens tag so the next reader starts at the
                    // following element.
                    reader.ReadEndElement();
                }
            }

            // Assigning through the property always raises a change event here, because the new
            // list is a different instance.
            this.AssignedTokens = tokenList;
        }

        /// <summary>
        /// Writes XML to be persisted.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            // The wrapper is written even for zero entries, giving the empty element that the
            // reader handles separately.
            writer.WriteStartElement("AssignedTokens");
            foreach (CreateTokenInformation item in AssignedTokens)
            {
                item.WriteXml(writer, provider);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Need token values to be written to session xml.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Unlike the session writer, the base publish step is not called, so the published
            // output holds only the AssignedTokens element.
            writer.WriteStartElement("AssignedTokens");
            foreach (CreateTokenInformation item in AssignedTokens)
            {
                item.WriteXml(writer, provider);
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Represents a paged type of token assigner.
    /// </summary>
    [SRDisplayName("TokenAssignerDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("TokenAssignerDesc")]
    [SRBitmap("TokenAssignerIcon")]
    [DesignerCategory("process")]
    [SerializationProcessConverter(ProcessCategoryTypes.Process, ProcessCategoryTypes.Preprocess, typeof(TokenAssignerProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Process, ProcessCategoryTypes.Identification, typeof(TokenAssignerIdentificationProcessProxy))]
    public class TokenAssignerPagedProcessProxy : TokenAssignerProcessProxy, IPageRange
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the page range.
        /// </summary>
        [Sortable(1)]
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
        [Browsable(true)]
        public override string PageRange
        {
            // Only re-exposes the base page range under edit-panel attributes; both accessors
            // delegate to the base.
            get
            {
                return base.PageRange;
            }
            set
            {
                base.PageRange = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents an identification type of token assigner.
    /// </summary>
    [SRDisplayName("TokenAssignerDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("TokenAssignerDesc")]
    [SRBitmap("TokenAssignerIcon")]
    [DesignerCategory("identification")]
    [SerializationProcessConverter(ProcessCategoryTypes.Identification, ProcessCategoryTypes.Preprocess, typeof(TokenAssignerProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Identification, ProcessCategoryTypes.Process, typeof(TokenAssignerPagedProcessProxy))]
    public class TokenAssignerIdentificationProcessProxy : TokenAssignerProcessProxy
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the list of created tokens.
        /// </summary>
        [SRDisplayName("AssignedTokensDisplayName")]
        [Sortable(2)]
        [EditControl(typeof(AssignedTokensEditControl), new object[] { false }, false)]
        [HREditPanelHelp("AssignedTokens_Title", "AssignedTokens_Text")]
        public override List<CreateTokenInformation> AssignedTokens
        {
            // The override changes only the edit control's constructor argument in the attribute
            // above; both accessors delegate, so the base setter's reference check and change
            // event still apply.
            get
            {
                return base.AssignedTokens;
            }

            set
            {
                base.AssignedTokens = value;
            }
        }

        #endregion
    }
}
