using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards.Pages
{
    /// <summary>
    /// Page of the create wizards that chooses the repository template and volume of the stored
    /// documents (and shows the repository's tags). The lists are asked of the wizard when first
    /// opened, and again after a reset or a refresh.
    /// </summary>
    [HelpTopic(Keyword = "Full and Std Wizard - Document Metadata")]
    public class StandardMetadataPage : WizardPage
    {
        private readonly ComboBoxEx uxTemplate = new ComboBoxEx();
        private readonly ComboBoxEx uxVolume = new ComboBoxEx();
        private readonly LinkLabel uxRefresh = new LinkLabel();
        private readonly Label uxTagsLabel = new Label();
        private readonly CheckedListBox uxTags = new CheckedListBox();
        private bool tagsRequested;

        public event EventHandler<ComboBoxEx.DelayLoadEventArgs> RequestTemplateList;
        public event EventHandler<ComboBoxEx.DelayLoadEventArgs> RequestVolumeList;
        public event EventHandler RequestTagList;
        public event EventHandler MetadataRefreshed;

        public StandardMetadataPage()
        {
            FlowLayoutPanel body = PageLayout.Build(this, "Document metadata", "Choose the template and the volume of the stored documents.");
            uxTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
            uxVolume.DropDownStyle = ComboBoxStyle.DropDownList;
            PageLayout.Add(body, "Template:", uxTemplate);
            PageLayout.Add(body, "Volume:", uxVolume);
            uxRefresh.Text = "Refresh";
            uxRefresh.AutoSize = true;
            PageLayout.Add(body, null, uxRefresh);
            uxTagsLabel.Text = "Tags:";
            uxTagsLabel.AutoSize = true;
            body.Controls.Add(uxTagsLabel);
            uxTags.Height = 100;
            PageLayout.Add(body, null, uxTags);
            uxTemplate.DelayLoadData += delegate(object sender, ComboBoxEx.DelayLoadEventArgs e)
            {
                if (RequestTemplateList != null)
                {
                    RequestTemplateList(this, e);
                }
            };
            uxVolume.DelayLoadData += delegate(object sender, ComboBoxEx.DelayLoadEventArgs e)
            {
                if (RequestVolumeList != null)
                {
                    RequestVolumeList(this, e);
                }
            };
            uxRefresh.LinkClicked += delegate
            {
                ResetList();
                uxTemplate.UpdateList();
                uxVolume.UpdateList();
                if (MetadataRefreshed != null)
                {
                    MetadataRefreshed(this, EventArgs.Empty);
                }
            };
            uxTags.VisibleChanged += delegate
            {
                if (uxTags.Visible && !tagsRequested && RequestTagList != null)
                {
                    tagsRequested = true;
                    RequestTagList(this, EventArgs.Empty);
                }
            };
        }

        public bool TagsVisible
        {
            get { return uxTags.Visible; }
            set { uxTags.Visible = uxTagsLabel.Visible = value; }
        }

        /// <summary>
        /// The template chosen; an empty template while none is.
        /// </summary>
        public TemplateProperties SelectedTemplate
        {
            get { return (uxTemplate.SelectedItem as TemplateProperties) ?? new TemplateProperties(); }
            set { Select(uxTemplate, value); }
        }

        /// <summary>
        /// The volume chosen; an empty volume while none is.
        /// </summary>
        public VolumeProperties SelectedVolume
        {
            get { return (uxVolume.SelectedItem as VolumeProperties) ?? new VolumeProperties(); }
            set { Select(uxVolume, value); }
        }

        public void SetTagList(List<TagProperties> tags)
        {
            uxTags.Items.Clear();
            foreach (TagProperties tag in tags)
            {
                uxTags.Items.Add(tag);
            }
        }

        /// <summary>
        /// Forgets the loaded template, volume and tag lists, so they are asked for again.
        /// </summary>
        public void ResetList()
        {
            uxTemplate.IsDataLoaded = false;
            uxVolume.IsDataLoaded = false;
            tagsRequested = false;
        }

        /// <summary>
        /// Selects the item with the value's Id, adding the value when the list lacks it.
        /// </summary>
        private static void Select(ComboBox box, ObnevioItemProperties value)
        {
            if (value == null)
            {
                box.SelectedIndex = -1;
                return;
            }
            foreach (object item in box.Items)
            {
                ObnevioItemProperties listed = item as ObnevioItemProperties;
                if (listed != null && listed.Id == value.Id)
                {
                    box.SelectedItem = item;
                    return;
                }
            }
            box.SelectedIndex = box.Items.Add(value);
        }
    }
}
