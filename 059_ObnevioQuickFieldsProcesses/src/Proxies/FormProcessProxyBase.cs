using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.QuickFields.UI;
using Obnevio.Serialization;
using Obnevio.UI.EditPanel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>A Base Class for creating an Form process in an application that implements BatchProcessor.ComponentModel</summary>
    [Designer(typeof(FormProcessDesigner), typeof(BPItemDesigner))]
    public abstract class FormProcessProxyBase : ZoneIdentificationProcessProxy, IMasterFormContainer
    {
        #region Fields
        private EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit> formAlignment;
        private MasterFormContainer formContainer;
        private bool supportsMultipleMasterForms = false;
        private ZoneCollection featurePointCollection;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FormProcessProxyBase"/> class.
        /// </summary>
        /// <param name="progId">The prog id.</param>
		public FormProcessProxyBase(string progId) : this(progId, false, true) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormProcessProxyBase"/> class.
        /// </summary>
        /// <param name="progId">The prog id.</param>
        /// <param name="supportsMultipleMasterForms">if set to <c>true</c> [supports multiple master forms].</param>
        /// <param name="initializeDefaultMasterForm">if set to <c>true</c> [initialize default master form].</param>
        public FormProcessProxyBase(string progId, bool supportsMultipleMasterForms, bool initializeDefaultMasterForm)
            : base(progId)
        {
            this.formContainer = new MasterFormContainer(this);
            if (initializeDefaultMasterForm)
            {
                this.formContainer.InitializeToDefaultMasterForm();
            }
            this.supportsMultipleMasterForms = supportsMultipleMasterForms;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the form container.
        /// </summary>
        /// <value>The form container.</value>
        [Sortable(2)]
        [SRDisplayName("MasterFormDisplayName")]
        [HREditPanelHelpItem("MasterForm_Title", "MasterForm_Text", 1)]
        [EditControl(typeof(ProcessMasterFormEditControl), false)]
        public virtual MasterFormContainer FormContainer { get { return this.formContainer; } }

        /// <summary>
        /// Gets a value indicating whether this instance supports feature points.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance supports feature points; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public virtual bool SupportsFeaturePoints
        {
            get { return false; }
        }
        /// <summary>
        /// Gets or sets the alignment.
        /// </summary>
        /// <value>The alignment.</value>
        [Sortable(20)]
        [SRDisplayName("CleanupAlignmentDisplayName")]
        [SRInstructions("CleanupAlignmentInstructions")]
        [HREditPanelHelpItem("CleanupAlignment_Lines_Title", "CleanupAlignment_Lines_Text", 1)]
        [HREditPanelHelpItem("CleanupAlignment_Text_Title", "CleanupAlignment_Text_Text", 2)]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(CleanupAlignmentWithSift), typeof(RegionEditControl), false }, false, ShowInstructions = true)]
        public virtual EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit> Alignment
        {
            get
            {
                if (this.formAlignment == null)
                {
                    this.formAlignment = new EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit>(CleanupAlignmentWithSift.Lines | CleanupAlignmentWithSift.Text, new RectangleWithUnit(ZoneExUnitEnum.UNIT_PIXELS, new Rectangle(Zones.Template.DefaultZoneLocation, Zones.Template.DefaultZoneSize)));
                }
                else if (!SupportsMultipleMasterForms)
                {
                    this.formAlignment.EnumData = new RectangleWithUnit(this.FeaturePointZones[0].UnitType, this.FeaturePointZones[0].Rectangle);
                }
                return this.formAlignment;
            }
            set
            {
                if (this.formAlignment != value)
                {
                    EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit> old = this.formAlignment;
                    this.formAlignment = value;
                    RectangleWithUnit newRectWithUnit = value.EnumData;
                    if (!this.FeaturePointZones[0].Equals(newRectWithUnit) && !this.SupportsMultipleMasterForms)
                    {
                        Rectangle old2 = this.FeaturePointZones[0].Rectangle;
                        this.FeaturePointZones[0].SetRectangle(newRectWithUnit.Rectangle, this.FeaturePointZones[0].UnitType);
                        AnnotationCollectionDesigner collectionDesigner = BPManager.Instance.AnnotationManager.GetDesigner(this.FeaturePointZones);
                        if (collectionDesigner != null) collectionDesigner.NotifyAnnotationMoved(this, this.FeaturePointZones[0], old2, newRectWithUnit.Rectangle);
                    }
                    this.SetShowFeaturePoints();
                    this.OnPropertyChanged("Alignment", old, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the identification condition.
        /// </summary>
        /// <value>The identification condition.</value>
        [Browsable(false)]
        public override CompositeConditionEx IdentificationCondition
        {
            get
            {
                return base.IdentificationCondition;
            }
            set
            {
                base.IdentificationCondition = value;
            }
        }
        /// <summary>
        /// Gets the zones published.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        protected override IList<Zone> GetZonesToPublish()
        {
            IList<Zone> zones = base.GetZonesToPublish();
            if (this.SupportsFeaturePoints)
            {
                for (int i = 0; i < this.FeaturePointZones.Count; i++) zones.Insert(i, this.FeaturePointZones[i]);
            }
            return zones;
        }
        /// <summary>
        /// Gets a value indicating whether [supports multiple master forms].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [supports multiple master forms]; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public bool SupportsMultipleMasterForms
        {
            get
            {
                return this.supportsMultipleMasterForms;
            }
        }

        MasterFormContainer IMasterFormContainer.MasterForms
        {
            get { return this.formContainer; }
        }

        /// <summary>
        /// Gets the feature point zones.
        /// </summary>
        /// <value>The feature point zones.</value>
        [Browsable(false)]
        public virtual ZoneCollection FeaturePointZones
        {
            get
            {
                if (this.featurePointCollection == null)
                {
                    this.featurePointCollection = this.CreateFeaturePointCollection();
                    this.InitializeFeaturePointZones(this.featurePointCollection);
                    this.SetShowFeaturePoints();
                }
                return this.featurePointCollection;
            }
        }

        /// <summary>
        /// Initializes the point zones.
        /// </summary>
        /// <param name="collection">The collection.</param>
        protected virtual void InitializeFeaturePointZones(ZoneCollection collection)
        {
            for (int i = 0; i < collection.Template.MinimumZones; i++)
            {
                Zone newZone = collection.CreateNewZone();
                collection.Add(newZone);
            }
        }
        /// <summary>
        /// Creates the feature point collection.
        /// </summary>
        /// <returns></returns>
        protected virtual ZoneCollection CreateFeaturePointCollection()
        {
            ZoneCollection featurePoints = this.CreateFeaturePointCollectionObject();
            featurePoints.Name = "Alignment";
            featurePoints.Visible = false;
            return featurePoints;
        }
        /// <summary>
        /// Creates the feature point collection object.
        /// </summary>
        /// <returns></returns>
        protected virtual ZoneCollection CreateFeaturePointCollectionObject()
        {
            return new ZoneCollection(this, this.CreateFeaturePointPropertiesTemplate());
        }
        /// <summary>
        /// Creates the feature point properties template.
        /// </summary>
        /// <returns></returns>
        protected virtual ZonePropertiesTemplate CreateFeaturePointPropertiesTemplate()
        {
            return new FeaturePointZoneTemplate(this.GetType().FullName);
        }

        /// <summary>
        /// Gets a list of the names of each property. This list should include all names visible to the user that are defined in GetProperty and SetProperty.
        /// Note: You can include an element named "ProcessConditionProperties" to indicate that the properties from the Condition precede the properties defined
        /// by the ISessionItemEx implementation.
        /// </summary>
        /// <returns>A List of Strings containing the names of each property.</returns>
        public override List<string> GetPropertyNames()
        {
            List<string> propertyNames = base.GetPropertyNames();
            
            propertyNames.Add("FormContainer");
            
            return propertyNames;
        }

        /// <summary>
        /// Returns the value of the specified property. Value types must match those defined by the BP SessionItem Property Values table.
        /// The Environment variable System.BP.Xml can be used to dump output to the BPProxy.xml file. This file is located in the temp folder.
        /// </summary>
        /// <param name="propertyName">The case-sensitive name of the property to retrieve. This name must match an entry that GetPropertyNames returned.</param>
        /// <returns>An object of a System.Type that is supported by the BP SessionItem Property Values Table.</returns>
        public override object GetProperty(string propertyName)
        {
            if (propertyName == "FormContainer")
            {
                return this.formContainer;
            }
            else return base.GetProperty(propertyName);
        }

        /// <summary>
        /// Sets the value for a property of a SessionItem. The Environment variable System.BP.Xml can be used to dump output to the BPProxy.xml file. This file is located in the temp folder.
        /// </summary>
        /// <param name="propertyName">The case-sensitive name of the property to set. This name must match an entry that GetPropertyNames returned.</param>
        /// <param name="value">The new value of the named property. An object that matches a System.Type supported by the BP SessionItem Property Values Table.</param>
        /// <exception cref="System.ArgumentException">Thrown if the property associated with propertyName cannot be set or the value isn't an acceptable value.</exception>
        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == "FormContainer")
            {
                if (value != this.formContainer)
                {
                    this.formContainer.Clear();
                    this.formContainer.AddRange((MasterFormContainer)value);
                }
            }
            else base.SetProperty(propertyName, value);
        }

        /// <summary>
        /// Sets the show feature points.
        /// </summary>
        protected virtual void SetShowFeaturePoints()
        {
            if (this.formAlignment != null) this.FeaturePointZones.Visible = (this.formAlignment.EnumValue & CleanupAlignmentWithSift.Sift) == CleanupAlignmentWithSift.Sift;
            else this.FeaturePointZones.Visible = false;
        }
        #endregion
        #region IO
        /// <summary>
        /// Called when [read session XML properties].
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="version">The version.</param>
        /// <param name="provider">The provider.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            this.OnReadProcessMasterForms(reader, version, provider);
        }
        /// <summary>
        /// Called when [write session XML properties].
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="provider">The provider.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            this.OnWriteProcessMasterForms(writer, provider);
        }
        /// <summary>
        /// Called when [read process master forms].
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="version">The version.</param>
        /// <param name="provider">The provider.</param>
        protected virtual void OnReadProcessMasterForms(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (!this.SupportsMultipleMasterForms)
            {
                CleanupAlignmentWithSift alignResults = reader.ReadElementContentAsEnum<CleanupAlignmentWithSift>("AlignType");
                Rectangle alignRect = reader.ReadElementContentAsRectangle("AlignRect", this.FeaturePointZones.Template.DefaultZoneRectangle);
                ZoneExUnitEnum unit;
                if (reader.Name == "Unit")
                {
                    unit = reader.ReadElementContentAsEnum<ZoneExUnitEnum>("Unit", ZoneExUnitEnum.UNIT_PIXELS);
                }
                else
                {
                    unit = ZoneExUnitEnum.UNIT_PIXELS;
                }
                EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit> alignment = new EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit>(alignResults, new RectangleWithUnit(unit, alignRect));

                this.formAlignment = alignment;

                //load only the first master into the form container for non-multi master forms
                MasterForm masterForm = null;
                if (this.formContainer.Count > 0)
                {
                    masterForm = this.formContainer[0];
                }
                else
                {
                    masterForm = new MasterForm();
                    this.formContainer.Add(masterForm);
                }
                ReadMasterForm(reader, version, provider, masterForm);
            }
        }

        /// <summary>
        /// Reads the master form.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="version">The version.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="form">The form.</param>
        protected virtual void ReadMasterForm(XmlReader reader, Version version, IServiceProvider provider, MasterForm form)
        {
            if (reader.Name == "MasterForm")
            {
                //read any attributes and update whatever the derived class has defined
                this.ReadMasterFormAttributes(reader, version, provider, form);

                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }
                reader.Read();
                form.RemoteId = 0;
                if (reader.Name == "RemoteId")
                {
                    try
                    {
                        form.RemoteId = reader.ReadElementContentAsInt();
                    }
                    catch { }
                }
                // only the extension is taken, so the image file stays in the master form folder
                string ext = Path.GetExtension(reader.ReadElementContentAsString());
                string filePath = reader.GetAttribute("FilePath");
                if (!String.IsNullOrEmpty(filePath))
                {
                    form.Filename = filePath;
                    reader.Read();
                }
                else
                {
                    //generate a filename
                    string fileName = form.Filename;
                    string oldExt = Path.GetExtension(form.Filename);
                    form.Delete();
                    if (String.IsNullOrEmpty(oldExt))
                    {
                        if (String.IsNullOrEmpty(ext))
                        {
                            ext += ".TIF";
                        }
                        fileName += ext;
                    }
                    else if (!String.Equals(oldExt, ext) && !String.IsNullOrEmpty(ext))
                    {
                        string dir = Path.GetDirectoryName(fileName);
                        string file = Path.GetFileNameWithoutExtension(fileName);
                        file += ext;
                        fileName = Path.Combine(dir, file);
                    }

                    while (File.Exists(fileName))
                        fileName = MasterForm.GenerateMasterImageFile() + ext;

                    form.Filename = fileName;
                    //write to the image file
                    reader.ReadBase64ElementToFile("Image", fileName);
                }
                //reset the local alignment zone with new defaults.
                this.SetShowFeaturePoints();
                reader.ReadEndElement();
            }
        }
        /// <summary>
        /// Reads the form attributes.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="version">The version.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="form">The form.</param>
        protected virtual void ReadMasterFormAttributes(XmlReader reader, Version version, IServiceProvider provider, MasterForm form)
        {
        }
        /// <summary>
        /// Called when [write process master forms].
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="provider">The provider.</param>
        protected virtual void OnWriteProcessMasterForms(XmlWriter writer, IServiceProvider provider)
        {
            if (!this.SupportsMultipleMasterForms)
            {
                writer.WriteElementString("AlignType", this.Alignment.EnumValue.ToString());
                writer.WriteElementString("AlignRect", this.Alignment.EnumData.Rectangle);
                writer.WriteElementString("Unit", this.Alignment.EnumData.Unit);
                MasterForm form = null;
                if (this.FormContainer.Count > 0)
                {
                    form = this.FormContainer[0];
                }
                this.WriteMasterForm(writer, provider, form);
            }
        }
        /// <summary>
        /// Writes the form.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="form">The form.</param>
        protected virtual void WriteMasterForm(XmlWriter writer, IServiceProvider provider, MasterForm form)
        {
            writer.WriteStartElement("MasterForm");

            this.WriteMasterFormAttributes(writer, provider, form);
            if (form != null)
            {
                if (provider is BPManager && ((BPManager)provider).IsRemotePublishing)
                {
                    writer.WriteElementString("RemoteId", form.RemoteId);
                }
                else
                {
                    writer.WriteElementString("RemoteId", 0);
                }
                writer.WriteElementString("Extension", Path.GetExtension(form.Filename));
                writer.WriteFileToBase64Element("Image", form.Filename, true);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the form attributes.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="form">The form.</param>
        protected virtual void WriteMasterFormAttributes(XmlWriter writer, IServiceProvider provider, MasterForm form)
        {
        }
        #endregion

        /// <summary>
        /// A ZoneEdit Template for FeaturePoints
        /// </summary>
        public class FeaturePointZoneTemplate : ZonePropertiesTemplate
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="FeaturePointZoneTemplate"/> class.
            /// </summary>
            /// <param name="settingKey">The setting key.</param>
            public FeaturePointZoneTemplate(string settingKey)
                : base(settingKey)
            {
                // Limits on edit behavior
                this.MinimumZones = 1;
                this.MaximumZones = 1;
                this.DefaultZoneName = Resources.SiftZoneName;
                this.UseUniqueZoneNames = false;

                // these values are constant and should not be changed. You will break the edit memory
                this.DefaultLineStyle = PointStyleEnum.POINT_SOLID_LINE;
                this.DefaultLineColor = Color.RoyalBlue;
                this.DefaultBoxStyle = PointStyleEnum.POINT_LINEAR_CORNERS;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="FeaturePointZoneTemplate"/> class.
            /// </summary>
            /// <param name="settingKey">The setting key.</param>
            /// <param name="minimumZones">The minimum zones.</param>
            /// <param name="maximumZones">The maximum zones.</param>
            public FeaturePointZoneTemplate(string settingKey, int minimumZones, int maximumZones)
                : base(settingKey)
            {
                // Limits on edit behavior
                this.MinimumZones = minimumZones;
                this.MaximumZones = maximumZones;
                this.DefaultZoneName = Resources.SiftZoneName;
                this.UseUniqueZoneNames = false;

                // these values are constant and should not be changed. You will break the edit memory
                this.DefaultLineStyle = PointStyleEnum.POINT_SOLID_LINE;
                this.DefaultLineColor = Color.RoyalBlue;
                this.DefaultBoxStyle = PointStyleEnum.POINT_LINEAR_CORNERS;
            }
        }
    }
}
