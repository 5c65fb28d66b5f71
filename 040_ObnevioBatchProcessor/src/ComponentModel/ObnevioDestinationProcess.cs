using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Obnevio;
using Obnevio.ComponentModel;
namespace Obnevio.BatchProcessor.ComponentModel
{   
    /// <summary>
    /// Defines the destination settings: the connection profile and the volume used to store documents.
    /// </summary>
    [BPItem()]
    [SRDisplayName("DestinationPropertiesDisplayName")]
    [SRBitmap("DestinationPropertiesIcon")]
    public class ObnevioDestinationProcess : BaseTreeItemImpl, IDestinationProcess, ISessionItem
    {
        /// <summary>
        /// Gets the type of item this class represents.
        /// </summary>
        protected override SessionItemType ItemType
        {
            // Marks this item as the destination properties entry of the session.
            get
            {
                return SessionItemType.DestinationProperties;
            }
        }

        #region Batch Properties

        ConnectionProfile profile;
        VolumeProperties volumeProperties;

        /// <summary>
        /// Gets or sets the connection profile that provides connection information this application.
        /// </summary>
        [SRDisplayName("ConnectionProfile")]
        [SRInstructions("ConnectionProfile_Instructions")]
        public ConnectionProfile Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="VolumeProperties"/> that represent the top-level volume in the repository.
        /// If this property is set to <see langword="null"/>, the batch processor will use the top-level volume.
        /// </summary>
        [SRDisplayName("VolumeProperties")]
        [SRInstructions("VolumeProperties_Instructions")]
        [EditControl("Obnevio.BatchProcessor.UI.VolumeItemEditControl, Obnevio.BatchProcessor.UI", false)]
        public VolumeProperties VolumeProperties
        {
            get { return volumeProperties; }
            set { volumeProperties = value; }
        }

        /// <summary>
        /// Writes the properties to the specified XmlWriter.
        /// </summary>
        /// <param name="writer">The writer to store the value of properties in.</param>
        /// <param name="provider">Parameter that may contain null or a 
        /// <see cref="IServiceProvider"/> implementation that can be used depending
        /// on the property that allows serialization.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // An empty element is written when no volume is set, so the reader always finds the
            // volume first and the profile second.
            if (volumeProperties != null)
                volumeProperties.WriteXml(writer, provider);
            else
                writer.WriteElementString(typeof(VolumeProperties).Name, String.Empty);

            // The profile element is written even when unset; an empty element stands for a
            // missing profile.
            if (profile != null)
                profile.WriteXml(writer);
            else
                writer.WriteElementString("ConnectionProfile", "http:\\obnevio\\quickfields\\connection", String.Empty);

            // Unlike the zone processes, base properties come last here, and the reader keeps that
            // same order.
            base.OnWriteSessionXmlProperties(writer, provider);
        }
        /// <summary>
        /// Loads the values of the properties from the specified XmlReader.
        /// </summary>
        /// <param name="reader">The reader to retrieve the value of the properties from.</param>
        /// <param name="version">The version of the reader.</param>
        /// <param name="provider">Parameter that may contain null or a 
        /// <see cref="IServiceProvider"/> implementation that can be used depending
        /// on the property that allows serialization.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Missing objects are created before reading, so after a load both properties are
            // always non-null even if the saved value was empty.
            if (volumeProperties == null)
                volumeProperties = new VolumeProperties();
            volumeProperties.ReadXml(reader, version, provider);

            if (profile == null)
                profile = new ConnectionProfile();
            profile.ReadXml(reader);

