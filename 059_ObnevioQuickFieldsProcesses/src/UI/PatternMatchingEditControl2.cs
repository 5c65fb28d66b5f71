/*
 * Edits a list of PatternMatchingInformation as records in RecordList, each with a title and seven
 * string cells: type, input or lines, expression, match case, return type, mark invalid and clear
 * invalid. LoadInternal turns Value into records, SaveInternal reads the records back into a new
 * list for Value, and OnEditRecord fills one record from PatternMatchingTokenDialog2. The type,
 * Yes/No and return-type cells hold localized resource strings, and saving and editing map them
 * back by comparing against those same strings, so both directions must change together. Token
 * names are checked through the name service from BPManager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

using Obnevio.Collections;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes;
using Obnevio.QuickFields.Processes.ComponentModel;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.BatchProcessor;
using static Obnevio.UI.RecordList;
using Obnevio.UI.EditPanel;
using Obnevio.Project;

namespace Obnevio.QuickFields.Processes.UI
{
  /// <summary>
  /// Represents a Pattern Matching edit control
  /// </summary>
  /// <threadsafety static="true" instance="false"/>
  internal class PatternMatchingEditControl2 : EditRecordControl
  {


    public PatternMatchingEditControl2()
    {
      RecordList.AddButtonText = Resources.PatternMatching_AddNewToken;
      RecordList.DefaultTitle = Resources.PatternMatching_TokenTitle;
      // Seven default cells are given for a new record, one for each value a record carries.
      RecordList.DefaultValues = new object[]
        {
          Resources.PatternMatching_TokenType, // "Token"
          string.Empty, // Input
          string.Empty, // Expression
          Resources.Yes, // Match Case
          Resources.No, // Mark Invalid
          Resources.No, // Clear Invalid
          Resources.PatternMatchingOneMatch // One Match
        };
      RecordList.Subjects = new string[]
        {
          Resources.PatternMatching_Type,
          Resources.PatternMatching_Input,
          Resources.PatternMatching_Expression,
          Resources.PatternMatching_MatchCase,
          Resources.PatternMatchingMultiValued
        };

    }

    protected override Type ExpectedValueTypeInternal
    {
      // LoadInternal casts Value to this type with "as", so a value of any other type loads as an
      // empty record list.
      get { return typeof(List<PatternMatchingInformation>); }
    }

    #region Methods

    protected override void LoadInternal()
    {
      // The flag is raised for the whole load, so a nested call to LoadInternal during the load
      // returns without doing anything.
      if (!PreventLoad)
      {
        PreventLoad = true;
        List<PatternMatchingInformation> value = Value as List<PatternMatchingInformation>;
        // Records are cleared before the null check, so a null Value shows an empty list.
        RecordList.ClearRecords(false);
        if (value != null)
        {
          // Rows are gathered first and then added in a single AddRecordRange call.
          List<Pair<string, object[]>> tempList = new List<Pair<string, object[]>>();
          foreach (PatternMatchingInformation patInfo in value)
          {
            string txt = patInfo.TokenName;
            // An entry with no token name gets a generated unique title built from the default
            // token title.
            if (string.IsNullOrEmpty(txt))
              txt = GetUniqueTitle(Resources.PatternMatching_TokenTitle);

            string caseString = patInfo.MatchCase ? Resources.Yes : Resources.No;
            string type;
            if (patInfo.Type == SearchType.Token)
              type = Resources.PatternMatching_TokenType;
            else
              type = Resources.PatternMatching_TextType;

            string multiValued;
            // Any return type other than AllMatches or AllMatchMV is shown as one match.
            if (patInfo.ReturnType == PatternMatchingTokenType.AllMatches)
              multiValued = Resources.TextRetrieverAllMatches;
            else if (patInfo.ReturnType == PatternMatchingTokenType.AllMatchMV)
              multiValued = Resources.TextRetrieverAllMatchesMV;
            else
              multiValued = Resources.TextRetrieverOneMatch;

            string lines = TextLinesWrapper.LinesToString(patInfo.Lines);

            string mark = patInfo.MarkInvalid ? Resources.Yes : Resources.No;
            string clear = patInfo.ClearInvalid ? Resources.Yes : Resources.No;

            object[] values;
            // Cell 1 holds InputData for Token entries and the lines as a string for Text entries;
            // the other field is not kept in the record, and SaveInternal writes string.Empty for
            // it.
            if (patInfo.Type == SearchType.Token)
              values = new object[] {type, patInfo.InputData, patInfo.RegExp, caseString, multiValued, mark, clear };
            else
              values = new object[] { type, lines, patInfo.RegExp, caseString, multiValued, mark, clear };
            tempList.Add(new Pair<string, object[]>(txt, values));
          }
          RecordList.AddRecordRange(tempList.ToArray());
        }
        PreventLoad = false;
      }
    }

    protected override void SaveInternal()
    {
      List<PatternMatchingInformation> info = new List<PatternMatchingInformation>();
      foreach (Record record in RecordList.Records)
      {
        SearchType type;
        // Any type cell other than the token type string is read as Text.
        if (record.Values[0] as string == Resources.PatternMatching_TokenType)
          type = SearchType.Token;
        else
          type = SearchType.Text;
        string regExp = record.Values[2] as string;
        bool matchCase = record.Values[3] as string == Resources.Yes;
        string tempTokenType = record.Values[4] as string;
        bool markInvalid = record.Values[5] as string == Resources.Yes;
        bool clearInvalid = record.Values[6] as string == Resources.Yes;

        PatternMatchingTokenType retType;
        // Unrecognized return-type strings fall back to OneMatch; a cell equal to
        // Resources.TextRetrieverAllMatchesMV, for example, becomes AllMatchMV.
        if (tempTokenType == Resources.TextRetrieverAllMatches)
          retType = PatternMatchingTokenType.AllMatches;
        else if (tempTokenType == Resources.TextRetrieverAllMatchesMV)
          retType = PatternMatchingTokenType.AllMatchMV;
        else
          retType = PatternMatchingTokenType.OneMatch;

        if (type == SearchType.Token)
        {
          string data = record.Values[1] as string;
          info.Add(new PatternMatchingInformation(record.Title, type, string.Empty, data, regExp, matchCase, retType, markInvalid, clearInvalid));
        }
        else
        {
          // LinesFromString reverses the LinesToString conversion done in LoadInternal and
          // OnEditRecord.
          string lines = TextLinesWrapper.LinesFromString(record.Values[1] as string);
          info.Add(new PatternMatchingInformation(record.Title, type, lines, string.Empty, regExp, matchCase, retType, markInvalid, clearInvalid));
        }
      }
      // Value receives a new list built in record order on every save.
      Value = info;
    }

    /// <summary>
    /// Any exception while editing cancels the edit and reports the error through both BaseProject
    /// and BPManager.
    /// </summary>
    protected override void OnEditRecord(EditRecordEventArgs e)
    {
      try
      {
        string title = e.Title;

        using (PatternMatchingTokenDialog2 dialog = new PatternMatchingTokenDialog2(Context, Provider))
        {
          bool editing = false;

          // An edit of an existing record is recognized only by its title matching a current
          // record title; that title is then passed to the dialog as OldName.
          foreach (Record record in RecordList.Records)
          {
            if (title == record.Title)
            {
              editing = true;
              dialog.OldName = title;
              break;
            }
          }

          // For a new record the proposed title is checked by the name service; if rejected, a
          // name is suggested with DefaultTitle as the prefix. The out name from validation is not
          // used.
          if (!editing)
          {
            var nameService = BPManager.Instance.GetService<INameService>();
            string name;
            if (!nameService.ValidateTokenName(BPManager.Instance.CurrentItem, title, out name))
            {
              string prefix = RecordList.DefaultTitle;
              title = nameService.SuggestTokenName(BPManager.Instance.CurrentItem, prefix);
            }
          }

          dialog.Text = editing ? Resources.PatternMatching_EditToken : Resources.PatternMatching_NewToken;
          dialog.TokenName = title;
          if (e.Values[0] as string == Resources.PatternMatching_TokenType)
            dialog.Type = SearchType.Token;
          else
            dialog.Type = SearchType.Text;
          // Only the field matching the type gets the cell's data; the other is set to an empty
          // string.
          if (dialog.Type == SearchType.Token)
          {
            dialog.InputValue = e.Values[1] as string;
            dialog.Lines = string.Empty;
          }
          else
          {
            dialog.InputValue = string.Empty;
            // Lines are converted only when cell 1 is a string; otherwise the dialog starts with
            // no lines.
            dialog.Lines = e.Values[1] is string ? TextLinesWrapper.LinesFromString((string)e.Values[1]) : string.Empty;
          }
          dialog.RegularExpression = e.Values[2] as string;
          dialog.MatchCase = e.Values[3] as string == Resources.Yes;
          string val = e.Values[4] as string;
          if (val == Resources.TextRetrieverAllMatches)
            dialog.MultiValued = PatternMatchingTokenType.AllMatches;
          else if (val == Resources.TextRetrieverAllMatchesMV)
            dialog.MultiValued = PatternMatchingTokenType.AllMatchMV;
          else
            dialog.MultiValued = PatternMatchingTokenType.OneMatch;
          // MarkInvalid is shown as false whenever the property viewer's item is a
          // PatternMatchingIdentificationProcessProxy, whatever the cell holds.
          dialog.MarkInvalid = e.Values[5] as string == Resources.Yes && !(BPManager.Instance.PropertyViewer.Item is PatternMatchingIdentificationProcessProxy);
          dialog.ClearInvalid = e.Values[6] as string == Resources.Yes;

          dialog.RightToLeftLayout = true;
          dialog.RightToLeft = RightToLeft;
          dialog.ReadOnly = ReadOnly;
          DialogResult result = dialog.ShowDialog(ParentForm);
          // Any result other than OK cancels, but the new title and values below are filled in
          // either way.
          e.Cancel = result != DialogResult.OK;

          e.NewTitle = dialog.TokenName;
          // The seven new values follow the same cell order that LoadInternal writes and
          // SaveInternal reads.
          e.NewValues = new object[7];
          e.NewValues[0] = dialog.Type == SearchType.Token ? Resources.PatternMatching_TokenType : Resources.PatternMatching_TextType;
          if (dialog.Type == SearchType.Token)
            e.NewValues[1] = dialog.InputValue;
          else
            e.NewValues[1] = TextLinesWrapper.LinesToString(dialog.Lines);
          e.NewValues[2] = dialog.RegularExpression;
          e.NewValues[3] = dialog.MatchCase ? Resources.Yes : Resources.No;

          // Same return-type to string mapping as LoadInternal, with one match as the fallback.
          if (dialog.MultiValued == PatternMatchingTokenType.AllMatches)
            e.NewValues[4] = Resources.TextRetrieverAllMatches;
          else if (dialog.MultiValued == PatternMatchingTokenType.AllMatchMV)
            e.NewValues[4] = Resources.TextRetrieverAllMatchesMV;
          else
            e.NewValues[4] = Resources.TextRetrieverOneMatch;

          e.NewValues[5] = dialog.MarkInvalid ? Resources.Yes : Resources.No;
          e.NewValues[6] = dialog.ClearInvalid ? Resources.Yes : Resources.No;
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
    /// Equality needs both values to be lists of the same length whose entries match pairwise on
    /// all nine fields at the same index, so reordering counts as a change and two null values
    /// compare unequal.
    /// </summary>
    protected override bool AreValuesEqual(object oldValue, object newValue)
    {
      if (oldValue is List<PatternMatchingInformation> && newValue is List<PatternMatchingInformation>)
      {
        List<PatternMatchingInformation> oldInfo = (List<PatternMatchingInformation>)oldValue;
        List<PatternMatchingInformation> newInfo = (List<PatternMatchingInformation>)newValue;
        if (oldInfo.Count == newInfo.Count)
        {
          for (int i = 0; i < oldInfo.Count; i++)
          {
            PatternMatchingInformation oldPat = oldInfo[i];
            PatternMatchingInformation newPat = newInfo[i];
            if ((oldPat.TokenName != newPat.TokenName) ||
                (oldPat.Type != newPat.Type) ||
                (oldPat.Lines != newPat.Lines) ||
                (oldPat.InputData != newPat.InputData) ||
                (oldPat.RegExp != newPat.RegExp) ||
                (oldPat.ReturnType != newPat.ReturnType) ||
                (oldPat.MatchCase != newPat.MatchCase) ||
                (oldPat.MarkInvalid != newPat.MarkInvalid) ||
                (oldPat.ClearInvalid != newPat.ClearInvalid))
            {
              return false;
            }
          }
          return true;
        }
        else
          return false;
      }
      return false;
    }

    /// <summary>
    /// A title counts as unique when the name service accepts it as a token name for the current
    /// item; the suggested name returned is ignored.
    /// </summary>
    protected override bool OnGetIsTitleUnique(IsTitleUniqueArgs e)
    {
      var nameService = BPManager.Instance.GetService<INameService>();
      string name;
      return nameService.ValidateTokenName(BPManager.Instance.CurrentItem, e.Title, out name);
    }

    /// <summary>
    /// Only applies the resource settings for the control itself; it adds no child controls.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PatternMatchingEditControl2));
      this.SuspendLayout();
      resources.ApplyResources(this, "$this");
      this.Name = "PatternMatchingEditControl2";
      this.ResumeLayout(false);
    }
    #endregion
  }
}
