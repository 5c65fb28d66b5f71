using System;
using System.Collections.Generic;
using Obnevio.Project;

namespace Obnevio.UI
{
	/// <summary>
	/// Builds an LfMenu from every command carrying m_metadata and keeps it in step as commands are
	/// added or removed. The menu is attached as a main menu, a submenu item or a context menu, one
	/// at a time.
	/// </summary>
	[Obsolete]
	public class AutoMenu
	{
		private string m_metadata;
		private LfMenu m_menu;
		//type of menu that it is
		private bool m_bMainMenu;			//Main menu item
		/// <summary>
		/// Kept so DestroyMenu can find the same main menu again and remove this menu from it.
		/// </summary>
		private string m_strMainMenuID;
		private bool m_bSubMenu;
		/// <summary>
		/// Weak, so this object does not keep the parent menu alive. DestroyMenu only detaches the
		/// item if the parent still exists.
		/// </summary>
		private WeakReference m_MenuParent;	//for when it is a submenu item 
		private LfMenuItem m_subitem;		//for when it is a submenu item 
		private bool m_bContextMenu;		//for when it is a context menu  
		private string m_strContextMenuID;

		public AutoMenu()
		{
			m_menu = null;
			m_metadata = "";
		}
		public AutoMenu(string metadata)
		{
			m_menu = null;
			m_metadata = metadata;
		}
		/// <summary>
		/// Registers the menu by creating it using the main menu id specified
		/// </summary>
		public LfMenu CreateMenu(string mainMenuId, string menuName, int rank)
		{
			// Each Create* call tears down the previous registration first. That way one instance
			// is never registered in two places, and the CommandManager handlers are never
			// subscribed twice.
			DestroyMenu();
			this.ConstructMenu(menuName);
			m_menu.Rank = rank;
			BaseProject.MenuSystem.GetMainMenu(mainMenuId).Menus.Add(m_menu);
			
			m_bMainMenu = true;
			m_bSubMenu = false;
			m_bContextMenu = false;
			m_strMainMenuID = mainMenuId;
			
			return m_menu;
		}
		/// <summary>
		/// Registers the menu by crating it's submenu.  Set the bAddSeperator to true to add a seperator above the new item
		/// </summary>
		public LfMenuItem CreateSubMenu(string menuName, int rank, LfMenu menu, bool bAddSeperator)
		{
			DestroyMenu();
			this.ConstructMenu(menuName);
			m_subitem = new LfMenuItem();
			m_subitem.Menu = m_menu;
			m_subitem.Name = menuName;
			m_subitem.Rank = rank;
			if ( bAddSeperator )
			{
				// An LfMenuItem built without a command serves as the separator.
				menu.Items.Add( new LfMenuItem());
			}
			menu.Items.Add(m_subitem);
			
			m_bMainMenu = false;
			m_bSubMenu = true;
			m_bContextMenu = false;
			m_MenuParent = new WeakReference( menu );

			return m_subitem;
		}
		/// <summary>
		/// Registers the menu by creating it using the ContextMenu name
		/// </summary>
		public LfMenu CreateContextMenu(string contextMenuID)
		{
			DestroyMenu();
			this.ConstructMenu(contextMenuID);
			BaseProject.MenuSystem.AddContextMenu(contextMenuID, m_menu);
			m_strContextMenuID = contextMenuID;
			m_bMainMenu = false;
			m_bSubMenu = false;
			m_bContextMenu = true;

			return m_menu;
		}

