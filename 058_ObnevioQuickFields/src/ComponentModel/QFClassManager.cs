using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Collections.ObjectModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.UI;
using QFScript = Obnevio.QuickFields.Scripting;
using ProjectScript = Obnevio.Project.Script;
using PSUI = Obnevio.Project.Script.UI;

namespace Obnevio.QuickFields.ComponentModel
{
  /// <summary>
  /// Represents the collection of all document classes.
  /// </summary>
  [Obnevio.ComponentModel.WizardIgnore(true)]
  [Obnevio.ComponentModel.EditPanelHeader]
  [SRInstruction("InstructionClassification", "Action.AddDocumentClass")]
  [Designer(typeof(QFClassManagerDesigner), typeof(BPItemDesigner))]
  [HelpTopic(Keyword = "Classification")]
  public class QFClassManager : ClassManager, ISupportTokens
  {
    #region Public Feature Constants

    /// <summary>
    /// The QuickFields feature name for the Document Classification functionality.
    /// </summary>
    /// <remarks>
    /// The product license must include this feature in order to add new document classes and save existing document
    /// classes.
    /// </remarks>
    public const string DocumentClassificationFeature = "Document Classification";

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="QFClassManager"/> class.
    /// </summary>
    public QFClassManager()
    {
    }

    #endregion

    #region Public Events

    /// <summary>
    /// Occurs when the name of a token is changed.
    /// </summary>
    public event TokenNameChangedEventHandler TokenNameChanged;

    /// <summary>
    /// Occurs when a token is removed.
    /// </summary>
    public event TokenDeletedEventHandler TokenRemoved;

    #endregion

    #region Preserved Objects

    /// <summary>
    /// One shared empty read-only list is returned whenever no tokens are available, so callers
    /// always get a non-null collection.
    /// </summary>
    private static ReadOnlyCollection<Token> emptyList =
      new ReadOnlyCollection<Token>(new List<Token>());

    #endregion

    #region Public Properties

