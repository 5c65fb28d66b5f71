using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// One option button for each operation offered (overwrite, new version, new document...);
    /// Operation is the one chosen.
    /// </summary>
    public class OperationTypeControl : RtlUserControl
    {
        private readonly List<RadioButton> buttons = new List<RadioButton>();

        public OperationTypeControl(List<OperationType> operations, int selectedIndex)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };
            for (int i = 0; i < operations.Count; i++)
            {
                RadioButton button = new RadioButton { Text = GetText(operations[i]), Tag = operations[i], AutoSize = true, Checked = i == selectedIndex };
                buttons.Add(button);
                panel.Controls.Add(button);
            }
            // Only a negative index falls back to the first option. An index at or past the count
            // checks nothing, and Operation then returns None.
            if (selectedIndex < 0 && buttons.Count > 0)
                buttons[0].Checked = true;
            Controls.Add(panel);
            Dock = DockStyle.Fill;
            // The minimum height allows 24 pixels per option; for example, three operations give
            // 72.
            MinimumSize = new Size(200, 24 * operations.Count);
        }

        /// <summary>The operation chosen; None when none is offered.</summary>
        public OperationType Operation
        {
            get
            {
                foreach (RadioButton button in buttons)
                {
                    if (button.Checked)
                        return (OperationType)button.Tag;
                }
                // This is reached when no operations were offered or when no button is checked.
                return OperationType.None;
            }
        }

        private static string GetText(OperationType operation)
        {
            // SaveAsLinkGroup looks up the key "OperationType_SaveAsNewInLinkGroup". When no
            // resource string exists, the enum name is shown.
            string key = "OperationType_" + (operation == OperationType.SaveAsLinkGroup ? "SaveAsNewInLinkGroup" : operation.ToString());
            return Resources.ResourceManager.GetString(key, Resources.Culture) ?? operation.ToString();
        }
    }
}
