/*
 * Connects the batch processor's field definitions to a fields-viewer view. It builds field models
 * from the current BPFields source, supplies candidate values, tokens, label images and
 * descriptions, and validates edits. It also writes every value changed in the view back into the
 * field definitions. Almost every lookup reads the shared fieldDefinitions. The set of output
 * field names is rebuilt whenever VerbDesigner is assigned. Field models capture whichever
 * VerbDesigner and FieldItemDesigner are set at the moment they are built. View must be assigned
 * before edits can flow back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Obnevio.ComponentModel;
using Obnevio.FieldsViewer;
using Obnevio.FieldsViewer.Models;
using Obnevio.FieldsViewer.Views;
using Obnevio.Globalization;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.UI.Tokens;
using Models = Obnevio.FieldsViewer.Models;
using FieldType = Obnevio.ComponentModel.FieldType;

namespace Obnevio.BatchProcessor.UI {
    /// <summary>
    /// Responsible for getting relevant data from BP to the Quick Fields 2 PDK
    /// </summary>
    internal class QFFieldPresenter : IFieldCollectionPresenter {
        /// <summary>
        /// Cached models, built either by the FieldDefinitions setter or lazily on the first
        /// FieldModels read, and then reused; later designer changes do not reach them until
        /// FieldDefinitions is assigned again.
        /// </summary>
        private IEnumerable<IFieldModel> fieldModels;
        /// <summary>
        /// The field source read by FindFieldDefinition, GetPossibleFieldValues, IsValidToken and
        /// the change handler; replaced by the FieldDefinitions setter (which rebuilds models) or
        /// by UpdateFieldDefinitions (which does not).
        /// </summary>
        private BatchProcessor.ComponentModel.BPFields fieldDefinitions;
        private IFieldCollectionView fieldCollectionView;
        private Obnevio.BatchProcessor.ComponentModel.Design.IFieldVerbDesigner fieldVerbDesigner;
        /// <summary>
        /// Created once in the constructor and reused for every ValidateField call.
        /// </summary>
        private readonly Obnevio.BatchProcessor.ComponentModel.Design.FieldValidation fieldValidator;
        /// <summary>
        /// Contains the names of the fields with output fields
        /// </summary>
        private HashSet<string> lookupOutputFields = new HashSet<string>();

        public QFFieldPresenter() : base() {
            this.fieldValidator = new BatchProcessor.ComponentModel.Design.FieldValidation();
        }

        /// <summary>
        /// Sets the source of fields
        /// </summary>
        public BatchProcessor.ComponentModel.BPFields FieldDefinitions {
            // Assigning a source rebuilds the models at once, using whatever VerbDesigner and
            // FieldItemDesigner are set at that moment, so designers should be assigned first.
            set {
                this.fieldDefinitions = value;
                this.fieldModels = CreateFieldModels();
            }
        }

        /// <summary>
        /// Gets the supported field models
        /// </summary>
        public IEnumerable<IFieldModel> FieldModels {
            // Builds the models on first read if no source was ever assigned through the setter; a
            // result is cached even when built from a null source.
            get {
                if (this.fieldModels == null) {
                    this.fieldModels = CreateFieldModels();
                }
                return this.fieldModels;
            }
        }

        /// <summary>
        /// Gets or sets whether to allow axtra steps to get tokens. This provides
        /// an option to bring in extra system tokens, beyond what existing presets provide.
        /// </summary>
        public bool AllowTokens { get; set; }

        /// <summary>
        /// True to manually build value with tokens using Token Dialog
        /// </summary>
        public bool AllowTokenDialog { get; set; }

        /// <summary>
        /// Gets or sets whether to use the token editor
        /// </summary>
        public bool AllowTokenEditor { get; set; }

        public IFieldCollectionView View {
            get { return fieldCollectionView; }
            // Subscribing here is what routes edits made in the view back into fieldDefinitions;
            // the handler also calls View.RefreshField for child form fields.
            set {
                fieldCollectionView = value;
                if (fieldCollectionView != null) {
                    fieldCollectionView.FieldValueChanged += FieldCollectionView_FieldValueChanged;
                }
            }
        }

        internal Obnevio.BatchProcessor.ComponentModel.Design.IFieldVerbDesigner VerbDesigner {
            private get {
                return fieldVerbDesigner;
            }
            // The output-field name set is cleared before being refilled, so names from a
            // previously assigned designer never linger; assigning null leaves the set empty, and
            // GetPossibleFieldValues then treats no field as an output field.
            set {
                fieldVerbDesigner = value;
                lookupOutputFields.Clear();
                if (fieldVerbDesigner != null) {
                    foreach (var f in fieldVerbDesigner.Verbs) {
                        // Output fields are recognised only by the source's type name containing
                        // "OutputField"; the cast below assumes every verb's Field is a
                        // ObnevioItemProperties.
                        if (f.Context != null && f.Context.Source != null && f.Context.Source.GetType().Name.Contains("OutputField")) {
                            lookupOutputFields.Add(((BatchProcessor.ComponentModel.ObnevioItemProperties)f.Context.Field).Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passed into the field models and, when it is a BPItemDesigner, used by ValidateDocument
        /// to re-validate the edited property.
        /// </summary>
        internal Obnevio.BatchProcessor.ComponentModel.Design.IFieldItemDesigner FieldItemDesigner { get; set; }

        /// <summary>
        /// Takes day, month and year from the current calendar rather than from the DateTime's own
        /// Gregorian properties, so a non-Gregorian calendar yields its own numbering; a null
        /// argument means the calendar's current moment.
        /// </summary>
        public string GetDateAsString(DateTime? dateTime) {
            var calendar = LfCalendar.CurrentCalendar;
            var date = dateTime ?? LfCalendar.CurrentCalendarNow;
            var dateStruct = new DateStruct() { Day = (byte)calendar.GetDayOfMonth(date), Month = (byte)calendar.GetMonth(date), Year = (short)calendar.GetYear(date) };

            //try to minimize the friending info by passing formatOrder as null
            return DateTimeUtility.DateToAscii(dateStruct, null);
        }

        /// <summary>
        /// Same conversion as GetDateAsString, with hour, minute and second added; the fields are
        /// filled one by one before formatting.
        /// </summary>
        public string GetDateTimeAsString(DateTime? dateTime) {
            var dateTimeStruct = new DateTimeStruct();

            var date = dateTime ?? LfCalendar.CurrentCalendarNow;
            var calendar = LfCalendar.CurrentCalendar;

            dateTimeStruct.Month = (byte)calendar.GetMonth(date);
            dateTimeStruct.Year = (short)calendar.GetYear(date);
            dateTimeStruct.Day = (byte)calendar.GetDayOfMonth(date);
            dateTimeStruct.Hour = (byte)calendar.GetHour(date);
            dateTimeStruct.Minute = (byte)calendar.GetMinute(date);
            dateTimeStruct.Second = (byte)calendar.GetSecond(date);

            //try to minimize the friending info by passing formatOrder as null
            return DateTimeUtility.DateTimeToAscii(dateTimeStruct, null, null, false, false);
        }

        public string GetTimeAsString(DateTime? dateTime) {
            var date = dateTime ?? LfCalendar.CurrentCalendarNow;
            var calendar = LfCalendar.CurrentCalendar;
            // The full date-time struct, date parts included, is built even though the result is a
            // time string; only the third formatting argument separates it from
            // GetDateTimeAsString.
            return DateTimeUtility.DateTimeToAscii(new DateTimeStruct() { Month = (byte)calendar.GetMonth(date), Year = (short)calendar.GetYear(date), Day = (byte)calendar.GetDayOfMonth(date), Hour = (byte)calendar.GetHour(date), Minute = (byte)calendar.GetMinute(date), Second = (byte)calendar.GetSecond(date) }, null, null, true, false);

        }

        /// <summary>
        /// Returns tokens filtered by type compatibility with the named field; an empty name turns
        /// the filtering off inside GetTokensInternal.
        /// </summary>
        public IEnumerable<Models.FieldToken> GetTokens(string fieldName) {
            return GetTokensInternal(fieldName, true);
        }

        public IEnumerable<string> GetPossibleFieldValues(string fieldName, int index) {
            var field = FindFieldDefinition(fieldName);
            if (field != null) {
                // Word lists and child form fields put the current value at the given index first,
                // followed by all list values; e.g. current ["B"], index 0 and list [A,B,C] gives
                // [B,A,B,C], with no de-duplication.
                if (field.Type == FieldType.WordList || (field.IsFormField && !field.IsParentFormField)) {
                    var listWithCurrentValue = new List<string>();
                    var currentValue = fieldDefinitions.GetFieldValue(field);
                    // An index outside the current values, or an empty current value, just skips
                    // the leading entry and returns the list values alone.
                    if (currentValue != null && currentValue.Length > 0 && index >= 0 && index < currentValue.Length) {
                        var currentIndexValue = currentValue[index] is string ? (string)currentValue[index] : currentValue[index].ToString();
                        if (!string.IsNullOrEmpty(currentIndexValue)) {
                            listWithCurrentValue.Add(currentIndexValue);
                        }
                    }
                    listWithCurrentValue.AddRange(field.ListValues);
                    return listWithCurrentValue.ToArray();
                } else if (field.IsParentFormField) {
                    // Parent form fields return their list values directly, after
                    // UpdateFormFieldData has run for them.
                    UpdateFormFieldData(field);
                    return field.ListValues;
                } else if (lookupOutputFields.Contains(((BatchProcessor.ComponentModel.ObnevioItemProperties)field).Name)) {
                    var currentValues = fieldDefinitions.GetFieldValue(field);
                    if (currentValues != null) {
                        List<string> fieldValues = new List<string>();
                        foreach (var v in currentValues) {
                            if (v is string) {
                                fieldValues.Add((string)v);
                            } else {
                                fieldValues.Add(v.ToString());
                            }
                        }

                        return fieldValues;
                    }
                } else {
                    // Any other field offers only its current value at the index, as a one-element
                    // array; an out-of-range index or an unknown field name gives an empty list.
                    var currentValue = fieldDefinitions.GetFieldValue(field);
                    if (currentValue != null && currentValue.Length > 0 && index >= 0 && index < currentValue.Length) {
                        var currentIndexValue = currentValue[index] is string ? (string)currentValue[index] : currentValue[index].ToString();
                        return new string[] { currentIndexValue };
                    }
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// Translates each validator error into the view's ValidationError type; an unknown field
        /// name produces no errors.
        /// </summary>
        public IEnumerable<ValidationError> ValidateField(string fieldName, object[] fieldValues) {
            List<ValidationError> result = new List<ValidationError>();
            var fieldProp = FindFieldDefinition(fieldName);
            if (fieldProp != null) {
                var errors = new List<Obnevio.ComponentModel.FieldValidationError>();
                if (!fieldValidator.ValidateField(fieldProp, fieldValues, errors)) {
                    foreach (var error in errors) {
                        result.Add(new ValidationError(error.Field, error.Index, error.Message));
                    }
                }
            }

            // Runs for every call, even for unknown field names or when validation failed, so the
            // current item is marked modified on each validation.
            ValidateDocument(fieldName, fieldValues);
            return result;
        }

        /// <summary>
        /// This is called to enable the Fields XV7 caller to submit its own token dialog
        /// </summary>
        /// <param name="token"></param>
        public string ShowTokenDialog(string token) {
            // An empty field name disables the type filter, so the dialog offers every token; the
            // same list is passed for both of the dialog's token lists.
            IEnumerable<Models.FieldToken> availableTokens = GetTokensInternal(string.Empty, false);
            var tokens = Convert(availableTokens);
            using (var dialog = new TokenBindingDialog(tokens, tokens)) {
                dialog.TokenValue = token;
                if (dialog.ShowDialogRtl(null) == DialogResult.OK) {
                    return dialog.TokenValue;
                }
            }
            // Cancelling leaves the caller's value unchanged.
            return token;
        }

        /// <summary>
        /// This is called to enable the XV8 caller to use the BP's token editor
        /// </summary>
        /// <param name="token"></param>
        public string ShowTokenEditor(string token) {
            IEnumerable<Models.FieldToken> availableTokens = GetTokensInternal(string.Empty, false);
            var tokens = Convert(availableTokens);
            // If the first parse finds no token, a second parse is tried with the extra flag set
            // to true.
            var matches = Obnevio.TokenParser.RetrieveTokens(token);
            if (matches.Count == 0)
                matches = Obnevio.TokenParser.RetrieveTokens(token, true);
            // The first parsed token is matched to a menu item by display text; that item's
            // IsMultivalued chooses the editor mode, and with no match, or no parsed token, the
            // editor opens in multivalued mode.
            var item = tokens.FirstOrDefault((TokenListMenuItem t) => { return matches.Count > 0 && t.Display == matches[0].DisplayText; });
            using (var dialog = new TokenEditorDialog(new ComponentModel.BPTokenResolver(), item?.IsMultivalued ?? true)) {
                dialog.SetTokens(tokens, null);
                dialog.TokenValue = token;
                if (dialog.ShowDialogRtl(null) == DialogResult.OK) {
                    return dialog.TokenValue;
                }
            }
            return token;
        }

        /// <summary>
        /// Looks up the token's owner in a fixed order: session tokens for the document class, then
        /// identifications, image processes and post-processes; the first match by name wins and
        /// later groups are not searched.
        /// </summary>
        public void GotoTokenDefinition(string tokenName) {
            var session = BPManager.Instance.CurrentSession as Obnevio.BatchProcessor.ComponentModel.Session;
            var dcItem = BPManager.Instance.FindDocumentClass(BPManager.Instance.CurrentItem);
            ISessionItem tokenParent = null;
            foreach (var token in session.GetItemAvailableTokens(dcItem)) {
                if (tokenName == token.Name) {
                    tokenParent = token.Parent;
                    break;
                }
            }
            if (tokenParent == null) {
                foreach (var token in dcItem.Identifications.GetAvailableTokens(null)) {
                    if (tokenName == token.Name) {
                        tokenParent = token.Parent;
                        break;
                    }
                }
            }
            if (tokenParent == null) {
                foreach (var token in dcItem.ImageProcesses.GetAvailableTokens(null)) {
                    if (tokenName == token.Name) {
                        tokenParent = token.Parent;
                        break;
                    }
                }
            }
            if (tokenParent == null) {
                foreach (var token in dcItem.PostProcesses.GetAvailableTokens(null)) {
                    if (tokenName == token.Name) {
                        tokenParent = token.Parent;
                        break;
                    }
                }
            }
            // Owners that are identification or image items are never selected, and a name with no
            // match does nothing.
            if (tokenParent != null && tokenParent.ItemType != SessionItemType.IdentificationItem && tokenParent.ItemType != SessionItemType.ImageItem) {
                BPManager.SelectItem(tokenParent);
            }
        }

        /// <summary>
        /// Linear search over the designer's images by key; returns null when there is no designer
        /// or no key matches.
        /// </summary>
        public Image GetLabelImage(string label) {
            if (VerbDesigner != null) {
                foreach (var image in VerbDesigner.VerbImages) {
                    if (image.Key == label) {
                        return image.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A verb must match both the field name and the image key; otherwise an empty string is
        /// returned, including when no designer is set.
        /// </summary>
        public string GetLabelDescription(string fieldName, string label) {
            if (VerbDesigner != null) {
                foreach (var verb in VerbDesigner.Verbs) {
                    if (((BatchProcessor.ComponentModel.ObnevioItemProperties)verb.Context.Field).Name == fieldName && verb.ImageKey == label) {
                        return verb.ToolTipText;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Swaps the source for later lookups without rebuilding fieldModels, unlike the
        /// FieldDefinitions setter.
        /// </summary>
        internal void UpdateFieldDefinitions(BatchProcessor.ComponentModel.BPFields updatedFieldDefinitions) {
            fieldDefinitions = updatedFieldDefinitions;
        }

        /// <summary>
        /// Wraps each view token in a batch processor Token, carrying its converted type, category
        /// and display name, and lets TokenHelper fill the menu item list.
        /// </summary>
        private List<TokenListMenuItem> Convert(IEnumerable<Models.FieldToken> availableTokens) {
            List<TokenListMenuItem> convertedTokens = new List<TokenListMenuItem>();
            Obnevio.BatchProcessor.ComponentModel.Design.TokenHelper.AddTokensToMenu(availableTokens.Select((t) => new BatchProcessor.ComponentModel.Token(t.Name, ConvertType(t.Type)) { Category = t.Category, DisplayName = t.DisplayName }), convertedTokens);
            return convertedTokens;
        }

        /// <summary>
        /// Maps flag by flag using matching names rather than numeric values; e.g.
        /// String|Multivalued in the view enum becomes String|Multivalued in the batch processor
        /// enum.
        /// </summary>
        private BatchProcessor.ComponentModel.TokenType ConvertType(Models.TokenType tokenType) {
            var result = BatchProcessor.ComponentModel.TokenType.Unknown;
            if (tokenType.HasFlag(Models.TokenType.Double)) {
                result |= BatchProcessor.ComponentModel.TokenType.Double;
            }
            if (tokenType.HasFlag(Models.TokenType.Time)) {
                result |= BatchProcessor.ComponentModel.TokenType.Time;
            }
            if (tokenType.HasFlag(Models.TokenType.String)) {
                result |= BatchProcessor.ComponentModel.TokenType.String;
            }
            if (tokenType.HasFlag(Models.TokenType.LongMath)) {
                result |= BatchProcessor.ComponentModel.TokenType.LongMath;
            }
            if (tokenType.HasFlag(Models.TokenType.Date)) {
                result |= BatchProcessor.ComponentModel.TokenType.Date;
            }
            if (tokenType.HasFlag(Models.TokenType.Multivalued)) {
                result |= BatchProcessor.ComponentModel.TokenType.Multivalued;
            }
            if (tokenType.HasFlag(Models.TokenType.DateTime)) {
                result |= BatchProcessor.ComponentModel.TokenType.DateTime;
            }
            if (tokenType.HasFlag(Models.TokenType.Any)) {
                result |= BatchProcessor.ComponentModel.TokenType.Any;
            }
            if (tokenType.HasFlag(Models.TokenType.Long)) {
                result |= BatchProcessor.ComponentModel.TokenType.Long;
            }
            if (tokenType.HasFlag(Models.TokenType.Unknown)) {
                result |= BatchProcessor.ComponentModel.TokenType.Unknown;
            }
            return result;
        }

        /// <summary>
        /// Marks the current storage item modified and re-runs designer validation for the property
        /// named "Field." plus the field name, e.g. "Field.Amount"; any exception is swallowed so
        /// it never escapes ValidateField.
        /// </summary>
        private void ValidateDocument(string fieldName, object fieldValues) {
            try {
                Obnevio.BatchProcessor.ComponentModel.IStorageItem item = BPManager.Instance.CurrentItem as ComponentModel.IStorageItem;
                if (item != null) {
                    item.MarkModified();
                    var rop = FieldItemDesigner as BPItemDesigner;
                    if (rop != null) {
                        rop.ValidateProperty("Field." + fieldName, fieldValues, new List<string>());
                    }
                }
            } catch { /* ignore if we cannot update the status on the module */ }
        }

        /// <summary>
        /// Collects tokens from the current item designer and then, when the current item is a
        /// document, from its parent document class: the class's own tokens, then its
        /// identifications and image processes; with no designer the list is empty.
        /// </summary>
        private IEnumerable<Models.FieldToken> GetTokensInternal(string fieldName, bool validateTokens) {
            var availableTokens = new List<Models.FieldToken>();

            var designer = BPManager.Instance.CurrentItemDesigner as FieldsEditControl2.IDesigner;
            // Without a field name there is nothing to check compatibility against, so filtering
            // is switched off.
            if (string.IsNullOrEmpty(fieldName)) {
                validateTokens = false;
            }
            if (designer != null) {
                foreach (var tk in designer.GetTokens()) {
                    if (!validateTokens || IsValidToken(fieldName, tk)) {
                        availableTokens.Add(new Models.FieldToken(tk.DisplayName, tk.Name, Convert(tk.Type), tk.Category));
                    }
                }

                var currentDocument = BPManager.Instance.CurrentItem as BatchProcessor.ComponentModel.Design.IObnevioDocumentProperties;
                if (currentDocument != null) {
                    var dc = ((currentDocument as ISessionItem).Parent as Obnevio.BatchProcessor.ComponentModel.DocumentClass);
                    if (dc != null) {
                        //Document class tokens available for use
                        foreach (var tk in ((Obnevio.BatchProcessor.ComponentModel.ISupportTokens)dc).GetTokens()) {
                            if (!validateTokens || IsValidToken(fieldName, tk)) {
                                availableTokens.Add(new Models.FieldToken(tk.DisplayName, tk.Name, Convert(tk.Type), tk.Category));
                            }
                        }

                        foreach (var tk in dc.Identifications.GetAvailableTokens(null)) {
                            if (!validateTokens || IsValidToken(fieldName, tk)) {
                                availableTokens.Add(new Models.FieldToken(tk.DisplayName, tk.Name, Convert(tk.Type), tk.Category));
                            }
                        }

                        foreach (var tk in dc.ImageProcesses.GetAvailableTokens(null)) {
                            if (!validateTokens || IsValidToken(fieldName, tk)) {
                                availableTokens.Add(new Models.FieldToken(tk.DisplayName, tk.Name, Convert(tk.Type), tk.Category));
                            }
                        }
                    }
                }
            }

            return availableTokens;
        }

        /// <summary>
        /// Passes the designers as they are at this moment; the models are built from them once and
        /// then cached.
        /// </summary>
        private IEnumerable<IFieldModel> CreateFieldModels() {
            return QFFieldModels.CreateFieldModels(this.fieldDefinitions, VerbDesigner, FieldItemDesigner);
        }

        /// <summary>
        /// Searches template fields before additional fields and returns the first name match, so a
        /// template field hides an additional field with the same name; returns null when nothing
        /// matches.
        /// </summary>
        private Obnevio.BatchProcessor.ComponentModel.FieldProperties FindFieldDefinition(string fieldName) {
            for (int i = 0; i < fieldDefinitions.Template.Fields.Count; i++) {
                if (((BatchProcessor.ComponentModel.ObnevioItemProperties)fieldDefinitions.Template.Fields[i]).Name == fieldName) {
                    return fieldDefinitions.Template.Fields[i];
                }
            }
            for (int i = 0; i < fieldDefinitions.AdditionalFields.Count; i++) {
                if (((BatchProcessor.ComponentModel.ObnevioItemProperties)fieldDefinitions.AdditionalFields[i]).Name == fieldName) {
                    return fieldDefinitions.AdditionalFields[i];
                }
            }
            return null;
        }

        private Obnevio.BatchProcessor.ComponentModel.FieldProperties FindFieldDefinition(int fieldId) {
            for (int i = 0; i < fieldDefinitions.Template.Fields.Count; i++) {
                if (((BatchProcessor.ComponentModel.ObnevioItemProperties)fieldDefinitions.Template.Fields[i]).Id == fieldId) {
                    return fieldDefinitions.Template.Fields[i];
                }
            }
            return null;
        }

        private void UpdateFormFieldData(Obnevio.BatchProcessor.ComponentModel.FieldProperties fieldProp) {
        }

        /// <summary>
        /// Token type Unknown is always accepted; the field's type picks the allowed token types,
        /// e.g. a Long field rejects a String token. Unknown fields, field types not listed here, a
        /// missing template, and any exception all count as valid.
        /// </summary>
        private bool IsValidToken(string fieldName, Obnevio.BatchProcessor.ComponentModel.Token token) {
            try {
                if (fieldDefinitions != null && (fieldDefinitions.Template != null)) {
                    var fieldProp = fieldDefinitions.FindField(fieldName);
                    if (fieldProp != null) {
                        if (token.Type == BatchProcessor.ComponentModel.TokenType.Unknown) {
                            return true;
                        } else if (fieldProp.Type == FieldType.SingleLine) {
                            return IncludeTokenType(token.Type, fieldProp.IsMultiValued, BatchProcessor.ComponentModel.TokenType.String, BatchProcessor.ComponentModel.TokenType.LongMath);
                        } else if (fieldProp.Type == FieldType.MultiLine) {
                            return IncludeTokenType(token.Type, fieldProp.IsMultiValued, BatchProcessor.ComponentModel.TokenType.String, BatchProcessor.ComponentModel.TokenType.LongMath);
                        } else if (fieldProp.Type == FieldType.Long) {
                            return IncludeTokenType(token.Type, fieldProp.IsMultiValued, BatchProcessor.ComponentModel.TokenType.Long);
                        } else if (fieldProp.Type == FieldType.Date || fieldProp.Type == FieldType.DateTime) {
                            return IncludeTokenType(token.Type, fieldProp.IsMultiValued, BatchProcessor.ComponentModel.TokenType.DateTime, BatchProcessor.ComponentModel.TokenType.Date, BatchProcessor.ComponentModel.TokenType.Time);
                        } else if (fieldProp.Type == FieldType.Time) {
                            return IncludeTokenType(token.Type, fieldProp.IsMultiValued, BatchProcessor.ComponentModel.TokenType.DateTime, BatchProcessor.ComponentModel.TokenType.Time);
                        }
                    }
                }
            } catch { /* ignore */}
            return true;
        }

        /// <summary>
        /// A multivalued token is rejected outright for a single-valued field. Any passes next;
        /// otherwise the token must carry every bit of at least one supported type.
        /// </summary>
        private bool IncludeTokenType(BatchProcessor.ComponentModel.TokenType type, bool canBeMultivalued, params BatchProcessor.ComponentModel.TokenType[] supportedTypes) {
            var returnValue = false;
            if ((type & BatchProcessor.ComponentModel.TokenType.Multivalued) == BatchProcessor.ComponentModel.TokenType.Multivalued) {
                if (!canBeMultivalued) {
                    //token is multivalued, but the field does not permit multivalued
                    return false;
                }
            }
            if (type.HasFlag(BatchProcessor.ComponentModel.TokenType.Any)) {
                //anything else is permitted bar "Multivalued"
                return true;
            }
            foreach (var supportedType in supportedTypes) {
                // E.g. a String|Multivalued token on a multivalued field, with String and LongMath
                // supported, matches String and returns true.
                returnValue |= ((type & supportedType) == supportedType);
            }
            return returnValue;
        }

        private bool AreAllEmpty(object[] stringValues) {
            bool isEmpty = true;
            for (int i = 0; (i < stringValues.Length) && isEmpty; i++) {
                isEmpty &= string.IsNullOrEmpty((string)stringValues[i]);
            }
            return isEmpty;
        }

        /// <summary>
        /// Casts the underlying value, so bits carry over unchanged, unlike ConvertType, which maps
        /// each flag by name.
        /// </summary>
        private Models.TokenType Convert(BatchProcessor.ComponentModel.TokenType tokenType) {
            return (Models.TokenType)tokenType;
        }

        /// <summary>
        /// Flattens the new values before storing them: a nested array contributes only its first
        /// element and null becomes an empty string, e.g. ["a", ["b","c"], null] becomes
        /// ["a","b",""]. Null or empty values store an empty array.
        /// </summary>
        private void FieldCollectionView_FieldValueChanged(object sender, FieldChangeEventArgs e) {
            try {
                if (this.fieldDefinitions != null && this.fieldDefinitions.FieldValueStore != null) {
                    List<object> fieldValues = new List<object>();
                    if (e.Values != null && ((object[])e.Values).Length > 0) {
                        foreach (object v in (object[])e.Values) {
                            if (v != null && v is object[] && ((object[])v).Length > 0) {
                                fieldValues.Add(((object[])v)[0]);
                            } else if (v != null) {
                                fieldValues.Add(v);
                            } else {
                                fieldValues.Add(string.Empty);
                            }
                        }
                    }

                    var fieldProp = FindFieldDefinition(e.FieldName);
                    if (fieldProp != null) {
                        fieldDefinitions.SetFieldValue(fieldProp, fieldValues.ToArray());
                        // After a parent form field changes, each child form field in the template
                        // is refreshed in the view at the same index, so their offered values
                        // follow the parent.
                        if (fieldProp.IsParentFormField) {
                            //notify the child form fields directly.
                            UpdateFormFieldData(fieldProp);
                            foreach (var childField in this.fieldDefinitions.Template.Fields) {
                                if (childField.IsFormField && !childField.IsParentFormField) {
                                    View.RefreshField(((Obnevio.BatchProcessor.ComponentModel.ObnevioItemProperties)childField).Name, e.Index, null);
                                }
                            }
                        }
                    }

                }
            } catch { /* ignore */}
        }
    }
}
