/*
 * Lets a user keep a list of named text searches, each a regular expression with a match-case
 * flag. TextIdentificationEditControl2 shows the list as record rows: LoadInternal turns Value
 * into rows, and SaveInternal turns the rows back into a new list. OnEditRecord fills a
 * TextIdentificationDialog from one row and shows it modally. It then hands the edited title and
 * values back through the event args. The dialog checks the name on every change, against the
 * other rows' names and the name service, and enables OK only while the name is valid and the
 * expression is non-empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.QuickFields.ComponentModel;
using static Obnevio.UI.RecordList;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.Project.Data.UI;
using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.Processes.UI
{
    /// <summary>
    /// Edits a List&lt;TextIdentificationInformation&gt; as rows. Each row's title is the search
    /// name, and its two values are the expression and the localized Yes/No match-case text.
    /// </summary>
    internal class TextIdentificationEditControl2 : Obnevio.UI.EditPanel.EditRecordControl
    {
        public TextIdentificationEditControl2()
        {
            RecordList.AddButtonText = Resources.TextIdentification_AddNewSearch;
            RecordList.DefaultTitle = Resources.TextIdentification_SearchTitle;
            // DefaultValues and Subjects are positional and must keep the order used by
            // LoadInternal, SaveInternal and OnEditRecord: index 0 is the expression and index 1
            // is the Yes/No text.
            RecordList.DefaultValues = new object[] { string.Empty,
                                                      Resources.Yes };
            RecordList.Subjects = new string[] { Resources.PatternMatching_Expression,
                                                 Resources.PatternMatching_MatchCase };
        }

        protected override Type ExpectedValueTypeInternal
        {
            get { return typeof(List<TextIdentificationInformation>); }
        }

        #region RecordListInternal

        protected override void LoadInternal()
        {
            // PreventLoad is held true while the record list is rebuilt, so a nested LoadInternal
            // call during ClearRecords or AddRecordRange returns at once.
            if (!PreventLoad)
            {
                PreventLoad = true;

                // A null Value, or one of another type, gives no list, so the control ends with
                // zero records after the clear.
                List<TextIdentificationInformation> textIdentificationInfo = Value as List<TextIdentificationInformation>;
                RecordList.ClearRecords(false);

                if (textIdentificationInfo != null)
                {
                    List<Pair<string, object[]>> recordValues = new List<Pair<string, object[]>>();
                    foreach (TextIdentificationInformation info in textIdentificationInfo)
                    {
                        string title = info.Name;
                        // A search saved without a name gets a title from GetUniqueTitle based on
                        // PatternMatching_TokenTitle, so every row still has a label.
                        if (string.IsNullOrEmpty(title))
                        {
                            title = GetUniqueTitle(Resources.PatternMatching_TokenTitle);
                        }
                        // Match case is kept in the row as the localized Yes/No string rather than
                        // a bool, and SaveInternal and OnEditRecord read it back by comparing with
                        // Resources.Yes.
                        string matchCase = info.MatchCase ? Resources.Yes : Resources.No;
                        object[] values = new object[] { info.RegExp,
                                                         matchCase };
                        recordValues.Add(new Pair<string, object[]>(title, values));
                    }
                    // All rows are added in one batch in source order, and AreValuesEqual compares
                    // items by that order.
                    RecordList.AddRecordRange(recordValues.ToArray());
                }

                PreventLoad = false;
            }
        }

        /// <summary>
        /// Builds a fresh list from the rows in display order and assigns it to Value. The name
        /// comes from the record title, so a rename made in the dialog is carried over.
        /// </summary>
        protected override void SaveInternal()
        {
            List<TextIdentificationInformation> textIdentificationInfo = new List<TextIdentificationInformation>();
            foreach (Record record in RecordList.Records)
            {
                string regEx = record.Values[0] as string;
                // Any value other than exactly Resources.Yes, including null, gives false.
                bool matchCase = (record.Values[1] as string == Resources.Yes);
                textIdentificationInfo.Add(new TextIdentificationInformation(record.Title, regEx, matchCase));
            }
            Value = textIdentificationInfo;
        }

        /// <summary>
        /// Edits one row, new or existing, and returns the edited title and values through e.
        /// e.Cancel stays true unless the user pressed OK.
        /// </summary>
        protected override void OnEditRecord(EditRecordEventArgs e)
        {
            try
            {
                using (TextIdentificationDialog form = new TextIdentificationDialog(Context, Provider))
                {
                    bool editExisting = false;
                    form.ExistingNames = new List<string>();
                    // Every other row's title goes into ExistingNames so the dialog can reject
                    // duplicates. The row being edited is left out, so keeping its own name is
                    // allowed, and finding it marks this as an edit of an existing row.
                    foreach (Record record in RecordList.Records)
                    {
                        if (e.Title != record.Title)
                        {
                            form.ExistingNames.Add(record.Title);
                        }
                        else
                        {
                            editExisting = true; //the dialog is sending us the updated title, so we need to know if we're editing or creating a new
                        }
                    }
                    form.Text = editExisting ? Resources.TextIdentification_EditSearch : Resources.TextIdentification_NewSearch;

                    // ExistingNames is filled above before TokenName is set here, so the
                    // validation that the name box's TextChanged triggers already sees the full
                    // list.
                    form.TokenName = e.Title;
                    form.RegularExpression = e.Values[0] as string;
                    form.MatchCase = (e.Values[1] as string == Resources.Yes);

                    // Layout direction and read-only state are copied from this control so the
                    // dialog matches it.
                    form.RightToLeftLayout = true;
                    form.RightToLeft = RightToLeft;
                    form.ReadOnly = ReadOnly;

                    DialogResult result = form.ShowDialog(ParentForm);
                    e.Cancel = (result != DialogResult.OK);

                    // NewTitle and NewValues are filled even after Cancel, and e.Cancel tells the
                    // caller whether to use them. The values keep the row order: expression first,
                    // then the Yes/No text.
                    e.NewTitle = form.TokenName;
                    e.NewValues = new object[2];
                    e.NewValues[0] = form.RegularExpression;
                    e.NewValues[1] = (form.MatchCase) ? Resources.Yes : Resources.No;
                }
            }
            catch (Exception ex)
            {
                // Any exception while building or showing the dialog cancels the edit and is
                // reported through both BaseProject and BPManager.
                e.Cancel = true;
                BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
            }
        }

        /// <summary>
        /// Equal only when both are List&lt;TextIdentificationInformation&gt; of the same length
        /// whose items match pairwise, in order, on Name, RegExp and MatchCase. Reordered rows
        /// count as different, and so does any other type, including two nulls.
        /// </summary>
        protected override bool AreValuesEqual(object oldValue, object newValue)
        {
            if (oldValue is List<TextIdentificationInformation> && newValue is List<TextIdentificationInformation>)
            {
                List<TextIdentificationInformation> oldTokenList = (List<TextIdentificationInformation>)oldValue;
                List<TextIdentificationInformation> newTokenList = (List<TextIdentificationInformation>)newValue;
                if (oldTokenList.Count == newTokenList.Count)
                {
                    for (int i = 0; i < oldTokenList.Count; ++i)
                    {
                        TextIdentificationInformation oldTokenInformation = oldTokenList[i];
                        TextIdentificationInformation newTokenInformation = newTokenList[i];

                        if (oldTokenInformation.Name != newTokenInformation.Name ||
                            oldTokenInformation.RegExp != newTokenInformation.RegExp ||
                            oldTokenInformation.MatchCase != newTokenInformation.MatchCase)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }

            return false;
        }

        #endregion
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextIdentificationEditControl2));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "TextIdentificationEditControl2";
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Modal dialog for one search: a token name box plus a pattern control holding the expression
    /// and match-case option. OK is enabled only while ValueChanged finds the input valid.
    /// </summary>
    [Obnevio.ComponentModel.HelpTopicAttribute(Keyword = "Text Identification")]
    public class TextIdentificationDialog : System.Windows.Forms.Form
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="TextIdentificationDialog"/> class.
        /// </summary>
        /// <param name="context">Provides context for the component.</param>
        /// <param name="provider">Provides access to application services.</param>
        public TextIdentificationDialog(ITypeDescriptorContext context, IServiceProvider provider)
        {
            this.context = context;
            this.provider = provider;

            InitializeComponent();

            // The match-type selector is hidden and the pattern is single-line. Expression changes
            // are routed to ValueChanged, so the OK state follows the expression as well as the
            // name.
            uxPatternOptions.HideMatchType();
            uxPatternOptions.SingleLine = true;
            uxPatternOptions.RegularExpressionChanged += new System.EventHandler(ValueChanged);

            // Registered here and unregistered in Dispose.
            DordaRio.RegisterControl(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Provides the name of the token.
        /// </summary>
        public string TokenName
        {
            get { return this.uxTokenName.Text; }
            set { this.uxTokenName.Text = value; }
        }

        /// <summary>
        /// Provides the editable regular expression.
        /// </summary>
        public string RegularExpression
        {
            get { return this.uxPatternOptions.RegularExpression; }
            set { this.uxPatternOptions.RegularExpression = value; }
        }

        /// <summary>
        /// Provides whether or not the search should be case sensitive.
        /// </summary>
        public bool MatchCase
        {
            get { return this.uxPatternOptions.MatchCase; }
            set { this.uxPatternOptions.MatchCase = value; }
        }

        /// <summary>
        /// Provides access to the list of existing names.
        /// </summary>
        public List<string> ExistingNames
        {
            // The list is held by reference, and ValueChanged reads it on each change, skipping
            // the duplicate check while it is null.
            get { return existingNames; }
            set { existingNames = value; }
        }

        public bool ReadOnly
        {
            get { return this.readOnly; }
            set
            {
                // Child controls are updated only when the value actually changes. The field
                // starts false, which matches the designer's ReadOnly = false on the pattern
                // control.
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    this.uxTokenName.ReadOnly = this.readOnly;
                    this.uxPatternOptions.ReadOnly = this.readOnly;
                }
            }
        }
        #endregion
        #region Protected Methods

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// Works out one error message for the token name, shows or hides the validation marker
        /// from it, and enables OK only when there is no error and the expression is non-empty.
        /// </summary>
        private void ValueChanged(object sender, EventArgs e)
        {
            string msg = null;
            if (string.IsNullOrEmpty(this.uxTokenName.Text))
            {
                msg = Resources.TextIdentificationDialog_NameMustBeSpecified;
            }

            // A duplicate replaces the empty-name message. For example, with ExistingNames
            // {"Date"} and the name "Date", msg becomes NameMustBeUnique formatted with "Date",
            // and OK is disabled.
            if ((ExistingNames != null) && ExistingNames.Contains(this.uxTokenName.Text))
            {
                // There's an existing name in the list, so set
                // an error message.
                msg = string.Format(Resources.TextIdentificationDialog_NameMustBeUnique,
                                    this.uxTokenName.Text);
            }

            // The name service is asked only when the local checks passed and the service is
            // available. Whatever it writes to msg decides the final result.
            if (string.IsNullOrEmpty(msg))
            {
                var nameService = BPManager.Instance.GetService<INameService>();
                if (nameService != null)
                {
                    nameService.ValidateTokenName(BPManager.Instance.CurrentItem, this.uxTokenName.Text, out msg);
                }
            }

            this.uxNameValidation.Visible = !string.IsNullOrEmpty(msg);
            this.uxNameValidation.ErrorMessage = msg;

            // A valid name with an empty expression still leaves OK disabled.
            this.uxOK.Enabled = string.IsNullOrEmpty(msg) && !string.IsNullOrEmpty(this.uxPatternOptions.RegularExpression);
        }

        private void HandleHelpClicked(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unregistering and detaching the pattern handler run whether disposing is true or
            // false; only the components container is disposed conditionally.
            DordaRio.UnregisterControl(this);
            this.uxPatternOptions.RegularExpressionChanged -= new System.EventHandler(ValueChanged);

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Private Methods

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextIdentificationDialog));
            this.uxTokenName = new Obnevio.UI.DragDropTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxPatternOptions = new Obnevio.QuickFields.Processes.UI.PatternWithTestControl();
            this.uxNameValidation = new Obnevio.UI.ValidationButton();
            this.SuspendLayout();
            // 
            // uxTokenName
            // 
            this.uxTokenName.AllowDrop = true;
            resources.ApplyResources(this.uxTokenName, "uxTokenName");
            this.uxTokenName.CaptionText = null;
            this.uxTokenName.Name = "uxTokenName";
            this.uxTokenName.UseInternalContextMenu = true;
            this.uxTokenName.TextChanged += new System.EventHandler(this.ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxPatternOptions
            // 
            resources.ApplyResources(this.uxPatternOptions, "uxPatternOptions");
            this.uxPatternOptions.MatchCase = false;
            this.uxPatternOptions.MatchType = Obnevio.QuickFields.ComponentModel.PatternMatchingTokenType.OneMatch;
            this.uxPatternOptions.Name = "uxPatternOptions";
            this.uxPatternOptions.ReadOnly = false;
            this.uxPatternOptions.RegularExpression = "";
            this.uxPatternOptions.RightToLeftLayout = false;
            // 
            // uxNameValidation
            // 
            resources.ApplyResources(this.uxNameValidation, "uxNameValidation");
            this.uxNameValidation.DisabledAlpha = ((byte)(200));
            this.uxNameValidation.Name = "uxNameValidation";
            this.uxNameValidation.RightToLeftLayout = false;
            // 
            // TextIdentificationDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxNameValidation);
            this.Controls.Add(this.uxPatternOptions);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxTokenName);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextIdentificationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Private Variables

        /// <summary>
        /// Context and service provider as passed to the constructor.
        /// </summary>
        private readonly System.ComponentModel.ITypeDescriptorContext context;
        private readonly System.IServiceProvider provider;
        /// <summary>
        /// Set by the caller before the name is filled in, and may be null.
        /// </summary>
        private List<string> existingNames;
        private bool readOnly;

        private IContainer components = null;
        private Obnevio.UI.DragDropTextBox uxTokenName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private PatternWithTestControl uxPatternOptions;
        private Obnevio.UI.ValidationButton uxNameValidation;
        #endregion

    }
}
