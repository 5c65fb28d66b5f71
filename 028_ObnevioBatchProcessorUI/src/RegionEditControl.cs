/*
 * Edits a Rectangle value through four numeric boxes. Region builds a rectangle from the boxes,
 * Save stores it in the base Value, and Load copies Value back into the boxes. A Value change
 * reloads the boxes, and focus leaving the whole control saves them, so moving between boxes
 * writes no half-edited rectangle. When the edited item has exactly one zone, that zone's
 * rectangle changes also flow into the boxes and are saved. Keyboard editing steps through top,
 * left, height, width.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Control for editing Rectangle structures with ints.
    /// </summary>
    public partial class RegionEditControl : Obnevio.UI.EditPanel.EditPanelControlBase, ICustomSelectionFocus
    {
        public RegionEditControl()
        {
            InitializeComponent();
            // The designer caps each box at 10000; these lines raise the cap to Int32.MaxValue,
            // which the int casts in Region can still hold.
            nudTop.Maximum = Int32.MaxValue;
            nudLeft.Maximum = Int32.MaxValue;
            nudHeight.Maximum = Int32.MaxValue;
            nudWidth.Maximum = Int32.MaxValue;

            nudTop.LostFocus += new EventHandler(nud_LostFocus);
            nudHeight.LostFocus += new EventHandler(nud_LostFocus);
            nudLeft.LostFocus += new EventHandler(nud_LostFocus);
            nudWidth.LostFocus += new EventHandler(nud_LostFocus);
        }

        public RegionEditControl(int leftMin, int leftMax, int topMin, int topMax, int widthMin, int widthMax, int heightMin, int heightMax)
            : this()
        {
            // The parameterless constructor has already run, so these limits replace its
            // Int32.MaxValue caps.
            nudLeft.Minimum = leftMin;
            nudLeft.Maximum = leftMax;
            nudTop.Minimum = topMin;
            nudTop.Maximum = topMax;
            nudWidth.Minimum = widthMin;
            nudWidth.Maximum = widthMax;
            nudHeight.Minimum = heightMin;
            nudHeight.Maximum = heightMax;
        }

        public override ITypeDescriptorContext Context
        {
            get
            {
                return base.Context;
            }
            set
            {
                base.Context = value;
                // Only a single-zone item is followed; with zero or several zones the boxes change
                // only through Value.
                if (base.Context != null && base.Context.Instance is IZoneItem)
                {
                    ZoneCollection zones = ((IZoneItem)base.Context.Instance).Zones;
                    if (zones.Count == 1)
                    {
                        zones[0].RectangleChanged += new EventHandler<Obnevio.ChangedEventArgs<Rectangle>>(Zone_RectangleChanged);
                    }
                }
            }
        }

        private void Zone_RectangleChanged(object sender, Obnevio.ChangedEventArgs<Rectangle> e)
        {
            // Example: the zone moves to (10, 20, 300, 400) while the boxes show (0, 0, 100, 100);
            // the boxes take the new numbers and, if Value still holds another rectangle, Save
            // stores them.
            if (e.NewValue != this.Region)
            {
                nudLeft.Value = e.NewValue.Left;
                nudTop.Value = e.NewValue.Top;
                nudWidth.Value = e.NewValue.Width;
                nudHeight.Value = e.NewValue.Height;

                if (this.Region != (Rectangle)this.Value)
                {
                    Save();
                }
            }
        }

        public Rectangle Region
        {
            get
            {
                return new Rectangle((int)nudLeft.Value, (int)nudTop.Value, (int)nudWidth.Value, (int)nudHeight.Value);
            }
            set
            {
                // The guard compares the boxes with the stored Value, not with the incoming
                // rectangle, so when the boxes already match Value the assignment leaves them
                // unchanged.
                if (this.Region != (Rectangle)this.Value)
                {
                    nudLeft.Value = value.Left;
                    nudTop.Value = value.Top;
                    nudWidth.Value = value.Width;
                    nudHeight.Value = value.Height;
                }
            }
        }

        private void nud_LostFocus(object sender, EventArgs e)
        {
            // ContainsFocus stays true when focus moves to a sibling box, so only leaving the
            // control saves.
            if (!ContainsFocus)
            {
                Save();
            }
        }

        public override void EditValue()
        {
            // Selecting the value's text before focusing lets typing replace the whole number.
            if (nudTop.Focused)
            {
                nudLeft.Select(0, nudLeft.Value.ToString().Length);
                nudLeft.Select();
            }
            else if (nudLeft.Focused)
            {
                nudHeight.Select(0, nudHeight.Value.ToString().Length);
                nudHeight.Select();
            }
            else if (nudHeight.Focused)
            {
                nudWidth.Select(0, nudWidth.Value.ToString().Length);
                nudWidth.Select();
            }
            else if (this.Parent.ContainsFocus && !nudWidth.Focused)
            {
                // Focus elsewhere in the parent, other than on width, starts at the top box; from
                // width, or with the parent lacking focus, the next property is selected.
                nudTop.Select(0, nudTop.Value.ToString().Length);
                nudTop.Select();
            }
            else
            {
                base.SelectNextProperty();
            }
        }

        public override void EditProperty()
        {
            nudTop.Select(0, nudTop.Value.ToString().Length);
            nudTop.Select();
        }

        protected override void OnReadOnlyChanged()
        {
            // Read-only disables the whole control, boxes included.
            base.Enabled = !ReadOnly;
        }


        public override void Save()
        {
            this.Value = Region;
        }

        public override void Load()
        {
            this.Region = (Rectangle)this.Value;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloading after the base call makes a Value set from outside appear in the boxes.
            Load();
        }

        public override Type ExpectedValueType
        {
            get
            {
                return typeof(Rectangle);
            }
        }

        #region ICustomSelectionFocus Members

        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            // Entering forward lands on the first box in EditValue's order, and entering backward
            // lands on the last.
            if (!fromBack)
            {
                nudTop.Select(0, nudTop.Value.ToString().Length);
                nudTop.Select();
            }
            else
            {
                nudWidth.Select(0, nudWidth.Value.ToString().Length);
                nudWidth.Select();
            }
        }

        #endregion
    }
}
