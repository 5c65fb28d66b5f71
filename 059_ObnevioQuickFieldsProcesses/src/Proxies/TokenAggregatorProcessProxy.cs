/*
 * Defines a paged process that offers a page range and a token-capture string for editing, and
 * exposes a single multivalued token named after the process. The capture string is stored as a
 * TokenCapture element written right after the base properties in both the session and the
 * published XML. The session reader expects it at that same position, so the write and read
 * overrides must stay in step. The token list is rebuilt from scratch on each GetTokens call.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Represents a process that can aggregate multivalued tokens.
    /// </summary>
    [SRDisplayName("TokenAggregatorProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("TokenAggregatorProcessDesc")]
    [SRBitmap("TokenAggregatorProcessIcon")]
    [System.ComponentModel.DesignerCategory("process")]
    [ProcessTypeConversion(ProcessCategoryTypes.Process)]
    [ProcessSupport(false, false, SupportLies = false)]
    [HelpTopic(Keyword = "Token Aggregator")]
    [System.ComponentModel.Designer(typeof(TokenAggregatorProcessDesigner), typeof(BPItemDesigner))]
    public sealed class TokenAggregatorProcessProxy : PagedProcessProxy, IPageRange
    {
        #region Fields

        /// <summary>
        /// Backing store for TokenCapture; the session reader assigns it directly instead of going
        /// through the property setter.
        /// </summary>
        private string tokenCapture;

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TokenAggregatorProcessProxy()
            : base("TokenAggregator.BPProcessEx.1")
        {

        }

        #endregion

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
            // The override adds no behaviour: both accessors delegate to the base, and it exists
            // so the attributes above can show the range in the edit panel.
            get
            {
                return base.PageRange;
            }
            set
            {
                base.PageRange = value;
            }
        }

        /// <summary>
        /// Gets or sets the token that represents the pattern this process will be looking for.
        /// </summary>
        [Sortable(2)]
        [SRDisplayName("TokenCaptureDisplayName")]
        [SRInstructions("TokenCaptureInstructions")]
        [EditControl(typeof(TextBoxWithTokensEditControl), false, ShowInstructions = true)]
        [HREditPanelHelp("TokenCapture_Title", "TokenCapture_Text")]
        public string TokenCapture
        {
            get
            {
                return tokenCapture;
            }

            set
            {
                // Strings compare by value here, so assigning an equal string raises no change
                // notification.
                if (tokenCapture != value)
                {
                    string oldValue = tokenCapture;
                    tokenCapture = value;
                    OnPropertyChanged("TokenCapture", oldValue, value);
                }
            }
        }

        #endregion

        #region ProcessProxy Overrides

        /// <summary>
        /// Called when session properties are being read.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // ReadElementString requires the current element to be named TokenCapture and throws
            // otherwise, so this must follow the base read. Assigning the field rather than the
            // property means loading raises no change notification.
            this.tokenCapture = reader.ReadElementString("TokenCapture");
        }

        /// <summary>
        /// Writes XML to be persisted.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            // A null capture is written as an empty element, which reads back as an empty string
            // rather than null.
            writer.WriteElementString("TokenCapture", tokenCapture);
        }

        /// <summary>
        /// Writes to the published xml.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnPublishProperties(writer, provider);
            // Published XML carries the same element as the session XML, after the base published
            // properties.
            writer.WriteElementString("TokenCapture", tokenCapture);
        }

        /// <summary>
        /// Gets the tokens contained by this proxy.
        /// </summary>
        /// <returns></returns>
        public override ReadOnlyCollection<Token> GetTokens()
        {
            // Clearing first keeps repeated calls from piling up duplicate tokens.
            ClearTokens();
            // The token takes the process Name as its own name, so after a rename the next call
            // yields the new name; it is flagged both multivalued and custom name/value.
            AddToken(new Token(Name, TokenType.MultipleValues | TokenType.CustomNamevalue, this, Name));
            return base.GetTokens();
        }
        #endregion
    }
}
