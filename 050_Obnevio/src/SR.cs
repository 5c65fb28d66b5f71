/*
 * Purpose: Loads static resources (contained within Resource.cs)
 */

using System;
using System.Resources;
using System.Text;
using System.ComponentModel;

namespace Obnevio
{
  /// <summary>
  /// Loads static strings from our central static resources file. This eliminates the need
  /// to reference another satellite assembly for our resources.
  /// </summary>
  internal sealed class SR
  {
    /// <summary>
    /// The layout properties the options page designer hides: the options dialog places and
    /// sizes its pages itself.
    /// </summary>
    internal static readonly string[] UID_OptionsPageDesigner_PropertyFilterString = new string[]
    {
      "Anchor", "Dock", "Location", "Margin", "AutoScroll", "AutoScrollMargin", "AutoScrollMinSize",
      "AutoSize", "AutoSizeMode", "MaximumSize", "MinimumSize"
    };


    /// <summary>
    /// Private, so only the Instance getter creates an SR. The resourceClass field initializer runs
    /// before this body, so the manager is built over the base name "Obnevio.Resource" (namespace
    /// plus ".Resource") and searches the assembly that contains SR.
    /// </summary>
    private SR()
    {
      resources = new ResourceManager(this.resourceClass, GetType().Assembly);
    }

    string resourceClass = typeof(SR).Namespace + ".Resource";
    /// <summary>
    /// Single shared instance, created on first use by Instance and kept for the rest of the
    /// process.
    /// </summary>
    static SR instance;

    static SR Instance
    {
      get
      {
        // The first access builds the SR and its ResourceManager; every later access returns that
        // same object.
        if (instance == null)
        {
          instance = new SR();
        }

        return instance;
      }
    }

    /// <summary>
    /// Composite format strings for argument errors; for example, string.Format with "Name" and '/'
    /// turns the first one into "Name can not contain the / character."
    /// </summary>
    internal const string ArgumentException_InvalidCharacter = "{0} can not contain the {1} character.";
    internal const string ArgumentNullException_NullOrEmpty = "{0} can not be null or \"\".";
    internal const string ArgumentException_SubstringNotFound = "{0} '{1}' not found within text '{2}'.";
    internal const string ArgumentOutOfRangeException_Positive = "Must be greater than zero.";
    internal const string ArgumentOutOfRangeException_NonNegative = "Must be greater than or equal to zero.";

    internal const string InvalidOperationException_TextExtendsTooFar = "Specified text segment extends beyond the length of the Text property.";

    /// <summary>
    /// Constant keys and names used directly in code rather than looked up through the resource
    /// manager, so they are the same under every culture.
    /// </summary>
    internal const string ToolboxKey = "Toolbox";

    internal const string MinimapKey = "Minimap";

    internal const string ErrorLogKey = "Error Log";

    internal const string DefaultKey = "BackendItemBase";

    internal const string ExpandedImage = "ExpandedImage";

    internal const string CollapsedImage = "CollapsedImage";

    internal const string ParentToken = "Parent";

    internal const string MenuItem = "MenuItem";

    internal const string Menu = "Menu";

    internal const string ResourceString = "ResourceString";

    internal const string MainMenu = "MainMenu";

    internal const string MenuSystem = "MenuSystem";

    internal const string ContextMenu = "ContextMenu";

    internal const string ResourceImage = "ResourceImage";

    internal const string Command = "Command";

    internal const string Commands = "Commands";

    internal const string Accelerator = "Accelerator";

    internal const string Toolbar = "Toolbar";

    internal const string Toolbars = "Toolbars";

    internal const string ToolbarItem = "ToolbarItem";

    internal const string ToolbarSystem = "ToolbarSystem";

    internal const string SecureString = "SecureString";

    internal const string Separator = "Separator";

    internal const string Visible = "Visible";

    internal const string Rank = "Rank";

    internal const string Name = "Name";

    internal const string Key = "Key";

