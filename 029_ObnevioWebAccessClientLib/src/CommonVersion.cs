namespace Obnevio.WebAccess.ClientLib
{
    /// <summary>
    /// Format of the Field.
    /// </summary>
    public enum CommonFieldFormat
    {
        /// <summary>
        /// None.
        /// </summary>
        None,

        /// <summary>
        /// Uses the format specified by the Obnevio Server.
        /// </summary>
        Custom,

        /// <summary>
        /// Uses the “Short Date” format recognized by the Obnevio Render Server.
        /// </summary>
        ShortDate,

        /// <summary>
        /// Uses the “Long Date” format recognized by the Obnevio Render Server.
        /// </summary>
        LongDate,

        /// <summary>
        /// Uses the “Short DateTime” format recognized by the Obnevio Render Server.
        /// </summary>
        ShortDateTime,

        /// <summary>
        /// Uses the “Long DateTime” format recognized by the Obnevio Render Server.
        /// </summary>
        LongDateTime,

        /// <summary>
        /// Uses the “Short Time” format recognized by the Obnevio Render Server.
        /// </summary>
        ShortTime,

        /// <summary>
        /// Uses the “Long Time” format recognized by the Obnevio Render Server.
        /// </summary>
        LongTime,

        /// <summary>
        /// Uses the “General Number” format recognized by the Obnevio Render Server.
        /// </summary>
        GeneralNumeric,

        /// <summary>
        /// Uses the “Currency” format recognized by the Obnevio Render Server.
        /// </summary>
        Currency,

        /// <summary>
        /// Uses the “Percent” format recognized by the Obnevio Render Server.
        /// </summary>
        Percent,

        /// <summary>
        /// Uses the “Scientific” format recognized by the Obnevio Render Server.
        /// </summary>
        Scientific
    }

    /// <summary>
    /// The security levels applied on the fields of the template.
    /// </summary>
    [System.Flags]
    public enum CommonFieldSecurities
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// The field can be read by this user.
        /// </summary>
        Read = 0x01,

        /// <summary>
        /// The field can be created by this user.
        /// </summary>
        Create = 0x02,

        /// <summary>
        /// The field can be edited by this user.
        /// </summary>
        Edit = 0x04
    }

    /// <summary>
    /// The change details to the version.
    /// </summary>
    [System.Flags]
    public enum CommonVersionChanges
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Indicates that the fields are changed.
        /// </summary>
        Fields = 0x01,

        /// <summary>
        /// Indicates that the templates are changed.
        /// </summary>
        Templates = 0x02,

        /// <summary>
        /// Indicates that the electronic file is changed.
        /// </summary>
        ElectFile = 0x04,

        /// <summary>
        /// Indicates that the page is changed.
        /// </summary>
        Page = 0x08,

        /// <summary>
        /// Indicates that the text is changed.
        /// </summary>
        Text = 0x10,

        /// <summary>
        /// Indicates that the image is changed.
        /// </summary>
        Image = 0x20,

        /// <summary>
        /// Indicates that the annotation is changed.
        /// </summary>
        Annotation = 0x40
    }
}
