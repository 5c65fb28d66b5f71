using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Properties;

namespace Obnevio.UI.Toolbox;

/// <summary>
/// A customizable toolbox implementation.  <see cref="Toolbox"/> supports creating toolbox
/// categories, adding items to toolbox categories, and allowing the user to configure
/// default toolboxes.
/// </summary>
public abstract class Toolbox : Control, ICommandControl
{
    private enum ToolboxErrorState
    {
        FailedToLoadDefault,
        FailedToLoadNormal,
        FailedToLoadBoth,
        NoErrors
    }

    /// <summary>
    /// The Guid used to identify the Toolbox Resources resource file.
    /// </summary>
    public static Guid ToolboxResourcesGuid {
        get {
            return toolboxGuid;
        } 
    }
    private static Guid toolboxGuid = Guid.NewGuid();

    private ToolboxErrorState errorState = ToolboxErrorState.NoErrors;
    private ToolboxContainer toolboxContainer;
    private AssemblyCollection assemblies = new AssemblyCollection();
    private ToolboxCategoryCollection categories;
    private bool disableToolTips;
    private ToolTip tooltip;
    private ToolboxItem dragItem;
    private ToolboxCategory dragCategory;
    private ToolboxCategoryCollection defaultCategories;
    private Obnevio.UI.Toolbox.IToolboxElement selectedItem ;
    private bool enforceAlphaOrder = true;
    private Dictionary<string, ToolboxItemInfo> preloadedItems;
    private string currentCategory ;
    private string toolboxRawXml;
    private string defaultToolboxRawXml;
    private bool initializing;
    private bool IsItemBeingEdited;
    private System.Comparison<ToolboxItem> comparer;
    private List<string> categoryOrder;
    private bool allowUserToConfigureDefaultToolbox;

    /// <summary>
    /// Constructs the toolbox.
    /// </summary>
    /// <param name="rightToLeft"><see cref="RightToLeft" /> layout direction.</param>
    /// <exception cref="System.InvalidOperationException">An unexpected error occurred.</exception>
    public Toolbox(RightToLeft rightToLeft)
    {
        // The comparer is created once here and reused for every alphabetical sort, so all sorts
        // order items the same way: by Name through string.CompareTo.
        comparer = new System.Comparison<ToolboxItem>(CompareItemByName);
        InitializeToolbox(rightToLeft);

        AllowDrop = true;
        this.Dock = DockStyle.None;
        this.TabStop = false;
        this.RightToLeft = rightToLeft;

        this.categories = new ToolboxCategoryCollection();
        categories.ContentsChanged += Categories_ContentsChanged;
        categories.ItemAdded += Categories_ItemAdded;
        categories.ItemRemoved += Categories_ItemRemoved;
        categories.ItemInserted += Categories_ItemInserted;
        categories.ItemsCleared += Categories_ItemsCleared;

        this.defaultCategories = new ToolboxCategoryCollection();

        this.preloadedItems = new Dictionary<string, ToolboxItemInfo>();

        currentCategory = ToolboxResources.DefaultCategory;

        // The tooltip exists only if the control is visible at construction. Add and Insert call
        // tooltip directly, so a toolbox built while hidden needs the tooltip to exist before
        // items are added.
        if (tooltip == null && Visible)
        {
            tooltip = new ToolTip(rightToLeft == RightToLeft.Yes);
            tooltip.MaxWidth = 400;
            tooltip.Popup += Tooltip_Popup;
        }
    }

    /// <summary>
    /// Constructs the toolbox using the previous xml representation of the toolbox.
    /// </summary>
    /// <param name="xmlpath">The path to an Xml representation of the toolbox.</param>
    /// <param name="rightToLeft"><see cref="RightToLeft" /> layout direction.</param>
    /// <exception cref="System.InvalidOperationException">An unexpected error occurred.</exception>
    public Toolbox(RightToLeft rightToLeft, string xmlpath)
        : this(rightToLeft)
    {
        // Setting this flag stops the collection-change handlers from clearing the error state
        // while Load populates the toolbox. Without it, a failed section would be forgotten and
        // overwritten on the next save.
        initializing = true;
        Load(xmlpath);
        initializing = false;
    }

