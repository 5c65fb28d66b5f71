// What a host of the metadata dialog hands in (the Office connector does this in the product):
// value stores, a Gregorian calendar of the current culture, and version/signature services over
// lists kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;

/// <summary>
/// Keeps each field's values as an array under the field's name, so fields built on the same store
/// with the same name share one slot.
/// </summary>
class FieldStore : IFieldValueStore
{
    readonly Dictionary<string, object[]> values = new Dictionary<string, object[]>();
    public object[] this[string name]
    {
        // TryGetValue's result is ignored: for a name never set, v is left null, so an unset field
        // reads as null rather than throwing.
        get { object[] v; values.TryGetValue(name, out v); return v; }
        // Setting replaces any earlier array for the name outright.
        set { values[name] = value; }
    }
}

/// <summary>
/// A calendar that converts nothing: each Convert method returns its input, and dates and times are
/// formatted with the current culture's short date and long time patterns.
/// </summary>
class TestCalendar : ObnevioCalendar
{
    /// <summary>
    /// Read on every call rather than cached, so a test that changes the thread's culture and later
    /// restores it is seen at once.
    /// </summary>
    static CultureInfo C { get { return CultureInfo.CurrentCulture; } }
    public override bool IsSameCalendar() { return true; }
    public override string ConvertDateTimeString(string dateTime) { return dateTime; }
    public override string ConvertDateString(string date) { return date; }
    public override string ConvertTimeString(string time) { return time; }
    /// <summary>
    /// ToLocalTime treats a value of Unspecified kind as UTC, and leaves a Local one as it is.
    /// </summary>
    public override DateTime GetLocalTime(DateTime dateTime) { return dateTime.ToLocalTime(); }
    public override string GetDateMask() { return DateTimeUtility.MakeDateMask(C.DateTimeFormat.ShortDatePattern); }
    /// <summary>
    /// A null date formats the current moment, so the dialog always has a value to show.
    /// </summary>
    public override string GetDateAsString(DateTime? date) { return (date ?? DateTime.Now).ToString(C.DateTimeFormat.ShortDatePattern, C); }
    /// <summary>
    /// The field format and the extra string are ignored; the result matches the plain overload.
    /// </summary>
    public override string GetDateAsString(DateTime? date, ObnevioFieldFormat f, string p) { return GetDateAsString(date); }
    public override string GetDateTimeMask() { return DateTimeUtility.MakeDateTimeMask(C.DateTimeFormat.ShortDatePattern + " " + C.DateTimeFormat.LongTimePattern); }
    public override string GetDateTimeAsString(DateTime? d) { return (d ?? DateTime.Now).ToString(C.DateTimeFormat.ShortDatePattern + " " + C.DateTimeFormat.LongTimePattern, C); }
    public override string GetDateTimeAsString(DateTime? d, ObnevioFieldFormat f, string p) { return GetDateTimeAsString(d); }
    public override string GetTimeMask() { return DateTimeUtility.MakeTimeMask(C.DateTimeFormat.LongTimePattern); }
    public override string GetTimeAsString(DateTime? d, ObnevioFieldFormat f, string p) { return (d ?? DateTime.Now).ToString(C.DateTimeFormat.LongTimePattern, C); }
    /// <summary>
    /// Format, pattern and currency are ignored; only the culture's number format applies.
    /// </summary>
    public override string GetDecimalAsString(decimal v, ObnevioFieldFormat f, string p, string currency) { return v.ToString(C); }
}

/// <summary>
/// Version service over in-memory lists the tests fill: History is returned as it stands, and each
/// command passed to DoCmd is recorded in Commands, in call order.
/// </summary>
class VersionService : IVersionService
{
    public ObnevioVersionHistory History = new ObnevioVersionHistory();
    public List<ObnevioSignatureInfo> Signatures = new List<ObnevioSignatureInfo>();
    public List<ObnevioVersionCommand> Commands = new List<ObnevioVersionCommand>();
    public bool IsOperationSupported(ObnevioVersionInfo[] versions, ObnevioVersionCommand operation) { return true; }
    public bool CanSetEntryVersionLabel() { return true; }
    public bool CanSetEntryVersionComment() { return true; }
    /// <summary>
    /// CanDoOperation and DoOperation both refuse, so no version operation runs against the
    /// history.
    /// </summary>
    public bool CanDoOperation(VersionOperations op) { return false; }
    public bool DoOperation(VersionOperations op) { return false; }
    /// <summary>
    /// Turns on both the signature and the delete-and-revert parts of the version tab.
    /// </summary>
    public VersionTabFlags GetFlags() { return VersionTabFlags.AllowSignatures | VersionTabFlags.AllowDeleteAndRevert; }
    public ObnevioVersionCommand GetDefaultCommand() { return ObnevioVersionCommand.OpenVersion; }
    public void UpdateEntryVersionInfo(string comment, string label) { }
    public bool DoCmd(ObnevioVersionInfo[] versions, ObnevioVersionCommand cmd) { Commands.Add(cmd); return true; }
    public ObnevioVersionHistory GetEntryVersionHistory() { return History; }
    /// <summary>
    /// The refresh flag is ignored; FindAll returns a new list holding only the signatures of that
    /// version.
    /// </summary>
    public List<ObnevioSignatureInfo> LoadVersionSignatures(bool refresh, int versionNumber) { return Signatures.FindAll(s => s.VersionNumber == versionNumber); }
    public void ShowVersionSignatureDetails(ObnevioSigDetails details) { }
}

