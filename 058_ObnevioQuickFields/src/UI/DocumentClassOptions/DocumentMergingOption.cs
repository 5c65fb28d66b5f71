/*
 * Supplies the document merging entry in the document class options list. The constructor sets its
 * name, instructions and image from resources. GetSummary turns the class's sending, page and
 * metadata update settings into text blocks, each with a flag for whether it wraps. The edit
 * control measures and draws those blocks, or only DisplayName when summaries are turned off.
 * CreateControl gives the dialog an editor for these settings.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>
    /// The options that relate to the document merging the QF document class instance
    /// </summary>
    class DocumentMergingOption : DocumentClassOption
    {
        /// <summary>
        /// DisplayName set here is the single line the edit control shows when summaries are
        /// hidden, so it should stay short enough for one unwrapped line.
        /// </summary>
        public DocumentMergingOption()
        {
            DisplayName = Resources.DocumentMergingTitle;
            Instructions = Resources.DocumentMergingInstructions;
            SetImage(Resources.DocumentMerging);
        }

        /// <summary>
        /// Maps each field overwrite action to its localized label. Any value not listed returns an
        /// empty string, which GetSummary lowercases and formats into its sentence without failing.
        /// </summary>
        public static string GetFieldMergeActionDisplayName(MetadataUpdateOptions.FieldOverwriteOptions action)
        {
            switch (action)
            {
                case MetadataUpdateOptions.FieldOverwriteOptions.Overwrite:
                    return Resources.DocumentMerging_Overwrite;
                case MetadataUpdateOptions.FieldOverwriteOptions.OverwriteIfNotEmpty:
                    return Resources.DocumentMerging_OverwriteIfNotEmpty;
                case MetadataUpdateOptions.FieldOverwriteOptions.Existing:
                    return Resources.DocumentMerging_Existing;
                case MetadataUpdateOptions.FieldOverwriteOptions.ExistingIfNotEmpty:
                    return Resources.DocumentMerging_ExistingIfNotEmpty;
                case MetadataUpdateOptions.FieldOverwriteOptions.AppendMultivalue:
                    return Resources.DocumentMerging_MVAppend;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The blocks array and the wrapText array must always have the same length, because the
        /// edit control indexes both with the same counter. Adding a block means growing both
        /// arrays.
        /// </summary>
        public override string[] GetSummary(QF8DocumentClass docClass, out bool[] wrapText)
        {
            string[] blocks;

            // When existing documents are not replaced, the summary is a single sentence and none
            // of the page or field settings below are described.
            if (!docClass.SendingDocumentOptions.ReplaceExisting)
            {
                blocks = new string[1];

                // A null Link selects the plain new-document sentence. Otherwise the link's
                // TargetName is placed into the format string.
                if (docClass.SendingDocumentOptions.Link != null)
                {
                    blocks[0] = string.Format(Resources.DocClassSummary_NewDocAndLink, docClass.SendingDocumentOptions.Link.TargetName);
                }
                else
                {
                    blocks[0] = Resources.DocClassSummary_NewDoc;
                }

                // The single new-document sentence may be long, so it is measured with word wrap.
                wrapText = new bool[] { true };
            }
            else
            {
                // Exceptions in either the single-value or the multi-value dictionary add a
                // seventh block.
                bool hasExceptions = docClass.MetadataUpdateOptions.FieldExceptions.Count > 0
                    || docClass.MetadataUpdateOptions.MultiValueFieldExceptions.Count > 0;

                // Without exceptions the six blocks are merge, pages, template, independent
                // fields, single fields and multi fields. Exceptions append one more block after
                // the multi fields block.
                blocks = new string[hasExceptions ? 7 : 6];
                int blockIndex = 0;

                blocks[blockIndex++] = Resources.DocClassSummary_Merge;

                // Pages
                if (docClass.UpdatePageOptions.StorePages)
                {
                    // Text/Image Pages
                    string pageType = docClass.UpdatePageOptions.StorePageImage
                        ? docClass.UpdatePageOptions.StorePageText
                            ? Resources.DocClassSummary_MergePage_Both
                            : Resources.DocClassSummary_MergePage_Image
                        : Resources.DocClassSummary_MergePage_Text;
                    // The page type above reads as text whenever images are not stored, whatever
                    // StorePageText holds. The merge action likewise falls back to Replace for any
                    // value other than Append or Prepend.
                    string mergeAction = docClass.UpdatePageOptions.PagesMergeAction == UpdatePageOptions.MergeAction.Append
                        ? Resources.DocumentMerging_Append
                        : docClass.UpdatePageOptions.PagesMergeAction == UpdatePageOptions.MergeAction.Prepend
                            ? Resources.DocumentMerging_Prepend
                            : Resources.DocumentMerging_Replace;
                    // A null or empty PageRange is treated as all pages.
                    if (!string.IsNullOrEmpty(docClass.UpdatePageOptions.PageRange))
                    {
                        // Specific page range
                        blocks[blockIndex++] = string.Format(Resources.DocClassSummary_MergePage_Range,
                            mergeAction, docClass.UpdatePageOptions.PageRange, pageType);
                    }
                    else
                    {
                        // All pages
                        blocks[blockIndex++] = string.Format(Resources.DocClassSummary_MergePage_AllPages,
                            mergeAction, pageType);
                    }
                }
                else
                {
                    // Don't store pages
                    blocks[blockIndex++] = Resources.DocClassSummary_MergePage_NoPages;
                }

                // Template
                if (docClass.MetadataUpdateOptions.PreserveTemplate)
                {
                    // Preserve template
                    blocks[blockIndex++] = Resources.DocClassSummary_MergeTemplate_Preserve;
                }
                else
                {
                    // Switch templates
                    blocks[blockIndex++] = Resources.DocClassSummary_MergeTemplate_New;
                }

                // Independent fields
                if (docClass.MetadataUpdateOptions.AddIndependentFields)
                {
                    // Set independent fields
                    blocks[blockIndex++] = Resources.DocClassSummary_MergeTemplate_KeepFields;
                }
                else
                {
                    // Discard independent fields
                    blocks[blockIndex++] = Resources.DocClassSummary_MergeTemplate_DiscardFields;
                }

                // Fields
                string singleFieldOption = GetFieldMergeActionDisplayName(docClass.MetadataUpdateOptions.FieldOptions).ToLower();
                // The single-value field block is written in both branches, so it is always the
                // fifth block.
                blocks[blockIndex++] = string.Format(Resources.DocClassSummary_MergeFields_Single, singleFieldOption);

                // Multi value fields
                string multiFieldOption = GetFieldMergeActionDisplayName(docClass.MetadataUpdateOptions.MVFieldOptions).ToLower();
                if (hasExceptions)
                {
                    // Single-value exception names come first, then multi-value ones. A name
                    // present in both dictionaries appears twice.
                    List<string> fieldNames = new List<string>();
                    fieldNames.AddRange(docClass.MetadataUpdateOptions.FieldExceptions.Keys);
                    fieldNames.AddRange(docClass.MetadataUpdateOptions.MultiValueFieldExceptions.Keys);

                    // With exceptions, the multi-value line is followed by a separate block
                    // listing every exception name, separated by ", ".
                    blocks[blockIndex++] = string.Format(Resources.DocClassSummary_MergeFields_Multi,
                        multiFieldOption);

                    blocks[blockIndex++] = string.Format(Resources.DocClassSummary_MergeFields_WithExceptions,
                        multiFieldOption, string.Join(", ", fieldNames.ToArray()));
                }
                else
                {
                    // This else branch writes the sixth and last block, filling the six-slot
                    // array.
                    blocks[blockIndex++] = string.Format(Resources.DocClassSummary_MergeFields_Multi,
                        multiFieldOption);
                }

                // Only the first block wraps
                wrapText = hasExceptions
                    ? new bool[] { true, false, false, false, false, false, false }
                    : new bool[] { true, false, false, false, false, false };
            }

            // Each slot is filled exactly once on both paths, so no entry is left null for the
            // edit control to skip.
            return blocks;
        }

        /// <summary>
        /// A new control is created on every call, so no editor state carries over between dialog
        /// openings.
        /// </summary>
        public override IDocumentClassOptionControl CreateControl(QF8DocumentClass docClass)
        {
            return new DocumentMergingOptionControl();
        }
    }
}
