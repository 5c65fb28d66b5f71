using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.Project.WinForms;

namespace Obnevio.BatchProcessor
{
    /// <summary>The main menu strip built from the program's <see cref="LfMainMenu"/>; setting <see cref="Form"/> shows it on that form.</summary>
    public class BaseMenuStrip : MenuStrip
    {
        Form form;

        public Form Form
        {
            get { return form; }
            set
            {
                if (form == value)
                    return;
                if (form != null)
                    form.Controls.Remove(this);
                form = value;
                if (form != null)
                {
                    form.Controls.Add(this);
                    form.MainMenuStrip = this;
                }
            }
        }
    }

    /// <summary>Builds the WinForms menus and finds the tool strips of the main window.</summary>
    public static class MenuExtensions
    {
        /// <summary>Builds a menu strip with one top-level item per menu of the main menu.</summary>
        public static BaseMenuStrip CreateMenuStrip(this LfMainMenu menu)
        {
            BaseMenuStrip strip = new BaseMenuStrip();
            foreach (LfMenu item in menu.Menus)
            {
                ToolStripItem generated = new WinFormsMenuGenerator().GenerateMenuItem(item) as ToolStripItem;
                if (generated != null)
                    strip.Items.Add(generated);
            }
            return strip;
        }

        /// <summary>Finds a tool strip by name in the panels of the container, or null.</summary>
        public static ToolStrip GetToolStrip(this ToolStripContainer container, string name)
        {
            foreach (ToolStripPanel panel in new ToolStripPanel[] { container.TopToolStripPanel, container.BottomToolStripPanel, container.LeftToolStripPanel, container.RightToolStripPanel })
            {
                foreach (Control control in panel.Controls)
                {
                    ToolStrip strip = control as ToolStrip;
                    if (strip != null && strip.Name == name)
                        return strip;
                }
            }
            return null;
        }
    }
}
