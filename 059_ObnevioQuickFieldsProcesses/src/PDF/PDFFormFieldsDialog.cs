using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.PDF
{
    /// <summary>
    /// Chooses which form fields of a PDF master form are read into tokens, under which token
    /// names, and which field groups (fields whose names match an expression) make one token each.
    /// The page of the chosen field is shown beside the lists with the field highlighted.
    /// </summary>
    public class PDFFormFieldsDialog : Form
    {
        /// <summary>
        /// The chosen field's page is drawn from this file with this password.
        /// </summary>
        private readonly string fileName;
        private readonly byte[] password;
        private readonly PDFFormImages images;
        private readonly PDFFieldProxyCollection fields;
        private readonly DataGridView uxFields = new DataGridView();
        private readonly DataGridView uxGroups = new DataGridView();
        private readonly PictureBox uxPage = new PictureBox();

        public PDFFormFieldsDialog(string fileName, byte[] password, PDFFormImages images, PDFFieldCollection fieldsFromFile,
            PDFFieldProxyCollection selectedBefore, List<PDFFieldGroup> groups, bool groupSelected, string selectedFieldName)
        {
            this.fileName = fileName;
            this.password = password;
            this.images = images;
            // The fields chosen before stay as they were; fields of the file not known before are offered unselected.
            fields = selectedBefore.Clone();
            foreach (PDFField field in fieldsFromFile)
            {
                if (!fields.Exists(known => known.Name == field.Name))
                    fields.Add(new PDFFieldProxy(field) { Selected = false });
            }
            // InitializeComponent hooks CurrentCellChanged to ShowCurrentField, which reads
            // fields, images and the file, so these are set first.
            InitializeComponent();

            foreach (PDFFieldProxy field in fields)
            {
                int row = uxFields.Rows.Add(field.Selected, field.Name, field.TokenName, PDFUtility.GetFieldDisplayValue(field));
                // The row keeps its proxy. PDFFields clones it, so grid edits reach only the
                // returned copies.
                uxFields.Rows[row].Tag = field;
                // A name selects a row only in the list that groupSelected names, since a field
                // and a group may share a name.
                if (!groupSelected && field.Name == selectedFieldName)
                    uxFields.CurrentCell = uxFields.Rows[row].Cells[0];
            }
            foreach (PDFFieldGroup group in groups)
            {
                int row = uxGroups.Rows.Add(group.Name, group.Regex);
                if (groupSelected && group.Name == selectedFieldName)
                    uxGroups.CurrentCell = uxGroups.Rows[row].Cells[0];
            }
            // Draws the page even when no row became current; with no current field page 1 is
            // shown.
            ShowCurrentField();
        }

        /// <summary>The fields as the dialog leaves them.</summary>
        public PDFFieldProxyCollection PDFFields
        {
            get
            {
                PDFFieldProxyCollection result = new PDFFieldProxyCollection();
                foreach (DataGridViewRow row in uxFields.Rows)
                {
                    PDFFieldProxy field = ((PDFFieldProxy)row.Tag).Clone();
                    field.Selected = Convert.ToBoolean(row.Cells[0].Value);
                    string tokenName = Convert.ToString(row.Cells[2].Value);
                    // An empty token cell falls back to the field's name, so every field read back
                    // has a token name.
                    field.TokenName = string.IsNullOrEmpty(tokenName) ? field.Name : tokenName;
                    result.Add(field);
                }
                return result;
            }
        }

        /// <summary>The groups that have a name and an expression, with the values of their fields.</summary>
        public List<PDFFieldGroup> PDFGroups
        {
            get
            {
                List<PDFFieldGroup> result = new List<PDFFieldGroup>();
                foreach (DataGridViewRow row in uxGroups.Rows)
                {
                    // The grid's blank row for adding is not a group.
                    if (row.IsNewRow)
                        continue;
                    PDFFieldGroup group = new PDFFieldGroup { Name = Convert.ToString(row.Cells[0].Value), Regex = Convert.ToString(row.Cells[1].Value) };
                    // Rows lacking a name or an expression are dropped rather than kept half
                    // filled.
                    if (string.IsNullOrEmpty(group.Name) || string.IsNullOrEmpty(group.Regex))
                        continue;
                    group.UpdateValue(fields);
                    result.Add(group);
                }
                return result;
            }
        }

        private void ShowCurrentField()
        {
            PDFFieldProxy field = uxFields.CurrentRow == null ? null : uxFields.CurrentRow.Tag as PDFFieldProxy;
            try
            {
                // With no current field, or a page number below 1, page 1 is shown. The current
                // field's name picks the field to highlight.
                uxPage.Image = images.GetPageImage(fileName, password, field == null || field.Page < 1 ? 1 : field.Page, fields, field == null ? null : field.Name);
            }
            catch (Exception)
            {
                // A page that cannot be drawn leaves the preview empty instead of failing the
                // dialog.
                uxPage.Image = null;
            }
        }

        private void InitializeComponent()
        {
            Text = Resources.PDFFields_ImportTitle;
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            uxFields.Dock = DockStyle.Fill;
            uxFields.AllowUserToAddRows = false;
            uxFields.AllowUserToDeleteRows = false;
            uxFields.RowHeadersVisible = false;
            uxFields.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            uxFields.Columns.Add(new DataGridViewCheckBoxColumn { FillWeight = 15 });
            uxFields.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Field", ReadOnly = true });
            uxFields.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Token" });
            uxFields.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = Resources.PDFFields_DefaultValue, ReadOnly = true });
            uxFields.CurrentCellChanged += delegate { ShowCurrentField(); };

            uxGroups.Dock = DockStyle.Fill;
            uxGroups.RowHeadersVisible = false;
            uxGroups.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            uxGroups.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Group" });
            uxGroups.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Regular expression" });

            SplitContainer lists = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 350 };
            lists.Panel1.Controls.Add(uxFields);
            lists.Panel2.Controls.Add(uxGroups);

            uxPage.Dock = DockStyle.Fill;
            uxPage.SizeMode = PictureBoxSizeMode.Zoom;
            uxPage.BackColor = SystemColors.AppWorkspace;

            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 450 };
            split.Panel1.Controls.Add(lists);
            split.Panel2.Controls.Add(uxPage);

            Button uxOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            Button uxCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(uxCancel);
            buttons.Controls.Add(uxOK);
            AcceptButton = uxOK;
            CancelButton = uxCancel;

            Controls.Add(split);
            Controls.Add(buttons);
        }
    }
}
