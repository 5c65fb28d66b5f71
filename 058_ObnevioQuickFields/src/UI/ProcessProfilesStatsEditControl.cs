/*
 * Shows how many public and personal process profiles a QFProcessProfilesRoot value holds, as two
 * count labels beside icons. The constructor loads the icons. Load, RefreshValue and
 * OnValueChanged all lead to Refresh, which reads the counts from the root's
 * ManagablePublicProfiles and ManagablePersonalProfiles.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.UI
{
    public partial class ProcessProfilesStatsEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessProfilesStatsEditControl"/> class.
        /// </summary>
        public ProcessProfilesStatsEditControl()
        {
            InitializeComponent();
            // Three icons are drawn at fixed sizes: 32x32 for the heading picture and 16x16 for
            // each of the two count pictures. Each one is copied to a bitmap before the icon is
            // disposed.
            using (Icon icon = new Icon(Resources.ProcessProfilesIcon, 32, 32))
            {
                this.uxProcessProfilesPicture.Image = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.PublicProcessProfilesIcon, 16, 16))
            {
                this.uxPublicProfilesPicture.Image = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.PersonalProcessProfilesIcon, 16, 16))
            {
                this.uxPersonalProfilesPicture.Image = icon.ToBitmap();
            }
        }

        /// <summary>
        /// Re-displays the current value.
        /// </summary>
        public override void RefreshValue()
        {
            this.Refresh();
            base.RefreshValue();
        }

        /// <summary>
        /// Raises the <see cref="E:Obnevio.UI.EditPanel.EditPanelControlBase.ValueChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Load calls Refresh, so the counts show the new value straight away.
            this.Load();
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // If Value is not a QFProcessProfilesRoot, the labels keep whatever text they last
            // held.
            QFProcessProfilesRoot profilesRoot = this.Value as QFProcessProfilesRoot;
            if (profilesRoot != null)
            {
                this.uxPublicProfilesCount.Text = profilesRoot.ManagablePublicProfiles.Count.ToString();
                this.uxPersonalProfilesCount.Text = profilesRoot.ManagablePersonalProfiles.Count.ToString();
            }
        }

        public override void Load()
        {
            base.Load();
            this.Refresh();
        }
    }
}