    internal const string Culture = "Culture";

    internal const string External = "External";

    internal const string Lookup = "Lookup";

    internal const string ID = "ID";

    internal const string Size = "Size";

    internal const string Height = "Height";

    internal const string Width = "Width";

    internal const string IsIcon = "Icon";

    internal const string Default = "Default";

    internal const string ShowText = "ShowText";

    internal const string Location = "Location";

    internal const string Type = "Type";

    internal const string Description = "Description";

    internal const string Category = "Category";

    internal const string Html = "Html";

    internal const string Assembly = "Assembly";

    internal const string Left = "Left";

    internal const string Top = "Top";

    internal const string Value = "Value";

    internal const string ToolbarLocation = "ToolbarLocation";

    internal const string Position = "Position";

    #region Constants

    #region Base Values

    /// <summary>
    /// Created to stop using hard coded strings and enforce the use of resources.
    /// </summary>
    internal const string LF_ResourceImage_Id_Separator = "_";

    internal const string LfTimeSpan_Xml_Duration = "Duration";

    internal const string AddOnManager_AddOnDirectory = "AddOns";
    internal const string AddOnManager_SandBoxDomain = "_SandboxPluginDomain";
    internal const string AddOnManager_IDisposable = "IDisposable";
    /// <summary>
    /// File search pattern: the asterisk matches any name, so only files ending in .dll are
    /// selected.
    /// </summary>
    internal const string AddOnManager_DllSearchString = "*.dll";

    internal const string BaseProject_FilterPipe = "|";
    /// <summary>
    /// Starts and ends with a backslash, so plain concatenation needs no extra separators:
    /// "C:\Data" + this + "x.xml" gives "C:\Data\Obnevio\x.xml".
    /// </summary>
    internal const string BaseProject_AppDataDirectory = @"\Obnevio\";
    /// <summary>
    /// Relative registry subkey path with a trailing backslash, so a further subkey name can be
    /// appended directly.
    /// </summary>
    internal const string BaseProject_RegPath = @"Software\Obnevio\";

    /// <summary>
    /// Two-slot format; the values "a" and "b" produce "a; b".
    /// </summary>
    internal const string Command_ToStringFormat = "{0}; {1}";

    internal const string CommandManager_SaveFile = "Commands.xml";

    /// <summary>
    /// ToString formats; for instance, Name "File", Count 3 and Dirty false yield "Name: File;
    /// Count=3; Dirty=False".
    /// </summary>
    internal const string LfMenu_ToStringFormat = "Name: {0}; Count={1}; Dirty={2}";
    internal const string LfMenuItem_ToStringFormat = "Name={0}; Type={1}; Command={2}; Submenu={3};";
    internal const string LfMenuitem_ToStringNoCommand = "None";
    /// <summary>
    /// The leading backslash lets this be appended straight to a folder path without adding a
    /// separator.
    /// </summary>
    internal const string LfMenuSystem_SaveFile = @"\MenuSystem.xml";

    internal const string LfToolbar_Overflow = "_Overflow";
    internal const string LfToolbar_Customize = "Customize";
    internal const string LfToolbar_Placeholder = "Placeholder";
    /// <summary>
    /// In Windows Forms text, an ampersand marks the letter after it as the access key.
    /// </summary>
    internal const string LfToolbar_ContextLetterIndicator = "&";
    internal const string LfToolbar_ItemsElement = "Items";
    internal const string LfToolbar_Item = "ToolbarItem";
    internal const string LfToolbar_UsesCommandId = "UsesCommandId";
    internal const string LfToolbar_LoadItemOrder = "LoadItemOrder";

    internal const string ResourceManager_IdSize_Separator = "_";

    internal const string AssemblyList_System = "System";

    /// <summary>
    /// The trailing space keeps the prefix apart from the text it is put in front of, as in
    /// "[Disabled] Save".
    /// </summary>
    internal const string DisabledPrefix = "[Disabled] ";

