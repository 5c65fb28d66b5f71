using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Timers;
using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// The toolbar has two layouts. It shows either the advanced search box or the directory,
    /// document filter and template filter controls, never both. ShowSearchMode switches between
    /// them.
    /// </summary>
    [Sortable(40)]
    internal class CaptureEngineToolbar : BPToolbar
    {
        /// <summary>
        /// This is the index of the first search item, the advanced search label. Items below it
        /// are always left alone.
        /// </summary>
        private const int ItemIndexForSearchItems = 2;                  // Facility for modifying search mode
        /// <summary>
        /// This is the index of the first directory item. In search mode items from here on are
        /// hidden; otherwise they are shown.
        /// </summary>
        private const int ItemIndexForDirectoryItems = 4;               // Facility for modifying search mode

        private Obnevio.Project.CommandChoice engineScanDirectory;   // ScanDirectory command for the drop down
        private CommandText engineSearchText;                           // SearchText command for the text box
        private Command engineScanDirectoryBrowse;                      // ScanDirectoryBrowse command for the browse button
        private CommandChoice engineDocFilter;                          // DocFilter command for the drop down
        private CommandChoice engineTemplateFilter;                     // TemplateFilter command for the drop down

        // The next fields are used as a caching facility; this is done to avoid hitting the noise bucket
        // with lots of property changes which were pending change.  By deferring updates to the command
        // update events, we only get what was modified the last time, and at that time we need to make
        // sure there are not other fields that we need to change, so we not only update what is being 
        // updated but also update the fields that we had cached, as it may have been more than one field
        // that has changed during that short period of time.

        private string searchDirectory;
        private string searchDocument;
        private string searchText;
        private bool? ignoreTemplateCriteria;
        private bool showSearchMode;
        /// <summary>
        /// This fires every 3 seconds for the life of the toolbar and clears the cached values. The
        /// next command update then reads fresh values from the engine, so a change made elsewhere
        /// shows up within about 3 seconds.
        /// </summary>
        private Timer refreshTimer;
        /// <summary>
        /// This is true while code is writing text into a control. The TextChanged handlers check
        /// it so that a programmatic change is not treated as user input and pushed back to the
        /// engine.
        /// </summary>
        private bool updatingText;

        // This is used to remember the profile used to populate the Templates dropdown
        private Guid? profileIDUsedToPopulateTemplates;

        /// <summary>
        /// Constructs and initializes the SELDEVEXToolbar object
        /// </summary>
        public CaptureEngineToolbar() : base("Obnevio Capture Engine Toolbar")
        {
            // The setup button and its separator must be added first. The search and directory
            // index constants and the fixed index 5 all assume these two items sit at 0 and 1.
            this.Items.Add("Scan.ShowSetup");
            this.Items.AddSeparator("Scan.ShowSetupSeparator");
            ConstructButtons();

            // To avoid Noise Buckets, we instantiate a timer that will
            // cause a toolbar refresh 3 seconds after a change
            refreshTimer = new Timer(3000);
            // AutoReset keeps the timer firing every 3000 ms, not just once.
            refreshTimer.AutoReset = true;
            refreshTimer.Elapsed += HandleRefreshTimer_Elapsed;
            refreshTimer.Enabled = true;

            // Changes the command for Search mode
            this.CreateSearchCommand();
        }

        /// <summary>
        /// Gets and sets the boolean indicating whether the search controls are visible
        /// </summary>
        protected virtual bool ShowSearchMode
        {
            get
            {
                return this.showSearchMode;
            }

            set
            {
                // The layout is rebuilt only when the value actually changes, so repeated updates
                // with the same mode do not walk the item list.
                if (this.showSearchMode != value)
                {
                    this.showSearchMode = value;
                    this.ChangeToolbarToSearchMode();
                }
            }
        }

        /// <summary>
        /// gets the Engine
        /// </summary>
        protected virtual CaptureEngineProxy Engine
        {
            get
            {
                // This returns null when there is no session, no engine manager, or the current
                // engine is not a CaptureEngineProxy. Callers that go through this.Engine without
                // a check assume one of these exists.
                var currentSession = BPManager.Instance.CurrentSession;
                if (currentSession != null && currentSession.EngineManager != null)
                    return currentSession.EngineManager.CurrentEngine as CaptureEngineProxy;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets whether the engine is currently running
        /// </summary>
        protected virtual bool IsScanning
        {
            get
            {
                // Unlike Engine, this does not check for a missing session or engine manager.
                // UpdateCommand only reads it after Engine has been found to be non-null.
                return BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning;
            }
        }

        /// <summary>
        /// Gets the EngineScanDirectoryCommand
        /// </summary>
        protected CommandChoice EngineScanDirectoryCommand
        {
            get
            {
                if (this.engineScanDirectory == null)
                {
                    this.engineScanDirectory = this.CreateEngineScanDirectoryCommand();
                }

                return this.engineScanDirectory;
            }
        }

        /// <summary>
        /// Gets the EngineScanDirectoryBrowseCommand
        /// </summary>
        protected Command EngineScanDirectoryBrowseCommand
        {
            get
            {
                if (this.engineScanDirectoryBrowse == null)
                {
                    this.engineScanDirectoryBrowse = this.CreateEngineScanDirectoryBrowse();
                }

                return this.engineScanDirectoryBrowse;
            }
        }

        /// <summary>
        /// Gets the ChooseTemplateFilterCommand
        /// </summary>
        protected CommandChoice EngineTemplateFilterCommand
        {
            get
            {
                if (this.engineTemplateFilter == null)
                {
                    this.engineTemplateFilter = this.CreateChooseTemplateFilterCommand();
                }

                return this.engineTemplateFilter;
            }
        }

        /// <summary>
        /// Gets the ChooseDocFilterCommand
        /// </summary>
        protected CommandChoice EngineDocFilterCommand
        {
            get
            {
                if (this.engineDocFilter == null)
                {
                    this.engineDocFilter = this.CreateChooseDocFilterCommand();
                }

                return this.engineDocFilter;
            }
        }

        /// <summary>
        /// Gets the EngineSearchText
        /// </summary>
        protected CommandText EngineSearchText
        {
            get
            {
                if (this.engineSearchText == null)
                {
                    this.engineSearchText = this.CreateSearchCommand();
                }

                return this.engineSearchText;
            }
        }

        /// <summary>
        /// When the browse button on the toolbar gets clicked then open the scan options
        /// and update the search directory choices.
        /// </summary>
        /// <param name="args">CommandClickedArgs passed in from the command that got clicked. 
        /// This is default generated code with a custom object.</param>
        protected virtual void BrowseForScanDirectory(CommandClickedArgs args)
        {
            try
            {
                // Errors from the options dialog are shown to the user and reported, and are not
                // rethrown. The click handler then goes on to sync the directory combo.
                Engine.ShowOptionsProxyDialog();
            }
            catch (Exception ex)
            {
                BPManager.ShowErrorBox(ex.Message);
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Updates the drop down choices to include relative directories suggestions
        /// received by the Import Agent and also whatever is in the current search
        /// directory (even if it's not all of these suggestions). 
        /// </summary>
        /// <param name="toolbarItem">The LfToolbarComboBoxItem to be updated. This should be
        /// the item that is associated with Engine Scan Directory</param>
        protected virtual void UpdateScanDirectoryChoices(LfToolbarComboBoxItem toolbarItem)
        {
            try
            {
                CommandChoice choice = toolbarItem.CommandChoice;

                // Null suggestions mean the current choices are kept as they are. Null entries in
                // the list are dropped before the list replaces the choices.
                var dirObjects = Engine.EntryPathSuggestions;
                if (dirObjects != null)
                {
                    var retObjects = new List<object>();

                    foreach (var obj in dirObjects)
                    {
                        if (obj != null)
                        {
                            retObjects.Add(obj);
                        }
                    }

                    choice.Choices.Clear();
                    choice.Choices.AddRange(retObjects);
                    
                    var exist = false;
                    foreach (var cb in choice.Choices)
                    {
                        // The comparison ignores case under the invariant culture, so the engine's
                        // current directory is added only when no existing choice matches it
                        // without regard to case.
                        if (string.Compare((string)cb, Engine.SearchDirectory, true, CultureInfo.InvariantCulture) == 0)
                        {
                            exist = true;
                            break;
                        }
                    }
                    
                    // The current directory is always present as a choice, even when the engine
                    // did not suggest it, so the combo can show it as selected.
                    if (!exist)
                    {
                        choice.Choices.Add(Engine.SearchDirectory);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Handles the update of the Capture Engine toolbar buttons.  This method
        /// is here to have all of the logic as a separate protected method in case a developer needs to
        /// override this functionality.
        /// </summary>
        /// <param name="e">Update Arguments</param>
        protected virtual void UpdateCommand(CommandUpdateArgs e)
        {
            // A null searchText means the cache was cleared, at start or by the timer. The search
            // mode is then worked out again: non-empty advanced search text switches the toolbar
            // to the search layout. With no engine it becomes empty, and the toolbar shows the
            // directory layout.
            if (searchText == null)
            {
                searchText = this.Engine != null ? Engine.AdvancedSearchText : string.Empty;
                this.ShowSearchMode = !string.IsNullOrEmpty(searchText);
            }

            if (Engine != null)
            {
                try
                {
                    // A command is enabled only for a valid engine that is not scanning. The
                    // browse case below also requires a connection profile.
                    e.Enabled = Engine.IsValid && !IsScanning;
                                        
                    switch (e.ID)
                    {
                        case "SELDEVEX.ScanTemplateFilter":
                            UpdateScanTemplateFilter(e);
                            break;

                        case "SELDEVEX.ScanDirectory":
                            UpdateScanDirectory(e);
                            break;

                        case "SELDEVEX.ScanDocFilter":
                            this.UpdateDocumentFilter(e);
                            break;

                        case "SELDEVEX.SearchText":
                            this.UpdateSearchText(e);
                            break;

                        case "SELDEVEX.ScanDirectoryBrowse":
                            // This is combined with the line above using &=, so the browse button
                            // needs all three: a valid engine, no scan running, and a connection
                            // profile.
                            e.Enabled &= Engine.HasConnectionProfile;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // if we hit this error, the project is in such a state that we 
                    // don't want to have the error message show up 76 times, because
                    // BaseProject doesn't prevent this from occurring.  For 
                    // example, if you close the project, this error is likely
                    // to pop up repeatedly until the command update is done.
                    ex.Data["RepeatProtection"] = true;
                    BaseProject.ShowErrorMessage(ex, true);
                }
            }
            else
            {
                // With no engine every toolbar command is disabled, and the cached values set
                // above stay as they are.
                e.Enabled = false;
            }
        }

        /// <summary>
        /// Called to update the document filter command.
        /// </summary>
        /// <param name="e">Component update arguments</param>
        protected virtual void UpdateDocumentFilter(CommandUpdateArgs e)
        {
            CommandChoice commandChoice = e.Command as CommandChoice;

            string docFilter;

            // This prefers the cached filter over the engine value until the cache is cleared by a
            // change handler or the timer.
            if (searchDocument == null)
            {
                docFilter = this.Engine.DocFilter;
                searchDocument = docFilter;
            }
            else
            {
                docFilter = searchDocument;
            }

            // The flag is set before the choice and text are changed, so
            // HandleDocFilter_TextChanged does not write the same value back to the engine.
            updatingText = true;

            // This exact-match check, unlike the case-insensitive checks in the handlers, can add
            // a filter that differs from an existing choice only in case.
            if (!commandChoice.Choices.Contains(docFilter))
            {
                commandChoice.Choices.Add(docFilter);
            }

            commandChoice.SelectedObject = docFilter;
            commandChoice.SelectedText = docFilter;

            updatingText = false;
        }

        /// <summary>
        /// Called to update the search drop-down
        /// </summary>
        /// <param name="e">Component update arguments</param>
        protected virtual void UpdateSearchText(CommandUpdateArgs e)
        {
            CommandText commandText = e.Command as CommandText;

            string search;

            if (searchText == null)
            {
                search = Engine.AdvancedSearchText;
                searchText = search;
            }
            else
            {
                search = searchText;
            }

            commandText.SelectedText = search;
        }

        /// <summary>
        /// Called to update the scan directory command.
        /// </summary>
        /// <param name="e">Component update arguments</param>
        protected virtual void UpdateScanDirectory(CommandUpdateArgs e)
        {
            CommandChoice commandChoice = e.Command as CommandChoice;

            string searchDirectory;
            if (this.searchDirectory == null)
            {
                searchDirectory = this.Engine.SearchDirectory;
                this.searchDirectory = searchDirectory;
            }
            else
            {
                searchDirectory = this.searchDirectory;
            }

            // The current directory is added when it is missing, so SelectedObject below points at
            // a value that is in Choices.
            if (!commandChoice.Choices.Contains(searchDirectory))
            {
                commandChoice.Choices.Add(searchDirectory);
            }

            // The selection is only rewritten when the text differs. This avoids raising
            // text-change events on every update cycle.
            if (string.Equals(commandChoice.SelectedText, searchDirectory) == false)
            {
                // if the choice is no longer in commandChoice.Choices, then the text will be set 
                // but the choice object will not be available to commands requiring it
                commandChoice.SelectedObject = searchDirectory;
                commandChoice.SelectedText = searchDirectory;
            }
        }

        /// <summary>
        /// Called to update the scan template filter command.
        /// </summary>
        /// <param name="e">Component update arguments</param>
        protected virtual void UpdateScanTemplateFilter(CommandUpdateArgs e)
        {
            CommandChoice commandChoice = e.Command as CommandChoice;

            bool ignoreCriteria;
            // A null cached value means the engine is read again. Otherwise the cached flag is
            // used until the timer or HandleTemplateFilter_TextChanged clears it.
            if (!this.ignoreTemplateCriteria.HasValue)
            {
                ignoreCriteria = Engine.IgnoreTemplateFilter;
                this.ignoreTemplateCriteria = ignoreCriteria;
            }
            else
            {
                ignoreCriteria = this.ignoreTemplateCriteria.Value;
            }

            // An empty string means no template filter. The "no template" resource string stands
            // for documents without a template. Anything else is the engine's filter name.
            string templateFilter = ignoreCriteria ? string.Empty : (Engine.NoTemplateAssignedFilter ? Resources.SELDEVEXToolbarNoTemplate : Engine.TemplateFilter);

            // Choices are reloaded only when they were loaded before and the engine's connection
            // profile has since changed. The first load happens through DelayLoadRequested.
            if (profileIDUsedToPopulateTemplates.HasValue && profileIDUsedToPopulateTemplates.Value != Engine.ConnectionProfileID)
            {
                UpdateTemplateFilterChoices(commandChoice);
            }

            updatingText = true;

            if (!commandChoice.Choices.Contains(templateFilter))
            {
                commandChoice.Choices.Add(templateFilter);
            }

            commandChoice.SelectedObject = templateFilter; // if the choice is no longer in commandChoice.Choices, then the text will be set but the choice object will not be available to commands requiring it
            commandChoice.SelectedText = templateFilter;

            updatingText = false;
        }

        /// <summary>
        /// Called to update the template filter command choices.
        /// </summary>
        /// <param name="commandChoice">The command choice to update.</param>
        protected virtual void UpdateTemplateFilterChoices(CommandChoice commandChoice)
        {
            try
            {
                // The list always starts with the empty entry (ignore templates) and the "no
                // template" entry, ahead of any suggestions.
                commandChoice.Choices.Clear();
                commandChoice.Choices.Add(string.Empty);
                commandChoice.Choices.Add(Resources.SELDEVEXToolbarNoTemplate);

                var suggestions = Engine.TemplateFilters;
                if (suggestions != null && suggestions.Length > 0)
                {
                    List<object> ret = new List<object>();

                    foreach (object suggestion in suggestions)
                    {
                        if (suggestion != null)
                        {
                            ret.Add(suggestion);
                        }
                    }

                    commandChoice.Choices.AddRange(ret);

                    // The profile is recorded only when suggestions were found. An empty result
                    // leaves it null, so the next delay-load request tries again.
                    profileIDUsedToPopulateTemplates = Engine.ConnectionProfileID;
                }
                else
                {
                    profileIDUsedToPopulateTemplates = null;
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Updates the drop down choices to include relative document suggestions
        /// received by the Import Agent and also whatever is in the current search
        /// document (even if it's not all of these suggestions). 
        /// </summary>
        /// <param name="toolbarItem">The LfToolbarComboBoxItem to be updated. This should be
        /// the item that is associated with Engine Search Doc</param>
        protected virtual void UpdateDocFilterChoices(LfToolbarComboBoxItem toolbarItem)
        {
            try
            {
                CommandChoice choice = toolbarItem.CommandChoice;

                var dirObjects = Engine.EntryNameSuggestions;
                // This follows the same rules as the directory choices: null suggestions keep the
                // current list, null entries are dropped, and the engine's current filter is
                // always added if no choice matches it without regard to case.
                if (dirObjects != null)
                {
                    var retObjects = new List<object>();

                    foreach (var obj in dirObjects)
                    {
                        if (obj != null)
                        {
                            retObjects.Add(obj);
                        }
                    }

                    choice.Choices.Clear();
                    choice.Choices.AddRange(retObjects);

                    var exist = false;
                    foreach (var cb in choice.Choices)
                    {
                        if (string.Compare((string)cb, Engine.DocFilter, true, CultureInfo.InvariantCulture) == 0)
                        {
                            exist = true;
                            break;
                        }
                    }

                    if (!exist)
                    {
                        choice.Choices.Add(Engine.DocFilter);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Creates the Scan Directory command
        /// </summary>
        /// <returns>The Scan Directory command</returns>
        protected virtual CommandChoice CreateEngineScanDirectoryCommand()
        {
            this.engineScanDirectory = new CommandChoice();
            this.engineScanDirectory.Update += new CommandUpdateHandler(CaptureEngineCommandUpdate);
            this.engineScanDirectory.DisplayName = Resources.ChooseScanDirectory;
            this.engineScanDirectory.ID = "SELDEVEX.ScanDirectory";
            return this.engineScanDirectory;
        }

        /// <summary>
        /// Creates the Scan Directory Browse command
        /// </summary>
        /// <returns>The Scan Directory Browse command</returns>
        protected virtual Command CreateEngineScanDirectoryBrowse()
        {
            Command engineScanDirectoryBrowse = new Command();
            engineScanDirectoryBrowse.Update += new CommandUpdateHandler(CaptureEngineCommandUpdate);
            engineScanDirectoryBrowse.DisplayName = Resources.ChooseScanDirectoryBrowse;
            engineScanDirectoryBrowse.ID = "SELDEVEX.ScanDirectoryBrowse";
            engineScanDirectoryBrowse.IconFile = Resources.BrowseFolderIcon;
            engineScanDirectoryBrowse.Clicked += new CommandClickHandler(HandleEngineScanDirectoryBrowse_Clicked);

            return engineScanDirectoryBrowse;
        }

        /// <summary>
        /// Creates the Choose Template Filter command
        /// </summary>
        /// <returns>The Choose Template Filter command</returns>
        protected virtual CommandChoice CreateChooseTemplateFilterCommand()
        {
            CommandChoice engineTemplateFilter = new CommandChoice();
            engineTemplateFilter.Update += new CommandUpdateHandler(CaptureEngineCommandUpdate);
            engineTemplateFilter.DisplayName = Resources.ChooseTemplateFilter;
            engineTemplateFilter.ID = "SELDEVEX.ScanTemplateFilter";
            return engineTemplateFilter;
        }

        /// <summary>
        /// Creates the Choose Document Filter command
        /// </summary>
        /// <returns>The Choose Document Filter command</returns>
        protected virtual CommandChoice CreateChooseDocFilterCommand()
        {
            CommandChoice engineDocFilter = new CommandChoice();
            engineDocFilter.Update += new CommandUpdateHandler(CaptureEngineCommandUpdate);
            engineDocFilter.DisplayName = Resources.ChooseDocFilter;
            engineDocFilter.ID = "SELDEVEX.ScanDocFilter";
            return engineDocFilter;
        }

        /// <summary>
        /// Creates the Advanced Search Command
        /// </summary>
        /// <returns>The Search command</returns>
        protected virtual CommandText CreateSearchCommand()
        {
            CommandChoice engineSearchText = new CommandChoice();
            engineSearchText.Update += new CommandUpdateHandler(CaptureEngineCommandUpdate);
            engineSearchText.DisplayName = Resources.ChooseScanDirectory;
            engineSearchText.ID = "SELDEVEX.SearchText";
            return engineSearchText;
        }

        /// <summary>
        /// Called when the SearchDirectory text of the directory LfToolbarComboBoxItem changes.
        /// Updates the directory property in the engine if it has changed.
        /// </summary>
        /// <param name="sender">Object that raised this event.</param>
        /// <param name="e">EventArgs.</param>
        protected virtual void HandleDirectory_TextChanged(object sender, EventArgs e)
        {
            CaptureEngineProxy engine = Engine;
            LfToolbarComboBoxItem toolbarItem = sender as LfToolbarComboBoxItem;
            if (toolbarItem != null && engine != null && !updatingText)
            {
                // An empty directory is not passed to the engine. The text is replaced with "\"
                // and the selection is cleared, and setting the text raises this handler again
                // with the non-empty value.
                if (string.IsNullOrEmpty(toolbarItem.SelectedText))
                {
                    toolbarItem.CommandChoice.SelectedObject = null;
                    toolbarItem.SelectedText = @"\";
                    return;
                }

                engine.SearchDirectory = toolbarItem.SelectedText;             
                // Clearing the cache makes the next update read the directory back from the engine
                // and not show a stale value.
                this.searchDirectory = null;
                if (!System.IO.Directory.Exists(toolbarItem.SelectedText))
                {
                    return;
                }
                engine.AddSearchDirectory(toolbarItem.SelectedText);

                bool exist = false;
                foreach (var choice in toolbarItem.CommandChoice.Choices)
                {
                    if (string.Compare((string)choice, toolbarItem.SelectedText, true, CultureInfo.InvariantCulture) == 0)
                    {
                        exist = true;
                        break;
                    }
                }

                // A typed directory that is not yet a choice is added, and the combo is marked to
                // reload its list.
                if (!exist)
                {
                    toolbarItem.CommandChoice.Choices.Add(toolbarItem.SelectedText);
                    toolbarItem.Dirty = true;
                    toolbarItem.DelayLoad = true;
                }
            }
        }

        /// <summary>
        /// Called when the input to the TemplateFilter text field changed.
        /// Updates the template filter property in the engine if it has changed.
        /// </summary>
        /// <param name="sender">Object that raised this event.</param>
        /// <param name="e">EventArgs.</param>
        protected virtual void HandleTemplateFilter_TextChanged(object sender, EventArgs e)
        {
            var toolbarItem = sender as LfToolbarComboBoxItem;
            if (toolbarItem != null && !updatingText)
            {
                // This must be checked before the empty case. The "no template" entry turns off
                // ignore mode and sets the no-template filter. An empty entry only sets ignore
                // mode and leaves the other flags as they were.
                if (toolbarItem.SelectedText == Resources.SELDEVEXToolbarNoTemplate)
                {
                    this.Engine.IgnoreTemplateFilter = false;
                    this.Engine.NoTemplateAssignedFilter = true;
                }
                else if (string.IsNullOrEmpty(toolbarItem.SelectedText))
                {
                    this.Engine.IgnoreTemplateFilter = true;
                }
                else
                {
                    this.Engine.IgnoreTemplateFilter = false;
                    this.Engine.NoTemplateAssignedFilter = false;
                    this.Engine.TemplateFilter = toolbarItem.SelectedText;
                }

                // This clears the cache so the next update rebuilds the displayed filter from the
                // engine.
                this.ignoreTemplateCriteria = null;
            }
        }

        /// <summary>
        /// Called when the input to the DocFilter text field changed.
        /// Updates the doc filter property in the engine if it has changed.
        /// </summary>
        /// <param name="sender">Object that raised this event.</param>
        /// <param name="e">EventArgs.</param>
        protected virtual void HandleDocFilter_TextChanged(object sender, EventArgs e)
        {
            LfToolbarComboBoxItem toolbarItem = sender as LfToolbarComboBoxItem;
            if (toolbarItem != null && !updatingText)
            {
                this.Engine.DocFilter = toolbarItem.SelectedText;
                this.searchDocument = null;
                this.Engine.AddDocFilter(toolbarItem.SelectedText);

                bool exist = false;
                foreach (var choice in toolbarItem.CommandChoice.Choices)
                {
                    if (string.Compare((string)choice, toolbarItem.SelectedText, true, CultureInfo.InvariantCulture) == 0)
                    {
                        exist = true;
                        break;
                    }
                }

                if (!exist)
                {
                    toolbarItem.CommandChoice.Choices.Add(toolbarItem.SelectedText);
                    toolbarItem.Dirty = true;
                    toolbarItem.DelayLoad = true;
                }
            }
        }

        protected virtual void HandleDirectory_SelectionChanged(object sender, EventArgs e)
        {
            this.Engine.SearchDirectory = (sender as LfToolbarComboBoxItem).SelectedText;
            this.searchDirectory = null;
        }

        protected virtual void HandleTemplateFilter_DelayLoadRequested(object sender, EventArgs e)
        {
            var toolbarItem = sender as LfToolbarComboBoxItem;
            if (toolbarItem != null)
            {
                UpdateTemplateFilterChoices(toolbarItem.CommandChoice);
                // With no profile recorded, the load found no suggestions. DelayLoad is set again
                // so the list is requested once more the next time it opens.
                if (!profileIDUsedToPopulateTemplates.HasValue)
                {
                    toolbarItem.DelayLoad = true;
                }
            }
        }

        protected virtual void HandleDocFilter_SelectionChanged(object sender, EventArgs e)
        {
            this.Engine.DocFilter = (sender as LfToolbarComboBoxItem).SelectedText;
            this.searchDocument = null;
        }

        protected virtual void HandleRefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // These are cleared together so every control reads the engine on the next update,
            // since several values may have changed within one 3-second window.
            this.ignoreTemplateCriteria = null;
            this.searchDirectory = null;
            this.searchDocument = null;
            this.searchText = null;
            // Dropping the command fields makes the property getters build new commands on their
            // next access. The items created in ConstructButtons keep the commands they were
            // given.
            this.engineDocFilter = null;
            this.engineTemplateFilter = null;
        }

        protected virtual void HandleSearchText_TextChanged(object sender, EventArgs e)
        {
            LfToolbarTextBoxItem toolbarItem = sender as LfToolbarTextBoxItem;
            if (toolbarItem != null && !updatingText)
            {
                // The cache is cleared after the engine is written, so the next update shows the
                // engine's value.
                this.Engine.AdvancedSearchText = toolbarItem.SelectedText;
                searchText = null;
            }
        }

        /// <summary>
        /// Items are indexed in the order ConstructButtons adds them: 0 and 1 are the setup button
        /// and its separator, 2 and 3 the advanced search label and text box, and 4 onward the
        /// directory, document filter and template filter items. In search mode only indexes 2 and
        /// 3 are visible; otherwise 2 and 3 are hidden and every item from 4 up is shown. Indexes 0
        /// and 1 are never touched.
        /// </summary>
        protected virtual void ChangeToolbarToSearchMode()
        {
            if (this.ShowSearchMode)
            {
                // This runs from the last item down to index 2, so with 13 items indexes 12
                // through 4 are hidden and 3 and 2 are shown.
                for (int i = this.Items.Count - 1; i >= ItemIndexForSearchItems; i--)
                {
                    this.Items[i].IsUserVisible = i < ItemIndexForDirectoryItems;
                }
            }
            else
            {
                // This starts at 2, the same value as ItemIndexForSearchItems, so the setup button
                // and its separator keep their visibility.
                for (int i = 2; i < this.Items.Count; i++)
                {
                    this.Items[i].IsUserVisible = i >= ItemIndexForDirectoryItems;
                }
            }
        }

        private void CaptureEngineCommandUpdate(object source, CommandUpdateArgs e)
        {
            this.UpdateCommand(e);
        }

        private void HandleEngineScanDirectoryBrowse_Clicked(object sender, CommandClickedArgs args)
        {
            this.BrowseForScanDirectory(args);
            
            var engine = this.Engine;
            // Index 5 is the scan directory combo box: setup button, separator, search label,
            // search box, directory label, then the combo. Adding or removing any earlier item in
            // the constructor or ConstructButtons shifts this index.
            var commandChoice = this.Items[5] as LfToolbarComboBoxItem;
            if (commandChoice != null && engine != null)
            {
                string searchDirectory;
                // This reuses the cached directory when one is set, so it follows the same rule as
                // UpdateScanDirectory: the cache wins until a handler or the refresh timer clears
                // it.
                if (this.searchDirectory == null)
                {
                    searchDirectory = this.Engine.SearchDirectory;
                    this.searchDirectory = searchDirectory;
                }
                else
                {
                    searchDirectory = this.searchDirectory;
                }

                bool exist = false;
                foreach (var choice in commandChoice.CommandChoice.Choices)
                {
                    // The match ignores case, so "C:\Docs" and "c:\docs" count as the same entry
                    // and no second choice is added.
                    if (string.Equals((string)choice, searchDirectory, StringComparison.OrdinalIgnoreCase))
                    {
                        exist = true;
                        break;
                    }
                }

                // Setting SelectedItem can raise TextChanged on the combo. The flag makes
                // HandleDirectory_TextChanged ignore that echo, so the engine is not written back
                // with the value just read from it.
                this.updatingText = true;
                if (!exist)
                {
                    engine.AddSearchDirectory(searchDirectory);

                    commandChoice.Choices.Add(searchDirectory);
                    commandChoice.SelectedItem = searchDirectory;
                    commandChoice.ShowText = true;
                }
                else
                {
                    commandChoice.SelectedItem = searchDirectory;
                }

                this.updatingText = false;
            }
        }

        private void ConstructButtons()
        {
            // The search items are added hidden, because the toolbar starts in the directory
            // layout until UpdateCommand finds advanced search text.
            LfToolbarTextBoxItem engineAdvancedSearch = new LfToolbarTextBoxItem(this.EngineSearchText);
            engineAdvancedSearch.TextChanged += new EventHandler(HandleSearchText_TextChanged);
            engineAdvancedSearch.Size = 500;
            engineAdvancedSearch.IsUserVisible = false;

            LfToolbarLabel engineAdvancedSearchLabel = new LfToolbarLabel(Resources.SearchDirectoryLabel, engineAdvancedSearch);
            engineAdvancedSearchLabel.Command.ID = "SELDEVEX.SearchDirectoryLabel";
            engineAdvancedSearchLabel.IsUserVisible = false;

            this.Items.Add(engineAdvancedSearchLabel);
            this.Items.Add(engineAdvancedSearch);

            LfToolbarComboBoxItem engineScanDirectory = new LfToolbarComboBoxItem(this.EngineScanDirectoryCommand);            
            // The order of Items.Add calls in this method fixes the indexes used by
            // ChangeToolbarToSearchMode and by the browse handler's Items[5].
            engineScanDirectory.UpdateSelectionsImmediately = true;
            engineScanDirectory.TextChanged += new EventHandler(HandleDirectory_TextChanged);
            engineScanDirectory.SelectionChanged += new EventHandler(HandleDirectory_SelectionChanged);
            engineScanDirectory.AllowUserEdit = true;
            engineScanDirectory.DelayLoad = false;
            engineScanDirectory.Size = 260;

            LfToolbarLabel engineScanDirectoryLabel = new LfToolbarLabel(Resources.SearchDirectoryLabel, engineScanDirectory);
            engineScanDirectoryLabel.Command.ID = "SELDEVEX.SearchDirectoryLabelBrowse";
            this.Items.Add(engineScanDirectoryLabel);

            this.Items.Add(engineScanDirectory);
            // Choices are filled once here, after the item is added. Later changes come from the
            // text handlers and the browse handler.
            this.UpdateScanDirectoryChoices(engineScanDirectory);

            LfToolbarItem engineScanDirectoryBrowse = new LfToolbarItem(this.EngineScanDirectoryBrowseCommand);
            this.Items.Add(engineScanDirectoryBrowse);

            this.Items.AddSeparator("SELDEVEX.ScanDirectorySeparator");

            LfToolbarComboBoxItem engineDocFilter = new LfToolbarComboBoxItem(this.EngineDocFilterCommand);
            engineDocFilter.TextChanged += new EventHandler(HandleDocFilter_TextChanged);
            engineDocFilter.AllowUserEdit = true;
            engineDocFilter.DelayLoad = false;

            LfToolbarLabel engineDocFilterLabel = new LfToolbarLabel(Resources.DocFilterLabel, engineDocFilter);
            engineDocFilterLabel.Command.ID = "SELDEVEX.DocFilterLabel";
            this.Items.Add(engineDocFilterLabel);

            this.Items.Add(engineDocFilter);
            this.UpdateDocFilterChoices(engineDocFilter);
            this.Items.AddSeparator("SELDEVEX.ScanDocFilterSeparator");

            LfToolbarComboBoxItem engineTemplateFilter = new LfToolbarComboBoxItem(this.EngineTemplateFilterCommand, true);
            engineTemplateFilter.TextChanged += new EventHandler(HandleTemplateFilter_TextChanged);
            engineTemplateFilter.DelayLoadRequested += new EventHandler(HandleTemplateFilter_DelayLoadRequested);
            // The template filter cannot be edited. Its value must be one of the loaded choices,
            // which the text handler maps to the ignore and no-template flags.
            engineTemplateFilter.AllowUserEdit = false;
            // Choices load on first open through DelayLoadRequested, not at construction time.
            engineTemplateFilter.DelayLoad = true;

            LfToolbarLabel engineTemplateFilterLabel = new LfToolbarLabel(Resources.TemplateFilterLabel, engineTemplateFilter);
            engineTemplateFilterLabel.Command.ID = "SELDEVEX.TemplateFilterLabel";
            this.Items.Add(engineTemplateFilterLabel);

            this.Items.Add(engineTemplateFilter);
        }
    }
}
