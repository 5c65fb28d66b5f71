/*
 * Builds, initializes and reassigns QuickFields documents for one document class, then fills in
 * their name, folder path, comment, tags and fields by resolving tokens against the class's
 * default DocumentProperties. CreateDocument makes a document, copies the class defaults onto it
 * through InitializeDocument, and resolves tokens when asked. AssignDocument builds a new
 * document, moves in pages from a source document through CopyDocument, and resolves tokens from
 * both documents. The process collections are created on first read, and OnInitialize gives them
 * their factories. The connection profile is written to and read from the session XML after the
 * base properties.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.Runtime;
using Obnevio.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.QuickFields.ComponentModel
{
  [DesignerVisible(false)]
  [Browsable(false)]
  public class QFDocumentClass : DocumentClass, ISupportCreateParams, ISupportRevisionProcessing
  {
    /// <summary>
    /// ImageProcesses and PostProcesses each get their own factory, both made with "process";
    /// Identifications and EndIdentifications share the one "identification" factory in
    /// OnInitialize.
    /// </summary>
    private QFProcessFactory2 processesFactory = new QFProcessFactory2("process");
    private QFProcessFactory2 idProcessesFactory = new QFProcessFactory2("identification");
    private QFProcessFactory2 postprocessesFactory = new QFProcessFactory2("process");
    /// <summary>
    /// Filled only by SetCreateParams, which swaps in a copy of the given dictionary;
    /// GetCreateParam reads from it.
    /// </summary>
    [NonSerialized]
    private Dictionary<string, object> createParams = new Dictionary<string, object>();
    private RevisionProcessCollection revisionProcesses;
    /// <summary>
    /// Only ever true in this class; while true, the two resolver callbacks treat field custom
    /// tokens as resolvable.
    /// </summary>
    private bool shouldResolveFieldTokens = true;
    /// <summary>
    /// When true, Enabled reads false whatever the base value is.
    /// </summary>
    private bool alwaysDisabled;
    private bool isModified;
    private SessionConnectionProfile connectionProfile = new SessionConnectionProfile();
    /// <summary>
    /// Stored as text so it can hold a token; ResolveDocumentTokens adds it to the merged tokens
    /// under CountToken.
    /// </summary>
    private string count = 1.ToString();

    protected QFDocumentClass()
    {
    }

    [Browsable(false)]
    [DesignerVisible(false)]
    public static string CountTokenName => Resources.CountToken;

    [DesignerVisible(false)]
    [Browsable(false)]
    public virtual RevisionProcessCollection RevisionProcesses
    {
      get
      {
        // Created on first read with this class as its owner, so later reads return the same
        // collection.
        if (revisionProcesses == null)
          revisionProcesses = new RevisionProcessCollection(this);
        return revisionProcesses;
      }
      protected set => revisionProcesses = value;
    }

    public override Identifications Identifications
    {
      get
      {
        // A QFIdentifications is set through the protected setter on first read, so the base
        // getter has a collection to return.
        if (IdentificationsInternal == null)
          Identifications = new QFIdentifications();
        return base.Identifications;
      }
      protected set => base.Identifications = value;
    }

    [Browsable(false)]
    public virtual SessionConnectionProfile Profile => connectionProfile;

    [SortableAttribute(50)]
    [SRCategory("Category_Properties")]
    [SRInstructions("ConnectionProfile_Instructions")]
    [SRDisplayName("ConnectionProfile")]
    public virtual Guid ProfileId => connectionProfile.ProfileId;

    public override ImageProcesses ImageProcesses
    {
      get
      {
        if (ImageProcessesInternal == null)
          ImageProcesses = new QFImageProcesses();
        return base.ImageProcesses;
      }
      protected set => base.ImageProcesses = value;
    }

    public override EndIdentifications EndIdentifications
    {
      get
      {
        // Unlike the other lazy collections, this one is set through the base setter directly.
        if (EndIdentificationsInternal == null)
          base.EndIdentifications = new QFEndIdentifications();
        return base.EndIdentifications;
      }
      protected set => base.EndIdentifications = value;
    }

    public override PostProcesses PostProcesses
    {
      get
      {
        if (PostProcessesInternal == null)
          PostProcesses = new QFPostProcesses();
        return base.PostProcesses;
      }
      protected set => base.PostProcesses = value;
    }

    [SortableAttribute(11)]
    [EditControl(typeof (Obnevio.QuickFields.UI.CountTokenEditControl))]
    public override string Count
    {
      get => count;
      set => count = value;
    }

    [Browsable(false)]
    public IDataStore DataCache
    {
      get
      {
        // The store lives in the project under DataCacheKey; the first read creates and registers
        // it, and later reads fetch that same store.
        if (!BaseProject.HasDataStore(DataCacheKey))
          BaseProject.SetDataStore(new GenericDataStore(DataCacheKey));
        return BaseProject.GetDataStore(DataCacheKey);
      }
    }

    [Browsable(false)]
    public virtual QFDocumentProperties DocumentProperties
    {
      // The 'as' cast yields null when the base properties are not a QFDocumentProperties;
      // CreateDefaultDocumentProperties makes that type.
      get => base.DocumentProperties as QFDocumentProperties;
      set => base.DocumentProperties = value;
    }

    [Browsable(false)]
    public override bool Enabled
    {
      get => base.Enabled && !AlwaysDisabled;
      protected set => base.Enabled = value;
    }

    [Browsable(false)]
    public bool IsModified
    {
      get => isModified;
      set
      {
        // OnModifiedChanged runs on every set, even when the value does not change, so the main
        // form title is refreshed each time.
        isModified = value;
        OnModifiedChanged();
      }
    }

    [Browsable(false)]
    internal virtual bool AlwaysDisabled
    {
      get => alwaysDisabled;
      set => alwaysDisabled = value;
    }

    /// <summary>
    /// For a session item whose Key is "abc", the key is "DocumentClass:abc".
    /// </summary>
    protected virtual string DataCacheKey => "DocumentClass:" + ((ISessionItem) this).Key;

    public virtual QFDocument CreateDocument(TokenDictionary tokens, bool shouldInitialize)
    {
      QFDocument document = new QFDocument();
      document.DocumentClassId = DocumentClassId;
      // Tokens are resolved only when initialization is requested, InitializeDocument returns true
      // and tokens is not null; so CreateDocument(bool) with its null tokens never resolves
      // anything.
      if (shouldInitialize && InitializeDocument(document) && tokens != null)
        ResolveDocumentTokens(document, tokens);
      return document;
    }

    public sealed override IDocument CreateDocument(TokenDictionary tokens)
    {
      // Callers through the base type always get an initialized document with its tokens resolved.
      return CreateDocument(tokens, true);
    }

    public QFDocument CreateDocument(bool shouldInitialize)
    {
      return CreateDocument(null, shouldInitialize);
    }

    public override bool InitializeDocument(IDocument document)
    {
      // Copies the class defaults (name, folder path, fields, tags and the like) onto the
      // document; returns true in every case.
      document.AssignProperties(DocumentProperties);
      return true;
    }

    public QFElectronicDocument CreateElectronicDocument(string filename)
    {
      return CreateElectronicDocument(filename, true);
    }

    public virtual QFElectronicDocument CreateElectronicDocument(
      string filename,
      bool shouldInitialize)
    {
      QFElectronicDocument document = new QFElectronicDocument(filename)
      {
        DocumentClassId = DocumentClassId
      };
      // Tokens are not resolved on this path, even when initialization is requested.
      if (shouldInitialize)
        InitializeDocument(document);
      return document;
    }

    public QFDocument AssignDocument(IDocument document, string pageRange)
    {
      return AssignDocument(document, pageRange, null);
    }

    public QFDocument AssignDocument(IDocument document, TokenDictionary tokens)
    {
      return AssignDocument(document, string.Empty, null, tokens);
    }

    public virtual QFDocument AssignDocument(
      IDocument document,
      string pageRange,
      DocumentReassignmentData reassignmentData)
    {
      return AssignDocument(document, pageRange, reassignmentData, null);
    }

    /// <summary>
    /// The result is always a new document; the source keeps any pages outside pageRange.
    /// </summary>
    public virtual QFDocument AssignDocument(
      IDocument document,
      string pageRange,
      DocumentReassignmentData reassignmentData,
      TokenDictionary tokens)
    {
      QFDocument document1;
      // An electronic source hands its file over to the new document; the source's ElectronicFile
      // is then cleared and the source marked modified, so only one document points at the file.
      if (document is QFElectronicDocument)
      {
        document1 = new QFElectronicDocument(((QFElectronicDocument) document).ElectronicFile);
        ((QFElectronicDocument) document).ElectronicFile = string.Empty;
        ((IStorageItem) document).MarkModified();
        InitializeDocument(document1);
      }
      else
        document1 = (QFDocument) CreateDocument();
      // The passed tokens are set before CopyDocument adds the source document's tokens to the
      // same dictionary.
      document1.Tokens.SetTokens(tokens, true);
      document1.DocumentClassId = DocumentClassId;
      CopyDocument(document, document1, pageRange);
      // The source's tokens are merged with the new document's own tokens inside
      // ResolveDocumentTokens.
      ResolveDocumentTokens(document1, document.Tokens);
      // With reassignment data whose flags lack AssignMetadata, the template, fields and tags are
      // taken from the source; because this runs after token resolution, the source's fields and
      // tags are what the result carries. With null reassignment data this step is skipped.
      if (reassignmentData != null && (reassignmentData.OptionFlags & DocumentReassignmentData.Options.AssignMetadata) != DocumentReassignmentData.Options.AssignMetadata)
      {
        document1.Template = document.Template;
        document1.Fields = document.Fields;
        document1.Tags = document.Tags;
      }
      document1.Validate();
      return document1;
    }

    public virtual void ResolveDocumentTokens(
      QFDocument document,
      TokenDictionary tokenDictionary)
    {
      // Defaults replaceBlanks and onStorage to false.
      ResolveDocumentTokens(document, tokenDictionary, false);
    }

    public virtual void ResolveDocumentTokens(
      QFDocument document,
      TokenDictionary tokenDictionary,
      bool replaceBlanks)
    {
      ResolveDocumentTokens(document, tokenDictionary, replaceBlanks, false);
    }

    internal void ResolveDocumentTokens(
      QFDocument document,
      TokenDictionary tokenDictionary,
      bool replaceBlanks,
      bool onStorage)
    {
      // Any exception is caught and reported below, so the document may come back only partly
      // resolved.
      try
      {
        // Merge order is the document's tokens, then the passed dictionary, then Count under
        // CountToken.
        TokenDictionary mergedTokens = new TokenDictionary();
        mergedTokens.SetTokens(document.Tokens);
        mergedTokens.SetTokens(tokenDictionary);
        mergedTokens[Resources.CountToken] = Count;
        using (BPTokenResolver bpTokenResolver = new BPTokenResolver(mergedTokens))
        {
          // Field custom tokens are accepted as resolvable, unknown field tokens resolve to an
          // empty array, and the document is passed as user data to the callbacks.
          bpTokenResolver.CustomShouldResolveTokenCallback = new CustomResolveTokenValueCallback(ShouldResolveCustomToken);
          bpTokenResolver.UnknownTokenCallback = new StandardTokenValueCallback(ResolveUnknownTokenValue);
          bpTokenResolver.UserData = document;
          // A literal name is kept; an empty name takes the class default DocumentName, and either
          // value is resolved when it holds tokens.
          if (string.IsNullOrEmpty(document.Name) || TokenResolver.ContainsTokens(document.Name))
          {
            string toResolve = string.IsNullOrEmpty(document.Name) ? DocumentProperties.DocumentName : document.Name;
            document.Name = bpTokenResolver.ResolveTokens(toResolve);
          }
          if (string.IsNullOrEmpty(document.FolderPath) || TokenResolver.ContainsTokens(document.FolderPath))
          {
            string toResolve = string.IsNullOrEmpty(document.FolderPath) ? DocumentProperties.FolderPath : document.FolderPath;
            document.FolderPath = bpTokenResolver.ResolveTokens(toResolve);
          }
          // A null path is left as is; a path such as "Invoices" becomes "\Invoices".
          if (document.FolderPath != null && !document.FolderPath.StartsWith("\\"))
            document.FolderPath = "\\" + document.FolderPath;
          if (!string.IsNullOrWhiteSpace(SendingDocumentOptions.VersionComment))
            document.Comment = bpTokenResolver.ResolveTokens(SendingDocumentOptions.VersionComment);
          // Every tag reference in the class defaults is written to the document, as set or unset.
          Tags tags = DocumentProperties.Tags;
          foreach (TagReference reference in tags.References)
          {
            TagProperties tagProperties = reference.GetTagProperties(this);
            string comment = tags.GetTagComment(tagProperties);
            // isSet marks the tag as set when the class gives a comment or a matching tag token
            // exists. Otherwise the tag value is written as unset.
            bool isSet = comment != null;
            if (comment == null && DocumentProperties.AssignTagTokens)
            {
              // For a tag named Approved the token name is TagTokenPrefix followed by ".Approved";
              // it is used only when the resolver knows that token.
              string tokenName = $"{Resources.TagTokenPrefix}.{tagProperties.Name}";
              if (bpTokenResolver.IsToken(tokenName))
              {
                string token = TokenParser.CreateToken(tokenName);
                comment = bpTokenResolver.ResolveTokens(token);
                isSet = true;
              }
            }
            string tagComment = bpTokenResolver.ResolveTokens(comment);
            document.Tags.SetTagValue(tagProperties, isSet, tagComment);
          }
          // Only non-built-in fields are visited, in the order the collection returns them.
          if (DocumentProperties.Fields.HasFields)
          {
            foreach (FieldProperties field in DocumentProperties.Fields.GetFields(GetFieldOptions.NoBuiltIn, SortFieldMethods.None))
            {
              object[] values = null;
              string name = field.Name;
              // values is the class default for the field; fieldValue is what the document already
              // holds.
              DocumentProperties.Fields.TryGetFieldValue(name, out values);
              object[] fieldValue = document.Fields.GetFieldValue(name);
              bool hasValue = !FieldValueUtility.IsEmpty(fieldValue);
              List<TokenParserMatch> resolveMatches = null;
              // When scanning into the document and the document already has a value, the field is
              // left untouched.
              if (!hasValue || !QFManager.Instance.SessionProcessor.ScanIntoDocument)
              {
                // With no default and no current value, the default becomes a single field custom
                // token named after the field, if the resolver knows that token.
                if (FieldValueUtility.IsEmpty(values) && !hasValue && DocumentProperties.AssignFieldTokens)
                {
                  string tokenName = $"{Resources.FieldCustomToken}.{name}";
                  if (bpTokenResolver.IsToken(tokenName))
                    values = new object[1]
                    {
                      TokenParser.CreateToken(tokenName, true, true)
                    };
                }
                if (!FieldValueUtility.IsEmpty(values))
                {
                  List<object> objectList = new List<object>();
                  if (field.IsMultiValued)
                  {
                    // On storage the document's own values are re-resolved instead of the
                    // defaults: items with tokens are resolved and dropped if they come out blank,
                    // plain strings are kept if non-blank or if the field is grouped, and
                    // non-string items are kept.
                    if (onStorage)
                    {
                      for (int index = 0; fieldValue != null && index < fieldValue.Length; ++index)
                      {
                        string text = fieldValue[index] as string;
                        if (!string.IsNullOrWhiteSpace(text) || field.GroupId > 0)
                        {
                          if (TokenResolver.ContainsTokens(text))
                          {
                            string str = bpTokenResolver.ResolveTokens(text);
                            resolveMatches = bpTokenResolver.MatchesFromLastResolve;
                            if (!string.IsNullOrWhiteSpace(str))
                              objectList.Add(str);
                          }
                          else
                            objectList.Add(text);
                        }
                        else if (text == null && fieldValue[index] != null)
                          objectList.Add(fieldValue[index]);
                      }
                    }
                    else
                    {
                      // Every default item but the last is resolved to one string; the last one
                      // may expand into several values through ResolveTokensToArray.
                      for (int index = 0; index < values.Length; ++index)
                      {
                        string text = values[index] as string;
                        if (index != values.Length - 1)
                        {
                          if (text != null && TokenResolver.ContainsTokens(text))
                          {
                            string str = bpTokenResolver.ResolveTokens(text);
                            resolveMatches = bpTokenResolver.MatchesFromLastResolve;
                            // With replaceBlanks or a grouped field, a current value at the same
                            // index that has no tokens wins over the resolved default, provided
                            // the document has any value at all.
                            if (replaceBlanks || field.GroupId > 0)
                            {
                              string currentValue = string.Empty;
                              if (fieldValue != null && index < fieldValue.Length)
                                currentValue = fieldValue[index] as string;
                              if (hasValue && !TokenResolver.ContainsTokens(currentValue))
                              {
                                // Adds currentValue unless it is empty on an ungrouped field. Example:
                                // currentValue "" with GroupId 0 adds nothing, and currentValue "" with GroupId 2
                                // adds "".
                                if ((!string.IsNullOrEmpty(currentValue) ? 0 : (field.GroupId <= 0 ? 1 : 0)) == 0)
                                  objectList.Add(currentValue);
                              }
                              else
                                objectList.Add(str);
                            }
                            else
                              objectList.Add(str);
                          }
                          else if (text == null && values[index] != null)
                          {
                            // Non-string default items are copied as they are.
                            objectList.Add(values[index]);
                          }
                          else
                          {
                            // Plain string defaults are kept when non-blank, or always on a
                            // grouped field.
                            if (!string.IsNullOrWhiteSpace(text) || field.GroupId > 0)
                              objectList.Add(text);
                          }
                        }
                        else if (text != null && TokenResolver.ContainsTokens(text))
                        {
                          string[] strArray = bpTokenResolver.ResolveTokensToArray(text);
                          resolveMatches = bpTokenResolver.MatchesFromLastResolve;
                          // An empty resolved array adds nothing for the last item.
                          if (strArray.Length != 0)
                          {
                            if (replaceBlanks || field.GroupId > 0)
                            {
                              string currentValue = string.Empty;
                              // isUnresolvedToken is true when the current value at this index is still the
                              // same unresolved token as the default. The resolved array must then
                              // replace it rather than keep the token text.
                              bool isUnresolvedToken = IsTokenOnlyCase(fieldValue, values, index);
                              bool isEmpty = IsEachItemNullOrEmpty(fieldValue);
                              if (fieldValue != null && index < fieldValue.Length)
                                currentValue = fieldValue[index] as string;
                              // The whole current array replaces the resolved one when it has
                              // content, its item here is non-empty and tokenless, and it is not
                              // the same unresolved token. Example: defaults [T] with T a token
                              // string, current ["A","B"] and replaceBlanks give ["A","B"].
                              if (!isEmpty && !isUnresolvedToken && !string.IsNullOrEmpty(currentValue) && !TokenResolver.ContainsTokens(currentValue))
                                objectList.AddRange(fieldValue);
                              else
                                objectList.AddRange(strArray);
                            }
                            else
                              objectList.AddRange(strArray);
                          }
                        }
                        else if (text == null && values[index] != null && !hasValue || objectList.Count > 0 && values[index] != null && text != string.Empty)
                        {
                          objectList.Add(values[index]);
                        }
                        else
                        {
                          if (!string.IsNullOrWhiteSpace(text) || field.GroupId > 0)
                            objectList.Add(text);
                        }
                      }
                    }
                  }
                  else
                  {
                    // index follows the position in values so the matching current item can be
                    // compared; a string default without tokens adds nothing on this path.
                    int index = 0;
                    foreach (object obj in values)
                    {
                      string text = obj as string;
                      if (text != null && TokenResolver.ContainsTokens(text))
                      {
                        string str = bpTokenResolver.ResolveTokens(text);
                        resolveMatches = bpTokenResolver.MatchesFromLastResolve;
                        // With replaceBlanks the resolved value is used only when the current item
                        // is empty or still holds tokens; otherwise nothing is added for it.
                        if (replaceBlanks)
                        {
                          string currentValue = string.Empty;
                          if (fieldValue != null && index < fieldValue.Length)
                            currentValue = fieldValue[index] as string;
                          if (string.IsNullOrEmpty(currentValue) || TokenResolver.ContainsTokens(currentValue))
                            objectList.Add(str);
                        }
                        else
                          objectList.Add(str);
                      }
                      else if (text == null && obj != null && !hasValue)
                        objectList.Add(obj);
                      ++index;
                    }
                  }
                  // When nothing was collected, the document's existing field value is left as it
                  // is.
                  if (objectList.Count > 0)
                    document.Fields.SetFieldValue(name, objectList.ToArray());
                  // resolveMatches holds only the matches of the last resolve for this field; one
                  // token marked false flags the field unverified, while null verification is
                  // ignored.
                  if (resolveMatches != null)
                  {
                    foreach (TokenParserMatch tokenParserMatch in resolveMatches)
                    {
                      bool? verified = mergedTokens.IsTokenVerified(tokenParserMatch.TokenName);
                      if (verified == false)
                      {
                        document.Fields.SetFieldVerificationStatus(name, false);
                        break;
                      }
                    }
                  }
                }
                else if (field.GroupId > 0 && !hasValue)
                  document.Fields.SetFieldValue(name, new object[1]
                  {
                    string.Empty
                  });
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // The error is shown and also posted to the process results when that view exists.
        BaseProject.ShowErrorMessage(ex);
        if (BPManager.Instance.ProcessResults != null)
        {
          OutputMessage message = new OutputMessage(ex.Message, OutputMessageType.Error, document);
          ((IOutputMessageView) BPManager.Instance.ProcessResults).AddMessage(message);
        }
      }
    }

    /// <summary>
    /// True only when both arrays have the index, both items there contain tokens and the two
    /// strings are equal. Example: current [T] and defaults [T] with T a token string give true;
    /// current ["A"] gives false.
    /// </summary>
    private static bool IsTokenOnlyCase(object[] currentFieldValue, object[] fieldValue, int idx)
    {
      return currentFieldValue != null && idx < currentFieldValue.Length && idx >= 0 && fieldValue != null && idx < fieldValue.Length && (TokenResolver.ContainsTokens(currentFieldValue[idx] as string) && TokenResolver.ContainsTokens(fieldValue[idx] as string) && currentFieldValue[idx] as string == fieldValue[idx] as string);
    }

    /// <summary>
    /// A null or empty array counts as empty, and so do null and "" items; any non-string object or
    /// any other string, even " ", counts as content. Example: [null,""] gives true, [null," "]
    /// gives false.
    /// </summary>
    private static bool IsEachItemNullOrEmpty(object[] values)
    {
      if (values == null || values.Length == 0)
        return true;
      bool allEmpty = true;
      foreach (object obj in values)
      {
        if (obj != null)
        {
          if (obj is string)
          {
            if (!string.IsNullOrEmpty((string) obj))
            {
              allEmpty = false;
              break;
            }
          }
          else
          {
            allEmpty = false;
            break;
          }
        }
      }
      return allEmpty;
    }

    void ISupportCreateParams.SetCreateParams(IDictionary<string, object> createParams)
    {
      // The dictionary is copied, so later changes to the caller's dictionary do not reach this
      // class.
      this.createParams = new Dictionary<string, object>(createParams);
    }

    public T GetCreateParam<T>(string name, T defaultValue)
    {
      // The stored value is cast to T, so a value of another type throws instead of falling back
      // to defaultValue.
      return createParams.ContainsKey(name) ? (T) createParams[name] : defaultValue;
    }

    protected internal virtual void OnAfterUpdateConnectionInfo()
    {
    }

    /// <summary>
    /// The return value and shouldResolve always match here: both are true for a custom token whose
    /// custom name equals FieldCustomToken (current culture, case ignored), or, when there is no
    /// match, for a name starting with FieldCustomToken and a dot (invariant, case ignored).
    /// </summary>
    protected virtual bool ShouldResolveCustomToken(
      TokenParserMatch match,
      string tokenName,
      object userData,
      out bool shouldResolve)
    {
      if (shouldResolveFieldTokens)
      {
        if (match != null && match.IsCustomToken && string.Equals(match.CustomTokenName, Resources.FieldCustomToken, StringComparison.CurrentCultureIgnoreCase))
        {
          shouldResolve = true;
          return true;
        }
        if (match == null && tokenName.StartsWith(Resources.FieldCustomToken + ".", StringComparison.InvariantCultureIgnoreCase))
        {
          shouldResolve = true;
          return true;
        }
      }
      shouldResolve = false;
      return false;
    }

    protected virtual bool ResolveUnknownTokenValue(
      string invariantTokenName,
      object userData,
      out object tokenValue)
    {
      // Unknown field tokens are answered with BPTokenResolver.EmptyArray and reported as handled;
      // any other unknown name is left to the resolver.
      if (shouldResolveFieldTokens && invariantTokenName.StartsWith(Resources.FieldCustomToken + ".", StringComparison.InvariantCultureIgnoreCase))
      {
        tokenValue = BPTokenResolver.EmptyArray;
        return true;
      }
      tokenValue = null;
      return false;
    }

    protected override object CreateDefaultDocumentProperties()
    {
      // Fields and Tags get this class as their parent before the properties are handed to the
      // base class.
      QFDocumentProperties documentProperties = new QFDocumentProperties();
      SetItemParent(documentProperties.Fields);
      SetItemParent(documentProperties.Tags);
      return documentProperties;
    }

    protected override OutputProcessAdapter CreateOutputProcessAdapter()
    {
      return new QFOutputProcessAdapter(this, OutputProcessType);
    }

    protected override void OnInitialize()
    {
      // Factories are set before base.OnInitialize runs, and each getter creates its collection on
      // first read, so none is null here.
      Identifications.Factory = idProcessesFactory;
      ImageProcesses.Factory = processesFactory;
      PostProcesses.Factory = postprocessesFactory;
      EndIdentifications.Factory = idProcessesFactory;
      base.OnInitialize();
    }

    protected override void OnWriteSessionXmlProperties(
      XmlWriter writer,
      IServiceProvider provider)
    {
      // The Profile element is written after the base properties and is written empty when there
      // is no profile.
      base.OnWriteSessionXmlProperties(writer, provider);
      writer.WriteStartElement("Profile");
      if (connectionProfile != null)
        connectionProfile.WriteXml(writer);
      writer.WriteEndElement();
    }

    protected override void OnReadSessionXmlProperties(
      XmlReader reader,
      Version version,
      IServiceProvider provider)
    {
      // The reader must sit on an optional Profile element right after the base properties, then
      // on an optional ConnectionProfile element holding a GUID.
      base.OnReadSessionXmlProperties(reader, version, provider);
      SessionConnectionProfileCollection collection = (SessionConnectionProfileCollection) provider.GetService(typeof (SessionConnectionProfileCollection));
      if (reader.Name == "Profile")
      {
        // The Profile contents are read into the existing profile object, which is then registered
        // with the session's profile collection when that service exists.
        reader.Read();
        connectionProfile.ReadXml(reader);
        if (collection != null)
          collection.AddProfile(connectionProfile);
        reader.ReadEndElement();
      }
      if (!(reader.Name == "ConnectionProfile"))
        return;
      // The GUID is read with Guid.Empty as its default; the matching profile from the collection
      // is assigned into the existing profile object, and nothing happens without the collection.
      Guid empty = XmlUtility.ReadElementContentAsGuid(reader, new Guid?(Guid.Empty));
      if (collection == null)
        return;
      SessionConnectionProfile profile = (SessionConnectionProfile) collection.GetProfile(empty);
      connectionProfile.Assign(profile, false);
    }

    protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
    {
      // Without a parent the change is dropped entirely, including the base notification; the
      // property viewer is only refreshed when this class is the current item.
      if (Parent == null)
        return;
      if (BPManager.Instance.CurrentItem == this)
        BPManager.Instance.PropertyViewer.Load(propertyName, newValue);
      base.OnPropertyChanged(propertyName, oldValue, newValue);
    }

    protected virtual void OnModifiedChanged()
    {
      // Runs from the IsModified setter to refresh the main form title.
      QFManager.Instance.SessionProcessor.SetMainFormTitle();
    }

    protected virtual void CopyDocument(
      IDocument sourceDocument,
      QFDocument targetDocument,
      string pageRange)
    {
      // Tokens and document properties are copied even when the source has no pages.
      targetDocument.Tokens.SetTokens(sourceDocument.Tokens);
      foreach (KeyValuePair<string, string> documentProperty in sourceDocument.DocumentProperties)
        targetDocument.DocumentProperties.Add(documentProperty.Key, documentProperty.Value);
      if (((ICollection<Page>)sourceDocument).Count <= 0)
        return;
      // Pages are collected first and moved afterwards, so removing them does not shift indexes
      // during the scan. Example: with three pages, if InRange is true only for 2, the page at
      // index 1 moves and the source keeps two pages.
      List<Page> pageList = new List<Page>();
      // A new page range object is created for each call from the type resolved once below.
      BPINTERFACES81Lib.IBPPageRange ibpPageRange = (BPINTERFACES81Lib.IBPPageRange) System.Activator.CreateInstance(pageRangeType);
      ibpPageRange.Range = pageRange;
      for (int index = 0; index < ((ICollection<Page>)sourceDocument).Count; ++index)
      {
        if (ibpPageRange.InRange(index + 1))
          pageList.Add(((IList<Page>)sourceDocument)[index]);
      }
      if (pageList.Count <= 0)
        return;
      foreach (Page page in pageList)
      {
        targetDocument.Add(page);
        sourceDocument.Remove(page);
      }
    }

    /// <summary>
    /// Resolved from the ProgID once, when the class is first initialized, and shared by every
    /// instance.
    /// </summary>
    private static Type pageRangeType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects81.BPPageRange");
  }
}
