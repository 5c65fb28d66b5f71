using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI;
using Obnevio.Metadata.UI.EditPanel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represent the metadata editor control used in a property grid.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class is used by the <see cref="MetadataControl"/>. It allows the control to create the Property
    /// grid and define how the properties behave.
    /// </para>
    /// <para>
    /// It is also a designer type that is used by the <see cref="MetadataPropertyDesigner"/>. It allows the <see cref="MetadataPropertyDesigner"/>
    /// to create the control that is used for the property grid and define all its behavior.
    /// </para>
    /// </remarks>
    [System.CLSCompliant(false)]
    [Designer(typeof(MetadataPropertyDesigner))]
    public class MetadataProperty
    {
        /// <summary>
        /// Gets or sets the document name for this metadata property.
        /// </summary>
        [EditControl(typeof(DocumentNameControl),
           Location = EditPanelLocation.Header)]
        [EditPanelDisplayOptions]
        [EditPanelMetadataPage(ObnevioMetadataPage.DOCUMENTNAME)]
        public string DocumentName { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioGeneral"/> value.
        /// </summary>
        [SRCategory("Category_General")]
        [EditControl(typeof(GeneralInfoEditControl),
           typeof(DocumentNameControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D)]
        [EditPanelMetadataPage(ObnevioMetadataPage.GENERAL)]
        public ObnevioGeneral General { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioTemplateField"/> value.
        /// </summary>
        [SRCategory("Category_Fields")]
        [EditControl(typeof(FieldsEditControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D, Scrollable = true)]
        [EditPanelMetadataPage(ObnevioMetadataPage.TEMPLATEFIELDS)]
        public ObnevioTemplateField TemplateFields { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioTag"/> value.
        /// </summary>
        [SRCategory("Category_Tags")]
        [EditControl(typeof(TagsEditControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D)]
        [EditPanelMetadataPage(ObnevioMetadataPage.TAGS)]
        public ICollection<ObnevioTag> Tags { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioMailItem"/> value.
        /// </summary>
        [SRCategory("Category_Attachments")]
        [EditControl(typeof(AttachmentsEditControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D)]
        [EditPanelInstructions("AttachmentsInstructions")]
        [EditPanelMetadataPage(ObnevioMetadataPage.ATTACHMENTS)]
        public ObnevioMailItem MailItem { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioDistribution"/> value.
        /// </summary>
        [SRCategory("Category_Distribution")]
        [EditControl(typeof(DistributionListEditControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D)]
        [EditPanelMetadataPage(ObnevioMetadataPage.DISTRIBUTES)]
        public ObnevioDistribution Distribution { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioVersion"/> value.
        /// </summary>
        [SRCategory("Category_Versions")]
        [EditControl(typeof(VersionEditControl), typeof(FieldsEditControl), typeof(SignaturesEditControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D)]
        [EditPanelInstructions("VersionInstructions")]
        [EditPanelMetadataPage(ObnevioMetadataPage.VERHISTORY)]
        public ObnevioVersion Version { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioVersionInfo"/> value.
        /// </summary>
        [SRCategory("Category_VersionInfo")]
        [EditControl(typeof(VersionDetailEditControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D)]
        [EditPanelMetadataPage(ObnevioMetadataPage.VERDETAILS)]
        public ObnevioVersionInfo VersionInfo { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioLinks"/> value.
        /// </summary>
        [SRCategory("Category_Links")]
        [EditControl(typeof(LinkGroupEditControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D)]
        [EditPanelMetadataPage(ObnevioMetadataPage.LINKS)]
        public ObnevioLinks LinkGroup { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioSignatures"/> value.
        /// </summary>
        [SRCategory("Category_Signatures")]
        [EditControl(typeof(SignaturesEditControl), typeof(VersionEditControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D)]
        [EditPanelMetadataPage(ObnevioMetadataPage.SIGNATURES)]
        public ObnevioSignatures Signatures { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioSigDetails"/> value.
        /// </summary>
        [SRCategory("Category_SigDetails")]
        [EditControl(typeof(SignatureDetailsControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D)]
        [EditPanelMetadataPage(ObnevioMetadataPage.SIGDETAILS)]
        public ObnevioSigDetails SignatureDetails { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ObnevioSignature"/> value.
        /// </summary>
        [SRCategory("Category_Certificates")]
        [EditControl(typeof(SigningEditControl))]
        [EditPanelDisplayOptions(BorderStyle = BorderStyle.Fixed3D)]
        [EditPanelMetadataPage(ObnevioMetadataPage.SIGNING)]
        public ObnevioSignature Signature { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataProperty"/> class.
        /// </summary>
        public MetadataProperty()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataProperty"/> class.
        /// </summary>
        /// <param name="other"></param>
        public MetadataProperty(MetadataProperty other)
        {
            // Copies every property by assignment. A property added to this class needs a line
            // here too, or copies leave it at its default. Passing null throws
            // NullReferenceException here, because other is dereferenced without a check.
            DocumentName = other.DocumentName;
            General = other.General;
            TemplateFields = other.TemplateFields;
            // Tags is an interface-typed collection, so the copy and the source share one
            // collection instance. Adding or removing a tag through either one is seen by both.
            Tags = other.Tags;
            MailItem = other.MailItem;
            Distribution = other.Distribution;
            Version = other.Version;
            VersionInfo = other.VersionInfo;
            // LinkGroup is the property tied to the LINKS page. No property here carries LINKGRP,
            // although the designer accepts that page and gives it the same help topic.
            LinkGroup = other.LinkGroup;
            Signatures = other.Signatures;
            SignatureDetails = other.SignatureDetails;
            // Signature and Signatures are separate properties: Signature is bound to the SIGNING
            // page and Signatures to the SIGNATURES page.
            Signature = other.Signature;
        }
    }
}