    [DesignerVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(true)]
    [SRDisplayName("ClassManager_Reorder")]
    [SRInstructions("ClassManager_Reorder_Instr")]
    [EditControl(typeof(ClassManagerEditControl), false)]
    [EditPanelDisplayOptions(Border=0, TitleBorderOnly=false)]
    public ClassManager ReorderControl
    {
      get
      {
        // Returns the manager itself so the reorder edit control can bind to the same class list
        // it reorders.
        return this;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Retrieves a Token object with the specified name.This method is not applicable because the QuickFields 
    /// document class uses tokens.
    /// </summary>
    /// <param name="tokenName">A Token object.</param>
    /// <returns>If found, an existing token. If not found, null. </returns>
    public virtual Token GetToken(string tokenName)
    {
      // Always null. This manager holds no tokens of its own; tokens come from the session's
      // preprocessing step.
      return null;
    }

    /// <summary>
    /// Retrieves all Token objects managed by the class.This method is not applicable because the QuickFields 
    /// document class uses tokens.
    /// </summary>
    /// <returns>A read-only collection of all Token objects.</returns>
    public ReadOnlyCollection<Token> GetTokens()
    {
      // Always the shared empty list, for the same reason GetToken returns null.
      return emptyList;
    }

    /// <summary>
    /// Returns a read-only collection of all of the token objects that can be used at the current item.
    /// </summary>
    public ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
    {
      Obnevio.BatchProcessor.ComponentModel.Session session = 
        Parent as Obnevio.BatchProcessor.ComponentModel.Session;

      // Outside a session, or when the session has no preprocessing step, no tokens are offered
      // and the empty list is returned.
      if (session != null && session.PreProcessing != null)
        return session.PreProcessing.GetAvailableTokens(currentItemKey);

      return emptyList;
    }

    #endregion

    #region Class Overrides

    /// <summary>
    /// Return the QFUnidentifiedDocumentClass singleton if the documentClassId is 255 (unidentified).
    /// </summary>
    /// <typeparam name="T">QuickFields-supported document class type: QFDocumentClass,
    /// QF8DocumentClass, QFElectronicDocumentClass or QFUnidentifiedDocumentClass.</typeparam>
    /// <param name="documentClassId">The document class ID.</param>
    /// <returns>If found, an existing document class of the specified type. If not found, null.</returns>
    public override T FindById<T>(byte documentClassId)
    {
      // Id 255 never reaches the base lookup and maps to the unidentified-class singleton. The "as
      // T" cast yields null when T is not a type that singleton can be.
      if (documentClassId == 255)
        return QFUnidentifiedDocumentClass.Instance as T;

      return base.FindById<T>(documentClassId);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Raises the <see cref="TokenRemoved"/> event.
    /// </summary>
    protected virtual void OnTokenRemoved()
    {
      // Both events pass empty names, so handlers cannot tell which token was removed or renamed.
      if (TokenRemoved != null)
        TokenRemoved(string.Empty);
    }

    /// <summary>
    /// Raises the <see cref="TokenNameChanged"/> event.
    /// </summary>
    protected virtual void OnTokenNameChanged()
    {
      if (TokenNameChanged != null)
        TokenNameChanged(string.Empty, string.Empty);
    }

    /// <see cref="ClassManager.CanPublishDocumentClass"/>
    protected override bool CanPublishDocumentClass(DocumentClass documentClass, IServiceProvider provider, int documentClassIndex)
    {
      // Without the classification feature only index 0 may publish. For example, with three
      // classes, indexes 1 and 2 return false and only the first class is published.
      if (!QFLicenseManager.HasFeature(DocumentClassificationFeature) && documentClassIndex > 0)
        return false;

      return base.CanPublishDocumentClass(documentClass, provider, documentClassIndex);
    }

    /// <see cref="ClassManager.OnReadSessionXmlProperties"/>
    protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
    {
      // During a download with classes already loaded, the stored XML is not parsed again. Each
      // class instead reloads its cache file from the FilePath attribute of its element.
      if (Count > 0 && provider != null && BPApplication.Instance.IsDownloading)
      {
        // Iterate through the classes and recreate the persisted xml
        foreach (QFDocumentClass documentClass in this)
        {
          // Stops once the reader leaves the DocumentClass elements, even if some classes have no
          // element left. A class that is not a QF8DocumentClass has no cache file and is passed
          // over.
          if (reader.Name != "DocumentClass")
            break;

          (documentClass as QF8DocumentClass)?.LoadCacheFile(reader.GetAttribute("FilePath"));

          // Moves the reader to the next sibling element before the next class is handled.
          reader.Read();
        }

        // </Classes>
        reader.ReadEndElement();
      }
      else
      {
        base.OnReadSessionXmlProperties(reader, version, provider);
      }
    }

    /// <see cref="ClassManager.OnDocumentClassAdded"/>
    protected override void OnDocumentClassAdded(DocumentClass documentClass)
    {
      // The index is taken before the license check and the id assignment, because both depend on
      // where the class sits in the list.
      int documentClassIndex = IndexOf(documentClass);
      // Unlicensed classes after the first are still added, but they are kept disabled and the
      // user is told.
      if (!QFLicenseManager.HasFeature(DocumentClassificationFeature) && documentClassIndex > 0)
      {
        //Disable classes and display error to user.
        QFDocumentClass qfDocumentClass = documentClass as QFDocumentClass;
        if (qfDocumentClass != null)
        {
          qfDocumentClass.AlwaysDisabled = true;
          Exception ex = ER.NewInvalidOperationException(ER.QFError.UnregisteredDocumentClassification, documentClass.Name);
          BPManager.ShowErrorBox(ex.Message);
          BaseProject.ShowErrorMessage(ex, true);
        }
      }

      // Assign new id when a new class was added (Base has 0 by default) 
      // or the id of a web import to the unidentified class 
      QF8DocumentClass qf8DocumentClass = documentClass as QF8DocumentClass;
      // A RemoteId of 0 is left alone. Only classes with a positive RemoteId get an id here.
      if (qf8DocumentClass != null && qf8DocumentClass.RemoteId > 0) //RemoteId 0 is reserved for the QFUnidentifiedDocumentClass
      {
        // Id 0 means the class was never assigned one, and 255 is taken by the unidentified class,
        // so both are replaced by position plus one. For example, index 2 gives id 3. The byte
        // cast wraps once the index reaches 255.
        if (qf8DocumentClass.DocumentClassId == 0 || qf8DocumentClass.DocumentClassId == 255)
          qf8DocumentClass.DocumentClassId = (byte)(documentClassIndex + 1);
      }

      // The base handler runs last, so it sees the final id and the disabled state.
      base.OnDocumentClassAdded(documentClass);
    }

    #endregion
  }
}
