using System;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents the metadata pages.
    /// </summary>
    [Flags]
    public enum ObnevioMetadataPages //published enum
    {
        /// <summary>
        /// General page.
        /// </summary>
        PAGE_GENERAL = 0x1,
        /// <summary>
        /// Template fields page.
        /// </summary>
        PAGE_TEMPLATEFIELDS = 0x2,
        /// <summary>
        /// Attachments page.
        /// </summary>
        PAGE_ATTACHMENTS = 0x4,
        /// <summary>
        /// Distributes page.
        /// </summary>
        PAGE_DISTRIBUTES = 0x8,
        /// <summary>
        /// Tags page.
        /// </summary>
        PAGE_TAGS = 0x10,
        /// <summary>
        /// Links page.
        /// </summary>
        PAGE_LINKS = 0x20,
        /// <summary>
        /// Link group page.
        /// </summary>
        PAGE_LINKGRP = 0x40,
        /// <summary>
        /// Version history page.
        /// </summary>
        PAGE_VERHISTORY = 0x80,
        /// <summary>
        /// Version details page.
        /// </summary>
        PAGE_VERDETAILS = 0x100,
        /// <summary>
        /// Signatures page.
        /// </summary>
        PAGE_SIGNATURES = 0x200,
        /// <summary>
        /// Signing page.
        /// </summary>
        PAGE_SIGNING = 0x400,
        /// <summary>
        /// Signature details page.
        /// </summary>
        PAGE_SIGDETAILS = 0x800,
        /// <summary>
        /// Document name page.
        /// </summary>
        PAGE_DOCUMENTNAME = 0x1000,
        // Names the metadata UI uses for the same pages.
        GENERAL = PAGE_GENERAL,
        TEMPLATEFIELDS = PAGE_TEMPLATEFIELDS,
        ATTACHMENTS = PAGE_ATTACHMENTS,
        DISTRIBUTES = PAGE_DISTRIBUTES,
        TAGS = PAGE_TAGS,
        LINKS = PAGE_LINKS,
        LINKGRP = PAGE_LINKGRP,
        VERHISTORY = PAGE_VERHISTORY,
        VERDETAILS = PAGE_VERDETAILS,
        SIGNATURES = PAGE_SIGNATURES,
        SIGNING = PAGE_SIGNING,
        SIGDETAILS = PAGE_SIGDETAILS,
        DOCUMENTNAME = PAGE_DOCUMENTNAME,
        // Names the Office plug-in's importers use.
        General = PAGE_GENERAL,
        Fields = PAGE_TEMPLATEFIELDS,
        Tags = PAGE_TAGS,
        Distribution = PAGE_DISTRIBUTES,
        Signature = PAGE_SIGNING,
        /// <summary>
        /// The e-mail page of a message.
        /// </summary>
        MailItem = 0x2000,
        /// <summary>
        /// The security (classification) level page.
        /// </summary>
        ClassificationLevel = 0x4000
    } //ObnevioMetadataPages
} //Obnevio.Metadata.ComponentModel
