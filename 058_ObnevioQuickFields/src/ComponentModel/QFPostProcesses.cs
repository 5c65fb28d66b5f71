/*
 * Serves as the post-processing container for QuickFields document classes and builds the list of
 * tokens its scripts can use. The PostProcessingType setting is not stored here; it reads and
 * writes the RunAtStore flag of the document class that BPManager finds for this item.
 * GetAvailableTokens adds tokens in a set order: the page count token, then the base class tokens,
 * then one dynamic token per template field. The field tokens are added only when post processing
 * runs at store. The page count and field tokens rely on GetDocumentClass, which checks only the
 * direct parent for a QF8DocumentClass.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Performs actions on text extracted from pages.
    /// </summary>
    [Designer(typeof(Design.QFPostProcessesDesigner),typeof(BPItemDesigner))]
    [HelpTopic(Keyword = "Storage Processing")]
    [EditPanelHeader()]
    class QFPostProcesses : PostProcesses
    {
        /// <summary>
        /// A property that selects when the post processing runs.
        /// </summary>
        /// <value>The type of the post processing.</value>
        [SortableAttribute(3)]
        [SRDisplayName("PostProcessingType_Name")]
        [SRInstructions("PostProcessingType_Description")]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(PostProcessingType) }, false)]
        [EditPanelDisplayOptions(Border = 0, SelectionStyle = SelectionStyle.TitleAndContent, TitleBorderOnly = false)]
        public PostProcessingType PostProcessingType
        {
            get
            {
                QFDocumentClass dc = BPManager.Instance.FindDocumentClass(this) as QFDocumentClass;
                if (dc == null)
                {
                    // When no QuickFields document class is found, the getter reports RunOnStore,
                    // the same answer as RunAtStore being true.
                    return PostProcessingType.RunOnStore;
                }
                return dc.RunAtStore ? PostProcessingType.RunOnStore : PostProcessingType.RunOnDocFinished;
            }
            set
            {
                QFDocumentClass dc = BPManager.Instance.FindDocumentClass(this) as QFDocumentClass;
                if (dc != null)
                {
                    // If no class is found the assignment is dropped, and the getter then reports
                    // RunOnStore whatever was set.
                    dc.RunAtStore = value == PostProcessingType.RunOnStore;
                }
            }
        }

        /// <summary>
        /// Gets the available tokens.
        /// </summary>
        /// <param name="currentItemKey">The current item key.</param>
        /// <returns></returns>
        public override ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
        {
            List<Token> tokens = new List<Token>();

            // page count is always available
            QF8DocumentClass quickFieldsDocClass = GetDocumentClass();
            // quickFieldsDocClass is null when the parent is not a QF8DocumentClass, and the page
            // count token is still added with that null class.
            tokens.Add(new Token(Resources.PageCountToken, TokenType.PageCount, quickFieldsDocClass));

            tokens.AddRange(base.GetAvailableTokens(currentItemKey));

            // document fields are only available for run at store scripts
            if (this.PostProcessingType == PostProcessingType.RunOnStore
                && quickFieldsDocClass != null
                && currentItemKey != null
                && !currentItemKey.Equals(quickFieldsDocClass.Key, StringComparison.InvariantCultureIgnoreCase))
            {
                // This is reached only when running at store, a parent class exists, and the
                // current item key is given and differs from the class key (ignoring case), so the
                // class itself is offered no field tokens.
                IList<FieldProperties> templateFields = quickFieldsDocClass.TemplateFields;
                if (templateFields != null && templateFields.Count > 0)
                {
                    List<Token> fieldTokens = new List<Token>();
                    foreach (FieldProperties field in templateFields)
                    {
                        // A field named Amount yields the dynamic-fields prefix, a dot, then
                        // Amount.
                        string token = string.Format("{0}.{1}", Resources.DynamicFieldsTokenFormat, field.Name);
                        fieldTokens.Add(new Token(token, TokenType.DynamicToken, this, Resources.FieldsSubmenuName, field.Name));
                    }
                    tokens.AddRange(fieldTokens);
                }
            }

            return tokens.AsReadOnly();
        }

        private QF8DocumentClass GetDocumentClass()
        {
            // The cast gives access to Parent; only the direct parent is checked, with no walk
            // further up the tree.
            ISessionItem parent = this;
            if (parent != null && parent.Parent != null)
            {
                QF8DocumentClass docClass = parent.Parent as QF8DocumentClass;
                if (docClass != null)
                {
                    return docClass;
                }
            }
            return null;
        }
    }
}
