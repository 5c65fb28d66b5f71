/*
 * Chooses and hosts the design-time helper for a data revision process. Create reads
 * DesignerAttribute entries on the process type to build a custom designer, or falls back to
 * DefaultProcessDesigner, and then Initialize binds it to the process, its document class and a
 * parent service provider. GetService goes through a service container built on first use, which
 * exposes the designer under its own types and interfaces so edit controls can find it by the
 * designer interface they expect. DefaultProcessDesigner implements those interfaces and turns
 * control requests into table and column discovery through a DesignAdapter, criteria and
 * custom-query dialogs, token menus and data source configuration. Discovery results are cached
 * behind two flags that Refresh and a changed source set again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Revision.Design
{
/// <summary>
/// Also acts as the comparer that orders the visible sub-properties by SortableAttribute rank.
/// </summary>
public class DataProcessDesigner : System.Collections.Generic.IComparer<System.ComponentModel.PropertyDescriptor>, System.IServiceProvider, System.IDisposable
{
  #region Fields

  /// <summary>
  /// The process being designed, set by Initialize; GetVisibleSubProperties reads its runtime type,
  /// so Initialize must run before SubProperties is used.
  /// </summary>
  private object designedItem;
  private Obnevio.BatchProcessor.ComponentModel.DocumentClass documentClass;
  /// <summary>
  /// Built on first access to ServiceContainer, not in Initialize, and chained to parentServices
  /// for services it does not hold itself.
  /// </summary>
  private Obnevio.ComponentModel.ServiceContainer serviceContainer;
  /// <summary>
  /// Provider passed to Initialize; it becomes the parent of the service container and may be null.
  /// </summary>
  private IServiceProvider parentServices;
  #endregion

  #region Properties

  public object DesignedItem
  {
    get
    {
      return this.designedItem;
    }
  }

  public Obnevio.BatchProcessor.ComponentModel.DocumentClass DocumentClass
  {
    get
    {
      return this.documentClass;
    }
    set
    {
      this.documentClass = value;
    }
  }

  public virtual string DefaultPropertyName
  {
    get
    {
      return "Name";
    }
  }


  internal PropertyDescriptorCollection SubProperties
  {
    get
    {
      return this.GetVisibleSubProperties();
    }
  }

  /// <summary>
  /// Names of designed-item properties that SubProperties exposes; the base list is empty, so the
  /// base class exposes none.
  /// </summary>
  protected virtual string[] VisiblePropertyNames
  {
    get
    {
      return new string[0];
    }
  }

  /// <summary>
  /// The container is given the documentClass value current when it is built, so a later
  /// DocumentClass assignment is not passed on to it.
  /// </summary>
  protected Obnevio.ComponentModel.ServiceContainer ServiceContainer
  {
    get
    {
      if (this.serviceContainer == null)
      {
        this.serviceContainer = this.CreateServiceContainer(this.parentServices);
      }

      return this.serviceContainer;
    }
  }

  /// <summary>
  /// When true, AddBaseServices registers the designer under every interface its runtime type
  /// implements.
  /// </summary>
  protected virtual bool AddDesignerInterfacesToServiceContainer
  {
    get
    {
      return true;
    }
  }
  #endregion

  #region IDisposable Members

  /// <summary>
  /// Forwards to the virtual Dispose(bool) with true; the base version does nothing, and
  /// DefaultProcessDesigner releases its design adapter there.
  /// </summary>
  public void Dispose()
  {
    this.Dispose(true);
  }

  #endregion

  #region IServiceProvider Members

  /// <summary>
  /// Goes through OnGetService, so the first call is what builds the service container.
  /// </summary>
  public object GetService(Type serviceType)
  {
    return this.OnGetService(serviceType);
  }

  #endregion

  #region IComparer<PropertyDescriptor> Members

  /// <summary>
  /// Orders descriptors ascending by the Rank of the first SortableAttribute each carries. A
  /// descriptor without one sorts after any that has one, and two without one compare equal. For
  /// example, ranks 2 and 5 give a negative result, so the rank-2 property comes first, while an
  /// unranked x against a ranked y returns 1. Because List.Sort is not stable, descriptors that
  /// compare equal may come out in any relative order.
  /// </summary>
  public virtual int Compare(PropertyDescriptor x, PropertyDescriptor y)
  {
    Obnevio.ComponentModel.SortableAttribute xAttribute = null;
    Obnevio.ComponentModel.SortableAttribute yAttribute = null;
    foreach (Attribute attribute in x.Attributes)
    {
      xAttribute = attribute as Obnevio.ComponentModel.SortableAttribute;
      if (xAttribute != null)
      {
        break;
      }
    }

    foreach (Attribute attribute in y.Attributes)
    {
      yAttribute = attribute as Obnevio.ComponentModel.SortableAttribute;
      if (yAttribute != null)
      {
        break;
      }
    }

    if (xAttribute == null && yAttribute == null)
    {
      return 0;
    }

    if (xAttribute == null)
    {
      return 1;
    }

    if (yAttribute == null)
    {
      return -1;
    }

    return xAttribute.Rank.CompareTo(yAttribute.Rank);
  }

  #endregion

  #region Methods

  /// <summary>
  /// Takes the first DesignerAttribute on the process type whose base type name resolves to
  /// DataProcessDesigner or to a type it derives from or implements, and whose designer type name
  /// also resolves. That type is created with its parameterless constructor, and the cast throws if
  /// it is not a DataProcessDesigner. When nothing matches, the default designer is used, and
  /// Initialize runs before either designer is returned.
  /// </summary>
  internal static DataProcessDesigner Create(DataRevisionProcess process, System.IServiceProvider provider)
  {
    DataProcessDesigner designer = null;
    // look for custom designer information from the attribute
    foreach (System.ComponentModel.DesignerAttribute attribute in Obnevio.AttributeHelper.GetAttributes<System.ComponentModel.DesignerAttribute>(process.GetType()))
    {
      // Type.GetType returns null for a name it cannot resolve, and such an attribute is
      // skipped here.
      Type baseType = Type.GetType(attribute.DesignerBaseTypeName);
      if (baseType != null && baseType.IsAssignableFrom(typeof(DataProcessDesigner)))
      {
        Type designerType = Type.GetType(attribute.DesignerTypeName);
        if (designerType != null)
        {
          designer = (DataProcessDesigner)Activator.CreateInstance(designerType);
          break;
        }
      }
    }

    if (designer == null)
    {
      // no custom designer, use the default one
      designer = new DefaultProcessDesigner();
    }

    designer.Initialize(process, provider);

    return designer;
  }

  /// <summary>
  /// Keeps only the properties of the designed item's runtime type whose names appear in
  /// VisiblePropertyNames, then sorts them with Compare. A listed name with no matching property is
  /// simply absent from the result.
  /// </summary>
  protected PropertyDescriptorCollection GetVisibleSubProperties()
  {
    List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>();

    List<string> visibleProperties = new List<string>(this.VisiblePropertyNames);
    foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this.designedItem.GetType()))
    {
      if (visibleProperties.Contains(descriptor.Name))
      {
        descriptors.Add(descriptor);
      }
    }

    // Passing this as the comparer means an override of Compare changes the order.
    descriptors.Sort(this);
    return new PropertyDescriptorCollection(descriptors.ToArray());
  }

  /// <summary>
  /// Override point for the container; the base version chains to the given parent and fills the
  /// container through AddBaseServices.
  /// </summary>
  protected virtual Obnevio.ComponentModel.ServiceContainer CreateServiceContainer(System.IServiceProvider parentServices)
  {
    Obnevio.ComponentModel.ServiceContainer container = new Obnevio.ComponentModel.ServiceContainer(parentServices);
    this.AddBaseServices(container);
    return container;
  }

  /// <summary>
  /// Registers this designer under its runtime type and each base type down to, but not including,
  /// DataProcessDesigner. For a LookupProcessDesigner that means LookupProcessDesigner and
  /// DefaultProcessDesigner; DataProcessDesigner itself is registered further down.
  /// </summary>
  protected virtual void AddBaseServices(Obnevio.ComponentModel.ServiceContainer container)
  {
    Type type = GetType();

    // Add all the object's base types as services
    for (Type childType = type; childType != typeof(DataProcessDesigner); childType = childType.BaseType)
    {
      container.AddService(childType, this);
    }
    // Added whatever AddDesignerInterfacesToServiceContainer returns, so edit panels can reach the
    // designer even with interface registration turned off.
    container.AddService(typeof(Obnevio.ComponentModel.IEditPanelControlDesigner), this);

    // Add the designer's interfaces as services
    if (this.AddDesignerInterfacesToServiceContainer)
    {
      foreach (Type interfaceType in type.GetInterfaces())
      {
        container.AddService(interfaceType, this);
      }
    }


    // Add some basic services
    container.AddService(typeof(DataProcessDesigner), this);
    // Registers whatever documentClass holds now, which is null if neither the batch manager nor
    // the provider found one.
    container.AddService(typeof(Obnevio.BatchProcessor.ComponentModel.DocumentClass), this.documentClass);
  }

  protected virtual object OnGetService(Type serviceType)
  {
    return this.ServiceContainer.GetService(serviceType);
  }

  /// <summary>
  /// The item is cast to ISessionItem for the batch manager lookup, so it must be one or the cast
  /// throws. The provider is asked for a document class only when that lookup yields null. This
  /// must run before GetService, because the container is built from the parentServices set here.
  /// </summary>
  protected virtual void Initialize(object item, System.IServiceProvider provider)
  {
    this.designedItem = item;
    this.documentClass = Obnevio.BatchProcessor.BPManager.Instance.FindDocumentClass((Obnevio.BatchProcessor.ISessionItem)item);
    if (this.documentClass == null && provider != null)
    {
      this.documentClass = (Obnevio.BatchProcessor.ComponentModel.DocumentClass)provider.GetService(typeof(Obnevio.BatchProcessor.ComponentModel.DocumentClass));
    }
    this.parentServices = provider;
  }

  /// <summary>
  /// Empty here; subclasses release their own resources and then call this.
  /// </summary>
  protected virtual void Dispose(bool dispose)
  {
  }




  #endregion

  #region subclasses

  /// <summary>
  /// Implements each edit control's designer interface, and AddBaseServices registers it under all
  /// of them, so each control finds this designer through GetService.
  /// </summary>
  public class DefaultProcessDesigner : DataProcessDesigner, Revision.UI.TriggerEditControl.IDesigner, Obnevio.ComponentModel.IEditPanelControlDesigner, Revision.UI.LookupOutputActionControl.IDesigner, Obnevio.Project.Data.UI.CriteriaEditControl.IDesigner, Obnevio.Project.Data.UI.DataSourceEditControl.IDesigner, Revision.UI.GeneralInfoEditControl.IDesigner
  {
    #region Fields
    private Obnevio.Project.Data.UI.DesignAdapter designAdapter;
    /// <summary>
    /// Both flags start true, so the first column or table request always runs discovery; Refresh
    /// and a changed source set them again.
    /// </summary>
    private bool rediscoverColumns = true;
    private bool rediscoverTables = true;

    #endregion

    #region Properties

    /// <summary>
    /// True when the process source passes ValidateSource; it reads Process.Source, so the designed
    /// item must be a DataRevisionProcess.
    /// </summary>
    public bool IsAdapterSet
    {
      get
      {
        return this.ValidateSource(this.Process.Source);
      }
    }


    public bool AllowCustomQueries
    {
      get
      {
        return true;
      }
    }

    protected DataRevisionProcess Process
    {
      get
      {
        // Null when the designed item is not a DataRevisionProcess.
        return this.DesignedItem as DataRevisionProcess;
      }
    }

    /// <summary>
    /// Created on first use from the process source; DoConfigureSource clears it so the next access
    /// builds an adapter for the new source.
    /// </summary>
    protected virtual Obnevio.Project.Data.UI.DesignAdapter DesignAdapter
    {
      get
      {
        if (this.designAdapter == null)
        {
          this.designAdapter = this.CreateDesignAdapter();
        }
        return this.designAdapter;
      }
    }

    protected override string[] VisiblePropertyNames
    {
      get
      {
        return new string[] { "Criteria", "Trigger", "Action" };
      }
    }
    #endregion

    #region Designer Adapter Methods
    public void RequestFields(System.Collections.Generic.IList<object> fields)
    {
      this.GetDocumentClassFields(fields);
    }

    public Obnevio.Project.Data.TableCollection RequestTableList(bool refresh)
    {
      // Discovers tables when the cached list is empty, a refresh is requested or the flag is set,
      // and then clears the flag; otherwise the cached TableNames are returned.
      if (this.DesignAdapter.TableNames.IsEmpty || refresh || this.rediscoverTables)
      {
        this.DesignAdapter.DiscoverDatabaseTables();
        this.rediscoverTables = false;
      }
      return this.DesignAdapter.TableNames;
    }

    #endregion

    #region Formula Adapter Methods

    void Revision.UI.TriggerEditControl.IDesigner.GetFields(IList<object> fields)
    {
      this.GetDocumentClassFields(fields);
    }
    #endregion

    #region Lookup Output Actions Adapter Methods

    void Revision.UI.LookupOutputActionControl.IDesigner.RequestTokens(IList<Obnevio.UI.ControlWithTokens.TokenListMenuItem> tokens)
    {
      this.GetTokens(tokens, true);
    }
    #endregion

    #region CriteriaEditControl Adapter Methods
    /// <summary>
    /// Discovers columns when the table has none or the flag is set, then merges them into the
    /// criteria. The flag is shared by every table, so after one discovery another table whose
    /// columns are already loaded is not rediscovered. Returns true with the new criterion only
    /// when the dialog ends with OK; otherwise criterion stays null.
    /// </summary>
    bool Obnevio.Project.Data.UI.CriteriaEditControl.IDesigner.AddNewCriterion(Obnevio.Project.Data.Criteria criteria, out Obnevio.Project.Data.Criterion criterion)
    {
      criterion = null;

      // ensure that the columns are discovered
      if (criteria.Table.Columns == null || criteria.Table.Columns.IsEmpty || this.rediscoverColumns)
      {
        this.DesignAdapter.DiscoverTableColumns(criteria.Table);
        this.rediscoverColumns = false;

        // columns change, so do the merge
        criteria.MergeColumns();
      }

      List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> tokenList = this.BuildTokenList();
      using (Obnevio.Project.Data.UI.AddCriteriaDialog dlg = new Obnevio.Project.Data.UI.AddCriteriaDialog(null, this, criteria.Table.Columns, tokenList, tokenList))
      {
        dlg.RightToLeftLayout = true;
        // Follows the active form's reading direction and falls back to left-to-right when no form
        // is active.
        dlg.RightToLeft = Form.ActiveForm == null ? System.Windows.Forms.RightToLeft.No : Form.ActiveForm.RightToLeft;

        if (dlg.ShowDialog(Form.ActiveForm) == System.Windows.Forms.DialogResult.OK)
        {
          criterion = criteria.Add(dlg.SelectedColumn, dlg.CriteriaValue);
          return true;
        }
      }

      return false;
    }

    bool Obnevio.Project.Data.UI.CriteriaEditControl.IDesigner.RemoveCriterion(Obnevio.Project.Data.Criteria criteria, Obnevio.Project.Data.Criterion criterion)
    {
      // After a removal, only the first table column with the same name as the criterion's column
      // is unmarked.
      if (criteria.Remove(criterion))
      {
        foreach (Obnevio.Project.Data.Column column in criteria.Table.Columns)
        {
          if (column.Name == criterion.Column.Name)
          {
            column.IsMarked = false;
            break;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Uses the same column discovery as AddNewCriterion; the dialog receives the existing
    /// criterion instead of the column list, and the result reports whether OK was chosen.
    /// </summary>
    bool Obnevio.Project.Data.UI.CriteriaEditControl.IDesigner.EditCriterion(Obnevio.Project.Data.Criteria criteria, Obnevio.Project.Data.Criterion criterion)
    {
      // ensure that the columns are discovered
      if (criteria.Table.Columns == null || criteria.Table.Columns.IsEmpty || this.rediscoverColumns)
      {
        this.DesignAdapter.DiscoverTableColumns(criteria.Table);
        this.rediscoverColumns = false;

        // columns change, so do the merge
        criteria.MergeColumns();
      }


      List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> tokenList = this.BuildTokenList();
      using (Obnevio.Project.Data.UI.AddCriteriaDialog dlg = new Obnevio.Project.Data.UI.AddCriteriaDialog(null, this, criterion, tokenList, tokenList))
      {
        dlg.Text = Resources.EditCriterion;
        dlg.HelpTopic = "Lookup";
        dlg.RightToLeftLayout = true;
        dlg.RightToLeft = Form.ActiveForm == null ? System.Windows.Forms.RightToLeft.No : Form.ActiveForm.RightToLeft;
        return (dlg.ShowDialog(Form.ActiveForm) == System.Windows.Forms.DialogResult.OK);
      }
    }

    /// <summary>
    /// Query and parameters are copied to the criteria only on OK; both token lists come from
    /// BuildTokenList without process tokens.
    /// </summary>
    bool Obnevio.Project.Data.UI.CriteriaEditControl.IDesigner.ShowCustomQueryEditor(Obnevio.Project.Data.Criteria criteria, bool readOnly)
    {
      using (Obnevio.Project.Data.UI.CustomQueryEditor customQueryEditor = new Obnevio.Project.Data.UI.CustomQueryEditor(criteria))
      {
        customQueryEditor.RightToLeftLayout = true;
        customQueryEditor.RightToLeft = Form.ActiveForm == null ? System.Windows.Forms.RightToLeft.No : Form.ActiveForm.RightToLeft;

        var tokens = this.BuildTokenList();
        customQueryEditor.SetTokens(tokens, tokens);
        customQueryEditor.ReadOnly = readOnly;

        if (customQueryEditor.ShowDialog(Form.ActiveForm) == System.Windows.Forms.DialogResult.OK)
        {
          criteria.CustomCriteriaQuery = customQueryEditor.CustomQuery;
          criteria.CustomCriteriaParameters = customQueryEditor.CustomParameters;
          return true;
        }
      }
      return false;
    }

    bool Obnevio.Project.Data.UI.CriteriaEditControl.IDesigner.TestQuery(System.Windows.Forms.IWin32Window parent, Obnevio.Project.Data.Criteria criteria)
    {
      return this.DesignAdapter.TestQuery(parent, criteria);
    }
    #endregion

    #region Protected Methods

    /// <summary>
    /// Only sets the flags; the next table or column request runs discovery again.
    /// </summary>
    public void Refresh()
    {
      this.rediscoverColumns = true;
      this.rediscoverTables = true;
    }

    /// <summary>
    /// Fields come from one source only. The IFieldProviderService is used when it yields at least
    /// one field; otherwise the document class's list is used when its DocumentProperties
    /// implements IObnevioDocumentProperties. Results are appended without clearing fields, and
    /// nothing is added when neither source has any.
    /// </summary>
    protected virtual void GetDocumentClassFields(System.Collections.Generic.IList<object> fields)
    {
      System.Collections.Generic.IEnumerable<Obnevio.BatchProcessor.ComponentModel.FieldProperties> enumerator = null;

      // 1--> obtain fields from WF2 service
      if (this.serviceContainer != null)
      {
        Obnevio.QuickFields.ComponentModel.Design.IFieldProviderService provider = (Obnevio.QuickFields.ComponentModel.Design.IFieldProviderService)this.ServiceContainer.GetService(typeof(Obnevio.QuickFields.ComponentModel.Design.IFieldProviderService));
        if (provider != null)
        {
          foreach (Obnevio.BatchProcessor.ComponentModel.FieldProperties field in provider.Fields)
          {
            enumerator = provider.Fields;
          }
        }
      }

      // 2 --> obtain fields from Document Class
      if (enumerator == null)
      {
        if (this.DocumentClass != null)
        {
          if (this.DocumentClass.DocumentProperties is Obnevio.BatchProcessor.ComponentModel.Design.IObnevioDocumentProperties)
          {
            enumerator = (((Obnevio.BatchProcessor.ComponentModel.Design.IObnevioDocumentProperties)(this.DocumentClass.DocumentProperties)).Fields).Fields;
          }
        }
      }

      if (enumerator != null)
      {
        foreach (Obnevio.BatchProcessor.ComponentModel.FieldProperties property in enumerator)
        {
          fields.Add(property);
        }
      }
    }

    /// <summary>
    /// Appends to the caller's list with no token type filter.
    /// </summary>
    protected virtual void GetTokens(System.Collections.Generic.IList<Obnevio.UI.ControlWithTokens.TokenListMenuItem> tokens, bool includeProcessTokens)
    {
      this.BuildTokenList(tokens, includeProcessTokens);
    }

    /// <summary>
    /// A file source counts as set only with a configured host; other sources also accept a manual
    /// connection string.
    /// </summary>
    protected virtual bool ValidateSource(Obnevio.Project.Data.SourceInformation sourceInformation)
    {
      if (sourceInformation.DsnSource == Obnevio.Project.Data.Design.DataSourceType.file)
      {
        return sourceInformation.HasHostConfigured;

      }
      else
      {
        return (sourceInformation.HasHostConfigured || sourceInformation.HasManualConnectionString);
      }
    }

    protected virtual Obnevio.Project.Data.UI.DesignAdapter CreateDesignAdapter()
    {
      return new Obnevio.Project.Data.UI.DesignAdapter(this.Process.Source);
    }

    /// <summary>
    /// Releases the adapter before the base dispose; DisposeDesignAdapter nulls the field, so a
    /// second call does nothing more.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      this.DisposeDesignAdapter();

      base.Dispose(disposing);
    }

    protected virtual void DisposeDesignAdapter()
    {
      if (this.designAdapter != null)
      {
        this.designAdapter.Dispose();
        this.designAdapter = null;
      }
    }

    #endregion

    #region Private and Protected Methods

    /// <summary>
    /// Builds a new list without process tokens and without a type filter.
    /// </summary>
    protected List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> BuildTokenList()
    {
      List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> list = new List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>();
      this.BuildTokenList(list, false);
      return list;
    }

    protected void BuildTokenList(IList<Obnevio.UI.ControlWithTokens.TokenListMenuItem> list, bool includeProcessTokens)
    {
      this.BuildTokenList(list, includeProcessTokens, null);
    }

    /// <summary>
    /// Appends menu groups in a fixed order: process tokens when includeProcessTokens is set, a
    /// Fields submenu, the document class's item tokens from the current session, identification
    /// tokens and then image process tokens. A null includeTypes means no filtering. A non-null
    /// array keeps only tokens whose Type it lists, so an empty array drops every token, while the
    /// Fields submenu is never filtered. DocumentClass must be set, since its Identifications and
    /// ImageProcesses are read.
    /// </summary>
    protected virtual void BuildTokenList(IList<Obnevio.UI.ControlWithTokens.TokenListMenuItem> list, bool includeProcessTokens, Obnevio.BatchProcessor.ComponentModel.TokenType[] includeTypes)
    {
      List<Obnevio.BatchProcessor.ComponentModel.Token> tokens = null;
      if (includeProcessTokens)
      {
        tokens = new List<Obnevio.BatchProcessor.ComponentModel.Token>(this.Process.GetTokens());
      }
      else
      {
        tokens = new List<Obnevio.BatchProcessor.ComponentModel.Token>();
      }

      List<Obnevio.BatchProcessor.ComponentModel.TokenType> allowedTypes = null;
      if (includeTypes != null && includeTypes.Length >= 0)
      {
        allowedTypes = new List<Obnevio.BatchProcessor.ComponentModel.TokenType>(includeTypes);
      }

      if (allowedTypes != null)
      {
        // Walks backward so RemoveAt does not shift entries that still have to be checked.
        for (int i = tokens.Count - 1; i >= 0; i--)
        {
          if (!allowedTypes.Contains(tokens[i].Type))
          {
            tokens.RemoveAt(i);
          }
        }
      }

      Obnevio.BatchProcessor.ComponentModel.Design.TokenHelper.AddTokensToMenu(tokens, list);
      // The shared tokens list is cleared after each group so no token is added to the menu twice.
      tokens.Clear();

      // Add fields
      List<object> fields = new List<object>();
      this.GetDocumentClassFields(fields);
      if (fields.Count > 0)
      {
        List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> subMenu = new List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>();
        // A single Fields entry holds one submenu item per field and is left out when no fields
        // are found.
        Obnevio.UI.ControlWithTokens.TokenListMenuItem menu = new Obnevio.UI.ControlWithTokens.TokenListMenuItem(Resources.FieldsSubmenuName, null, "Fields");
        foreach (object field in fields)
        {
          Obnevio.BatchProcessor.ComponentModel.FieldProperties lfField = field as Obnevio.BatchProcessor.ComponentModel.FieldProperties;
          // Token text is the DataProcessFieldsTokenFormat resource, a dot and the field name;
          // each item also carries the field's multi-valued flag.
          string value = string.Format("{0}.{1}", Resources.DataProcessFieldsTokenFormat, lfField.Name);
          subMenu.Add(new Obnevio.UI.ControlWithTokens.TokenListMenuItem(lfField.Name, value, lfField.IsMultiValued));
        }
        menu.SubMenu = subMenu;
        list.Add(menu);
      }

      // Add the item tokens for the Document Class
      foreach (Obnevio.BatchProcessor.ComponentModel.Token token in ((Obnevio.BatchProcessor.ComponentModel.Session)Obnevio.BatchProcessor.BPManager.Instance.CurrentSession).GetItemAvailableTokens(this.DocumentClass))
      {
        if (allowedTypes == null || allowedTypes.Contains(token.Type))
        {
          tokens.Add(token);
        }
      }
      Obnevio.BatchProcessor.ComponentModel.Design.TokenHelper.AddTokensToMenu(tokens, list);
      tokens.Clear();

      // Add identification tokens
      foreach (Obnevio.BatchProcessor.ComponentModel.Token token in ((Obnevio.BatchProcessor.ComponentModel.ProcessList)this.DocumentClass.Identifications).GetAvailableTokens(null))
      {
        if (allowedTypes == null || allowedTypes.Contains(token.Type))
        {
          tokens.Add(token);
        }
      }
      Obnevio.BatchProcessor.ComponentModel.Design.TokenHelper.AddTokensToMenu(tokens, list);
      tokens.Clear();

      // Add image process tokens
      foreach (Obnevio.BatchProcessor.ComponentModel.Token token in ((Obnevio.BatchProcessor.ComponentModel.ProcessList)this.DocumentClass.ImageProcesses).GetAvailableTokens(null))
      {
        if (allowedTypes == null || allowedTypes.Contains(token.Type))
        {
          tokens.Add(token);
        }
      }
      Obnevio.BatchProcessor.ComponentModel.Design.TokenHelper.AddTokensToMenu(tokens, list);
      tokens.Clear();
    }

    /// <summary>
    /// Runs the configured data source wizard, seeded with the current source. Finish returns true
    /// even when the source is unchanged; only a source that differs by Equals is applied, and then
    /// the adapter reference and both discovery flags are reset so later requests use the new
    /// source. Any other wizard result returns false and changes nothing.
    /// </summary>
    public bool DoConfigureSource(Obnevio.Project.Data.SourceInformation source)
    {
      Obnevio.QuickFields.ComponentModel.Design.IItemCreationWizard configureDataWizard = ConfigureDataWizardFile.CreateInstance<Obnevio.QuickFields.ComponentModel.Design.IItemCreationWizard>();

      Obnevio.QuickFields.ComponentModel.Design.ItemCreationWizardData configureDataWizardData = CreateConfigureDataWizardData();
      configureDataWizardData.CreatedItem = source;
      if (configureDataWizard.ShowWizard(configureDataWizardData) == Obnevio.QuickFields.ComponentModel.Design.WizardResult.Finish)
      {
        Obnevio.Project.Data.SourceInformation newSourceInfo = configureDataWizardData.CreatedItem as Obnevio.Project.Data.SourceInformation;

        if (!newSourceInfo.Equals(source))
        {
          this.ApplyNewSource(newSourceInfo);
          this.designAdapter = null;
          this.rediscoverColumns = true;
          this.rediscoverTables = true;
        }
        return true;
      }
      return false;
    }

    public virtual Obnevio.QuickFields.ComponentModel.Design.ItemCreationWizardData CreateConfigureDataWizardData()
    {
      // The main form is the wizard owner and this designer the service provider;
      // DoConfigureSource sets CreatedItem afterwards.
      return new Obnevio.QuickFields.ComponentModel.Design.ItemCreationWizardData(null, Obnevio.BatchProcessor.BPManager.Instance.MainForm, this, String.Empty);
    }


    #endregion

    #region Private Methods

    protected virtual string ConfigureDataWizardCategory
    {
      get
      {
        return "dataSourceWizard";
      }
    }

    protected virtual Obnevio.Configuration.TypeConfigurationFile ConfigureDataWizardFile
    {
      get
      {
        // Looks up the default wizard type registered under ConfigureDataWizardCategory.
        return Obnevio.QuickFields.Configuration.QFConfigurationFileManager.RetrieveDefaultType(this.ConfigureDataWizardCategory);

      }
    }

    /// <summary>
    /// A source with neither a manual connection string nor a configured host needs confirmation,
    /// with No as the default: Cancel keeps the old source, No assigns the new one, and Yes assigns
    /// it and also resets the process properties. Any other source is assigned without asking.
    /// </summary>
    private void ApplyNewSource(Obnevio.Project.Data.SourceInformation newSource)
    {
      if (!newSource.HasManualConnectionString && !newSource.HasHostConfigured)
      {
        using (Obnevio.UI.MessageBoxPrompt prompt = new Obnevio.UI.MessageBoxPrompt("ApplySourcePrompt", Resources.RealTimeProcess_SourceApplyPrompt,
          System.Windows.Forms.DialogResult.No, true, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxDefaultButton.Button2))
        {
          Obnevio.UI.PromptResult result = prompt.Show(null, Resources.RealTimeProcess_SourceApplyPromptMessage, null);
          if (result.Result != System.Windows.Forms.DialogResult.Cancel)
          {
            this.Process.Source = newSource;

            if (result.Result == DialogResult.Yes)
            {
              this.Process.ResetProperties();
            }
          }
        }
      }
      else
      {
        this.Process.Source = newSource;
      }
    }
    #endregion

    /// <summary>
    /// A name equal to the process's current name, ignoring case, is valid at once. Otherwise the
    /// check goes to the context container when it implements INameValidation, or to the parent of
    /// a container that is a Control; when neither applies, the name is accepted.
    /// </summary>
    bool Revision.UI.GeneralInfoEditControl.IDesigner.ValidateName(System.ComponentModel.ITypeDescriptorContext context, string name, out string validationError)
    {

      if (String.Equals(name, this.Process.Name, StringComparison.CurrentCultureIgnoreCase))
      {
        validationError = null;
        return true;
      }

      if (context.Container != null)
      {
        if (context.Container is Obnevio.ComponentModel.INameValidation)
        {
          return ((Obnevio.ComponentModel.INameValidation)(context.Container)).ValidateName(name, out validationError);
        }
        else if ((context.Container is Control) && ((Control)context.Container).Parent is Obnevio.ComponentModel.INameValidation)
        {
          return ((Obnevio.ComponentModel.INameValidation)((Control)context.Container).Parent).ValidateName(name, out validationError);
        }
      }

      validationError = null;
      return true;
    }
  }
  #endregion

}
}
