/*
 * A batch-processor process proxy that holds a composite identification condition and runs its
 * child processes under it. Conditions are built through TokenConditionFactory, and composite and
 * root conditions are set to conjunctions. The proxy exposes the condition to the rest of the
 * system through IIdentificationCondition and publishes it as a Property element. Its token list
 * is a global "satisfied" token for this process followed by every child's tokens. The nested
 * designer stops conditional processes from being pasted inside one another. It also rebuilds the
 * insert submenu from the parent list's process factory each time the context menu is generated.
 */
using System;

using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel.Conditions;
using System.Collections.ObjectModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.BatchProcessor.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Xml;
using System.Diagnostics;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.QuickFields.ComponentModel;
namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// The two Designer attributes pair ConditionDesigner with the condition edit-control designer
    /// role and ConditionalProcessDesigner with the item designer role.
    /// </summary>
    [SRDisplayName("ConditionalProcessDisplayName")]
    [SRDescription("ConditionalProcessDesc")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("ConditionalIcon")]
    [Designer(typeof(ConditionalProcessProxy.ConditionDesigner), typeof(IConditionExEditControlDesigner))]
    [Designer(typeof(ConditionalProcessProxy.ConditionalProcessDesigner), typeof(BPItemDesigner))]
    [DesignerCategory("preprocess|process|identification")]
    [HelpTopic(Keyword = "Conditional")]
    [ProcessSupport(false, false, SupportLies = false)]
    [LicenseFlag("Document Classification")]
    public class ConditionalProcessProxy : IdentificationProcessProxy, ICompositeProcessProxy, IConditionExFactory, IIdentificationCondition, IHasInstructions
    {
        #region Class Variables

        #region Static Readonly Variables

        /// <summary>
        /// Makes the condition editor group the available condition types into categories.
        /// </summary>
        private class ConditionDesigner : FormattedConditionDesigner { 
            public override bool ShowCategories { 
                get { return true; }
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Passes a fixed identifier string to the base proxy constructor.
        /// </summary>
        public ConditionalProcessProxy() : base("Conditional.BPProcessEx.1")
        {
        }

        /// <summary>
        /// Overrides only to attach the condition editor, edit control and help attributes; both
        /// accessors delegate to the base property unchanged.
        /// </summary>
        [SRDisplayName("ConditionDisplayName")]
        [Sortable(2)]
        [Editor(typeof(ConditionExTypeEditor), typeof(UITypeEditor))]
        [EditControl(typeof(ConditionExEditControl), false, ShowInstructions = false)]
        [HREditPanelHelp("Conditional_Condition_Title", "Conditional_Condition_Text")]
        public override CompositeConditionEx IdentificationCondition
        {
            get
            {
                return base.IdentificationCondition;
            }
            set
            {
                base.IdentificationCondition = value;
            }
        }

        #region IIdentificationCondition Members

        /// <summary>
        /// This IdentificationCondition is shared between Instance and Identification processes.
        /// It's safe to access the explicity interface member from the property.
        /// </summary>
        [Browsable(false)]
        System.Collections.IEnumerable IIdentificationCondition.ConditionNodes
        {
            // When no condition is set, this returns the Conditions of a newly constructed
            // composite rather than null, so callers can enumerate it without a null check.
            get { return (this.IdentificationCondition ?? new CompositeConditionEx()).Conditions; }
        }
        IConditionNode IIdentificationCondition.Condition
        {
            // Returns the base condition directly, so this can be null when no condition has been
            // set.
            get { return base.IdentificationCondition; }
        }
        #endregion

        #region IConditionExFactory Members
        [Browsable(false)]
        IEnumerable<Type> IConditionExFactory.ConditionTypes
        {
            get
            {
                // The editor offers only the common condition types from TokenConditionFactory.
                return BatchProcessor.ComponentModel.Conditions.TokenConditionFactory.CommonConditionTypes();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsConditional
        {
            // ConditionalProcessDesigner reads this flag to block nesting and to route pastes to
            // the parent.
            get { return true; }
        }
        #endregion

        #region Class Methods

        /// <summary>
        /// Returns collection of tokens for conditional process. 
        /// Starts with its own token and then adds those of the child processes.
        /// </summary>
        /// <returns></returns>
        public override ReadOnlyCollection<Token> GetTokens()
        {
            // The token name joins the process name and a resource string; a process named "Check"
            // gets "Check_" followed by that string. Its display name and label are passed
            // separately.
            List<Token> tokensToAdd = new List<Token>();

            string cond_IsSatisifiedToken = string.Format("{0}_{1}", this.Name, Resources.ConditionalIsSatisfiedToken);
            tokensToAdd.Add(new Token(cond_IsSatisifiedToken, TokenType.Global, this, this.Name, Resources.ConditionalIsSatisfiedToken));

            //Add Tokens from the child children.
            foreach (ProcessProxy child in this.ChildProcesses)
            {
                tokensToAdd.AddRange(child.GetTokens());
            }
            return tokensToAdd.AsReadOnly();
        }

        /// <summary>
        /// Stream out proxy to BPD
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Base properties are written first. The IdentificationCondition Property element is
            // always written, and it stays empty when no condition is set.
            base.OnPublishProperties(writer, provider);
            writer.WriteStartElement("Property");
            writer.WriteAttributeString("Name", "IdentificationCondition");
            if (this.IdentificationCondition != null)
            {
                this.IdentificationCondition.Publish(writer, provider);
            }
            writer.WriteEndElement();
        }

        #region IConditionFactory Members

        ConditionEx IConditionExFactory.CreateBlankCondition()
        {
            return TokenConditionFactory.CreateBlankCondition();
        }

        /// <summary>
        /// This method does NOT return a root CompositeCondition, it's the caller's responsibility
        /// to ensure the appropriate call is made.  This condition is also defaulted to be a conjunction
        /// CompositeCondition.
        /// </summary>
        /// <returns></returns>
        CompositeConditionEx IConditionExFactory.CreateCompositeCondition()
        {
            // The factory's composite is switched to a conjunction, so its children are combined
            // with AND until a user changes it.
            CompositeConditionEx condition = TokenConditionFactory.CreateCompositeCondition();
            condition.IsConjunction = true;
            return condition;
        }

        ConditionEx IConditionExFactory.CreateCondition(System.Type conditionType, ConditionEx blankCondition)
        {
            return TokenConditionFactory.CreateCondition(conditionType, blankCondition);
        }


        /// <summary>
        /// This method returns a root CompositeCondition.
        /// </summary>
        /// <returns></returns>
        CompositeConditionEx IConditionExFactory.CreateRootCondition()
        {
            // Root conditions get the same AND default as other composites.
            CompositeConditionEx rootCondition = TokenConditionFactory.CreateRootCondition();
            rootCondition.IsConjunction = true;
            return rootCondition;
        }

        #endregion

        /// <summary>
        /// A conditional process does not stream out a page range.
        /// </summary>
        /// <param name="writer"></param>
        protected override void OnPublishPageRange(XmlWriter writer)
        {
        }

        #endregion

        #region IHasInstructions Members

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Instructions
        {
            get
            {
                return Resources.ConditionalProcess_ConditionEditorInstructions;
            }
        }

        #endregion

        /// <summary>
        /// get the process list that the process belong to
        /// </summary>
        [DesignerVisible(false)]
        [Browsable(false)]
        public ProcessList AvailableProcesses
        {
            get
            {
                // Null when the parent is not a ProcessList, for example when no parent is set.
                return base.Parent as ProcessList;
            }
        }

        /// <summary>
        /// The Child processes of a conditional process.
        /// </summary>
        [DesignerVisible(false)]
        [Browsable(false)]
        public IEnumerable<ProcessProxy> ChildProcesses
        {
            get
            {
                // A new list is built on every read, so changing it has no effect on the tree.
                // Every child must be a ProcessProxy, or the cast throws.
                List<ProcessProxy> processProxies = new List<ProcessProxy>();
                foreach (ISessionItem sessionItem in ((ICompositeTreeItem)this).Children)
                {
                    processProxies.Add((ProcessProxy)sessionItem);
                }
                return processProxies;
            }
        }

        /// <summary>
        /// Conditional proxy Designer.
        /// </summary>
        public class ConditionalProcessDesigner : ProcessDesigner, ICompositeItemDesigner
        {
            protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
            {
                // A conditional process can't be pasted into another conditional process; every
                // other item type is left to the base rules.
                if (clipboardItem is ProcessProxy && (clipboardItem as ProcessProxy).IsConditional)
                {
                    return false;
                }
                return base.CanPasteItem(sessionItemType, clipboardItem);
            }

            protected override bool PasteToParent
            {
                get
                {
                    // When the clipboard holds a conditional process, the paste goes to the parent
                    // list as a sibling instead. That matches the rule in CanPasteItem.
                    if (BPManager.Instance.Clipboard.ClipboardItem is ProcessProxy)
                    {
                        return (BPManager.Instance.Clipboard.ClipboardItem as ProcessProxy).IsConditional;
                    }
                    return base.PasteToParent;
                }
            }

            /// <summary>
            /// Opens the process without the property wizard by default.
            /// </summary>
            protected override bool DefaultToPropertyWizard
            {
                get { return false; }
            }

           

            protected override void OnBeforeGenerateContextMenuStrip(Project.LfMenu menu)
            {
                // The shared command's choices are cleared on every menu build, so they always
                // match the factory of the current parent.
                CommandChoice insertConditionalProcessCommand = Obnevio.Project.BaseProject.CommandManager["Action.InsertConditionalProcess"] as CommandChoice; 

                if (insertConditionalProcessCommand != null)
                {
                    insertConditionalProcessCommand.Choices.Clear();
                    IProcessFactory factory = null;
                    // Only an item whose parent is a ProcessList gets a factory. In the other
                    // branch parent is null, so the insert item is hidden.
                    ProcessList parent = this.Item.Parent as ProcessList;
                    if (parent != null)
                    {
                        factory = parent.Factory;
                    }
                    else
                    {
                        //only allow Insert Conditional Process... commands if not a child
                        foreach (LfMenuItem item in menu.Items)
                        {
                            if (item.ID == "Action.InsertConditionalProcess")
                            {
                                item.Visible = parent != null;
                                break;
                            }
                        }
                    }                    
                    // Without a factory the submenu isn't built, though the base menu is still
                    // generated.
                    if (factory != null)
                    {
                        LfMenu parentMenu = null;
                        foreach (LfMenuItem item in menu.Items)
                        {
                            if (item.ID == "Action.InsertConditionalProcess")
                            {
                                // Each build replaces the insert item's submenu with a new one, so
                                // entries from earlier builds don't pile up.
                                item.Menu = new LfMenu();
                                parentMenu = item.Menu;
                                break;
                            }
                        }
                        if (parentMenu != null)
                        {
                            // Process types come from the factory sorted alphabetically, and
                            // ConditionalProcessProxy is skipped so conditionals can't be nested.
                            // Choices and menu items are added in the same order, one pair per
                            // type. The "&" prefix makes the display name's first letter the menu
                            // accelerator.
                            foreach (Collections.Display<Type> processType in DesignUtils.ProcessListAlphaSorted(factory))
                            {
                                if (!processType.Value.Equals(typeof(ConditionalProcessProxy)))
                                {
                                    LfMenuItem newItem = new LfMenuItem(insertConditionalProcessCommand, processType.Value, "&" + processType.DisplayValue);
                                    BitmapAttribute imageAttribute = null;
                                    // The first BitmapAttribute found, including inherited ones,
                                    // supplies the menu icon. Types without one get no custom
                                    // image.
                                    object[] attributes = processType.Value.GetCustomAttributes(typeof(BitmapAttribute), true);
                                    if (attributes != null && attributes.Length > 0)
                                    {
                                        imageAttribute = (BitmapAttribute)attributes[0];
                                    }
                                    if (imageAttribute != null)
                                    {
                                        newItem.CustomImage = imageAttribute.Image;
                                    }
                                    insertConditionalProcessCommand.Choices.Add(processType.Value);
                                    parentMenu.Items.Add(newItem);
                                }
                            }
                        }
                    }
                }

                // Runs after the insert submenu is prepared, so the base menu generation sees the
                // updated items.
                base.OnBeforeGenerateContextMenuStrip(menu);
            }

            #region IProxyItemDesigner Members
#pragma warning disable 1591
            /// <summary>
            /// Tells the host that this designer supplies its own theme through CustomTheme.
            /// </summary>
            public override bool SupportCustomTheme
            {
                get { return true; }
            }

            /// <summary>
			/// Return this component's theme type
			/// </summary>
			public override BPTheme CustomTheme
			{
				get { return theme; }
			}

            /// <summary>
            /// One static ConfigurationTheme instance is shared by every
            /// ConditionalProcessDesigner.
            /// </summary>
            private static BPTheme theme = new ConfigurationTheme();
#pragma warning restore 1591
			#endregion

        }
    }
}