            // Base reader reads again.
            base.OnReadSessionXmlProperties(reader, version, provider);
        }

        #endregion
           }

    /// <summary>
    /// A helper class for the document class that hosts the session. 
    /// </summary>
    public class ObnevioDocumentClassHelper
    {
        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="docClass">The document class needed to set change notifications.</param>
        public ObnevioDocumentClassHelper(DocumentClass docClass)
        {
            // Use a weak reference to the documentClass to avoid circular reference.
            documentClass = new WeakReference(docClass);
        }
        /// <summary>
        /// Holds a weak reference so this helper does not keep the document class alive;
        /// DocumentClass returns null once it has been collected.
        /// </summary>
        readonly WeakReference documentClass;
        /// <summary>
        /// Gets the settings for the document class.
        /// </summary>
        public DocumentClass DocumentClass
        {
            get
            {
                if (documentClass != null && documentClass.IsAlive)
                    return (DocumentClass)documentClass.Target;
                else
                    return null;
            }
        }
        /// <summary>
        /// Shows a UI dialog that allows the user to select a volume of the item's repository (see
        /// <see cref="ChangeVolume(IConnectionFactory, ConnectionInfo, VolumeProperties)"/>).
        /// </summary>
        public static VolumeProperties ChangeVolume(ISupportConnections item, VolumeProperties volume)
        {
            return ChangeVolume(item.ConnectionFactory, item.ConnectionInfo, volume);
        }

        /// <summary>
        /// Shows a UI dialog that allows the user to select a volume.
        /// </summary>
        /// <param name="factory">The factory to create an instance of an <see cref="IRepositoryInfoProvider"/>.</param>
        /// <param name="info">The connection information for the <see cref="IRepositoryInfoProvider"/>.</param>
        /// <param name="volume">The selected volume to start the dialog with.</param>
        /// <returns> the selected volume.</returns>
        public static VolumeProperties ChangeVolume(IConnectionFactory factory, ConnectionInfo info, VolumeProperties volume)
        {
            using (Obnevio.UI.ChooseItemDialog dlg = new Obnevio.UI.ChooseItemDialog())
            {
                using (IRepositoryInfoProvider provider = factory.CreateRepositoryInformationProvider(info))
                {
                    // Position 0 holds an empty VolumeProperties that stands for the top-level
                    // volume, the same meaning as a null VolumeProperties.
                    List<VolumeProperties> volList = new List<VolumeProperties>(provider.Volumes);
                    // add root folder into the list as well
                    volList.Insert(0, new VolumeProperties());
                    List<object> volume_list = new List<object>();
                    foreach (VolumeProperties volume_item in volList)
                        volume_list.Add(volume_item);

                    dlg.ItemList = volume_list;

                    // See if there's active volume
                    if (volume != null)
                    {
                        VolumeProperties activeVolume = null;
                        // Find the one that matches the ID.
                        foreach (VolumeProperties volume_item in volList)
                        {
                            // Matching is by Id, since the passed volume is usually a different
                            // object from the freshly loaded list items.
                            if (volume_item.Id == volume.Id)
                            {
                                activeVolume = volume_item;
                                break;
                            }
                        }
                        if (activeVolume != null)
                            dlg.SelectedItem = activeVolume;
                    }

                    // RightToLeftLayout only mirrors the dialog when RightToLeft is Yes, so the
                    // main form's RightToLeft setting decides the layout.
                    dlg.RightToLeftLayout = true;
                    dlg.RightToLeft = BPManager.Instance.MainForm.RightToLeft;

                    if (dlg.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
                    {
                        // May return null if the dialog closes with OK but nothing selected;
                        // Cancel returns the caller's volume unchanged.
                        return dlg.SelectedItem as VolumeProperties;
                    }
                }
            }
            return volume;
        }
        /// <summary>
        /// Shows a UI dialog that allows the user to browse for a folder.
        /// </summary>
        /// <param name="factory">The factory to create an instance of an <see cref="IRepositoryInfoProvider"/>.</param>
        /// <param name="info">The connection information for the <see cref="IRepositoryInfoProvider"/>.</param>
        /// <returns>The path to the selected folder.</returns>
        public static string BrowseForFolder(IConnectionFactory factory, ConnectionInfo info)
        {
            return BrowseForFolder(factory, info, String.Empty, BPManager.Instance.MainForm);
        }

        /// <summary>
        /// Shows the repository's folder browser over the main window; a cancelled browse returns
        /// the current path.
        /// </summary>
        public static string BrowseForFolder(IConnectionFactory factory, ConnectionInfo info, string currentPath)
        {
            return BrowseForFolder(factory, info, currentPath, BPManager.Instance.MainForm);
        }

        /// <summary>
        /// Shows the repository's folder browser over the owner window; a cancelled browse returns
        /// the current path.
        /// </summary>
        public static string BrowseForFolder(IConnectionFactory factory, ConnectionInfo info, string currentPath, IWin32Window owner)
        {
            using (IRepositoryInfoProvider provider = factory.CreateRepositoryInformationProvider(info))
            {
                // An empty or null result means the user cancelled, and the current path is returned.
                string strFolder = provider.BrowseForFolder(owner);
                if (String.IsNullOrEmpty(strFolder))
                {
                    return currentPath ?? String.Empty;
                }

                // Fixup the folder string.
                // ObnevioDestinationProcess: the strFolder will look something like this:
                // "L:\Obnevio Documents\BatchProcessor Documents"
                // we only need on the relative path, not the volume at the beginning.
                int first = strFolder.IndexOf(Resources.FolderPathSeparator);
                // Keeps the text from the first separator onward, so the leading volume name is
                // dropped; with no separator, or one at position 0, the path is left unchanged.
                if (first > 0)
                    strFolder = strFolder.Remove(0, first);

                return strFolder;
            }
        }
        /// <summary>
        /// Shows a UI dialog that allows the user to configure a <see cref="ConnectionProfile"/>.
        /// </summary>
        /// <returns>A new connection profile.</returns>
        public static ConnectionProfile PromptForConnectionProfile()
        {
            using (Obnevio.BatchProcessor.UI.ConnectionProfileTypeEditorDlg dlg = new Obnevio.BatchProcessor.UI.ConnectionProfileTypeEditorDlg())
            {
                // Cancel and an empty profile both end up in the exception below; callers must
                // catch it to treat that as a cancel.
                if (dlg.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
                    if (!dlg.Profile.IsEmpty())
                        return dlg.Profile;
            }

            throw ER.NewInvalidOperationException(ER.ConnectionProfileCancelledByUser);
        }

        /// <summary>
        /// Shows a UI dialog that allows the user to change the selected template.
        /// </summary>
        /// <param name="factory">The factory to create an instance of an <see cref="IRepositoryInfoProvider"/>.</param>
        /// <param name="info">The connection information for the <see cref="IRepositoryInfoProvider"/>.</param>
        /// <param name="fields">The fields that should be affected by the change.</param>
        public static bool ChangeTemplate(IConnectionFactory factory, ConnectionInfo info, BPFields fields)
        {
            if (fields == null)
                throw new ArgumentNullException("fields");

            using (Obnevio.UI.ChooseItemDialog dlg = new Obnevio.UI.ChooseItemDialog())
            {
                using (IRepositoryInfoProvider provider = factory.CreateRepositoryInformationProvider(info))
                {
                    // Determine the template
                    List<object> item_list = new List<object>();
                    foreach (TemplateProperties search_item in provider.Templates)
                    {
                        item_list.Add(search_item);
                    }
                    dlg.ItemList = item_list;

                    // Only a template with a name is preselected.
                    if (fields.Template != null)
                    {
                        if (!String.IsNullOrEmpty(fields.Template.Name))
                        {
                            dlg.SelectedItem = fields.Template;
                        }
                    }

                    if (dlg.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
                    {
                        // Fix the fields
                        TemplateProperties selected_template = dlg.SelectedItem as TemplateProperties;
                        // The selection from the list is replaced by the fully loaded template
                        // before it is stored in fields.
                        fields.Template = provider.RetrieveFullTemplate(selected_template, true, true, null);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Retrieves a list of available volumes. 
        /// </summary>
        /// <param name="factory">The factory to create an instance of an
        /// <see cref="IRepositoryInfoProvider"/>. This object is responsible for
        /// connecting to Obnevio Server to retrieve the volume.</param>
        /// <param name="info">The connection information for the
        /// <see cref="IRepositoryInfoProvider"/>.</param>
        /// <returns>A list of available volumes.</returns>
        public static IList<VolumeProperties> GetVolumes(IConnectionFactory factory, ConnectionInfo info)
        {
            // The provider is created with the given connection info.
            using (IRepositoryInfoProvider provider = factory.CreateRepositoryInformationProvider(info))
            {
                return new List<VolumeProperties>(provider.Volumes);
            }
        }

        /// <summary>
        /// Retrieves a list of all the available tags in the repository. 
        /// </summary>
        /// <param name="factory">The factory to create an instance of an
        /// <see cref="IRepositoryInfoProvider"/>.</param>
        /// <param name="info">The connection information for the
        /// <see cref="IRepositoryInfoProvider"/>.</param>
        /// <returns>A list of available tags.</returns>
        public static IList<TagProperties> GetAllTags(IConnectionFactory factory, ConnectionInfo info)
        {
            // Fall back to the connection of the active document class
            if (factory == null || info == null)
            {
                // The fallback fills only the missing argument; with no active document class
                // found, a null factory throws NullReferenceException below.
                IObnevioDocumentClass obnevioActiveDocument =
                    BPManager.Instance.FindDocumentClass() as IObnevioDocumentClass;

                if (obnevioActiveDocument != null)
                {
                    if (factory == null)
                        factory = obnevioActiveDocument.ConnectionFactory;
                    if (info == null)
                        info = obnevioActiveDocument.ConnectionInfo;
                }
            }

            using (IRepositoryInfoProvider provider = factory.CreateRepositoryInformationProvider(info))
            {
                return new List<TagProperties>(provider.Tags);
            }
        }
    }



}
