/*
 * Builds the shared toolbar for scanner engines: setup and options buttons, then labelled combo
 * boxes for paper size, paper source and color format. Each combo box is bound to a CommandChoice
 * that is created on first use and registered with the project's CommandManager. The choices come
 * from the current ScannerProxy, which is looked up again through BPManager on every access, and
 * picks made in the combo boxes are written straight back to it. The Update event of each of the
 * three choice commands runs UpdateCommand. UpdateCommand enables the commands only while the
 * engine is valid and idle, and answers the engine's refresh flags by refilling the lists or by
 * copying its current values into the selections.
 */
using System;
using System.Diagnostics;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.Processes.Proxies {
    public class ScannerToolbar : BPToolbar {
        protected CommandChoice enginePaperSize = null;
        protected CommandChoice enginePaperSource = null;
        protected CommandChoice engineColorFormat = null;
        /// <summary>
        /// Each flag is set once its command has copied the engine value during a refresh; when all
        /// three are true, UpdateCommand calls Engine.ClearRefresh and resets them.
        /// </summary>
        protected bool paperSizeRefreshed = false;
        protected bool paperSourceRefreshed = false;
        protected bool colorFormatRefreshed = false;
        /// <summary>
        /// These IDs must be set before the lazy command getters first run, because the create
        /// methods copy them into each command's ID, and GetComboBoxItem finds the combo boxes by
        /// them.
        /// </summary>
        protected string paperSizeCommandID;
        protected string paperSourceCommandID;
        protected string colorFormatCommandID;

        public string ColorFormatCommandID {
            get { return colorFormatCommandID; }
            set { colorFormatCommandID = value; }
        }
        public string PaperSourceCommandID {
            get { return paperSourceCommandID; }
            set { paperSourceCommandID = value; }
        }
        public string PaperSizeCommandID {
            get { return paperSizeCommandID; }
            set { paperSizeCommandID = value; }
        }

        /// <summary>
        /// Builds no items and leaves the three IDs null, for subclasses that lay out their own
        /// toolbar.
        /// </summary>
        protected ScannerToolbar(string toolbarID) : base(toolbarID) {}

        public ScannerToolbar(string toolbarID, string paperSizeCommandID, string paperSourceCommandID, string colorFormatCommandID) : base(toolbarID) {
            // Assigned first because the EnginePaperSize, EnginePaperSource and EngineColorFormat
            // getters used below call the virtual create methods, which read these IDs; those
            // overrides run before any derived constructor body.
            this.paperSizeCommandID = paperSizeCommandID;
            this.paperSourceCommandID = paperSourceCommandID;
            this.colorFormatCommandID = colorFormatCommandID;
            // add a "ScanSetup" button
            this.Items.Add(SR.ScanShowSetup);

            // seperator between commands
            this.Items.AddSeparator();

            // add a "ImageScanOptions" button
            this.Items.Add(SR.ScanShowOptions);

            // seperator between commands
            this.Items.AddSeparator();

            // add label for EngineChoosePageSize command
            // and the combobox associated with the command
            LfToolbarComboBoxItem paperSize = new LfToolbarComboBoxItem(EnginePaperSize);
            paperSize.TextChanged += new EventHandler(paperSize_TextChanged);
            paperSize.AllowUserEdit = false;
            UpdatePaperSizeChoices(paperSize);

            // Throws NullReferenceException when the current engine is not a ScannerProxy, since
            // Engine then returns null.
            paperSize.CommandChoice.SelectedObject = Engine.PaperSize;

            // SelectionChanged is attached only after the initial selection is set, so loading the
            // engine's own value does not reach the handler that writes back to the engine.
            paperSize.SelectionChanged += new EventHandler(paperSize_SelectionChanged);

            paperSize.DelayLoad = false;

            LfToolbarLabel paperSizeLabel = new LfToolbarLabel(Resources.PaperSizeLabel, paperSize);
            paperSizeLabel.Command.Description = Resources.PaperSizeToolTip;

            this.Items.Add(paperSizeLabel);

            // Add the combobox for the EngineChoosePageSize command            
            this.Items.Add(paperSize);

            // seperator between commands
            this.Items.AddSeparator();

            // add label for EngineScanSource command
            // and the combobox associated with the command
            LfToolbarComboBoxItem paperSource = new LfToolbarComboBoxItem(EnginePaperSource);
            paperSource.TextChanged += new EventHandler(paperSources_TextChanged);
            paperSource.AllowUserEdit = false;
            UpdatePaperSourceChoices(paperSource);

            paperSource.CommandChoice.SelectedObject = Engine.PaperSource;

            paperSource.SelectionChanged += new EventHandler(paperSources_SelectionChanged);

            paperSource.DelayLoad = false;

            // make the command label and the command
            LfToolbarLabel paperSourceLabel = new LfToolbarLabel(Resources.PaperSourceLabel, paperSource);
            paperSourceLabel.Command.Description = Resources.PaperSourceToolTip;

            // Add the combobox for the EngineScanSource command
            this.Items.Add(paperSourceLabel);
            this.Items.Add(paperSource);


            // seperator between commands
            this.Items.AddSeparator();

            // add label for EngineSelectColorFormat command
            // and the combobox associated with the command
            LfToolbarComboBoxItem colorFormat = new LfToolbarComboBoxItem(EngineColorFormat);
            colorFormat.TextChanged += new EventHandler(colorFormats_TextChanged);
            colorFormat.AllowUserEdit = false;
            UpdateColorFormatChoices(colorFormat);

            colorFormat.CommandChoice.SelectedObject = Engine.ColorFormat;

            colorFormat.SelectionChanged += new EventHandler(colorFormats_SelectionChanged);

            colorFormat.DelayLoad = false;

            LfToolbarLabel colorFormatLabel = new LfToolbarLabel(Resources.ColorFormatLabel, colorFormat);
            colorFormatLabel.Command.Description = Resources.ColorFormatToolTip;

            this.Items.Add(colorFormatLabel);

            // Add the combobox for the EngineSelectColorFormat command
            this.Items.Add(colorFormat);
        }

        /// <summary>
        /// Removes the three choice commands from the shared CommandManager, which the default
        /// OnCommandCreated adds them to.
        /// </summary>
        protected override void Dispose(bool disposing) {
            BaseProject.CommandManager.Remove(enginePaperSize);
            BaseProject.CommandManager.Remove(enginePaperSource);
            BaseProject.CommandManager.Remove(engineColorFormat);
        }

        /// <summary>
        /// Virtual so subclasses can change the command; the Update handler routes every update of
        /// the command into UpdateCommand.
        /// </summary>
        protected virtual CommandChoice CreateChoosePaperSizesCommand() {
            CommandChoice cmd = new CommandChoice();
            cmd.Update += (sender, args) => SCEngineCommandUpdate(sender, args.Command);
            cmd.DisplayName = Resources.ChoosePaperSize;
            cmd.ID = PaperSizeCommandID;
            OnCommandCreated(cmd);
            return cmd;
        }
        protected virtual CommandChoice CreateChoosePaperSourcesCommand() {
            CommandChoice cmd = new CommandChoice();
            cmd.Update += (sender, args) => SCEngineCommandUpdate(sender, args.Command);
            cmd.DisplayName = Resources.ChoosePaperSource;
            cmd.ID = PaperSourceCommandID;
            OnCommandCreated(cmd);
            return cmd;
        }
        protected virtual CommandChoice CreateChooseColorFormatCommand() {
            CommandChoice cmd = new CommandChoice();
            cmd.Update += (sender, args) => SCEngineCommandUpdate(sender, args.Command);
            cmd.DisplayName = Resources.ChooseColorFormat;
            cmd.ID = ColorFormatCommandID;
            OnCommandCreated(cmd);
            return cmd;
        }
        /// <summary>
        /// Every command the toolbar creates is registered here, and Dispose undoes this for the
        /// three choices.
        /// </summary>
        protected virtual void OnCommandCreated(Obnevio.Project.Command cmd) {
            BaseProject.CommandManager.Add(cmd);
        }

        /// <summary>
        /// Creates the command on first read and reuses it after that, so the combo box and Dispose
        /// refer to the same instance.
        /// </summary>
        protected CommandChoice EnginePaperSize {
            get {
                if (enginePaperSize == null) {
                    enginePaperSize = CreateChoosePaperSizesCommand();
                }
                return enginePaperSize;
            }
        }

        protected CommandChoice EnginePaperSource {
            get {
                if (enginePaperSource == null) {
                    enginePaperSource = CreateChoosePaperSourcesCommand();
                }
                return enginePaperSource;
            }
        }

        protected CommandChoice EngineColorFormat {
            get {
                if (engineColorFormat == null) {
                    engineColorFormat = CreateChooseColorFormatCommand();
                }
                return engineColorFormat;
            }
        }

        /// <summary>
        /// Looked up on every access rather than stored, so the toolbar follows whichever engine is
        /// current; it is null when that engine is not a ScannerProxy.
        /// </summary>
        protected virtual ScannerProxy Engine {
            get {
                return BPManager.Instance.CurrentSession.EngineManager.CurrentEngine as ScannerProxy;
            }
        }

        /// <summary>
        /// True while the engine manager reports the engine running; UpdateCommand disables the
        /// choices during that time.
        /// </summary>
        protected virtual bool IsScanning {
            get {
                return BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning;
            }
        }

        /// <summary>
        /// Runs on each choice command's Update event. Any exception, such as a null Engine or a
        /// command that is not a CommandChoice, is swallowed, so a failure before Enabled is
        /// assigned leaves the command in its previous state.
        /// </summary>
        protected virtual void UpdateCommand(Obnevio.Project.Command e) {
            try {
                // make sure we are not in the middle of scanning, or if proxy is even valid
                e.Enabled = this.Engine.IsValid && !this.IsScanning;

                // RefershToolbarList asks for the choice lists themselves to be rebuilt; the first
                // enabled command to update does this for all three and clears the flag.
                if (e.Enabled && Engine.RefershToolbarList) {
                    RefreshComboBoxes();
                    Engine.RefershToolbarList = false;
                }

                // RefreshToolbar is answered one command at a time: each of the three copies the
                // engine's current value into its selection at most once per refresh. Example:
                // paper size updates first and sets its flag, and further paper size updates do
                // nothing until the source and color commands have also updated.
                if (e.Enabled && Engine.RefreshToolbar) {
                    if (PaperSizeCommandID == e.ID && !paperSizeRefreshed) {
                        CommandChoice tt = e as CommandChoice;
                        string paperSize = Engine.PaperSize;
                        tt.SelectedText = paperSize;
                        paperSizeRefreshed = true;
                        Trace.WriteLine("PAPERSIZE: " + tt.SelectedText + " | " + paperSize);
                    }
                    else if (PaperSourceCommandID == e.ID && !paperSourceRefreshed) {
                        CommandChoice tt = e as CommandChoice;
                        string paperSource = Engine.PaperSource;
                        tt.SelectedText = paperSource;
                        paperSourceRefreshed = true;
                        Trace.WriteLine("PAPERSOURCE: " + tt.SelectedText + " | " + paperSource);
                    }
                    else if (ColorFormatCommandID == e.ID && !colorFormatRefreshed) {
                        CommandChoice tt = e as CommandChoice;
                        string colorFormat = Engine.ColorFormat;
                        tt.SelectedText = colorFormat;
                        colorFormatRefreshed = true;
                        Trace.WriteLine("COLOR: " + tt.SelectedText + " | " + colorFormat);
                    }
                }
                // Only when all three have copied their values is the engine told that the refresh
                // is done, and the flags are reset for the next one.
                if (paperSizeRefreshed && paperSourceRefreshed && colorFormatRefreshed) {
                    Engine.ClearRefresh();
                    paperSourceRefreshed = false;
                    paperSizeRefreshed = false;
                    colorFormatRefreshed = false;
                }
            } catch (Exception) {
                /* do nothing */
            }
        }
        /// <summary>
        /// Rebuilds each list and reselects the engine value; a combo box that is not found by its
        /// ID is skipped.
        /// </summary>
        private void RefreshComboBoxes() {
            // ColorFormat

            LfToolbarComboBoxItem colorFormat = GetComboBoxItem(ColorFormatCommandID);
            if (colorFormat != null) {
                UpdateColorFormatChoices(colorFormat);
                // Assigning an empty string first means the engine value counts as a change from
                // the current text, unless that value is itself empty.
                colorFormat.CommandChoice.SelectedText = "";
                colorFormat.CommandChoice.SelectedText = Engine.ColorFormat;
            }
            LfToolbarComboBoxItem paperSize = GetComboBoxItem(PaperSizeCommandID);

            // PaperSize 
            if (paperSize != null) {
                UpdatePaperSizeChoices(paperSize);
                paperSize.CommandChoice.SelectedText = "";
                paperSize.CommandChoice.SelectedText = Engine.PaperSize;
            }

            // PaperSource
            LfToolbarComboBoxItem paperSource = GetComboBoxItem(PaperSourceCommandID);
            if (paperSource != null) {
                UpdatePaperSourceChoices(paperSource);
                paperSource.CommandChoice.SelectedText = "";
                paperSource.CommandChoice.SelectedText = Engine.PaperSource;
            }
        }

        /// <summary>
        /// Returns the first item whose command ID matches, cast with as, so both a matching item
        /// that is not a combo box and no match at all give null.
        /// </summary>
        private LfToolbarComboBoxItem GetComboBoxItem(string commandId) {
            foreach (LfToolbarItem item in Items) {
                if (item.Command.ID == commandId) {
                    return item as LfToolbarComboBoxItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the choices and then refills them from the engine; an exception is shown to the
        /// user rather than thrown, and may leave the list empty or partly filled.
        /// </summary>
        protected virtual void UpdatePaperSizeChoices(LfToolbarComboBoxItem toolbarItem) {
            try {
                CommandChoice cmd = toolbarItem.CommandChoice;
                cmd.Choices.Clear();

                foreach (string paperSize in Engine.PaperSizes) {
                    cmd.Choices.Add(paperSize);
                }

            }
            catch (Exception exc) {
                BaseProject.ShowErrorMessage(exc);
            }
        }

        /// <summary>
        /// Adapter between the Update event's arguments and UpdateCommand.
        /// </summary>
        protected void SCEngineCommandUpdate(object source, Command e) {
            UpdateCommand(e);
        }

        /// <summary>
        /// The TextChanged handlers ignore senders that are not combo boxes, while the
        /// SelectionChanged handlers cast directly and throw on such senders; both write
        /// SelectedText to the engine.
        /// </summary>
        protected void paperSize_TextChanged(object sender, EventArgs e) {
            LfToolbarComboBoxItem comboBox = sender as LfToolbarComboBoxItem;
            if (comboBox != null) {
                Engine.PaperSize = comboBox.SelectedText;
            }
        }

        protected void paperSize_DelayLoadRequested(object sender, EventArgs e) {
            UpdatePaperSizeChoices(sender as LfToolbarComboBoxItem);
        }

        protected void colorFormats_SelectionChanged(object sender, EventArgs e) {
            Engine.ColorFormat = ((LfToolbarComboBoxItem)sender).SelectedText;
        }

        protected void colorFormats_DelayLoadRequested(object sender, EventArgs e) {
            UpdateColorFormatChoices(sender as LfToolbarComboBoxItem);
        }

        /// <summary>
        /// Same clear-and-refill pattern as UpdatePaperSizeChoices, sourced from
        /// Engine.ColorFormats.
        /// </summary>
        protected void UpdateColorFormatChoices(LfToolbarComboBoxItem lfToolbarComboBoxItem) {
            try {
                CommandChoice cmd = lfToolbarComboBoxItem.CommandChoice;
                cmd.Choices.Clear();

                foreach (string colorFormat in Engine.ColorFormats) {
                    cmd.Choices.Add(colorFormat);
                }

            }
            catch (Exception exc) {
                BaseProject.ShowErrorMessage(exc);
            }
        }

        protected void colorFormats_TextChanged(object sender, EventArgs e) {
            LfToolbarComboBoxItem comboBox = sender as LfToolbarComboBoxItem;
            if (comboBox != null) {
                Engine.ColorFormat = comboBox.SelectedText;
            }
        }

        protected void paperSources_SelectionChanged(object sender, EventArgs e) {
            Engine.PaperSource = ((LfToolbarComboBoxItem)sender).SelectedText;
        }

        protected void paperSources_DelayLoadRequested(object sender, EventArgs e) {
            UpdatePaperSourceChoices(sender as LfToolbarComboBoxItem);
        }

        protected void UpdatePaperSourceChoices(LfToolbarComboBoxItem lfToolbarComboBoxItem) {
            try {
                CommandChoice cmd = lfToolbarComboBoxItem.CommandChoice;
                cmd.Choices.Clear();

                foreach (string paperSource in Engine.PaperSources) {
                    cmd.Choices.Add(paperSource);
                }

            }
            catch (Exception exc) {
                BaseProject.ShowErrorMessage(exc);
            }
        }

        protected void paperSources_TextChanged(object sender, EventArgs e) {
            LfToolbarComboBoxItem comboBox = sender as LfToolbarComboBoxItem;
            if (comboBox != null) {
                Engine.PaperSource = comboBox.SelectedText;
            }
        }

        protected void paperSize_SelectionChanged(object sender, EventArgs e) {
            Engine.PaperSize = ((LfToolbarComboBoxItem)sender).SelectedText;
        }
    }
}
