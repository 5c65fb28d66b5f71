/*
 * Translates keyboard input and context-menu activity for a toolbox control into operations on its
 * selected member. ProcessKey maps a key code to an edit, clipboard, expand/collapse, scrolling or
 * navigation action and returns whether it consumed the key. OnShowContextMenu builds tables of
 * visibility, enabled state and text for each command. It bases them on the kind of member under
 * the menu and on the toolbox's item and category permissions, and ApplyStates then pushes them
 * onto the menu tree by item name. OnContextMenuItemClicked later receives the clicked item's
 * name, records the command and invokes the matching operation, so menu item names must equal the
 * ID constants.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Project.Feedback;

namespace Obnevio.UI.Toolbox2
{
	/// <summary>
	/// Includes helper methods for toolbox-related commands.
	/// </summary>
	public static class ToolboxCommandHelper
	{
		#region CommandIDs

		/// <summary>
		/// Each value is compared against ToolStripItem.Name, both when states are applied and when
		/// a click is dispatched, so a menu entry whose Name differs from its constant is neither
		/// updated nor handled.
		/// </summary>
		public const string ActivateID = "uxActivate";
		public const string CutID = "uxCut";
		public const string CopyID = "uxCopy";
		public const string PasteID = "uxPaste";
		public const string DeleteID = "uxDelete";
		public const string RenameID = "uxRename";
		public const string MoveUpID = "uxMoveUp";
		public const string MoveDownID = "uxMoveDown";
		public const string AddCategoryID = "uxAddCategory";
		public const string DeleteCategoryID = "uxDeleteCategory";
		public const string RenameCategoryID = "uxRenameCategory";
		public const string ExpandCollapseID = "uxExpandCollapse";
		public const string SortItemsID = "uxSortItems";
		/// <summary>
		/// Separators carry IDs as well, so each one can be shown, hidden, enabled or disabled per
		/// member kind in the same tables as the commands around it.
		/// </summary>
		public const string FirstSeparatorID = "uxSeparator0";
		public const string SecondSeparatorID = "uxSeparator1";
		public const string ThirdSeparatorID = "uxSeparator2";
		public const string FourthSeparatorID = "uxSeparator3";
		public const string FifthSeparatorID = "uxSeparator4";
		public const string ToolboxMenuID = "uxToolboxMenu";
		/// <summary>
		/// ToolboxAddCategoryID, ToolboxSortID, ToolboxSeparatorID and ToolboxResetID are the only
		/// IDs given states when the menu opens with no member under it.
		/// </summary>
		public const string ToolboxAddCategoryID = "uxToolboxAddCategory";
		public const string ToolboxSortID = "uxToolboxSort";
		public const string ToolboxSeparatorID = "uxToolboxSeparator";
		public const string ToolboxResetID = "uxToolboxReset";

		#endregion

		#region Keyboard shortcuts

		/// <summary>
		/// Performs keyboard command processing.
		/// </summary>
		public static bool ProcessKey(Toolbox toolbox, Keys keyData)
		{
			// Get the selected member.
			IToolboxMember member = toolbox.SelectedMember;

			// If nothing is selected, select the first member.
			if (member == null)
			{
				// Selecting the first member lets the cases below act on something, but member can
				// still be null afterwards, so isEditing and the cases below test for null before
				// using it.
				toolbox.SelectedMember = toolbox.Navigator.GetAbsoluteFirst();
				member = toolbox.SelectedMember;
			}

			// Check if the selected member is being edited.
			bool isEditing = member != null && member.IsEditing;

			// Each case returns true when it consumes the key; a break, or leaving the switch,
			// ends in return false. Most cases act only when isEditing is false and otherwise
			// break, so the key is reported as unhandled during an edit.
			switch (keyData)
			{

				// Activates the selected item.
				case Keys.Return:
					// Return is always consumed: while editing it ends the edit with
					// EndEdit(false), the counterpart to Escape's EndEdit(true), otherwise it
					// activates an item; with a category selected it does nothing but still
					// returns true.
					if (isEditing)
					{
						// End edit mode.
						member.EndEdit(false);
					}
					else if (member is IToolboxItem)
					{
						// Activate the selected item.
						((IToolboxItem)member).Activate();
					}
					return true;

				// Collapses/expands the selected category.
				case Keys.Space:
					// The is test already rejects a null member, so member.IsEditing is safe to
					// read here; when an item is selected the case breaks and Space is left
					// unhandled.
					if (member is IToolboxCategory && !member.IsEditing)
					{
						// Switch the IsExpanded property.
						((IToolboxCategory)member).IsExpanded = !((IToolboxCategory)member).IsExpanded;
						return true;
					}
					break;

				// Cancels any edit operation.
				case Keys.Escape:
					// Escape is consumed whether or not an edit was active; when editing, the edit
					// is cancelled first and a category whose Name is then null or empty is
					// deleted.
					if (isEditing)
					{
						member.EndEdit(true);

						// If this was just an added category, delete it again.
						if (member is IToolboxCategory && string.IsNullOrEmpty(member.Name))
							toolbox.Delete((IToolboxCategory)member, false);
					}
					return true;

				// Shows the context menu.
				case Keys.Apps:
					if (!isEditing)
					{
						// The menu is anchored at the centre of the selected member, or at the
						// centre of the control when nothing is selected; e.g. Bounds X=10,
						// Width=100 gives x = 10 + 100/2 = 60.
						int x = toolbox.Width / 2, y = toolbox.Height / 2;
						if (member != null)
						{
							x = member.Bounds.X + (member.Bounds.Width / 2);
							y = member.Bounds.Y + (member.Bounds.Height / 2);
						}
						toolbox.ShowContextMenu(member, x, y);
						return true;
					}
					break;

				// Deletes the selected item or category.
				case Keys.Delete:
					if (!isEditing)
					{
						// Delete, F2, cut, copy and paste report the key as handled whenever no
						// edit is active, even when the member refuses the operation, so these
						// keys are not passed on.
						if (member != null && member.CanDelete)
							member.Delete();
						return true;
					}
					break;

				// Switches to edit mode for the selected item or category.
				case Keys.F2:
					if (!isEditing)
					{
						if (member != null && member.CanRename)
							member.BeginEdit();
						return true;
					}
					break;

				// Cuts the selected item.
				case (Keys.X | Keys.Control):
					if (!isEditing)
					{
						if (member is IToolboxItem && ((IToolboxItem)member).CanCut)
							((IToolboxItem)member).Cut();
						return true;
					}
					break;

				// Copies the selected item.
				case (Keys.C | Keys.Control):
					if (!isEditing)
					{
						if (member is IToolboxItem && ((IToolboxItem)member).CanCopy)
							((IToolboxItem)member).Copy();
						return true;
					}
					break;

				// Pastes the data in the clipboard.
				case (Keys.V | Keys.Control):
					if (!isEditing)
					{
						// Paste works on items and categories alike through IToolboxMember,
						// whereas cut and copy require an IToolboxItem.
						if (member != null && member.CanPaste)
							member.Paste();
						return true;
					}
					break;

				// Collapses the selected category now.
				case Keys.Left:
					if (!isEditing)
					{
						// Left and Right change IsExpanded only when collapsing is allowed and the
						// state actually differs, yet they are consumed in every non-editing case,
						// including when an item is selected.
						if (toolbox.Settings.AllowCategoriesToCollapse && member is IToolboxCategory &&
							((IToolboxCategory)member).IsExpanded)
							((IToolboxCategory)member).IsExpanded = false;
						return true;
					}
					break;

				// Expands the selected category now.
				case Keys.Right:
					if (!isEditing)
					{
						if (toolbox.Settings.AllowCategoriesToCollapse && member is IToolboxCategory &&
							!((IToolboxCategory)member).IsExpanded)
							((IToolboxCategory)member).IsExpanded = true;
						return true;
					}
					break;

				// Handles page up key.
				case Keys.PageUp:
					// The page keys scroll by one LargeChange without changing the selection and
					// are handled even while a member is being edited.
					toolbox.ScrollBar.Scroll(-toolbox.ScrollBar.LargeChange);
					return true;

				// Handles page down key.
				case Keys.PageDown:
					toolbox.ScrollBar.Scroll(toolbox.ScrollBar.LargeChange);
					return true;

				// Selects the previous visible member.
				case Keys.Up:
					if (!isEditing)
					{
						// In auto-collapse mode, Up from a category jumps to the last item of the
						// previous category; in every other situation it takes GetPrevious(false).
						if (toolbox.AutoCollapseMode && toolbox.SelectedMember is IToolboxCategory)
							toolbox.SelectedMember = toolbox.Navigator.GetPreviousCategoryLastItem();
						else
							toolbox.SelectedMember = toolbox.Navigator.GetPrevious(false);
						return true;
					}
					break;

				// Selects the next visible member.
				case Keys.Down:
					if (!isEditing)
					{
						toolbox.SelectedMember = toolbox.Navigator.GetNext(false);
						return true;
					}
					break;

				// Selects the previous category.
				case (Keys.Control | Keys.Space | Keys.MButton | Keys.RButton):
					// The label's flags add up to the same value as Keys.Control | Keys.Up (Space
					// plus MButton plus RButton), so this handles Ctrl+Up; in auto-collapse mode
					// it behaves exactly like plain Up, otherwise it always goes to the previous
					// category's last item.
					if (!isEditing)
					{
						if (toolbox.AutoCollapseMode)
						{
							if (toolbox.SelectedMember is IToolboxCategory)
								toolbox.SelectedMember = toolbox.Navigator.GetPreviousCategoryLastItem();
							else
								toolbox.SelectedMember = toolbox.Navigator.GetPrevious(false);
						}
						else toolbox.SelectedMember = toolbox.Navigator.GetPreviousCategoryLastItem();
						return true;
					}
					break;

				// Selects the next category.
				case (Keys.Control | Keys.Space | Keys.Back):
					// The label equals Keys.Control | Keys.Down (Space plus Back); in
					// auto-collapse mode it moves with GetNext(false) like plain Down, otherwise
					// to the first item of the next category.
					if (!isEditing)
					{
						if (toolbox.AutoCollapseMode)
							toolbox.SelectedMember = toolbox.Navigator.GetNext(false);
						else
							toolbox.SelectedMember = toolbox.Navigator.GetNextCategoryFirstItem();
						return true;
					}
					break;

				// Selects the first member in the current category.
				case (Keys.Home):
					if (!isEditing)
					{
						// Home and End stay within the current category, while their Ctrl variants
						// below go to the absolute first and last members.
						toolbox.SelectedMember = toolbox.Navigator.GetFirstItemInCategory();
						return true;
					}
					break;

				// Selects the first member of the list.
				case (Keys.Control | Keys.Space | Keys.MButton):
					// The label's flags equal Keys.Control | Keys.Home (Space plus MButton).
					if (!isEditing)
					{
						toolbox.SelectedMember = toolbox.Navigator.GetAbsoluteFirst();
						return true;
					}
					break;

				// Selects the last member in the current category.
				case (Keys.End):
					if (!isEditing)
					{
						toolbox.SelectedMember = toolbox.Navigator.GetLastItemInCategory();
						return true;
					}
					break;

				// Selects the last member of the list.
				case (Keys.Control | Keys.Space | Keys.RButton | Keys.LButton):
					// The label's flags equal Keys.Control | Keys.End (Space plus RButton plus
					// LButton).
					if (!isEditing)
					{
						toolbox.SelectedMember = toolbox.Navigator.GetAbsoluteLast();
						return true;
					}
					break;

				// Selects the next member.
				case Keys.Tab:
					// Tab follows Settings.TabHandling: Ignore breaks unhandled, Categorized
					// cycles within the category, NoWrapping steps with GetNext(false), and any
					// other value uses GetNext(true).
					if (toolbox.Settings.TabHandling != ToolboxTabHandling.Ignore)
					{
						if (toolbox.Settings.TabHandling == ToolboxTabHandling.Categorized)
						{
							toolbox.SelectedMember = toolbox.Navigator.GetNextWithinCategory();
							return true;
						}
						else if (toolbox.Settings.TabHandling == ToolboxTabHandling.NoWrapping)
						{
							IToolboxMember next = toolbox.Navigator.GetNext(false);
							// When the navigator returns the member already selected, the
							// selection is cleared and execution leaves the switch, so the method
							// returns false; e.g. if next equals SelectedMember, Tab ends up
							// unhandled with nothing selected.
							if (next == toolbox.SelectedMember)
								toolbox.SelectedMember = null;
							else
							{
								toolbox.SelectedMember = next;
								return true;
							}
						}
						else
						{
							toolbox.SelectedMember = toolbox.Navigator.GetNext(true);
							return true;
						}
					}
					break;

				// Selects the previous member.
				case (Keys.Shift | Keys.LButton | Keys.Back):
					// As with forward Tab, the Categorized branch and the default branch for the
					// backward combination return true, so the key is reported as handled after
					// the selection moves.
					if (toolbox.Settings.TabHandling != ToolboxTabHandling.Ignore)
					{
						// The label's flags equal Keys.Shift | Keys.Tab (LButton plus Back), so
						// this is Shift+Tab; it mirrors the forward case using the Previous
						// navigator calls.
						if (toolbox.Settings.TabHandling == ToolboxTabHandling.Categorized)
						{
							toolbox.SelectedMember = toolbox.Navigator.GetPreviousWithinCategory();
							return true;
						}
						else if (toolbox.Settings.TabHandling == ToolboxTabHandling.NoWrapping)
						{
							// If the navigator yields the current member, the selection is cleared
							// and false is returned, exactly as in the NoWrapping branch of
							// forward Tab.
							IToolboxMember next = toolbox.Navigator.GetPrevious(false);
							if (next == toolbox.SelectedMember)
								toolbox.SelectedMember = null;
							else
							{
								toolbox.SelectedMember = next;
								return true;
							}
						}
						else
						{
							toolbox.SelectedMember = toolbox.Navigator.GetPrevious(true);
							return true;
						}
					}
					break;
			}

			// If we received no return at this point, the key was not handled.
			return false;
		}

		#endregion

		#region Context menu handling

		/// <summary>
		/// Called before the context menu is shown.
		/// </summary>
		public static bool OnShowContextMenu(Toolbox toolbox, IToolboxMember member, ContextMenuStrip contextMenu)
		{
			// Calculate whether or not reset is enabled.
			bool resetVisible = toolbox.CategorySettings.AllowCreation || toolbox.CategorySettings.AllowDeletion ||
				toolbox.CategorySettings.AllowRenaming || toolbox.CategorySettings.AllowReordering ||
				toolbox.ItemSettings.AllowCreation || toolbox.ItemSettings.AllowDeletion ||
				toolbox.ItemSettings.AllowRenaming || toolbox.ItemSettings.AllowReordering;

			// Dictionaries to map the command IDs to the visible and enabled states.
			Dictionary<string, bool> visibleState = new Dictionary<string, bool>();
			// resetVisible feeds only ToolboxResetID's enabled state, while that entry itself is
			// always visible; it is true when any one of the eight category or item permissions is
			// on.
			Dictionary<string, bool> enabledState = new Dictionary<string, bool>();
			// The three tables are keyed by the ID constants, and Dictionary.Add throws on a
			// repeated key, so each branch may add a given ID at most once.
			Dictionary<string, string> itemText = new Dictionary<string, string>();

			// If it's an item, here's how the context menu should look...
			if (member is IToolboxItem)
			{
				// For an item, category management and sort entries are hidden and disabled, while
				// clipboard, delete, rename and move entries are shown by ItemSettings and enabled
				// by the item's own Can flags.
				IToolboxItem item = (IToolboxItem)member;

				// General items
				visibleState.Add(ActivateID, true);
				visibleState.Add(ExpandCollapseID, false);

				// Standard items
				visibleState.Add(FirstSeparatorID, true);
				// Cut is offered only when items may be both reordered and deleted, and Paste when
				// items may be created or cut; e.g. AllowCreation false with AllowReordering and
				// AllowDeletion true shows Cut and Paste but hides Copy.
				visibleState.Add(CutID, toolbox.ItemSettings.AllowReordering && toolbox.ItemSettings.AllowDeletion);
				visibleState.Add(CopyID, toolbox.ItemSettings.AllowCreation);
				visibleState.Add(PasteID, toolbox.ItemSettings.AllowCreation || (toolbox.ItemSettings.AllowReordering && toolbox.ItemSettings.AllowDeletion));
				visibleState.Add(DeleteID, toolbox.ItemSettings.AllowDeletion);
				visibleState.Add(RenameID, toolbox.ItemSettings.AllowRenaming);

				// Category management
				visibleState.Add(SecondSeparatorID, false);
				visibleState.Add(AddCategoryID, false);
				visibleState.Add(DeleteCategoryID, false);
				visibleState.Add(RenameCategoryID, false);

				// Move up/down
				visibleState.Add(ThirdSeparatorID, toolbox.ItemSettings.AllowReordering);
				visibleState.Add(MoveUpID, toolbox.ItemSettings.AllowReordering);
				visibleState.Add(MoveDownID, toolbox.ItemSettings.AllowReordering);

				// Sort
				visibleState.Add(FourthSeparatorID, false);
				visibleState.Add(SortItemsID, false);

				// Toolbox options
				visibleState.Add(FifthSeparatorID, true);
                visibleState.Add(ToolboxMenuID, true);
                visibleState.Add(ToolboxAddCategoryID, toolbox.CategorySettings.AllowCreation);
				visibleState.Add(ToolboxSortID, toolbox.ItemSettings.AllowReordering);
				visibleState.Add(ToolboxSeparatorID, toolbox.CategorySettings.AllowCreation || toolbox.ItemSettings.AllowReordering);
				visibleState.Add(ToolboxResetID, true);

				// General items
				enabledState.Add(ActivateID, toolbox.CanItemsBeActivated);
				enabledState.Add(ExpandCollapseID, false);

				// Standard items
				enabledState.Add(FirstSeparatorID, true);
				enabledState.Add(CutID, item.CanCut);
				enabledState.Add(CopyID, item.CanCopy);
				enabledState.Add(PasteID, item.CanPaste);
				enabledState.Add(DeleteID, item.CanDelete);
				enabledState.Add(RenameID, item.CanRename);

				// Category management
				enabledState.Add(SecondSeparatorID, true);
				enabledState.Add(AddCategoryID, false);
				enabledState.Add(DeleteCategoryID, false);
				enabledState.Add(RenameCategoryID, false);

				// Move up/down
				enabledState.Add(ThirdSeparatorID, true);
				enabledState.Add(MoveUpID, item.CanMoveUp);
				enabledState.Add(MoveDownID, item.CanMoveDown);

				// Sort
				enabledState.Add(FourthSeparatorID, false);
				enabledState.Add(SortItemsID, false);

				// Toolbox options
				enabledState.Add(FifthSeparatorID, false);
				enabledState.Add(ToolboxMenuID, true);
				enabledState.Add(ToolboxAddCategoryID, toolbox.CategorySettings.AllowCreation);
				enabledState.Add(ToolboxSortID, toolbox.ItemSettings.AllowReordering);
				enabledState.Add(ToolboxSeparatorID, true);
				enabledState.Add(ToolboxResetID, resetVisible);

				// Menu item descriptions
				itemText.Add(ToolboxSortID, Resource.Toolbox_SortAll);
			}
			else if (member is IToolboxCategory)
			{
				// For a category, Cut, Copy, Delete and Rename are hidden and only Paste remains
				// among the clipboard commands; category management and moving come from
				// CategorySettings and the category's own flags.
				IToolboxCategory category = (IToolboxCategory)member;

				// General Category
				visibleState.Add(ActivateID, false);
				visibleState.Add(ExpandCollapseID, true);

				// Standard items
				visibleState.Add(FirstSeparatorID, toolbox.ItemSettings.AllowCreation || toolbox.ItemSettings.AllowReordering);
				visibleState.Add(CutID, false);
				visibleState.Add(CopyID, false);
				visibleState.Add(PasteID, toolbox.ItemSettings.AllowCreation || toolbox.ItemSettings.AllowReordering);
				visibleState.Add(DeleteID, false);
				visibleState.Add(RenameID, false);

				// Category management
				visibleState.Add(SecondSeparatorID, toolbox.CategorySettings.AllowCreation || toolbox.CategorySettings.AllowDeletion ||
					toolbox.CategorySettings.AllowRenaming);
				visibleState.Add(AddCategoryID, toolbox.CategorySettings.AllowCreation);
				visibleState.Add(DeleteCategoryID, toolbox.CategorySettings.AllowDeletion);
				visibleState.Add(RenameCategoryID, toolbox.CategorySettings.AllowRenaming);

				// Move up/down
				visibleState.Add(ThirdSeparatorID, toolbox.CategorySettings.AllowReordering);
				visibleState.Add(MoveUpID, toolbox.CategorySettings.AllowReordering);
				visibleState.Add(MoveDownID, toolbox.CategorySettings.AllowReordering);

				// Sort
				visibleState.Add(FourthSeparatorID, toolbox.ItemSettings.AllowReordering);
				visibleState.Add(SortItemsID, toolbox.ItemSettings.AllowReordering);

				// Toolbox options
				visibleState.Add(FifthSeparatorID, true);
                visibleState.Add(ToolboxMenuID, true);
                visibleState.Add(ToolboxAddCategoryID, false);
				visibleState.Add(ToolboxSortID, toolbox.ItemSettings.AllowReordering || toolbox.CategorySettings.AllowReordering);
				visibleState.Add(ToolboxSeparatorID, toolbox.CategorySettings.AllowCreation || toolbox.ItemSettings.AllowReordering);
				visibleState.Add(ToolboxResetID, true);

				// General items
				enabledState.Add(ActivateID, false);
				enabledState.Add(ExpandCollapseID, true);

				// Standard items
				enabledState.Add(FirstSeparatorID, false);
				enabledState.Add(CutID, false);
				enabledState.Add(CopyID, false);
				enabledState.Add(PasteID, category.CanPaste);
				enabledState.Add(DeleteID, false);
				enabledState.Add(RenameID, false);

				// Category management
				enabledState.Add(SecondSeparatorID, true);
				enabledState.Add(AddCategoryID, toolbox.CategorySettings.AllowCreation);
				enabledState.Add(DeleteCategoryID, category.CanDelete);
				enabledState.Add(RenameCategoryID, category.CanRename);

				// Move up/down
				enabledState.Add(ThirdSeparatorID, true);
				enabledState.Add(MoveUpID, category.CanMoveUp);
				enabledState.Add(MoveDownID, category.CanMoveDown);

				// Sort
				enabledState.Add(FourthSeparatorID, true);
				// Sorting a category needs item reordering, at least one item and
				// category.CanSort; e.g. with ItemCount 0 and reordering allowed the entry is
				// visible but disabled.
				enabledState.Add(SortItemsID, toolbox.ItemSettings.AllowReordering && category.ItemCount > 0 && category.CanSort);

				// Toolbox options
				enabledState.Add(FifthSeparatorID, true);
				enabledState.Add(ToolboxMenuID, true);
				enabledState.Add(ToolboxAddCategoryID, toolbox.CategorySettings.AllowCreation);
				enabledState.Add(ToolboxSortID, toolbox.ItemSettings.AllowReordering || toolbox.CategorySettings.AllowReordering);
				enabledState.Add(ToolboxSeparatorID, true);
				enabledState.Add(ToolboxResetID, resetVisible);

				// Menu item descriptions
				itemText.Add(ExpandCollapseID, category.IsExpanded ? Resource.Toolbox_CollapseCategory : Resource.Toolbox_ExpandCategory);
				// The toolbox sort entry is labelled as a full sort when items may be reordered
				// and as a category sort otherwise, which matches the branch
				// OnContextMenuItemClicked runs for ToolboxSortID.
				itemText.Add(ToolboxSortID, toolbox.ItemSettings.AllowReordering ? Resource.Toolbox_SortAll : Resource.Toolbox_SortCategories);
			}
			else
			{
				// General Toolbox

				// Toolbox options
				visibleState.Add(ToolboxAddCategoryID, toolbox.CategorySettings.AllowCreation);
				// With no member, only the toolbox-level IDs are added to the tables; ApplyStates
				// leaves every entry whose name is not in a table as it is.
				visibleState.Add(ToolboxSortID, toolbox.ItemSettings.AllowReordering || toolbox.CategorySettings.AllowReordering);
				visibleState.Add(ToolboxSeparatorID, toolbox.CategorySettings.AllowCreation || toolbox.ItemSettings.AllowReordering);
				visibleState.Add(ToolboxResetID, true);

				// Toolbox options
				enabledState.Add(ToolboxAddCategoryID, toolbox.CategorySettings.AllowCreation);
				// Beyond the permissions, sorting from empty space also requires at least one
				// category; e.g. CategoryCount 0 keeps the entry disabled even when sorting is
				// allowed.
				enabledState.Add(ToolboxSortID, (toolbox.ItemSettings.AllowReordering || toolbox.CategorySettings.AllowReordering) &&
					toolbox.CategoryCount > 0);
				enabledState.Add(ToolboxSeparatorID, true);
				enabledState.Add(ToolboxResetID, resetVisible);
			}

			// Apply to all menu entries.
			ApplyStates(contextMenu.Items, visibleState, enabledState, itemText);

			return true;
		}

		/// <summary>
		/// Called after a context menu item is clicked.
		/// </summary>
		public static void OnContextMenuItemClicked(Toolbox toolbox, IToolboxMember member, string clickedItem)
		{
			// Determines which menu item was clicked and invokes appropriate operations.
			if (ActivateID == clickedItem)
			{
				// Most branches record the command with CommandTracker just before acting and only
				// after the member passes its type or null check, so a click that does not match
				// the member kind is neither logged nor executed.
				if (member is IToolboxItem)
				{
                    CommandTracker.RecordCommand("Toolbox.Activate", "ContextMenu", (string)null);
					((IToolboxItem)member).Activate();
				}
			}
			else if (CutID == clickedItem)
			{
				if (member is IToolboxItem)
				{
                    CommandTracker.RecordCommand("Toolbox.Cut", "ContextMenu", (string)null);
					((IToolboxItem)member).Cut();
				}
			}
			else if (CopyID == clickedItem)
			{
				if (member is IToolboxItem)
				{
                    CommandTracker.RecordCommand("Toolbox.Copy", "ContextMenu", (string)null);
					((IToolboxItem)member).Copy();
				}
			}
			else if (PasteID == clickedItem)
			{
				// Paste, MoveUp and MoveDown accept any non-null member, whether item or category.
				if (member != null)
				{
                    CommandTracker.RecordCommand("Toolbox.Paste", "ContextMenu", (string)null);
					member.Paste();
				}
			}
			else if (DeleteID == clickedItem)
			{
				if (member is IToolboxItem)
				{
                    CommandTracker.RecordCommand("Toolbox.Delete", "ContextMenu", (string)null);
					((IToolboxItem)member).Delete();
				}
			}
			else if (RenameID == clickedItem)
			{
				if (member is IToolboxItem)
				{
                    CommandTracker.RecordCommand("Toolbox.Rename", "ContextMenu", (string)null);
					((IToolboxItem)member).BeginEdit();
				}
			}
			else if (SortItemsID == clickedItem)
			{
                // Sort-items and reset are recorded and executed without a member check;
                // sort-items passes whatever category the navigator returns for the member.
                CommandTracker.RecordCommand("Toolbox.SortCategory", "ContextMenu", (string)null);
				toolbox.SortItems(toolbox.Navigator.GetCategory(member));
			}
			else if (ToolboxSortID == clickedItem)
			{
				// A full Sort takes priority when items may be reordered, otherwise SortCategories
				// runs; with neither permission nothing is recorded or executed.
				if (toolbox.ItemSettings.AllowReordering)
				{
                    CommandTracker.RecordCommand("Toolbox.Sort", "ContextMenu", (string)null);
					toolbox.Sort();
				}
				else if (toolbox.CategorySettings.AllowReordering)
				{
                    CommandTracker.RecordCommand("Toolbox.SortCategories", "ContextMenu", (string)null);
					toolbox.SortCategories();
				}
			}
			else if (ToolboxResetID == clickedItem)
			{
                CommandTracker.RecordCommand("Toolbox.ToolboxReset", "ContextMenu", (string)null);
				toolbox.RestoreDefault(true);
			}
			else if (AddCategoryID == clickedItem || ToolboxAddCategoryID == clickedItem)
			{
                CommandTracker.RecordCommand("Toolbox.AddCategory", "ContextMenu", (string)null);
				IToolboxCategory category = toolbox.Navigator.GetCategory(member);
				// The new category is placed right after the member's category, or at index -1
				// when there is none; e.g. a member in the category with Index 2 puts the new one
				// at 3.
				int index = category != null ? category.Index + 1 : -1;
				IToolboxCategory newCategory = toolbox.AddCategory(Resource.Toolbox_DefaultCategory, index);
				// The scroll position passed is the current scroll Value plus the category's Y,
				// and the height passed adds EmptyBounds height when the category is a
				// ToolboxCategory, so that extra area is included in what is scrolled into view.
				toolbox.ScrollBar.ScrollIntoView(toolbox.ScrollBar.Value + newCategory.Bounds.Y,
					newCategory.Bounds.Height + (newCategory is ToolboxCategory ? ((ToolboxCategory)newCategory).EmptyBounds.Height : 0));
				// Inline editing starts at once; ProcessKey's Escape handling deletes a category
				// whose Name is null or empty after the edit is cancelled.
				newCategory.BeginEdit();
			}
			else if (DeleteCategoryID == clickedItem)
			{
				if (member is IToolboxCategory)
				{
                    CommandTracker.RecordCommand("Toolbox.DeleteCategory", "ContextMenu", (string)null);
                    ((IToolboxCategory)member).Delete();
				}
			}
			else if (RenameCategoryID == clickedItem)
			{
				if (member is IToolboxCategory)
				{
                    CommandTracker.RecordCommand("Toolbox.RenameCategory", "ContextMenu", (string)null);
					((IToolboxCategory)member).BeginEdit();
				}
			}
			else if (MoveUpID == clickedItem)
			{
				if (member != null)
				{
                    CommandTracker.RecordCommand("Toolbox.MoveUp", "ContextMenu", (string)null);
					member.MoveUp();
				}
			}
			else if (MoveDownID == clickedItem)
			{
				if (member != null)
				{
                    CommandTracker.RecordCommand("Toolbox.MoveDown", "ContextMenu", (string)null);
					member.MoveDown();
				}
			}
			else if (ExpandCollapseID == clickedItem && member is IToolboxCategory)
			{
                // The type check sits in the else-if condition itself, so a click on this ID with
                // a non-category member matches no branch and does nothing.
                CommandTracker.RecordCommand("Toolbox.ToggleCollapse", "ContextMenu", (string)null);
				((IToolboxCategory)member).IsExpanded = !((IToolboxCategory)member).IsExpanded;
			}
		}

		#region Helper methods

		/// <summary>
		/// Updates the text of a named context menu item.
		/// </summary>
		public static void UpdateItemText(ContextMenuStrip menu, string itemID, string text)
		{
			// The text changes only when the lookup finds an item; an unknown ID is silently
			// ignored.
			ToolStripItem item = menu.FindItem(itemID);
			if (item != null)
				item.Text = text;
		}

		/// <summary>
		/// Applies the given visibility, enabled states and texts onto
		/// the given menu item collection.
		/// </summary>
		private static void ApplyStates(ToolStripItemCollection items, IDictionary<string, bool> visibleState, IDictionary<string, bool> enabledState,
			IDictionary<string, string> itemText)
		{
			// Process top-level toolbox items.
			foreach (ToolStripItem item in items)
			{
				// Check whether this item should be visible or not and apply it.
				if (visibleState.ContainsKey(item.Name))
					item.Visible = visibleState[item.Name];

				// Check whether this item should be enabled or not and apply it.
				if (enabledState.ContainsKey(item.Name))
					item.Enabled = enabledState[item.Name];

				// Check whether the text of the item should be changed.
				if (itemText.ContainsKey(item.Name))
					item.Text = itemText[item.Name];

				// If the item has child items, invoke this method recursively.
				ToolStripMenuItem menuItem = item as ToolStripMenuItem;
				// Drop-down children are processed with the same tables, so an ID matches at any
				// depth of the menu, and a property is left unchanged for any entry whose Name is
				// absent from that property's table.
				if (menuItem != null && menuItem.HasDropDownItems)
					ApplyStates(menuItem.DropDownItems, visibleState, enabledState, itemText);
			}
		}

		#endregion

		#endregion
    }
}