		private void ConstructMenu(string menuName)
		{
			// The item order follows the order the command manager returns.
			CommandCollection cmds = BaseProject.CommandManager.GetCommandsWithMetadata(m_metadata);
			m_menu = new LfMenu();
			m_menu.Name = menuName;
			int rank = 0;
			foreach ( Command cmd in cmds )
			{
				LfMenuItem item = new LfMenuItem(cmd);
				//add a hook to the command clicked event
				cmd.Clicked += new CommandClickHandler(cmd_Clicked);
				// A rank gap of more than one inserts a separator. For ranks 1, 2, 5, one
				// separator goes between 2 and 5. Because rank starts at 0, a first command of
				// rank 2 or more also gets a leading separator.
				if ((item.Rank - rank) > 1)
				{
					m_menu.Items.Add(new LfMenuItem());
				}
				m_menu.Items.Add(item);
				rank = item.Rank;
			}
			// Removed again in DestroyMenu. The removal matches because delegates to the same
			// method on the same instance compare equal.
			BaseProject.CommandManager.CommandAdded += new CommandEventHandler(CommandManager_OnCommandAdded);
			BaseProject.CommandManager.CommandRemoved += new CommandEventHandler(CommandManager_OnCommandRemoved);
		}
		/// <summary>
		/// Unregisters and destroys/cleans up the components of this menu
		/// </summary>
		public void DestroyMenu()
		{
			if ( m_menu != null )
			{
				if ( m_bMainMenu )
				{
					//remove it from the main menu
					BaseProject.MenuSystem.GetMainMenu(m_strMainMenuID).Menus.Remove(m_menu);
				}
				else if ( m_bContextMenu )
				{
					//remove it from the context menu
					BaseProject.MenuSystem.RemoveContextMenu( m_strContextMenuID );
				}
				else if ( m_bSubMenu )
				{
					//remove it from the menus list
					if ( m_MenuParent.IsAlive ) 
					{
						((LfMenu)m_MenuParent.Target).Items.Remove(m_subitem);
					}
					m_subitem.Menu = null;
					//dispose of the menu item object
					m_subitem.Dispose();
					m_subitem = null;
				}
				// Unsubscribe before the menu is dropped, so later command changes no longer reach
				// a menu that is gone.
				BaseProject.CommandManager.CommandAdded -= new CommandEventHandler(CommandManager_OnCommandAdded);
				BaseProject.CommandManager.CommandRemoved -= new CommandEventHandler(CommandManager_OnCommandRemoved);
				//remove all the items from the list and detach the event handler from them
				List<LfMenuItem> items = new List<LfMenuItem>();
				foreach ( LfMenuItem item in m_menu.Items )
				{
					items.Add(item);
				}
				foreach ( LfMenuItem item in items )
				{
					item.Command.Clicked -= new CommandClickHandler(cmd_Clicked);
					m_menu.Items.Remove(item);
				}				
				m_menu=null;
			}
		}
		public event CommandClickHandler OnCommandClicked;
		/// <summary>
		/// Handles all the click events for each command
		/// </summary>
		private void cmd_Clicked(Object sender, CommandClickedArgs args)
		{
			if ( OnCommandClicked != null )
			{
				// Raised for a click on any command in this menu, passing the command's own sender
				// and args through.
				OnCommandClicked( sender, args );
			}
		}

		private void CommandManager_OnCommandRemoved(object source, Command e)
		{
			foreach ( LfMenuItem item in m_menu.Items )
			{
				// Matches by ID and removes only the first matching item.
				if ( item.Command.ID == e.ID )
				{
					m_menu.Items.Remove(item);
					e.Clicked -= new CommandClickHandler(cmd_Clicked);
					return;
				}
			}
		}

		private void CommandManager_OnCommandAdded(object source, Command e)
		{
			if ( e.HasMetadata( m_metadata ) )
			{
				// Commands added later are appended at the end, with no rank-based separator.
				m_menu.Items.Add(new LfMenuItem(e));
				e.Clicked += new CommandClickHandler(cmd_Clicked);
			}
		}

		public string Metadata
		{
			get{return this.m_metadata;}
			set{this.m_metadata = value;}
		}

		public LfMenu Menu
		{
			get{return this.m_menu;}
		}
		public LfMenuItem SubMenuItem
		{
			get{return this.m_subitem;}
		}
	}
}
