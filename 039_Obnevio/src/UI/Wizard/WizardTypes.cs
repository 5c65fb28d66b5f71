using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI.Wizard
{
    /// <summary>Names the wizard page an event is about.</summary>
    public class PageEventArgs : EventArgs
    {
        public PageEventArgs(WizardPage page)
        {
            Page = page;
        }

        public WizardPage Page { get; private set; }
    }

    /// <summary>
    /// A wizard: a set of pages shown one at a time, moved through with Back and Next.
    /// </summary>
    public class Wizard : UserControl
    {
        private readonly List<WizardPage> pages = new List<WizardPage>();
        private WizardPage page;

        public event PageEventHandler PageChanged;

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
        /// Shows the next page; false on the last page.
        /// </summary>
        public bool Next()
        {
            int index = page == null ? 0 : pages.IndexOf(page) + 1;
            if (index >= pages.Count)
            {
                return false;
            }
            ShowPage(pages[index], true);
            return true;
        }

        /// <summary>
        /// Shows the previous page; false on the first page.
        /// </summary>
        public bool Back()
        {
            int index = page == null ? -1 : pages.IndexOf(page) - 1;
            if (index < 0)
            {
                return false;
            }
            ShowPage(pages[index], false);
            return true;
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

        /// <summary>
        /// The image of the page; pages with a header show it there.
        /// </summary>
        [DefaultValue(null)]
        public virtual Image Image
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>
        /// Called by the wizard when it shows this page after Next.
        /// </summary>
        public virtual void FireShowPageFromNext(Wizard wizard)
        {
            NotifyShown(wizard, true);
        }

        /// <summary>
        /// Called by the wizard when it shows this page after Back.
        /// </summary>
        public virtual void FireShowPageFromBack(Wizard wizard)
        {
            NotifyShown(wizard, false);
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
