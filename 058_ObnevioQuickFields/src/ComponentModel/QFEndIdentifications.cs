/*
 * Models the end-of-document identification step for a QuickFields session, and publishes it as
 * XML process definitions. The item's inherited enabled flag is also the "use end page
 * identification" switch. The Options property packs that flag and the document length into one
 * value. Setting Options writes both back and refreshes the session tree, property viewer and
 * modified state. The document length is stored on the owning QFDocumentClass, not on this item.
 * Publish writes each enabled publishing process, then ANDs the conditions of all enabled
 * identification processes into a single token-identifier process.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.Serialization;
using Obnevio.ComponentModel;
using System.ComponentModel;
using Obnevio.QuickFields.Connection;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Both designers are registered by attribute: one drives the item in the session tree, the
    /// other handles drag and drop of processes onto it.
    /// </summary>
    [HelpTopic(Keyword="End Processes")]
    [Designer(typeof(QFEndIdentificationsDesigner), typeof(BPItemDesigner))]
    [EditPanelHeader()]
    [Designer(typeof(QFEndIdentificationsDragDropDesigner), typeof(DragDropDesigner))]
    internal class QFEndIdentifications : EndIdentifications
    {
        #region Constructors

        public QFEndIdentifications()
        {
            // New instances start with end page identification switched off, so Options reports
            // UseEndPageIdentification false until a user turns it on.
            base.Enabled = false;
        }

        #endregion

        [SRDisplayName("EndIdentificationOptions_DisplayName")]
        [EditControl(typeof(UI.QFEndIdentificationEditControl), false)]
        [EditPanelDisplayOptions(Border=0, SelectionStyle=SelectionStyle.Follow, TitleBorderOnly=false)]
        [Sortable(2)]
        public virtual QFEndIdentificationOptions Options
        {
            get
            {
                // A fresh options object is built on every read, so changing its members does
                // nothing until the object is assigned back through the setter.
                return new QFEndIdentificationOptions
                {
                    UseEndPageIdentification = base.Enabled,
                    DocumentLength = this.DocumentLength
                };
            }
            set
            {

                // A null assignment is ignored, leaving length, flag and views unchanged.
                if (value != null)
                {
                    this.DocumentLength = value.DocumentLength;
                    base.Enabled = value.UseEndPageIdentification;

                    // Each manager view may be absent, for example before a session is open, so
                    // each refresh is guarded separately.
                    if (BPManager.Instance.SessionTreeViewer != null)
                    {
                        BPManager.Instance.SessionTreeViewer.UpdateItem(this);
                    }

                    if (BPManager.Instance.PropertyViewer != null)
                    {
                        BPManager.Instance.PropertyViewer.SelectItem(this);
                    }

                    if (BPManager.Instance.CurrentSession != null)
                    {
                        BPManager.Instance.CurrentSession.MarkModified(this);
                    }
                }
            }
        }

        [EditControl("Obnevio.BatchProcessor.UI.DocumentLengthEditControl, Obnevio.BatchProcessor.UI", false)]
        [Sortable(1)]
		[Browsable(false)]
        [SRDisplayName("DocumentLength_DisplayName")]
		[SRInstructions("DocumentLength_Instructions")]
        [EditPanelDisplayOptions(Border=0, SelectionStyle=SelectionStyle.Follow, TitleBorderOnly=false)]
        public virtual int DocumentLength
        {
            get 
            { 
                // The value belongs to the document class that owns this item; 0 is reported when
                // no QFDocumentClass owner is found.
                QFDocumentClass documentClass = BPManager.Instance.FindDocumentClass(this) as QFDocumentClass;
                if (documentClass == null) {return 0;}
                return documentClass.DocumentLength; 
            }
            set
            {
                QFDocumentClass documentClass = BPManager.Instance.FindDocumentClass(this) as QFDocumentClass;
                
                // With no QFDocumentClass owner the assigned length is dropped, and a later read
                // returns 0.
                if (documentClass != null)
                {
                    documentClass.DocumentLength = value;
                }
            }
        }

        #region Publish

        public override void Publish(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            // Collects the condition of every enabled identification process, so that all of them
            // must hold together.
            CompositeConditionEx andedConditions = new CompositeConditionEx();
            andedConditions.IsConjunction = true;

            // Nothing at all is written while end page identification is off or no child process
            // is enabled.
            if (base.Enabled && base.EnabledCount > 0)
            {
                writer.WriteStartElement("Processes");

                bool imageModifiable = this.CheckImageModifiedAttributes();
                XmlUtility.WriteAttributeString(writer, "ModifyImage", imageModifiable);

                bool firstProcessPublished = false;

                // One child may be both a publisher and a condition holder, so both checks run for
                // every enabled proxy.
                foreach (BatchProcessor.ComponentModel.ProcessProxy proxy in this)
                {
                    if (proxy.Enabled)
                    {
                        if (proxy is IBPPublisher)
                        {
                            // The flag returned by PublishProcess is fed into the next call, so it
                            // stays the single record of whether a group element is open.
                            firstProcessPublished = this.PublishProcess(writer, provider, firstProcessPublished, (IBPPublisher)proxy, false);
                        }

                        if (proxy is IIdentificationCondition && ((IIdentificationCondition)proxy).Condition != null)
                        {
                            ((IIdentificationCondition)proxy).ProcessConditionForPublish(((IIdentificationCondition)proxy).Condition);
                            andedConditions.Add(((IIdentificationCondition)proxy).Condition);
                        }
                    }
                }

                // For example, two enabled proxies with conditions A and B give a list of [A, B],
                // published as one process that requires both A and B.
                if (andedConditions.Count > 0)
                {
                    // The identification process must sit inside a ProcessGroup, so one is opened
                    // here if the publishing loop has not left one open.
                    if (!firstProcessPublished)
                    {
                        writer.WriteStartElement("ProcessGroup");
                        firstProcessPublished = true;
                    }

                    PublishIdentification(writer, provider, andedConditions, false);
                }

                // A true flag means one group element is still open; it is closed before the outer
                // Processes element.
                if (firstProcessPublished)
                {
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        #endregion

        #region Token Related Functions
        public override ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
        {
            List<Token> tokenList = new List<Token>(base.GetAvailableTokens(currentItemKey));

            // The integer page token is put first, ahead of every token supplied by the base
            // class.
            tokenList.Insert(0, new Token(Resources.PageToken, TokenType.Integer));

            return tokenList.AsReadOnly();
        }

        public override ReadOnlyCollection<Token> GetTokens()
        {
            List<Token> tokenList = new List<Token>(base.GetTokens());

            // Same ordering as GetAvailableTokens: the page token comes before the base tokens.
            tokenList.Insert(0, new Token(Resources.PageToken, TokenType.Integer));
            return tokenList.AsReadOnly();
        }

        #endregion

        #region EndIdentifications Members

        /// <summary>
        /// Publishes one proxy's condition by itself as a conditional process; proxies without a
        /// condition write nothing.
        /// </summary>
        protected override void PublishConditionalIdentification(ProcessProxy proxy, XmlWriter writer, IServiceProvider provider)
        {
            IIdentificationCondition idCondition = proxy as IIdentificationCondition;

            if (idCondition != null && idCondition.Condition != null)
            {
                // With a single condition the conjunction flag is left at its default, which does
                // not change the result.
                CompositeConditionEx andedConditions = new CompositeConditionEx();
                idCondition.ProcessConditionForPublish(idCondition.Condition);
                andedConditions.Add(idCondition.Condition);
                this.PublishIdentification(writer, provider, andedConditions, true);
            }
        }

        /// <summary>
        /// Writes one Process element whose IdentificationCondition property holds the published
        /// condition tree.
        /// </summary>
        private void PublishIdentification(XmlWriter writer, IServiceProvider provider, CompositeConditionEx idCondition, bool isConditional)
        {
            writer.WriteStartElement("Process");
            // A new GUID is generated on each call, so the Name attribute differs every time the
            // same item is published.
            Guid idName = System.Guid.NewGuid();
            writer.WriteAttributeString("Name", idName.ToString());
            // The ProgID selects the runtime process: a conditional one for a per-proxy call, a
            // token identifier for the ANDed group.
            writer.WriteAttributeString("ProgID", isConditional ? "Conditional.BPProcessEx.1" : "TokenIdentifier.BPProcessEx.1");
            bool enabled = true;
            writer.WriteAttributeString("Enabled", enabled.ToString());

            writer.WriteStartElement("Property");
            writer.WriteAttributeString("Name", "IdentificationCondition");

            idCondition.Publish(writer, provider);

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        #endregion

    }
}
