/*
 * Models a folder in a revision that holds documents and keeps its name as a path starting with
 * the folder path separator. It also answers name and count queries over its direct documents.
 * HasDocument ignores case, but the name map does not. The page count casts every child to
 * IDocument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [BPItem(AdminItem = false)]
    [SRBitmap("Folder")]
    [StandardCommandSupport(SupportDelete = true, SupportPaste = true)]
    [Obnevio.ComponentModel.WizardIgnore(true)]
    [Obnevio.ComponentModel.EditPanelHeader]
    [Designer(typeof(FolderDesigner), typeof(BPItemDesigner))]
    public class Folder : BaseRevisionItem<IDocument>
    {
        [Browsable(false)]
        protected override SessionItemType ItemType
        {
            get { return SessionItemType.Folder; }
        }

        /// <summary>
        /// Case-insensitive test over this folder's documents, so "Invoice" and "INVOICE" count as
        /// the same name.
        /// </summary>
        public bool HasDocument(string docName)
        {
            foreach (IDocument d in this)
            {
                if (String.Compare(docName, d.Name, true) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps each document name to true using the default case-sensitive comparer: names
        /// differing only in case get separate keys, while exact duplicates collapse into one
        /// entry.
        /// </summary>
        public IDictionary<string, bool> GenerateDocumentNameMap()
        {
            Dictionary<string, bool> retVal = new Dictionary<string,bool>();
            foreach(IDocument d in this)
            {
                retVal[d.Name] = true;
            }

            return retVal;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [SRInstructions("FolderPath_Instructions")]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(TitleBarHeight = 0, Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Selected, TitleBorderOnly = false, TitleFontSize = 8, MarginTop = 7, MarginBottom = 15)]
        [Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.FolderPathEditControl, Obnevio.BatchProcessor.UI", false)]
        [Browsable(true)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // With separator S, "Reports" is stored as S + "Reports", a value already starting
                // with S is kept as given, and null or empty becomes S alone.
                if (String.IsNullOrEmpty(value) == false && value.StartsWith(Resources.FolderPathSeparator))
                {
                    base.Name = value;
                }
                else
                {
                    base.Name = String.Concat(Resources.FolderPathSeparator, value);
                }
            }
        }

        /// <summary>
        /// Counts direct children of the requested type; for Page it adds each document's page
        /// count instead, so two documents of 3 and 5 pages give 8.
        /// </summary>
        public int GetTotalCount(SessionItemType type)
        {
            int count = 0;
            foreach (IRevisionItem item in this)
            {
                if (item.ItemType == type)
                    count++;

                if (type == SessionItemType.Page)
                {
                    count += ((IDocument) item).Count;
                }
            }

            return count;
        }

        #region Overrides of NodeItemBase
        [Browsable(false)]
        public override bool CanRename
        {
            get
            {
                // Always true, so every folder may be renamed.
                return true;
            }
        }
        #endregion


    }
}
