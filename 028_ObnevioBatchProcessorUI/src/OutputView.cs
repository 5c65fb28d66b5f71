/*
 * Shows log messages as colored rich text in a read-only RichTextBox, and also forwards them to
 * ScanningLogger. Callers on any thread queue messages through Write, AddMessage, AddMessages or
 * Load. A 30 ms timer drains the queue on a thread-pool thread and marshals each batch to the UI
 * thread with BeginInvoke. A single message is appended and colored in place. Larger batches go
 * into the parallel messages and messageTypes lists, and the whole document is then rebuilt from
 * those lists by GenerateRTF. Changes to colors or font, and Clear, also rebuild the document
 * unless SuspendUpdate is in effect. Save writes the lists to XML and Load reads that XML back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Scanning.Logging;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    public partial class OutputView : RichTextBox, IOutputView, IOutputMessageView, IBackendItemWithKey, IBackendItem
    {
        /// <summary>
        /// Signature of AddSingle, so that ProcessQueue can hand it to BeginInvoke as a typed
        /// delegate.
        /// </summary>
        private delegate void AddSingleHandler(string message, OutputMessageType type);

        /// <summary>
        /// Signature of SetRTF, which the batch path calls once the UI thread has regenerated the
        /// document.
        /// </summary>
        private delegate void SetRTFHandler(string rtf);

        /// <summary>
        /// RTF document header; {0} receives the font table that names the control's font family.
        /// </summary>
        private const string rtfHeader = "\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{0}";

        private const string rtfFont1 = "{\\fonttbl{\\f0\\fnil\\fcharset0 ";

        private const string rtfFont2 = ";}";

        private const string rtfColorFormat = "\\red{0}\\green{1}\\blue{2}";

        /// <summary>
        /// Color table with an empty first entry, followed by the error, warning, normal and token
        /// colors in that order, so \cf1 to \cf4 select them.
        /// </summary>
        private const string rtfColorTable = "\\colortbl ;{0};{1};{2};{3};";

        /// <summary>
        /// Opening paragraph: {0} is the color index, {1} the font size in half-points, {2} the
        /// first message and {3} the bold or italic control words.
        /// </summary>
        private const string rtfInitFormat = "\\viewkind4\\uc1\\pard\\cf{0}{3}\\f0\\fs{1} {2}\\par";

        /// <summary>
        /// Same as the left-to-right format, with \rtlpar and \qr added so the paragraph runs
        /// right-to-left and is right-aligned.
        /// </summary>
        private const string rtfInitFormatRtl = "\\viewkind4\\uc1\\pard\\rtlpar\\qr\\cf{0}{3}\\f0\\fs{1} {2}\\par";

        /// <summary>
        /// Each message after the first needs only its color index and text, because it inherits
        /// the font and size from the first paragraph.
        /// </summary>
        private const string rtfMessageFormat = "\\cf{0} {1}\\par";

        /// <summary>
        /// True while ProcessQueue runs; a timer tick that finds it set skips the tick rather than
        /// draining the queue twice.
        /// </summary>
        private bool processingQueue;

        /// <summary>
        /// Taken with Monitor.TryEnter in Timer_Elapsed, so ticks that overlap on pool threads skip
        /// instead of waiting.
        /// </summary>
        private readonly object processLock = new object();

        /// <summary>
        /// Set during Load so that the timer does not drain a file's messages before all of them
        /// are queued.
        /// </summary>
        private bool loading;

        /// <summary>
        /// Pending messages from any thread; writers and ProcessQueue lock on the queue object
        /// itself.
        /// </summary>
        private Queue<Pair<string, OutputMessageType>> messagesToAdd;

        private System.Timers.Timer timer;

        private SetRTFHandler setRTFHandler;

        private AddSingleHandler addSingleHandler;

        /// <summary>
        /// One click handler shared by every actionable menu item; ContextMenu_ItemClick tells them
        /// apart by the item's Name.
        /// </summary>
        private EventHandler menuItemClickHandler;

        /// <summary>
        /// Created on first use and kept afterwards, so its filter choice carries over between
        /// saves.
        /// </summary>
        private SaveFileDialog saveFileDialog;

        private ColorDialog colorDialog;

        /// <summary>
        /// While true, UpdateRTF returns without rebuilding; ResumeUpdate clears it and rebuilds
        /// once.
        /// </summary>
        private bool suspendUpdate;

        /// <summary>
        /// Visibility requested through the Visible property; OutputView_VisibleChanged pushes
        /// base.Visible back to this value.
        /// </summary>
        private bool visible;

        /// <summary>
        /// Guards OutputView_VisibleChanged against acting again on the event that its own
        /// assignment raises.
        /// </summary>
        private bool triedToSetVisible;

        /// <summary>
        /// When false, GenerateRTF uses color index 0 for every message instead of each type's
        /// color.
        /// </summary>
        private bool useColors = true;

        /// <summary>
        /// The messages shown so far, each with its leading space; index i always pairs with
        /// messageTypes[i], and both lists are only changed on the UI thread.
        /// </summary>
        private List<string> messages = new List<string>();

        private List<OutputMessageType> messageTypes = new List<OutputMessageType>();

        /// <summary>
        /// Color per message type, filled by the constructor for Error, Warning, Information and
        /// Token.
        /// </summary>
        private Dictionary<OutputMessageType, Color> colors = new Dictionary<OutputMessageType, Color>();

        /// <summary>
        /// These four flags only control which color items the context menu shows when it opens.
        /// </summary>
        private bool allowCustomizeTokens = true;

        private bool allowCustimizeWarnings = true;

        private bool allowCustomizeErrors = true;

        private bool allowCustomizeMessages = true;

        private IContainer components;

        /// <summary>
        /// Setting a different color rebuilds the whole document through UpdateRTF; setting the
        /// same color does nothing.
        /// </summary>
        public Color ErrorColor
        {
            get
            {
                return this.colors[OutputMessageType.Error];
            }
            set
            {
                if (this.colors[OutputMessageType.Error] != value)
                {
                    this.colors[OutputMessageType.Error] = value;
                    UpdateRTF();
                }
            }
        }

        public Color WarningColor
        {
            get
            {
                return this.colors[OutputMessageType.Warning];
            }
            set
            {
                if (this.colors[OutputMessageType.Warning] != value)
                {
                    this.colors[OutputMessageType.Warning] = value;
                    UpdateRTF();
                }
            }
        }

        public Color NormalColor
        {
            get
            {
                return this.colors[OutputMessageType.Information];
            }
            set
            {
                if (this.colors[OutputMessageType.Information] != value)
                {
                    this.colors[OutputMessageType.Information] = value;
                    UpdateRTF();
                }
            }
        }

        public Color TokenColor
        {
            get
            {
                return this.colors[OutputMessageType.Token];
            }
            set
            {
                if (this.colors[OutputMessageType.Token] != value)
                {
                    this.colors[OutputMessageType.Token] = value;
                    UpdateRTF();
                }
            }
        }

        /// <summary>
        /// Toggling this rebuilds the document, switching between per-type colors and the single
        /// default color.
        /// </summary>
        public bool UseColors
        {
            get
            {
                return this.useColors;
            }
            set
            {
                if (this.useColors != value)
                {
                    this.useColors = value;
                    UpdateRTF();
                }
            }
        }

        /// <summary>
        /// Only stored here; ContextMenu_Popup reads it each time the menu opens.
        /// </summary>
        public bool AllowCustomizeWarnings
        {
            get
            {
                return this.allowCustimizeWarnings;
            }
            set
            {
                this.allowCustimizeWarnings = value;
            }
        }

        public bool AllowCustomizeTokens
        {
            get
            {
                return this.allowCustomizeTokens;
            }
            set
            {
                this.allowCustomizeTokens = value;
            }
        }

        public bool AllowCustomizeErrors
        {
            get
            {
                return this.allowCustomizeErrors;
            }
            set
            {
                this.allowCustomizeErrors = value;
            }
        }

        public bool AllowCustomizeMessages
        {
            get
            {
                return this.allowCustomizeMessages;
            }
            set
            {
                this.allowCustomizeMessages = value;
            }
        }

        /// <summary>
        /// Hides the base Text with a protected setter, so outside callers can read the content but
        /// not replace it.
        /// </summary>
        public new string Text
        {
            get
            {
                return base.Text;
            }
            protected set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Raises NameChanged with the old and new name, and only when the name actually changes.
        /// </summary>
        public string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                if (base.Name != value)
                {
                    string name = base.Name;
                    base.Name = value;
                    if (this.NameChanged != null)
                    {
                        this.NameChanged(this, new NameChangedEventArgs(name, value));
                    }
                }
            }
        }

        /// <summary>
        /// Reads and writes base.Text, the same value Text exposes, and raises DescriptionChanged
        /// with the old and new values when it changes.
        /// </summary>
        public string Description
        {
            get
            {
                return base.Text;
            }
            set
            {
                if (base.Text != value)
                {
                    string text = base.Text;
                    base.Text = value;
                    if (this.DescriptionChanged != null)
                    {
                        this.DescriptionChanged(this, new DescriptionChangedEventArgs(text, value));
                    }
                }
            }
        }

        /// <summary>
        /// Records the requested state, brings base.Visible in line with it, and raises this
        /// class's VisibleChanged event; nothing happens when the value is unchanged.
        /// </summary>
        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                if (this.visible != value)
                {
                    this.visible = value;
                    if (base.Visible != this.visible)
                    {
                        base.Visible = this.visible;
                    }
                    if (this.VisibleChanged != null)
                    {
                        this.VisibleChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Fixed key returned for every instance.
        /// </summary>
        public string Key => "Output Log";

        public Image Image => null;

        public bool IsTabbedDocument => false;

        public Control Control => this;

        public event NameChangedEventHandler NameChanged;

        public event DescriptionChangedEventHandler DescriptionChanged;

        /// <summary>
        /// Hides Control.VisibleChanged and is raised only by the Visible setter; the base event is
        /// handled by OutputView_VisibleChanged instead.
        /// </summary>
        public event EventHandler VisibleChanged;

        /// <summary>
        /// The colors are added before InitializeComponent so that any font change during setup can
        /// reach OnFontChanged and GenerateRTF with all four colors present.
        /// </summary>
        public OutputView()
        {
            this.colors.Add(OutputMessageType.Error, ((IOutputViewTheme)BPTheme.Default).ErrorMessageColor);
            this.colors.Add(OutputMessageType.Warning, ((IOutputViewTheme)BPTheme.Default).WarningMessageColor);
            this.colors.Add(OutputMessageType.Information, ((IOutputViewTheme)BPTheme.Default).NormalMessageColor);
            this.colors.Add(OutputMessageType.Token, ((IOutputViewTheme)BPTheme.Default).TokenMessageColor);
            InitializeComponent();
            // Theme colors are applied after InitializeComponent and replace the BackColor it
            // sets.
            base.BackColor = ((IOutputViewTheme)BPTheme.Default).OutputViewBackColor;
            base.ForeColor = ((IOutputViewTheme)BPTheme.Default).OutputViewTextColor;
            this.visible = base.Visible;
            this.BorderStyle = BorderStyle.None;
            // Subscribes to the base event explicitly, because the event declared in this class
            // hides it.
            base.VisibleChanged += OutputView_VisibleChanged;
            this.setRTFHandler = SetRTF;
            this.addSingleHandler = AddSingle;
            this.messagesToAdd = new Queue<Pair<string, OutputMessageType>>();
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why every UI
            // change in ProcessQueue goes through BeginInvoke. The 30 ms interval lets messages
            // written in quick succession reach the display as one batch.
            this.timer = new System.Timers.Timer(30.0);
            this.timer.Elapsed += Timer_Elapsed;
            this.timer.Start();
            ConstructContextMenu();
            // Writes the header and color table even though no messages exist yet.
            UpdateRTF();
        }

        /// <summary>
        /// Menu items are found later by their Name strings in ContextMenu_Popup and
        /// ContextMenu_ItemClick, so a renamed item must be renamed in all three places.
        /// </summary>
        private void ConstructContextMenu()
        {
            menuItemClickHandler = ContextMenu_ItemClick;
            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Renderer = new ScanningMenuCheckItemRenderer();
            ContextMenuStrip.Opening += ContextMenu_Popup;

            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(Resources.Copy, null, menuItemClickHandler);
            toolStripMenuItem.Name = "Copy";
            ContextMenuStrip.Items.Add(toolStripMenuItem);

            ContextMenuStrip.Items.Add(new ToolStripSeparator
            {
                Margin = new Padding(5, 0, 5, 0)
            });
            ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem(Resources.SelectAll, null, menuItemClickHandler);
            toolStripMenuItem2.Name = "SelectAll";
            ContextMenuStrip.Items.Add(toolStripMenuItem2);
            ContextMenuStrip.Items.Add(new ToolStripSeparator
            {
                Margin = new Padding(5, 0, 5, 0)
            });
            ToolStripMenuItem toolStripMenuItem3 = new ToolStripMenuItem(Resources.ClearAll, null, menuItemClickHandler);
            toolStripMenuItem3.Name = "ClearAll";
            ContextMenuStrip.Items.Add(toolStripMenuItem3);
            ToolStripMenuItem toolStripMenuItem4 = new ToolStripMenuItem(Resources.SaveToFile, null, menuItemClickHandler);
            toolStripMenuItem4.Name = "SaveToFile";
            ContextMenuStrip.Items.Add(toolStripMenuItem4);

            // The parent item has no click handler; its children do, and ContextMenu_ItemClick
            // recognizes them by their OwnerItem.
            ToolStripMenuItem toolStripMenuItem5 = new ToolStripMenuItem(Resources.CustomizeColors);
            toolStripMenuItem5.Name = "CustomizeColors";
            ContextMenuStrip.Items.Add(toolStripMenuItem5);
            ToolStripMenuItem toolStripMenuItem6 = new ToolStripMenuItem(Resources.CustomizeErrorColor, null, menuItemClickHandler);
            toolStripMenuItem6.Name = "CustomizeErrorColor";
            toolStripMenuItem5.DropDownItems.Add(toolStripMenuItem6);
            ToolStripMenuItem toolStripMenuItem7 = new ToolStripMenuItem(Resources.CustomizeWarningColor, null, menuItemClickHandler);
            toolStripMenuItem7.Name = "CustomizeWarningColor";
            toolStripMenuItem5.DropDownItems.Add(toolStripMenuItem7);
            ToolStripMenuItem toolStripMenuItem8 = new ToolStripMenuItem(Resources.CustomizeMessageColor, null, menuItemClickHandler);
            toolStripMenuItem8.Name = "CustomizeMessageColor";
            toolStripMenuItem5.DropDownItems.Add(toolStripMenuItem8);
            ToolStripMenuItem toolStripMenuItem9 = new ToolStripMenuItem(Resources.CustomizeTokenColor, null, menuItemClickHandler);
            toolStripMenuItem9.Name = "CustomizeTokenColor";
            toolStripMenuItem5.DropDownItems.Add(toolStripMenuItem9);
            ToolStripMenuItem toolStripMenuItem10 = new ToolStripMenuItem(Resources.CustomizeResetColors, null, menuItemClickHandler);
            toolStripMenuItem10.Name = "CustomizeResetColors";
            toolStripMenuItem5.DropDownItems.Add(toolStripMenuItem10);
            foreach (object dropDownItem in toolStripMenuItem5.DropDownItems)
            {
                ToolStripMenuItem toolStripMenuItem11 = dropDownItem as ToolStripMenuItem;
                if (toolStripMenuItem11 != null)
                {
                    toolStripMenuItem11.Padding = new Padding(0, 3, 0, 3);
                }
            }
            // The as cast skips the separators, so only menu items get the extra padding.
            foreach (object item in ContextMenuStrip.Items)
            {
                ToolStripMenuItem toolStripMenuItem12 = item as ToolStripMenuItem;
                if (toolStripMenuItem12 != null)
                {
                    toolStripMenuItem12.Padding = new Padding(0, 3, 0, 3);
                }
            }
        }

        /// <summary>
        /// Runs each time the menu opens, so items reflect the current text and selection.
        /// SelectAll is disabled when the selection already covers all the text, which includes the
        /// empty control, where 0 equals 0.
        /// </summary>
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            ContextMenuStrip.Items["Copy"].Enabled = !string.IsNullOrEmpty(SelectedText);
            ContextMenuStrip.Items["SelectAll"].Enabled = SelectedText.Length != Text.Length;
            ContextMenuStrip.Items["ClearAll"].Enabled = !string.IsNullOrEmpty(Text);
            ContextMenuStrip.Items["SaveToFile"].Enabled = !string.IsNullOrEmpty(Text);
            ((ToolStripMenuItem)ContextMenuStrip.Items["CustomizeColors"]).DropDownItems["CustomizeWarningColor"].Visible = AllowCustomizeWarnings;
            ((ToolStripMenuItem)ContextMenuStrip.Items["CustomizeColors"]).DropDownItems["CustomizeTokenColor"].Visible = AllowCustomizeTokens;
            ((ToolStripMenuItem)ContextMenuStrip.Items["CustomizeColors"]).DropDownItems["CustomizeErrorColor"].Visible = allowCustomizeErrors;
            ((ToolStripMenuItem)ContextMenuStrip.Items["CustomizeColors"]).DropDownItems["CustomizeMessageColor"].Visible = AllowCustomizeMessages;
        }

        private void ContextMenu_ItemClick(object sender, EventArgs e)
        {
            // Only menu items are given this handler, so the cast holds for every call.
            ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
            switch (toolStripMenuItem.Name)
            {
                case "Copy":
                    {
                        DataObject dataObject = new DataObject();
                        // Puts both plain and rich text on the clipboard; bare line feeds in the
                        // selection become Environment.NewLine for plain-text targets.
                        string text = SelectedText.Replace("\n", Environment.NewLine);
                        dataObject.SetText(text, TextDataFormat.UnicodeText);
                        dataObject.SetText(SelectedRtf, TextDataFormat.Rtf);
                        // With copy set to false, the data is not kept on the clipboard after the
                        // application exits.
                        Clipboard.SetDataObject(dataObject, copy: false);
                        break;
                    }
                case "SelectAll":
                    SelectAll();
                    break;
                case "ClearAll":
                    Clear();
                    break;
                case "SaveToFile":
                    {
                        if (this.saveFileDialog == null)
                        {
                            this.saveFileDialog = new SaveFileDialog();
                            this.saveFileDialog.Filter = Resources.TextFileFilter;
                            this.saveFileDialog.FilterIndex = 1;
                        }
                        if (this.saveFileDialog.ShowDialog(FindForm()) == DialogResult.OK)
                        {
                            using (StreamWriter streamWriter = new StreamWriter(this.saveFileDialog.FileName))
                            {
                                // Filter index 1 writes the RTF markup; any other filter writes
                                // the plain text.
                                if (this.saveFileDialog.FilterIndex == 1)
                                {
                                    streamWriter.Write(Rtf);
                                }
                                else
                                {
                                    streamWriter.Write(Text);
                                }
                            }
                        }
                        break;
                    }
            }
            // A second dispatch for the color submenu; its item names do not match any case in the
            // first switch, so each click is handled by exactly one of the two.
            if (toolStripMenuItem.OwnerItem == ContextMenuStrip.Items["CustomizeColors"])
            {
                if (this.colorDialog == null)
                {
                    this.colorDialog = new ColorDialog();
                }
                switch (toolStripMenuItem.Name)
                {
                    case "CustomizeErrorColor":
                        {
                            // The dialog starts on the current color; the property setter rebuilds
                            // the document only if the chosen color differs.
                            this.colorDialog.Color = ErrorColor;
                            if (this.colorDialog.ShowDialog() == DialogResult.OK)
                            {
                                ErrorColor = this.colorDialog.Color;
                            }
                            break;
                        }
                    case "CustomizeWarningColor":
                        {
                            this.colorDialog.Color = WarningColor;
                            if (this.colorDialog.ShowDialog() == DialogResult.OK)
                            {
                                WarningColor = this.colorDialog.Color;
                            }
                            break;
                        }
                    case "CustomizeMessageColor":
                        {
                            this.colorDialog.Color = NormalColor;
                            if (this.colorDialog.ShowDialog() == DialogResult.OK)
                            {
                                NormalColor = this.colorDialog.Color;
                            }
                            break;
                        }
                    case "CustomizeTokenColor":
                        {
                            this.colorDialog.Color = TokenColor;
                            if (this.colorDialog.ShowDialog() == DialogResult.OK)
                            {
                                TokenColor = this.colorDialog.Color;
                            }
                            break;
                        }
                    // Writes the dictionary directly instead of using the four setters, so the
                    // document is rebuilt once rather than up to four times.
                    case "CustomizeResetColors":
                        this.colors[OutputMessageType.Error] = ((IOutputViewTheme)BPTheme.Default).ErrorMessageColor;
                        this.colors[OutputMessageType.Warning] = ((IOutputViewTheme)BPTheme.Default).WarningMessageColor;
                        this.colors[OutputMessageType.Information] = ((IOutputViewTheme)BPTheme.Default).NormalMessageColor;
                        this.colors[OutputMessageType.Token] = ((IOutputViewTheme)BPTheme.Default).TokenMessageColor;
                        UpdateRTF();
                        break;
                }
            }
        }

        /// <summary>
        /// Drains the queue only when messages are waiting, no drain is running, no Load is in
        /// progress and a window handle exists, which BeginInvoke requires. TryEnter makes an
        /// overlapping tick give up immediately. The finally block resets the flag and releases the
        /// lock even if ProcessQueue throws.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this.messagesToAdd.Count > 0 && !this.processingQueue && !this.loading && IsHandleCreated && System.Threading.Monitor.TryEnter(this.processLock))
            {
                try
                {
                    ProcessQueue();
                }
                finally
                {
                    this.processingQueue = false;
                    System.Threading.Monitor.Exit(this.processLock);
                }
            }
        }

        /// <summary>
        /// Copies and clears the queue under its lock, so writers are blocked only for the copy,
        /// and the UI work then runs on the snapshot.
        /// </summary>
        private void ProcessQueue()
        {
            if (!this.processingQueue)
            {
                this.processingQueue = true;
                Pair<string, OutputMessageType>[] array;
                lock (this.messagesToAdd)
                {
                    array = new Pair<string, OutputMessageType>[this.messagesToAdd.Count];
                    this.messagesToAdd.CopyTo(array, 0);
                    this.messagesToAdd.Clear();
                }
                // A single message is appended in place on the UI thread, and AddSingle records it
                // in the lists there. Several messages are added to the lists in one UI-thread
                // call, and the whole RTF is regenerated once.
                if (array.Length == 1)
                {
                    Pair<string, OutputMessageType> pair = array[0];
                    // A single message is logged untrimmed, and it is shown with one leading
                    // space.
                    LogOutputMessage(pair);
                    this.BeginInvoke(this.addSingleHandler, " " + pair.First, pair.Second);
                }
                else
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        Pair<string, OutputMessageType> pair = array[i];
                        // In a batch, each message is logged with one trailing line terminator
                        // removed.
                        LogOutputMessage(pair, isTrim: true);
                    }
                    if (IsHandleCreated)
                    {
                        // The closure captures the snapshot array and runs later on the UI thread,
                        // so the message lists are only touched there.
                        BeginInvoke((MethodInvoker)delegate
                        {
                            for (int j = 0; j < array.Length; j++)
                            {
                                AddMessageAndType(" " + array[j].First, array[j].Second);
                            }
                            // Rebuilds the whole document once for the batch, then SetRTF moves
                            // the caret to the end.
                            this.setRTFHandler(GenerateRTF());
                        });
                    }
                }
                this.processingQueue = false;
            }
        }

        /// <summary>
        /// Sends a message to ScanningLogger at the level that matches its type; any other type,
        /// such as Token, is not logged.
        /// </summary>
        private void LogOutputMessage(Pair<string, OutputMessageType> message, bool isTrim = false)
        {
            string log = message.First;
            string[] terminators = new string[3]
            {
                Environment.NewLine,
                "\n",
                "\r"
            };
            // A message made up only of a terminator is left as it is. Environment.NewLine is
            // tested before "\n", so "done\r\n" loses both characters and becomes "done". Only one
            // terminator is removed, so "a\n\n" becomes "a\n".
            if (isTrim && !string.IsNullOrEmpty(log) && !terminators.Contains(log))
            {
                string text = terminators.FirstOrDefault((string x) => log.EndsWith(x));
                if (!string.IsNullOrEmpty(text))
                {
                    log = log.Substring(0, log.Length - text.Length);
                }
            }
            switch (message.Second)
            {
                case OutputMessageType.Information:
                    ScanningLogger.Current.Info(log);
                    break;
                case OutputMessageType.Error:
                    ScanningLogger.Current.Error(log);
                    break;
                case OutputMessageType.Warning:
                    ScanningLogger.Current.Warning(log);
                    break;
            }
        }

        /// <summary>
        /// Adds to both lists together so that indexes keep pairing each message with its type.
        /// </summary>
        private void AddMessageAndType(string message, OutputMessageType messageType)
        {
            this.messages.Add(message);
            this.messageTypes.Add(messageType);
        }

        /// <summary>
        /// Replaces the whole document, then puts the caret at the end and scrolls there; UpdateRTF
        /// restores the earlier selection afterwards.
        /// </summary>
        private void SetRTF(string rtf)
        {
            Rtf = rtf;
            Select(Text.Length, 0);
            ScrollToCaret();
        }

        /// <summary>
        /// Appends one message without rebuilding the document. The line break goes before every
        /// message except the first, and textLength is read after it, so the Select call colors
        /// exactly message.Length characters of the new message.
        /// </summary>
        private void AddSingle(string message, OutputMessageType type)
        {
            if (Text.Length > 0)
            {
                AppendText(Environment.NewLine);
            }
            AddMessageAndType(message, type);
            int textLength = Text.Length;
            AppendText(message);
            Select(textLength, message.Length);
            SelectionColor = this.colors[type];
            ScrollToCaret();
        }

        /// <summary>
        /// Builds a complete RTF document from the message lists. The first message sets the
        /// paragraph, font, size and style, and later messages change only the color. With no
        /// messages, only the header and color table are written.
        /// </summary>
        private string GenerateRTF()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The leading "{" opens the document group, which the final AppendLine("}") closes;
            // the trailing "}" here closes the font table.
            string header = "{" + string.Format("\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{0}", "{\\fonttbl{\\f0\\fnil\\fcharset0 " + Font.FontFamily.Name + ";}") + "}";
            stringBuilder.AppendLine(header);
            string errorColor = string.Format("\\red{0}\\green{1}\\blue{2}", ErrorColor.R, ErrorColor.G, ErrorColor.B);
            string warningColor = string.Format("\\red{0}\\green{1}\\blue{2}", WarningColor.R, WarningColor.G, WarningColor.B);
            string normalColor = string.Format("\\red{0}\\green{1}\\blue{2}", NormalColor.R, NormalColor.G, NormalColor.B);
            string tokenColor = string.Format("\\red{0}\\green{1}\\blue{2}", TokenColor.R, TokenColor.G, TokenColor.B);
            string colorTable = "{" + string.Format("\\colortbl ;{0};{1};{2};{3};", errorColor, warningColor, normalColor, tokenColor) + "}";
            stringBuilder.AppendLine(colorTable);
            if (this.messages.Count > 0)
            {
                if (UseColors)
                {
                    // RTF font sizes are in half-points, for example 9 pt gives 18, and 8.25 pt
                    // gives 16.5, which rounds away from zero to 17.
                    int fontSize = (int)Math.Round(2f * Font.SizeInPoints, MidpointRounding.AwayFromZero);
                    string format = RightToLeft == RightToLeft.No ? "\\viewkind4\\uc1\\pard\\cf{0}{3}\\f0\\fs{1} {2}\\par" : "\\viewkind4\\uc1\\pard\\rtlpar\\qr\\cf{0}{3}\\f0\\fs{1} {2}\\par";
                    // Bold and italic give "\b\i", bold alone "\b", italic alone "\i", and neither
                    // gives an empty string.
                    string fontStyle = Font.Bold ? (Font.Italic ? "\\b\\i" : "\\b") : (Font.Italic ? "\\i" : "");
                    string firstMessage = PrepareForRTF(this.messages[0]);
                    // Color index is the type's value plus one, skipping the empty entry 0 at the
                    // start of the color table.
                    stringBuilder.AppendLine(string.Format(format, (int)(this.messageTypes[0] + 1), fontSize, firstMessage, fontStyle));
                    for (int i = 1; i < this.messages.Count; i++)
                    {
                        string message = PrepareForRTF(this.messages[i]);
                        stringBuilder.AppendLine(string.Format("\\cf{0} {1}\\par", (int)(this.messageTypes[i] + 1), message));
                    }
                }
                else
                {
                    int fontSize = (int)Math.Round(2f * Font.SizeInPoints, MidpointRounding.AwayFromZero);
                    string fontStyle = Font.Bold ? (Font.Italic ? "\\b\\i" : "\\b") : (Font.Italic ? "\\i" : "");
                    string firstMessage = PrepareForRTF(this.messages[0]);
                    // Color index 0 is the table's empty, automatic entry, so every message is
                    // drawn in the default text color.
                    stringBuilder.AppendLine(string.Format("\\viewkind4\\uc1\\pard\\cf{0}{3}\\f0\\fs{1} {2}\\par", new object[4]
                    {
                        0,
                        fontSize,
                        firstMessage,
                        fontStyle
                    }));
                    for (int j = 1; j < this.messages.Count; j++)
                    {
                        string message = PrepareForRTF(this.messages[j]);
                        stringBuilder.AppendLine(string.Format("\\cf{0} {1}\\par", new object[2]
                        {
                            0,
                            message
                        }));
                    }
                }
            }
            stringBuilder.AppendLine("}");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Saves the selection, rebuilds the document and then restores the selection and scrolls
        /// to it, because SetRTF leaves the caret at the end. While updates are suspended, this
        /// does nothing.
        /// </summary>
        private void UpdateRTF()
        {
            if (!suspendUpdate)
            {
                int selectionStart = SelectionStart;
                int selectionLength = SelectionLength;
                string rtf = GenerateRTF();
                SetRTF(rtf);
                Select(selectionStart, selectionLength);
                ScrollToCaret();
            }
        }

        /// <summary>
        /// Turns each embedded line break into an RTF \par, escaping every piece separately. For
        /// example, "a\nb" becomes "a", then "\par " followed by a line break, then "b"; RTF
        /// readers ignore that literal line break.
        /// </summary>
        private string PrepareForRTF(string original)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (original.Contains("\n") || original.Contains(Environment.NewLine))
            {
                string[] array = original.Split(new string[2]
                {
                    "\n",
                    Environment.NewLine
                }, StringSplitOptions.None);
                for (int i = 0; i < array.Length; i++)
                {
                    stringBuilder.Append(EscapeForRTF(array[i]));
                    if (i != array.Length - 1)
                    {
                        stringBuilder.AppendLine("\\par ");
                    }
                }
            }
            else
            {
                stringBuilder.Append(EscapeForRTF(original));
            }
            return stringBuilder.ToString();
        }

        private string EscapeForRTF(string text)
        {
            // Prefixes each backslash and brace with a backslash, so "{x}" becomes "\{x\}" and is
            // not read as a group.
            text = Regex.Replace(text, "\\\\|\\{|\\}", "\\$&");
            StringBuilder stringBuilder = new StringBuilder();
            foreach (char c in text)
            {
                if (c > '\u007f')
                {
                    stringBuilder.AppendFormat("\\u{0}?", (ushort)c);
                }
                else
                {
                    stringBuilder.Append(c);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// A single flag rather than a counter, so one ResumeUpdate ends any number of
        /// SuspendUpdate calls.
        /// </summary>
        public void SuspendUpdate()
        {
            this.suspendUpdate = true;
        }

        public void ResumeUpdate()
        {
            this.suspendUpdate = false;
            UpdateRTF();
        }

        /// <summary>
        /// The document embeds the font name, size and style, so a font change requires a full
        /// rebuild.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateRTF();
        }

        /// <summary>
        /// Callable from any thread; the message appears on a later timer tick.
        /// </summary>
        private void InternalWriteMessage(string message, OutputMessageType type)
        {
            lock (this.messagesToAdd)
            {
                this.messagesToAdd.Enqueue(new Pair<string, OutputMessageType>(message, type));
            }
        }

        /// <summary>
        /// Enqueues the whole sequence under one lock, and ProcessQueue takes its snapshot under
        /// the same lock, so a sequence is never split across two ticks.
        /// </summary>
        private void InternalWriteMessage(IEnumerable<string> message, OutputMessageType type)
        {
            lock (this.messagesToAdd)
            {
                foreach (string item in message)
                {
                    this.messagesToAdd.Enqueue(new Pair<string, OutputMessageType>(item, type));
                }
            }
        }

        /// <summary>
        /// Plain writes are always shown as Information messages.
        /// </summary>
        public void Write(string message)
        {
            InternalWriteMessage(message, OutputMessageType.Information);
        }

        public void Write(IEnumerable<string> message)
        {
            InternalWriteMessage(message, OutputMessageType.Information);
        }

        /// <summary>
        /// Reads the XML that Save writes and queues its messages after whatever is already shown;
        /// nothing is cleared first. The loading flag keeps the timer away until all messages are
        /// queued, so they arrive as one batch. A Type name that Enum.Parse does not know throws,
        /// and the finally block still resets the flag.
        /// </summary>
        public void Load(string filename)
        {
            this.loading = true;
            try
            {
                using (XmlTextReader xmlTextReader = new XmlTextReader(filename))
                {
                    xmlTextReader.DtdProcessing = DtdProcessing.Ignore;
                    xmlTextReader.XmlResolver = null;
                    xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
                    // Moves to the first OutputMessages element anywhere in the file.
                    xmlTextReader.ReadToFollowing("OutputMessages");
                    if (!xmlTextReader.IsEmptyElement)
                    {
                        xmlTextReader.ReadStartElement("OutputMessages");
                        // Each entry must hold a Message element followed by a Type element; the
                        // loop stops at the first node that is not an OutputMessage element.
                        while (xmlTextReader.Name == "OutputMessage" && xmlTextReader.NodeType == XmlNodeType.Element)
                        {
                            xmlTextReader.ReadStartElement("OutputMessage");
                            string first = xmlTextReader.ReadElementString("Message");
                            OutputMessageType second = (OutputMessageType)Enum.Parse(typeof(OutputMessageType), xmlTextReader.ReadElementString("Type"));
                            xmlTextReader.ReadEndElement();
                            this.messagesToAdd.Enqueue(new Pair<string, OutputMessageType>(first, second));
                        }
                        xmlTextReader.ReadEndElement();
                    }
                    else
                    {
                        // For an empty OutputMessages element, this moves past it.
                        xmlTextReader.Read();
                    }
                }
            }
            finally
            {
                this.loading = false;
            }
        }

        /// <summary>
        /// Writes the stored message lists rather than the displayed text. Each type is stored by
        /// its enum name, so Load can parse it back; each message keeps its leading space.
        /// </summary>
        public void Save(string filename)
        {
            using (XmlTextWriter xmlTextWriter = new XmlTextWriter(filename, Encoding.Default))
            {
                xmlTextWriter.Indentation = 4;
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlTextWriter.WriteStartDocument();
                xmlTextWriter.WriteStartElement("OutputMessages");
                for (int i = 0; i < this.messages.Count; i++)
                {
                    xmlTextWriter.WriteStartElement("OutputMessage");
                    xmlTextWriter.WriteElementString("Message", this.messages[i]);
                    xmlTextWriter.WriteElementString("Type", this.messageTypes[i].ToString());
                    xmlTextWriter.WriteEndElement();
                }
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndDocument();
            }
        }

        public void AddMessage(OutputMessage message)
        {
            // Goes through the same queue as Write, keeping the message's own type.
            InternalWriteMessage(message.Message, message.Type);
        }

        public void AddMessages(IEnumerable<OutputMessage> messages)
        {
            foreach (OutputMessage message in messages)
            {
                InternalWriteMessage(message.Message, message.Type);
            }
        }

        /// <summary>
        /// Empties the control and both lists, then writes a document that holds only the header.
        /// Messages still waiting in the queue are not removed and appear on a later tick.
        /// </summary>
        public void Clear()
        {
            base.Clear();
            this.messages.Clear();
            this.messageTypes.Clear();
            Select(0, 0);
            UpdateRTF();
        }

        /// <summary>
        /// Whether the view shows itself when a message needs attention.
        /// </summary>
        public bool AutoShowEnabled { get; set; } = true;

        public bool ContainsText
        {
            // Based on the control's current text, not on the message lists.
            get { return this.TextLength > 0; }
        }

        /// <summary>
        /// Asks for a file and writes the shown text to it, as rich text when that filter is chosen.
        /// </summary>
        public bool SaveToText()
        {
            // The flag is set while the dialog is open and is cleared in finally on every path,
            // including cancel and failure.
            BaseProject.ModalWindowDisplaying = true;
            try
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = Resources.RichTextFileFilter;
                    dialog.FilterIndex = 1;
                    if (dialog.ShowDialog(this.FindForm()) != DialogResult.OK)
                        return false;
                    // Filter index 1 saves rich text; any other filter saves plain text.
                    SaveFile(dialog.FileName, dialog.FilterIndex == 1 ? RichTextBoxStreamType.RichText : RichTextBoxStreamType.PlainText);
                    return true;
                }
            }
            catch (Exception e)
            {
                // A failed write is shown to the user and reported to the caller as false, instead
                // of being thrown.
                BaseProject.ShowErrorMessage(Resources.OutputView_SaveFailed, e);
                return false;
            }
            finally
            {
                BaseProject.ModalWindowDisplaying = false;
            }
        }

        /// <summary>
        /// When the base visibility drifts from the requested value, for example through the
        /// parent, it is pushed back once. That assignment raises the event again, and the nested
        /// call takes the else branch and clears the flag.
        /// </summary>
        private void OutputView_VisibleChanged(object sender, EventArgs e)
        {
            if (base.Visible != this.visible && !this.triedToSetVisible)
            {
                this.triedToSetVisible = true;
                base.Visible = this.visible;
            }
            else
            {
                this.triedToSetVisible = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies the form resources and makes the control read-only, so its text changes only
        /// through this class.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(OutputView));
            this.SuspendLayout();
            this.BackColor = SystemColors.Window;
            componentResourceManager.ApplyResources(this, "$this");
            this.ReadOnly = true;
            this.ResumeLayout(false);
        }
    }
}