    internal const string Filter_Dll = "*.dll";
    internal const string Filter_Exe = "*.exe";

    #endregion
    #region UI Values

    #region Controls Values

    internal const string CollapsibleGroupbox_DefaultText = "    ";

    #endregion
    #region Dialogs Values

    internal const string OptionsContainer_ErrorState = "Entered an unknown state.";

    internal const string EditPanel_XmlVisible = "Visible";
    internal const string EditPanel_XmlCollapsed = "Collapsed";
    internal const string EditPanel_XmlShowHelp = "ShowHelp";
    internal const string EditPanel_XmlEditPanel = "EditPanel";
    internal const string EditPanel_XmlTitle = "Title";

    internal const string OptionsFormDesignerVerb_Add = "Add New Options Pages";
    internal const string OptionsFormDesignerVerb_Remove = "Remove Current Page";
    internal const string OptionsFormDesignerVerb_AddPremade = "Add Pre-Made Page";
    internal const string OptionsFormDesigner_OptionsPageDefaultName = "Test";

    internal const string AddOnDialog_MustBeSelected = "An item needs to be selected from the list.";
    internal const string AddOnDialog_MustBeLoaded = "AddOn is not loaded.";
    internal const string AddOnDialog_AlreadyLoaded = "AddOn is already loaded.";

    internal const string ErrorDetailsDialog_Separator = ":";

    internal const string OptionsDialog_mscorlib = "mscorlib";
    internal const string OptionsDialog_system = "System";

    internal const string OptionsPagePicker_Title = "Choose assembly";

    internal const string WizardDesigner_BackgroundImage = "BackgroundImage";
    internal const string WizardDesigner_DrawGrid = "DrawGrid";
    internal const string WizardDesigner_AddPage = "Add Page";
    internal const string WizardDesigner_RemovePage = "Remove Page";

    #endregion
    #region SettingsItems Values
    internal const string PropertyEditPanelContainer = "PropertyEditPanelContainer";
    internal const string SelectedObjectType = "SelectedObjectType";
    internal const string Collapsed = "Collapsed";
    internal const string ShowDescription = "ShowDescription";
    internal const string Toolbox = "Toolbox";
    internal const string Expanded = "Expanded";
    internal const string Selected = "Selected";
    internal const string Item = "Item";
    internal const string DataKey = "DataKey";
    internal const string ImageKey = "ImageKey";
    #endregion
    #region Windows Values

    #region ViewWindows

    #region Toolbox
    internal const string CategoryDataFormat = "IToolboxCategory.Name";
    internal const string ItemDataFormat = "IToolboxItem.ID";
    #endregion

    internal const string FindReplaceKey = "Find Replace";
    internal const string FindResultsKey = "Find Results";
    internal const string ItemViewer = "Item Viewer";

    #endregion

    #region PropertyPages

    internal const string PageSettings = "PageSettings";
    internal const string PrinterName = "PrinterName";
    internal const string PaperSource = "PaperSource";
    internal const string PaperSize = "PaperSize";
    internal const string Landscape = "Landscape";
    internal const string Portrait = "Portrait";
    internal const string Margins = "Margins";
    internal const string Right = "Right";
    internal const string Bottom = "Bottom";
    internal const string Orientation = "Orientation";
    internal const string PrinterSettings = "PrinterSettings";
    internal const string Collate = "Collate";
    internal const string Copies = "Copies";
    internal const string Duplex = "Duplex";
    internal const string PrintRange = "PrintRange";
    internal const string FromPage = "FromPage";
    internal const string ToPage = "ToPage";

    #endregion
    #endregion
    
    #region Xml Strings

