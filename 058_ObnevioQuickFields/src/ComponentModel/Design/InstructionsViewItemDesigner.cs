using System;
using System.Collections.Generic;
using System.Drawing;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.QuickFields.UI.Display;
using Obnevio.UI.Viewer;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// A view designer for items that support instructions.
    /// </summary>
    public class InstructionsViewItemDesigner : BPViewItemDesigner
    {
        /// <summary>
        /// All panels whose click event has been subscribed.
        /// </summary>
        private static List<InstructionsViewer> initializedPanels = new List<InstructionsViewer>();
        /// <summary>
        /// Instructions are cached per item type, so attributes are read and images built only once
        /// per type for the life of the process.
        /// </summary>
        private static Dictionary<Type, Instruction[]> instructionCache = new Dictionary<Type, Instruction[]>();

        /// <summary>
        /// Creates a new instance of the <see cref="InstructionsViewItemDesigner"/> class using the specified
        /// process item.
        /// </summary>
        /// <param name="item">The process item this designer represents.</param>
        public InstructionsViewItemDesigner(object item)
            : base(item)
        {
        }

        /// <summary>
        /// Initializes the specified panel.
        /// </summary>
        /// <param name="panel">The panel to initialize.</param>
        protected override void InitializePanel(ViewerPanel panel, ViewerOptions options)
        {
            InstructionsViewer ipanel = panel as InstructionsViewer;
            if (ipanel != null)
            {
                this.InitializeInstructionPanel(ipanel);
            }
            else
            {
                base.InitializePanel(panel, options);
            }
        }

        /// <summary>
        /// Raised after all panels are initialized.
        /// </summary>
        /// <param name="serviceProvider">A service provider used to create new instances.</param>
        /// <param name="options">The viewer options the viewer was initialized with.</param>
        protected override void OnAfterPanelsInitialized(IServiceProvider serviceProvider, ViewerOptions options)
        {
            options.Panel1Key = "Image";
            if (BPManager.Instance.StatusBar != null)
            {
                BPManager.Instance.StatusBar.Details = string.Empty;
            }

            base.OnAfterPanelsInitialized(serviceProvider, options);
        }

        private void InitializeInstructionPanel(InstructionsViewer panel)
        {
            Instruction[] instructions = this.GetItemInstructions(this.Item as ISessionItem);
            if (instructions != null && instructions.Length > 0)
            {
                panel.AddInstructions(instructions);

                if (!initializedPanels.Contains(panel))
                {
                    // Each panel is subscribed only once, even when switching back to it.
                    panel.InstructionClicked += new EventHandler<EventArgs<string>>(this.InstructionClicked);
                    initializedPanels.Add(panel);
                }
            }
        }

        private void InstructionClicked(object sender, EventArgs<string> e)
        {
            // The command id comes from the instruction attribute; an id that is not registered
            // with the command manager is not guarded here.
            Command command = BaseProject.CommandManager[e.Value];
            command.Click(BPManager.Instance.MainForm);
        }

        private Instruction[] GetItemInstructions(ISessionItem item)
        {
            if (item != null)
            {
                Type itemType = item.GetType();
                if (!instructionCache.ContainsKey(itemType))
                {
                    InstructionAttribute[] attrs = AttributeHelper.GetAttributes<InstructionAttribute>(itemType);
                    instructionCache[itemType] = new Instruction[attrs.Length];
                    for (int i = 0; i < attrs.Length; i++)
                    {
                        InstructionAttribute attr = attrs[i];
                        // Instructions without their own image use the item's icon at 32x32; the
                        // image is stored in the cache and shared by every item of this type.
                        Image img = attr.LargeImage ?? this.GetItemImage(item);
                        instructionCache[itemType][i] = new Instruction(attr.CommandId, attr.Instruction, img);
                    }
                }

                return instructionCache[itemType];
            }

            return null;
        }

        private Image GetItemImage(ISessionItem item)
        {
            using (Icon icon = new Icon(BPItemDesigner.GetItemIcon(item), 32, 32))
            {
                return icon.ToBitmap();
            }
        }
    }
}
