using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Obnevio.UI.Design
{
    /// <summary>
    /// Lets the options form designer pick a ready-made options page: the public option page
    /// types (OptionsPageBase with a parameterless constructor) of the loaded assemblies.
    /// </summary>
    public class OptionsPagePicker : Form
    {
        private readonly ListBox uxTypes;

        public OptionsPagePicker()
        {
            Text = "Options Pages";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(360, 300);

            uxTypes = new ListBox();
            uxTypes.Dock = DockStyle.Fill;
            // Items are Type objects, so the list shows each one by its full name.
            uxTypes.DisplayMember = "FullName";
            uxTypes.DoubleClick += new EventHandler(Types_DoubleClick);

            Button uxOK = new Button();
            uxOK.Text = "OK";
            uxOK.DialogResult = DialogResult.OK;
            uxOK.Dock = DockStyle.Right;
            Button uxCancel = new Button();
            uxCancel.Text = "Cancel";
            uxCancel.DialogResult = DialogResult.Cancel;
            uxCancel.Dock = DockStyle.Right;
            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 28;
            buttons.Controls.Add(uxOK);
            buttons.Controls.Add(uxCancel);

            // Docking runs from the last added control to the first, so the list, added first,
            // fills what the bottom panel leaves.
            Controls.Add(uxTypes);
            Controls.Add(buttons);
            AcceptButton = uxOK;
            CancelButton = uxCancel;

            foreach (Type type in FindPageTypes())
            {
                uxTypes.Items.Add(type);
            }
        }

        /// <summary>
        /// The page type chosen; null when none is.
        /// </summary>
        public Type Type
        {
            get { return uxTypes.SelectedItem as Type; }
        }

        private static List<Type> FindPageTypes()
        {
            List<Type> types = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] exported;
                try
                {
                    // GetExportedTypes can throw, for example on dynamic assemblies or types that
                    // fail to load; such an assembly is skipped rather than emptying the whole
                    // list.
                    exported = assembly.GetExportedTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in exported)
                {
                    // Only concrete types with a public parameterless constructor qualify;
                    // GetConstructor(Type.EmptyTypes) finds public instance constructors only.
                    if (typeof(OptionsPageBase).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        types.Add(type);
                    }
                }
            }
            // Ordinal comparison gives the same order under every culture.
            types.Sort(delegate (Type x, Type y) { return string.CompareOrdinal(x.FullName, y.FullName); });
            return types;
        }

        private void Types_DoubleClick(object sender, EventArgs e)
        {
            // A double click with nothing selected leaves the dialog open.
            if (Type != null)
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
