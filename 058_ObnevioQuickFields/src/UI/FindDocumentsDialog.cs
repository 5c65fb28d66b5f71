using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Tool window that finds the processed documents of the current session whose name or field
    /// values hold the text searched for; choosing a result selects it in the revision tree.
    /// </summary>
    public class FindDocumentsDialog : UserControl, IBackendItem
    {
        readonly TextBox uxSearch = new TextBox();
        readonly Button uxFind = new Button();
        readonly ListView uxResults = new ListView();

        public FindDocumentsDialog()
        {
            uxSearch.SetBounds(4, 4, 200, 22);
            uxSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            uxFind.Text = Resources.FindDocuments_Find;
            uxFind.SetBounds(210, 3, 75, 24);
            uxFind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            uxResults.SetBounds(4, 32, 281, 160);
            uxResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            uxResults.View = View.Details;
            uxResults.FullRowSelect = true;
            uxResults.Columns.Add(Resources.FindDocuments_Document, 150);
            uxResults.Columns.Add(Resources.FindDocuments_DocumentClass, 120);
            Controls.AddRange(new Control[] { uxSearch, uxFind, uxResults });
            Size = new Size(289, 196);

            // Enter in the search box runs the same search as the Find button.
            uxFind.Click += delegate { Find(uxSearch.Text); };
            uxSearch.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                    Find(uxSearch.Text);
            };
            uxResults.ItemActivate += HandleResultActivate;
        }

        public string Title { get; set; }

        public string Description { get; set; }

        public Image Image
        {
            get { return null; }
        }

        public bool IsTabbedDocument
        {
            get { return false; }
        }

        public Control Control
        {
            get { return this; }
        }

        public string Key
        {
            get { return "FindDocumentsWindow"; }
        }

        /// <summary>
        /// Title and Description are plain properties that never raise change events, so
        /// subscribers are not stored.
        /// </summary>
        public event TitleChangedEventHandler TitleChanged { add { } remove { } }

        public event DescriptionChangedEventHandler DescriptionChanged { add { } remove { } }

        /// <summary>Lists the documents of the current session that match the text (all of them for an empty text).</summary>
        public void Find(string text)
        {
            uxResults.BeginUpdate();
            uxResults.Items.Clear();
            ISession session = BPManager.Instance.CurrentSession;
            if (session != null)
                AddMatches(session.DocumentManager, text ?? String.Empty);
            uxResults.EndUpdate();
        }

        /// <summary>
        /// Walks nested collections to any depth. A document is tested before the enumerable check,
        /// so a document that is also enumerable is listed and not descended into.
        /// </summary>
        void AddMatches(IEnumerable items, string text)
        {
            foreach (object item in items)
            {
                IDocument document = item as IDocument;
                if (document != null)
                {
                    if (Matches(document, text))
                        uxResults.Items.Add(new ListViewItem(new[] { ((IRevisionItem)document).Name, document.DocumentClassName }) { Tag = document });
                }
                else if (item is IEnumerable)
                {
                    AddMatches((IEnumerable)item, text);
                }
            }
        }

        static bool Matches(IDocument document, string text)
        {
            // An empty search text matches every document.
            if (text.Length == 0 || Contains(((IRevisionItem)document).Name, text))
                return true;
            if (document.Fields != null && document.Fields.FieldValueStore != null)
                foreach (System.Collections.Generic.KeyValuePair<string, object[]> field in document.Fields.FieldValueStore)
                    if (field.Value != null && Array.Exists(field.Value, value => Contains(Convert.ToString(value), text)))
                        return true;
            return false;
        }

        static bool Contains(string value, string text)
        {
            // The match is a case-insensitive substring test in the current culture, so "inv"
            // finds "Invoice".
            return value != null && value.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        void HandleResultActivate(object sender, EventArgs e)
        {
            if (uxResults.SelectedItems.Count > 0 && BPManager.Instance.RevisionTree != null)
                BPManager.Instance.RevisionTree.SelectedItem = (ISessionItem)uxResults.SelectedItems[0].Tag;
        }
    }
}
