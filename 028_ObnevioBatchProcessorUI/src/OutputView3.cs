using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    public class OutputView3 : BackendUserControl, IOutputViewControl, ISupportEditMenu, IBackendItemNotifications
    {
        #region Fields

        /// <summary>
        ///   The custom format applied to user settings names for colors (e.g. "OutputWarningsColor").
        /// </summary>
        /// <remarks>
        ///   The placeholder <c>{0}</c> is replaced with the name of the <see cref="OutputMessageType"/>.
        /// </remarks>
        public const string OptionFormat = "Output{0}Color";

        /// <summary>
        ///   The control used to display the output text.
        /// </summary>
        private VirtualTextDisplay uxDisplay;
        private Boolean highlightTokens = false;
        private IOutputViewTheme customTheme;

        /// <summary>
        ///   The handler for context menu items' click events.
        /// </summary>
        private EventHandler menuItemClickHandler;

        Boolean allowCustomizeTokens = true;
        Boolean allowCustomizeWarnings = true;
        Boolean allowCustomizeErrors = true;
        Boolean allowCustomizeMessages = true;
        Boolean allowCustomizeProcessingSummaries = true;
        Boolean allowCustomizeProcessNames = true;
        Boolean allowCustomizeFont = true;
        Boolean highlightProcessNames = true;

        /// <summary>
        /// A custom mapping of <see cref="OutputMessageType"/> to 
        /// strings which define the labels for each customizable color.
        /// </summary>
        private Dictionary<OutputMessageType, string> messageNames;

        /// <summary>
        /// OutputView auto save variables
        /// </summary>
        private Boolean autoSave = false;
        private String autoSavePath = null;
        private Timer autoSaveTimer;
        private int autoSaveFrequency = 300000; // 5 minutes
        private Boolean hasChanged;

        /// <summary>
        /// Specifies whether to show output windows or not
        /// </summary>
        private Boolean autoShowEnabled = true;

        private Boolean isAlreadySelecting;
        #endregion

        #region Constructor

        #pragma warning disable 618
        /// <summary>
        ///   Initializes a new instance of the <see cref="OutputView3"/> class.
        /// </summary>
        public OutputView3()
        {
            // The key identifies this pane to the host, presumably for docking and lookup, so it
            // must stay fixed.
            Key = "Output Log";

            BackColor = Theme.OutputViewBackColor;
            ForeColor = Theme.OutputViewTextColor;

            this.InitializeComponent();
            this.uxDisplay.ContentChanged += new EventHandler(Display_ContentChanged);
            uxDisplay.ItemActivated += new EventHandler<Obnevio.EventArgs<object>>(Display_ItemActivated);
            // This is set after InitializeComponent because the property writes straight into
            // uxDisplay.
            this.AutoAddNewLineBetweenMessages = true;

            foreach (OutputMessageType outputMessageType in Enum.GetValues(typeof(OutputMessageType)))
            {
                if (Theme.IsMessageTypeSupported(outputMessageType))
                {
                    // Colours are appended in enum order, skipping unsupported types. The index
                    // setters cast the enum to int, so they only line up when every type before a
                    // given one is supported.
                    this.uxDisplay.Colors.Add(Theme.GetMessageTypeColor(outputMessageType));
                }
            }
            // The menu is built last, after the display exists, because it reads the display's
            // state and the label map.
            ConstructContextMenu();
        }
        #pragma warning restore 618

        #endregion Constructor

        #region Properties

        #region ISupportCustomizableColor<OutputMessageType> Implementation
        /// <summary>
        /// Gets or sets the custom text color for error messages
        /// </summary>
        public Color ErrorColor
        {
            // The colour list is indexed by the enum's numeric value, so each message type's value
            // must equal its slot in Colors.
            get { return this.uxDisplay.Colors[(int)OutputMessageType.Error]; }
            set
            {
                // When customisation of this type is disallowed, the assignment is silently
                // ignored. Setting the property does not persist it; only the menu path and
                // ResetColors call OnColorCustomized.
                if (this.uxDisplay.Colors[(int)OutputMessageType.Error] != value && AllowCustomizeErrors)
                {
                    this.uxDisplay.Colors[(int)OutputMessageType.Error] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom text color for warning messages
        /// </summary>
        public Color WarningColor
        {
            get { return this.uxDisplay.Colors[(int)OutputMessageType.Warning]; }
            set
            {
                if (this.uxDisplay.Colors[(int)OutputMessageType.Warning] != value && AllowCustomizeWarnings)
                {
                    this.uxDisplay.Colors[(int)OutputMessageType.Warning] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom text color for regular messages
        /// </summary>
        public Color InformationColor
        {
            get { return this.uxDisplay.Colors[(int)OutputMessageType.Information]; }
            set
            {
                if (this.uxDisplay.Colors[(int)OutputMessageType.Information] != value && AllowCustomizeMessages)
                {
                    this.uxDisplay.Colors[(int)OutputMessageType.Information] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom text color for tokens
        /// </summary>
        /// <see cref="Obnevio.TokenParser"/>
        public Color TokenColor
        {
            get { return this.uxDisplay.Colors[(int)OutputMessageType.Token]; }
            set
            {
                if (this.uxDisplay.Colors[(int)OutputMessageType.Token] != value && AllowCustomizeTokens)
                {
                    this.uxDisplay.Colors[(int)OutputMessageType.Token] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom text color for process names
        /// </summary>
        public Color ProcessNameColor
        {
            get { return this.uxDisplay.Colors[(int)OutputMessageType.ProcessName]; }
            set
            {
                if (this.uxDisplay.Colors[(int)OutputMessageType.ProcessName] != value
                    && AllowCustomizeProcessNames)
                {
                    this.uxDisplay.Colors[(int)OutputMessageType.ProcessName] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom text color for processing summaries
        /// </summary>
        public Color ProcessingSummaryColor
        {
            get { return this.uxDisplay.Colors[(int)OutputMessageType.ProcessingSummary]; }
            set
            {
                if (this.uxDisplay.Colors[(int)OutputMessageType.ProcessingSummary] != value && AllowCustomizeProcessingSummaries)
                {
                    this.uxDisplay.Colors[(int)OutputMessageType.ProcessingSummary] = value;
                }
            }
        }

        /// <summary>
        /// Resets the colors of all message types.
        /// </summary>
        public void ResetColors()
        {
            // Theme colours are reloaded first and then written to the options, so a reset also
            // overwrites earlier saved customisations.
            LoadColorsFromTheme();

            foreach (OutputMessageType messageType in Enum.GetValues(typeof(OutputMessageType)))
            {
                if (Theme.IsMessageTypeSupported(messageType))
                {
                    this.OnColorCustomized(messageType);
                }
            }
        }
        #endregion

        public IOutputViewTheme Theme
        {
            // A null custom theme falls back to the shared default, so Theme never returns null
            // unless the default itself is null.
            get { return customTheme ?? BPTheme.Default; }
            set
            {
                // Assigning the default theme is ignored, so customTheme stays as it was and does
                // not fall back to null. Setting null clears the custom theme, but colours are
                // only reloaded when the value differs.
                if (customTheme != value && value != BPTheme.Default)
                {
                    customTheme = value;
                    LoadColorsFromTheme();
                }
            }
        }

        #region ISupportRestrictableSpecialVisibility Implementation
        /// <summary>
        /// If true, allows customization of <see cref="WarningColor"/> and 
        /// its visibility on the context menu, if false, hides it.
        /// </summary>
        public Boolean AllowCustomizeWarnings
        {
            get { return this.allowCustomizeWarnings; }
            set
            {
                this.allowCustomizeWarnings = value;
            }
        }
        /// <summary>
        /// If true, allows customization of <see cref="TokenColor"/> and 
        /// its visibility on the context menu, if false, hides it.
        /// </summary>
        public Boolean AllowCustomizeTokens
        {
            get { return this.allowCustomizeTokens; }
            set
            {
                this.allowCustomizeTokens = value;
            }
        }
        /// <summary>
        /// If true, allows customization of <see cref="ErrorColor"/> and 
        /// its visibility on the context menu, if false, hides it.
        /// </summary>
        public Boolean AllowCustomizeErrors
        {
            get { return this.allowCustomizeErrors; }
            set
            {
                this.allowCustomizeErrors = value;
            }
        }
        /// <summary>
        /// If true, allows customization of <see cref="ProcessingSummaryColor"/> and 
        /// its visibility on the context menu, if false, hides it.
        /// </summary>
        public Boolean AllowCustomizeProcessingSummaries
        {
            get { return this.allowCustomizeProcessingSummaries; }
            set
            {
                this.allowCustomizeProcessingSummaries = value;
            }
        }
        /// <summary>
        /// If true, allows customization of <see cref="ProcessNameColor"/> and 
        /// its visibility on the context menu, if false, hides it.
        /// </summary>
        public Boolean AllowCustomizeProcessNames
        {
            get { return this.allowCustomizeProcessNames; }
            set
            {
                this.allowCustomizeProcessNames = value;
            }
        }

        public Boolean AllowCustomizeMessages
        {
            get { return this.allowCustomizeMessages; }
            set
            {
                this.allowCustomizeMessages = value;
            }
        }
        #endregion
        #region ISupportResettableComponent Implementation
        /// <summary>
        /// If true, allows customization of the font and 
        /// its visibility on the context menu, if false, hides it.
        /// </summary>
        public Boolean AllowCustomizeFont
        {
            get { return this.allowCustomizeFont; }
            set
            {
                this.allowCustomizeFont = value;
            }
        }

        /// <summary>
        /// Resets the font.
        /// </summary>
        public void ResetFont()
        {
            this.uxDisplay.Font = SystemFonts.DefaultFont;
            this.OnFontCustomized();
        }
        #endregion

        /// <summary>
        /// Specifies whether or not to show new lines to specify the completion of one print message
        /// </summary>
        public Boolean AutoAddNewLineBetweenMessages
        {
            get { return this.uxDisplay.WhitespaceBetweenMessages > 0; }
            // Turning this on sets a gap of 6 between messages, and turning it off sets 0. The
            // getter only tests for a gap above zero, so any positive gap reads as true.
            set { this.uxDisplay.WhitespaceBetweenMessages = value ? 6 : 0; }
        }

        /// <summary>
        /// Gets or sets whether process names in the output view are highlighted.
        /// </summary>
        public Boolean HighlightProcessNames
        {
            get { return this.highlightProcessNames; }
            set { this.highlightProcessNames = value; }
        }

        /// <summary>
        /// Specifies whether or not tokens should be highlighted in the display. Highlighting tokens
        /// requires first parsing all output messages, and can in some cases result in less
        /// responsive performance, although this has not yet been thoroughly tested.
        /// </summary>
        public Boolean HighlightTokens
        {
            get { return this.highlightTokens; }
            set { this.highlightTokens = value; }
        }

        /// <summary>
        /// Specifies whether or not to auto save the output to file.
        /// </summary>
        public Boolean AutoSave
        {
            get { return this.autoSave; }
            set
            {
                // The timer is started or stopped only when the value actually changes. Turning
                // auto-save off before the timer exists does nothing, which is why the null check
                // is there.
                if (this.autoSave != value)
                {
                    this.autoSave = value;
                    if (this.autoSave)
                    {
                        // The getter builds the timer on first use, so the interval applied is the
                        // current AutoSaveFrequency.
                        this.AutoSaveTimer.Start();
                    }
                    else if (this.autoSaveTimer != null)
                    {
                        this.AutoSaveTimer.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the path of the file for output view auto saving.
        /// </summary>
        public virtual String AutoSavePath
        {
            get { return this.autoSavePath; }
            set { this.autoSavePath = value; }
        }

        /// <summary>
        /// Returns the frequency used to auto save.
        /// </summary>
        public int AutoSaveFrequency
        {
            get { return this.autoSaveFrequency; }
            set
            {
                if (this.autoSaveFrequency != value)
                {
                    this.autoSaveFrequency = value;
                    if (this.autoSaveTimer != null)
                    {
                        // The interval is given in milliseconds; the default 300000 is five
                        // minutes. A value of zero or below is rejected by the Windows Forms
                        // timer.
                        this.autoSaveTimer.Interval = value;
                    }
                }
            }
        }
        #endregion

        #region IEditMenu Implementation
        /// <summary>
        ///   Gets a value indicating whether no changes have been made.
        /// </summary>
        /// <returns><c>False</c>.</returns>
        bool ISupportEditMenu.CanUndo()
        {
            return false;
        }

        /// <summary>
        ///   Gets a value indicating whether there are no changes to reapply.
        /// </summary>
        /// <returns><c>False</c>.</returns>
        bool ISupportEditMenu.CanRedo()
        {
            return false;
        }
        
        /// <summary>
        ///   Gets a value indicating whether this control is read-only.
        /// </summary>
        /// <returns><c>False</c>.</returns>
        bool ISupportEditMenu.CanCut()
        {
            return false;
        }

        /// <summary>
        ///   Gets a value indicating whether there is a selection to copy.
        /// </summary>
        /// <returns><c>True</c> if there are one or more messages selected.</returns>
        bool ISupportEditMenu.CanCopy()
        {
            return uxDisplay.SelectedMessageCount > 0;
        }

        /// <summary>
        ///   Gets a value indicating whether you can paste from the clipboard.
        /// </summary>
        /// <returns><c>False</c>.</returns>
        bool ISupportEditMenu.CanPaste()
        {
            return false;
        }

        /// <summary>
        ///   Gets a value indicating whether this control is read-only.
        /// </summary>
        /// <returns><c>False</c>.</returns>
        bool ISupportEditMenu.CanDelete()
        {
            return false;
        }

        /// <summary>
        ///   Gets a value indicating whether some but not all messages are selected.
        /// </summary>
        /// <returns>
        ///   <c>True</c> if at least one message is unselected and one message is selected.
        /// </returns>
        bool ISupportEditMenu.CanSelectAll()
        {
            // This is false when nothing is shown or when everything is already selected.
            return uxDisplay.SelectedMessageCount < uxDisplay.MessageCount && uxDisplay.MessageCount > 0;
        }

        /// <summary>
        ///   Undoes the last change.
        /// </summary>
        /// <remarks>
        ///   This operation is not supported and always throws an exception.
        /// </remarks>
        /// <exception cref="NotSupportedException">
        ///   Undo operations aren't available on the output view control.
        /// </exception>
        void ISupportEditMenu.Undo()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///   Reapplies the next change.
        /// </summary>
        /// <remarks>
        ///   This operation is not supported and always throws an exception.
        /// </remarks>
        /// <exception cref="NotSupportedException">
        ///   Redo operations aren't available on the output view control.
        /// </exception>
        void ISupportEditMenu.Redo()
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        ///   Cuts the selection.
        /// </summary>
        /// <remarks>
        ///   This operation is not supported and always throws an exception.
        /// </remarks>
        /// <exception cref="NotSupportedException">
        ///   Cut operations aren't available on the output view control.
        /// </exception>
        void ISupportEditMenu.Cut()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///   Copies the selected messages to the clipboard.
        /// </summary>
        void ISupportEditMenu.Copy()
        {
            StringBuilder payload = new StringBuilder();

            foreach (VirtualTextDisplay.Message message in uxDisplay.SelectedMessages)
            {
                payload.AppendLine(message.Text);
            }
            // The clipboard is cleared before setting text, so old formats do not linger. SetText
            // throws on an empty string, which happens when nothing is selected; the menu item is
            // disabled in that case.
            System.Windows.Forms.Clipboard.Clear();
            System.Windows.Forms.Clipboard.SetText(payload.ToString());
        }
        
        /// <summary>
        ///   Paste contents of clipboard.
        /// </summary>
        /// <remarks>
        ///   This operation is not supported and always throws an exception.
        /// </remarks>
        /// <exception cref="NotSupportedException">
        ///   The output view control cannot be modified by hand.
        /// </exception>
        void ISupportEditMenu.Paste()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///   Deletes the selected messages.
        /// </summary>
        /// <remarks>
        ///   This operation is not supported and always throws an exception.
        /// </remarks>
        /// <exception cref="NotSupportedException">
        ///   The output view control cannot be modified by hand.
        /// </exception>
        void ISupportEditMenu.Delete()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///   Selects all messages in the output view.
        /// </summary>
        void ISupportEditMenu.SelectAll()
        {
            this.uxDisplay.SelectAll();
        }

        #endregion IEditMenu Implementation
        #region IVirtualComponentNotifications Implementation
        void IBackendItemNotifications.OnIsVisibleChanged(bool isVisible)
        {
            if (isVisible)
            {
                // Refreshing is put off while the pane is hidden or inactive. It is forced here
                // when the pane is shown or activated, with false passed through as given.
                uxDisplay.UpdateUI(false);
            }
        }

        void IBackendItemNotifications.OnIsActiveChanged(bool isActive)
        {
            if (isActive)
            {
                uxDisplay.UpdateUI(false);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether output windows show or not
        /// </summary>
        public Boolean AutoShowEnabled
        {
            get { return this.autoShowEnabled; }
            set { this.autoShowEnabled = value; }
        }
        #endregion Properties

        #region Methods

        #region Writing and Editing Output

        /// <summary>
        /// Appends a message to the output view.
        /// </summary>
        /// <param name="message"></param>
        public void Write(String message)
        {
            if (this.ShouldAddMessages)
            {
                uxDisplay.AddMessage(new VirtualTextDisplay.Message(message));
            }
        }

        /// <summary>
        /// Writes a range of messages.
        /// </summary>
        /// <param name="messages"></param>
        public void Write(IEnumerable<string> messages)
        {
            if (this.ShouldAddMessages)
            {
                List<VirtualTextDisplay.Message> messageList = new List<VirtualTextDisplay.Message>();
                foreach (var message in messages)
                {
                    messageList.Add(new VirtualTextDisplay.Message(message));
                }
                uxDisplay.AddMessages(messageList.ToArray());
            }
        }

        /// <summary>
        /// Saves the output to a user specified text file.
        /// </summary>
        /// <returns>true if the save succeeded</returns>
        public virtual Boolean SaveToText()
        {
            return SaveToText(String.Empty, true);
        }

        /// <summary>
        /// Specifies whether or not the contents of the output view are empty.
        /// </summary>
        public Boolean ContainsText
        {
            get { return uxDisplay.MessageCount > 0; }
        }

        /// <summary>
        /// Loading from a file is not supported by this control.
        /// </summary>
        /// <param name="filename"></param>
        public void Load(string filename)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Saving through this method is not supported by this control; use <see cref="SaveToText(String, Boolean)"/>.
        /// </summary>
        /// <param name="filename"></param>
        public void Save(string filename)
        {
            throw new NotSupportedException();
        }
        #endregion Writing and Editing Output

        #region Message Logging
        /// <summary>
        ///   Appends a message to the output control.
        /// </summary>
        /// <param name="message">
        ///   A description of the message, along with other metadata.
        /// </param>
        public void AddMessage(OutputMessage message)
        {
            // If messages are still its being printed in to the output view when the session gets disconnected, dont add the messages anymore
            if (!ShouldAddMessages)
            {
                return;
            }

            bool hasBackwardsChars = VirtualTextDisplay.Message.DoesTextHaveBackwardsCharacters(message.Message, uxDisplay.RightToLeft == RightToLeft.Yes);
            VirtualTextDisplay.MessageState messageState = VirtualTextDisplay.MessageState.Copyable | VirtualTextDisplay.MessageState.WhitespaceAfter;
            List<VirtualTextDisplay.Phrase> processNamesAndTokensPhrases = null;

            // Right-to-left text gets no phrase highlighting. The message is flagged RightToLeft
            // instead, and phrase offsets are never applied to it.
            if (!hasBackwardsChars)
            {
                processNamesAndTokensPhrases = this.GetProcessNamesAndTokensPhrases(message.Message);
            }
            else
            {
                messageState |= VirtualTextDisplay.MessageState.RightToLeft;
            }

            // The list is null when the text had backwards characters, so both the null check and
            // the count check are needed before choosing a phrased message.
            if (processNamesAndTokensPhrases != null && processNamesAndTokensPhrases.Count > 0)
            {
                VirtualTextDisplay.PhrasedMessage phrasedMessage = new VirtualTextDisplay.PhrasedMessage(
                                message.Message,
                                (byte)message.Type,
                                messageState,
                                message);
                phrasedMessage.AddPhrases(processNamesAndTokensPhrases);
                uxDisplay.AddMessage(phrasedMessage);
            }
            else
            {
                uxDisplay.AddMessage(new VirtualTextDisplay.Message(message.Message, (byte)message.Type, messageState, message));
            }

            OnMessageAdded(message);
        }

        /// <summary>
        ///   Adds one or more messages to the output control.
        /// </summary>
        /// <param name="messages">
        ///   The messages to output, along with other metadata.
        /// </param>
        public void AddMessages(IEnumerable<OutputMessage> messages)
        {
            // If messages are still its being printed in to the output view when the session gets disconnected, dont add the messages anymore
            if (!ShouldAddMessages)
            {
                return;
            }

            List<VirtualTextDisplay.Message> newMessages = new List<VirtualTextDisplay.Message>();
            foreach (OutputMessage message in messages)
            {
                // Unlike AddMessage, this batch path skips the right-to-left check.
                VirtualTextDisplay.MessageState messageState = VirtualTextDisplay.MessageState.Copyable | VirtualTextDisplay.MessageState.WhitespaceAfter;
                List<VirtualTextDisplay.Phrase> processNamesAndTokensPhrases = this.GetProcessNamesAndTokensPhrases(message.Message);

                if (processNamesAndTokensPhrases.Count > 0)
                {
                    VirtualTextDisplay.PhrasedMessage phrasedMessage = new VirtualTextDisplay.PhrasedMessage(
                                    message.Message,
                                    (byte)message.Type,
                                    messageState,
                                    message);
                    phrasedMessage.AddPhrases(processNamesAndTokensPhrases);
                    newMessages.Add(phrasedMessage);
                }
                else
                {
                    newMessages.Add(new VirtualTextDisplay.Message(message.Message, (byte)message.Type, messageState, message));
                }
            }

            uxDisplay.AddMessages(newMessages.ToArray());
            // This is passed the original enumerable, which is enumerated a second time here. A
            // single-pass sequence would show nothing to the auto-show logic.
            OnMessagesAdded(messages);
        }

        /// <summary>
        ///   Clears all output logs from this control.
        /// </summary>
        public void Clear()
        {
            if (this.InvokeRequired)
            {
                // Clearing is queued on the main form's thread rather than this control's.
                // BeginInvoke returns at once, so the display may still hold messages right after
                // Clear returns.
                BPManager.Instance.MainForm.BeginInvoke(new MethodInvoker(uxDisplay.Clear));
            }
            else
            {
                uxDisplay.Clear();
            }
        }
        #endregion Message Logging
        #endregion Methods

        #region Protected Properties
        /// <summary>
        /// Gets a custom mapping of <see cref="OutputMessageType"/> to 
        /// strings which define the labels for each customizable color.
        /// </summary>
        protected Dictionary<OutputMessageType, string> CustomizeMessageMap
        {
            get
            {
                if (messageNames == null)
                {
                    messageNames = new Dictionary<OutputMessageType, string>();
                    messageNames[OutputMessageType.Information] = Resources.CustomizeMessageColor;
                    messageNames[OutputMessageType.Warning] = Resources.CustomizeWarningColor;
                    messageNames[OutputMessageType.Error] = Resources.CustomizeErrorColor;
                    messageNames[OutputMessageType.Token] = Resources.CustomizeTokenColor;
                    messageNames[OutputMessageType.ProcessingSummary] = Resources.CustomizeProcessingSummaryColor;
                    messageNames[OutputMessageType.ProcessName] = Resources.CustomizeProcessNameColor;
                }
                return messageNames;
            }
        }

        /// <summary>
        /// Returning false keeps Windows Forms from mirroring the child layout when RightToLeft is
        /// set. Direction is instead handled per message and passed on to the context menu.
        /// </summary>
        protected override bool RightToLeftAutoLayout
        {
            get { return false; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Saves the output to a user specified text file.
        /// </summary>
        /// <param name="file">The output output view file path.</param>
        /// <param name="showSaveFileDialog">if true, show save file dialog to let the user change output file path, file name or file type.</param>
        /// <returns>true if the save succeeded</returns>
        public Boolean SaveToText(String file, Boolean showSaveFileDialog)
        {
            if (showSaveFileDialog)
            {
                try
                {
                    // The flag is raised around the dialog and always cleared in finally, even
                    // when the dialog throws or is cancelled.
                    Obnevio.Project.BaseProject.ModalWindowDisplaying = true;

                    using (SaveFileDialog dialog = new SaveFileDialog())
                    {
                        dialog.Title = Resources.OutputView_SaveDialogTitle;
                        dialog.Filter = Resources.TextFileFilter;
                        dialog.FilterIndex = 0;

                        dialog.FileName = file;

                        // Doesn't check path exist, because user may intend to create new path when he/she wants to save output file to it.
                        dialog.CheckPathExists = false;
                        // Doesn't prompt to create file, because if users selects existing file, whether clicking yes or no, it will lead to exceptions.
                        dialog.CreatePrompt = false;

                        if (dialog.ShowDialog(this.FindForm()) == DialogResult.OK)
                        {
                            file = dialog.FileName;
                        }
                        else
                        {
                            // A cancelled dialog returns false before anything is written. The
                            // finally block still resets the flag.
                            return false;
                        }
                    }
                }
                finally
                {
                    Obnevio.Project.BaseProject.ModalWindowDisplaying = false;
                }
            }

            // An empty path without the dialog saves nothing and returns false, which is how
            // auto-save reacts to a missing path.
            if (!string.IsNullOrEmpty(file))
            {
                try
                {
                    // A bare file name gives an empty directory, which Directory.Exists rejects
                    // and CreateDirectory throws on. That exception lands in the catch below and
                    // the save reports failure.
                    string directory = Path.GetDirectoryName(file);
                    if (!Directory.Exists(directory))
                    {
                        // Create path and all sub-directories
                        Directory.CreateDirectory(directory);
                    }

                    // StreamWriter overwrites any existing file and writes UTF-8 without a byte
                    // order mark.
                    using (StreamWriter writer = new StreamWriter(file))
                    {
                        foreach (VirtualTextDisplay.Message message in uxDisplay.Messages)
                        {
                            writer.WriteLine(message.Text);
                            // An empty line follows each message, so the file puts blank lines
                            // between entries. Copy, by contrast, puts one message per line.
                            writer.WriteLine();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Obnevio.Project.BaseProject.ShowErrorMessage(String.Format(Resources.OutputView_SaveFailed, file), ex);
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Suspend update on the output view
        /// </summary>
        public void SuspendUpdate()
        {
            uxDisplay.SuspendPainting();
        }

        /// <summary>
        /// Resume update on the output view
        /// </summary>
        public void ResumeUpdate()
        {
            uxDisplay.ResumePainting();
        }

        /// <summary>
        /// Select and show the specified output.
        /// </summary>
        /// <param name="keyToSelect">The key of the output to select.</param>
        public void Select(string keyToSelect)
        {
            // This guards against re-entry: a designer handling an activated message may call back
            // into Select, and that call must not move the selection while navigation is under
            // way.
            if (!isAlreadySelecting)
            {
                if (this.InvokeRequired)
                {
                    // Invoke is synchronous, so the marshalled call has finished before Select
                    // returns. The flag is checked again inside it.
                    MethodInvoker del = () => Select(keyToSelect);
                    this.Invoke(del);
                }
                else
                {
                    uxDisplay.SelectByTag(keyToSelect, FindingDelegateCreator);
                }
            }
        }

        /// <summary>
        /// Creates a predicate to determine if the OutputMessage matches the key argument.
        /// </summary>
        /// <param name="tag">The tag to be passed as an argument to the predicate delegate.</param>
        /// <returns>A delegate if OutputMessage's document key matches the tag.</returns>
        private Predicate<VirtualTextDisplay.Message> FindingDelegateCreator(string tag)
        {
            return delegate(VirtualTextDisplay.Message second)
            {
                // An empty or null key never matches, so Select with no key selects nothing.
                // Untagged messages, such as those from Write, are skipped as well.
                if (String.IsNullOrEmpty(tag))
                {
                    return false;
                }
                OutputMessage outputMessage = second.Tag as OutputMessage;
                if (outputMessage == null)
                {
                    return false;
                }
                return outputMessage.DocumentKey.ToString() == tag;
            };
        }
        #endregion

        #region Custom Colors Populator

        public void ResetCustomizeColorMenu()
        {
            // The lookup is by the item name given in ConstructContextMenu; replacing
            // ContextMenuStrip would make this cast fail.
            ConstructCustomizeColorMenu((ToolStripMenuItem)ContextMenuStrip.Items["CustomizeColors"]);
        }

        /// <summary>
        /// Replaces the message label for a specific message type.
        /// </summary>
        /// <param name="messageType">a message type recognized by the output viewer</param>
        /// <param name="message">the message label to display for the message type</param>
        public void SetCustomizeColorMessage(OutputMessageType messageType, string message)
        {
            CustomizeMessageMap[messageType] = message;
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            // The context menu does not inherit RightToLeft from the control automatically, so it
            // is copied here and again whenever the menu is replaced.
            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.RightToLeft = RightToLeft;
            }
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);

            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.RightToLeft = RightToLeft;
            }
        }
        #endregion

        /// <summary>
        ///   Persists the customization status a particular output message type.
        /// </summary>
        /// <param name="messageType">a message type to save the color for</param>
        protected virtual void OnColorCustomized(OutputMessageType messageType)
        {
            if (BPManager.Instance.Options != null)
            {
                // The option key follows OptionFormat, so the Error type is stored as
                // "OutputErrorColor".
                BPManager.Instance.Options.SetOption(String.Format(OptionFormat, messageType.ToString()), uxDisplay.Colors[(int)messageType]);
            }
        }

        /// <summary>
        ///   Persists the customization status for the font.
        /// </summary>
        protected virtual void OnFontCustomized()
        {
            if (BPManager.Instance.Options != null)
            {
                BPManager.Instance.Options.SetOption("OutputPaneFont", this.uxDisplay.Font);
            }
        }

        /// <summary>
        /// Shows the output window for the added message, unless the message is non-focusing.
        /// </summary>
        /// <param name="message"></param>
        protected virtual void OnMessageAdded(OutputMessage message)
        {
            if (!message.NonFocusing)
            {
                // ShowWindow makes its own ShouldShowWindow check, so a non-focusing message never
                // shows the window, and neither does a focusing one whose type is not enabled.
                this.ShowWindow(message.Type);
            }
        }

        /// <summary>
        /// This is the batch version of OnMessageAdded; it is overridable so that subclasses can
        /// change when the pane is shown.
        /// </summary>
        protected virtual void OnMessagesAdded(IEnumerable<OutputMessage> messages)
        {
            foreach (var message in messages)
            {
                // Only the first qualifying message brings the window up, so one batch activates
                // it at most once.
                if (!message.NonFocusing && ShouldShowWindow(message.Type))
                {
                    ShowWindow(message.Type);
                    return;
                }
            }
        }

        /// <summary>
        /// Determine if the specified Output View window should be shown or not
        /// </summary>
        /// <param name="messageType"></param>
        /// <returns>True if the window should be shown</returns>
        protected virtual Boolean ShouldShowWindow(OutputMessageType messageType)
        {
            // Each option is read only when the type matches, because the && short-circuits.
            // Options is dereferenced here without the null check that OnColorCustomized uses.
            Boolean error = (messageType == OutputMessageType.Error) && BPManager.Instance.Options.GetOption<Boolean>("ShowOutputPaneOnError", true);

            Boolean warning = (messageType == OutputMessageType.Warning) && BPManager.Instance.Options.GetOption<Boolean>("ShowOutputPaneOnWarning", true);

            Boolean summary = (messageType == OutputMessageType.ProcessingSummary) && BPManager.Instance.Options.GetOption<Boolean>("ShowOutputPaneOnSummary", true);
            
            return (AutoShowEnabled && (error || warning || summary));
        }

        /// <summary>
        ///   Specifies whether the OutputView instance should add messages or not.
        /// </summary>
        protected virtual Boolean ShouldAddMessages
        {
            // Subclasses override this to stop messages from being added, for example once a
            // session ends. Every Write and Add path checks it first.
            get
            {
                // OutputView instances should always allow adding messages by default.
                return true;
            }
        }

        private void ShowWindow(OutputMessageType messageType)
        {
            if (ShouldShowWindow(messageType))
            {
                // Activation must run on the main form's UI thread. From another thread the call
                // is queued back to this same method with BeginInvoke, and the check repeats
                // there.
                if (!BPManager.Instance.MainForm.InvokeRequired)
                {
                    BPManager.Instance.MainForm.Activate(this);
                }
                else
                {
                    ShowWindowHandler d = new ShowWindowHandler(this.ShowWindow);
                    BPManager.Instance.MainForm.BeginInvoke(d, new object[] { messageType });
                }
            }
        }

        private delegate void ShowWindowHandler(OutputMessageType messageType);

        private void LoadColorsFromTheme()
        {
            if (Theme != null)
            {
                this.uxDisplay.SuspendPainting();
                foreach (OutputMessageType outputMessageType in Enum.GetValues(typeof(OutputMessageType)))
                {
                    if (Theme.IsMessageTypeSupported(outputMessageType))
                    {
                        // Colours are written by index, so the Colors list must already hold a
                        // slot for each supported type. The constructor fills these slots.
                        this.uxDisplay.Colors[(int)outputMessageType] = Theme.GetMessageTypeColor(outputMessageType);
                    }
                }
                this.uxDisplay.ResumePainting();
            }
        }

        private class CustomizeColorMenuItem : ToolStripMenuItem
        {
            /// <summary>
            /// The message type travels with the menu item, so one click handler can tell which
            /// colour was chosen.
            /// </summary>
            OutputMessageType messageType;
            public CustomizeColorMenuItem(string text, EventHandler clickHandler, OutputMessageType messageType)
                : base(text, null, clickHandler)
            {
                this.messageType = messageType;
            }

            public OutputMessageType MessageType
            {
                get { return messageType; }
            }
        }

        #region Phrase Extraction and Parsing functions

        /// <summary>
        /// Select the ranges of tokens and process names within this message, and return them
        /// as an enumerable of a <see cref="Phrase"/> with a respective color.
        /// </summary>
        /// <param name="message">the message to highlight specific text from</param>
        /// <returns>The list of phrases to color in the message, or the original
        /// message marked up unmodified.</returns>
        private List<VirtualTextDisplay.Phrase> GetProcessNamesAndTokensPhrases(String message)
        {
            List<VirtualTextDisplay.Phrase> phrases = new List<VirtualTextDisplay.Phrase>();

            // With no session open there are no process names to look up, so tokens are not
            // highlighted either, and the list comes back empty.
            if (BPManager.Instance.CurrentSession != null)
            {
                if (HighlightProcessNames)
                {
                    var processNames = this.GetCurrentSessionProcessNames();
                    foreach (var processName in processNames)
                    {
                        // The name is escaped so that characters like '.' or '(' in a process name
                        // match literally. Every occurrence is marked, including ones inside
                        // longer words.
                        MatchCollection matchCollection = Regex.Matches(message, Regex.Escape(processName));
                        foreach (Match wordMatch in matchCollection)
                        {
                            phrases.Add(new VirtualTextDisplay.Phrase(wordMatch.Index, wordMatch.Length, (byte)OutputMessageType.ProcessName));
                        }
                    }
                }

                if (HighlightTokens)
                {
                    var tokenMatches = TokenParser.RetrieveTokens(message);
                    foreach (TokenParserMatch match in tokenMatches)
                    {
                        phrases.Add(new VirtualTextDisplay.Phrase(
                            match.StartIndex,
                            match.EndIndex - match.StartIndex + 1,
                            (byte)OutputMessageType.Token));
                    }
                }

                // A single phrase cannot overlap anything, so the resolution pass only runs when
                // there are two or more.
                if (phrases.Count > 1)
                {
                    // If more than phrase was found, then we unify the char areas not to
                    // have conflicts and overlaps.
                    this.UniquifyColorRanges(phrases);
                }
            }

            return phrases;
        }

        /// <summary>
        /// Resolves overlaps so no character ends up in two phrases. Where ranges of different
        /// colours overlap, the inner range wins and the outer one is split around it; where they
        /// share a colour, they are merged or the contained one is dropped. Removals and the split
        /// pieces are collected first and applied after the loops, so the indexes walked by the
        /// loops stay valid during the scan.
        /// </summary>
        private void UniquifyColorRanges(List<VirtualTextDisplay.Phrase> specialColorRanges)
        {
            // Ensures that we won't have two colors for the same indexes... 
            List<VirtualTextDisplay.Phrase> toCorrect = new List<VirtualTextDisplay.Phrase>();
            List<VirtualTextDisplay.Phrase> toRemove = new List<VirtualTextDisplay.Phrase>();

            for (int f = 0; f < specialColorRanges.Count; f++)
            {
                VirtualTextDisplay.Phrase firstColorRange = specialColorRanges[f];

                for (int i = f + 1; i < specialColorRanges.Count; i++)
                {
                    VirtualTextDisplay.Phrase secondColorRange = specialColorRanges[i];

                    if (firstColorRange.Start < secondColorRange.Start)
                    {
                        if (firstColorRange.End > secondColorRange.End)
                        {
                            if (firstColorRange.ColorIndex == secondColorRange.ColorIndex)
                            {
                                toRemove.Add(secondColorRange);
                            }
                            else
                            {
                                toRemove.Add(firstColorRange);
                                // Left piece of the split outer range, from its start up to the
                                // inner start. Example: outer 2..11 and inner 5..7 give a left
                                // piece of 2..4, which is start 2 and length 3.
                                toCorrect.Add(new VirtualTextDisplay.Phrase(firstColorRange.Start, secondColorRange.Start - firstColorRange.Start, firstColorRange.ColorIndex));
                                // Right piece of the split outer range, from just past the inner
                                // end to the outer end. With outer 2..11 and inner 5..7 this is
                                // start 8 and length 4, covering 8..11.
                                toCorrect.Add(new VirtualTextDisplay.Phrase(secondColorRange.End + 1, firstColorRange.End - secondColorRange.End, firstColorRange.ColorIndex));
                            }
                        }
                        else if (firstColorRange.End == secondColorRange.End)
                        {
                            if (firstColorRange.ColorIndex == secondColorRange.ColorIndex)
                            {
                                toRemove.Add(secondColorRange);
                            }
                            else
                            {
                                // Both ranges end at the same index with different colours, so the
                                // outer one is trimmed to stop just before the inner one starts.
                                // Phrase is changed in place, which assumes it is a reference type
                                // so that the list entry changes too.
                                firstColorRange.Length = secondColorRange.Start - firstColorRange.Start;
                            }
                        }
                        else if (firstColorRange.End >= secondColorRange.Start && firstColorRange.ColorIndex == secondColorRange.ColorIndex)
                        {
                            // The two same-colour ranges overlap only partly, so the first is
                            // stretched to cover both. Example: 2..6 and 5..9 become 2..9, with
                            // length 8.
                            firstColorRange.Length = secondColorRange.End - firstColorRange.Start + 1;
                            toRemove.Remove(secondColorRange);
                        }
                    }
                    else if (firstColorRange.Start > secondColorRange.Start)
                    {
                        if (firstColorRange.End < secondColorRange.End)
                        {
                            if (firstColorRange.ColorIndex == secondColorRange.ColorIndex)
                            {
                                toRemove.Add(firstColorRange);
                            }
                            else
                            {
                                toRemove.Add(secondColorRange);
                                // This mirrors the split above with the roles swapped: here the
                                // second range is the outer one.
                                toCorrect.Add(new VirtualTextDisplay.Phrase(secondColorRange.Start, firstColorRange.Start - secondColorRange.Start, secondColorRange.ColorIndex));
                                toCorrect.Add(new VirtualTextDisplay.Phrase(firstColorRange.End + 1, secondColorRange.End - firstColorRange.End, secondColorRange.ColorIndex));
                            }
                        }
                        else if (firstColorRange.End == secondColorRange.End)
                        {
                            if (firstColorRange.ColorIndex == secondColorRange.ColorIndex)
                            {
                                toRemove.Add(firstColorRange);
                            }
                            else
                            {
                                secondColorRange.Length = firstColorRange.Start - secondColorRange.Start;
                            }
                        }
                        else if (firstColorRange.Start <= secondColorRange.End && firstColorRange.ColorIndex == secondColorRange.ColorIndex)
                        {
                            secondColorRange.Length = firstColorRange.End - secondColorRange.Start + 1;
                            toRemove.Remove(firstColorRange);
                        }
                    }
                    else if (firstColorRange.Start == secondColorRange.Start)
                    {
                        if (firstColorRange.End == secondColorRange.End)
                        {
                            if (firstColorRange.ColorIndex == secondColorRange.ColorIndex)
                            {
                                toRemove.Add(secondColorRange);
                            }
                            else
                            {
                                toRemove.Remove(firstColorRange);
                            }
                        }
                        else if (firstColorRange.End > secondColorRange.End)
                        {
                            if (firstColorRange.ColorIndex == secondColorRange.ColorIndex)
                            {
                                toRemove.Add(secondColorRange);
                            }
                            else
                            {
                                // Both ranges start at the same index with different colours, and
                                // the first is longer. The first keeps only its tail past the
                                // second. End is read after Start has been reassigned, so the
                                // length depends on whether End is computed from Start or stored
                                // separately.
                                firstColorRange.Start = secondColorRange.End + 1;
                                firstColorRange.Length = firstColorRange.End - secondColorRange.End;
                            }
                        }
                        else
                        {
                            if (firstColorRange.ColorIndex == secondColorRange.ColorIndex)
                            {
                                toRemove.Add(firstColorRange);
                            }
                            else
                            {
                                // Same case with the second range longer, so the second keeps only
                                // its tail past the first.
                                secondColorRange.Start = firstColorRange.End + 1;
                                secondColorRange.Length = secondColorRange.End - firstColorRange.End;
                            }
                        }
                    }
                }
            }

            // Add all the ranges to removes to the color ranges
            foreach (var range in toRemove)
            {
                specialColorRanges.Remove(range);
            }

            foreach (var range in toCorrect)
            {
                specialColorRanges.Add(range);
            }
        }

        /// <summary>
        /// Gets all the process names in the current session
        /// </summary>
        /// <returns>The list of process names </returns>
        private List<String> GetCurrentSessionProcessNames()
        {
            List<String> names = new List<String>();

            if (BPManager.Instance.CurrentSession != null)
            {
                // Names are gathered across pre-processing and every class's identification, image
                // and post-process lists. Duplicates are dropped so that each name is matched only
                // once per message.
                foreach (ProcessProxy reference in (ProcessList)BPManager.Instance.CurrentSession.PreProcessing)
                {
                    if (!names.Contains(reference.Name))
                    {
                        names.Add(reference.Name);
                    }
                }

                foreach (DocumentClass documentClass in BPManager.Instance.CurrentSession.ClassManager)
                {
                    foreach (ProcessProxy identifier in (ProcessList)documentClass.Identifications)
                    {
                        if (!names.Contains(identifier.Name))
                        {
                            names.Add(identifier.Name);
                        }
                    }
                    foreach (ProcessProxy reference in (ProcessList)documentClass.ImageProcesses)
                    {
                        if (!names.Contains(reference.Name))
                        {
                            names.Add(reference.Name);
                        }
                    }
                    foreach (ProcessProxy reference in (ProcessList)documentClass.PostProcesses)
                    {
                        if (!names.Contains(reference.Name))
                        {
                            names.Add(reference.Name);
                        }
                    }
                }
            }
            return names;
        }
        #endregion

        #region Auto Save

        private Timer AutoSaveTimer
        {
            get
            {
                if (autoSaveTimer == null)
                {
                    autoSaveTimer = new Timer();
                    autoSaveTimer.Interval = this.AutoSaveFrequency;
                    // The timer is a Windows Forms timer, so Tick runs on the UI thread. That lets
                    // the save read uxDisplay directly.
                    AutoSaveTimer.Tick += new EventHandler(AutoSaveTimer_Tick);
                }

                return autoSaveTimer;
            }
        }

        private void Display_ContentChanged(object sender, EventArgs e)
        {
            // Any change, including Clear, marks the log dirty. After a clear, though, the tick
            // skips the save because the message count is zero.
            hasChanged = true;
        }
        #endregion

        void Display_ItemActivated(object sender, Obnevio.EventArgs<object> e)
        {
            OutputMessage message = e.Value as OutputMessage;
            // make sure the message is not regular messages because they don't have doc/page keys and their tags are a string.
            if (message != null)
             {
                 // FindItem runs even when the message has a page key. The document is found
                 // first, and then its pages are searched for the one whose session key matches.
                 ISessionItem item = BPManager.Instance.ItemFinder.FindItem(message.DocumentKey.ToString());
                 // navigate to page if link is page and correct subdesigner is opened for select
                 if (message.PageNumberKey != Guid.Empty)
                 {
                     IDocument document = item as IDocument;
                     if (document != null)
                     {
                         // If no page matches, the item stays the document itself and navigation
                         // goes there.
                         foreach (Page page in document.Pages)
                         {
                             if (new Guid(((ISessionItem)page).Key) == message.PageNumberKey)
                             {
                                 item = page;
                                 break;
                             }
                         }
                     }
                 }
                 // Actually navigate.
                 if (item != null)
                 {
                     IOutputMessageViewerDesigner designer = BPItemDesigner.CreateItemDesigner(item) as IOutputMessageViewerDesigner;
                     if (designer != null)
                     {
                         // The flag is not reset if HandleMessageActivated throws, which would
                         // leave Select ignoring every later call.
                         isAlreadySelecting = true;
                         designer.HandleMessageActivated(message);
                         isAlreadySelecting = false;
                     }
                 }
             }
        }

        void AutoSaveTimer_Tick(object sender, EventArgs e)
        {
            // Check for content updates, save if it has.
            if (AutoSave && !String.IsNullOrEmpty(AutoSavePath) && hasChanged && uxDisplay.MessageCount > 0)
            {
                try
                {
                    // Check the directory is still there
                    string directory = Path.GetDirectoryName(AutoSavePath);
                    if (!Directory.Exists(directory))
                    {
                        //recreate directory
                        Directory.CreateDirectory(directory);
                    }

                    // The flag is cleared only on success, so a failed save is retried on the next
                    // tick. SaveToText shows its own error and returns false, and the catch here
                    // only sees failures from the directory step.
                    if (this.SaveToText(AutoSavePath, false))
                    {
                        hasChanged = false;
                    }
                }
                catch (Exception ex)
                {
                    Obnevio.Project.BaseProject.ShowErrorMessage(Resources.OutputView_AutoSaveFailed, ex); 
                }
            }
        }
        #region Custom Context Menu Setup

        /// <summary>
        /// Creates the custom context menu for the output view.
        /// </summary>
        private void ConstructContextMenu()
        {
            // One handler serves every menu item. Plain items are told apart by Name, and colour
            // items by type, so these names must match the switch in ContextMenu_ItemClick.
            menuItemClickHandler = new EventHandler(ContextMenu_ItemClick);

            this.ContextMenuStrip = new ContextMenuStrip();
            this.ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(ContextMenu_Popup);

            // Common Edit Menu Items
            ToolStripMenuItem copyItem = new ToolStripMenuItem(Resources.Copy, null, menuItemClickHandler);
            copyItem.Name = "Copy";
            this.ContextMenuStrip.Items.Add(copyItem);
            this.ContextMenuStrip.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem selectAllItem = new ToolStripMenuItem(Resources.SelectAll, null, menuItemClickHandler);
            selectAllItem.Name = "SelectAll";
            this.ContextMenuStrip.Items.Add(selectAllItem);
            this.ContextMenuStrip.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem clearAllItem = new ToolStripMenuItem(Resources.ClearAll, null, menuItemClickHandler);
            clearAllItem.Name = "ClearAll";
            this.ContextMenuStrip.Items.Add(clearAllItem);

            ToolStripMenuItem saveToFileItem = new ToolStripMenuItem(Resources.SaveToFile, null, menuItemClickHandler);
            saveToFileItem.Name = "SaveToFile";
            this.ContextMenuStrip.Items.Add(saveToFileItem);

            ToolStripMenuItem customizeColorMenuItem = new ToolStripMenuItem(Resources.CustomizeColors);
            customizeColorMenuItem.Name = "CustomizeColors";
            this.ContextMenuStrip.Items.Add(customizeColorMenuItem);

            ConstructCustomizeColorMenu(customizeColorMenuItem);

            ToolStripMenuItem customizeFontMenuItem = new ToolStripMenuItem(Resources.CustomizeFont);
            customizeFontMenuItem.Name = "CustomizeFont";
            this.ContextMenuStrip.Items.Add(customizeFontMenuItem);

            ConstructCustomizeFontMenu(customizeFontMenuItem);
        }

        private void ConstructCustomizeColorMenu(ToolStripMenuItem customizeColors)
        {
            customizeColors.DropDownItems.Clear();
            foreach (OutputMessageType messageType in Enum.GetValues(typeof(OutputMessageType)))
            {
                String customMessageText;
                // Only types present in the label map get a menu item, so SetCustomizeColorMessage
                // must be called before ResetCustomizeColorMenu for a new label or type to appear.
                if (this.CustomizeMessageMap.TryGetValue(messageType, out customMessageText))
                {
                    CustomizeColorMenuItem item = new CustomizeColorMenuItem(customMessageText, menuItemClickHandler, messageType);
                    customizeColors.DropDownItems.Add(item);
                }
            }
            customizeColors.DropDownItems.Add(new ToolStripSeparator());

            ToolStripMenuItem resetCustomizeColorsItem = new ToolStripMenuItem(Resources.CustomizeReset, null, menuItemClickHandler);
            resetCustomizeColorsItem.Name = "CustomizeResetColors";
            customizeColors.DropDownItems.Add(resetCustomizeColorsItem);
        }

        private void ConstructCustomizeFontMenu(ToolStripMenuItem customizeFont)
        {
            customizeFont.DropDownItems.Clear();
            ToolStripMenuItem changeFontItem = new ToolStripMenuItem(Resources.CustomizeChangeFont, null, menuItemClickHandler);
            changeFontItem.Name = "ChangeFont";
            customizeFont.DropDownItems.Add(changeFontItem);
            customizeFont.DropDownItems.Add(new ToolStripSeparator());

            ToolStripMenuItem resetCustomizeFontItem = new ToolStripMenuItem(Resources.CustomizeReset, null, menuItemClickHandler);
            resetCustomizeFontItem.Name = "CustomizeResetFont";
            customizeFont.DropDownItems.Add(resetCustomizeFontItem);
        }

        #endregion

        #region Context Menu Events

        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            // Enable the menu items based on the status of the text view.
            ContextMenuStrip.Items["Copy"].Enabled = ((ISupportEditMenu)this).CanCopy();
            ContextMenuStrip.Items["SelectAll"].Enabled = ((ISupportEditMenu)this).CanSelectAll();
            ContextMenuStrip.Items["ClearAll"].Enabled = uxDisplay.MessageCount > 0;
            ContextMenuStrip.Items["SaveToFile"].Enabled = uxDisplay.MessageCount > 0;
            ContextMenuStrip.Items["CustomizeFont"].Visible = this.AllowCustomizeFont;

            var colorItems = ((ToolStripMenuItem)ContextMenuStrip.Items["CustomizeColors"]).DropDownItems;
            foreach (var item in colorItems)
            {
                CustomizeColorMenuItem customizeColorItem = item as CustomizeColorMenuItem;
                if (customizeColorItem != null)
                {
                    // Visibility is worked out on every opening, so changes to the Allow flags,
                    // the theme or HighlightProcessNames take effect without rebuilding the menu.
                    bool isSupportedMessageType = Theme.IsMessageTypeSupported(customizeColorItem.MessageType)
                        && CustomizeMessageMap.ContainsKey(customizeColorItem.MessageType);
                    switch (customizeColorItem.MessageType)
                    {
                        case OutputMessageType.Error:
                            customizeColorItem.ForeColor = ErrorColor;
                            customizeColorItem.Visible = this.AllowCustomizeErrors && isSupportedMessageType;
                            break;
                        case OutputMessageType.Warning:
                            customizeColorItem.ForeColor = WarningColor;
                            customizeColorItem.Visible = this.AllowCustomizeWarnings && isSupportedMessageType;
                            break;
                        case OutputMessageType.Information:
                            customizeColorItem.ForeColor = InformationColor;
                            customizeColorItem.Visible = this.AllowCustomizeMessages && isSupportedMessageType;
                            break;
                        case OutputMessageType.Token:
                            customizeColorItem.ForeColor = TokenColor;
                            customizeColorItem.Visible = this.AllowCustomizeTokens && isSupportedMessageType;
                            break;
                        case OutputMessageType.ProcessingSummary:
                            customizeColorItem.ForeColor = ProcessingSummaryColor;
                            customizeColorItem.Visible = this.AllowCustomizeProcessingSummaries && isSupportedMessageType;
                            break;
                        case OutputMessageType.ProcessName:
                            customizeColorItem.ForeColor = ProcessNameColor;
                            // The process-name colour is offered only while process names are
                            // highlighted, because otherwise the colour is never used.
                            customizeColorItem.Visible = (this.AllowCustomizeProcessNames && HighlightProcessNames) && isSupportedMessageType;
                            break;
                        default:
                            customizeColorItem.Visible = isSupportedMessageType;
                            break;
                    }
                }
            }
        }

        private void ContextMenu_ItemClick(object sender, EventArgs e)
        {
            CustomizeColorMenuItem colorItem = sender as CustomizeColorMenuItem;
            if (colorItem != null)
            {
                OutputMessageType messageType = colorItem.MessageType;
                Color currentColor = uxDisplay.Colors[(int)messageType];
                Color result = ShowCustomizeColorDialog(currentColor);

                // The dialog returns the original colour on cancel, so a cancel, or picking the
                // same colour, does not persist anything.
                if (result != currentColor)
                {
                    this.uxDisplay.Colors[(int)messageType] = result;
                    this.OnColorCustomized(messageType);
                }
            }
            else
            {
                switch (((ToolStripMenuItem)sender).Name)
                {
                    case "Copy":
                        ((ISupportEditMenu)this).Copy();
                        break;
                    case "SelectAll":
                        ((ISupportEditMenu)this).SelectAll();
                        break;
                    case "ClearAll":
                        Clear();
                        break;
                    case "SaveToFile":
                        SaveToText();
                        break;
                    case "CustomizeResetColors":
                        this.ResetColors();
                        break;
                    case "ChangeFont":
                        using (FontDialog fontDialog = new FontDialog())
                        {
                            // The dialog starts from uxDisplay.Font, the font that ResetFont and
                            // OnFontCustomized use. The display then takes the control's Font
                            // again, so the font the settings give the control reaches it too.
                            fontDialog.Font = this.uxDisplay.Font;
                            fontDialog.ShowColor = false;
                            fontDialog.AllowScriptChange = false;
                            fontDialog.ShowEffects = false;

                            if (fontDialog.ShowDialog(this) == DialogResult.OK)
                            {
                                this.uxDisplay.Font = null;
                                this.Font = fontDialog.Font;
                                OnFontCustomized();
                            }
                        }
                        break;
                    case "CustomizeResetFont":
                        this.ResetFont();
                        break;
                }
            }
        }

        /// <summary>
        /// Displays the color picker and returns the selected color, or the original value if cancelled.
        /// </summary>
        private Color ShowCustomizeColorDialog(Color color)
        {
            // ShowDialog is called here without an owner, unlike the save and font dialogs.
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.AllowFullOpen = true;

                // The custom colour slots are filled with the theme defaults, so the user can
                // return to a default from the picker. The array order sets their slot positions.
                List<int> customColors = new List<int>();
                //write custom color in int object
                Color[] predefinedColors = new Color[] 
                {
                    Theme.ErrorMessageColor,
                    Theme.WarningMessageColor,
                    Theme.InformationMessageColor,
                    Theme.TokenMessageColor,
                    Theme.ProcessingSummaryColor,
                    Theme.ProcessNameColor
                };

                foreach (Color currColor in predefinedColors)
                {
                    // ColorDialog custom colours are in 0x00BBGGRR order, so red goes in the low
                    // byte. Pure red (255,0,0) becomes 0x0000FF.
                    int argb = currColor.B << 16 | currColor.G << 8 | currColor.R; // use BGR when setting custom color
                    customColors.Add(argb);
                }

                dialog.CustomColors = customColors.ToArray();

                dialog.Color = color;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return dialog.Color;
                }
            }
            return color;
        }
        #endregion

        #region Designer Windows Form Code
        /// <summary>
        ///   Initializes the component, setting a clean slate.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxDisplay = new VirtualTextDisplay();
            this.SuspendLayout();
            // 
            // uxDisplay
            // 
            this.uxDisplay.BackColor = SystemColors.Window;
            this.uxDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxDisplay.Location = new System.Drawing.Point(0, 0);
            this.uxDisplay.Name = "uxDisplay";
            this.uxDisplay.Size = new System.Drawing.Size(150, 150);
            this.uxDisplay.TabIndex = 0;
            // 
            // OutputView3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.uxDisplay);
            this.Name = "OutputView3";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
