using System.Windows.Forms;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards.Pages
{
    /// <summary>
    /// The plain layout of the wizard pages built in code: a header band with the page's title and
    /// description over a top-down flow of labelled fields.
    /// </summary>
    internal static class PageLayout
    {
        internal static FlowLayoutPanel Build(WizardPage page, string title, string description)
        {
            FlowLayoutPanel body = new FlowLayoutPanel();
            body.Dock = DockStyle.Fill;
            body.FlowDirection = FlowDirection.TopDown;
            body.WrapContents = false;
            body.AutoScroll = true;
            body.Padding = new Padding(12);
            page.Controls.Add(body);
            AddHeader(page, title, description);
            return body;
        }

        /// <summary>
        /// Docks the header band at the top, above the controls the page already holds.
        /// </summary>
        internal static void AddHeader(WizardPage page, string title, string description)
        {
            ContentHeader header = new ContentHeader();
            header.Dock = DockStyle.Top;
            header.Height = 56;
            header.Title = title;
            header.Description = description;
            page.Controls.Add(header);
        }

        internal static T Add<T>(FlowLayoutPanel body, string label, T field) where T : Control
        {
            if (label != null)
            {
                Label caption = new Label();
                caption.Text = label;
                caption.AutoSize = true;
                caption.Margin = new Padding(0, 8, 0, 2);
                body.Controls.Add(caption);
            }
            if (!(field is CheckBox) && !(field is Button) && !(field is Obnevio.UI.ControlWithTokens))
            {
                field.Width = 420;
            }
            body.Controls.Add(field);
            return field;
        }
    }
}
