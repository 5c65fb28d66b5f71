/*
 * Connects a field template to a fields viewer: it builds the viewer's field models from the field
 * definitions, offers tokens, list values, validation and label images or tooltips, and reacts to
 * value edits. Display names from the viewer are turned into invariant names through
 * fieldNamePairs, which is rebuilt together with the field models. When the view reports an edit,
 * the handler writes the values into the FieldValueStore, reruns form-field rules through the
 * repository provider for parent form fields, and marks and revalidates the current document.
 * mvDynLists caches list values per field name and value index; UpdateFormFieldData fills it,
 * GetPossibleFieldValues and ValidateField read it, and replacing the field models clears it.
 * FieldDefinitions must be set before any call that reaches FindFieldDefinition, which reads
 * fieldDefinitions.Template without a null check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Obnevio.BatchProcessor.UI
{
    internal class ScanningFieldPresenter : Obnevio.FieldsViewer.IFieldCollectionPresenter
    {
        /// <summary>
        /// Holds the list of values computed for one field at one value index, so different rows of
        /// a multi-valued field can offer different choices.
        /// </summary>
        private class MultiValuedDynamicList
        {
            /// <summary>
            /// The constructor always replaces this initial empty list, and the List setter
            /// replaces it again when rules recompute the values.
            /// </summary>
            private IEnumerable<string> list = new List<string>();
            public MultiValuedDynamicList(string name, int index, IEnumerable<string> list)
            {
                this.Name = name;
                this.Index = index;
                this.list = list;
            }

            public string Name { get; private set; }
            public int Index { get; private set; }
            public IEnumerable<string> List
            {
                get
                {
                    return this.list;
                }
                set
                {
                    this.list = value;
                }
            }
        }

        /// <summary>
        /// Entries are matched on the Name and Index pair, and FirstOrDefault returns the first
        /// match.
        /// </summary>
        private List<MultiValuedDynamicList> mvDynLists = new List<MultiValuedDynamicList>();

        private IEnumerable<Obnevio.FieldsViewer.IFieldModel> fieldModels;
        /// <summary>
        /// Maps a display name to its invariant name. It is replaced as a whole by
        /// CreateFieldModels, and names missing from it pass through GetFieldInvariantName
        /// unchanged.
        /// </summary>
        private Dictionary<string, string> fieldNamePairs = new Dictionary<string, string>();
        private Obnevio.BatchProcessor.ComponentModel.BPFields fieldDefinitions;

        private Obnevio.FieldsViewer.IFieldCollectionView fieldCollectionView;
        /// <summary>
        /// Created once in the constructor and reused for every ValidateField call.
        /// </summary>
        private readonly Obnevio.BatchProcessor.ComponentModel.Design.FieldValidation fieldValidator;

        #region ctor
        public ScanningFieldPresenter()
        {
            this.fieldValidator = new Obnevio.BatchProcessor.ComponentModel.Design.FieldValidation();
        }
        #endregion ctor

        #region internal properties

        /// <summary>
        /// Setting the definitions rebuilds the field models at once. Going through the private
        /// FieldModels setter also clears mvDynLists, so lists cached for the old definitions are
        /// not offered for the new ones.
        /// </summary>
        internal Obnevio.BatchProcessor.ComponentModel.BPFields FieldDefinitions
        {
            set
            {
                this.fieldDefinitions = value;
                this.FieldModels = this.CreateFieldModels();
            }
        }
        #endregion internal properties

        #region IFieldCollectionPresenter Members

        public IEnumerable<Obnevio.FieldsViewer.IFieldModel> FieldModels
        {
            get
            {
                // Builds the models on first read from whatever fieldDefinitions holds at that
                // moment, and clears the cache so it matches the new models.
                if (this.fieldModels == null)
                {
                    this.mvDynLists.Clear();
                    this.fieldModels = this.CreateFieldModels();
                }

                return this.fieldModels;
            }

            private set
            {
                this.mvDynLists.Clear();
                this.fieldModels = value;
            }
        }

        public bool AllowTokens { get; set; }
        public bool AllowTokenDialog { get; set; }
        public bool AllowTokenEditor { get; set; }

        public Obnevio.FieldsViewer.IFieldCollectionView View
        {
            get
            {
                return this.fieldCollectionView;
            }
            set
            {
                this.fieldCollectionView = value;
                // The subscription is the only way value edits reach
                // FieldCollectionView_FieldValueChanged. A null view subscribes nothing.
                if (this.fieldCollectionView != null)
                {
                    this.fieldCollectionView.FieldValueChanged += FieldCollectionView_FieldValueChanged;
                }
            }
        }

        internal Obnevio.BatchProcessor.ComponentModel.Design.IFieldVerbDesigner VerbDesigner
        {
            get; set;
        }

        internal Obnevio.BatchProcessor.ComponentModel.Design.IFieldItemDesigner FieldItemDesigner
        {
            private get; set;
        }

        public string GetDateAsString(DateTime? dateTime)
        {
            // Date, date-time and time text all come from the current calendar, so the viewer
            // shows them the same way the rest of the processor does.
            return Obnevio.BatchProcessor.ComponentModel.LfCalendar.CurrentLfCalendar.GetDateAsString(dateTime);
        }

        public string GetDateTimeAsString(DateTime? dateTime)
        {
            return Obnevio.BatchProcessor.ComponentModel.LfCalendar.CurrentLfCalendar.GetDateTimeAsString(dateTime);
        }

        /// <summary>
        /// Collects tokens in a fixed order: session tokens, then the document class's own tokens,
        /// then identification tokens, then image-process tokens. Each token passes through
        /// IsValidToken for the field, and duplicates across sources are kept. If the current
        /// session does not supply tokens, the list is empty even when a document class is
        /// available. The document-class sources are read only when the current item is a
        /// BPDocumentProperties whose parent is a DocumentClass.
        /// </summary>
        public IEnumerable<Obnevio.FieldsViewer.Models.FieldToken> GetTokens(string fieldName)
        {
            var tokenList = new List<Obnevio.FieldsViewer.Models.FieldToken>();
            var tokenProvider = BatchProcessor.BPManager.Instance.CurrentSession as Obnevio.BatchProcessor.ComponentModel.ISupportTokens;
            if (tokenProvider != null)
            {
                // Translated once before the loops because IsValidToken looks the field up by
                // invariant name, not display name.
                fieldName = GetFieldInvariantName(fieldName);
                foreach (var token in tokenProvider.GetTokens())
                {
                    if (IsValidToken(fieldName, token))
                    {
                        // The token type is converted by numeric cast in Convert, and the last
                        // argument is always null here.
                        tokenList.Add(new Obnevio.FieldsViewer.Models.FieldToken(token.DisplayName, token.Name, this.Convert(token.Type), null));
                    }
                }

                var docProperties = BatchProcessor.BPManager.Instance.CurrentItem as Obnevio.BatchProcessor.ComponentModel.BPDocumentProperties;
                if (docProperties != null)
                {
                    var docClass = docProperties.Parent as Obnevio.BatchProcessor.ComponentModel.DocumentClass;
                    if (docClass != null)
                    {
                        var docClassTokenProvider = docClass as Obnevio.BatchProcessor.ComponentModel.ISupportTokens;
                        foreach (var token in docClassTokenProvider.GetTokens())
                        {
                            if (IsValidToken(fieldName, token))
                            {
                                tokenList.Add(new Obnevio.FieldsViewer.Models.FieldToken(token.DisplayName, token.Name, this.Convert(token.Type), null));
                            }
                        }

                        // also add tokens from identifications and imageprocesses
                        foreach (var token in docClass.Identifications.GetAvailableTokens(null))
                        {
                            if (IsValidToken(fieldName, token))
                            {
                                tokenList.Add(new Obnevio.FieldsViewer.Models.FieldToken(token.DisplayName, token.Name, this.Convert(token.Type), null));
                            }
                        }

                        foreach (var token in docClass.ImageProcesses.GetAvailableTokens(null))
                        {
                            if (IsValidToken(fieldName, token))
                            {
                                tokenList.Add(new Obnevio.FieldsViewer.Models.FieldToken(token.DisplayName, token.Name, this.Convert(token.Type), null));
                            }
                        }
                    }
                }
            }
            return tokenList;
        }

        /// <summary>
        /// Returns the token unchanged, so a dialog request leaves the text as it was;
        /// ShowTokenEditor does the same.
        /// </summary>
        public string ShowTokenDialog(string token)
        {
            return token;
        }

        public string ShowTokenEditor(string token)
        {
            return token;
        }

        public void GotoTokenDefinition(string tokenName)
        {
            /* Do Nothing */
        }

        /// <summary>
        /// Every list field starts with a blank entry. Form fields use the list cached for this
        /// row; on a miss, UpdateFormFieldData runs with refresh off to compute it, and the static
        /// ListValues are the fallback. Plain StringList fields get their static ListValues. Other
        /// field types, and display names with no definition, return an empty list.
        /// </summary>
        public IEnumerable<string> GetPossibleFieldValues(string fieldDisplayName, int fieldIndex)
        {
            var fieldName = GetFieldInvariantName(fieldDisplayName);
            var fieldProp = FindFieldDefinition(fieldDisplayName);

            var list = new List<string>();
            if (fieldProp != null)
            {
                if (fieldProp.IsFormField && !fieldProp.IsParentFormField)
                {
                    var mvDynList = this.mvDynLists.FirstOrDefault(f => f.Name == fieldProp.Name && f.Index == fieldIndex);
                    // The blank first entry lets the user pick no value.
                    list.Add(string.Empty);
                    if (mvDynList == null)
                    {
                        // refresh is false, so running the rules fills the cache without pushing
                        // RefreshField calls to the view while it is asking for its list.
                        this.UpdateFormFieldData(fieldProp, fieldIndex, false);
                        mvDynList = this.mvDynLists.FirstOrDefault(f => f.Name == fieldProp.Name && f.Index == fieldIndex);
                        if (mvDynList == null)
                        {
                            list.AddRange(fieldProp.ListValues);
                        }
                        else
                        {
                            list.AddRange(mvDynList.List);
                        }
                    }
                    else
                    {
                        list.AddRange(mvDynList.List);
                    }
                }
                else if (fieldProp.IsParentFormField)
                {
                    var mvDynList = this.mvDynLists.FirstOrDefault(f => f.Name == fieldProp.Name && f.Index == fieldIndex);
                    list.Add(string.Empty);
                    if (mvDynList == null)
                    {
                        this.UpdateFormFieldData(fieldProp, fieldIndex, false);
                        if (mvDynList == null)
                        {
                            list.AddRange(fieldProp.ListValues);
                        }
                        else
                        {
                            list.AddRange(mvDynList.List);
                        }
                    }
                    else
                    {
                        list.AddRange(mvDynList.List);
                    }

                }
                else if (fieldProp.Type == Obnevio.ComponentModel.FieldType.StringList)
                {
                    list.Add(string.Empty);
                    list.AddRange(fieldProp.ListValues);
                }
            }

            return list;
        }

        public string GetTimeAsString(DateTime? dateTime)
        {
            return Obnevio.BatchProcessor.ComponentModel.LfCalendar.CurrentLfCalendar.GetTimeAsString(dateTime);
        }

        /// <summary>
        /// Returns an empty list when the display name has no definition or when the validator
        /// accepts the values. Otherwise each validator error becomes a viewer error with the same
        /// field, index and message.
        /// </summary>
        public IEnumerable<Obnevio.FieldsViewer.Models.ValidationError> ValidateField(string fieldDisplayName, object[] fieldValues)
        {
            var errors = new List<Obnevio.FieldsViewer.Models.ValidationError>();
            var fieldName = this.GetFieldInvariantName(fieldDisplayName);
            var field = this.FindFieldDefinition(fieldDisplayName);
            if (field != null)
            {
                var validationErrors = new List<Obnevio.ComponentModel.FieldValidationError>();
                // Index-to-list snapshot of the cached dynamic lists, so the validator can check
                // each row against the choices that row currently offers.
                var mvDynLists = new Dictionary<int, IReadOnlyList<string>>();
                // A failure while copying is swallowed. Validation then goes on with whatever
                // entries were copied before the failure.
                try
                {
                    foreach (var mvDynList in this.mvDynLists.Where(f => f.Name == fieldName))
                    {
                        // The indexer is used instead of Add, so a second cache entry with the
                        // same index overwrites the first instead of throwing. Copying into a new
                        // list keeps the snapshot fixed if the cache is updated later.
                        mvDynLists[mvDynList.Index] = new List<string>(mvDynList.List).AsReadOnly();
                    }
                }
                catch (Exception)
                {

                }
                // validate the field.
                if (!this.fieldValidator.ValidateField(field, fieldValues, validationErrors, mvDynLists))
                {
                    foreach (var error in validationErrors)
                    {
                        errors.Add(new Obnevio.FieldsViewer.Models.ValidationError(error.Field, error.Index, error.Message));
                    }
                }
            }

            return errors;
        }


        /// <summary>
        /// Gets the image associate with a label.
        /// </summary>
        public Image GetLabelImage(string label)
        {
            // Returns the image of the first verb-image pair whose key equals the label. Without a
            // verb designer, or with no match, it returns null.
            if (this.VerbDesigner != null)
            {
                foreach (var pair in this.VerbDesigner.VerbImages)
                {
                    if (pair.Key == label)
                    {
                        return pair.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the description associated with a label.
        /// </summary>
        public string GetLabelDescription(string fieldName, string label)
        {
            // Matches a verb by the field's invariant name and by image key, and returns its
            // tooltip. It returns an empty string when there is no designer or no match.
            if (this.VerbDesigner != null)
            {
                var verbs = this.VerbDesigner.Verbs;
                fieldName = this.GetFieldInvariantName(fieldName);
                foreach (var verb in verbs)
                {
                    if (verb.Context.Field.Name == fieldName && verb.ImageKey == label)
                    {
                        return verb.ToolTipText;
                    }
                }
            }

            return string.Empty;
        }
        #endregion IFieldCollectionPresenter Members

        #region internal methods

        /// <summary>
        /// Replaces only the definitions. Unlike the FieldDefinitions setter, it keeps the current
        /// field models, the name map and the cached lists.
        /// </summary>
        internal void UpdateFieldDefinitions(Obnevio.BatchProcessor.ComponentModel.BPFields updatedFieldDefinitions)
        {
            this.fieldDefinitions = updatedFieldDefinitions;
        }
        #endregion internal methods

        #region private methods
        /// <summary>
        /// For example, if the map holds "Invoice No" to "InvoiceNo", that invariant name is
        /// returned; an unmapped name comes back as given.
        /// </summary>
        private string GetFieldInvariantName(string name)
        {
            if (!this.fieldNamePairs.ContainsKey(name))
            {
                return name;
            }

            return this.fieldNamePairs[name];
        }
        private IEnumerable<Obnevio.FieldsViewer.IFieldModel> CreateFieldModels()
        {
            // The name map is taken from the same builder right after it creates the models, so
            // the map and the models describe the same definitions.
            ScanningFieldModels newModels = new ScanningFieldModels();
            var fields = newModels.CreateFieldModels(this.fieldDefinitions);
            this.fieldNamePairs = newModels.GetFieldNamePairs();
            return fields;
        }

        /// <summary>
        /// Matches on display name and returns the first hit, or null when there is none.
        /// </summary>
        private Obnevio.BatchProcessor.ComponentModel.FieldProperties FindFieldDefinition(string fieldDisplayName)
        {
            for (int j = 0; j < this.fieldDefinitions.Template.Fields.Count; j++)
            {
                if (this.fieldDefinitions.Template.Fields[j].DisplayName == fieldDisplayName)
                {
                    return this.fieldDefinitions.Template.Fields[j];
                }
            }

            return null;
        }

        /// <summary>
        /// Used after rules run to read the definition by Id again, because the provider may have
        /// changed its ListValues.
        /// </summary>
        private Obnevio.BatchProcessor.ComponentModel.FieldProperties FindFieldDefinition(int fieldId)
        {
            for (int j = 0; j < this.fieldDefinitions.Template.Fields.Count; j++)
            {
                if (this.fieldDefinitions.Template.Fields[j].Id == fieldId)
                {
                    return this.fieldDefinitions.Template.Fields[j];
                }
            }

            return null;
        }

        private Obnevio.FieldsViewer.Models.TokenType Convert(Obnevio.BatchProcessor.ComponentModel.TokenType tokenType)
        {
            // Plain numeric cast, so the result depends on both enums using the same underlying
            // values for the same members.
            return (Obnevio.FieldsViewer.Models.TokenType)tokenType;
        }

        /// <summary>
        /// Reads the field's current values, asks the repository provider to run the form-field
        /// rules, and caches the field's updated ListValues for this index. For every other field a
        /// rule touched, it drops that field's cached list for the index and, when refresh is set,
        /// refreshes it in the view with its value at the index. Any exception is swallowed, so a
        /// failing provider leaves the cache as it was at the point of failure.
        /// </summary>
        private void UpdateFormFieldData(Obnevio.BatchProcessor.ComponentModel.FieldProperties fieldProp, int index = -1, bool refresh = true, bool updateParent = true)
        {
            Obnevio.BatchProcessor.ComponentModel.FieldProperties updatedProp;
            try
            {
                var docClass = this.GetDocumentClass();
                object[] fieldValues = null;
                try
                {
                    // The view is asked first; if it throws, the stored values are used, and if
                    // the store has no entry either, null is passed to the rules.
                    fieldValues = this.View.GetCurrentFieldValue(fieldProp.DisplayName);
                }
                catch
                {
                    if (this.fieldDefinitions.FieldValueStore.ContainsField(fieldProp.Name))
                    {
                        fieldValues = this.fieldDefinitions.FieldValueStore[fieldProp.Name];
                    }
                }

                // Without a document class, or without a repository provider, nothing is
                // recomputed or cached.
                if (docClass != null)
                {
                    Obnevio.BatchProcessor.ComponentModel.IRepositoryInfoProvider repositoryStateProvider = docClass.ConnectionFactory.CreateRepositoryInformationProvider(docClass.ConnectionInfo);
                    if (repositoryStateProvider != null)
                    {
                        // rulesFired holds the Ids of the fields whose rules fired, and the loop
                        // below walks them.
                        var rulesFired = repositoryStateProvider.UpdateFormFields(this.fieldDefinitions.Template, this.fieldDefinitions.FieldValueStore, fieldProp, fieldValues, index, updateParent);

                        updatedProp = this.FindFieldDefinition(fieldProp.Id);
                        var mvDynList = this.mvDynLists.FirstOrDefault(f => f.Name == updatedProp.Name && f.Index == index);
                        if (mvDynList == null)
                        {
                            // An index of -1 (the default) is stored as 0.
                            this.mvDynLists.Add(new MultiValuedDynamicList(updatedProp.Name, index >= 0 ? index : 0, updatedProp.ListValues));
                        }
                        else
                        {
                            mvDynList.List = updatedProp.ListValues;
                        }

                        foreach (var firedId in rulesFired)
                        {
                            // The triggering field is skipped because its list was just cached
                            // above.
                            if (firedId != fieldProp.Id)
                            {
                                updatedProp = this.FindFieldDefinition(firedId);
                                if (updatedProp != null)
                                {
                                    // Dropping the cached list makes the next
                                    // GetPossibleFieldValues call for this field and row run the
                                    // rules again.
                                    this.mvDynLists.RemoveAll(f => f.Name == updatedProp.Name && f.Index == index);

                                    object fieldValue = null;
                                    try
                                    {
                                        fieldValues = this.View.GetCurrentFieldValue(updatedProp.DisplayName);
                                    }
                                    catch
                                    {
                                        if (this.fieldDefinitions.FieldValueStore.ContainsField(updatedProp.Name))
                                        {
                                            fieldValues = this.fieldDefinitions.FieldValueStore[updatedProp.Name];
                                        }
                                    }

                                    // Only a value inside the array is sent. For example, index 2
                                    // with three values sends fieldValues[2], while index -1 or a
                                    // null array sends null.
                                    if (index > -1 && fieldValues != null && index < fieldValues.Length)
                                    {
                                        fieldValue = fieldValues[index];
                                    }

                                    if (refresh)
                                    {
                                        this.View.RefreshField(updatedProp.DisplayName, index, fieldValue);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Removes the cached lists for the name at every index. The name is compared with
        /// FieldProperties.Name, not the display name.
        /// </summary>
        internal void ClearList(string fieldName)
        {
            this.mvDynLists.RemoveAll(f => f.Name == fieldName);
        }

        /// <summary>
        /// Literal tokens are accepted for any known field, and the other token types are filtered
        /// by the field's type. Unknown fields, missing definitions, field types with no branch,
        /// and exceptions all fall through to true, so the filter only excludes tokens when a rule
        /// below rejects them.
        /// </summary>
        private bool IsValidToken(string fieldName, Obnevio.BatchProcessor.ComponentModel.Token token)
        {
            try
            {

                if (this.fieldDefinitions != null && this.fieldDefinitions.Template != null)
                {
                    Obnevio.BatchProcessor.ComponentModel.FieldProperties fieldProp = this.fieldDefinitions.Template.GetFieldByName(fieldName);

                    if (fieldProp != null)
                    {
                        if (token.Type == Obnevio.BatchProcessor.ComponentModel.TokenType.Literal)
                        {
                            return true;
                        }

                        // String fields accept string tokens, with the multi-valued variant
                        // allowed only for multi-valued fields.
                        if (fieldProp.Type == Obnevio.ComponentModel.FieldType.String)
                        {
                            return IncludeTokenType(token.Type, fieldProp.IsMultiValued, Obnevio.BatchProcessor.ComponentModel.TokenType.String,
                                Obnevio.BatchProcessor.ComponentModel.TokenType.MV_String);
                        }
                        else if (fieldProp.Type == Obnevio.ComponentModel.FieldType.Long)
                        {
                            return IncludeTokenType(token.Type, fieldProp.IsMultiValued, Obnevio.BatchProcessor.ComponentModel.TokenType.String,
                                Obnevio.BatchProcessor.ComponentModel.TokenType.MV_String);
                        }
                        else if (fieldProp.Type == Obnevio.ComponentModel.FieldType.Double)
                        {
                            // Double fields accept only Decimal tokens.
                            return IncludeTokenType(token.Type, fieldProp.IsMultiValued, Obnevio.BatchProcessor.ComponentModel.TokenType.Decimal);
                        }
                        else if (fieldProp.Type == Obnevio.ComponentModel.FieldType.Date || fieldProp.Type == Obnevio.ComponentModel.FieldType.DateTime)
                        {
                            // Date and DateTime fields accept date, multi-valued date and time
                            // tokens.
                            return IncludeTokenType(token.Type, fieldProp.IsMultiValued, Obnevio.BatchProcessor.ComponentModel.TokenType.Date,
                                Obnevio.BatchProcessor.ComponentModel.TokenType.MV_Date,
                                Obnevio.BatchProcessor.ComponentModel.TokenType.Time);
                        }
                        else if (fieldProp.Type == Obnevio.ComponentModel.FieldType.PhoneNumber)
                        {
                            return IncludeTokenType(token.Type, fieldProp.IsMultiValued, Obnevio.BatchProcessor.ComponentModel.TokenType.Date,
                                Obnevio.BatchProcessor.ComponentModel.TokenType.Time);
                        }
                    }
                }
            }
            catch
            {
                // Eat the exception. This could happen when the SessionFieldDefinitions doesn't exist yet.
            }

            return true;
        }

        /// <summary>
        /// A token carrying the MultiValued flag is rejected at once for a single-valued field.
        /// Otherwise the token is included if its type contains all bits of at least one supported
        /// type. With no supported types given, the result is false.
        /// </summary>
        private bool IncludeTokenType(BatchProcessor.ComponentModel.TokenType type, bool canBeMultivalued, params Obnevio.BatchProcessor.ComponentModel.TokenType[] supportedTypes)
        {
            bool include = false;

            if (((type & Obnevio.BatchProcessor.ComponentModel.TokenType.MultiValued) == Obnevio.BatchProcessor.ComponentModel.TokenType.MultiValued) && !canBeMultivalued)
            {
                return false;
            }

            foreach (var t in supportedTypes)
            {
                // The bitwise test lets a combined flag value match each type it contains, not
                // only an exact equal value.
                include |= (type & t) == t;
            }
            return include;
        }

        /// <summary>
        /// Stops at the first non-empty value and returns true for an empty array. The string cast
        /// throws for a non-null value that is not a string.
        /// </summary>
        private bool AreAllEmpty(object[] stringValues)
        {
            bool empty = true;
            for (int i = 0; i < stringValues.Length && empty; i++)
            {
                empty = empty && string.IsNullOrEmpty((string)stringValues[i]);
            }
            return empty;
        }

        /// <summary>
        /// Resolves the class from document properties through their parent, or from a document
        /// through its DocumentClass. Any other item, or a class that does not implement
        /// IObnevioDocumentClass, gives null.
        /// </summary>
        private Obnevio.BatchProcessor.ComponentModel.IObnevioDocumentClass GetDocumentClass()
        {
            Obnevio.BatchProcessor.ComponentModel.IObnevioDocumentClass docClass = null;
            var item = BatchProcessor.BPManager.Instance.CurrentItem;
            var docProps = item as Obnevio.BatchProcessor.ComponentModel.BPDocumentProperties;
            if (docProps != null)
            {
                docClass = docProps.Parent as Obnevio.BatchProcessor.ComponentModel.IObnevioDocumentClass;
            }
            else if (item is Obnevio.BatchProcessor.ComponentModel.Document)
            {
                docClass = (item as Obnevio.BatchProcessor.ComponentModel.Document).DocumentClass as Obnevio.BatchProcessor.ComponentModel.IObnevioDocumentClass;
            }
            return docClass;
        }

        /// <summary>
        /// Returns null when the current item is not a Document, and the handler then skips marking
        /// and revalidation.
        /// </summary>
        private Obnevio.BatchProcessor.ComponentModel.Document GetDocument()
        {
            return BatchProcessor.BPManager.Instance.CurrentItem as Obnevio.BatchProcessor.ComponentModel.Document;
        }

        #endregion private methods

        #region event handlers
        /// <summary>
        /// Copies the edited values into the FieldValueStore, reruns form rules for parent form
        /// fields, and marks and revalidates the current document when the value differs. Any
        /// exception is swallowed, and the store may already hold the new value by then.
        /// </summary>
        private void FieldCollectionView_FieldValueChanged(object sender, Obnevio.FieldsViewer.Views.FieldChangeEventArgs e)
        {
            try
            {
                if (this.fieldDefinitions != null && this.fieldDefinitions.FieldValueStore != null)
                {
                    // The fieldValueStore stores the data.
                    // So we need to copy the Static Data to present it.
                    var strVal = new List<object>();
                    if (e.Values != null && e.Values.Length > 0)
                    {
                        foreach (var v in e.Values)
                        {
                            // A nested array contributes its first element and a null becomes an
                            // empty string. An empty nested array is not null, so it is stored as
                            // is.
                            if (v != null && v is object[] && ((object[])v).Length > 0)
                            {
                                strVal.Add(((object[])v)[0]);
                            }
                            else if (v != null)
                            {
                                strVal.Add(v);
                            }
                            else
                            {
                                strVal.Add(string.Empty);
                            }
                        }
                    }

                    var fieldName = this.GetFieldInvariantName(e.FieldName);
                    var valueArray = strVal.ToArray();
                    // The comparison must read the old stored value before the next line
                    // overwrites it; in the other order, no change would ever be seen.
                    var fieldValueChanged = Obnevio.BatchProcessor.ComponentModel.FieldValueUtility.FieldValueDiffers(this.fieldDefinitions.FieldValueStore[fieldName], valueArray);
                    // The store is written even when nothing changed.
                    this.fieldDefinitions.FieldValueStore[fieldName] = valueArray;

                    var fieldProp = this.FindFieldDefinition(e.FieldName);
                    // Handle RL Form Fields
                    if (fieldValueChanged && fieldProp != null && fieldProp.IsParentFormField)
                    {
                        this.UpdateFormFieldData(fieldProp, e.Index, fieldValueChanged, false);
                    }

                    if (fieldValueChanged)
                    {
                        var doc = this.GetDocument();
                        if (doc != null)
                        {
                            doc.MarkModified();
                            // Validity is read before Validate so the tree item is updated only
                            // when validity actually flips, for example from valid to invalid.
                            var isValid = doc.IsValid;
                            doc.Validate();

                            if (isValid != doc.IsValid)
                            {
                                if (BatchProcessor.BPManager.Instance.SessionTreeViewer != null)
                                {
                                    BatchProcessor.BPManager.Instance.SessionTreeViewer.UpdateItem(doc);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        #endregion event handlers
    }
}
