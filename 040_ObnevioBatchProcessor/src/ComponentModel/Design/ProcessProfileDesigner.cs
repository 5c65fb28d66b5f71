using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Collections;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project.Design;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// This is the main designer for the ProcessProfile components.  There can be many patterns of profile definitions; this designer
    /// is responsible for taking the factory information about the processes, generating a context menu with the supported
    /// process items.
    /// </summary>
    public class ProcessProfileDesigner
      : BPTypedItemDesigner<ProcessProfile>, ICompositeItemDesigner
    {

        #region ICompositeItemDesigner Members

        #region ICompositeItemDesigner Members

        /// <summary>
        /// Occurs when a new ISessionItem is added.
        /// </summary>
        /// <param name="child"></param>
        public virtual void OnChildAdded(ISessionItem child)
        {
        }

        /// <summary>
        /// Occurs when a ISessionItem is removed.
        /// </summary>
        /// <param name="child"></param>
        /// <param name="previousIndex"></param>
        public virtual void OnChildRemoved(ISessionItem child, int previousIndex)
        {
        }

        /// <summary>
        /// Occurs when a movement of a ISessionItem has transpired.
        /// </summary>
        /// <param name="child"></param>
        /// <param name="previousIndex"></param>
        public virtual void OnChildMoved(ISessionItem child, int previousIndex)
        {
        }

        public virtual void OnChildMoved(ISessionItem child, ISessionItem previousParent, int previousIndex)
        {
        }

        #endregion

        #endregion

        /// <summary>
        /// The menu is rebuilt every time, because the process list and enabled state can change.
        /// </summary>
        protected override bool CacheContextMenu
        {
            get { return false; }
        }

        /// <summary>
        /// Adds a submenu listing the processes that can be added to the profile.
        /// </summary>
        /// <param name="menu"></param>
        protected override void OnBeforeGenerateContextMenuStrip(LfMenu menu)
        {
            //Have to store a command that creates the choice dynamically since at this stage since we don't have easy access to the Command, 
            //and we also need a shared place to do clean up.
            LfMenu subMenu = new LfMenu();
            // If the AddProcess command is not registered, no add submenu is added.
            CommandChoice prc = BaseProject.CommandManager["Action.AddProcess"] as CommandChoice;
            if (prc != null)
            {
                LfMenuItem addMenuItem = new LfMenuItem();
                addMenuItem.Name = prc.DisplayName;
                addMenuItem.Menu = subMenu;

                // Enabled state is refreshed before copying, so the menu item reflects the current
                // command state.
                prc.RequestUpdate(this, null, CommandSource.Unknown); //refresh the menu's enabled status
                addMenuItem.Enabled = prc.Enabled;

                //root item holding the process factory
                ProcessProfilesRoot profCollection = (ProcessProfilesRoot)((ISessionItem)this.Item).Parent.Parent;
                if (profCollection != null)
                {
                    IProcessFactory factory = profCollection.Factory;
                    //list of processes....
                    var procs = DesignUtils.ProcessListAlphaSorted(factory);
                    foreach (Obnevio.Collections.Display<Type> dispCls in procs)
                    {
                        ProcessSupportAttribute prOp = AttributeHelper.GetAttribute<ProcessSupportAttribute>(dispCls.Value);
                        
                        // Processes without the attribute are allowed; those marking RunProfile
                        // false are left out.
                        if (prOp == null || prOp.RunProfile)
                        {
                            LfMenuItem item1 = new LfMenuItem(prc, dispCls.Value, "&" + dispCls.DisplayValue);
                            BitmapAttribute ba = null;
                            //get image
                            object[] attrs = dispCls.Value.GetCustomAttributes(typeof(BitmapAttribute), true);
                            if (attrs != null && attrs.Length > 0)
                                ba = (BitmapAttribute)attrs[0];
                            if (ba != null)
                                item1.CustomImage = ba.Image;

                            // Choices grows each time the menu opens, since nothing here clears
                            // it.
                            prc.Choices.Add(dispCls.Value); //store the object
                            subMenu.Items.Add(item1);
                        }
                    }

                    //add the menu at the beginning
                    menu.Items.Insert(0, addMenuItem);
                    // Add submenu goes first, then a separator, before the base designer adds its
                    // items.
                    menu.Items.InsertSeparator(1);
                }
            }

            base.OnBeforeGenerateContextMenuStrip(menu);
        }

        protected override bool OnDeleteItem(DeleteItemOptions deleteOptions)
        {
            //remove this item from its parent
            ProcessProfilesBase parent = ((ISessionItem)Item).Parent as ProcessProfilesBase;
            if (parent != null)
            {
                // Removing through the collection fires OnItemRemoved before the base delete runs.
                parent.Remove(Item);
            }

            return base.OnDeleteItem(deleteOptions);
        }

        protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            // Only processes can be pasted into a profile, and the same RunProfile rule as the
            // menu applies.
            if (sessionItemType == SessionItemType.Process)
            {
                //check if this process is paste-able under a process profile
                ProcessSupportAttribute attr =
                    AttributeHelper.GetAttribute<ProcessSupportAttribute>(clipboardItem);
                if (attr == null || attr.RunProfile)
                {
                    return base.CanPasteItem(sessionItemType, clipboardItem);
                }
            }
            return false;
        }

        protected override void OnLostSelection(ISessionItem newSelectedItem, SelectItemOptions selectOptions)
        {
            base.OnLostSelection(newSelectedItem, selectOptions);
            // Save out the properties
            BPManager.Instance.PropertyViewer.Save();

        }

    }
}