    private void InitializeToolbox(RightToLeft rightToLeft)
    {
        if (!BaseProject.ResourceManager.IsExternalResourceRegistered(ToolboxResourcesGuid))
        {
            BaseProject.ResourceManager.RegisterExternalResource(ToolboxResourcesGuid, typeof(Toolbox).Assembly, IR.resourceClass);
        }
        new Commands(rightToLeft);
        try
        {
            ConstructContextMenus();
        }
        catch (System.Exception ex)
        {
            BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(212, ex, null));
        }
        try
        {
            ConstructHotKeys();
        }
        catch (System.Exception ex)
        {
            BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(213, ex, null));
        }
    }

    private void ConstructContextMenus()
    {
        StringCollection existingMenus = BaseProject.MenuSystem.GetContextMenuIDs();
        // Menus left over from an earlier toolbox instance are removed first, so creating the
        // menus again does not add them twice.
        foreach (string menuID in new string[] { "ToolboxItemContextMenu", "ToolboxCategoryContextMenu", "ToolboxContainerContextMenu" })
        {
            if (existingMenus.Contains(menuID))
            {
                BaseProject.MenuSystem.RemoveContextMenu(menuID);
            }
        }

        string[] commandIDs = new string[] {
            "Toolbox.Cut", "Toolbox.Copy", "Toolbox.Paste", "Toolbox.Delete", "Toolbox.Rename",
            "Toolbox.ChooseItems", "Toolbox.SortItemsAlphabetically", "Toolbox.ResetToolbox",
            "Toolbox.SetToolboxAsDefault", "Toolbox.AddTab", "Toolbox.DeleteTab", "Toolbox.RenameTab",
            "Toolbox.MoveUp", "Toolbox.MoveDown"
        };
        foreach (string commandID in commandIDs)
        {
            BaseProject.CommandManager[commandID].Clicked += ContextMenu_Clicked;
        }
        foreach (string commandID in commandIDs)
        {
            BaseProject.CommandManager[commandID].Update += ContextMenu_Update;
        }

        // A null entry stands for a separator.
        AddContextMenu("ToolboxItemContextMenu",
            "Toolbox.Cut", "Toolbox.Copy", "Toolbox.Paste", "Toolbox.Delete", "Toolbox.Rename",
            null,
            "Toolbox.ChooseItems", "Toolbox.SortItemsAlphabetically", "Toolbox.ResetToolbox", "Toolbox.SetToolboxAsDefault",
            null,
            "Toolbox.AddTab",
            null,
            "Toolbox.MoveUp", "Toolbox.MoveDown");
        AddContextMenu("ToolboxCategoryContextMenu",
            "Toolbox.ChooseItems", "Toolbox.SortItemsAlphabetically", "Toolbox.ResetToolbox", "Toolbox.SetToolboxAsDefault",
            null,
            "Toolbox.AddTab", "Toolbox.Delete", "Toolbox.Rename",
            null,
            "Toolbox.MoveUp", "Toolbox.MoveDown");
        AddContextMenu("ToolboxContainerContextMenu",
            "Toolbox.AddTab", "Toolbox.ChooseItems", "Toolbox.ResetToolbox", "Toolbox.SetToolboxAsDefault");
    }

    private static void AddContextMenu(string name, params string[] commandIDs)
    {
        LfMenu menu = new LfMenu();
        menu.Name = name;
        foreach (string commandID in commandIDs)
        {
            if (commandID == null)
            {
                menu.Items.Add(new LfMenuItem());
            }
            else
            {
                menu.Items.Add(new LfMenuItem(BaseProject.CommandManager[commandID]));
            }
        }
        BaseProject.MenuSystem.AddContextMenu(name, menu);
    }

    private void ConstructHotKeys()
    {
        string[] commandIDs = new string[] {
            "Toolbox.SelectNext", "Toolbox.SelectPrevious", "Toolbox.SelectFirst", "Toolbox.SelectLast", "Toolbox.Activate"
        };
        foreach (string commandID in commandIDs)
        {
            BaseProject.CommandManager[commandID].Clicked += HotKey_Clicked;
        }
        foreach (string commandID in commandIDs)
        {
            BaseProject.CommandManager[commandID].Update += HotKey_Update;
        }
    }

    /// <summary>
    /// This event is raised when the user begins dragging an item from the toolbox.
    /// </summary>
    public event System.EventHandler DragDropBegin;

    /// <summary>
    /// This event is raised when a drag and drop operation involving the toolbox ends.
    /// </summary>
    public event System.EventHandler DragDropEnd;

    /// <summary>
    /// Indicates whether the user can configure and set (make permanent) a default toolbox by right-clicking
    /// on toolbox items/categories.
    /// </summary>
    public bool AllowUserToConfigureDefaultToolbox {
        get {
            return allowUserToConfigureDefaultToolbox;
        }
        set {
            allowUserToConfigureDefaultToolbox = value;
        }
    }

    /// <summary>
    /// The order the categories should show up in as defined by the user's toolbox.xml file.
    /// </summary>
    public string[] CategoryOrder {
        get {
            string[] temp = new string[Categories.Count];
            for (int i = 0; i < Categories.Count; i++) {
                temp[i] = Categories[i].Name;
            }
            return temp;
        }
        set {
            categoryOrder = new List<string>(value);
            Categories.Sort(CompareCategoryByOrder);
            UpdateToolbox();
        }
    }

    /// <summary>
    /// Retrieves the comparer that sorts elements by name,
    /// compatible with <see cref="System.Collections.Generic.List{T}.Sort(Comparison{T})"/>.
    /// </summary>
    public System.Comparison<ToolboxItem> ItemComparer {
        get {
            return comparer;
        }
    }

    /// <summary>
    /// Determines whether the toolbox enforces an alpha ordering on its items.
    /// If true, the items are sorted as soon as this property is set to true, 
    /// and when new items/categories are added or other items are renamed.
    /// </summary>
    public bool EnforceAlphabeticalOrder {
        get {
            return enforceAlphaOrder;
        }
        set {
            if (enforceAlphaOrder != value) {
                enforceAlphaOrder = value;
                if (enforceAlphaOrder) {
                    // Sorting called to make the toolbox adhere to the sort order.
                    foreach (ToolboxCategory category in Categories) {
                        category.Items.Sort(comparer);
                    }
                    UpdateToolbox();
                }
            }
        }
    }

    /// <summary>
    /// All strongly named assemblies utilized by toolbox items.
    /// </summary>
    public AssemblyCollection Assemblies {
        get {
            return assemblies;
        }
    }


    /// <summary>
    /// All the categories in the toolbox.  A category can be add
    /// to the collection by calling <see cref="AddCategory"/>.
    /// A category can be removed from the collection by calling <see cref="RemoveCategory"/>
    /// </summary>
    public ToolboxCategoryCollection Categories {
        get {
            return categories;
        }
    }

    /// <summary>
    /// The tool tip displayed when the user hovers his mouse over a toolbox item.
    /// </summary>
    public ToolTip ToolTip {
        get {
            return tooltip;
        }
    }

    /// <summary>
    /// A union of all the items in all the categories.
    /// </summary>
    public List<ToolboxItem> Items {
        get {
            List<ToolboxItem> items = new List<ToolboxItem>();
            foreach (ToolboxCategory category in categories) {
                items.AddRange(category.Items);
            }
            return items;
        }
    }

    /// <summary>
    /// When this value is set to false, the tool tip becomes visible upon mouse hover over
    /// <see cref="ToolboxItem"/>s.
    /// </summary>
    public bool DisableToolTips {
        get {
            return disableToolTips;
        }
        set {
            if (disableToolTips != value) {
                disableToolTips = value;
                if (disableToolTips) {
                    ToolTip.RemoveAll();
                } else {
                    foreach (ToolboxItem item in Items) {
                        ToolTip.SetToolTip(item, item.ToolTipText);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A union of all the items in all the default categories.
    /// </summary>
    public List<ToolboxItem> DefaultItems {
        get {
            List<ToolboxItem> items = new List<ToolboxItem>();
            foreach (ToolboxCategory category in defaultCategories) {
                items.AddRange(category.Items);
            }
            return items;
        }
    }

    /// <summary>
    /// The item currently being dragged and dropped within the toolbox.
    /// If not in a drag and drop operation this is null.
    /// </summary>
    public ToolboxItem DragItem {
        get {
            return dragItem;
        }
        set {
            dragItem = value;
        }
    }

    /// <summary>
    /// The category currently being dragged and dropped within the toolbox.
    /// If not in a drag and drop operation this is null.
    /// </summary>
    public ToolboxCategory DragCategory {
        get {
            return dragCategory;
        }
        set {
            dragCategory = value;
        }
    }

    /// <summary>
    /// All the default categories in the toolbox.  
    /// </summary>
    /// <remarks>
    /// Additional default categories and be added to the collection by calling <see cref="AddDefaultCategory(string)"/>.
    /// A default category can be removed from the collection by calling <see cref="RemoveDefaultCategory(string)"/>.
    /// </remarks>
    public ToolboxCategoryCollection DefaultCategories {
        get {
            return defaultCategories;
        }
    }

    /// <summary>
    /// Retrieves the item selected in the toolbox.  When the item is set, the category containing the item is expanded and the item is selected.
    /// </summary>
    public IToolboxElement SelectedItem {
        get {
            return selectedItem ;
        }
        set {
            if (selectedItem != value) {
                IToolboxElement oldSelectedItem = selectedItem;
                selectedItem = value;
                if (selectedItem is ToolboxCategory) {
                    CurrentCategory = (selectedItem as ToolboxCategory).Name;
                } else if (selectedItem is ToolboxItem) {
                    CurrentCategory = (selectedItem as ToolboxItem).Category;
                } else {
                    CurrentCategory = ToolboxResources.DefaultCategory;
                }

                if (oldSelectedItem != null) {
                    oldSelectedItem.Refresh();
                }
                if (selectedItem != null) {
                    selectedItem.Refresh();
                }
                ScrollItemIntoView(selectedItem);
            }
        }
    }

    public string CurrentCategory {
        get {
            return currentCategory;
        }
        set {
            currentCategory = value;
        }
    }

    /// <summary>
    /// Retrieves the <see cref="ToolboxContainer"/> this toolbox belongs to.
    /// </summary>
    public ToolboxContainer ToolboxContainer {
        get {
            return toolboxContainer;
        }
        internal set {
            if (toolboxContainer != value) {
                if (toolboxContainer != null) {
                    toolboxContainer.ViewAreaChanged -= ToolboxContainer_ViewAreaChanged;
                }
                toolboxContainer = value;
                if (toolboxContainer != null) {
                    toolboxContainer.ViewAreaChanged += ToolboxContainer_ViewAreaChanged;
                }
            }
        }
    }

    /// <summary>
    /// Adds a toolbox item to the toolbox.  
    /// </summary>
    /// <exception cref="System.InvalidOperationException">An unexpected error occurred.</exception>
    /// <remarks>
    /// Before returning, this method ensures that the category of the item exists.
    /// </remarks>
    public void Add(ToolboxItem item) {
        this.Controls.Add(item);
        // The item's category is created on demand, so Add never fails for a new category name.
        // Insert, by contrast, requires that the category already exists.
        if (!categories.ContainsKey(item.Category)) {
            AddCategory(item.Category);
        }
        categories[item.Category].Items.Add(item);
        categories[item.Category].UpdateSize();
        item.EditingChanged += Item_EditingChanged;

        tooltip.SetToolTip(item, item.ToolTipText);
    }

    /// <summary>
    /// Inserts a toolbox item at a specific position in an existing category
    /// </summary>
    /// <param name="index">The index to insert the item at</param>
    /// <param name="item">The item to add</param>
    public void Insert(int index, ToolboxItem item) {
        this.Controls.Add(item);
        categories[item.Category].Items.Insert(index, item);
        categories[item.Category].UpdateSize();
        item.EditingChanged += Item_EditingChanged;

        tooltip.SetToolTip(item, item.ToolTipText);
    }

    /// <summary>
    /// Removes a toolbox item from the toolbox.
    /// </summary>
    /// <returns>True if the item was removed or false otherwise.</returns>
    public bool Remove(ToolboxItem item) {
        try {
            item.EditingChanged -= Item_EditingChanged;
            // The category is looked up again after removal, so its size is updated even when the
            // item was not in the list. A missing category throws, and that is reported as an
            // error.
            bool removed = categories[item.Category].Items.Remove(item);
            if (SelectedItem == item) {
                SelectedItem = null;
            }
            this.Controls.Remove(item);
            categories[item.Category].UpdateSize();
            return removed;
        } catch (System.Exception ex) {
            BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(203, ex, item.Name));
            return false;
        }
    }


    /// <summary>
    /// Adds a toolbox category to the current set of categories.  If before this call adds
    /// no items to the category, the category will not be saved in the Toolbox.xml file.
    /// </summary>
    /// <remarks>
    /// If the name of the category already exists as a category, the category name remains unchanged.
    /// </remarks>
    public void AddCategory(string name)
    {
        if (!categories.ContainsKey(name))
        {
            ToolboxCategory category = new ToolboxCategory(this, name);
            category.MouseWheel += Category_MouseWheel;
            category.NameChanged += Category_NameChanged;
            category.EditingChanged += Category_EditingChanged;
            categories.Add(category);
            this.Controls.Add(category);
            UpdateToolbox();
        }
    }

    /// <summary>
    /// Removes a toolbox category from the current set of categories.
    /// </summary>
    /// <remarks>
    /// If the name of the category does not exist as a category, this call has no effect.
    /// </remarks>
    public void RemoveCategory(string name)
    {
        // Removing a category with items asks the user first. Cancelling leaves both the category
        // and its items unchanged.
        if (categories[name] != null)
        {
            if (categories[name].Items.Count > 0) {
                if (RtlMessageBox.Show(BaseProject.ActiveForm, string.Format(ToolboxResources.RemoveCategoryPrompy, name),
                    ToolboxResources.Toolbox, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK) {
                    // Items are always removed from index 0, because Remove shrinks the list that
                    // this loop indexes.
                    while (categories[name].Items.Count > 0) {
                        Remove(categories[name].Items[0]);
                    }
                } else {
                    return;
                }
            }
            
            categories[name].MouseWheel -= Category_MouseWheel;
            categories[name].NameChanged -= Category_NameChanged;
            categories[name].EditingChanged -= Category_EditingChanged;
            if (SelectedItem == categories[name]) {
                SelectedItem = null;
            }
            this.Controls.Remove(categories[name]);
            categories.Remove(categories[name]);
            UpdateToolbox();
            Refresh();
        }
    }

    /// <summary>
    /// Resets the lines indicating where a category/item will be dropped during a drag-and-drop operation.
    /// </summary>
    public void ResetDrawLines() {
        foreach(ToolboxCategory category in categories) {
            category.DrawBottomLine = false;
            category.DrawTopLine = false;
            foreach(ToolboxItem item in category.Items) {
                item.DrawBottomLine = false;
                item.DrawTopLine = false;
            }
        }
    }

    /// <summary>
    /// Updates the toolbox control, recalculating its height, width, and positions of all its controls.
    /// </summary>
    public void UpdateToolbox()
    {
        // Controls are stacked top to bottom in collection order, and items of collapsed
        // categories keep their old location. With a 20-pixel header and three 16-pixel items in
        // one expanded category, the height becomes 20 + 3 × 16 = 68.
        int y = 0;
        foreach (ToolboxCategory category in categories)
        {
            category.Location = new System.Drawing.Point(0, y);
            y += category.Height;
            if (category.IsExpanded)
            {
                foreach (ToolboxItem item in category.Items)
                {
                    item.Location = new System.Drawing.Point(0, y);
                    y += item.Height;
                }
            }
        }

        this.Height = y;
    }

    /// <summary>
    /// Resets the toolbox to its default configuration as specified in the users Appdata folder.
    /// This should always be the same configuration as when the toolbox was first initialized.
    /// </summary>
    public void ResetToolbox()
    {
        ResetToolbox(true);
    }

    /// <summary>
    /// Sorts the items in the selected category alphabetically.  If no category
    /// is selected, or the selected item is a toolbox item, the category of that item
    /// is sorted.
    /// </summary>
    public void SortItemsAlphabetically()
    {
        ToolboxCategory category = GetCategoryOfSelectedItem();
        if (category != null) {
            category.Items.Sort(comparer);
            UpdateToolbox();
        }
    }

    private int CompareItemByName(ToolboxItem a, ToolboxItem b) {
        return a.Name.CompareTo(b.Name);
    }

    private int CompareCategoryByOrder(ToolboxCategory a, ToolboxCategory b) {
        // Categories not named in the saved order get int.MaxValue and sort after all named ones.
        // For example, with order [B, A], the sequence A, C, B becomes B, A, C.
        int aIndex = categoryOrder.IndexOf(a.Name);
        int bIndex = categoryOrder.IndexOf(b.Name);
        // This can never be less than 0!
        if (aIndex == -1) {
            aIndex = int.MaxValue;
        }
        if (bIndex == -1) {
            bIndex = int.MaxValue;
        }
        return aIndex.CompareTo(bIndex);
    }

    private ToolboxCategory GetCategoryOfSelectedItem() {
        if (SelectedItem != null) {
            if (SelectedItem is ToolboxCategory) {
                return SelectedItem as ToolboxCategory;
            } else if (SelectedItem is ToolboxItem) {
                return categories[(SelectedItem as ToolboxItem).Category];
            } else {
                return null;
            }
        } else {
            return null;
        }
    }

    /// <summary>
    /// Sets the current set of toolbox items/categories as the default toolbox (discarding the current default toolbox).
    /// </summary>
    public void SetCurrentToolboxAsDefaultToolbox() {
        // If the default failed to load, we're about to overwrite it, therefore any errors pertaining
        // to the loading of the default toolbox are invalid.
        if (errorState == ToolboxErrorState.FailedToLoadBoth || errorState == ToolboxErrorState.FailedToLoadNormal) {
            errorState = ToolboxErrorState.FailedToLoadNormal;
        } else {
            errorState = ToolboxErrorState.NoErrors;
        }

        // Clear the set of items in the default toolbox 
        ClearDefaultToolbox();

        // Copy the toolbox items and their categories to the default toolbox
        foreach (ToolboxCategory category in Categories) {
            AddDefaultCategory(category.Name);
            foreach (ToolboxItem item in category.Items) {
                AddToDefault(new ToolboxItem(this, item.Name, item.Category, item.Key, item.ToolTipText, item.Image, item.Data));
            }
            defaultCategories[category.Name].IsExpanded = category.IsExpanded;
        }
    }

    private void ClearDefaultToolbox() {
        // The collection is copied before iterating, because each removal changes the default item
        // list being enumerated.
        foreach (ToolboxItem item in new List<ToolboxItem>(DefaultItems)) {
            RemoveFromDefault(item);
        }
        foreach (ToolboxCategory category in new List<ToolboxCategory>(DefaultCategories)) {
            RemoveDefaultCategory(category.Name);
        }
    }

    /// <summary>
    /// Clears the toolbox of all items and categories.
    /// </summary>
    public void ClearToolbox() {
        // The items are removed before the categories, so RemoveCategory finds every category
        // empty and never shows its confirmation prompt.
        foreach (ToolboxItem item in new List<ToolboxItem>(Items)) {
            Remove(item);
        }
        foreach (ToolboxCategory category in new List<ToolboxCategory>(Categories)) {
            RemoveCategory(category.Name);
        }
    }

    /// <summary>
    /// Loads the previous xml representation of the toolbox.
    /// </summary>
    /// <param name="xmlpath">The path to an Xml representation of the toolbox.</param>
    /// <exception cref="System.InvalidOperationException">An unexpected error occurred.</exception>
    public void Load(string xmlpath)
    {
        if (File.Exists(xmlpath))
        {
            using (XmlTextReader reader = new XmlTextReader(xmlpath))
            {
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // The assemblies are read first because item keys are resolved through
                // GetItemInfo, and that may need these assemblies loaded in the AppDomain.
                if (reader.ReadToFollowing("Assemblies") && reader.IsStartElement("Assemblies"))
                {
                    reader.ReadStartElement("Assemblies");
                    while (reader.IsStartElement("Assembly"))
                    {
                        reader.ReadStartElement("Assembly");
                        string fullName = reader.ReadElementString("FullName");
                        string location = reader.ReadElementString("Location");
                        bool addAssembly = false;
                        // Checks to see if the assembly is already loaded in the current AppDomain
                        foreach (System.Reflection.Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
                        {
                            // An assembly already present in the domain, matched by full name or
                            // by location, is not loaded again and is not added to the collection.
                            // So Save writes only the assemblies loaded here or chosen in the
                            // dialog.
                            if (assembly.FullName == fullName || assembly.Location == location)
                            {
                                addAssembly = true;
                                break;
                            }
                        }
                        if (!addAssembly)
                        {
                            System.Reflection.Assembly other = System.Reflection.Assembly.LoadFile(location);
                            assemblies.Add(other);
                        }
                        reader.ReadEndElement();
                    }
                    reader.ReadEndElement();
                }
            }
            try
            {
                // read in the default toolbox from the users directory
                defaultToolboxRawXml = GetXmlAsString(xmlpath, "DefaultToolbox");
                List<ToolboxXMLCategory> defaultCategories = GetDefaultXMLCategories(xmlpath);
                if (defaultCategories != null)
                {
                    foreach (ToolboxXMLCategory category in defaultCategories)
                    {
                        AddDefaultCategory(category.Name);
                        foreach (ToolboxXMLItem item in category.Items)
                        {
                            try
                            {
                                ToolboxItemInfo info = GetItemInfo(item.Key);
                                if (info != null)
                                {
                                    ToolboxItem toolboxItem = new ToolboxItem(this, item.Name, category.Name, item.Key, info.Description, info.Image, info.Data);
                                    AddToDefault(toolboxItem);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(204, ex, item.Key));
                            }
                        }
                        this.defaultCategories[category.Name].IsExpanded = category.IsExpanded;
                    }
                }
            }
            catch
            {
                // A broken default section is replaced by one generated from the loaded
                // assemblies. The raw text captured just before this still lets Save write the
                // original back.
                CreateNewDefaultToolbox();
                errorState = ToolboxErrorState.FailedToLoadDefault;
            }
            try
            {
                toolboxRawXml = GetXmlAsString(xmlpath, "Toolbox");
                List<ToolboxXMLCategory> categories = GetXMLCategories(xmlpath);
                if (categories != null)
                {
                    foreach (ToolboxXMLCategory category in categories)
                    {
                        AddCategory(category.Name);
                        foreach (ToolboxXMLItem item in category.Items)
                        {
                            try
                            {
                                ToolboxItemInfo info = GetItemInfo(item.Key);
                                if (info != null)
                                {
                                    ToolboxItem toolboxItem = new ToolboxItem(this, item.Name, category.Name, item.Key, info.Description, info.Image, info.Data);
                                    Add(toolboxItem);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(205, ex, item.Name, item.Key));
                            }
                        }
                        this.categories[category.Name].IsExpanded = category.IsExpanded;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // If the default section loaded, only the normal toolbox is rebuilt from it. If
                // the default section also failed, it is first regenerated from the assemblies, so
                // the reset has something to copy.
                if (errorState == ToolboxErrorState.NoErrors)
                {
                    BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(207, ex, null));
                    errorState = ToolboxErrorState.FailedToLoadNormal;
                    ResetToolbox(false);
                }
                else
                {
                    errorState = ToolboxErrorState.FailedToLoadBoth;
                    BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(207, ex, null));
                    CreateNewDefaultToolbox();
                    ResetToolbox(false);
                }
            }
        }
        else
        {
            CreateNewDefaultToolbox();
            ResetToolbox(false);
        }

        // Make certains the initial alpha order is done correctly (no user interaction)
        if (EnforceAlphabeticalOrder) {
            foreach (ToolboxCategory category in Categories) {
                category.Items.Sort(comparer);
            }
        }
        UpdateToolbox();
    }

    /// <summary>
    /// Saves the user-defined toolbox to the given path, creating its directory if needed.
    /// </summary>
    public void Save(string path)
    {
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }
        if (Directory.Exists(Path.GetDirectoryName(path)))
        {
            using (XmlTextWriter writer = new XmlTextWriter(path, Encoding.UTF8))
            {
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.Indentation = 4;
                writer.WriteStartDocument();
                writer.WriteStartElement("Toolboxes");
                Save(writer);
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
    }

    /// <summary>
    /// Writes the previous representation of the toolbox to the supplied XmlTextWriter.
    /// </summary>
    public void Save(XmlTextWriter writer)
    {
        writer.WriteStartElement("Assemblies");
        foreach (System.Reflection.Assembly assembly in assemblies)
        {
            writer.WriteStartElement("Assembly");
            writer.WriteElementString("FullName", assembly.FullName);
            writer.WriteElementString("Location", assembly.Location);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        // If the errorState is Failed to load then we want to write the raw xml
        if (errorState == ToolboxErrorState.FailedToLoadBoth || errorState == ToolboxErrorState.FailedToLoadNormal)
        {
            writer.WriteStartElement("Toolbox");
            WritePsuedoRaw(writer, toolboxRawXml);
            writer.WriteEndElement();
        }
        else
        {
            writer.WriteStartElement("Toolbox");
            foreach (ToolboxCategory category in categories)
            {
                writer.WriteStartElement("ToolboxCategory");
                writer.WriteAttributeString("Name", category.Name);
                writer.WriteAttributeString("Expanded", category.IsExpanded.ToString());
                foreach (ToolboxItem item in category.Items)
                {
                    writer.WriteStartElement("ToolboxItem", null);
                    writer.WriteAttributeString("Key", item.Key);
                    writer.WriteAttributeString("Name", item.Name);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // If the errorState is Succeded, or failed to load only the user's toolbox, save the default toolbox information to the file.
        if (errorState == ToolboxErrorState.FailedToLoadBoth || (ToolboxErrorState.FailedToLoadDefault == errorState))
        {
            writer.WriteStartElement("DefaultToolbox");
            WritePsuedoRaw(writer, defaultToolboxRawXml);
            writer.WriteEndElement();
        }
        else
        {
            writer.WriteStartElement("DefaultToolbox");
            foreach (ToolboxCategory category in DefaultCategories)
            {
                writer.WriteStartElement("ToolboxCategory");
                writer.WriteAttributeString("Name", category.Name);
                writer.WriteAttributeString("Expanded", category.IsExpanded.ToString());
                foreach (ToolboxItem item in category.Items)
                {
                    writer.WriteStartElement("ToolboxItem", null);
                    writer.WriteAttributeString("Key", item.Key);
                    writer.WriteAttributeString("Name", item.Name);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// This method is used to write raw xml to an XmlTextWriter
    /// </summary>
    /// <param name="writer">The XmlTextWriter to write to.</param>
    /// <param name="rawXml">The string of xml to write to the string.</param>
    private void WritePsuedoRaw(System.Xml.XmlWriter writer, string rawXml)
    {
        // Create a temporary file to hold the raw xml
        string tempFile = Path.GetTempFileName();
        using (XmlTextWriter writetemp = new XmlTextWriter(tempFile, Encoding.UTF8))
        {
            writetemp.WriteStartElement("WrapperNode");
            writetemp.WriteRaw(rawXml);
            writetemp.WriteEndElement();
        }

        // Manually write out the xml to the supplied writer
        using (XmlTextReader reader = new XmlTextReader(tempFile))
        {
            reader.XmlResolver = null;
            while (reader.Read())
            {
                // The synthetic wrapper start tag is skipped so only its children reach the
                // output. Its end tag still gets through the EndElement case, where it closes the
                // element the caller opened around this call.
                if (reader.Name == "WrapperNode")
                {
                    reader.Read();
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Whitespace:
                        {
                            writer.WriteWhitespace(reader.Value);
                            break;
                        }
                    case XmlNodeType.Element:
                        {
                            writer.WriteStartElement(reader.Name);
                            if (reader.HasAttributes)
                            {
                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        writer.WriteAttributeString(reader.Name, reader.Value);
                                    } while (reader.MoveToNextAttribute());
                                    reader.MoveToElement();
                                }
                            }
                            // An empty element has no matching EndElement node, so it is closed
                            // here; otherwise every later node would nest one level too deep.
                            if (reader.IsEmptyElement)
                            {
                                writer.WriteEndElement();
                            }

                            break;
                        }
                    case XmlNodeType.EndElement:
                        {
                            writer.WriteEndElement();
                            break;
                        }
                    case XmlNodeType.Comment:
                        {
                            writer.WriteComment(reader.Value);
                            break;
                        }
                }
            }
        }

        // Clean up all the temporary files created

        try
        {
            File.Delete(tempFile);
        }
        catch (System.Exception ex)
        {
            // If the temporary file cannot be deleted, only an error is shown, because the XML has
            // already been copied to the caller's writer.
            BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(209, ex, tempFile));
        }
    }
	
    /// <summary>
    /// Returns all the category and item data stored in the given path as XMLCategories.
    /// </summary>
    /// <param name="path">The path of the xml file containing the toolbox categories.</param>
    public List<ToolboxXMLCategory> GetXMLCategories(string path)
    {
        List<ToolboxXMLCategory> categories;
        if (File.Exists(path))
        {
            using (XmlTextReader reader = new XmlTextReader(path))
            {
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                categories = GetXMLCategories(reader);
            }
        }
        else
        {
            return null;
        }
        return categories;
    }

    private List<ToolboxXMLCategory> GetXMLCategories(XmlTextReader reader)
    {
        List<ToolboxXMLCategory> categories = new List<ToolboxXMLCategory>();

        // Returns null when the file has no Toolbox element, and an empty list when the element is
        // empty. Load treats both as a toolbox with no categories.
        if (!reader.ReadToFollowing("Toolbox"))
        {
            return null;
        }

        if (!reader.IsEmptyElement)
        {
            reader.ReadStartElement("Toolbox");
            do
            {
                string name = reader.GetAttribute("Name");
                // A category with a missing or non-boolean Expanded attribute makes bool.Parse
                // throw. The whole section then counts as failed to load.
                bool isExpanded = bool.Parse(reader.GetAttribute("Expanded"));
                List<ToolboxXMLItem> items = new List<ToolboxXMLItem>();
                if (!reader.IsEmptyElement)
                {
                    reader.ReadStartElement("ToolboxCategory");
                    do
                    {
                        string key = reader.GetAttribute("Key");
                        string itemName = reader.GetAttribute("Name");
                        // An item without both Key and Name is skipped silently, while the rest of
                        // its category still loads.
                        if (itemName != null && key != null)
                        {
                            items.Add(new ToolboxXMLItem(itemName, key));
                        }
                    } while (reader.ReadToNextSibling("ToolboxItem"));
                }
                categories.Add(new ToolboxXMLCategory(name, isExpanded, items));
            } while (reader.ReadToNextSibling("ToolboxCategory"));
        }

        return categories;
    }

    /// <summary>
    /// Returns the category and item data of the default toolbox stored in the given path as XMLCategories.
    /// </summary>
    /// <param name="path">The path of the xml file containing the toolbox categories.</param>
    public List<ToolboxXMLCategory> GetDefaultXMLCategories(string path)
    {
        List<ToolboxXMLCategory> categories;
        if (File.Exists(path))
        {
            using (XmlTextReader reader = new XmlTextReader(path))
            {
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                categories = GetDefaultXMLCategories(reader);
            }
        }
        else
        {
            return null;
        }
        return categories;
    }

    private List<ToolboxXMLCategory> GetDefaultXMLCategories(XmlTextReader reader)
    {
        List<ToolboxXMLCategory> categories = new List<ToolboxXMLCategory>();
        if (!reader.ReadToFollowing("DefaultToolbox"))
        {
            return null;
        }

        if (!reader.IsEmptyElement)
        {
            reader.ReadStartElement("DefaultToolbox");
            do
            {
                string name = reader.GetAttribute("Name");
                bool isExpanded = bool.Parse(reader.GetAttribute("Expanded"));
                List<ToolboxXMLItem> items = new List<ToolboxXMLItem>();
                if (!reader.IsEmptyElement)
                {
                    reader.ReadStartElement("ToolboxCategory");
                    do
                    {
                        string key = reader.GetAttribute("Key");
                        string itemName = reader.GetAttribute("Name");
                        if (itemName != null && key != null)
                        {
                            items.Add(new ToolboxXMLItem(itemName, key));
                        }
                    } while (reader.ReadToNextSibling("ToolboxItem"));
                }
                categories.Add(new ToolboxXMLCategory(name, isExpanded, items));
            } while (reader.ReadToNextSibling("ToolboxCategory"));
        }

        return categories;
    }

    /// <summary>
    /// Returns an xml node of an XmlTextReader as a string.
    /// </summary>
    /// <param name="path">
    /// The path of the XmlTextReader.
    /// </param>
    /// <param name="nodename">
    /// The node name of the Xml you wish to retrieve.
    /// </param>
    private string GetXmlAsString(string path, string nodename)
    {
        using (XmlTextReader reader = new XmlTextReader(path))
        {
            reader.XmlResolver = null;
            // If the node is absent, ReadToFollowing leaves the reader at the end, and the
            // returned inner XML is empty.
            reader.ReadToFollowing(nodename);
            return reader.ReadInnerXml();
        }
    }

    /// <summary>
    /// Determines if the supplied item exists within the toolbox itself.
    /// </summary>
    /// <param name="item">The item you wish to check the toolbox for.</param>
    /// <returns>True, if the item exists in the toolbox or false otherwise.</returns>
    public bool Contains(ToolboxItem item)
    {
        foreach (ToolboxItem otherItem in Items)
        {
            if (item.Key == otherItem.Key)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Retrieves information about a toolbox item from its key.
    /// </summary>
    /// <param name="key">A key used to identify a toolbox item.</param>    
    /// <returns>A <see cref="ToolboxItemInfo"/> object loaded from the provided key.</returns>
    public ToolboxItemInfo GetItemInfo(string key)
    {
        if (preloadedItems.ContainsKey(key))
        {
            return preloadedItems[key];
        }
        else
        {
            // Only successful lookups are cached; a null result is retried on every call. A key is
            // cached once, and later calls return that same info until RefreshItem reloads it.
            ToolboxItemInfo info = LoadItemInfo(key);
            if (info != null)
            {
                preloadedItems.Add(key, info);
            }
            return info;
        }
    }

    /// <summary>
    /// Refreshes the <see cref="ToolboxItemInfo"/> stored at the specified key.
    /// </summary>
    public void RefreshItem(string key)
    {
        // Refreshing works only for keys that are already cached. An unknown key is reported as an
        // error rather than loaded.
        if (preloadedItems.Remove(key))
        {
            preloadedItems.Add(key, LoadItemInfo(key));
        }
        else
        {
            BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(208, key));
        }
    }

    /// <summary>
    /// Retrieves information about a toolbox item from its key.
    /// </summary>
    /// <param name="key">A key used to identify a toolbox item.</param>
    /// <returns>A <see cref="ToolboxItemInfo"/> object loaded from the provided key.</returns>
    protected abstract ToolboxItemInfo LoadItemInfo(string key);

    /// <summary>
    /// Activates the toolbox item identified by the given key.
    /// </summary>
    /// <param name="key">A key used to identify a toolbox item.</param>
    /// <param name="data">The data associated with the toolbox item.</param>
    public abstract void Activate(string key, object data);

    /// <summary>
    /// Selects the first item in the next category.
    /// </summary>
    public void SelectNextCategory()
    {
        if (this.SelectedItem is ToolboxItem)
        {
            ToolboxItem item = this.SelectedItem as ToolboxItem;
            // Nothing happens when the selection is in the last category or nothing is selected.
            if (Categories[item.Category].Index != Categories.Count - 1)
            {
                SelectedItem = Categories[Categories[item.Category].Index + 1];
            }
        }
        else if (this.SelectedItem is ToolboxCategory)
        {
            if (SelectedItem.Index != Categories.Count - 1)
            {
                SelectedItem = Categories[SelectedItem.Index + 1];
            }
        }
    }

    /// <summary>
    /// Selects the next items (in the order of their addition to the toolbox) if the item is the last in the category.
    /// </summary>
    public void SelectNext()
    {
        if (SelectedItem == null)
        {
            if (Categories.Count > 0)
            {
                SelectedItem = Categories[0];
            }
        }
        else if (this.SelectedItem is ToolboxItem)
        {
            ToolboxItem item = this.SelectedItem as ToolboxItem;
            if (this.SelectedItem.Index != Categories[item.Category].Items.Count - 1)
            {
                SelectedItem = Categories[item.Category].Items[SelectedItem.Index + 1];
            } else if (Categories[item.Category].Index != Categories.Count - 1)
            {
                SelectedItem = Categories[Categories[item.Category].Index + 1];
            }
        }
        else if (this.SelectedItem is ToolboxCategory)
        {
            ToolboxCategory category = this.SelectedItem as ToolboxCategory;
            // Items of a collapsed category are skipped, so keyboard navigation only lands on
            // visible elements.
            if (category.Items.Count > 0 && category.IsExpanded)
            {
                SelectedItem = category.Items[0];
            }
            else
            {
                if (this.SelectedItem.Index != Categories.Count - 1)
                {
                    SelectedItem = Categories[this.SelectedItem.Index + 1];
                }
            }
        }
    }

    /// <summary>
    /// Selects the previous item (in the addition order of the items to the toolbox) if the user is at the first item in a category.
    /// </summary>
    public void SelectPrevious()
    {
        if (SelectedItem == null)
        {
            if (Categories.Count > 0)
            {
                SelectedItem = Categories[0];
            }
        }
        else
        {
            if (this.SelectedItem is ToolboxItem)
            {
                ToolboxItem item = this.SelectedItem as ToolboxItem;
                // From the first item, the selection moves up to the category's header; from the
                // first category, it stays where it is.
                if (this.SelectedItem.Index != 0)
                {
                    SelectedItem = Categories[item.Category].Items[this.SelectedItem.Index - 1];
                }
                else
                {
                    SelectedItem = Categories[item.Category];
                }
            }
            else if (this.SelectedItem is ToolboxCategory)
            {
                ToolboxCategory category = this.SelectedItem as ToolboxCategory;
                if (category.Index != 0)
                {
                    ToolboxCategory previousCategory = Categories[category.Index - 1];
                    if (previousCategory.Items.Count > 0 && previousCategory.IsExpanded)
                    {
                        SelectedItem = previousCategory.Items[previousCategory.Items.Count - 1];
                    }
                    else
                    {
                        SelectedItem = previousCategory;
                    }
                }
                // otherwise SelectedItem remains the current item.
            }
        }
    }

    /// <summary>
    /// Selects the first item in the toolbox (i.e. the first child of the first category)
    /// </summary>
    public void SelectFirst()
    {
        if (SelectedItem == null)
        {
            for (int i = 0; i < Categories.Count; i++)
            {
                if (Categories[i].Items.Count > 0)
                {
                    SelectedItem = Categories[i].Items[0];
                    break;
                }
            }
        }
        else if (SelectedItem is ToolboxItem)
        {
            ToolboxItem item = this.SelectedItem as ToolboxItem;
            SelectedItem = Categories[item.Category].Items[0];
        }
        else if (SelectedItem is ToolboxCategory)
        {
            ToolboxCategory category = this.SelectedItem as ToolboxCategory;
            if (category.Items.Count > 0)
            {
                SelectedItem = category.Items[0];
            }
        }
    }

    /// <summary>
    /// Selects the last item in the toolbox.
    /// </summary>
    public void SelectLast()
    {
        if (SelectedItem == null)
        {
            for (int i = Categories.Count - 1; i >= 0; --i)
            {
                if (Categories[i].Items.Count > 0)
                {
                    SelectedItem = Categories[i].Items[Categories[i].Items.Count - 1];
                    break;
                }
            }
        }
        else if (SelectedItem is ToolboxItem)
        {
            ToolboxItem item = this.SelectedItem as ToolboxItem;
            SelectedItem = Categories[item.Category].Items[Categories[item.Category].Items.Count - 1];
        }
        else if (SelectedItem is ToolboxCategory)
        {
            ToolboxCategory category = this.SelectedItem as ToolboxCategory;
            if (category.Items.Count > 0)
            {
                SelectedItem = category.Items[category.Items.Count - 1];
            }
        }
    }


    /// <summary>
    /// Scrolls a toolbox item into the view.
    /// </summary>
    public void ScrollItemIntoView(IToolboxElement item)
    {
        if (item != null)
        {
            // The element's location is converted through screen coordinates into this control's
            // client space, because the container scrolls in those coordinates.
            Rectangle itemLocation = new Rectangle(this.PointToClient(item.Parent.PointToScreen(item.Location)), item.Size);
            this.ToolboxContainer.ScrollIntoView(itemLocation);
        }
    }

    /// <summary>
    /// Determines if the supplied key is considered an input key.
    /// </summary>
    protected override bool IsInputKey(Keys key)
    {
        // Up and Down are claimed as input keys so the arrows move the toolbox selection instead
        // of moving focus to the next control.
        if ((key == Keys.Up) || (key == Keys.Down))
        {
            return true;
        }

        return base.IsInputKey(key);
    }

    /// <summary>
    /// Paints the background of the toolbox.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
        // A zero-height toolbox, which has no categories, paints no background.
        if (Size.Height != 0)
        {
            pevent.Graphics.FillRectangle(SystemBrushes.Control, new Rectangle(new System.Drawing.Point(0, 0), Size));
        }
    }

    /// <summary>
    /// Returns a string containing the number of categories and items, both in the collections and among the child controls.
    /// </summary>
    public override string ToString()
    {
        int itemControls = 0;
        int categoryControls = 0;

        foreach (Control control in Controls)
        {
            if (control is ToolboxItem)
            {
                itemControls++;
            }
            if (control is ToolboxCategory)
            {
                categoryControls++;
            }
        }
        return string.Format("Toolbox, Categories: {0}, Control Categories: {1}, Items: {2}, Control Items: {3}.", this.Categories.Count, categoryControls, this.Items.Count, itemControls);
    }

    /// <summary>
    /// WARNING: DO NOT USE THIS METHOD UNLESS YOU HAVE A VERY GOOD REASON FOR CLEARING THE XMLERROR STATE.
    /// If the toolbox.xml failed to load, then this method clears any error saying that it failed to load.
    /// </summary>
    protected void ClearErrorState()
    {
        // This is the mirror of SetCurrentToolboxAsDefaultToolbox: the normal section is treated
        // as valid again, but a failed default section keeps its raw write-back.
        if (errorState == ToolboxErrorState.FailedToLoadBoth || errorState == ToolboxErrorState.FailedToLoadDefault)
        {
            errorState = ToolboxErrorState.FailedToLoadDefault;
        }
        else
        {
            errorState = ToolboxErrorState.NoErrors;
        }
    }

    /// <summary>
    /// Adds a category to the default category set.
    /// </summary>
    protected void AddDefaultCategory(string name)
    {
        if (!defaultCategories.ContainsKey(name))
        {
            ToolboxCategory category = new ToolboxCategory(this, name);
            defaultCategories.Add(category);
        }
    }

    /// <summary>
    /// Removes a category from the default category set.
    /// </summary>
    protected void RemoveDefaultCategory(string name)
    {
        if (defaultCategories[name] != null)
        {
            if (defaultCategories[name].Items.Count > 0)
            {
                while (defaultCategories[name].Items.Count > 0)
                {
                    RemoveFromDefault(defaultCategories[name].Items[0]);
                }
            }
            defaultCategories.Remove(defaultCategories[name]);
        }
    }

    /// <summary>
    /// Adds an item to the default toolbox.  A default toolbox item is loaded when the user
    /// chooses to reset his toolbox.  If a call to this method adds the first item to a category, that 
    /// category is added to the Toolbox.xml.
    /// </summary>
    protected void AddToDefault(ToolboxItem item)
    {
        if (!defaultCategories.ContainsKey(item.Category))
        {
            AddDefaultCategory(item.Category);
        }
        defaultCategories[item.Category].Items.Add(item);
        defaultCategories[item.Category].UpdateSize();
    }

    /// <summary>
    /// Removes an item from the default toolbox.
    /// </summary>
    protected bool RemoveFromDefault(ToolboxItem item)
    {
        try
        {

            bool removed = defaultCategories[item.Category].Items.Remove(item);
            defaultCategories[item.Category].UpdateSize();
            return removed;
        }
        catch (System.Exception ex)
        {
            BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(210, ex, item.Name, item.Key));
            return false;
        }
    }

    private void ResetToolbox(bool checkWithUser)
    {
        DialogResult result = DialogResult.Yes;
        if (checkWithUser)
        {
            result = RtlMessageBox.Show(FindForm(), ToolboxResources.ResetPrompt, ToolboxResources.Toolbox, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2, 0);
        }
        if (result == DialogResult.Yes)
        {
            // The control is hidden while it is cleared and refilled, so the per-item add and
            // layout work is not shown step by step.
            this.Visible = false;
            ClearToolbox();
            foreach (ToolboxCategory category in DefaultCategories)
            {
                AddCategory(category.Name);
                foreach (ToolboxItem item in category.Items)
                {
                    // Each default item is copied into a new control, so the live toolbox and the
                    // default set never share a ToolboxItem. Removing or renaming one does not
                    // affect the other.
                    ToolboxItem temp = new ToolboxItem(this, item.Name, item.Category, item.Key, item.ToolTipText, item.Image, item.Data);
                    Add(temp);
                }
                categories[category.Name].IsExpanded = category.IsExpanded;
            }

            // Sort the items if they are to be alphabetical.
            if (EnforceAlphabeticalOrder) {
                foreach (ToolboxCategory category in Categories) {
                    category.Items.Sort(comparer);
                }
            }
            // If we want to maintain a custom order for the categories, then we sort the categories.
            if (categoryOrder != null) {
                Categories.Sort(CompareCategoryByOrder);
            }

            UpdateToolbox();
            this.Visible = true;
        }
    }

    /// <summary>
    /// The flag is set from the element that changed when editing begins. When editing ends, every
    /// element is checked again, so another element still in edit mode keeps menus and hot keys
    /// disabled.
    /// </summary>
    private void UpdateIsItemBeingEdited(IToolboxElement toolboxItem) {
        if (toolboxItem.Editing) {
            IsItemBeingEdited = true;
        } else {
            IsItemBeingEdited = false;
            foreach (ToolboxCategory category in Categories) {
                IsItemBeingEdited |= category.Editing;
            }
            foreach (ToolboxItem item in Items) {
                IsItemBeingEdited |= item.Editing;
            }
        }
    }

    /// <summary>
    /// Creates a new default toolbox from the assemblies loaded in the toolbox.  The items added
    /// to the default toolbox are those that are considered 'useful' as specified by <see cref="IsItemAllowed"/>.
    /// <remarks>
    /// If the user has not configured the toolbox (through a call to <see cref="ChooseItems"/>, this is
    /// the default toolbox that will appear when the toolbox is first used.
    /// </remarks>
    /// </summary>    
    protected virtual void CreateNewDefaultToolbox()
    {
        defaultCategories.Clear();
        // Every type in every loaded assembly is offered to IsItemAllowed. By default all of them
        // are, so only types with item info become items.
        foreach (System.Reflection.Assembly assembly in assemblies)
        {
            foreach (System.Type type in assembly.GetTypes())
            {
                if (IsItemAllowed(type.AssemblyQualifiedName))
                {
                    ToolboxItemInfo itemInfo = GetItemInfo(type.AssemblyQualifiedName);
                    if (itemInfo != null)
                    {
                        ToolboxItem item = new ToolboxItem(this, itemInfo.Name, itemInfo.Category, type.AssemblyQualifiedName, itemInfo.Description, itemInfo.Image, itemInfo.Data);
                        AddToDefault(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a bool indicating whether the item supplied produces a 'useful' item to be shown in the toolbox.
    /// </summary>
    public virtual bool IsItemAllowed(string key)
    {
        return true;
    }

    /// <summary>
    /// Loads the ChooseItemsDialog and loads the assemblies and items that have 
    /// been checked.
    /// <remarks>
    /// This method may cause the toolbox to enter an error state.  If you are confident, you can
    /// manually clear the error state with a call to <see cref="ClearErrorState"/>.
    /// </remarks>
    /// </summary>
    public virtual void ChooseItems()
    {
        ChooseItemsDialog dialog = new ChooseItemsDialog(this);
        dialog.RightToLeftLayout = true;
        dialog.RightToLeft = RightToLeft;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            ClearErrorState();
            this.assemblies.Clear();
            assemblies.AddRange(dialog.Assemblies);
            foreach (Pair<ToolboxItem, bool> result in dialog.GetToolboxItems())
            {
                bool selected = result.Second;
                // Items are matched by reference, so dialog results that are new objects are added
                // even when an item with the same key is already present.
                if (Items.Contains(result.First))
                {
                    if (!selected)
                    {
                        Remove(result.First);
                    }
                }
                else if (selected)
                {
                    Add(result.First);
                }
            }
            // If we need to sort the items, then we do it when the items are chosen.
            if (EnforceAlphabeticalOrder) {
                foreach (ToolboxCategory category in Categories) {
                    category.Items.Sort(comparer);
                }
            }

            UpdateToolbox();
        }
    }

    private void ContextMenu_Clicked(object sender, CommandClickedArgs args)
    {
        switch (args.Command.ID)
        {
            case "Toolbox.Cut":
                (SelectedItem as ToolboxItem).Cut();
                break;
            case "Toolbox.Copy":
                (SelectedItem as ToolboxItem).Copy();
                break;
            case "Toolbox.Paste":
                (SelectedItem as ToolboxItem).Paste();
                break;
            case "Toolbox.Delete":
                if (SelectedItem is ToolboxItem)
                {
                    (SelectedItem as ToolboxItem).Delete();
                }
                else if (SelectedItem is ToolboxCategory)
                {
                    BaseProject.CommandManager["Toolbox.DeleteTab"].Click(this);
                }
                break;
            case "Toolbox.Rename":
                if (SelectedItem is ToolboxItem)
                {
                    (SelectedItem as ToolboxItem).Rename();
                }
                else if (SelectedItem is ToolboxCategory)
                {
                    (SelectedItem as ToolboxCategory).Rename();
                }
                break;
            case "Toolbox.ChooseItems":
                ChooseItems();
                break;
            case "Toolbox.SortItemsAlphabetically":
                SortItemsAlphabetically();
                break;
            case "Toolbox.SetToolboxAsDefault":
                SetCurrentToolboxAsDefaultToolbox();
                break;
            case "Toolbox.ResetToolbox":
                ResetToolbox();
                break;
            case "Toolbox.AddTab":
                // A new category starts with an empty name and goes straight into rename. If a
                // category with an empty name already exists, AddCategory adds nothing and that
                // existing one is renamed instead.
                AddCategory("");
                ScrollItemIntoView(Categories[""]);
                Categories[""].Rename();
                break;
            case "Toolbox.DeleteTab":
                {
                    // The next category is selected before deletion, so the selection does not
                    // point at a removed control. When the deleted category is the last one, the
                    // selection stays on it until RemoveCategory clears it.
                    ToolboxCategory deletionCategory = SelectedItem as ToolboxCategory;
                    SelectNextCategory();
                    RemoveCategory(deletionCategory.Name);
                    break;
                }
            case "Toolbox.RenameTab":
                (SelectedItem as ToolboxCategory).Rename();
                break;
            case "Toolbox.MoveUp":
                SelectedItem.MoveUp();
                break;
            case "Toolbox.MoveDown":
                SelectedItem.MoveDown();
                break;
        }
    }

    private void ContextMenu_Update(object source, Command e)
    {
        if (IsItemBeingEdited) {
            e.Enabled = false;
            return;
        }
        switch (e.ID)
        {
            case "Toolbox.Cut":
                e.Enabled = SelectedItem is ToolboxItem;
                break;
            case "Toolbox.Copy":
                e.Enabled = SelectedItem is ToolboxItem;
                break;
            case "Toolbox.Paste":
                e.Enabled = SelectedItem is ToolboxItem && (SelectedItem as ToolboxItem).CanPaste();
                break;
            case "Toolbox.Delete":
                e.Enabled = SelectedItem != null;
                break;
            case "Toolbox.Rename":
                e.Enabled = SelectedItem is ToolboxItem || SelectedItem is ToolboxCategory;
                break;
            case "Toolbox.ChooseItems":
                e.Enabled = true;
                break;
            case "Toolbox.SortItemsAlphabetically":
                if (EnforceAlphabeticalOrder) {
                    e.Enabled = false;
                    e.Visible = false;
                } else {
                    e.Visible = true;
                    if (SelectedItem != null) {
                        if (GetCategoryOfSelectedItem() != null) {
                            e.Enabled = GetCategoryOfSelectedItem().Items.Count > 1;
                        } else {
                            e.Enabled = false;
                        }
                    } else {
                        e.Enabled = false;
                    }
                }
                break;
            case "Toolbox.ResetToolbox":
                e.Enabled = true;
                break;
            case "Toolbox.SetToolboxAsDefault":
                e.Visible = AllowUserToConfigureDefaultToolbox;
                e.Enabled = true;
                break;
            case "Toolbox.AddTab":
                e.Enabled = true;
                break;
            case "Toolbox.DeleteTab":
                e.Enabled = SelectedItem is ToolboxCategory;
                break;
            case "Toolbox.RenameTab":
                e.Enabled = SelectedItem is ToolboxCategory;
                break;
            case "Toolbox.MoveUp":
                e.Enabled = SelectedItem.CanMoveUp();
                break;
            case "Toolbox.MoveDown":
                e.Enabled = SelectedItem.CanMoveDown();
                break;
        }
    }

    private void HotKey_Clicked(object sender, CommandClickedArgs args) {
        switch (args.Command.ID) {
            case "Toolbox.SelectNext":
                SelectNext();
                break;
            case "Toolbox.SelectPrevious":
                SelectPrevious();
                break;
            case "Toolbox.SelectFirst":
                SelectFirst();
                break;
            case "Toolbox.SelectLast":
                SelectLast();
                break;
            case "Toolbox.Activate":
                if (SelectedItem is ToolboxItem) {
                    ToolboxItem itemToActivate = SelectedItem as ToolboxItem;
                    Activate(itemToActivate.Key, itemToActivate.Data);
                } else if (SelectedItem is ToolboxCategory) {
                    ToolboxCategory categoryToActivate = SelectedItem as ToolboxCategory;
                    categoryToActivate.IsExpanded = !categoryToActivate.IsExpanded;
                }
                break;
        }
    }

    private void HotKey_Update(object source, Command e) {
        if (IsItemBeingEdited) {
            e.Enabled = false;
            return;
        }
        switch (e.ID) {
            case "Toolbox.SelectNext":
                e.Enabled = true;
                break;
            case "Toolbox.SelectPrevious":
                e.Enabled = true;
                break;
            case "Toolbox.SelectFirst":
                e.Enabled = true;
                break;
            case "Toolbox.SelectLast":
                e.Enabled = true;
                break;
            case "Toolbox.Activate":
                e.Enabled = true;
                break;
        }
    }

    private void Item_EditingChanged(object sender, System.EventArgs e) {
        UpdateIsItemBeingEdited(sender as IToolboxElement);
    }

    private void Category_MouseWheel(object sender, MouseEventArgs e) {
        OnMouseWheel(e);
    }

    /// <summary>
    /// Items store their category by name, so a rename must rewrite each item's Category. Otherwise
    /// the lookups by name in Remove, Insert and the selection methods would fail.
    /// </summary>
    private void Category_NameChanged(object sender, NameChangedEventArgs e) {
        foreach (ToolboxItem item in Items) {
            if (item.Category == e.OldName) {
                item.Category = e.NewName;
            }
        }
    }


    private void Category_EditingChanged(object sender, System.EventArgs e) {
        UpdateIsItemBeingEdited(sender as IToolboxElement);
    }

    private void Tooltip_Popup(object sender, PopupEventArgs e) {
        if (e.AssociatedControl is ToolboxItem) {
            tooltip.ToolTipTitle = (e.AssociatedControl as ToolboxItem).Name;
        }
    }

    private void ToolboxContainer_ViewAreaChanged(object sender, System.EventArgs e)
    {
        // The toolbox always takes the container's visible width, so items fill the view with no
        // horizontal scrolling.
        Width = toolboxContainer.ViewArea.Width;
    }

    /// <summary>
    /// Raises the <see cref="DragDropBegin"/> event.
    /// </summary>
    public void OnDragDropBegin(object sender, EventArgs e)
    {
        if (DragDropBegin != null) DragDropBegin(sender, e);
    }

    /// <summary>
    /// Raises the <see cref="DragDropEnd"/> event.
    /// </summary>
    public void OnDragDropEnd(object sender, EventArgs e)
    {
        if (DragDropEnd != null) DragDropEnd(sender, e);
    }

    /// <summary>
    /// Overridden to unregister the Toolbox Guid when the control is disposed.
    /// </summary>
    protected override void Dispose(bool disposing) {
        BaseProject.ResourceManager.UnregisterExternalResource(ToolboxResourcesGuid);
        base.Dispose(disposing);
    }

    /// <summary>
    /// Determines whether a specified key should be processed as a key command by the
    /// <see cref="Toolbox"/>.
    /// </summary>
    public bool ProcessCommandKey(Keys keydata)
    {
        bool handled = false;
        Command command = null;
        switch (keydata) {
            case Keys.Control | Keys.X:
                command = BaseProject.CommandManager["Toolbox.Cut"];
                break;
            case Keys.Control | Keys.C:
                command = BaseProject.CommandManager["Toolbox.Copy"];
                break;
            case Keys.Control | Keys.V:
                command = BaseProject.CommandManager["Toolbox.Paste"];
                break;
            case Keys.Delete:
                command = BaseProject.CommandManager["Toolbox.Delete"];
                break;
            case Keys.Up:
                command = BaseProject.CommandManager["Toolbox.SelectPrevious"];
                break;
            case Keys.Down:
                command = BaseProject.CommandManager["Toolbox.SelectNext"];
                break;
            case Keys.Home:
                command = BaseProject.CommandManager["Toolbox.SelectFirst"];
                break;
            case Keys.End:
                command = BaseProject.CommandManager["Toolbox.SelectLast"];
                break;
            case Keys.Enter:
                command = BaseProject.CommandManager["Toolbox.Activate"];
                break;
        }

        // Any mapped key counts as handled, even when its command is disabled. This keeps keys
        // like Delete or the arrows from reaching other handlers while the toolbox has focus.
        if (command != null) {
            // The command is refreshed first, so its Enabled state reflects the current selection
            // and edit mode and not a stale menu update.
            command.RequestUpdate(this);
            if (command.Enabled == true) {
                command.Click(this);
            }

            handled = true;
        }
        return handled;
    }
        
    #region CategoryEvents

    /// <summary>
    /// Any change the user makes to items or categories after loading marks the normal toolbox as
    /// valid again, so Save serializes it instead of the raw XML.
    /// </summary>
    private void Items_ItemAdded(object sender, NoisyList<ToolboxItem>.ItemAddedEventArgs e) {
        if (!initializing) {
            ClearErrorState();
        }
    }

    private void Items_ItemInserted(object sender, NoisyList<ToolboxItem>.ItemInsertedEventArgs e) {
        if (!initializing) {
            ClearErrorState();
        }
    }

    private void Items_ItemRemoved(object sender, NoisyList<ToolboxItem>.ItemRemovedEventArgs e) {
        if (!initializing) {
            ClearErrorState();
        }
    }

    private void Categories_ContentsChanged(object sender, System.EventArgs e) {
        if (!initializing) {
            ClearErrorState();
        }
    }

    /// <summary>
    /// Each category's item list is hooked when the category enters the collection and unhooked
    /// when it leaves, so item-level edits clear the error state only for live categories.
    /// </summary>
    private void Categories_ItemAdded(object sender, Obnevio.Collections.NoisyList<ToolboxCategory>.ItemAddedEventArgs e) {
        e.Item.Items.ItemAdded += Items_ItemAdded;
        e.Item.Items.ItemInserted += Items_ItemInserted;
        e.Item.Items.ItemRemoved += Items_ItemRemoved; 
    }

    private void Categories_ItemInserted(object sender, Obnevio.Collections.NoisyList<ToolboxCategory>.ItemInsertedEventArgs e) {
        e.Item.Items.ItemAdded += Items_ItemAdded;
        e.Item.Items.ItemInserted += Items_ItemInserted;
        e.Item.Items.ItemRemoved += Items_ItemRemoved; 
    }

    private void Categories_ItemRemoved(object sender, Obnevio.Collections.NoisyList<ToolboxCategory>.ItemRemovedEventArgs e) {
        e.Item.Items.ItemAdded -= Items_ItemAdded;
        e.Item.Items.ItemInserted -= Items_ItemInserted;
        e.Item.Items.ItemRemoved -= Items_ItemRemoved; 
    }

    private void Categories_ItemsCleared(object sender, Obnevio.Collections.NoisyList<ToolboxCategory>.ItemsClearedEventArgs e) {
        foreach (ToolboxCategory category in e.Collection) {
            category.Items.ItemAdded -= Items_ItemAdded;
            category.Items.ItemInserted -= Items_ItemInserted;
            category.Items.ItemRemoved -= Items_ItemRemoved;
        }
    }
    #endregion CategoryEvents

    private void InitializeComponent() {
        SuspendLayout();
        ResumeLayout(false);
    }
}
