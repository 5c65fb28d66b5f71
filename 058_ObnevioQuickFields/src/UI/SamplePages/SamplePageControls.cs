using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;

namespace Obnevio.QuickFields.UI.SamplePages
{
    /// <summary>
    /// One row of the sample pages list: the page number (editable), the page's name and whether it has an
    /// image and text; the default page is shown in bold, the selected one highlighted.
    /// </summary>
    public class PageControl : UserControl, MultivaluedControlBase<SamplePage>.IValueControl<SamplePage>
    {
        readonly TextBox uxPageNumber = new TextBox();
        readonly Label uxName = new Label();
        readonly Label uxState = new Label();
        SamplePage value;
        bool isSelected;
        bool isDefault;
        string committedPageNumber = string.Empty;

        public event EventHandler<ChangedEventArgs<SamplePage>> ValueCommitted;
        public event EventHandler ValueModified;
        public event KeyEventHandler KeyPressed;

        public PageControl()
        {
            Height = 24;
            uxPageNumber.Width = 40;
            uxPageNumber.Dock = DockStyle.Left;
            uxState.Dock = DockStyle.Right;
            uxState.Width = 60;
            uxName.Dock = DockStyle.Fill;
            uxName.TextAlign = ContentAlignment.MiddleLeft;
            // Docking lays out the last-added control first. The page number and state therefore
            // take their edges, and the name, added first, fills what remains.
            Controls.Add(uxName);
            Controls.Add(uxState);
            Controls.Add(uxPageNumber);
            // ValueModified fires on every keystroke; ValueCommitted only when the box is left
            // with a changed number.
            uxPageNumber.TextChanged += (s, e) => ValueModified?.Invoke(this, EventArgs.Empty);
            uxPageNumber.Leave += (s, e) => CommitPageNumber();
            uxPageNumber.KeyDown += (s, e) => KeyPressed?.Invoke(this, e);
        }

        MultivaluedItemBase<SamplePage> ownerItem;
        /// <summary>
        /// Implemented explicitly, so it does not hide Control.Parent; the list sets the owning
        /// item here.
        /// </summary>
        MultivaluedItemBase<SamplePage> MultivaluedControlBase<SamplePage>.IValueControl<SamplePage>.Parent { get { return ownerItem; } set { ownerItem = value; } }

        public SamplePage Value
        {
            get { return value; }
            set
            {
                this.value = value;
                RefreshPage();
            }
        }

        /// <summary>The committed page number.</summary>
        public string PageNumber
        {
            get { return committedPageNumber; }
            set
            {
                // Null becomes empty. The box and the committed number are set equal, so the next
                // Leave commits nothing, though TextChanged still raises ValueModified.
                committedPageNumber = value ?? string.Empty;
                uxPageNumber.Text = committedPageNumber;
            }
        }

        /// <summary>While the page's images are being processed its page number cannot be edited.</summary>
        public bool DoingProcessing
        {
            get { return uxPageNumber.ReadOnly; }
            set { uxPageNumber.ReadOnly = value; }
        }

        /// <summary>The page number as typed, before it is committed.</summary>
        public string CurrentPageNumberText { get { return uxPageNumber.Text; } }
        /// <summary>Whether the page number is being edited; set, it puts the cursor in the page number.</summary>
        public bool IsEditingName
        {
            get { return uxPageNumber.Focused; }
            set
            {
                if (value)
                {
                    uxPageNumber.Focus();
                    uxPageNumber.SelectAll();
                }
            }
        }

        /// <summary>The page's name, as the delete prompt shows it.</summary>
        public new string Name { get { return value != null && value.Image != null ? value.Image.Name : string.Empty; } }

