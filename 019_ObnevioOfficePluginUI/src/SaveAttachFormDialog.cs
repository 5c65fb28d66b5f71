/*
 * Base form for dialogs that browse repository folders through connectors, create folders, log off
 * and detach repositories. It also stores the recent-folder list and the window layout as values
 * under the current user's registry hive. Connectors are kept in a dictionary keyed by repository
 * name, and CurrentConnector is the one the folder operations act on. CurrentPath comes from
 * folderEntry, and allChildItems holds the last folder listing. The controls are passed into each
 * helper as arguments, and the empty ChangeCurrentLocation and FillContentViewer hooks run after
 * logoff and detach.
 */
using Obnevio.LoginWinFormsUserControl;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.UI.Event;
using Obnevio.WebAccess.ClientLib;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OfficeResources = Obnevio.OfficePlugin.Resource.Properties.Resources;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// The helpers work only on the controls handed to them, so one method can serve any form
    /// layout that supplies a ComboBox, FolderViewer or FolderBrowserControl.
    /// </summary>
    public class SaveAttachFormDialog : FormWithLocalizer
    {
        /// <summary>
        /// Indicate whether to overwrite existing value.
        /// </summary>
        public bool AllowOverwrite{ get; set; }

        /// <summary>
        /// Indicate whether to load saved connectors and recent folders.
        /// </summary>
        public bool LoadConnectors { get; set; }

        /// <summary>
        /// Gets or sets the current connector.
        /// </summary>
        /// <value>
        /// The current connector.
        /// </value>
        public IOPConnector CurrentConnector { get; set; }

        /// <summary>
        /// Gets the current path.
        /// </summary>
        /// <value>
        /// The path of folder being displayed.
        /// </value>
        public string CurrentPath
        {
            get
            {
                // With no folderEntry the path is null, so GetCandidateName returns the typed name
                // unchanged.
                if(folderEntry != null)
                {
                    return folderEntry.Path;
                }

                return null;
            }
        }


        protected const string UserAreaName = @"{0EB41B85-BF6A-4fdf-A0D3-B219BF738E75}";
        protected const string MaxDisplayValueName = "Max Display";
        protected const string RecentFolderItemNameFormat = "Item {0}";
        /// <summary>
        /// Keys compare case-insensitively, so "Repo" and "repo" reach the same connector; this
        /// matches the ignore-case comparison used when detaching.
        /// </summary>
        protected Dictionary<string, IOPConnector> connectors = new Dictionary<string, IOPConnector>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Only this field feeds CurrentPath; DoubleClickFolder declares a local of the same name,
        /// which shadows it and leaves the field unchanged.
        /// </summary>
        protected CommonEntry folderEntry;
        /// <summary>
        /// Refilled by DoubleClickFolder with the opened folder's listing and emptied by LogOff.
        /// </summary>
        protected List<CommonEntryItem> allChildItems = new List<CommonEntryItem>();
        protected bool searchResultsNode = false;
        protected static readonly string RecentFolderKeyNamePrefix = @"Software\Obnevio\LFOfficePlugin\Folder MRU\";
        protected static readonly string SettingKeyName = @"Software\Obnevio\LFOfficePlugin\Settings";
        /// <summary>
        /// Static, so every instance shares it; while it is empty, LoadRecentFolders and
        /// SaveRecentFolders return without touching the registry.
        /// </summary>
        protected static string RecentFolderKeyName = string.Empty;

        protected Obnevio.Metadata.UI.ToolTip pathTip;
        /// <summary>
        /// Started by HandleMouseEnter right after the path tooltip is shown, so it must be created
        /// before the mouse can enter the combo box.
        /// </summary>
        protected Timer pathTipTimer;

        private IContainer components;

        /// <summary>
        /// Empty here. LogOff calls it and then FillContentViewer.
        /// DetachRepositoryAfterConfirmation calls it only when the detached repository is the
        /// current connector's.
        /// </summary>
        protected virtual void ChangeCurrentLocation()
        {
        }

        protected virtual void FillContentViewer()
        {
        }

        protected void LoadRecentFolders(ComboBox comboRecent)
        {
            // Reads the values "Item 1" through "Item N", where N is "Max Display". For example,
            // with Max Display 3, a readable Item 1 and Item 3 and no Item 2, the combo ends up
            // with two entries in that order.
            RegistryKey key = null;
            try
            {
                if(string.IsNullOrEmpty(RecentFolderKeyName))
                {
                    return;
                }

                key = Registry.CurrentUser.OpenSubKey(RecentFolderKeyName, false);
                // A missing key returns before Items.Clear, so the combo keeps whatever entries it
                // already had.
                if(key == null)
                {
                    return;
                }

                // The default of 12 applies when "Max Display" is absent; a present value must be
                // stored as an integer for the cast to succeed.
                int maxDisplayValue = 12;
                object maxDisplayObject = key.GetValue(MaxDisplayValueName, null, RegistryValueOptions.None);
                if(maxDisplayObject != null)
                {
                    maxDisplayValue = (int)maxDisplayObject;
                }

                comboRecent.Items.Clear();
                for (int i = 1; i <= maxDisplayValue; i++)
                {
                    string itemName = string.Format(RecentFolderItemNameFormat, i, CultureInfo.InvariantCulture);
                    // Any item for which GetByFullPath yields null is skipped, so gaps in the
                    // numbering do not produce empty rows.
                    var path = ObnevioPath.GetByFullPath((string)key.GetValue(itemName, null, RegistryValueOptions.None));
                    if (path != null)
                    {
                        comboRecent.Items.Add(path);
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including both early returns, and releases the key
                // handle.
                key?.Dispose();
            }
        }

		/// <summary>
        /// Saves the recent folders.
        /// </summary>
        protected void SaveRecentFolders(ComboBox comboRecent)
        {
            // Rewrites the whole list rather than appending. For example, a combo holding A, B, A
            // is stored as Item 1 = A and Item 2 = B.
            RegistryKey key = null;
            try
            {
                if(string.IsNullOrEmpty(RecentFolderKeyName))
                {
                    return;
                }

                // CreateSubKey creates the key when it is missing, so the first save works on a
                // clean profile.
                key = Registry.CurrentUser.CreateSubKey(RecentFolderKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                int maxDisplayValue = 12;
                object maxDisplayObject = key.GetValue(MaxDisplayValueName, null, RegistryValueOptions.None);
                if (maxDisplayObject != null)
                {
                    maxDisplayValue = (int)maxDisplayObject;
                }

                //clear items in the registry.
                for (int i = 1; i <= maxDisplayValue; i++)
                {
                    // throwOnMissingValue is false, so absent slots are ignored. Deleting up to
                    // the old count removes stale entries past the end of a shorter new list.
                    string itemName = string.Format(RecentFolderItemNameFormat, i, CultureInfo.InvariantCulture);
                    key.DeleteValue(itemName, false);
                }

                List<string> paths = new List<string>();
                // Every item must be a ObnevioPath; any other type makes the cast in foreach
                // throw.
                foreach (ObnevioPath rPath in comboRecent.Items)
                {
                    //eliminate dup
                    string path = rPath.ToRegString();
                    // Duplicates are judged by exact, case-sensitive equality of the ToRegString
                    // text, and the first occurrence keeps its position.
                    if (!paths.Contains(path))
                    {
                        paths.Add(path);
                    }
                }

                for (int i = 0; i < paths.Count; ++i)
                {
                    // Numbering starts at 1 to match the read loop in LoadRecentFolders. The count
                    // written is not capped by Max Display, but only the first Max Display items
                    // are read back.
                    string itemName = string.Format(RecentFolderItemNameFormat, i + 1, CultureInfo.InvariantCulture);
                    key.SetValue(itemName, paths[i], RegistryValueKind.String);
                }
            }
            finally
            {
                if(key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Restore form position and column layout.
        /// </summary>
        protected void LoadPositionInfo(string positionValueName, string columnsValueName, FolderViewer foldViewerCtrl, SplitContainer viewSplitContainer)
        {
            // Expects the position value "x,y,width,height,splitter" written by SavePositionInfo,
            // for example "100,50,800,600,250".
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.OpenSubKey(SettingKeyName, false);
                if(key == null)
                {
                    // Without the settings key, the form keeps its designer position and column
                    // layout.
                    return;
                }

                var value = key.GetValue(positionValueName);
                // Only string values are parsed; a value of any other registry type skips straight
                // to the column layout.
                if(value is string)//support only one format
                {
                    var parts = ((string)value).Split(',');
                    bool positionRestored = false;
                    if (parts.Length >= 2
                    && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int x)
                    && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int y))
                    {
                        Point point = new Point(x, y);
                        // A location rejected by IsOnScreen is not applied, which covers a monitor
                        // that has since been removed.
                        if (IsOnScreen(point))
                        {
                            Location = point;
                            positionRestored = true;
                        }
                    }

                    if (!positionRestored)
                    {
                        StartPosition = FormStartPosition.CenterScreen;
                        // Returning here also skips the size, the splitter and the column layout,
                        // so an unusable position restores none of the saved layout.
                        return;
                    }

                    if (parts.Length >= 4
                    && int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int width)
                    && int.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out int height))
                    {
                        Size = new Size(width, height);
                    }
                    else
                    {
                        // A value with only x and y restores the location and then returns, so the
                        // splitter and the column layout are left alone.
                        return;
                    }

                    if (parts.Length >= 5
                    && int.TryParse(parts[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out int centerHorizontalWidth))
                    {
                        viewSplitContainer.SplitterDistance = centerHorizontalWidth;
                    }
                }

                // Using "as" yields null for a non-string value, which is skipped like an empty
                // one.
                string columnLayout = key.GetValue(columnsValueName) as string;
                if (!string.IsNullOrEmpty(columnLayout))
                {
                    foldViewerCtrl.ColumnLayout = columnLayout;
                }
            }
            finally
            {
                key?.Dispose();
            }
        }

        /// <summary>
        /// Save form position and column layout.
        /// </summary>
        protected void SavePositionInfo(string positionValueName, string columnsValueName, FolderViewer foldViewerCtrl, SplitContainer viewSplitContainer)
        {
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.CreateSubKey(SettingKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                // Writes the same five fields in the order LoadPositionInfo parses them, in
                // invariant culture so no locale separators enter the numbers. For example,
                // Location (100,50), Size 800x600 and splitter 250 become "100,50,800,600,250".
                StringBuilder builder = new StringBuilder();
                builder.Append(Location.X.ToString(CultureInfo.InvariantCulture));
                builder.Append(",");
                builder.Append(Location.Y.ToString(CultureInfo.InvariantCulture));
                builder.Append(",");
                builder.Append(Size.Width.ToString(CultureInfo.InvariantCulture));
                builder.Append(",");
                builder.Append(Size.Height.ToString(CultureInfo.InvariantCulture));
                builder.Append(",");
                builder.Append(viewSplitContainer.SplitterDistance.ToString(CultureInfo.InvariantCulture));

                key.SetValue(positionValueName, builder.ToString());
                // A null layout is stored as an empty string, and LoadPositionInfo ignores an
                // empty string.
                key.SetValue(columnsValueName, foldViewerCtrl.ColumnLayout ?? "");
            }
            finally
            {
                if(key != null)
                {
                    key.Close();
                }
            }
        }

        protected void UpdateQuickSearchOptions(IOPConnector connector, ToolStripMenuItem searchText, ToolStripMenuItem searchAnnotations, ToolStripMenuItem searchFields, ToolStripMenuItem searchEntryNames)
        {
            // Each menu item is checked exactly when its flag bit is set. For example, Text|Fields
            // checks the text and field items and unchecks the other two. The connector must be
            // non-null.
            var options = connector.GetOptions().QuickSearchOptions;
            searchText.Checked = (options & QuickSearchOptions.Text) == QuickSearchOptions.Text;
            searchAnnotations.Checked = (options & QuickSearchOptions.Annotation) == QuickSearchOptions.Annotation;
            searchFields.Checked = (options & QuickSearchOptions.Fields) == QuickSearchOptions.Fields;
            searchEntryNames.Checked = (options & QuickSearchOptions.EntryName) == QuickSearchOptions.EntryName;
        }

        protected void SaveQuickSearchOptions(ToolStripMenuItem searchText, ToolStripMenuItem searchAnnotations, ToolStripMenuItem searchFields, ToolStripMenuItem searchEntryNames)
        {
            if(CurrentConnector == null)
            {
                return;
            }

            // Starting from no flags means an unchecked item clears its bit instead of keeping the
            // earlier setting.
            var options = default(QuickSearchOptions);
            if (searchAnnotations.Checked)
            {
                options |= QuickSearchOptions.Annotation;
            }

            if (searchEntryNames.Checked)
            {
                options |= QuickSearchOptions.EntryName;
            }

            if (searchFields.Checked)
            {
                options |= QuickSearchOptions.Fields;
            }

            if (searchText.Checked)
            {
                options |= QuickSearchOptions.Text;
            }

            // The flags are assigned onto the options object returned by GetOptions; nothing is
            // written when no connector is current.
            CurrentConnector.GetOptions().QuickSearchOptions = options;
        }

        protected void ValidateFolderName(object sender, ItemValidationEventArgs args)
        {
            // Handler for NewFolderDialog.ValidateItem: the typed name is replaced by the
            // connector's suggestion for the current folder.
            args.Name = GetCandidateName(args.Name);
        }

        protected string GetCandidateName(string name)
        {
            if (CurrentConnector != null && !string.IsNullOrEmpty(CurrentPath))
            {
                return CurrentConnector.GetSuggestedName(CurrentPath, name);
            }

            return name;
        }

        protected void AddNewFolder(FolderViewer foldViewerCtrl, FolderBrowserControl foldBrsCtrl)
        {
            try
            {
                // The dialog is disposed on every path, and a failure anywhere here is reported
                // through the catch instead of being thrown to the caller.
                using (NewFolderDialog newFolderDialog = new NewFolderDialog())
                {
                    newFolderDialog.ValidateItem += ValidateFolderName;
                    if (newFolderDialog.ShowDialog() == DialogResult.OK)
                    {
                        // create new folder entry
                        CommonEntry parentEntry = new CommonEntry { Path = CurrentPath };

                        // The new folder is always created under CurrentPath, whatever folder is
                        // selected in the tree.
                        CommonEntry newEntry = new CommonEntry();
                        newEntry.EntryType = CommonEntryType.Folder;
                        newEntry.Parent = parentEntry;
                        newEntry.Name = newFolderDialog.FolderName;

                        // ReturnNewId gives the returned entry the Id that GetSingleEntry needs to
                        // fetch the row in the viewer's columns.
                        newEntry = CurrentConnector.CreateEntry(newEntry, CommonCreateEntryOptions.ReturnNewId);

                        // get the folder item view
                        CommonEntryItem folderItem = CurrentConnector.GetSingleEntry(newEntry.Id, foldViewerCtrl.GetColumns());
                        ObnevioPath parent = null;
                        // The tree node to update is the selected tree folder when there is one,
                        // otherwise CurrentPath.
                        if (foldBrsCtrl.SelectedFolder != null)
                        {
                            parent = new ObnevioPath(CurrentConnector.Name, foldBrsCtrl.SelectedFolder.Path);
                        }
                        else
                        {
                            parent = new ObnevioPath(CurrentConnector.Name, CurrentPath);
                        }

                        List<ObnevioEntryItem> itemList = new List<ObnevioEntryItem>();
                        // Converts the fetched row into the tree's item type, tagged with the
                        // connector name as its repository.
                        itemList.Add(new ObnevioEntryItem(CurrentConnector.Name, folderItem.Id, folderItem.DisplayName, folderItem.Path,
                            folderItem.Extension, folderItem.Template, folderItem.IsWeb, folderItem.IsRoot, folderItem.IsShortcut, folderItem.IsFolder,
                            folderItem.IsRecordSeries, folderItem.IsRecordFolder, folderItem.TemplateColor, folderItem.ClassificationLevel, folderItem.VolumeName));

                        // add to the folder tree
                        foldBrsCtrl.AddSubFolders(parent, itemList, false);

                        // add to the file list
                        foldViewerCtrl.AddNewItem(folderItem);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception after CreateEntry leaves the folder created in the repository but
                // not added to the tree or the list.
                LFMessageBoxUtil.ShowException(OfficeResources.ERROR_CAPTAIN, e);
            }
        }

        protected void DoubleClickFolder(FolderViewerEventArgs e, FolderViewer foldViewerCtrl, FolderBrowserControl foldBrsCtrl)
        {
            try
            {
                // Looks the folder up by the clicked item's Id and builds the tree path from the
                // entry's own Path.
                CommonEntry folderEntry = CurrentConnector.GetEntry(e.Item.Id);

                allChildItems.Clear();
                // The listing replaces allChildItems completely, so earlier folders' children do
                // not accumulate.
                allChildItems.AddRange(CurrentConnector.GetEntryListing(e.Item.Id, foldViewerCtrl.GetColumns()));

                ObnevioPath repoPath = new ObnevioPath(CurrentConnector.Name, folderEntry.Path);
                IEnumerable<ObnevioEntryItem> childItems = allChildItems.Select(item => new ObnevioEntryItem(repoPath.Repository, item.Id, item.DisplayName, item.Path,
                    item.Extension, item.Template, item.IsWeb, item.IsRoot, item.IsShortcut, item.IsFolder,
                    item.IsRecordSeries, item.IsRecordFolder, item.TemplateColor, item.ClassificationLevel, item.VolumeName));
                // Replaces the node's children with the fresh listing first, then selects it so
                // the selection lands on an up-to-date node.
                foldBrsCtrl.UpdateSubFolders(repoPath, childItems, false);
                foldBrsCtrl.SelectFolder(repoPath);
            }
            catch (Exception ex)
            {
                LFMessageBoxUtil.ShowException(OfficeResources.ERROR_CAPTAIN, ex);
            }
        }

        protected void LogOff(FolderBrowserControl foldBrsCtrl, IWin32Window owner = null)
        {
            // Does nothing without a connector. Otherwise the cloud sign-out and directory-service
            // sign-out dialogs run first, then the connector logs out and its stored login is
            // deleted. After that the tree is reset to the repository root "\\", the listing is
            // cleared and the hooks run.
            if (CurrentConnector != null)
            {
                TryAcsLogOut(owner);
                TryLfdsLogOut(owner);

                CurrentConnector.LogOut();
                CurrentConnector.RepositoryAdapter.DeleteLogInfo();
                ObnevioPath rootPath = new ObnevioPath(CurrentConnector.Name, "\\");
                foldBrsCtrl.ResetFolders(rootPath);

                allChildItems.Clear();

                ChangeCurrentLocation();
                FillContentViewer();
            }
        }

        private void TryAcsLogOut(IWin32Window owner)
        {
            // The dialog appears only for a non-blank sign-out URL that parses as an absolute URI;
            // a relative or malformed value is skipped silently.
            if (!string.IsNullOrWhiteSpace(CurrentConnector?.RepositoryAdapter?.CloudSignoutUrl)
                && Uri.TryCreate(CurrentConnector.RepositoryAdapter.CloudSignoutUrl, UriKind.Absolute, out Uri uri))
            {
                using (LogOutAcsDialog form = new LogOutAcsDialog(uri))
                {
                    // With an owner the dialog is modal to that window; otherwise ShowDialog uses
                    // the default owner.
                    if (owner != null)
                    {
                        form.ShowDialog(owner);
                    }
                    else
                    {
                        form.ShowDialog();
                    }
                }
            }
        }

        private void TryLfdsLogOut(IWin32Window owner)
        {
            // Requires a non-blank repository name, a non-blank server name and UseLFDS set, all
            // on the current connector's adapter.
            if (!string.IsNullOrWhiteSpace(CurrentConnector?.RepositoryAdapter?.Name)
                && !string.IsNullOrWhiteSpace(CurrentConnector.RepositoryAdapter.ServerName)
                && CurrentConnector.RepositoryAdapter.UseLFDS)
            {
                using (var dialog = new LogOutLfdsDialog(
                    CurrentConnector.RepositoryAdapter.ServerName,
                    CurrentConnector.RepositoryAdapter.Name,
                    CurrentConnector.RepositoryAdapter.Port,
                    CurrentConnector.RepositoryAdapter.IsSecure
                ))
                {
                    if (owner != null)
                    {
                        dialog.ShowDialog(owner);
                    }
                    else
                    {
                        dialog.ShowDialog();
                    }
                }
            }
        }

        protected void HandleMouseEnter(System.Windows.Forms.ToolTip pathTip, ComboBox comboRecent)
        {
            // The pathTip parameter is a System.Windows.Forms.ToolTip and hides the field of the
            // same name within this method.
            if (pathTip != null && !string.IsNullOrEmpty(comboRecent.Text))
            {
                string tipText = comboRecent.Text;
                if(this.RightToLeft == RightToLeft.Yes)
                {
                    // U+202B is the Unicode right-to-left embedding mark, prepended so the path
                    // reads in the right-to-left form's direction.
                    tipText = "\u202B" + tipText;
                }

                using (Graphics graphics = comboRecent.CreateGraphics())
                {
                    // The tip shows only for text too wide for the box. The width is truncated to
                    // int, so a measured 210.7 becomes 210, which exceeds a Width of 200 and shows
                    // the tip.
                    if ((int)graphics.MeasureString(tipText, comboRecent.Font).Width > comboRecent.Width)
                    {
                        pathTip.Show(tipText, comboRecent, 0, 0);
                        pathTipTimer.Start();
                    }
                }
            }
        }

        protected void DetachRepositoryAfterConfirmation(FolderBrowserControl foldBrsCtrl, ComboBox comboRecent)
        {
            try
            {
                // The repository to detach comes from the tree selection, not from
                // CurrentConnector; nothing happens without a selection.
                ObnevioPath currentPath = foldBrsCtrl.SelectedFolder;
                if (currentPath == null)
                {
                    return;
                }

                string repoName = currentPath.Repository;
                if (ShowDetachRepositoryConfirmationDialog(repoName))
                {
                    // The tree nodes are removed even when no connector is registered under that
                    // name, and the recent entries are still cleaned below.
                    foldBrsCtrl.RemoveFolders(currentPath);
                    if (connectors.ContainsKey(repoName))
                    {
                        IOPConnector connector = connectors[repoName];

                        // The connector is unregistered, logged out and disposed before
                        // ChangeCurrentLocation runs and before it leaves the dictionary.
                        App.Instance.UnregisterRepository(connector.RepositoryAdapter);
                        connector.LogOut();
                        connector.Dispose();

                        if (CurrentConnector != null && CurrentConnector.Name == repoName)
                        {
                            ChangeCurrentLocation();
                        }

                        connectors.Remove(repoName);
                    }

                    // Iterating backwards keeps RemoveAt from shifting items that have not been
                    // checked yet.
                    for (int i = comboRecent.Items.Count - 1; i >= 0; i--)
                    {
                        ObnevioPath rPath = comboRecent.Items[i] as ObnevioPath;
                        if (rPath != null && String.Compare(rPath.Repository, repoName, true) == 0)
                        {
                            comboRecent.Items.RemoveAt(i);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one passes no caption to ShowException.
                LFMessageBoxUtil.ShowException(ex);
            }
        }

        [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Justification = "Message formatting handles it")]
        private static bool ShowDetachRepositoryConfirmationDialog(string repoName)
        {
            bool showAndDetach = false;
            using (DontAskmeAgainDialog warn = new DontAskmeAgainDialog(OfficeResources.Detach_Repository, string.Format(OfficeResources.Detach_Repository_Dialog_Message, repoName), MessageBoxIcon.Question, DontAskFlag.YesNo, false))
            {
                warn.ShowDialog();
                showAndDetach = warn.ClickedYes;
            }
            return showAndDetach;
        }

        protected override void Dispose(bool disposing)
        {
            // components is only disposed when disposing is true and it has been created;
            // base.Dispose always runs afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion
    }
}
