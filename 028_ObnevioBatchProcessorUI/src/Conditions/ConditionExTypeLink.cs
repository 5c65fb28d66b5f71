/*
 * Builds and runs a drop-down link that shows the type of one ConditionEx and lets the user
 * replace it with a condition of another type, or pick an index value for indexed types.
 * InitializeMenus reads the factory's condition types and their attributes into tables of names,
 * categories, converters and flags. It builds a menu tree of category submenus and type items,
 * then sorts it with this class as the comparer, using ranks from SortableAttribute. Clicking a
 * leaf type item swaps the condition at the same index inside its parent CompositeConditionEx and
 * hands the new one to the host panel; indexed type items fill their value lists from a
 * TypeConverter when opened. UpdateText draws the caption from the same tables, and
 * OnParentChanged picks up the host panel and triggers the menu build.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.Collections;
using TypeDescriptorContext = Obnevio.Metadata.ComponentModel.TypeDescriptorContext;

namespace Obnevio.BatchProcessor.UI.Conditions
{
    public class ConditionExTypeLink : DropDownLink, IInitialize, IComparer<ToolStripItem>
    {
        /// <summary>
        /// Source of the selectable condition types and of new condition instances; menus are
        /// rebuilt whenever a non-null factory is assigned.
        /// </summary>
        private IConditionExFactory factory;
        private ConditionEx condition;
        /// <summary>
        /// Type of the current condition, used as the key into the lookup tables below; it keeps
        /// its last value when Condition is set to null.
        /// </summary>
        private Type conditionType;
        /// <summary>
        /// Set only in OnParentChanged when the parent is a ConditionExLinkPanel; supplies the
        /// service provider, read-only state and condition list control.
        /// </summary>
        private ConditionExLinkPanel host;

        /// <summary>
        /// Set by Initialize and cleared in Tier1_DropDownOpening; while set, an opened index list
        /// is emptied down to its first item and refilled.
        /// </summary>
        private bool resetLists;

        /// <summary>
        /// The type tables below are keyed by condition type, cleared and refilled by
        /// InitializeMenus; because they use Add, a type listed twice by the factory throws
        /// ArgumentException.
        /// </summary>
        private Dictionary<Type, string> conditionTypeNames = new Dictionary<Type, string>();
        private Dictionary<Type, string> conditionCategoryNames = new Dictionary<Type, string>();
        /// <summary>
        /// Holds the type-level instructions of indexed types whose IndexValue property has its own
        /// InstructionsAttribute, which replaces them in the menu.
        /// </summary>
        private Dictionary<Type, string> conditionTypeInstructions = new Dictionary<Type, string>();
        private Dictionary<Type, TypeConverter> indexValueTypeConverters = new Dictionary<Type, TypeConverter>();
        /// <summary>
        /// Types whose IndexedConditionAttribute reports IsIndexed; their menu items get a value
        /// list instead of acting on click.
        /// </summary>
        private List<Type> indexedTypes = new List<Type>();
        /// <summary>
        /// Types marked with MultipleConditionInstancesAttribute; the comparer keeps their sibling
        /// items in insertion order.
        /// </summary>
        private List<Type> multipleInstanceTypes = new List<Type>();

        /// <summary>
        /// Sort ranks keyed by a type's FullName for type items, or by menu text for category
        /// submenus, so attributes are read once per rebuild.
        /// </summary>
        private Dictionary<string, int> conditionRankCache = new Dictionary<string, int>();

        #region Constructors

        public ConditionExTypeLink()
        {
            Instructions = Resources.ConditionTypeInstructions;
        }

        public ConditionExTypeLink(IConditionExFactory factory) : this()
        {
            // The menus are built once the link has its host panel, see OnParentChanged.
            this.factory = factory;
        }
        #endregion

        #region Public Properties

        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IConditionExFactory Factory
        {
            get
            {
                return factory;
            }
            set
            {
                // InitializeMenus reads host.Provider for multiple-instance types, so the host
                // should already be set when a factory with such types is assigned.
                factory = value;
                if (factory != null)
                {
                    InitializeMenus();
                }
            }
        }

        /// <summary>
        /// True only when the link sits in a host panel that is itself read-only; without a host
        /// the link is editable.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                return (host != null && host.ReadOnly);
            }
        }

        public ConditionEx Condition
        {
            get
            {
                return condition;
            }
            set
            {
                // Assigning the same instance again does nothing, so handlers are never attached
                // twice.
                if (condition != value)
                {
                    if (condition != null)
                    {
                        // Detaching from the old condition stops its later value changes from
                        // rewriting this link's caption.
                        condition.TargetValueChanged -= Condition_TargetValueChanged;
                        condition.IndexValueChanged -= Condition_IndexValueChanged;
                    }

                    condition = value;

                    if (condition != null)
                    {
                        conditionType = condition.GetType();
                        condition.TargetValueChanged += Condition_TargetValueChanged;
                        condition.IndexValueChanged += Condition_IndexValueChanged;

                        // UpdateText indexes the name and category tables by the condition's type,
                        // so InitializeMenus must already have seen that type.
                        UpdateText();
                    }
                }
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Rebuilds only when a factory exists; OnParentChanged calls this once the host panel is
        /// known.
        /// </summary>
        public void RefreshMenus()
        {
            if (factory != null)
            {
                InitializeMenus();
            }
        }

        #endregion

        #region Event Handlers

        void Condition_IndexValueChanged(object sender, ChangedEventArgs<object> e)
        {
            UpdateText();
        }

        void Condition_TargetValueChanged(object sender, ChangedEventArgs<object> e)
        {
            UpdateText();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Sets Text from the current condition: indexed types show their name with the formatted
        /// index value, other types show their name, combined with the category when there is one.
        /// </summary>
        internal void UpdateText()
        {
            // The context carries the condition as its instance so a converter can format the
            // index value against it.
            TypeDescriptorContext context = new TypeDescriptorContext(null, this.condition, null);

            if (indexedTypes.Contains(conditionType))
            {
                // When the IndexValue property of an indexed type has no TypeConverterAttribute,
                // no converter entry is added for that type, so converter stays null.
                indexValueTypeConverters.TryGetValue(conditionType, out TypeConverter converter);
                // Without a converter, or when the converter cannot produce a string, the raw
                // ToString of the value is used, and the Empty resource when the value is null.
                string indexText = condition.IndexValue!= null ? condition.IndexValue.ToString() : Resources.Empty;
                if (converter != null && converter.CanConvertTo(context, typeof(string)))
                {
                    indexText = converter.ConvertToString(context, condition.IndexValue);
                }

                string conditionName = this.conditionTypeNames[conditionType];
                // A condition that describes itself with a non-empty DisplayName overrides the
                // attribute-based type name in the caption.
                if (condition is ICustomValueDescriptor valueDescriptor
                    && !string.IsNullOrEmpty(valueDescriptor.DisplayName))
                {
                    conditionName = valueDescriptor.DisplayName;
                }

                string menuText = string.Format(Resources.ConditionTypeIndexedFormat_NoTarget, conditionName, indexText);

                // The caption is trimmed only when the type has no category; a categorized type
                // keeps the formatted text as is.
                if (string.IsNullOrEmpty(this.conditionCategoryNames[conditionType]))
                {
                    if (!string.IsNullOrEmpty(menuText))
                    {
                        Text = menuText.Trim();
                    }
                }
                else
                {
                    Text = menuText;
                }
            }
            else
            {
                // With no category the bare type name is shown, otherwise both name and category
                // go through the ConditionTypeFormat resource.
                if (string.IsNullOrEmpty(this.conditionCategoryNames[conditionType]))
                {
                    Text = this.conditionTypeNames[conditionType];
                }
                else
                {
                    Text = string.Format(Resources.ConditionTypeFormat, this.conditionTypeNames[conditionType], this.conditionCategoryNames[conditionType]);
                }
            }
        }

        /// <summary>
        /// Clears every table and the drop-down, then walks factory.ConditionTypes and builds one
        /// menu item per type, or one per named instance for multiple-instance types, and finally
        /// sorts the whole tree.
        /// </summary>
        public void InitializeMenus()
        {
            conditionRankCache.Clear();
            conditionTypeNames.Clear();
            conditionCategoryNames.Clear();
            indexedTypes.Clear();
            indexValueTypeConverters.Clear();
            conditionTypeInstructions.Clear();

            DropDownMenu.Items.Clear();

            foreach (Type conditionType in factory.ConditionTypes)
            {
                // The CLR type name is the fallback; DisplayNameAttribute is read without
                // inheritance, unlike the category, instruction and index attributes below.
                string displayName = conditionType.Name;
                object[] attributes = conditionType.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                if (attributes != null && attributes.Length > 0)
                {
                    displayName = ((DisplayNameAttribute)(attributes[0])).DisplayName;
                }
                conditionTypeNames.Add(conditionType, displayName);

                string typeCategory = string.Empty;
                attributes = conditionType.GetCustomAttributes(typeof(CategoryAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    typeCategory = ((CategoryAttribute)(attributes[0])).Category;
                }
                conditionCategoryNames.Add(conditionType, typeCategory);

                string typeInstructions = null;
                string typeSecondaryInstructions = null;
                attributes = conditionType.GetCustomAttributes(typeof(InstructionsAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    typeInstructions = ((InstructionsAttribute)(attributes[0])).Instructions;
                    typeSecondaryInstructions = ((InstructionsAttribute)(attributes[0])).SecondaryInstructions;
                }
                // For an indexed type the IndexValue property is inspected by name; its converter
                // is created from the attribute's type name so it can later supply the standard
                // values and format the caption.
                attributes = conditionType.GetCustomAttributes(typeof(IndexedConditionAttribute), true);
                if (attributes != null && attributes.Length > 0 && ((IndexedConditionAttribute)(attributes[0])).IsIndexed)
                {
                    indexedTypes.Add(conditionType);

                    System.Reflection.PropertyInfo indexProperty = conditionType.GetProperty("IndexValue");
                    attributes = indexProperty.GetCustomAttributes(typeof(TypeConverterAttribute), true);
                    if (attributes != null && attributes.Length > 0)
                    {
                        string converterName = ((TypeConverterAttribute)(attributes[0])).ConverterTypeName;
                        indexValueTypeConverters.Add(conditionType, (TypeConverter)Activator.CreateInstance(TypeGetter.GetType(converterName)));
                    }
                    // Instructions placed on IndexValue replace the type's own instructions in the
                    // value list, after the type-level text is stored in
                    // conditionTypeInstructions.
                    attributes = indexProperty.GetCustomAttributes(typeof(InstructionsAttribute), true);
                    if (attributes != null && attributes.Length > 0)
                    {
                        conditionTypeInstructions.Add(conditionType, typeInstructions);
                        typeInstructions = ((InstructionsAttribute)(attributes[0])).Instructions;
                        typeSecondaryInstructions = ((InstructionsAttribute)(attributes[0])).SecondaryInstructions;
                    }
                }

                // Tracks whether the multiple-instance path produced items; if not, a single item
                // named after the type is created below.
                bool created = false;
                attributes = conditionType.GetCustomAttributes(typeof(MultipleConditionInstancesAttribute), false);
                if (attributes != null && attributes.Length > 0)
                {
                    multipleInstanceTypes.Add(conditionType);

                    string methodName = ((MultipleConditionInstancesAttribute)(attributes[0])).MethodName;
                    // The named method must be public, static and take exactly one
                    // IServiceProvider; any other shape yields null and falls back to one item.
                    System.Reflection.MethodInfo method = conditionType.GetMethod(methodName,
                        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static,
                        null, new Type[] { typeof(IServiceProvider) }, null);
                    if (method != null)
                    {
                        // Each returned entry becomes its own menu item, named by Value and
                        // captioned by DisplayValue, all tagged with the same condition type; a
                        // result that is not a List of Display<string> falls back as well.
                        List<Obnevio.Collections.Display<string>> names = method.Invoke(null, new object[] { host.Provider }) as List<Obnevio.Collections.Display<string>>;
                        if (names != null)
                        {
                            foreach (Obnevio.Collections.Display<string> name in names)
                            {
                                CreateConditionMenuItem(name.Value, name.DisplayValue, conditionType, typeCategory, typeInstructions, typeSecondaryInstructions);
                            }
                            created = true;
                        }
                    }
                }
                if (!created)
                {
                    CreateConditionMenuItem(conditionType.Name, displayName, conditionType, typeCategory, typeInstructions, typeSecondaryInstructions);
                }
            }

            // Sorting runs after all items exist so category submenus can be ranked by their
            // lowest-ranked child.
            SortItems(DropDownMenu.Items);
        }

        /// <summary>
        /// Every item is tagged with its condition type, which ProcessItemClicked and the comparer
        /// read back from Tag.
        /// </summary>
        private void CreateConditionMenuItem(string name, string text, Type type, string category, string instructions, string secondaryInstructions)
        {
            ToolStripMenuItem tier0MenuItem = new ToolStripMenuItem(text);
            tier0MenuItem.Name = name;
            tier0MenuItem.Tag = type;
            InitializeDropDown(tier0MenuItem.DropDown);

            // Indexed items get a dropdown whose first entry is the instruction item;
            // Tier1_DropDownOpening keeps that entry and uses a count of one to see that the list
            // is still unfilled.
            if (indexedTypes.Contains(type))
            {
                tier0MenuItem.DropDownItemClicked += Tier1_DropDownItemClicked;
                tier0MenuItem.DropDownOpening += Tier1_DropDownOpening;
                tier0MenuItem.DropDownClosed += Tier1_DropDownClosed;

                tier0MenuItem.DropDownItems.Add(CreateInstructionMenuItem(instructions, secondaryInstructions));
                tier0MenuItem.DropDown.AutoSize = true;
            }

            AddConditionTypeToDropDown(category, tier0MenuItem);
        }

        /// <summary>
        /// Opening a category submenu makes all its items visible again once a condition is shown.
        /// </summary>
        private void DropDownMenu_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem category = (ToolStripMenuItem)sender;
            if (condition != null)
            {
                foreach (ToolStripItem item in category.DropDownItems)
                {
                    item.Visible = true;
                }
            }
        }

        /// <summary>
        /// Sorts depth first: each submenu is sorted before its parent list, so a submenu's first
        /// item is already its lowest-ranked child when the parent is compared.
        /// </summary>
        private void SortItems(ToolStripItemCollection toolStripItemCollection)
        {
            List<ToolStripItem> toolStripItems = new List<ToolStripItem>(toolStripItemCollection.Count);
            foreach (ToolStripItem itemObj in toolStripItemCollection)
            {
                // Recursively sort menus
                ToolStripMenuItem itemMenu = itemObj as ToolStripMenuItem;
                if (itemMenu != null && itemMenu.DropDownItems.Count > 0)
                {
                    SortItems(itemMenu.DropDownItems);
                }
                toolStripItems.Add(itemObj);
            }

            toolStripItems.Sort(this);

            // The collection is cleared and refilled in sorted order because
            // ToolStripItemCollection has no sort of its own.
            toolStripItemCollection.Clear();
            foreach (ToolStripItem item in toolStripItems)
            {
                toolStripItemCollection.Add(item);
            }
        }

        /// <summary>
        /// This method provides the sorting order for the condition type menu.  -1 is returned if x comes first.  1 is returned if y comes first.
        /// </summary>
        int IComparer<ToolStripItem>.Compare(ToolStripItem x, ToolStripItem y)
        {
            // Header items always sort first.
            if (x is HeaderToolStripMenuItem)
            {
                return -1;
            }
            else if (y is HeaderToolStripMenuItem)
            {
                return 1;
            }

            Type tokenTypeX = x.Tag as Type;
            Type tokenTypeY = y.Tag as Type;

            // Two items of multiple-instance types under the same submenu keep their current
            // order, so instance lists stay in the order the type's method returned them.
            if (multipleInstanceTypes.Contains(tokenTypeX) &&
                multipleInstanceTypes.Contains(tokenTypeY))
            {
                ToolStripMenuItem xMenu = x.OwnerItem as ToolStripMenuItem;
                ToolStripMenuItem yMenu = y.OwnerItem as ToolStripMenuItem;
                if (xMenu != null && xMenu == yMenu)
                {
                    return xMenu.DropDownItems.IndexOf(x).CompareTo(yMenu.DropDownItems.IndexOf(y));
                }
            }

            int rankX = GetConditionRank(x);
            int rankY = GetConditionRank(y);

            return rankX.CompareTo(rankY);
        }

        /// <summary>
        /// A type item's rank comes from its SortableAttribute, or int.MaxValue without one; a
        /// submenu takes the rank of its first child rounded down to a multiple of ten, and a plain
        /// item with no type ranks last.
        /// </summary>
        private int GetConditionRank(ToolStripItem item)
        {
            Type tokenType = item.Tag as Type;
            if (tokenType != null)
            {
                if (!conditionRankCache.ContainsKey(tokenType.FullName))
                {
                    int rank = int.MaxValue;
                    object[] attributes = tokenType.GetCustomAttributes(typeof(SortableAttribute), true);
                    if (attributes != null && attributes.Length > 0)
                    {
                        rank = ((SortableAttribute)attributes[0]).Rank;
                    }
                    conditionRankCache.Add(tokenType.FullName, rank);
                }
                return conditionRankCache[tokenType.FullName];
            }
            else
            {
                if (IsMenu(item))
                {
                    if (!conditionRankCache.ContainsKey(item.Text))
                    {
                        ToolStripMenuItem menuItem = (ToolStripMenuItem)item;
                        // For example, a category whose lowest child has rank 23 gets rank 20, so
                        // it sorts among ranks 20 to 29; a child without a rank gives
                        // int.MaxValue, which rounds to 2147483640.
                        int minRank = GetConditionRank(menuItem.DropDownItems[0]);

                        // Set the minimum rank to a multiple of 10, so all sub-items are grouped
                        minRank = (minRank / 10) * 10;

                        conditionRankCache.Add(item.Text, minRank);
                    }

                    return conditionRankCache[item.Text];
                }
                else
                {
                    return int.MaxValue;
                }
            }
        }

        /// <summary>
        /// Only a menu item that already has dropdown items counts as a submenu here.
        /// </summary>
        private bool IsMenu(ToolStripItem item)
        {
            ToolStripMenuItem menu = item as ToolStripMenuItem;
            return (menu != null && menu.DropDownItems.Count > 0);
        }

        /// <summary>
        /// Uncategorized items go straight into the top-level drop-down with their own Click
        /// handler; categorized items are gathered under one submenu per category name, created on
        /// first use.
        /// </summary>
        private void AddConditionTypeToDropDown(string category, ToolStripMenuItem item)
        {
            if (string.IsNullOrEmpty(category))
            {
                item.Click += item_Click;
                DropDownMenu.Items.Add(item);
            }
            else
            {
                // The category submenu's Name is the category text, which is what ContainsKey
                // looks up.
                if (DropDownMenu.Items.ContainsKey(category))
                {
                    ((ToolStripMenuItem)DropDownMenu.Items[category]).DropDownItems.Add(item);
                }
                else
                {
                    ToolStripMenuItem categoryMenuItem = new ToolStripMenuItem(category);
                    InitializeDropDown(categoryMenuItem.DropDown);
                    categoryMenuItem.Name = category;
                    categoryMenuItem.DropDownItems.Add(item);

                    categoryMenuItem.DropDownOpening += DropDownMenu_DropDownOpening;
                    // Clicks inside a category come through the submenu's DropDownItemClicked
                    // rather than each item's Click.
                    categoryMenuItem.DropDownItemClicked += DropDownMenu_ItemClicked;

                    DropDownMenu.Items.Add(categoryMenuItem);
                }
            }
        }

        void item_Click(object sender, EventArgs e)
        {
            ProcessItemClicked(sender as ToolStripMenuItem);
        }

        /// <summary>
        /// Only leaf items act: indexed type items have a value list and are ignored here, since
        /// their values are handled by Tier1_DropDownItemClicked.
        /// </summary>
        private void ProcessItemClicked(ToolStripMenuItem menuItem)
        {
            if (menuItem != null && !menuItem.HasDropDownItems)
            {
                Type newConditionType = (Type)menuItem.Tag;

                // The new condition is made from a blank condition and put at the old one's index,
                // so its place in the parent composite is kept.
                ConditionEx newCondition = Factory.CreateCondition(newConditionType, Factory.CreateBlankCondition());
                CompositeConditionEx parent = (CompositeConditionEx)condition.Parent;
                int index = parent.IndexOf(condition);

                host.SuspendConditionListEvents();
                parent.Remove(condition);
                parent.Insert(index, newCondition);
                host.ResumeConditionListEvents();

                // Handing the new condition to the host happens after the parent list is back in
                // order.
                host.Condition = newCondition;
            }
        }

        void DropDownMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ProcessItemClicked(e.ClickedItem as ToolStripMenuItem);
        }

        /// <summary>
        /// Picks an index value: for the current single-instance type it just sets IndexValue,
        /// otherwise it builds a new condition of the item's type with that value and swaps it into
        /// the parent.
        /// </summary>
        private void Tier1_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // OwnerItem is either the type item or a category submenu under it; both are tagged
            // with the condition type.
            Type type = (Type)e.ClickedItem.OwnerItem.Tag;

            // Temporarily pause the layout to enhance performance during replacement
            host.RequestSuspendLayout();

            if (type == conditionType && !multipleInstanceTypes.Contains(type))
            {
                // Items tagged with a Type, such as the category submenus, carry no index value;
                // the early return still resumes the layout suspended above.
                if (e.ClickedItem.Tag is Type)
                {
                    // If clicked item is not an index value, do nothing
                    host.RequestResumeLayout();
                    return;
                }

                condition.IndexValue = e.ClickedItem.Tag;
            }
            else
            {
                if (e.ClickedItem.Tag is Type)
                {
                    // If clicked item is not an index value, do nothing
                    host.RequestResumeLayout();
                    return;
                }

                // Switching type, or choosing among multiple-instance items, always replaces the
                // condition instead of changing the current one.
                ConditionEx newCondition = Factory.CreateCondition(type, Factory.CreateBlankCondition());
                newCondition.IndexValue = e.ClickedItem.Tag;

                CompositeConditionEx parent = (CompositeConditionEx)condition.Parent;
                int index = parent.IndexOf(condition);

                host.SuspendConditionListEvents();
                parent.Remove(condition);
                parent.Insert(index, newCondition);
                host.ResumeConditionListEvents();

                host.Condition = newCondition;
            }

            host.RequestResumeLayout();

            // The modified notice and the caption update happen after layout is resumed and
            // whichever branch ran.
            host.NotifyModified("Index");
            UpdateText();
        }

        /// <summary>
        /// Fills a type item's value list on first opening, or again after Initialize, from the
        /// converter's standard values; types without a converter keep only their instruction item.
        /// </summary>
        private void Tier1_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem typeMenuItem = (ToolStripMenuItem)sender;

            if (indexValueTypeConverters.ContainsKey((Type)typeMenuItem.Tag))
            {
                Type type = (Type)typeMenuItem.Tag;
                if (typeMenuItem.DropDownItems.Count == 1 || resetLists)
                {
                    TypeConverter converter = indexValueTypeConverters[type];
                    // The converter's context carries the factory as instance and the host's
                    // provider as its services.
                    TypeDescriptorContext context = new TypeDescriptorContext(null, factory, null);
                    context.ServiceProvider = host.Provider;

                    if (resetLists)
                    {
                        // Keeps only the leading instruction item before refilling, so the list
                        // does not grow on each reset.
                        ToolStripItem constantItem = typeMenuItem.DropDownItems[0];
                        typeMenuItem.DropDownItems.Clear();
                        typeMenuItem.DropDownItems.Add(constantItem);
                    }

                    try
                    {
                        // The wait cursor is restored in the finally block even if
                        // GetStandardValues throws.
                        FindForm().Cursor = Cursors.WaitCursor;

                        TypeConverter.StandardValuesCollection items = converter.GetStandardValues(context);

                        Dictionary<string, List<object>> categorizedItems = new Dictionary<string, List<object>>();
                        foreach (object item in items)
                        {
                            TokenConditionDefinition tokenConditionDefinition = item as TokenConditionDefinition;
                            var linkPanelContainer = this.host.Parent as ConditionExLinkPanelContainer;

                            // Values go into the flat list unless they are
                            // TokenConditionDefinitions with a category and the host sits in a
                            // container with ShowCategories on; those are grouped into one submenu
                            // per category.
                            if (tokenConditionDefinition == null || linkPanelContainer == null || String.IsNullOrEmpty(tokenConditionDefinition.TokenCategory)
                                || !linkPanelContainer.ShowCategories)
                            {
                                ToolStripMenuItem dropDownItem = new ToolStripMenuItem(converter.ConvertToString(item));
                                // The value itself is the item's Tag and becomes the condition's
                                // IndexValue when clicked.
                                dropDownItem.Tag = item;
                                typeMenuItem.DropDownItems.Add(dropDownItem);
                            }
                            else
                            {
                                if (!categorizedItems.ContainsKey(tokenConditionDefinition.TokenCategory))
                                {
                                    categorizedItems.Add(tokenConditionDefinition.TokenCategory, new List<object>());
                                }

                                categorizedItems[tokenConditionDefinition.TokenCategory].Add(item);
                            }
                        }

                        // Category submenus are appended after all flat values; each is tagged
                        // with the type and routes clicks to the same handler, whose Type check
                        // ignores clicks on the submenu itself.
                        foreach (KeyValuePair<string, List<object>> category in categorizedItems)
                        {
                            ToolStripMenuItem categoryItem = new ToolStripMenuItem(category.Key);
                            categoryItem.Tag = typeMenuItem.Tag;
                            categoryItem.DropDownItemClicked += Tier1_DropDownItemClicked;
                            foreach (object item in category.Value)
                            {
                                ToolStripMenuItem dropDownItem = new ToolStripMenuItem(converter.ConvertToString(item));
                                dropDownItem.Tag = item;
                                categoryItem.DropDownItems.Add(dropDownItem);
                            }
                            typeMenuItem.DropDownItems.Add(categoryItem);
                        }
                    }
                    finally
                    {
                        FindForm().Cursor = Cursors.Default;
                    }
                }
                resetLists = false;
            }

            // When the first entry cannot be selected, keyboard focus starts on the first real
            // value instead.
            if (typeMenuItem.DropDownItems.Count > 0 && !typeMenuItem.DropDownItems[0].CanSelect && typeMenuItem.DropDownItems.Count > 1)
            {
                typeMenuItem.DropDownItems[1].Select();
            }
        }

        /// <summary>
        /// For a type not in indexedTypes, removes everything after the first dropdown item when
        /// the list closes.
        /// </summary>
        private void Tier1_DropDownClosed(object sender, EventArgs e)
        {
            ToolStripMenuItem typeMenuItem = (ToolStripMenuItem)sender;
            Type type = (Type)typeMenuItem.Tag;

            if (!indexedTypes.Contains(type))
            {
                int itemCount = typeMenuItem.DropDownItems.Count;
                for (int i = 1; i < itemCount; i++)
                {
                    typeMenuItem.DropDownItems.RemoveAt(1);
                }
            }
        }

        /// <summary>
        /// The link only adopts a ConditionExLinkPanel parent: it shares the panel's context menus
        /// and builds its menus now that host.Provider is reachable.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            if (this.Parent != null && this.Parent is ConditionExLinkPanel)
            {
                host = (ConditionExLinkPanel)Parent;
                ContextMenu = host.ContextMenu;
                ContextMenuStrip = host.ContextMenuStrip;
                RefreshMenus();
            }
        }
        /// <summary>
        /// The provider and value are not used; this only marks the index lists for refilling when
        /// next opened.
        /// </summary>
        public void Initialize(IServiceProvider provider, object value)
        {
            resetLists = true;
        }
        #endregion

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
