/*
 * A Windows Forms pane that gathers output messages from batch processing, shows them in a
 * virtual-mode grid filtered by four type toggles and ordered by a multi-column sort, and saves or
 * loads them as XML. Callers only enqueue messages through AddMessage. A 30 ms timer drains that
 * queue on the control's thread, numbers each message, updates the per-type counts and button
 * captions, then refilters and resorts. outputMessages holds every message in sorted order, and
 * visibleMessages is the filtered subset the grid reads by row index. Sort precedence lives in
 * columnSorts, with the most recently clicked column first.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Timers;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.UI;
using Obnevio.Project;
using Obnevio.FieldsViewer;

namespace Obnevio.BatchProcessor.UI
{
    public partial class ProcessResults : UserControl, IOutputMessageView, IBackendItemWithKey, IBackendItem, IProcessResults
    {
        /// <summary>
        /// When false, arriving results never bring the pane forward, whatever AutoShowOnlyOnce
        /// says.
        /// </summary>
        private bool autoShowEnabled = true;
        private bool autoShowOnlyOnce;
        /// <summary>
        /// Records that a bring-to-front has happened; only AutoShowOnlyOnce's setter resets it.
        /// </summary>
        private bool autoShown;

        /// <summary>
        /// Whether the view brings itself to the front in the main form when results arrive.
        /// </summary>
        public bool AutoShowEnabled
        {
            get { return autoShowEnabled; }
            set { autoShowEnabled = value; }
        }

        /// <summary>
        /// When set, the view brings itself to the front only for the first results that arrive
        /// after it was set.
        /// </summary>
        public bool AutoShowOnlyOnce
        {
            get { return autoShowOnlyOnce; }
            set
            {
                autoShowOnlyOnce = value;
                // Any assignment, even of the same value, rearms the single show.
                autoShown = false;
            }
        }

        private void AutoShow()
        {
            // Example: enabled, only-once set and not yet shown gives one Activate, and later
            // batches are skipped. With only-once clear, every batch activates. With no main form
            // nothing happens and autoShown stays false, so a later batch can still show.
            if (autoShowEnabled && !(autoShowOnlyOnce && autoShown) && BPManager.Instance.MainForm != null)
            {
                autoShown = true;
                BPManager.Instance.MainForm.Activate(this);
            }
        }

        /// <summary>
        /// InitializeComponent must run first so the grid, columns and buttons exist before they
        /// are wired and given images.
        /// </summary>
        public ProcessResults()
        {
            InitializeComponent();

            // In virtual mode the grid stores no values; every cell is fetched from
            // visibleMessages through CellValueNeeded.
            messagesGrid.VirtualMode = true;
            messagesGrid.CellValueNeeded += MessagesGrid_CellValueNeeded;
            messagesGrid.CellClick += MessagesGrid_CellClick;
            messagesGrid.SelectionChanged += MessagesGrid_SelectionChanged;

            // build the dictionary of message types to images
            using (Icon errorIcon = new Icon(Resources.ErrorIcon, 16, 16))
                typeToImage.Add(OutputMessageType.Error, errorIcon.ToBitmap());
            using (Icon warningIcon = new Icon(Resources.WarningIcon, 16, 16))
                typeToImage.Add(OutputMessageType.Warning, warningIcon.ToBitmap());
            using (Icon messageIcon = new Icon(Resources.MessageIcon, 16, 16))
                typeToImage.Add(OutputMessageType.Information, messageIcon.ToBitmap());
            using (Icon tokenIcon = new Icon(Resources.TokenIcon, 16, 16))
                typeToImage.Add(OutputMessageType.Token, tokenIcon.ToBitmap());

            // Reverse map that Compare uses to order the icon column by enum value; it is keyed by
            // the bitmap instances made just above.
            imageToType.Add(typeToImage[OutputMessageType.Error], OutputMessageType.Error);
            imageToType.Add(typeToImage[OutputMessageType.Warning], OutputMessageType.Warning);
            imageToType.Add(typeToImage[OutputMessageType.Information], OutputMessageType.Information);
            imageToType.Add(typeToImage[OutputMessageType.Token], OutputMessageType.Token);

            // Every type needs an entry before any message arrives, because ProcessQueue
            // increments through the indexer and UpdateButtonText reads it.
            messageCountsByType.Add(OutputMessageType.Error, 0);
            messageCountsByType.Add(OutputMessageType.Warning, 0);
            messageCountsByType.Add(OutputMessageType.Information, 0);
            messageCountsByType.Add(OutputMessageType.Token, 0);

            // update button images
            ErrorsButton.Image = typeToImage[OutputMessageType.Error];
            WarningsButton.Image = typeToImage[OutputMessageType.Warning];
            MessagesButton.Image = typeToImage[OutputMessageType.Information];
            TokensButton.Image = typeToImage[OutputMessageType.Token];
            // Runs after the counts are seeded, so each button starts with the zero-count caption.
            UpdateButtonText();

            // initialize the sorts
            columnSorts = new List<Pair<string, ListSortDirection>>();
            // Inserting each at the front leaves the order Number, DocumentClass, ProcessName,
            // Document, Page, Icon, Message, so the initial order is by arrival number.
            columnSorts.Insert(0, new Pair<string, ListSortDirection>(MessageColumn.Name, ListSortDirection.Ascending));
            columnSorts.Insert(0, new Pair<string, ListSortDirection>(IconColumn.Name, ListSortDirection.Ascending));
            columnSorts.Insert(0, new Pair<string, ListSortDirection>(PageColumn.Name, ListSortDirection.Ascending));
            columnSorts.Insert(0, new Pair<string, ListSortDirection>(DocumentColumn.Name, ListSortDirection.Ascending));
            columnSorts.Insert(0, new Pair<string, ListSortDirection>(ProcessNameColumn.Name, ListSortDirection.Ascending));
            columnSorts.Insert(0, new Pair<string, ListSortDirection>(DocumentClassColumn.Name, ListSortDirection.Ascending));
            columnSorts.Insert(0, new Pair<string, ListSortDirection>(NumberColumn.Name, ListSortDirection.Ascending));

            // The delegate must be set before Sort, which hands it to List.Sort.
            comparer = CompareMessages;
            Sort();

            // initialize the queue
            messagesToAdd = new Queue<OutputMessage>();
            // SynchronizingObject makes Elapsed run on this control's thread, so the handler can
            // touch the grid directly.
            timer = new System.Timers.Timer(30);
            timer.SynchronizingObject = this;
            timer.Elapsed += Timer_Elapsed;
            timer.Start(); //every 30 ms, process any pending messages in the queue
        }

        /// <summary>
        /// Keeps selectedMessage matched to the grid row so UpdateRowVisibility can restore the
        /// selection after it rebuilds the rows.
        /// </summary>
        private void MessagesGrid_SelectionChanged(object sender, EventArgs e)
        {
            if (messagesGrid.SelectedRows.Count > 0)
            {
                int selectedIndex = messagesGrid.SelectedRows[0].Index;
                // The grid can report a row index beyond visibleMessages while rows are being
                // reset.
                if (selectedIndex >= 0 && selectedIndex < visibleMessages.Count)
                {
                    selectedMessage = visibleMessages[selectedIndex];
                }
                else
                {
                    selectedMessage = null;
                }
            }
            else
            {
                selectedMessage = null;
            }
        }

        private void MessagesGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A header cell has row index -1; data-row clicks do nothing here.
            if (e.RowIndex == -1)  //this was a header click, so we want to sort the data by this column
            {
                Sort(messagesGrid.Columns[e.ColumnIndex].Name);
            }
        }

        private void MessagesGrid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Rows past the filtered list get a null value rather than throwing.
            if (e.RowIndex < visibleMessages.Count)
            {
                e.Value = GetValue(visibleMessages[e.RowIndex], messagesGrid.Columns[e.ColumnIndex].Name);
            }
            else
            {
                e.Value = null;
            }
        }

        Dictionary<OutputMessageType, Image> typeToImage = new Dictionary<OutputMessageType, Image>();
        Dictionary<Image, OutputMessageType> imageToType = new Dictionary<Image, OutputMessageType>();
        /// <summary>
        /// Sort reorders this list in place, so its index is not arrival order; Number keeps the
        /// arrival position.
        /// </summary>
        List<OutputMessage> outputMessages = new List<OutputMessage>();  // these are the raw messages, in the order they were facilitated
        List<OutputMessage> visibleMessages = new List<OutputMessage>();  // these are the visible messages in displayed order
        List<Pair<string, ListSortDirection>> columnSorts;  // these are the sorts applied to the data, in order of precedence
        bool processingQueue = false;  // a flag indicating if we are currently processing the queue of messages to be added
        Dictionary<OutputMessageType, int> messageCountsByType = new Dictionary<OutputMessageType, int>();  // these are the counts of each message by type
        /// <summary>
        /// Filled by AddMessage and emptied only by ProcessQueue on a timer tick.
        /// </summary>
        Queue<OutputMessage> messagesToAdd;
        System.Timers.Timer timer;
        Comparison<OutputMessage> comparer;  // this is a delefate that implements comparison of two messages
        /// <summary>
        /// Set to each newly added message and to the clicked row, then read when the grid is
        /// rebuilt.
        /// </summary>
        OutputMessage selectedMessage;  // the message selected w/in the grid

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The flag keeps a tick that arrives while a pass is still running from starting a
                // nested pass. Exceptions are reported here rather than thrown, and the flag is
                // cleared, so the timer keeps firing and later ticks drain the queue again.
                if (!processingQueue && messagesToAdd.Count > 0)
                    ProcessQueue();
            }
            catch (Exception ex)
            {
                processingQueue = false;
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Example: with 3 messages held, two queued messages get Numbers 3 and 4, so Number equals
        /// the list count at the moment of adding.
        /// </summary>
        private void ProcessQueue()
        {
            processingQueue = true;
            int countBefore = outputMessages.Count;
            while (messagesToAdd.Count > 0)
            {
                OutputMessage eachMessage = messagesToAdd.Dequeue();
                eachMessage.Number = outputMessages.Count;
                outputMessages.Add(eachMessage);
                // Growing RowCount lets the grid show rows for the new messages before the
                // refilter below.
                messagesGrid.RowCount = outputMessages.Count;
                // After the loop the last dequeued message is selected, so the rebuild scrolls to
                // it if its type is shown.
                selectedMessage = eachMessage;
                messageCountsByType[eachMessage.Type]++;
                UpdateButtonText(eachMessage.Type);
            }
            UpdateRowVisibility();
            // Sort reorders the full list and rebuilds visibleMessages again, so the grid ends up
            // with the new messages in sorted order.
            Sort();
            processingQueue = false;
            // Auto-show is tied to messages actually being added in this pass.
            if (outputMessages.Count > countBefore)
            {
                AutoShow();
            }
        }

        /// <summary>
        /// Number is always one of the seven sort keys and the numbers assigned in ProcessQueue are
        /// distinct, so two different messages never compare equal and the unstable List.Sort still
        /// gives a fixed order.
        /// </summary>
        private void Sort()
        {
            outputMessages.Sort(comparer);
            UpdateRowVisibility();
        }

        /// <summary>
        /// Example: with Number ascending at the front, clicking Page moves Page to the front as
        /// ascending. Clicking it again finds it at index 0 and flips it to descending. Clicking a
        /// lower-ranked column always restarts it as ascending.
        /// </summary>
        private void Sort(string columnName)
        {
            int columnSortsIndex = -1;
            // Column names are unique, so at most one entry matches.
            for (int i = 0; i < columnSorts.Count; i++)
            {
                if (columnSorts[i].First == columnName)
                    columnSortsIndex = i;
            }

            ListSortDirection newDirection = ListSortDirection.Ascending;
            if (columnSortsIndex == 0) //if we sorted by this same column last, just reverse it
                newDirection = (columnSorts[columnSortsIndex].Second == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
            // Removing and reinserting keeps the list at seven entries and only changes
            // precedence.
            columnSorts.RemoveAt(columnSortsIndex);
            columnSorts.Insert(0, new Pair<string, ListSortDirection>(columnName, newDirection));

            // Only the clicked column shows a sort arrow, even though the lower-ranked keys still
            // apply.
            foreach (DataGridViewColumn col in messagesGrid.Columns)
            {
                if (col.Name == columnName)
                    col.HeaderCell.SortGlyphDirection = (newDirection == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending);
                else
                    col.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
            Sort();
        }

        /// <summary>
        /// Walks the keys in precedence order and stops at the first nonzero result. A descending
        /// key negates only its own result.
        /// </summary>
        private int CompareMessages(OutputMessage m1, OutputMessage m2)
        {
            int result = 0;
            for (int c = 0; result == 0 && c < columnSorts.Count; c++)
            {
                string columnName = columnSorts[c].First;
                ListSortDirection direction = columnSorts[c].Second;

                object value1 = GetValue(m1, columnName);
                object value2 = GetValue(m2, columnName);
                result = Compare(columnName, value1, value2);

                if (direction == ListSortDirection.Descending)
                    result = -result;
            }
            return result;
        }

        /// <summary>
        /// Shared by grid display and sorting, so a column's shown value is also the value it sorts
        /// by. An unknown name throws ArgumentException.
        /// </summary>
        private object GetValue(OutputMessage message, string columnName)
        {
            if (columnName == IconColumn.Name)
                return typeToImage[message.Type];
            if (columnName == NumberColumn.Name)
                return message.Number;
            if (columnName == MessageColumn.Name)
                return message.Message;
            if (columnName == ProcessNameColumn.Name)
                return message.Process;
            if (columnName == DocumentColumn.Name)
                return message.DocumentName;
            if (columnName == PageColumn.Name)
                return message.PageNumber;
            if (columnName == DocumentClassColumn.Name)
                return message.DocumentClassName;

            throw new ArgumentException("Not a valid column name.", "columnName");
        }

        /// <summary>
        /// Nulls order before any value when ascending.
        /// </summary>
        private int Compare(string columnName, object value1, object value2)
        {
            if (value1 == null && value2 == null)
                return 0;
            else if (value1 == null && value2 != null)
                return -1;
            else if (value1 != null && value2 == null)
                return 1;

            if (columnName == IconColumn.Name)  //convert image to type for proper ordering...
            {
                // Ordering follows the enum's integer values rather than comparing the bitmaps.
                int type1 = (int)imageToType[(Image)value1];
                int type2 = (int)imageToType[(Image)value2];
                return type1.CompareTo(type2);
            }
            // These values are boxed ints, so they compare numerically; 10 comes after 9.
            if (columnName == PageColumn.Name || columnName == NumberColumn.Name) //pages are ints, not strings..
                return ((int)value1).CompareTo((int)value2);

            // The remaining columns are strings compared with string.CompareTo, which is
            // culture-sensitive.
            if (value1 != null && value2 != null)
                return ((string)value1).CompareTo((string)value2);
            else
                return -1;
        }

        /// <summary>
        /// Rebuilds visibleMessages from outputMessages, keeping the sorted order and dropping
        /// types whose toggle is unchecked.
        /// </summary>
        private void UpdateRowVisibility()
        {
            bool showErrors = ErrorsButton.Checked;
            bool showWarnings = WarningsButton.Checked;
            bool showMessages = MessagesButton.Checked;
            bool showTokens = TokensButton.Checked;

            // Captured first because resetting RowCount raises SelectionChanged, which can
            // overwrite selectedMessage.
            OutputMessage priorMessage = selectedMessage;

            visibleMessages.Clear();
            foreach (OutputMessage eachMessage in outputMessages)
            {
                if ((eachMessage.Type == OutputMessageType.Error && showErrors) ||
                    (eachMessage.Type == OutputMessageType.Warning && showWarnings) ||
                    (eachMessage.Type == OutputMessageType.Information && showMessages) ||
                    (eachMessage.Type == OutputMessageType.Token && showTokens))
                {
                    visibleMessages.Add(eachMessage);
                }
            }

            // Dropping to zero and back makes the grid discard cached rows and ask for every value
            // again, even when the count is unchanged.
            messagesGrid.RowCount = 0;
            messagesGrid.RowCount = visibleMessages.Count;

            if (priorMessage != null)
            {
                // A message whose type is now hidden gives -1, and no row is reselected.
                int rowIndex = visibleMessages.IndexOf(priorMessage);
                if (rowIndex >= 0)
                {
                    messagesGrid.Rows[rowIndex].Selected = true;
                    messagesGrid.CurrentCell = messagesGrid.Rows[rowIndex].Cells[0];
                    messagesGrid.FirstDisplayedScrollingRowIndex = rowIndex;
                }
            }
            Refresh();
        }

        /// <summary>
        /// Selects, and scrolls to, the first shown message of the document with the key; an
        /// empty key or one with no shown message leaves the selection as it is.
        /// </summary>
        public void Select(string keyToSelect)
        {
            // Marshals the call onto the control's thread and waits for it to finish.
            if (InvokeRequired)
            {
                Invoke(new Action<string>(Select), keyToSelect);
                return;
            }
            if (string.IsNullOrEmpty(keyToSelect))
            {
                return;
            }
            // Matches on DocumentKey.ToString(), so the key must be in the Guid's default
            // hyphenated lowercase form; the == comparison is case-sensitive.
            int rowIndex = visibleMessages.FindIndex(message => message.DocumentKey.ToString() == keyToSelect);
            if (rowIndex >= 0)
            {
                messagesGrid.Rows[rowIndex].Selected = true;
                messagesGrid.CurrentCell = messagesGrid.Rows[rowIndex].Cells[0];
                messagesGrid.FirstDisplayedScrollingRowIndex = rowIndex;
            }
        }

        private void UpdateButtonText()
        {
            UpdateButtonText(OutputMessageType.Error);
            UpdateButtonText(OutputMessageType.Warning);
            UpdateButtonText(OutputMessageType.Information);
            UpdateButtonText(OutputMessageType.Token);
        }

        /// <summary>
        /// Only a count of exactly 1 takes the singular resource. Every other count, 0 included, is
        /// formatted into the plural resource.
        /// </summary>
        private void UpdateButtonText(OutputMessageType messageType)
        {
            if (messageType == OutputMessageType.Error)
            {
                if (messageCountsByType[messageType] == 1)
                    ErrorsButton.Text = Resources.Error;
                else
                    ErrorsButton.Text = string.Format(Resources.Errors, messageCountsByType[messageType]);
            }
            else if (messageType == OutputMessageType.Warning)
            {
                if (messageCountsByType[messageType] == 1)
                    WarningsButton.Text = Resources.Warning;
                else
                    WarningsButton.Text = string.Format(Resources.Warnings, messageCountsByType[messageType]);
            }
            else if (messageType == OutputMessageType.Information)
            {
                if (messageCountsByType[messageType] == 1)
                    MessagesButton.Text = Resources.Message;
                else
                    MessagesButton.Text = string.Format(Resources.Messages, messageCountsByType[messageType]);
            }
            else if (messageType == OutputMessageType.Token)
            {
                if (messageCountsByType[messageType] == 1)
                    TokensButton.Text = Resources.Token;
                else
                    TokensButton.Text = string.Format(Resources.Tokens, messageCountsByType[messageType]);
            }
        }

        /// <summary>
        /// Wraps the live list without copying, so callers see later additions and the current sort
        /// order but cannot modify it.
        /// </summary>
        public ReadOnlyCollection<OutputMessage> OutputMessage
        {
            get
            {
                return new ReadOnlyCollection<OutputMessage>(outputMessages);
            }
        }

        /// <summary>
        /// Loaded messages are appended to any already held, and they go through the queue. The
        /// Sort at the end runs before the timer drains them, so they appear on a later tick.
        /// </summary>
        public void Load(string filename)
        {
            // load and format the XML document using an XmlReader
            using (XmlReader xmlReader = new XmlTextReader(filename))
            {
                ((XmlTextReader)xmlReader).WhitespaceHandling = WhitespaceHandling.None;
                ((XmlTextReader)xmlReader).XmlResolver = null;
                // Skips to the first ProcessResults element wherever it is in the document.
                xmlReader.ReadToFollowing("ProcessResults");
                // An empty ProcessResults element has no children, so Read just steps past it.
                if (xmlReader.IsEmptyElement == false)
                {
                    xmlReader.ReadStartElement("ProcessResults");
                    // Whitespace nodes are dropped, so after each ReadEndElement the reader sits
                    // on the next sibling element or on the closing tag.
                    while (xmlReader.Name == "OutputMessage" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        xmlReader.ReadStartElement("OutputMessage");
                        // ReadElementString requires the child elements in exactly this order, the
                        // same order Save writes. Malformed type, Guid or page text makes Parse or
                        // the Guid constructor throw.
                        string message = xmlReader.ReadElementString("Message");
                        OutputMessageType type = (OutputMessageType)Enum.Parse(typeof(OutputMessageType), xmlReader.ReadElementString("Type"));
                        string process = xmlReader.ReadElementString("Process");
                        string documentname = xmlReader.ReadElementString("DocumentName");
                        Guid documentkey = new Guid(xmlReader.ReadElementString("DocumentKey"));
                        int pagenumber = Int32.Parse(xmlReader.ReadElementString("PageNumber"));
                        Guid pagenumberkey = new Guid(xmlReader.ReadElementString("PageNumberKey"));
                        string documentclassname = xmlReader.ReadElementString("DocumentClassName");
                        Guid documentclasskey = new Guid(xmlReader.ReadElementString("DocumentClassKey"));
                        xmlReader.ReadEndElement();

                        // -1 is a placeholder; ProcessQueue assigns the real Number when it
                        // dequeues the message.
                        AddMessage(new OutputMessage(message, type, -1, process, documentname, documentkey, pagenumber, pagenumberkey, documentclassname, documentclasskey));
                    }
                    xmlReader.ReadEndElement();
                }
                else
                    xmlReader.Read();
            }
            Sort();
        }

        /// <summary>
        /// Writes outputMessages in the current sort order. Numbers are not written, and messages
        /// still queued are left out.
        /// </summary>
        public void Save(string filename)
        {
            // save as an XML document using an XmlWriter
            using (XmlTextWriter xmlWriter = new XmlTextWriter(filename, System.Text.Encoding.Default))
            {
                xmlWriter.Indentation = 4;
                // Indented output uses the 4-character indentation set above.
                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("ProcessResults");
                foreach (OutputMessage eachOuputMessage in outputMessages)
                {
                    xmlWriter.WriteStartElement("OutputMessage");
                    xmlWriter.WriteElementString("Message", eachOuputMessage.Message);
                    xmlWriter.WriteElementString("Type", eachOuputMessage.Type.ToString());
                    xmlWriter.WriteElementString("Process", eachOuputMessage.Process);
                    xmlWriter.WriteElementString("DocumentName", eachOuputMessage.DocumentName);
                    xmlWriter.WriteElementString("DocumentKey", eachOuputMessage.DocumentKey.ToString());
                    xmlWriter.WriteElementString("PageNumber", eachOuputMessage.PageNumber.ToString());
                    xmlWriter.WriteElementString("PageNumberKey", eachOuputMessage.PageNumberKey.ToString());
                    xmlWriter.WriteElementString("DocumentClassName", eachOuputMessage.DocumentClassName);
                    xmlWriter.WriteElementString("DocumentClassKey", eachOuputMessage.DocumentClassKey.ToString());
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
            }
        }

        /// <summary>
        /// Only enqueues the message; it reaches the grid on the next timer tick, within about 30
        /// ms.
        /// </summary>
        public void AddMessage(OutputMessage message)
        {
            messagesToAdd.Enqueue(message);
        }

        /// <summary>
        /// Each message is queued separately, so one tick can add them all in a single pass.
        /// </summary>
        public void AddMessages(IEnumerable<OutputMessage> messages)
        {
            foreach (OutputMessage message in messages)
            {
                AddMessage(message);
            }
        }

        bool triedToSetVisible = false;

        private void ProcessResults_VisibleChanged(object sender, EventArgs e)
        {
            if (base.Visible != visible && triedToSetVisible == false)
            {
                triedToSetVisible = true;
                base.Visible = visible;
                return;
            }
            triedToSetVisible = false;
        }

        /// <summary>
        /// Numbers restart at 0 because the next message is numbered from the emptied list's count.
        /// Messages still queued are kept and appear on the next tick.
        /// </summary>
        public void Clear()
        {
            messageCountsByType[OutputMessageType.Error] = 0;
            messageCountsByType[OutputMessageType.Warning] = 0;
            messageCountsByType[OutputMessageType.Information] = 0;
            messageCountsByType[OutputMessageType.Token] = 0;
            UpdateButtonText();
            outputMessages.Clear();
            messagesGrid.Rows.Clear();
        }

        /// <summary>
        /// With CheckOnClick, the button's Checked state is already toggled when Click fires, so
        /// the refilter reads the new state.
        /// </summary>
        private void ErrorsButton_Click(object sender, EventArgs e)
        {
            UpdateRowVisibility();
        }

        private void WarningsButton_Click(object sender, EventArgs e)
        {
            UpdateRowVisibility();
        }

        private void MessagesButton_Click(object sender, EventArgs e)
        {
            UpdateRowVisibility();
        }

        private void TokensButton_Click(object sender, EventArgs e)
        {
            UpdateRowVisibility();
        }

        /// <summary>
        /// Backing flag for the shadowing Visible property; it starts false whatever the base
        /// control reports.
        /// </summary>
        bool visible = false;

        #region IBackendItem Members

        /// <summary>
        /// Raises NameChanged with the old and new value only when the name really changes.
        /// </summary>
        public new string Name
        {
            get { return base.Name; }
            set
            {
                if (base.Name != value)
                {
                    string oldValue = base.Name;
                    base.Name = value;

                    if (NameChanged != null)
                    {
                        NameChanged(this, new NameChangedEventArgs(oldValue, value));
                    }
                }
            }
        }

        public event NameChangedEventHandler NameChanged;

        /// <summary>
        /// Description is stored in the control's Text.
        /// </summary>
        public string Description
        {
            get { return base.Text; }
            set
            {
                if (base.Text != value)
                {
                    string oldValue = base.Text;
                    base.Text = value;

                    if (DescriptionChanged != null)
                    {
                        DescriptionChanged(this, new DescriptionChangedEventArgs(oldValue, value));
                    }
                }
            }
        }

        public event DescriptionChangedEventHandler DescriptionChanged;

        /// <summary>
        /// This shadows Control.Visible, so code that holds this control as a plain Control sets
        /// base visibility and bypasses this flag and its event.
        /// </summary>
        public new bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    if (base.Visible != visible)
                        base.Visible = visible;
                    if (VisibleChanged != null)
                    {
                        VisibleChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// A separate event from Control.VisibleChanged; it is raised only when the flag above
        /// changes.
        /// </summary>
        public new event EventHandler VisibleChanged;

        #endregion

        #region IBackendItem Members

        /// <summary>
        /// A fixed key, so every instance reports the same key.
        /// </summary>
        public string Key
        {
            get
            {
                return "Output";
            }
        }

        public Image Image
        {
            get
            {
                return null;
            }
        }

        public bool IsTabbedDocument
        {
            get { return false; }
        }

        #endregion

        #region IBackendItem Members

        /// <summary>
        /// The pane is itself the control a host places.
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. All four toggles start checked, so every type is shown at first. Single
        /// selection with full-row mode makes SelectedRows[0] the whole selection.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProcessResults));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.messagesGrid = new DataGridView();
            this.IconColumn = new DataGridViewImageColumn();
            this.NumberColumn = new DataGridViewTextBoxColumn();
            this.MessageColumn = new DataGridViewTextBoxColumn();
            this.ProcessNameColumn = new DataGridViewTextBoxColumn();
            this.DocumentColumn = new DataGridViewTextBoxColumn();
            this.PageColumn = new DataGridViewTextBoxColumn();
            this.DocumentClassColumn = new DataGridViewTextBoxColumn();
            this.toolStrip1 = new ToolStrip();
            this.ErrorsButton = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.WarningsButton = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.MessagesButton = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.TokensButton = new ToolStripButton();
            ((ISupportInitialize)(this.messagesGrid)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // messagesGrid
            // 
            this.messagesGrid.AllowUserToAddRows = false;
            this.messagesGrid.AllowUserToDeleteRows = false;
            this.messagesGrid.AllowUserToOrderColumns = true;
            this.messagesGrid.AllowUserToResizeRows = false;
            resources.ApplyResources(this.messagesGrid, "messagesGrid");
            this.messagesGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            this.messagesGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.messagesGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.messagesGrid.Columns.AddRange(new DataGridViewColumn[] {
                this.IconColumn,
                this.NumberColumn,
                this.MessageColumn,
                this.ProcessNameColumn,
                this.DocumentColumn,
                this.PageColumn,
                this.DocumentClassColumn});
            this.messagesGrid.GridColor = SystemColors.Control;
            this.messagesGrid.MultiSelect = false;
            this.messagesGrid.Name = "messagesGrid";
            this.messagesGrid.ReadOnly = true;
            this.messagesGrid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.messagesGrid.RowHeadersVisible = false;
            this.messagesGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.messagesGrid.ShowEditingIcon = false;
            this.messagesGrid.StandardTab = true;
            // 
            // IconColumn
            // 
            this.IconColumn.FillWeight = 1F;
            resources.ApplyResources(this.IconColumn, "IconColumn");
            this.IconColumn.Name = "IconColumn";
            this.IconColumn.ReadOnly = true;
            this.IconColumn.Resizable = DataGridViewTriState.False;
            this.IconColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // NumberColumn
            // 
            this.NumberColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.NumberColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.NumberColumn.FillWeight = 1F;
            resources.ApplyResources(this.NumberColumn, "NumberColumn");
            this.NumberColumn.Name = "NumberColumn";
            this.NumberColumn.ReadOnly = true;
            this.NumberColumn.Resizable = DataGridViewTriState.False;
            // 
            // MessageColumn
            // 
            this.MessageColumn.FillWeight = 400F;
            resources.ApplyResources(this.MessageColumn, "MessageColumn");
            this.MessageColumn.Name = "MessageColumn";
            this.MessageColumn.ReadOnly = true;
            // 
            // ProcessNameColumn
            // 
            resources.ApplyResources(this.ProcessNameColumn, "ProcessNameColumn");
            this.ProcessNameColumn.Name = "ProcessNameColumn";
            this.ProcessNameColumn.ReadOnly = true;
            // 
            // DocumentColumn
            // 
            resources.ApplyResources(this.DocumentColumn, "DocumentColumn");
            this.DocumentColumn.Name = "DocumentColumn";
            this.DocumentColumn.ReadOnly = true;
            // 
            // PageColumn
            // 
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.PageColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.PageColumn.FillWeight = 55F;
            resources.ApplyResources(this.PageColumn, "PageColumn");
            this.PageColumn.Name = "PageColumn";
            this.PageColumn.ReadOnly = true;
            // 
            // DocumentClassColumn
            // 
            this.DocumentClassColumn.FillWeight = 110F;
            resources.ApplyResources(this.DocumentClassColumn, "DocumentClassColumn");
            this.DocumentClassColumn.Name = "DocumentClassColumn";
            this.DocumentClassColumn.ReadOnly = true;
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.ErrorsButton,
                this.toolStripSeparator1,
                this.WarningsButton,
                this.toolStripSeparator2,
                this.MessagesButton,
                this.toolStripSeparator3,
                this.TokensButton});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // ErrorsButton
            // 
            this.ErrorsButton.Checked = true;
            this.ErrorsButton.CheckOnClick = true;
            this.ErrorsButton.CheckState = CheckState.Checked;
            resources.ApplyResources(this.ErrorsButton, "ErrorsButton");
            this.ErrorsButton.Name = "ErrorsButton";
            this.ErrorsButton.Click += new EventHandler(this.ErrorsButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Margin = new Padding(0, 0, 1, 0);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // WarningsButton
            // 
            this.WarningsButton.Checked = true;
            this.WarningsButton.CheckOnClick = true;
            this.WarningsButton.CheckState = CheckState.Checked;
            resources.ApplyResources(this.WarningsButton, "WarningsButton");
            this.WarningsButton.Name = "WarningsButton";
            this.WarningsButton.Click += new EventHandler(this.WarningsButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Margin = new Padding(0, 0, 1, 0);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // MessagesButton
            // 
            this.MessagesButton.Checked = true;
            this.MessagesButton.CheckOnClick = true;
            this.MessagesButton.CheckState = CheckState.Checked;
            resources.ApplyResources(this.MessagesButton, "MessagesButton");
            this.MessagesButton.Name = "MessagesButton";
            this.MessagesButton.Click += new EventHandler(this.MessagesButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Margin = new Padding(0, 0, 1, 0);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // TokensButton
            // 
            this.TokensButton.Checked = true;
            this.TokensButton.CheckOnClick = true;
            this.TokensButton.CheckState = CheckState.Checked;
            resources.ApplyResources(this.TokensButton, "TokensButton");
            this.TokensButton.Name = "TokensButton";
            this.TokensButton.Click += new EventHandler(this.TokensButton_Click);
            // 
            // ProcessResults
            // 
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.messagesGrid);
            this.Name = "ProcessResults";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)(this.messagesGrid)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components = null;
        private DataGridView messagesGrid;
        private ToolStrip toolStrip1;
        private ToolStripButton ErrorsButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton WarningsButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton MessagesButton;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton TokensButton;
        /// <summary>
        /// GetValue, Compare and columnSorts identify columns by these columns' Name values, so
        /// renaming one in the designer changes the keys that code matches.
        /// </summary>
        private DataGridViewImageColumn IconColumn;
        private DataGridViewTextBoxColumn NumberColumn;
        private DataGridViewTextBoxColumn MessageColumn;
        private DataGridViewTextBoxColumn ProcessNameColumn;
        private DataGridViewTextBoxColumn DocumentColumn;
        private DataGridViewTextBoxColumn PageColumn;
        private DataGridViewTextBoxColumn DocumentClassColumn;
    }
}