/// <summary>
/// Signature service whose Signatures list stands for the stored signatures; the loads filter it
/// and deletion removes from it.
/// </summary>
class SignatureService : IDigitalSignatureService
{
    public List<ObnevioSignatureInfo> Signatures = new List<ObnevioSignatureInfo>();
    public List<ObnevioSignatureInfo> LoadSignatures(bool refresh, int versionNumber) { return Signatures.FindAll(s => s.VersionNumber == versionNumber); }
    /// <summary>
    /// Picks signatures whose Id appears in ids; an id absent from the list simply matches nothing.
    /// </summary>
    public List<ObnevioSignatureInfo> LoadSignatures(int[] ids) { return Signatures.FindAll(s => Array.IndexOf(ids, s.Id) >= 0); }
    /// <summary>
    /// Removes each stored signature that the given list contains, and reports true only when at
    /// least one was removed.
    /// </summary>
    public bool DeleteSignatures(List<ObnevioSignatureInfo> signatures) { return Signatures.RemoveAll(signatures.Contains) > 0; }
    /// <summary>
    /// Signing never succeeds here, so no signature is ever added.
    /// </summary>
    public bool Sign(int versionNumber, List<ObnevioSignatureInfo> existing) { return false; }
    public bool Validate(List<ObnevioSignatureInfo> signatures, bool compareLatestVer) { return true; }
    public void ShowSignatureDetails(ObnevioSigDetails details) { }
    public void OpenVersion(int versionNumber) { }
    public bool IsOperationEnabled(SignatureOperation op) { return true; }
}

/// <summary>
/// General service that shows every operation and enables all of them except Volume.
/// </summary>
class GeneralService : IGeneralService
{
    public bool OperationVisible(GeneralOperation op) { return true; }
    public bool OperationEnabled(GeneralOperation op) { return op != GeneralOperation.Volume; }
    public string GetParentEntryFullPath(string path) { return path; }
    public ICollection<ObnevioClassificationLevel> GetAvailableClassificationLevels(int level) { return new ObnevioClassificationLevel[0]; }
    /// <summary>
    /// Only volume 1, "DEFAULT", is writable; a document on any other volume falls outside this
    /// list.
    /// </summary>
    public ICollection<ObnevioVolume> GetWritableVolumes() { return new[] { new ObnevioVolume(1, "DEFAULT") }; }
    public IEnumerable<ObnevioEntryItem> GetSubEntries(int id) { return new ObnevioEntryItem[0]; }
    /// <summary>
    /// Returns a new, empty ObnevioGeneral whatever the path.
    /// </summary>
    public ObnevioGeneral UpdateGeneralFromParentEntryFullPath(string path) { return new ObnevioGeneral(); }
    public string GetCandidateName(string name) { return name; }
}

/// <summary>
/// Tag service that also serves itself as a provider, but only when asked for IMetadataService; any
/// other type gives null.
/// </summary>
class TagService : IMetadataService, IServiceProvider
{
    public List<ObnevioTag> Tags = new List<ObnevioTag>();
    public object GetService(Type type) { return type == typeof(IMetadataService) ? this : null; }
    public bool OperationVisible(MetadataOperation op) { return true; }
    public bool OperationEnabled(MetadataOperation op) { return true; }
    public bool FieldEnabled(ObnevioField field, bool insideTemplate) { return true; }
    public bool FieldVisible(ObnevioField field, bool insideTemplate) { return true; }
    public ObnevioTemplateField ReloadTemplateField() { return null; }
    public ICollection<ObnevioTemplate> GetAllTemplates() { return new ObnevioTemplate[0]; }
    public ICollection<ObnevioField> GetAllFields() { return new ObnevioField[0]; }
    /// <summary>
    /// Returns the live Tags list, so tags a test adds afterwards are seen.
    /// </summary>
    public ICollection<ObnevioTag> GetAllTags() { return Tags; }
    public ICollection<ObnevioField> GetFields(string[] names) { return new ObnevioField[0]; }
    /// <summary>
    /// Both out values are null and no fields come back, so a template has no groups or required
    /// fields here.
    /// </summary>
    public ICollection<ObnevioField> GetFullTemplateFields(int id, out Dictionary<string, int> groups, out List<string> required) { groups = null; required = null; return new ObnevioField[0]; }
    /// <summary>
    /// Null: no other form fields need updating when one changes.
    /// </summary>
    public IDictionary<int, IList<string>> GetFormFieldsNeedUpdate(int id, int field, bool first, IDictionary<string, object[]> values, object[] previous) { return null; }
    /// <summary>
    /// Null: no new tag is made.
    /// </summary>
    public ObnevioTag CreateNewTag(string name, string description) { return null; }
}
