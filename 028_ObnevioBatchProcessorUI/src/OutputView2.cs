/*
 * Shows typed output messages as colored rich text in a read-only box. Callers on any thread put
 * message/type pairs into a locked queue. A 500 ms thread-pool timer drains that queue in
 * ProcessQueue, adds each message to the parallel message and type lists and to an RtfWriter,
 * coloring process names and tokens inside the text, then invokes UpdateRTF on the UI thread.
 * UpdateRTF copies the writer's RTF into the control only while updates are not suspended and the
 * host form reports the view active and visible; otherwise it marks a pending update that the
 * backend notifications apply later. The writer object is also the lock that guards the lists and
 * the RTF buffer, and colors come from a theme, can be changed from a context menu, and are stored
 * as options.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Obnevio;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor.UI
{
	/// <summary>
    /// Rich text view that displays colored output messages.
    /// </summary>
    public class OutputView2 : RichTextBox, IOutputView2, IOutputView, IOutputMessageView, IBackendItem, ISupportEditMenu, IBackendItemNotifications
    {
        /// <summary>
        /// Combined with a message type's enum name in OnColorCustomized to build the option key,
        /// so the Warning color is stored under "OutputWarningColor".
        /// </summary>
        public const string OptionFormat = "Output{0}Color";

        private bool useColors = true;
        /// <summary>
        /// The message list and the type list below are parallel: index i in both describes one
        /// message. Both are changed and read only under lock(writer), and Save writes them
        /// pairwise.
        /// </summary>
        private List<string> messages = new List<string>();
        private List<OutputMessageType> messageTypes = new List<OutputMessageType>();
        /// <summary>
        /// Built on first use by CustomizeMessageMap; maps each customizable type to its menu
        /// label.
        /// </summary>
        private Dictionary<OutputMessageType, string> messageNames;
        /// <summary>
        /// True while ProcessQueue runs; Timer_Elapsed reads it as a quick check before calling
        /// ProcessQueue.
        /// </summary>
        private bool processingQueue;
        /// <summary>
        /// The real gate for ProcessQueue: 0 means free, 1 means a drain is running. It is changed
        /// only through Interlocked calls.
        /// </summary>
        private int processingQueueLock;
        /// <summary>
        /// While true, Timer_Elapsed does not drain the queue, so messages read by Load wait until
        /// loading ends.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Pending messages not yet formatted. Writers and ProcessQueue lock on the queue itself,
        /// which is a different lock from the writer lock.
        /// </summary>
        private Queue<Pair<string, OutputMessageType>> messagesToAdd;
        /// <summary>
        /// A System.Timers timer, so its Elapsed handler runs on a thread-pool thread, not on the
        /// UI thread.
        /// </summary>
        private System.Timers.Timer timer;
        private EventHandler menuItemClickHandler;
        private bool highlightTokens;
        private bool allowCustomizeTokens = true;
        private bool allowCustomizeWarnings = true;
        private bool allowCustomizeErrors = true;
        private bool allowCustomizeMessages = true;
        private bool allowCustomizeProcessingSummaries = true;
        private bool allowCustomizeProcessNames = true;
        private bool allowCustomizeFont = true;
        private bool highlightProcessNames = true;
        /// <summary>
        /// Set by SuspendUpdate and cleared by ResumeUpdate; this is a plain flag, not a count.
        /// </summary>
        private bool suspendUpdate;
        /// <summary>
        /// Set when UpdateRTF skipped a render; the backend visibility and activity callbacks check
        /// it to catch up.
        /// </summary>
        private bool needsUpdate;
        /// <summary>
        /// When true, the next render moves the caret to the end instead of restoring the
        /// selection; the render clears it again.
        /// </summary>
        private bool scrollToEndWhenUpdating;
        private bool autoSave;
        private string autoSavePath;
        /// <summary>
        /// A Windows Forms timer created on demand by the AutoSaveTimer property, so its Tick
        /// handler runs on the UI thread.
        /// </summary>
        private Timer autoSaveTimer;
        /// <summary>
        /// Autosave interval in milliseconds; 300000 ms is five minutes.
        /// </summary>
        private int autoSaveFrequency = 300000;
        /// <summary>
        /// Set on every text change and cleared only after an autosave succeeds.
        /// </summary>
        private bool hasChanged;
        private bool autoAddNewLineBetweenMessages = true;
        private bool autoShowEnabled = true;
        /// <summary>
        /// The last visibility passed to SetVisibleCore, applied again when the parent changes.
        /// </summary>
        private bool visible = true;
        private string description;
        /// <summary>
        /// A cached delegate so that ProcessQueue can marshal UpdateRTF to the UI thread with
        /// Invoke.
        /// </summary>
        private VoidDelegate updateRTFHandler;
        private IOutputViewTheme customTheme;
        /// <summary>
        /// Holds all formatted output and its color table. The control's content is always a copy
        /// of this writer's RTF, and the writer doubles as the lock for the message lists.
        /// </summary>
        private RtfWriter writer;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public OutputView2()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Long lines are not wrapped and URLs are not turned into links, so the text appears
			// exactly as the messages were written.
			this.ScrollBars = RichTextBoxScrollBars.Both;
            this.WordWrap = false;
            this.DetectUrls = false;

            // Theme returns BPTheme.Default at this point because no custom theme has been set
            // yet.
            this.BackColor = Theme.OutputViewBackColor;
            this.ForeColor = Theme.OutputViewTextColor;

            // The handler is cached once here and reused by every Invoke in ProcessQueue.
            updateRTFHandler = UpdateRTF;
            writer = new RtfWriter();
            // The writer's default color, font and direction follow the control; OnFontChanged and
            // OnRightToLeftChanged keep them in sync later.
            writer.DefaultColor = this.ForeColor;
            writer.DefaultFont = this.Font;
            writer.RightToLeft = this.RightToLeft == RightToLeft.Yes;

            // Registers a color, keyed by the enum name, for each message type the theme supports.
            // The color properties read writer.Colors with the same key.
            foreach (OutputMessageType messageType in Enum.GetValues(typeof(OutputMessageType)))
            {
                if (Theme.IsMessageTypeSupported(messageType))
                {
                    writer.SetColor(messageType.ToString(), Theme.GetMessageTypeColor(messageType));
                }
            }

            // The queue must exist before the timer starts, because Elapsed can fire on another
            // thread as soon as Start returns.
            messagesToAdd = new Queue<Pair<string, OutputMessageType>>();
            timer = new System.Timers.Timer(500);
            timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            timer.Start();

            ConstructContextMenu();
            // Renders the empty writer once with the caret at the end. UpdateRTF returns at once
            // in design mode or when the manager or application instance does not exist yet.
            scrollToEndWhenUpdating = true;
            UpdateRTF();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed resources are released only when Dispose is called explicitly, not from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}

                // The autosave timer exists only if AutoSave was ever turned on, because the
                // AutoSaveTimer property creates it on demand.
                if (autoSaveTimer != null)
                {
                    autoSaveTimer.Stop();
                    autoSaveTimer.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // OutputView
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ReadOnly = true;
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Gets or sets the <see cref="System.Drawing.Color"/> of error texts.
        /// </summary>
        /// <value>The <see cref="System.Drawing.Color"/> of error texts.</value>
        public Color ErrorColor
        {
            // Reads the Error entry of the writer's color table. Setting the value stores it and
            // re-renders only when it differs and AllowCustomizeErrors is true; other values are
            // ignored silently. The setter does not persist the color, because only the
            // context-menu path calls OnColorCustomized.
            get { return writer.Colors[OutputMessageType.Error.ToString()]; }
            set
            {
                // Both conditions must hold, so when customizing is not allowed an assignment
                // leaves the current color unchanged.
                if (writer.Colors[OutputMessageType.Error.ToString()] != value && AllowCustomizeErrors)
                {
                    writer.SetColor(OutputMessageType.Error.ToString(), value);
                    UpdateRTF();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Drawing.Color"/> of warning texts.
        /// </summary>
        /// <value>The <see cref="System.Drawing.Color"/> of warning texts.</value>
        public Color WarningColor
        {
            // Works like ErrorColor, with the Warning key, and is gated by AllowCustomizeWarnings.
            get { return writer.Colors[OutputMessageType.Warning.ToString()]; }
            set
            {
                if (writer.Colors[OutputMessageType.Warning.ToString()] != value && AllowCustomizeWarnings)
                {
                    writer.SetColor(OutputMessageType.Warning.ToString(), value);
                    UpdateRTF();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Drawing.Color"/> of informaton texts.
        /// </summary>
        /// <value>The <see cref="System.Drawing.Color"/> of informaton texts.</value>
        public Color InformationColor
        {
            // Works like ErrorColor, with the Information key, and is gated by
            // AllowCustomizeMessages. The click handler also uses this color as a fallback for
            // types that have no color.
            get { return writer.Colors[OutputMessageType.Information.ToString()]; }
            set
            {
                if (writer.Colors[OutputMessageType.Information.ToString()] != value && AllowCustomizeMessages)
                {
                    writer.SetColor(OutputMessageType.Information.ToString(), value);
                    UpdateRTF();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Drawing.Color"/> of token texts.
        /// </summary>
        /// <value>The <see cref="System.Drawing.Color"/> of token texts.</value>
        /// <seealso cref="OutputView2.HighlightTokens"/>
        public Color TokenColor
        {
            // Works like ErrorColor, with the Token key, and is gated by AllowCustomizeTokens.
            get { return writer.Colors[OutputMessageType.Token.ToString()]; }
            set
            {
                if (writer.Colors[OutputMessageType.Token.ToString()] != value && AllowCustomizeTokens)
                {
                    writer.SetColor(OutputMessageType.Token.ToString(), value);
                    UpdateRTF();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Drawing.Color"/> of process names.
        /// </summary>
        /// <value>The <see cref="System.Drawing.Color"/> of process names.</value>
        /// <seealso cref="OutputView2.HighlightProcessNames"/>
        public Color ProcessNameColor
        {
            // Works like ErrorColor, with the ProcessName key, and is gated by
            // AllowCustomizeProcessNames.
            get { return writer.Colors[OutputMessageType.ProcessName.ToString()]; }
            set
            {
                if (writer.Colors[OutputMessageType.ProcessName.ToString()] != value && AllowCustomizeProcessNames)
                {
                    writer.SetColor(OutputMessageType.ProcessName.ToString(), value);
                    // Re-renders only while process-name highlighting is on; otherwise the new
                    // color is stored without refreshing the control.
                    if (HighlightProcessNames)
                        UpdateRTF();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Drawing.Color"/> of process summary texts.
        /// </summary>
        /// <value>The <see cref="System.Drawing.Color"/> of process summary texts.</value>
        public Color ProcessingSummaryColor
        {
            // Works like ErrorColor, with the ProcessingSummary key, and is gated by
            // AllowCustomizeProcessingSummaries.
            get { return writer.Colors[OutputMessageType.ProcessingSummary.ToString()]; }
            set
            {
                if (writer.Colors[OutputMessageType.ProcessingSummary.ToString()] != value && AllowCustomizeProcessingSummaries)
                {
                    writer.SetColor(OutputMessageType.ProcessingSummary.ToString(), value);
                    UpdateRTF();
                }
            }
        }

        /// <summary>
        /// Specifies whether to use colored text or not.
        /// </summary>
        /// <value>The default is <see langword="true"/>.</value>
        public bool UseColors
        {
            get { return useColors; }
            set 
            {
                // An assignment of the same value does nothing; a change re-renders the control
                // from the writer.
                if (useColors != value)
                {
                    useColors = value;
                    UpdateRTF();
                }
            }
        }

        /// <summary>
        /// Gets or set the theme used to render the output view.
        /// </summary>
        /// <value>The theme.</value>
        public IOutputViewTheme Theme
        {
            // Falls back to the shared default theme whenever no custom theme has been assigned.
            get { return customTheme ?? BPTheme.Default; }
            set
            {
                // Assigning the current theme or BPTheme.Default is ignored, so this setter never
                // clears an existing custom theme back to null.
                if ((customTheme != value) && (value != BPTheme.Default))
                {
                    customTheme = value;
                    // Overwrites every color the new theme supports, including colors the user
                    // customized. It then re-renders with the new colors.
                    LoadColorsFromTheme();
                    UpdateRTF();
                }
            }
        }

        /// <summary>
        /// The AllowCustomize flags gate two things: the matching color property setter, and
        /// whether ContextMenu_Popup shows the matching color item.
        /// </summary>
        public bool AllowCustomizeWarnings
        {
            get { return allowCustomizeWarnings; }
            set { allowCustomizeWarnings = value; }
        }

        public bool AllowCustomizeTokens
        {
            get { return allowCustomizeTokens; }
            set { allowCustomizeTokens = value; }
        }

        public bool AllowCustomizeErrors
        {
            get { return allowCustomizeErrors; }
            set { allowCustomizeErrors = value; }
        }

        public bool AllowCustomizeProcessingSummaries
        {
            get { return allowCustomizeProcessingSummaries; }
            set { allowCustomizeProcessingSummaries = value; }
        }

        public bool AllowCustomizeProcessNames
        {
            get { return allowCustomizeProcessNames; }
            set { allowCustomizeProcessNames = value; }
        }

        public bool AllowCustomizeMessages
        {
            get { return allowCustomizeMessages; }
            set { allowCustomizeMessages = value; }
        }

        /// <summary>
        /// Controls only whether the font submenu is visible; the Font property and ResetFont are
        /// not gated by it.
        /// </summary>
        public bool AllowCustomizeFont
        {
            get { return allowCustomizeFont; }
            set { allowCustomizeFont = value; }
        }

        /// <summary>
        /// Read by AddMessageToWriter when a message is appended, so a change affects only later
        /// messages. Text already in the writer is never rebuilt.
        /// </summary>
        public bool AutoAddNewLineBetweenMessages
        {
            get { return autoAddNewLineBetweenMessages; }
            set { autoAddNewLineBetweenMessages = value; }
        }

        /// <summary>
        /// Like the token flag, this applies only to messages formatted after the change. It also
        /// hides the ProcessName color menu item while it is off.
        /// </summary>
        public bool HighlightProcessNames
        {
            get { return highlightProcessNames; }
            set { highlightProcessNames = value; }
        }

        /// <summary>
        /// Returns or sets whether tokens in other message will be highlighted with 
        /// token color or not.
        /// </summary>
        /// <value>If <see langword="true"/>, tokens other messages will be highlighted 
        /// by token color. The default value is <see langword="false"/>.</value> 
        /// <seealso cref="OutputView2.TokenColor"/>
        public bool HighlightTokens
        {
            // Read only by AddMessageToWriter, so a change affects only messages formatted
            // afterwards.
            get { return highlightTokens; }
            set { highlightTokens = value; }
        }

        /// <summary>
        /// Hides the inherited Text so outside code can read it but not assign it. The designer
        /// does not serialize it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string Text
        {
            get { return base.Text; }
            protected set { base.Text = value; }
        }

        /// <summary>
        /// Turning autosave on creates the timer if needed and starts it. Turning it off stops the
        /// timer only if it already exists.
        /// </summary>
        public bool AutoSave
        {
            get { return autoSave; }
            set
            {
                if (autoSave != value)
                {
                    autoSave = value;
                    if (autoSave)
                        AutoSaveTimer.Start();
                    else if (autoSaveTimer != null)
                        AutoSaveTimer.Stop();
                }
            }
        }

        public virtual string AutoSavePath
        {
            get { return autoSavePath; }
            set { autoSavePath = value; }
        }

        /// <summary>
        /// An existing timer gets the new interval at once; a timer created later reads the value
        /// through the AutoSaveTimer property.
        /// </summary>
        public int AutoSaveFrequency
        {
            get { return autoSaveFrequency; }
            set
            {
                if (autoSaveFrequency != value)
                {
                    autoSaveFrequency = value;
                    if (autoSaveTimer != null)
                        autoSaveTimer.Interval = value;
                }
            }
        }

        /// <summary>
        /// When false, ShouldShowWindow returns false for every message type, so no message brings
        /// the view forward.
        /// </summary>
        public bool AutoShowEnabled
        {
            get { return autoShowEnabled; }
            set { autoShowEnabled = value; }
        }

        #region IViewItem Members

        /// <summary>
        /// The title is the control's Name. TitleChanged is raised with the old and new values only
        /// when the name really changes.
        /// </summary>
        [Browsable(false)]
        public string Title
        {
            get { return this.Name; }
            set
            {
                if (this.Name != value)
                {
                    string oldTitle = this.Name;
                    this.Name = value;
                    if (TitleChanged != null)
                        TitleChanged(this, new Obnevio.UI.TitleChangedEventArgs(oldTitle, value));
                }
            }
        }

        /// <summary>
        /// Stored only in this field and reported through DescriptionChanged; nothing else in this
        /// class reads it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    string oldDescription = description;
                    description = value;
                    if (DescriptionChanged != null)
                        DescriptionChanged(this, new Obnevio.UI.DescriptionChangedEventArgs(oldDescription, value));
                }
            }
        }

        /// <summary>
        /// A fixed identifier, the same for every instance unless a subclass overrides it.
        /// </summary>
        public virtual string Key
        {
            get { return "Output Log"; }
        }

        public event Obnevio.UI.TitleChangedEventHandler TitleChanged;

        public event Obnevio.UI.DescriptionChangedEventHandler DescriptionChanged;

        /// <summary>
        /// The view supplies no icon and is not hosted as a tabbed document; Control returns the
        /// view itself.
        /// </summary>
        public Image Image
        {
            get { return null; }
        }

        public bool IsTabbedDocument
        {
            get { return false; }
        }

        public Control Control
        {
            get { return this; }
        }

        #endregion

        /// <summary>
        /// Creates the autosave timer on first access with the current frequency and attaches the
        /// Tick handler once. Later accesses return the same timer.
        /// </summary>
        private Timer AutoSaveTimer
        {
            get
            {
                if (autoSaveTimer == null)
                {
                    autoSaveTimer = new Timer();
                    autoSaveTimer.Interval = AutoSaveFrequency;
                    AutoSaveTimer.Tick += new EventHandler(AutoSaveTimer_Tick);
                }
                return autoSaveTimer;
            }
        }

        /// <summary>
        /// Opens the save dialog with no suggested file name.
        /// </summary>
        public virtual bool SaveToText()
        {
            return SaveToText(string.Empty);
        }

        /// <summary>
        /// Sets the project-wide ModalWindowDisplaying flag while the dialog is open and resets it
        /// in the finally block, even if the dialog throws. Filter index 1 is treated as rich text
        /// and any other index as plain text. It returns the result of the save, or false when the
        /// dialog is cancelled.
        /// </summary>
        public bool SaveToText(string suggestedName)
        {
            Obnevio.Project.BaseProject.ModalWindowDisplaying = true;

            try
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = Resources.RichTextFileFilter;
                    dialog.FilterIndex = 1;
                    dialog.FileName = suggestedName;
                    dialog.CheckPathExists = false;
                    dialog.CreatePrompt = false;
                    if (dialog.ShowDialog(this.FindForm()) == DialogResult.OK)
                        return SaveToText(dialog.FileName, dialog.FilterIndex == 1);
                }
            }
            finally
            {
                Obnevio.Project.BaseProject.ModalWindowDisplaying = false;
            }
            return false;
        }

        /// <summary>
        /// Creates the target directory if needed and overwrites any existing file. Any exception
        /// is shown to the user and turned into a false return, so callers such as
        /// AutoSaveTimer_Tick see failure only as false.
        /// </summary>
        public bool SaveToText(string path, bool richTextFormat)
        {
            try
            {
                string directory = Path.GetDirectoryName(path);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // This local StreamWriter hides the RtfWriter field named writer inside the using
                // block.
                using (StreamWriter writer = new StreamWriter(path))
                {
                    // Rich text writes the control's Rtf. Plain text turns the box's bare "\n"
                    // line breaks into the platform newline, so "a\nb" becomes "a\r\nb" on
                    // Windows.
                    if (richTextFormat)
                        writer.Write(this.Rtf);
                    else
                        writer.Write(this.Text.Replace("\n", Environment.NewLine));
                }
            }
            catch (Exception e)
            {
                Obnevio.Project.BaseProject.ShowErrorMessage(Resources.OutputView_SaveFailed, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reflects only rendered text. Messages that are still queued, or formatted but not yet
        /// rendered, do not count.
        /// </summary>
        public bool ContainsText
        {
            get { return this.Text != string.Empty; }
        }

        /// <summary>
        /// Suspends rendering only; messages are still queued and formatted into the writer. Calls
        /// are not counted, so one ResumeUpdate ends any number of suspends.
        /// </summary>
        public void SuspendUpdate()
        {
            suspendUpdate = true;
        }

        /// <summary>
        /// Renders at once, but only if the view is active and visible; otherwise the render stays
        /// pending through needsUpdate.
        /// </summary>
        public void ResumeUpdate()
        {
            suspendUpdate = false;
            UpdateRTF();
        }

        /// <summary>
        /// Rebuilds the color submenu from CustomizeMessageMap. Call it after
        /// SetCustomizeColorMessage so the new labels appear.
        /// </summary>
        public void ResetCustomizeColorMenu()
        {
            ConstructCustomizeColorMenu((ToolStripMenuItem)this.ContextMenuStrip.Items["CustomizeColors"]);
        }

        /// <summary>
        /// Changes a menu label for one message type; a type that is not yet in the map gets a menu
        /// item once the menu is rebuilt.
        /// </summary>
        public void SetCustomizeColorMessage(OutputMessageType messageType, string message)
        {
            CustomizeMessageMap[messageType] = message;
        }

        #region ISupportEditMenu Members

        /// <summary>
        /// The view is read-only, so only copy and select-all are offered. The other edit commands
        /// report false here and throw NotSupportedException if they are called anyway.
        /// </summary>
        bool ISupportEditMenu.CanUndo()
        {
            return false;
        }

        bool ISupportEditMenu.CanRedo()
        {
            return false;
        }

        bool ISupportEditMenu.CanCut()
        {
            return false;
        }

        bool ISupportEditMenu.CanCopy()
        {
            // Copy is possible only while some text is selected.
            return !string.IsNullOrEmpty(this.SelectedText);
        }

        bool ISupportEditMenu.CanPaste()
        {
            return false;
        }

        bool ISupportEditMenu.CanDelete()
        {
            return false;
        }

        bool ISupportEditMenu.CanSelectAll()
        {
            // Compares lengths only. Select-all is refused when the selection already covers the
            // whole text, and also when the box is empty, since then both lengths are 0.
            return (this.SelectedText.Length != this.Text.Length);
        }

        void ISupportEditMenu.Undo()
        {
            throw new NotSupportedException();
        }

        void ISupportEditMenu.Redo()
        {
            throw new NotSupportedException();
        }

        void ISupportEditMenu.Cut()
        {
            throw new NotSupportedException();
        }

        void ISupportEditMenu.Copy()
        {
            // Puts both a plain-text form with platform newlines and the selected RTF on the
            // clipboard. Passing false means the data is not kept on the clipboard after the
            // application exits.
            DataObject o = new DataObject();

            string richTextAsText = this.SelectedText.Replace("\n", Environment.NewLine);
            o.SetText(richTextAsText, TextDataFormat.UnicodeText);
            o.SetText(this.SelectedRtf, TextDataFormat.Rtf);

            Clipboard.SetDataObject(o, false);
        }

        void ISupportEditMenu.Paste()
        {
            throw new NotSupportedException();
        }

        void ISupportEditMenu.Delete()
        {
            throw new NotSupportedException();
        }

        void ISupportEditMenu.SelectAll()
        {
            // Uses the RichTextBox SelectAll, not this interface method, so the call does not
            // recurse.
            SelectAll();
        }

        #endregion

        /// <summary>
        /// Queues the text as an Information message. It appears on a later timer tick and, unlike
        /// AddMessage, never tries to bring the view forward.
        /// </summary>
        public void Write(string message)
        {
            InternalWriteMessage(message, OutputMessageType.Information);
        }

        /// <summary>
        /// Queues each string as its own Information message, in enumeration order, under a single
        /// queue lock.
        /// </summary>
        public void Write(IEnumerable<string> message)
        {
            InternalWriteMessage(message, OutputMessageType.Information);
        }

        /// <summary>
        /// Reads messages written by Save and queues them instead of adding them directly; they are
        /// appended to any existing output on a timer tick after loading ends. Parse and read
        /// errors reach the caller, and the finally block still clears the loading flag.
        /// </summary>
        public void Load(string filename)
        {
            loading = true;
            try
            {
            using (XmlTextReader reader = new XmlTextReader(filename))
            {
                // DTD processing is prohibited and no resolver is set, so the reader does not
                // fetch external entities or expand document type definitions.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // Skips ahead to the OutputMessages root, wherever it is in the file.
                reader.ReadToFollowing("OutputMessages");
                // A self-closing root such as <OutputMessages/> contains no messages, so the
                // reader just steps past it.
                if (!reader.IsEmptyElement)
                {
                    reader.ReadStartElement("OutputMessages");

                    // Reads entries while the current node is an OutputMessage element. Each entry
                    // must hold Message and then Type in that order. Enum.Parse throws on a type
                    // name that is not an enum member.
                    while (reader.Name == "OutputMessage" && reader.NodeType == XmlNodeType.Element)
                    {
                        reader.ReadStartElement("OutputMessage");
                        string message = reader.ReadElementString("Message");
                        OutputMessageType messageType =
                            (OutputMessageType)Enum.Parse(typeof(OutputMessageType), reader.ReadElementString("Type"));
                        reader.ReadEndElement();
                        // Enqueuing here means the timer thread does the formatting later.
                        messagesToAdd.Enqueue(new Pair<string, OutputMessageType>(message, messageType));
                    }

                    reader.ReadEndElement();
                }
                else
                    reader.Read();
            }
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Writes the formatted message list, not the pending queue, so messages not yet drained
        /// are left out. The writer lock keeps ProcessQueue from appending while the save runs.
        /// Write errors reach the caller.
        /// </summary>
        public void Save(string filename)
        {
            using (XmlTextWriter xmlWriter = new XmlTextWriter(filename, System.Text.Encoding.UTF8))
            {
                xmlWriter.Indentation = 4;
                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("OutputMessages");
                lock (writer)
                {
                    for (int i = 0; i < messages.Count; i++)
                    {
                        xmlWriter.WriteStartElement("OutputMessage");
                        xmlWriter.WriteElementString("Message", messages[i]);
                        xmlWriter.WriteElementString("Type", messageTypes[i].ToString());
                        xmlWriter.WriteEndElement();
                    }
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
            }
        }

        /// <summary>
        /// A null message is ignored. Otherwise the message is queued and the view may be brought
        /// forward at once, before its text is rendered on a later tick.
        /// </summary>
        public void AddMessage(OutputMessage message)
        {
            if (message != null)
            {
                InternalWriteMessage(message.Message, message.Type);
                OnMessageAdded(message);
            }
        }

        /// <summary>
        /// Enumerates the sequence twice, once to queue the messages and once to decide on showing
        /// the view. Every message is queued, regardless of its NonFocusing flag.
        /// </summary>
        public void AddMessages(IEnumerable<OutputMessage> messages)
        {
            foreach (OutputMessage message in messages)
            {
                InternalWriteMessage(message.Message, message.Type);
            }
            OnMessagesAdded(messages);
        }

        /// <summary>
        /// Empties the control and then, under the writer lock, both lists and the writer. The
        /// pending queue is not cleared, so messages queued before the call still appear on a later
        /// tick.
        /// </summary>
        public void Clear()
        {
            base.Clear();
            lock (writer)
            {
                messages.Clear();
                messageTypes.Clear();
                writer.Clear();
            }
            // Places the caret at the start before rendering the now-empty writer.
            this.Select(0, 0);
            UpdateRTF();
        }

        /// <summary>
        /// Resets all colors.
        /// </summary>
        public void ResetColors()
        {
            // Overwrites every theme-supported color, re-renders, and then stores each type's
            // color as an option. Types that have no color in the writer are skipped by
            // OnColorCustomized.
            LoadColorsFromTheme();
            UpdateRTF();

            foreach (OutputMessageType messageType in Enum.GetValues(typeof(OutputMessageType)))
            {
                OnColorCustomized(messageType);
            }
        }

        /// <summary>
        /// Resets the font.
        /// </summary>
        public void ResetFont()
        {
            // Setting Font raises OnFontChanged, which updates the writer's font and re-renders.
            // The reset font is then stored as an option.
            this.Font = System.Drawing.SystemFonts.DefaultFont;
            OnFontCustomized();          
        }

        /// <summary>
        /// ShowWindow checks ShouldShowWindow itself, so only Error, Warning and ProcessingSummary
        /// messages with their options on can bring the view forward.
        /// </summary>
        protected virtual void OnMessageAdded(OutputMessage message)
        {
            if (!message.NonFocusing)
                ShowWindow(message.Type);
        }

        /// <summary>
        /// Brings the view forward at most once per batch: at the first message that is not
        /// NonFocusing and qualifies.
        /// </summary>
        protected virtual void OnMessagesAdded(IEnumerable<OutputMessage> messages)
        {
            foreach (OutputMessage message in messages)
            {
                if (!message.NonFocusing && ShouldShowWindow(message.Type))
                {
                    ShowWindow(message.Type);
                    break;
                }
            }
        }

        /// <summary>
        /// Reads the options on every call, and a missing option counts as true. For example, an
        /// Error message with ShowOutputPaneOnError unset shows the view whenever AutoShowEnabled
        /// is true. Information, Token and ProcessName messages never do.
        /// </summary>
        protected virtual bool ShouldShowWindow(OutputMessageType messageType)
        {
            bool error = (messageType == OutputMessageType.Error) && BPManager.Instance.Options.GetOption<bool>("ShowOutputPaneOnError", true);
            bool warning = (messageType == OutputMessageType.Warning) && BPManager.Instance.Options.GetOption<bool>("ShowOutputPaneOnWarning", true);
            bool summary = (messageType == OutputMessageType.ProcessingSummary) && BPManager.Instance.Options.GetOption<bool>("ShowOutputPaneOnSummary", true);

            return AutoShowEnabled && (error || warning || summary);
        }

        private delegate void ShowWindowHandler(OutputMessageType messageType);

        /// <summary>
        /// On a thread other than the main form's, the method re-posts itself with BeginInvoke and
        /// returns without waiting. The posted call checks ShouldShowWindow again on the UI thread
        /// before activating the view.
        /// </summary>
        private void ShowWindow(OutputMessageType messageType)
        {
            if (ShouldShowWindow(messageType) && BPManager.Instance.MainForm != null)
            {
                if (BPManager.Instance.MainForm.InvokeRequired)
                {
                    BPManager.Instance.MainForm.BeginInvoke(new ShowWindowHandler(ShowWindow), new object[] { messageType });
                    return;
                }
                BPManager.Instance.MainForm.Activate(this);
            }
        }

        /// <summary>
        /// Keeps the writer's default font equal to the control font and re-renders, because the
        /// text is always rebuilt from the writer's RTF.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            writer.DefaultFont = this.Font;
            UpdateRTF();
        }

        /// <summary>
        /// Ctrl+A is consumed even when select-all is not possible, so it never reaches the base
        /// handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == (Keys.A | Keys.Control))
            {
                if (((ISupportEditMenu)this).CanSelectAll())
                    ((ISupportEditMenu)this).SelectAll();
                return true;
            }
            else
                return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Applies the last visibility that passed through SetVisibleCore again after the control
        /// is moved to a new parent.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (this.Visible != visible)
                this.Visible = visible;
        }

        /// <summary>
        /// This flag is what AutoSaveTimer_Tick uses to skip saves when nothing has changed.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            hasChanged = true;
        }

        /// <summary>
        /// New RTF follows the control's direction, and so does the context menu, if there is one.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            writer.RightToLeft = this.RightToLeft == RightToLeft.Yes;
            if (this.ContextMenuStrip != null)
                this.ContextMenuStrip.RightToLeft = this.RightToLeft;
        }

        /// <summary>
        /// A menu assigned later also gets the control's current direction.
        /// </summary>
        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            if (this.ContextMenuStrip != null)
                this.ContextMenuStrip.RightToLeft = this.RightToLeft;
        }

        /// <summary>
        /// Records the value and raises this class's own VisibleChanged event only when the value
        /// changes, before the base class applies it.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            if (visible != value)
            {
                visible = value;
                if (VisibleChanged != null)
                    VisibleChanged(this, EventArgs.Empty);
            }
            base.SetVisibleCore(value);
        }

        /// <summary>
        /// Stores the writer's current color for one type under a key built from OptionFormat.
        /// Nothing is stored when there are no options or the type has no color.
        /// </summary>
        protected virtual void OnColorCustomized(OutputMessageType messageType)
        {
            if (BPManager.Instance.Options != null && writer.Colors.ContainsKey(messageType.ToString()))
            {
                BPManager.Instance.Options.SetOption(string.Format(OptionFormat, messageType.ToString()), writer.Colors[messageType.ToString()]);
            }
        }

        /// <summary>
        /// Stores the writer's default font, which OnFontChanged keeps equal to the control font.
        /// </summary>
        protected virtual void OnFontCustomized()
        {
            if (BPManager.Instance.Options != null)
            {
                BPManager.Instance.Options.SetOption("OutputPaneFont", writer.DefaultFont);
            }
        }

        /// <summary>
        /// Forwards the backend item's visibility to the control's Visible property, so it goes
        /// through SetVisibleCore.
        /// </summary>
        bool IBackendItem.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        /// <summary>
        /// Declared here and raised only from SetVisibleCore.
        /// </summary>
        public event EventHandler VisibleChanged;

        /// <summary>
        /// May be called from any thread. The queue lock keeps this from running at the same time
        /// as the snapshot taken in ProcessQueue.
        /// </summary>
        private void InternalWriteMessage(string message, OutputMessageType type)
        {
            lock (messagesToAdd)
            {
                messagesToAdd.Enqueue(new Pair<string, OutputMessageType>(message, type));
            }
        }

        /// <summary>
        /// Queues messages to be written to the output pane.
        /// </summary>
        private void InternalWriteMessage(IEnumerable<string> message, OutputMessageType type)
        {
            // The whole sequence is queued under one lock, so a drain never sees only part of it.
            lock (messagesToAdd)
            {
                foreach (string m in message)
                {
                    messagesToAdd.Enqueue(new Pair<string, OutputMessageType>(m, type));
                }
            }
        }

        #region Context menu

        /// <summary>
        /// A color menu item that carries its message type, so ContextMenu_ItemClick knows which
        /// color to edit without parsing the label.
        /// </summary>
        private class CustomizeColorMenuItem : ToolStripMenuItem
        {
            private OutputMessageType messageType;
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

        /// <summary>
        /// Built on first access with labels for six types. Enum values missing from the map get no
        /// color menu item, and ContextMenu_Popup also hides items whose type is missing.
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
        /// Every clickable item shares one handler. The item Names are the keys that
        /// ContextMenu_Popup and ContextMenu_ItemClick look up, so renaming an item breaks both.
        /// </summary>
        private void ConstructContextMenu()
        {
            menuItemClickHandler = new EventHandler(ContextMenu_ItemClick);

            this.ContextMenuStrip = new ContextMenuStrip();
            this.ContextMenuStrip.Opening += new CancelEventHandler(ContextMenu_Popup);

            ToolStripMenuItem copy = new ToolStripMenuItem(Resources.Copy, null, menuItemClickHandler);
            copy.Name = "Copy";
            this.ContextMenuStrip.Items.Add(copy);

            this.ContextMenuStrip.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem selectAll = new ToolStripMenuItem(Resources.SelectAll, null, menuItemClickHandler);
            selectAll.Name = "SelectAll";
            this.ContextMenuStrip.Items.Add(selectAll);

            this.ContextMenuStrip.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem clear = new ToolStripMenuItem(Resources.ClearAll, null, menuItemClickHandler);
            clear.Name = "ClearAll";
            this.ContextMenuStrip.Items.Add(clear);

            ToolStripMenuItem saveToFile = new ToolStripMenuItem(Resources.SaveToFile, null, menuItemClickHandler);
            saveToFile.Name = "SaveToFile";
            this.ContextMenuStrip.Items.Add(saveToFile);

            // The submenu parents have no click handler of their own; only their drop-down items
            // do.
            ToolStripMenuItem customizeColors = new ToolStripMenuItem(Resources.CustomizeColors);
            customizeColors.Name = "CustomizeColors";
            this.ContextMenuStrip.Items.Add(customizeColors);
            ConstructCustomizeColorMenu(customizeColors);

            ToolStripMenuItem customizeFonts = new ToolStripMenuItem(Resources.CustomizeFont);
            customizeFonts.Name = "CustomizeFont";
            this.ContextMenuStrip.Items.Add(customizeFonts);
            ConstructCustomizeFontMenu(customizeFonts);
        }

        /// <summary>
        /// Clears and rebuilds the submenu: one item per enum value that has a label, in enum
        /// order, then a separator and a reset item.
        /// </summary>
        private void ConstructCustomizeColorMenu(ToolStripMenuItem customizeColors)
        {
            customizeColors.DropDownItems.Clear();

            foreach (OutputMessageType messageType in Enum.GetValues(typeof(OutputMessageType)))
            {
                string text;
                if (CustomizeMessageMap.TryGetValue(messageType, out text))
                {
                    CustomizeColorMenuItem editColor = new CustomizeColorMenuItem(text, menuItemClickHandler, messageType);
                    customizeColors.DropDownItems.Add(editColor);
                }
            }

            customizeColors.DropDownItems.Add(new ToolStripSeparator());

            ToolStripMenuItem reset = new ToolStripMenuItem(Resources.CustomizeReset, null, menuItemClickHandler);
            reset.Name = "CustomizeResetColors";
            customizeColors.DropDownItems.Add(reset);
        }

        /// <summary>
        /// Clears and rebuilds the font submenu: a change item, a separator and a reset item.
        /// </summary>
        private void ConstructCustomizeFontMenu(ToolStripMenuItem customizeFont)
        {
            customizeFont.DropDownItems.Clear();

            ToolStripMenuItem changeFont = new ToolStripMenuItem(Resources.CustomizeChangeFont, null, menuItemClickHandler);
            changeFont.Name = "ChangeFont";
            customizeFont.DropDownItems.Add(changeFont);

            customizeFont.DropDownItems.Add(new ToolStripSeparator());

            ToolStripMenuItem reset = new ToolStripMenuItem(Resources.CustomizeReset, null, menuItemClickHandler);
            reset.Name = "CustomizeResetFont";
            customizeFont.DropDownItems.Add(reset);
        }
        #endregion

        /// <summary>
        /// Processes the queue of output messages. Messages are transferred to the output
        /// pane.
        /// </summary>
        private void ProcessQueue()
        {
            // if processingQueueLock is 0, a new Process call is allowed.
            // if processingQueueLock is 1, a process call is already in progress so drop this request.
            if (System.Threading.Interlocked.CompareExchange(ref processingQueueLock, 1, 0) == 0)
            {
                // When a call finds the gate at 1 it does nothing, and its messages stay queued
                // for a later tick. The gate stays at 1 while Invoke waits for the UI thread, so
                // overlapping ticks skip.
                try
                {
                    processingQueue = true;

                    Pair<string, OutputMessageType>[] messagePairs; 
                    // Takes a snapshot of the queue and empties it under the queue lock, so
                    // writers are blocked only for the copy, not for the formatting.
                    lock (messagesToAdd)                             
                    {
                        messagePairs = new Pair<string, OutputMessageType>[messagesToAdd.Count];
                        messagesToAdd.CopyTo(messagePairs,0);
                        messagesToAdd.Clear();
                    }

                    // The formatting runs under the writer lock, so Save, Clear and UpdateRTF
                    // never see a half-appended batch.
                    lock (writer)
                    {
                        for (int i = 0; i < messagePairs.Length; i++)
                        {
                            Pair<string, OutputMessageType> messagePair = messagePairs[i];
                            AddMessageAndType(messagePair.First, messagePair.Second);
                        }
                    }

                    // Without a window handle, Invoke is not possible. The messages are already in
                    // the writer and appear on the next successful UpdateRTF.
                    if (this.IsHandleCreated)
                    {
                        scrollToEndWhenUpdating = true;
                        // Invoke is synchronous, so the timer thread waits until the UI thread has
                        // rendered.
                        this.Invoke(updateRTFHandler);
                    }
                }
                finally
                {
                    // Both flags are reset in the finally block, so an exception during formatting
                    // or rendering does not leave the gate closed.
                    processingQueue = false;

                    // Restores the value of processingQueueLock to 0.
                    System.Threading.Interlocked.Decrement(ref processingQueueLock); 
                }
            }
        }

        /// <summary>
        /// Keeps the two lists and the writer in the same order. The caller must hold the writer
        /// lock.
        /// </summary>
        private void AddMessageAndType(string message, OutputMessageType messageType)
        {
            messages.Add(message);
            messageTypes.Add(messageType);
            AddMessageToWriter(message, messageType);
        }

        /// <summary>
        /// Replaces the whole content and puts the caret at the end; UpdateRTF may then restore a
        /// different selection.
        /// </summary>
        private void SetRTF(string rtf)
        {
            this.Rtf = rtf;
            this.Select(this.Text.Length, 0);
            this.ScrollToCaret();
        }

        /// <summary>
        /// Updates the rich text box with the RTF stored in the RtfWriter.
        /// </summary>
        private void UpdateRTF()
        {
            // Both default to true, so a view that is not one of the main form's backend items
            // always renders.
            bool isActive = true;
            bool isVisible = true;

            // Returns without setting needsUpdate, so no render is queued for later.
            if (this.DesignMode || !BPManager.HasInstance || !BPApplication.HasInstance)
                return;

            AbstractUIForm parentForm = BPManager.Instance.MainForm;
            if (parentForm != null && parentForm.Backend.Items.Contains(this))
            {
                isActive = parentForm.IsActive(this);
                isVisible = parentForm.IsVisible(this);
            }

            // Every render replaces the entire content with the writer's full RTF, not only the
            // new messages.
            if (!suspendUpdate && isActive && isVisible)
            {
                needsUpdate = false;

                // Saves the selection before the content is replaced. For example, a user
                // selection at offset 10 of length 5 comes back after a color change, but after a
                // ProcessQueue render, which requested scrolling to the end, the caret moves to
                // the end instead.
                int start = this.SelectionStart;
                int length = this.SelectionLength;
                string rtf;
                lock (writer)
                {
                    rtf = writer.Rtf;
                }
                SetRTF(rtf);

                if (scrollToEndWhenUpdating)
                {
                    start = this.Text.Length;
                    length = 0;
                    scrollToEndWhenUpdating = false;
                }

                this.Select(start, length);
                this.ScrollToCaret();
            }
            else
                needsUpdate = true;
        }

        /// <summary>
        /// Appends one message to the writer: separators first, then the text split into runs of
        /// different colors.
        /// </summary>
        private void AddMessageToWriter(string message, OutputMessageType type)
        {
            // Adds one line break before every message except the first, and a second one when
            // AutoAddNewLineBetweenMessages is on, which leaves a blank line between messages.
            if (writer.Items.Count > 0)
            {
                writer.AddLineBreak();
                if (AutoAddNewLineBetweenMessages)
                    writer.AddLineBreak();
            }

            // Highlighting needs the current session's process names. Without a session, the whole
            // message gets its type's color.
            if (BPManager.Instance.CurrentSession != null)
            {
                List<ColorRange> colorRanges = new List<ColorRange>();
                if (HighlightProcessNames)
                {
                    // Collects distinct process names from the session's pre-processing and from
                    // each document class's identification, image and post processes.
                    List<string> processNameList = new List<string>();

                    // Pre-Processes
                    foreach (ProcessProxy proxy in BPManager.Instance.CurrentSession.PreProcessing)
                    {
                        if (!processNameList.Contains(proxy.Name))
                            processNameList.Add(proxy.Name);
                    }

                    foreach (DocumentClass docClass in BPManager.Instance.CurrentSession.ClassManager)
                    {
                        // Processes
                        foreach (ProcessProxy proxy in docClass.Identifications)
                        {
                            if (!processNameList.Contains(proxy.Name))
                                processNameList.Add(proxy.Name);
                        }

                        // Image Processes
                        foreach (ProcessProxy proxy in docClass.ImageProcesses)
                        {
                            if (!processNameList.Contains(proxy.Name))
                                processNameList.Add(proxy.Name);
                        }

                        // Post Process
                        foreach (ProcessProxy proxy in docClass.PostProcesses)
                        {
                            if (!processNameList.Contains(proxy.Name))
                                processNameList.Add(proxy.Name);
                        }
                    }

                    foreach (string s in processNameList)
                    {
                        // Escapes each name so its characters match literally, and wraps it in
                        // word boundaries. For example, "Scan" matches in "Scan done" at index 0
                        // with length 4, but not inside "Scanner".
                        foreach (Match match in Regex.Matches(message, string.Format(@"\b{0}\b", Regex.Escape(s))))
                            colorRanges.Add(new ColorRange(match.Index, match.Length, OutputMessageType.ProcessName.ToString()));
                    }
                }

                if (HighlightTokens)
                {
                    foreach (TokenParserMatch t in TokenParser.RetrieveTokens(message))
                    {
                        // The token's end index is taken as inclusive, so a token from index 5 to
                        // 9 becomes a range of length 5.
                        colorRanges.Add(new ColorRange(t.StartIndex, (t.EndIndex - t.StartIndex + 1), OutputMessageType.Token.ToString()));
                    }
                }

                // Overlaps between process names and tokens are resolved before sorting, so each
                // character ideally belongs to at most one colored range.
                UniquifyColorRanges(colorRanges);

                if (colorRanges.Count > 0)
                {
                    int end = 0;
                    // Sorted by start. The loop writes the uncolored gap before each range in the
                    // message's own color, then the range in its own color.
                    colorRanges.Sort(ColorRangeComparer);
                    
                    foreach (ColorRange colorRange in colorRanges)
                    {
                        // For "Run Alpha now" with one range at 4 of length 5, this writes "Run "
                        // in the type color, then "Alpha" in the ProcessName color. The next step
                        // sets end to 9, and the tail " now" follows.
                        if (colorRange.Start > end)
                            writer.Add(message.Substring(end, colorRange.Start - end), type.ToString());
                        writer.Add(message.Substring(colorRange.Start, colorRange.Length), colorRange.ColorKey);
                        end = colorRange.Start + colorRange.Length;
                    }

                    // The tail after the last range, which can be empty, again uses the message's
                    // type color.
                    writer.Add(message.Substring(end, message.Length - end), type.ToString());
                }
                else
                    writer.Add(message, type.ToString());
            }
            else
                writer.Add(message, type.ToString());
        }

        /// <summary>
        /// Compares two ColorRange objects by their start position.
        /// </summary>
        private int ColorRangeComparer(ColorRange first, ColorRange second)
        {
            // Orders only by start. List.Sort is not stable, so ranges with the same start can
            // come out in any order.
            return first.Start.CompareTo(second.Start);
        }

        /// <summary>
        /// Takes a list of color ranges and removes overlaps.
        /// </summary>
        private void UniquifyColorRanges(List<ColorRange> specialColorRanges)
        {
            // holds the colors we'll be adding
            List<ColorRange> colorsToAdd = new List<ColorRange>();
            // holds the colors we'll be removing
            List<ColorRange> colorsToRemove = new List<ColorRange>();

            // Compares every pair i<j in the list as it was on entry. Removals and additions are
            // collected and applied after the loop. The two edge-trim cases change r2 in place,
            // and later comparisons see that change.
            for (int i = 0; i < specialColorRanges.Count; i++)
            {
                ColorRange r1 = specialColorRanges[i];
                for (int j = i + 1; j < specialColorRanges.Count; j++)
                {
                    ColorRange r2 = specialColorRanges[j];

                    // r1.Start is before r2.Start
                    if (r1.Start < r2.Start)
                    {
                        // r1 completely envelops r2
                        if (r1.End >= r2.End)
                        {
                            if (r1.ColorKey == r2.ColorKey)
                            {
                                colorsToRemove.Add(r2);
                            }
                            else // r1 and r2 are diff colors, split r1 around r2
                            {
                                colorsToRemove.Add(r1);
                                colorsToAdd.Add(new ColorRange(r1.Start, r2.Start - r1.Start, r1.ColorKey));
                                colorsToAdd.Add(new ColorRange(r2.End, r1.End - r2.End, r1.ColorKey));
                            }
                        }
                    }
                    // r1.Start is at or after the r2.Start 
                    else
                    {
                        // r1 fits into r2
                        if (r1.End <= r2.End)
                        {
                            // both ranges are the same color
                            if (r1.ColorKey == r2.ColorKey)
                            {
                                colorsToRemove.Add(r1);
                            }
                            // they're different colors
                            else
                            {
                                // they're aligned left - trim & left-adjust r2
                                if (r1.Start == r2.Start)
                                {
                                    // only if the ranges are not equal
                                    if (r1.End != r2.End)
                                    {
                                        // Left-aligned case: with r1 (2,3) inside r2 (2,8), r2
                                        // loses 3 characters and starts at r1's end, so it becomes
                                        // (5,5).
                                        r2.Length -= (r1.End - r2.Start);
                                        r2.Start = r1.End;
                                    }
                                }
                                else if (r1.End == r2.End)
                                {
                                    // Right-aligned case: with r1 (6,4) inside r2 (2,8), r2
                                    // shrinks by 4 to (2,4) and now ends where r1 starts.
                                    r2.Length -= (r1.Start - r2.Start);
                                }
                                else
                                {
                                    // Middle case: with r1 (4,2) inside r2 (2,8), r2 is replaced
                                    // by (2,2) and (6,4) on either side of r1.
                                    colorsToRemove.Add(r2);
                                    colorsToAdd.Add(new ColorRange(r2.Start, r1.Start - r2.Start, r2.ColorKey));
                                    colorsToAdd.Add(new ColorRange(r1.End, r2.End - r1.End, r2.ColorKey));
                                }
                            }
                        }
                    }
                }
            }

            // remove duplicates
            foreach (ColorRange c in colorsToRemove)
            {
                // Remove compares references, because ColorRange does not override Equals, so only
                // the exact objects collected above are removed.
                specialColorRanges.Remove(c);
            }

            // adds the additions
            foreach (ColorRange c in colorsToAdd)
            {
                specialColorRanges.Add(c);
            }
        }

        #region helper_classes

        /// <summary>
        /// A mutable run of characters with a color key. End is exclusive: (4,5) covers indexes 4
        /// to 8 and has End 9.
        /// </summary>
        private class ColorRange
        {
            private int start;
            private int length;
            private string colorKey;

            public ColorRange(int start, int length, string colorKey)
            {
                this.start = start;
                this.length = length;
                this.colorKey = colorKey;
            }

            public int Start
            {
                get { return this.start; }
                set { this.start = value; }
            }

            public int End
            {
                get { return this.start + this.length; }
            }

            public int Length
            {
                get { return this.length; }
                set { this.length = value; }
            }

            public string ColorKey
            {
                get { return this.colorKey; }
                set { this.colorKey = value; }
            }
        }

        #endregion

        /// <summary>
        /// Loads colors from the output view theme.
        /// </summary>
        private void LoadColorsFromTheme()
        {
            // Theme never returns null here, because of the default fallback. Types the theme does
            // not support keep their current color.
            IOutputViewTheme theme = Theme;
            if (theme != null)
            {
                foreach (OutputMessageType messageType in Enum.GetValues(typeof(OutputMessageType)))
                {
                    if (theme.IsMessageTypeSupported(messageType))
                    {
                        writer.SetColor(messageType.ToString(), theme.GetMessageTypeColor(messageType));
                    }
                }
            }
        }

        #region event_handlers

        /// <summary>
        /// Runs each time the menu opens. It enables Copy, Select All, Clear and Save from the
        /// current selection and text, and shows the font submenu only if allowed.
        /// </summary>
        private void ContextMenu_Popup(Object sender, EventArgs e)
        {
            ContextMenuStrip.Items["Copy"].Enabled = ((ISupportEditMenu)this).CanCopy();
            ContextMenuStrip.Items["SelectAll"].Enabled = ((ISupportEditMenu)this).CanSelectAll();
            ContextMenuStrip.Items["ClearAll"].Enabled = !string.IsNullOrEmpty(this.Text);
            ContextMenuStrip.Items["SaveToFile"].Enabled = !string.IsNullOrEmpty(this.Text);
            ContextMenuStrip.Items["CustomizeFont"].Visible = AllowCustomizeFont;

            // Each color item shows its label in its current color. It is visible only when its
            // AllowCustomize flag is on and the theme supports the type and a label exists.
            // ProcessName also needs HighlightProcessNames.
            foreach (object o in (ContextMenuStrip.Items["CustomizeColors"] as ToolStripMenuItem).DropDownItems)
            {
                CustomizeColorMenuItem item = o as CustomizeColorMenuItem;
                if (item == null)
                    continue;

                bool supportedByTheme = Theme.IsMessageTypeSupported(item.MessageType) && CustomizeMessageMap.ContainsKey(item.MessageType);

                switch (item.MessageType)
                {
                    case OutputMessageType.Error:
                        item.ForeColor = ErrorColor;
                        item.Visible = AllowCustomizeErrors && supportedByTheme;
                        break;
                    case OutputMessageType.Warning:
                        item.ForeColor = WarningColor;
                        item.Visible = AllowCustomizeWarnings && supportedByTheme;
                        break;
                    case OutputMessageType.Information:
                        item.ForeColor = InformationColor;
                        item.Visible = AllowCustomizeMessages && supportedByTheme;
                        break;
                    case OutputMessageType.Token:
                        item.ForeColor = TokenColor;
                        item.Visible = AllowCustomizeTokens && supportedByTheme;
                        break;
                    case OutputMessageType.ProcessingSummary:
                        item.ForeColor = ProcessingSummaryColor;
                        item.Visible = AllowCustomizeProcessingSummaries && supportedByTheme;
                        break;
                    case OutputMessageType.ProcessName:
                        item.ForeColor = ProcessNameColor;
                        item.Visible = AllowCustomizeProcessNames && HighlightProcessNames && supportedByTheme;
                        break;
                    default:
                        item.Visible = supportedByTheme;
                        break;
                }
            }
        }

        /// <summary>
        /// Color items are handled first; other items are dispatched by Name. A type without a
        /// color starts the dialog from InformationColor. A changed color is written straight to
        /// the writer, so the AllowCustomize checks in the property setters are not applied here;
        /// then the view re-renders and the color is persisted.
        /// </summary>
        private void ContextMenu_ItemClick(object sender, EventArgs e)
        {
            CustomizeColorMenuItem item = sender as CustomizeColorMenuItem;
            if (item != null)
            {
                OutputMessageType type = item.MessageType;
                Color color;
                if (!writer.Colors.TryGetValue(type.ToString(), out color))
                    color = this.InformationColor;
                Color customizedColor = ShowCustomizeColorDialog(color);
                if (customizedColor != color)
                {
                    writer.SetColor(type.ToString(), customizedColor);
                    UpdateRTF();
                    OnColorCustomized(type);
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
                        ResetColors();
                        break;
                    case "ChangeFont":
                        // Offers the font only, without color, effects or script choice. On OK,
                        // setting Font re-renders through OnFontChanged, and then the font is
                        // persisted.
                        using (FontDialog fontDialog = new FontDialog())
                        {
                            fontDialog.Font = this.Font;
                            fontDialog.ShowColor = false;
                            fontDialog.AllowScriptChange = false;
                            fontDialog.ShowEffects = false;
                            if (fontDialog.ShowDialog(this) == DialogResult.OK)
                            {
                                this.Font = fontDialog.Font;
                                OnFontCustomized();
                            }
                        }
                        break;
                    case "CustomizeResetFont":
                        ResetFont();
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the color dialog with the theme's six default colors as custom swatches and the
        /// current color selected. It returns the original color on cancel, so the caller sees no
        /// change.
        /// </summary>
        private Color ShowCustomizeColorDialog(Color color)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.AllowFullOpen = true;
                List<int> customColors = new List<int>();
                foreach (Color c in new Color[] { Theme.ErrorMessageColor,
                                                  Theme.WarningMessageColor, 
                                                  Theme.InformationMessageColor, 
                                                  Theme.TokenMessageColor, 
                                                  Theme.ProcessingSummaryColor, 
                                                  Theme.ProcessNameColor })
                {
                    // ColorDialog.CustomColors takes values with blue in the high byte: R=255,
                    // G=128, B=0 gives 0 + 32768 + 255 = 33023.
                    int ccolor = (c.B << 16) + (c.G << 8) + c.R;
                    customColors.Add(ccolor);
                }
                dialog.CustomColors = customColors.ToArray();
                dialog.Color = color;
                if (dialog.ShowDialog() == DialogResult.OK)
                    return dialog.Color;
            }
            return color;
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Reads Count without the lock only as a quick filter. ProcessQueue has its own
            // interlocked gate. Nothing is drained while Load is running.
            if (messagesToAdd.Count > 0 && !processingQueue && !loading)
                ProcessQueue();
        }

        private void AutoSaveTimer_Tick(object sender, EventArgs e)
        {
            // Saves RTF to AutoSavePath only when autosave is on, a path is set, the text changed
            // since the last successful save, and there is text. A failed save leaves hasChanged
            // set, so the next tick tries again.
            if (AutoSave && !string.IsNullOrEmpty(AutoSavePath) && hasChanged && !string.IsNullOrEmpty(Text))
            {
                try
                {
                    // Directory errors are caught here; SaveToText reports its own write errors
                    // and returns false.
                    string directory = Path.GetDirectoryName(AutoSavePath);
                    if (!Directory.Exists(directory))
                        Directory.CreateDirectory(directory);
                    if (SaveToText(AutoSavePath, true))
                        hasChanged = false;
                }
                catch (Exception ex)
                {
                    Obnevio.Project.BaseProject.ShowErrorMessage(Resources.OutputView_AutoSaveFailed, ex);
                }
            }
        }

        #endregion

        #region IBackendItemNotifications Members

        void Obnevio.UI.IBackendItemNotifications.OnIsVisibleChanged(bool isVisible)
        {
            try
            {
                // Applies a render that was skipped while the view was hidden, once the host
                // reports it visible. Errors are shown to the user instead of being passed up.
                if (needsUpdate && isVisible)
                    UpdateRTF();
            }
            catch (Exception e)
            {
                Obnevio.Project.BaseProject.ShowErrorMessage(e);
            }
        }

        void Obnevio.UI.IBackendItemNotifications.OnIsActiveChanged(bool isActive)
        {
            try
            {
                // Same catch-up as the visibility callback, triggered when the view becomes
                // active.
                if (needsUpdate && isActive)
                    UpdateRTF();
            }
            catch (Exception e)
            {
                Obnevio.Project.BaseProject.ShowErrorMessage(e);
            }
        }

        #endregion
    }
}
