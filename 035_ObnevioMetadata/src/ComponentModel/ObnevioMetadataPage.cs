namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents a metadata page within this fields pro extension.  Once this value is known, we should
    /// attach this value to the EntryData.DataDictionary so that other assemblies can better identify the
    /// metadata page that the user is in.
    /// </summary>
    public enum ObnevioMetadataPage
    {
        /// <summary>
        /// Unkown default value.
        /// </summary>
        UNKNOWN = -1,
        /// <summary>
        /// A document name property page.
        /// </summary>
        [MetadataPageRank(0)]
        DOCUMENTNAME = 0,
        /// <summary>
        /// A general property page.
        /// </summary>
        [SRDisplayName("Category_General")]
        [MetadataPageRank(1)]
        GENERAL,
        /// <summary>
        /// A template metadata page containing user defined fields.
        /// </summary>
        [SRDisplayName("Category_Fields")]
        [MetadataPageRank(2)]
        TEMPLATEFIELDS,
        /// <summary>
        /// A tag page that's extracted from the metadata editor.
        /// </summary>
        [SRDisplayName("Category_Tags")]
        [MetadataPageRank(5)]
        TAGS,
        /// <summary>
        /// An attachments page that is extracted from the metadata editor.
        /// </summary>
        [SRDisplayName("Category_Attachments")]
        [MetadataPageRank(3)]
        ATTACHMENTS,
        /// <summary>
        /// A Distribution page that is extracted from the metadata editor.
        /// </summary>
        [SRDisplayName("Category_Distribution")]
        [MetadataPageRank(4)]
        DISTRIBUTES,
        /// <summary>
        /// A links page that is extracted from the metadata editor.
        /// </summary>
        [SRDisplayName("Category_Links")]
        [MetadataPageRank(6)]
        LINKS,
        /// <summary>
        /// A link group page that is extracted from the metadata editor.
        /// </summary>
        [SRDisplayName("Category_Links")]
        [MetadataPageRank(6)]
        LINKGRP,
        // Names LinkGroupEditControl uses for the two link pages.
        Links = LINKS,
        LinkGroup = LINKGRP,
        /// <summary>
        /// A version history page that is extracted from the metadata editor.
        /// </summary>
        [SRDisplayName("Category_Versions")]
        [MetadataPageRank(6)]
        VERHISTORY,
        /// <summary>
        /// A version info page that is extracted from the metadata editor.
        /// </summary>
        [SRDisplayName("Category_VersionInfo")]
        [MetadataPageRank(6)]
        VERDETAILS,
        /// <summary>
        /// A signature list page that is extracted from the metadata editor.
        /// </summary>
        [SRDisplayName("Category_Signatures")]
        [MetadataPageRank(7)]
        SIGNATURES,
        /// <summary>
        /// A certificate listing page that is extracted from the metadata editor.
        /// </summary>
        [SRDisplayName("Category_Certificates")]
        [MetadataPageRank(7)]
        SIGNING,
        /// <summary>
        /// A signature details page that is extracted from the metadata editor.
        /// </summary>
        [SRDisplayName("Category_SigDetails")]
        [MetadataPageRank(7)]
        SIGDETAILS
    }
}