        /// <summary>
        /// The files are looked up on disk at each call, so the state follows files added or
        /// removed since the page was set.
        /// </summary>
        public bool HasImage { get { return value != null && value.Image != null && File.Exists(value.Image.ImageFile); } }
        public bool HasText { get { return value != null && value.Image != null && File.Exists(value.Image.TextFile); } }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                BackColor = value ? SystemColors.Highlight : SystemColors.Window;
                uxName.ForeColor = value ? SystemColors.HighlightText : SystemColors.WindowText;
            }
        }

        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                isDefault = value;
                uxName.Font = new Font(Font, value ? FontStyle.Bold : FontStyle.Regular);
            }
        }

        public void InitializeToolTips()
        {
            // Tooltips are set only when the owning item sits in a PagesControl with a tooltip.
            // The text is copied, so call this after RefreshPage.
            PagesControl pages = ownerItem != null ? ownerItem.Parent as PagesControl : null;
            if (pages != null && pages.ToolTip != null)
                pages.ToolTip.SetToolTip(uxState, uxState.Text);
        }

        /// <summary>Shows the page's name and which of image and text it has.</summary>
        public void RefreshPage()
        {
            uxName.Text = Name;
            // Both present gives "Image, Text", only a text file gives "Text", and neither gives
            // an empty state.
            uxState.Text = (HasImage ? "Image" : string.Empty) + (HasImage && HasText ? ", " : string.Empty) + (HasText ? "Text" : string.Empty);
        }

        void CommitPageNumber()
        {
            // Leaving the box without a net change, for example after typing and restoring the
            // number, commits nothing.
            if (uxPageNumber.Text == committedPageNumber)
                return;
            committedPageNumber = uxPageNumber.Text;
            // The page itself is unchanged, so old and new value are the same page; the new number
            // is read from PageNumber.
            ValueCommitted?.Invoke(this, new ChangedEventArgs<SamplePage>(value, value));
        }
    }

    /// <summary>
    /// The sample pages of a document class: the page list with its selection, default page and page numbers,
    /// relaying the list's events to the options page.
    /// </summary>
    public class ManagePagesControl : UserControl
    {
        readonly PagesControl uxPages = new PagesControl();
        bool readOnly;

        public event EventHandler<EventArgs<SamplePage>> SelectedPageChanged;
        public event EventHandler<RequestEventArgs<ProcessingType>> RequestProcessing;
        public event EventHandler ValueChanged;
        public event EventHandler<EventArgs<SamplePage>> PageRemoved;

        public ManagePagesControl()
        {
            uxPages.Dock = DockStyle.Fill;
            Controls.Add(uxPages);
            // The list's item is unwrapped to its page, null when nothing is selected.
            uxPages.SelectedPageChanged += (s, e) => SelectedPageChanged?.Invoke(this, new EventArgs<SamplePage>(e.Value != null ? e.Value.Value : null));
            uxPages.RequestProcessing += (s, e) => RequestProcessing?.Invoke(this, e);
            uxPages.ItemValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
            uxPages.ItemsReordered += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
            uxPages.ItemAdded += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
            // PageRemoved comes before ValueChanged, so listeners learn which page left before
            // reacting to the change.
            uxPages.ItemRemoved += (s, e) =>
            {
                PageRemoved?.Invoke(this, new EventArgs<SamplePage>(e.Value));
                ValueChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; uxPages.ReadOnly = value; }
        }

        public bool DoingProcessing
        {
            get { return uxPages.DoingProcessing; }
            set { uxPages.DoingProcessing = value; }
        }

        public SamplePage[] SamplePages
        {
            // Rows without a page are left out.
            get { return uxPages.Values.Where(v => v != null).ToArray(); }
            set
            {
                uxPages.ClearItems();
                foreach (SamplePage page in value)
                    uxPages.AddNew(page);
            }
        }

        public SamplePage SelectedSamplePage
        {
            get { return uxPages.SelectedItem != null ? uxPages.SelectedItem.Value : null; }
            set
            {
                int index = Array.IndexOf(SamplePages, value);
                if (index >= 0)
                    uxPages.SelectIndex(index);
            }
        }

        public int SelectedSamplePageIndex { get { return uxPages.SelectedIndex; } }

        /// <summary>The page marked as the class's default sample page.</summary>
        public SamplePage DefaultSamplePage
        {
            get
            {
                // The first row marked default wins; if none is marked, the result is null.
                PageControl control = uxPages.PageControls.FirstOrDefault(c => c.IsDefault);
                return control != null ? control.Value : null;
            }
            set
            {
                // Only rows whose page equals the value are marked, so a page not in the list
                // leaves no default.
                foreach (PageControl control in uxPages.PageControls)
                    control.IsDefault = control.Value == value;
            }
        }

        /// <summary>Adds the page at index (-1: at the end); the row that shows it.</summary>
        public PageItem InsertNew(SamplePage page, int index)
        {
            return (PageItem)uxPages.AddNew(page, index);
        }

        public void RefreshSelectedPage()
        {
            if (uxPages.SelectedItem != null)
                uxPages.SelectedItem.ValueControl.RefreshPage();
        }

        /// <summary>Whether every page number is a number and no two are the same.</summary>
        public new bool IsValid()
        {
            var numbers = uxPages.PageControls.Select(c => c.CurrentPageNumberText).ToList();
            uint number;
            // The typed text counts, not the committed numbers. For example, "3","1","3" fails as
            // a duplicate, "01" and "1" parse to the same number, and "", "-1" or "x" fail to
            // parse. An empty list is valid.
            return numbers.All(n => uint.TryParse(n, out number)) && numbers.Select(n => uint.Parse(n)).Distinct().Count() == numbers.Count;
        }

        /// <summary>
        /// These are hidden, not overridden, so they also suspend the inner list only when called
        /// through this type.
        /// </summary>
        public new void SuspendLayout() { uxPages.SuspendLayout(); base.SuspendLayout(); }
        public new void ResumeLayout(bool performLayout) { uxPages.ResumeLayout(performLayout); base.ResumeLayout(performLayout); }
    }

    /// <summary>The selected sample page's image, with the processing the page offers on its context menu.</summary>
    public class PreviewControl : UserControl
    {
        readonly PictureBox uxImage = new PictureBox();
        SampleImage selectedSampleImage;

        public event EventHandler<RequestEventArgs<ProcessingType>> RequestProcessing;

        public PreviewControl()
        {
            uxImage.Dock = DockStyle.Fill;
            uxImage.SizeMode = PictureBoxSizeMode.Zoom;
            Controls.Add(uxImage);
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (ProcessingType type in Enum.GetValues(typeof(ProcessingType)))
            {
                // Each menu item raises its own processing type.
                ProcessingType processing = type;
                menu.Items.Add(type.ToString(), null, (s, e) => RequestProcessing?.Invoke(this, new RequestEventArgs<ProcessingType>(processing)));
            }
            // The menu does not open while the page is read-only or being processed.
            menu.Opening += (s, e) => e.Cancel = ReadOnly || DoingProcessing;
            uxImage.ContextMenuStrip = menu;
        }

        public bool ReadOnly { get; set; }
        public bool DoingProcessing { get; set; }

        public SampleImage SelectedSampleImage
        {
            get { return selectedSampleImage; }
            set
            {
                selectedSampleImage = value;
                RefreshSelectedPage();
            }
        }

        /// <summary>Reloads the image file of the selected page.</summary>
        public void RefreshSelectedPage()
        {
            Image old = uxImage.Image;
            // Cleared first, so a page with no image file shows an empty box.
            uxImage.Image = null;
            if (selectedSampleImage != null && File.Exists(selectedSampleImage.ImageFile))
            {
                // The file is read into memory and copied into a new Bitmap. The picture then
                // depends on neither the file nor the stream, both of which are released here.
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(selectedSampleImage.ImageFile)))
                using (Image image = Image.FromStream(stream))
                    uxImage.Image = new Bitmap(image);
            }
            // The previous image is disposed only after the box no longer shows it.
            if (old != null)
                old.Dispose();
        }
    }
}
