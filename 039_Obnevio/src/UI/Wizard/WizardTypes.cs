using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI.Wizard
{
    /// <summary>
    /// Names the wizard page an event is about. When a page closes, a handler may set Page to
    /// choose the page the wizard goes to instead.
    /// </summary>
    public class PageEventArgs : EventArgs
    {
        public PageEventArgs(WizardPage page)
        {
            Page = page;
        }

        public WizardPage Page { get; set; }
    }

    /// <summary>
    /// A wizard: a set of pages shown one at a time, moved through with Back and Next, with
    /// Help, Back, Next (Finish on a finish page) and Cancel buttons below the pages.
    /// </summary>
    public class Wizard : UserControl
    {
        private readonly List<WizardPage> pages = new List<WizardPage>();
        private WizardPage page;
        private readonly Panel uxButtons = new Panel();
        private readonly PictureBox uxHeaderImage = new PictureBox();
        private readonly Button uxHelp = new Button();
        private readonly Button uxBack = new Button();
        private readonly Button uxNext = new Button();
        private readonly Button uxCancel = new Button();
        private bool showPageHeaderImage = true;

        public event PageEventHandler PageChanged;

        /// <summary>Raised when Next is pressed on a finish page.</summary>
        public event CancelEventHandler Finish;

        /// <summary>Raised when Cancel is pressed.</summary>
        public event CancelEventHandler CloseFromCancel;

        public event EventHandler HelpButtonClicked;

        public Wizard()
        {
            uxButtons.Dock = DockStyle.Bottom;
            uxButtons.Height = 40;
            uxHelp.Text = "?";
            uxHelp.Width = 30;
            uxBack.Text = Resource.WizardBackButton;
            uxNext.Text = Resource.WizardNextButton;
            uxCancel.Text = Resource.WizardCancelButton;
            foreach (Button button in new[] { uxHelp, uxBack, uxNext, uxCancel })
            {
                button.Top = 8;
                uxButtons.Controls.Add(button);
            }
            uxHelp.Left = 8;
            uxHelp.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            uxCancel.Anchor = uxNext.Anchor = uxBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            uxCancel.Left = uxButtons.Width - uxCancel.Width - 8;
            uxNext.Left = uxCancel.Left - uxNext.Width - 12;
            uxBack.Left = uxNext.Left - uxBack.Width - 4;
            uxHelp.Click += delegate { if (HelpButtonClicked != null) HelpButtonClicked(this, EventArgs.Empty); };
            uxBack.Click += delegate { Back(); };
            uxNext.Click += delegate { NextOrFinish(); };
            uxCancel.Click += delegate { if (CloseFromCancel != null) CloseFromCancel(this, new CancelEventArgs()); };
            uxHeaderImage.Dock = DockStyle.Top;
            uxHeaderImage.SizeMode = PictureBoxSizeMode.AutoSize;
            uxHeaderImage.Visible = false;
            Controls.Add(uxHeaderImage);
            Controls.Add(uxButtons);
            UpdateButtons();
        }

        /// <summary>
        /// The pages in the order they are shown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<WizardPage> Pages
        {
            get { return pages; }
        }

        /// <summary>
        /// The page shown.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardPage Page
        {
            get { return page; }
        }

        /// <summary>
        /// The index of the page shown in Pages, -1 for none; setting it shows that page as if
        /// reached by Next (an index outside Pages shows nothing).
        /// </summary>
        public int PageIndex
        {
            get { return page == null ? -1 : pages.IndexOf(page); }
            set
            {
                if (value >= 0 && value < pages.Count)
                {
                    ShowPage(pages[value], true);
                }
            }
        }

        /// <summary>Whether Next (or Finish) can be pressed; every page shown starts enabled.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool NextEnabled
        {
            get { return uxNext.Enabled; }
            set { uxNext.Enabled = value; }
        }

        /// <summary>The image shown above the pages while ShowPageHeaderImage is set.</summary>
        [DefaultValue(null)]
        public Image PageHeaderImage
        {
            get { return uxHeaderImage.Image; }
            set
            {
                uxHeaderImage.Image = value;
                UpdateButtons();
            }
        }

        [DefaultValue(true)]
        public bool ShowPageHeaderImage
        {
            get { return showPageHeaderImage; }
            set
            {
                showPageHeaderImage = value;
                UpdateButtons();
            }
        }

        [DefaultValue(true)]
        public bool ShowHelpButton
        {
            get { return uxHelp.Visible; }
            set { uxHelp.Visible = value; }
        }

        /// <summary>Whether a right-to-left layout is mirrored, as on a form.</summary>
        [DefaultValue(false)]
        public bool RightToLeftLayout { get; set; }

        /// <summary>
        /// Closes the page shown from Next and shows the next page, or the page a CloseFromNext
        /// handler chose; false when there is none.
        /// </summary>
        public bool Next()
        {
            WizardPage next;
            if (page == null)
            {
                next = pages.Count > 0 ? pages[0] : null;
            }
            else
            {
                int index = pages.IndexOf(page) + 1;
                PageEventArgs e = new PageEventArgs(index < pages.Count ? pages[index] : null);
                page.OnCloseFromNext(e);
                next = e.Page;
            }
            if (next == null)
            {
                return false;
            }
            ShowPage(next, true);
            return true;
        }

        /// <summary>
        /// Closes the page shown from Back and shows the previous page, or the page a
        /// CloseFromBack handler chose; false when there is none.
        /// </summary>
        public bool Back()
        {
            if (page == null)
            {
                return false;
            }
            int index = pages.IndexOf(page) - 1;
            PageEventArgs e = new PageEventArgs(index >= 0 ? pages[index] : null);
            page.OnCloseFromBack(e);
            if (e.Page == null)
            {
                return false;
            }
            ShowPage(e.Page, false);
            return true;
        }

        /// <summary>
        /// Shows the page as if reached by Next, without closing the page shown.
        /// </summary>
        public void NextTo(WizardPage nextPage)
        {
            ShowPage(nextPage, true);
        }

        private void NextOrFinish()
        {
            if (page != null && page.IsFinishPage)
            {
                if (Finish != null)
                {
                    Finish(this, new CancelEventArgs());
                }
            }
            else
            {
                Next();
            }
        }

        /// <summary>
        /// Shows the page, hiding the one shown before.
        /// </summary>
        public void ShowPage(WizardPage newPage, bool fromNext)
        {
            if (page != null)
            {
                page.Visible = false;
            }
            page = newPage;
            if (page != null)
            {
                if (!Controls.Contains(page))
                {
                    page.Dock = DockStyle.Fill;
                    Controls.Add(page);
                }
                page.Visible = true;
                page.BringToFront();
                NextEnabled = true;
                if (fromNext)
                {
                    page.FireShowPageFromNext(this);
                }
                else
                {
                    page.FireShowPageFromBack(this);
                }
                foreach (WizardPage p in pages)
                {
                    p.OnActivated(this);
                }
                if (PageChanged != null)
                {
                    PageChanged(this, new PageEventArgs(page));
                }
            }
            UpdateButtons();
        }

        /// <summary>
        /// Back only past the first page, Finish in place of Next on a finish page, the header
        /// image only when there is one to show.
        /// </summary>
        internal void UpdateButtons()
        {
            uxBack.Enabled = PageIndex > 0;
            uxNext.Text = page != null && page.IsFinishPage ? Resource.WizardFinishButton : Resource.WizardNextButton;
            uxHeaderImage.Visible = showPageHeaderImage && uxHeaderImage.Image != null;
        }
    }

    /// <summary>
    /// A page of a wizard.
    /// </summary>
    [Designer(typeof(WizardPageDesigner))]
    public class WizardPage : UserControl
    {
        private Image image;
        private bool shownBefore;
        private bool isFinishPage;

        /// <summary>Raised when the wizard shows this page after Next.</summary>
        public event EventHandler ShowFromNext;

        /// <summary>Raised when the wizard shows this page after Back.</summary>
        public event EventHandler ShowFromBack;

        /// <summary>Raised when Next leaves this page; a handler may set the page to go to.</summary>
        public event PageEventHandler CloseFromNext;

        /// <summary>Raised when Back leaves this page; a handler may set the page to go to.</summary>
        public event PageEventHandler CloseFromBack;

        /// <summary>
        /// The image of the page; pages with a header show it there.
        /// </summary>
        [DefaultValue(null)]
        public virtual Image Image
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>Whether Next reads Finish on this page and ends the wizard.</summary>
        [DefaultValue(false)]
        public bool IsFinishPage
        {
            get { return isFinishPage; }
            set
            {
                isFinishPage = value;
                Wizard wizard = Parent as Wizard;
                if (wizard != null)
                {
                    wizard.UpdateButtons();
                }
            }
        }

        [DefaultValue(false)]
        public bool RightToLeftLayout { get; set; }

        /// <summary>
        /// Called by the wizard when it shows this page after Next.
        /// </summary>
        public virtual void FireShowPageFromNext(Wizard wizard)
        {
            NotifyShown(wizard, true);
            if (ShowFromNext != null)
            {
                ShowFromNext(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called by the wizard when it shows this page after Back.
        /// </summary>
        public virtual void FireShowPageFromBack(Wizard wizard)
        {
            NotifyShown(wizard, false);
            if (ShowFromBack != null)
            {
                ShowFromBack(this, EventArgs.Empty);
            }
        }

        internal void OnCloseFromNext(PageEventArgs e)
        {
            if (CloseFromNext != null)
            {
                CloseFromNext(this, e);
            }
        }

        internal void OnCloseFromBack(PageEventArgs e)
        {
            if (CloseFromBack != null)
            {
                CloseFromBack(this, e);
            }
        }

        internal void NotifyShown(Wizard wizard, bool fromNext)
        {
            // The first showing, whichever way the wizard came, calls OnShownForFirstTime once
            // before OnPageShown.
            if (!shownBefore)
            {
                shownBefore = true;
                OnShownForFirstTime();
            }
            OnPageShown(wizard, fromNext);
        }

        /// <summary>
        /// Called the first time the wizard shows this page, before OnPageShown.
        /// </summary>
        protected virtual void OnShownForFirstTime()
        {
        }

        /// <summary>
        /// Called when the wizard shows this page, after Next (fromNext) or Back.
        /// </summary>
        protected virtual void OnPageShown(Wizard wizard, bool fromNext)
        {
        }

        /// <summary>
        /// Called on every page of the wizard when the shown page changes.
        /// </summary>
        protected internal virtual void OnActivated(Wizard wizard)
        {
        }
    }

    /// <summary>
    /// The header of a wizard page: its title in bold over its description.
    /// </summary>
    public class ContentHeader : UserControl
    {
        private readonly Label title;
        private readonly Label description;

        public ContentHeader()
        {
            description = new Label();
            description.Dock = DockStyle.Fill;
            description.Padding = new Padding(16, 2, 4, 2);
            title = new Label();
            title.Dock = DockStyle.Top;
            title.Height = 24;
            title.Padding = new Padding(8, 6, 4, 0);
            title.Font = new Font(Font, FontStyle.Bold);
            Controls.Add(description);
            Controls.Add(title);
        }

        [Localizable(true)]
        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        [Localizable(true)]
        public string Description
        {
            get { return description.Text; }
            set { description.Text = value; }
        }
    }

    /// <summary>
    /// Designer of the pages with a table of contents.
    /// </summary>
    public class ContentsPageDesigner : WizardPageDesigner
    {
    }
}
