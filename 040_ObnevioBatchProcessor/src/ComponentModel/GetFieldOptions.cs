using System;



namespace Obnevio.BatchProcessor.ComponentModel
{
	/// <summary>
	/// Additional options that further refine what the ID2DDocument.GetFieldNames does. 
	/// </summary>
	/// <remarks>
	/// <para>
	/// In addition to option flags that belong to GetFullFieldListFlags, this enum
	/// also has some flags to tell ID2DDocument to exclude certain things 
	/// from the list. Normally, ID2DDocument.GetFieldNames will include
	/// template/independent fields. This enum lets you filter on these
	/// categories and ID2DDocument.GetFieldNamesEx will be able to accept and
	/// interpret GetFullFieldListFlags and GetFieldOptions to determin what
	/// categories to include/exclude.  </para> 
	/// <para> 
	/// There are no unifying flags category unions. For instance, there is no
	/// Global, so use Template + Independent instead. </para> 
	/// </remarks> 
	[FlagsAttribute]
    public enum GetFieldOptions
    {
        /// <summary>
        /// Include Template Fields.
        /// </summary>
        Template = 1,

        /// <summary>
        /// Include Independent fields.
        /// </summary>
        Independent = 2,

        /// <summary>
        /// Include Hidden Template Fields.
        /// </summary>
        IncludeHiddenTemplateFields = 8,

        /// <summary>
        /// Leave out fields whose values don't print as text (binary fields).
        /// </summary>
        Printable = 0x10,

        /// <summary>
        /// Fast operation for a full list.
        /// </summary>
        AllFast = 0x1000,

        /// <summary>
        /// Default field options.
        /// </summary>
        Default = Template | Independent | IncludeHiddenTemplateFields,  // 1 + 2 + 8

        // Names the QuickFields callers give these sets.
        IndependentAndTemplate = Template | Independent,
        All = Default,
        /// <summary>
        /// Every repository field: these fields hold no built-in (program) fields.
        /// </summary>
        NoBuiltIn = Default,
        /// <summary>
        /// The fields that may be filled and printed: no hidden template fields, no binary fields.
        /// </summary>
        UsablePrintableNotHidden = Template | Independent | Printable,
    }
}