    internal const string Xml_Prompt = "Prompt";
    internal const string Xml_PromptKey = "key";
    internal const string Xml_PromptName = "name";
    internal const string Xml_PromptValue = "value";
    internal const string Xml_PromptIsShown = "isShown";
    internal const string Xml_LastPromptResult = "lastResult";
    internal const string Xml_ValueType = "valueType";
    internal const string Xml_Settings = "Settings";
    internal const string Xml_Layout = "Layout";
    internal const string Xml_LayoutItem = "LayoutItem";

    #endregion

    #endregion
    #endregion

    /// <summary>
    /// Reading this creates the shared instance if needed, so callers can use the manager directly
    /// instead of going through GetString or GetObject.
    /// </summary>
    public static ResourceManager Resources
    {
      get { return Instance.resources; }
    }

    private ResourceManager resources;

    /// <summary>
    /// Looks the name up for the current UI culture through the shared ResourceManager; a name with
    /// no entry gives null rather than an exception.
    /// </summary>
    public static object GetObject(string name)
    {
      if (Instance == null)
      {
        return null;
      }
      else
      {
        return Instance.resources.GetObject(name);
      }
    }

    /// <summary>
    /// Same lookup as GetObject but typed as string; ResourceManager.GetString returns null for a
    /// name with no entry and throws if the entry exists but is not a string.
    /// </summary>
    public static string GetString(string name)
    {
      if (Instance == null)
      {
        return null;
      }
      else
      {
        return Instance.resources.GetString(name);
      }
    }
  }

  /// <summary>
  /// Display name attribute whose constructor argument is a resource id; the text shown is the
  /// resource string with that id, fetched on the first read.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRDisplayNameAttribute : DisplayNameAttribute
  {
    /// <summary>
    /// Set after the first lookup; without it, a second read would pass the already translated text
    /// back to SR.GetString as if it were an id.
    /// </summary>
    private bool replaced;

    public SRDisplayNameAttribute(string stringId) : base(stringId)
    {
    }

    public override string DisplayName
    {
      get
      {

        if (!replaced)
        {
          // Overwrites the stored id with the looked-up text; if the id has no resource entry,
          // GetString returns null and the display name stays null from then on.
          DisplayNameValue = SR.GetString(base.DisplayName);
          replaced = true;
        }

        return base.DisplayName;
      }
    }
  }

  /// <summary>
  /// Same pattern as SRDisplayNameAttribute, applied to the description text.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRDescriptionAttribute : DescriptionAttribute
  {
    private bool replaced;

    public SRDescriptionAttribute(string stringId) : base(stringId)
    {
    }

    public override string Description
    {
      get
      {

        if (!replaced)
        {
          // A missing id leaves the description null after the first read.
          DescriptionValue = SR.GetString(base.Description);
          replaced = true;
        }

        return base.Description;
      }
    }
  }

  /// <summary>
  /// Here the base class does the caching: CategoryAttribute calls GetLocalizedString on the first
  /// read of Category and keeps the original id when it returns null, so no flag is needed.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRCategoryAttribute : CategoryAttribute
  {
    public SRCategoryAttribute(string stringId) : base(stringId)
    {
    }

    protected override string GetLocalizedString(string value)
    {
      return SR.GetString(value);
    }
  }

  /// <summary>
  /// Default value attribute built from a resource id; on the first read the id is replaced by the
  /// resource object itself, so the default may be any type stored in the resources, not only a
  /// string.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRDefaultValueAttribute : DefaultValueAttribute
  {
    private bool replaced;
    public SRDefaultValueAttribute(string stringId) : base(stringId)
    {
    }

    public override object Value
    {
      get
      {
        if (!replaced)
        {
          // The constructor stored the id as a string, so this holds on the first read unless the
          // id was null; a null id is returned as the value and no lookup happens.
          if (base.Value is string)
          {
            // SetValue is the protected setter of DefaultValueAttribute, and a missing resource
            // makes the default null. The flag then keeps a resource that is itself a string from
            // being looked up again as an id.
            SetValue(SR.GetObject((string)base.Value));
            replaced = true;
          }
        }

        return base.Value;
      }
    }
  }
}
