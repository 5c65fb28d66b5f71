/*
 * Edits a pair made of a format string and a starting number, shown in a token-aware text box and
 * a numeric spinner. Edits in either control call Save, which stores a new pair as Value, and Load
 * reads Value back into the controls. While loading, a flag stops the change events raised by
 * filling the controls from saving a partly filled pair. When the property viewer shows a
 * FindCheckboxesWizard, Load and the token menu both pick the zone or group form of the count
 * token from its ExclusiveGroupMatch setting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public partial class AutoOMRFormatEditControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        public AutoOMRFormatEditControl()
        {
            InitializeComponent();
        }

        public override Type ExpectedValueType
        {
            get
            {
                return typeof(Pair<string, int>);
            }
        }

        public string FormatString
        {
            get { return this.uxFormatString.Text; }
            set { this.uxFormatString.Text = value; }
        }

        public int FormatStart
        {
            get { return (int)this.uxFormatStart.Value; }
            // The designer limits the spinner to 0 through 9999999, so a value outside that range
            // makes NumericUpDown throw.
            set { this.uxFormatStart.Value = value; }
        }

        private bool loading;

        public override void RefreshValue()
        {
            this.Load();
        }

        public override void Save()
        {
            // The flag is set only inside Load; without this check, assigning FormatString there
            // would save the new text paired with the old start number.
            if (loading) return;

            this.Value = new Pair<string, int>(this.FormatString, this.FormatStart);
        }

        public override void Load()
        {
            Pair<string, int> val = (Pair<string, int>)this.Value;

            loading = true;

            FindCheckboxesWizard wiz = BPManager.Instance.PropertyViewer.Item as FindCheckboxesWizard;
            if (wiz != null)
            {
                // Only a whole-string match is swapped: with IsMarked, a format equal to the
                // group-form count token becomes the zone form, and the else branch does the
                // reverse. Formats with any other text are left as they are.
                if (wiz.ExclusiveGroupMatch == OMRGroupingType.IsMarked)
                {
                    string groupToken = String.Format(Resources.AutoOMRGroupTokenFormat, Resources.CountTokenName);
                    string zoneToken = String.Format(Resources.AutoOMRZoneTokenFormat, Resources.CountTokenName);
                    if (val.First == groupToken) val.First = zoneToken;
                }
                else
                {
                    string groupToken = String.Format(Resources.AutoOMRGroupTokenFormat, Resources.CountTokenName);
                    string zoneToken = String.Format(Resources.AutoOMRZoneTokenFormat, Resources.CountTokenName);
                    if (val.First == zoneToken) val.First = groupToken;
                }
            }

            this.FormatString = (string)val.First;
            this.FormatStart = (int)val.Second;

            loading = false;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            this.Load();
            base.OnValueChanged(e);
        }

        protected override void OnReadOnlyChanged()
        {
            this.Enabled = (!this.ReadOnly);
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            this.Save();
        }

        private void uxTokenControl_GetTokens(object sender, Obnevio.RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            FindCheckboxesWizard wiz = BPManager.Instance.PropertyViewer.Item as FindCheckboxesWizard;
            string displayName;
            // With no wizard selected, the zone display name is used, as in the IsMarked case; the
            // inserted token name is the same either way.
            if (wiz == null || wiz.ExclusiveGroupMatch == OMRGroupingType.IsMarked)
            {
                displayName = Resources.CountZoneTokenDisplayName;
            }
            else
            {
                displayName = Resources.CountGroupTokenDisplayName;
            }

            List<ControlWithTokens.TokenListMenuItem> tokens = new List<ControlWithTokens.TokenListMenuItem>();
            tokens.Add(new ControlWithTokens.TokenListMenuItem(displayName, Resources.CountTokenName, false));
            e.Value = tokens.ToArray();
        }
    }
}
