/*
 * Edit-panel row that shows a volume's name with an icon, plus a link for choosing another volume.
 * Load and OnValueChanged show the name of the panel's current Value. Clicking the link either
 * changes a document's volume directly through its document class connection, or walks up to the
 * nearest document class and lets it change its own volume. Being read-only hides the link and
 * shortens the control. Save does nothing, because the link handler writes any change to the
 * document itself.
 */
using System;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI.EditPanel;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Edit panel control for a document's or document class's volume
    /// </summary>
    public class VolumeItemEditControl : EditPanelControlBase
    {
        /// <summary>
        /// The designer of an item whose volume this control shows and changes.
        /// </summary>
        public interface IDesigner
        {
            bool VolumeReadOnly { get; }
            VolumeProperties ChangeVolume();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox uxItemPicture;
        private System.Windows.Forms.Label uxItemName;
        private System.Windows.Forms.LinkLabel uxChangeItem;

        /// <summary>
        /// Creates a new object of type <see cref="VolumeItemEditControl"/>
        /// </summary>
        public VolumeItemEditControl()
        {
            InitializeComponent();
            // All three link states use one fixed color, so the link does not change color after
            // it is clicked.
            uxChangeItem.LinkColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            uxChangeItem.ActiveLinkColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            uxChangeItem.VisitedLinkColor = System.Drawing.ColorTranslator.FromHtml("#0069BA");
            uxChangeItem.LinkBehavior =  LinkBehavior.HoverUnderline;
            this.SetVolumeName(null);
            uxItemPicture.Image = Resources.volumes;
        }
        private void SetVolumeName(VolumeProperties properties)
        {
            // Null shows the default item name, so an empty value never leaves a blank label.
            if (properties != null)
            {
                uxItemName.Text = properties.Name;
            }
            else
            {
                uxItemName.Text = ObnevioItemProperties.DefaultItemName;
            }
        }

        private void uxChangeItem_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var item = Context.Instance as ISessionItem;
                IObnevioDocumentClass docClass = null;
                if (item != null && item.ItemType == SessionItemType.Document)
                {
                    var document = item as Document;
                    if (document != null)
                    {
                        docClass = document.DocumentClass as IObnevioDocumentClass;
                        // The volume picker uses the connection of the document's class and starts
                        // from the document's current volume.
                        var newVolume = ObnevioDocumentClassHelper.ChangeVolume(docClass.ConnectionFactory, docClass.ConnectionInfo, document.Volume);
                        // Only a different instance counts as a change. If the same object comes
                        // back, the document is not marked modified and nothing is refreshed.
                        if (!object.ReferenceEquals(newVolume, document.Volume))
                        {
                            document.Volume = newVolume;
                            document.MarkModified();
                            if (BPManager.Instance.CurrentItemDesigner != null)
                            {
                                // Asks the open designer, if there is one, to refresh only the
                                // Volume property.
                                BPManager.Instance.CurrentItemDesigner.Update("Volume");
                            }
                        }
                    }
                }
                else
                {
                    // Also covers a null context or any non-document item: the walk up the Parent
                    // chain stops at the first document class, or ends at null when none is found,
                    // and then nothing happens.
                    while(item != null && item.ItemType != SessionItemType.DocumentClass)
                    {
                        item = item.Parent;
                    }
                    docClass = item as IObnevioDocumentClass;
                    if (docClass != null)
                    {
                        docClass.ChangeVolume();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error from picking or applying a volume is shown to the user and not
                // rethrown.
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// See <see cref="EditPanelControlBase"/>
        /// </summary>
        public override void EditProperty()
        {
            uxChangeItem.Focus();
        }

        /// <summary>
        /// See <see cref="EditPanelControlBase"/>
        /// </summary>
        public override void EditValue()
        {
            // The first call focuses the link, and a second call while it has focus moves on to
            // the next property.
            if (uxChangeItem.Focused)
            {
                base.SelectNextProperty();
            }
            else
            {
                uxChangeItem.Focus();
            }
        }

        /// <summary>
        /// See <see cref="EditPanelControlBase"/>
        /// </summary>
        public override void Save()
        {
        }

        /// <summary>
        /// See <see cref="EditPanelControlBase"/>
        /// </summary>
        public override void Load()
        {
            // A value that is not VolumeProperties becomes null, so the default name is shown.
            VolumeProperties value = (this.Value as VolumeProperties);
            SetVolumeName(value);
        }

        /// <summary>
        /// See <see cref="EditPanelControlBase"/>
        /// </summary>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Redraws the name every time the bound value changes.
            this.Load();
        }

        /// <summary>
        /// See <see cref="EditPanelControlBase"/>
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            this.uxChangeItem.Visible = !this.ReadOnly;
            if (this.ReadOnly)
            {
                // In read-only mode the control ends at the name label. Otherwise it extends to
                // the bottom of the link plus the bottom margin.
                this.Height = this.uxItemName.Bottom;
            }
            else
            {
                this.Height = this.uxChangeItem.Bottom + this.Margin.Bottom;
            }
        }

        /// <summary>
        /// See <see cref="EditPanelControlBase"/>
        /// </summary>
        public override Type ExpectedValueType
        {
            get { return typeof(VolumeProperties); }
        }
        
        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">true if disposing the resources</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VolumeItemEditControl));
            this.uxItemPicture = new System.Windows.Forms.PictureBox();
            this.uxItemName = new System.Windows.Forms.Label();
            this.uxChangeItem = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.uxItemPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // uxItemPicture
            // 
            resources.ApplyResources(this.uxItemPicture, "uxItemPicture");
            this.uxItemPicture.Name = "uxItemPicture";
            this.uxItemPicture.TabStop = false;
            // 
            // uxItemName
            // 
            resources.ApplyResources(this.uxItemName, "uxItemName");
            this.uxItemName.AutoEllipsis = true;
            this.uxItemName.Name = "uxItemName";
            // 
            // uxChangeItem
            // 
            resources.ApplyResources(this.uxChangeItem, "uxChangeItem");
            this.uxChangeItem.AutoEllipsis = true;
            this.uxChangeItem.Name = "uxChangeItem";
            this.uxChangeItem.TabStop = true;
            this.uxChangeItem.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxChangeItem_LinkClicked);
            // 
            // VolumeItemEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxChangeItem);
            this.Controls.Add(this.uxItemName);
            this.Controls.Add(this.uxItemPicture);
            this.Name = "VolumeItemEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxItemPicture)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
