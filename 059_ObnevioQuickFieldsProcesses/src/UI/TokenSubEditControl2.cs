/*
 * Lets a user keep a list of named substitutions: a regular expression and replacement applied
 * either to a token value or to lines of text, plus three flags. TokenSubEditControl2 shows the
 * list as seven-column rows. LoadInternal converts each SubstitutionInformation to display
 * strings, and SaveInternal parses them back into a new list. OnEditRecord copies one row into a
 * SubstitutionDialog, shows it modally, and writes the results back in the same column order.
 * Title uniqueness checks go to the batch processor's name service.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.QuickFields.ComponentModel;
using static Obnevio.UI.RecordList;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.Project.Data.UI;
using Obnevio;
using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.Processes.UI
{
    /// <summary>
    /// Edits a List&lt;SubstitutionInformation&gt; as rows with seven positional values: type name,
    /// token value or lines, expression, replacement, match-case Yes/No, InputToken/NewToken for
    /// in-place, and clear-if-not-found Yes/No.
    /// </summary>
    internal class TokenSubEditControl2 : Obnevio.UI.EditPanel.EditRecordControl
    {
        public TokenSubEditControl2()
        {
            RecordList.AddButtonText = Resources.Substitution_AddNewSubstitution;
            RecordList.DefaultTitle = Resources.Substitution_SubstitutionTitle;
            // New rows start as a Token search with empty texts. The type column holds the enum
            // name so Enum.Parse can read it back. The in-place column defaults to No, which
            // SaveInternal reads as false because only the InputToken caption counts.
            RecordList.DefaultValues = new object[] { Obnevio.QuickFields.ComponentModel.SearchType.Token.ToString(),
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      Resources.No,
                                                      Resources.No,
                                                      Resources.No };
            RecordList.Subjects = new string[] { Resources.PatternMatching_Type,
                                                 Resources.SubstitutionReplaceIn,
                                                 Resources.Substitution_Replace,
                                                 Resources.Substitution_With,
                                                 Resources.Substitution_MatchCase,
                                                 Resources.SubstitutionSubInPlace,
                                                 Resources.ClearIfNotFound};
        }

        protected override Type ExpectedValueTypeInternal
        {
            get { return typeof(List<SubstitutionInformation>); }
        }

        protected override void LoadInternal()
        {
            // PreventLoad is held true while the rows are rebuilt, so a nested LoadInternal call
            // does nothing.
            if (!PreventLoad)
            {
                PreventLoad = true;

                List<SubstitutionInformation> substitutionInfo = Value as List<SubstitutionInformation>;
                RecordList.ClearRecords(false);

                if (substitutionInfo != null)
                {
                    List<Pair<string, object[]>> recordValues = new List<Pair<string, object[]>>();
                    foreach (SubstitutionInformation info in substitutionInfo)
                    {
                        string title = info.Name;
                        if (string.IsNullOrEmpty(title))
                        {
                            title = GetUniqueTitle(Resources.Substitution_SubstitutionTitle);
                        }
                        // Lines are converted to display text up front but used only for non-Token
                        // searches.
                        string lines = Obnevio.QuickFields.Processes.ComponentModel.TextLinesWrapper.LinesToString(info.Lines);
                        string matchCase = info.MatchCase ? Resources.Yes : Resources.No;
                        // In-place is shown with the InputToken/NewToken captions rather than
                        // Yes/No.
                        string subInPlace = info.SubInPlace ? Resources.Substitution_InputToken : Resources.Substitution_NewToken;
                        string clearNotFound = info.ClearNotFound ? Resources.Yes : Resources.No;
                        object[] values;
                        // Column 1 is shared: a Token search stores its TokenValue there and any
                        // other type stores its lines text, so the meaning of that column depends
                        // on column 0.
                        if (info.Type == SearchType.Token)
                        {
                            values = new object[] {info.Type.ToString(), info.TokenValue, info.RegExp,
                                                   info.Replacement, matchCase, subInPlace, clearNotFound};
                        }
                        else
                        {
                            values = new object[] {info.Type.ToString(), lines, info.RegExp,
                                                   info.Replacement, matchCase, subInPlace, clearNotFound};
                        }
                        recordValues.Add(new Pair<string,object[]>(title, values));
                    }
                    RecordList.AddRecordRange(recordValues.ToArray());
                }

                PreventLoad = false;
            }
        }

        /// <summary>
        /// Parses each row back in display order. Enum.Parse throws if column 0 is not a SearchType
        /// name. A Token search gets column 1 as its value and empty lines; any other type gets
        /// column 1 through LinesFromString and an empty token value.
        /// </summary>
        protected override void SaveInternal()
        {
            List<SubstitutionInformation> substitutionInfo = new List<SubstitutionInformation>();
            foreach (Record record in RecordList.Records)
            {
                string tokenName = record.Title;
                string type = record.Values[0] as string;
                SearchType th = (SearchType)Enum.Parse(typeof(SearchType), type);
                string regEx = record.Values[2] as string;
                string substitution = record.Values[3] as string;
                bool matchCase = (record.Values[4] as string == Resources.Yes);
                // Only the InputToken caption means in place; NewToken, No or null all give false.
                bool subInPlace = (record.Values[5] as string == Resources.Substitution_InputToken);
                bool clearNotFound = (record.Values[6] as string == Resources.Yes);
                if (th == SearchType.Token)
                {
                    string value = record.Values[1] as string;
                    substitutionInfo.Add(new SubstitutionInformation(tokenName, th, value, regEx, substitution, string.Empty, matchCase, subInPlace, clearNotFound));
                }
                else
                {
                    string lines = Obnevio.QuickFields.Processes.ComponentModel.TextLinesWrapper.LinesFromString(record.Values[1] as string);
                    substitutionInfo.Add(new SubstitutionInformation(tokenName, th, string.Empty, regEx, substitution, lines, matchCase, subInPlace, clearNotFound));
                }
            }
            Value = substitutionInfo;
        }

        /// <summary>
        /// Shows SubstitutionDialog for one row and returns its seven values in row order. e.Cancel
        /// stays true unless OK was pressed, and any exception cancels the edit and is reported.
        /// </summary>
        protected override void OnEditRecord(EditRecordEventArgs e)
        {
            try
            {
                using (SubstitutionDialog form = new SubstitutionDialog(Context, Provider))
                {
                    bool editExisting = false;
                    foreach (Record record in RecordList.Records)
                    {
                        // A matching title means an existing row is being edited. OldName hands
                        // the dialog that name and is left unset for a new row.
                        if (e.Title == record.Title)
                        {
                            editExisting = true;
                            form.OldName = e.Title;
                            break;
                        }
                    }

                    form.Text = editExisting ? Resources.Substitution_EditSubstitution : Resources.Substitution_NewSubstitution;

                    form.TokenName = e.Title;
                    var type = e.Values[0] as string;
                    // The type is parsed before the fields are filled because it decides whether
                    // column 1 feeds InputValue or Lines; the other one is cleared.
                    SearchType th = (SearchType)Enum.Parse(typeof(SearchType), type);
                    form.Type = th;
                    if (th == SearchType.Token)
                    {
                        form.InputValue = e.Values[1] as string;
                        form.Lines = string.Empty;
                    }
                    else
                    {
                        form.InputValue = string.Empty;
                        // A non-string column 1 gives empty lines instead of going through
                        // LinesFromString.
                        form.Lines = e.Values[1] is string ? Obnevio.QuickFields.Processes.ComponentModel.TextLinesWrapper.LinesFromString((string)e.Values[1]) : string.Empty;
                    }

                    form.RegularExpression = e.Values[2] as string;
                    form.Substitution = e.Values[3] as string;
                    form.MatchCase = (e.Values[4] as string == Resources.Yes);
                    form.SubInPlace = (e.Values[5] as string == Resources.Substitution_InputToken);
                    form.ClearNotFound = (e.Values[6] as string == Resources.Yes);

                    form.RightToLeftLayout = true;
                    form.RightToLeft = RightToLeft;
                    form.ReadOnly = ReadOnly;

                    DialogResult result = form.ShowDialog(ParentForm);
                    e.Cancel = (result != DialogResult.OK);

                    // The outgoing values are filled even after Cancel. Column 1 follows the type
                    // chosen in the dialog, which may differ from the incoming one.
                    e.NewTitle = form.TokenName;
                    e.NewValues = new object[7];
                    e.NewValues[0] = form.Type.ToString();
                    if (form.Type == SearchType.Token)
                    {
                        e.NewValues[1] = form.InputValue;
                    }
                    else
                    {
                        e.NewValues[1] = Obnevio.QuickFields.Processes.ComponentModel.TextLinesWrapper.LinesToString(form.Lines);
                    }
                    e.NewValues[2] = form.RegularExpression;
                    e.NewValues[3] = form.Substitution;
                    e.NewValues[4] = (form.MatchCase) ? Resources.Yes : Resources.No;
                    e.NewValues[5] = (form.SubInPlace) ? Resources.Substitution_InputToken : Resources.Substitution_NewToken;
                    e.NewValues[6] = (form.ClearNotFound) ? Resources.Yes : Resources.No;
                }
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
            }
        }

        /// <summary>
        /// Equal only when both are List&lt;SubstitutionInformation&gt; of equal length whose items
        /// match, in order, on all nine compared fields. Any other type counts as different.
        /// </summary>
        protected override bool AreValuesEqual(object oldValue, object newValue)
        {
            if (oldValue is List<SubstitutionInformation> && newValue is List<SubstitutionInformation>)
            {
                List<SubstitutionInformation> oldTokenList = (List<SubstitutionInformation>)oldValue;
                List<SubstitutionInformation> newTokenList = (List<SubstitutionInformation>)newValue;
                if (oldTokenList.Count == newTokenList.Count)
                {
                    for (int i = 0; i < oldTokenList.Count; ++i)
                    {
                        SubstitutionInformation oldTokenInformation = oldTokenList[i];
                        SubstitutionInformation newTokenInformation = newTokenList[i];

                        if (oldTokenInformation.Name != newTokenInformation.Name ||
                            oldTokenInformation.Type != newTokenInformation.Type ||
                            oldTokenInformation.Lines != newTokenInformation.Lines ||
                            oldTokenInformation.TokenValue != newTokenInformation.TokenValue ||
                            oldTokenInformation.RegExp != newTokenInformation.RegExp ||
                            oldTokenInformation.Replacement != newTokenInformation.Replacement ||
                            oldTokenInformation.MatchCase != newTokenInformation.MatchCase ||
                            oldTokenInformation.ClearNotFound != newTokenInformation.ClearNotFound ||
                            oldTokenInformation.SubInPlace != newTokenInformation.SubInPlace)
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

        /// <summary>
        /// Uniqueness is decided by the name service's ValidateTokenName for BPManager's current
        /// item. Its reason text is discarded, and only the boolean result is returned.
        /// </summary>
        protected override bool OnGetIsTitleUnique(IsTitleUniqueArgs e)
        {
            string reason;
            var service = BatchProcessor.BPManager.Instance.GetService<Obnevio.BatchProcessor.INameService>();
            var result = service.ValidateTokenName(
                BatchProcessor.BPManager.Instance.CurrentItem, e.Title, out reason);
            return result;
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenSubEditControl2));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "TokenSubEditControl2";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
