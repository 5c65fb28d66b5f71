// What the capture UI hands the fields viewer (its field presenters do this in the product): the field
// models, a validation rule per field, list values, tokens and a theme.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Obnevio.FieldsViewer;
using Obnevio.FieldsViewer.Models;

/// <summary>
/// The tests fill the fields, rules and list values directly. Tokens are allowed, but the token
/// dialog and editor are not.
/// </summary>
class TestPresenter : IFieldCollectionPresenter
{
    public List<IFieldModel> Fields = new List<IFieldModel>();
    public Dictionary<string, Func<object, string>> Rules = new Dictionary<string, Func<object, string>>();
    public Dictionary<string, string[]> ListValues = new Dictionary<string, string[]>();

    public IFieldCollectionView View { get; set; }
    public IEnumerable<IFieldModel> FieldModels { get { return Fields; } }
    public bool AllowTokens { get { return true; } }
    public bool AllowTokenDialog { get { return false; } }
    public bool AllowTokenEditor { get { return false; } }

    public IEnumerable<ValidationError> ValidateField(string fieldName, object[] fieldValues)
    {
        Func<object, string> rule;
        // A field with no rule, or with null values, gives no errors.
        if (!Rules.TryGetValue(fieldName, out rule) || fieldValues == null)
            return Enumerable.Empty<ValidationError>();
        // One error for each value the rule rejects, carrying that value's index. For example,
        // {"5000", "500"} under the Amount rule gives one error at index 0.
        return fieldValues.Select((v, i) => new { Message = rule(v), Index = i })
            .Where(e => e.Message != null)
            .Select(e => new ValidationError(fieldName, e.Index, e.Message)).ToList();
    }

    /// <summary>
    /// A null date formats the current time in the current culture.
    /// </summary>
    public string GetDateAsString(DateTime? dateTime) { return (dateTime ?? DateTime.Now).ToString("d", CultureInfo.CurrentCulture); }
    public string GetDateTimeAsString(DateTime? dateTime) { return (dateTime ?? DateTime.Now).ToString("G", CultureInfo.CurrentCulture); }
    public string GetTimeAsString(DateTime? dateTime) { return (dateTime ?? DateTime.Now).ToString("T", CultureInfo.CurrentCulture); }
    public IEnumerable<string> GetPossibleFieldValues(string fieldName, int fieldIndex)
    {
        string[] values;
        // A field without list values offers an empty list, not null.
        return ListValues.TryGetValue(fieldName, out values) ? values : new string[0];
    }
    /// <summary>
    /// Every field offers the same single token.
    /// </summary>
    public IEnumerable<FieldToken> GetTokens(string fieldName) { return new[] { new FieldToken("Batch Name", "Batch Name", TokenType.Variant, "Batch") }; }
    public string ShowTokenDialog(string token) { return token; }
    public string ShowTokenEditor(string token) { return token; }
    public string GetLabelDescription(string fieldName, string label) { return label; }
    public Image GetLabelImage(string label) { return new Bitmap(16, 16); }
    public void GotoTokenDefinition(string tokenName) { }
}

/// <summary>
/// Fixed system colours, fonts and spacing, so that layout does not rest on a product theme.
/// </summary>
class TestTheme : IFieldViewerTheme
{
    public Color BackgroundColor { get { return SystemColors.Window; } }
    public Font FieldNameFont { get { return SystemFonts.DefaultFont; } }
    public Padding FieldMargin { get { return new Padding(3); } }
    public Padding FieldPadding { get { return new Padding(2); } }
    public Color TableGroupBackgroundColor { get { return SystemColors.Control; } }
    public int TableGroupBorderSize { get { return 1; } }
    public Color TableGroupBorderColor { get { return SystemColors.ControlDark; } }
}
