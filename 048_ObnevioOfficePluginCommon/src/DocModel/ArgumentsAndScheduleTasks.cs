/*
 * Carries the data passed between the document model's save, save-as, version, check-in and close
 * operations, plus scheduled tasks built from web service query strings. The save-as argument
 * types turn their fields into a CommonEntry and into create options for the connector, and the
 * link group variant adds link fields on top of the base entry. ScheduleTask pairs a task type
 * with an untyped argument that is dropped whenever the type changes. The FromWebArgument
 * factories read the query keys they recognize and leave every other parameter at its constructor
 * default. The check-in factory always returns new-version parameters flagged for check-in.
 */
using System;
using System.IO;
using Obnevio.OfficePlugin.Base;
using Obnevio.WebAccess.ClientLib;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common.CustomProperty;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    #region Arguments
    public sealed class ReloadContentArgs : EventArgs
    {
        public string FilePath { get; set; }
    }

    public sealed class SaveArgs
    {
        public string LocalPath { get; set; }

        public string TextLocalPath { get; set; }

        public bool ExtractText { get; set; }

        public bool SupportCancel { get; set; }

        public string Extension { get; set; }

        public CommonMetadataValue Metadata { get; set; }
    }

    public sealed class DocProperties
    {
        public bool IsModified { get; set; }

        public string Extension { get; set; }

        public string MimeType { get; set; }

        public int ClassificationLevel { get; set; }
    }

    public class SaveAsDocumentArgs
    {
        /// <summary>
        /// Get-only and created with the object, so it is never null; callers fill in its fields
        /// rather than replacing it.
        /// </summary>
        public DocProperties Properties { get; } = new DocProperties();

        public ICustomPropertyContext CustomPropertyContext { get; set; }

        public bool ShouldDisposeConnectionOnError { get; set; }

        public IOPConnector Connection { get; set; }

        public string Name { get; set; }

        public string Volume { get; set; }

        public string Parent { get; set; }

        public bool AutoRename { get; set; }

        public string LocalPath { get; set; }

        public string TextPath { get; set; }

        public int LinkGroupId { get; set; }

        public CommonMetadataValue MetadataValue { get; set; }

        public CommonDocumentSignature DocSig { get; set; }

        /// <summary>
        /// Matches by case-sensitive substring, so an extension of ".pdf" counts as a PDF copy
        /// while ".PDF" does not; a null extension is treated as empty and gives false.
        /// </summary>
        public bool IsPDFCopy()
        {
            return (this.Properties.Extension ?? string.Empty).Contains("pdf");
        }

        /// <summary>
        /// Builds a document entry from the target name, volume and parent path, plus the
        /// extension, MIME type and classification level held in Properties. Volume and parent are
        /// new objects carrying only their name or path, and LinkGroupId is not copied here.
        /// </summary>
        public virtual CommonEntry GetNewEntry()
        {
            CommonEntry newEntry = new CommonEntry()
            {
                EntryType = CommonEntryType.kCETDocument,
                Name = this.Name,
                Volume = new CommonVolume() { Name = this.Volume },
                Parent = new CommonEntry() { Path = this.Parent },
                Extension = this.Properties.Extension,
                MimeType = this.Properties.MimeType,
                ClassificationLevel = this.Properties.ClassificationLevel
            };

            return newEntry;
        }

        /// <summary>
        /// Starts from the default create options and adds the flag that deletes the source when
        /// capturing as a virtual PDF, but only for a PDF copy and only when the connector options
        /// do not ask to keep the PDF file.
        /// </summary>
        public CommonCreateEntryOptions GetCreateEntryOption(OPConnectorOptions options)
        {
            CommonCreateEntryOptions opt = CommonCreateEntryOptions.DefaultOptions;
            if (IsPDFCopy() && !options.KeepPDFFile)
            {
                opt |= CommonCreateEntryOptions.DeleteSourceWhenCaptureAsVirtualPdf;
            }

            return opt;
        }

    }

    public sealed class SaveAsLinkGroupArgs : SaveAsDocumentArgs
    {
        public string NewLinkComment { get; set; }

        /// <summary>
        /// Extends the base entry with the link group id and the comment for the new link, so both
        /// save-as paths share the same name, location and property fields.
        /// </summary>
        public override CommonEntry GetNewEntry()
        {
            CommonEntry newEntry = base.GetNewEntry();
            newEntry.LinkGroupId = this.LinkGroupId;
            newEntry.LinkGroupComment = this.NewLinkComment;

            return newEntry;
        }
    }

    public sealed class SaveAsVersionArgs
    {
        public string Comment { get; set; }

        public string Label { get; set; }

        public bool CanEditLabel { get; set; }

        public string LocalPath { get; set; }

        public string TextPath { get; set; }

        public bool HasChanges { get; set; }

        public bool ExtractText { get; set; }

        /// <summary>
        /// Whether checkin the document or just save a new version without checkin
        /// </summary>
        public bool IsCheckIn { get; set; }

        public bool DontCheckIn { get; set; }

        public string Extension { get; set; }

        public CommonMetadataValue Metadata { get; set; }

        public ICustomPropertyContext CustomPropertyContext { get; set; }
    }

    public sealed class SupportedCloseOptions
    {
        public bool HasChanges { get; set; }

        /// <summary>
        /// True if can automatically checkin the document on Close()
        /// </summary>
        public bool CheckInOnClose { get; set; }
    }

    public sealed class SupportedOperationOptions
    {
        public Base.OperationType[] AllOperations { get; set; }

        public int Default { get; set; }
    }
    #endregion

    #region ScheduleTask
    public class ScheduleTask
    {
        private ScheduleTaskType op;
        /// <summary>
        /// Changing to a different type clears Argument before storing the new type, so a caller
        /// must set Type first and Argument after it; assigning the same type again keeps the
        /// existing argument.
        /// </summary>
        public ScheduleTaskType Type
        {
            get
            {
                return this.op;
            }
            set
            {
                if (value != this.op)
                {
                    Argument = null;
                    this.op = value;
                }
            }
        }

        public object Argument { get; set; }
    }

    public class SaveTaskParameters
    {
        public string SaveFileName { get; set; }
        public string Extension { get; set; }

        public CommonMetadataValue Metadata { get; set; }
    }

    public class NewVersionTaskParameters
    {
        /// <summary>
        /// The defaults show the check-in dialog, use no specified comment and leave every other
        /// flag off; FromWebArgument relies on these values for keys that are absent.
        /// </summary>
        public NewVersionTaskParameters()
        {
            this.ShowCheckinDialog = true;
            this.UseSpecifiedComment = false;
            this.VersionComment = string.Empty;
            this.IgnoreChangeFlag = false;
            this.ForCheckIn = false;
            this.NoChanges = false;
            this.DontCheckIn = false;
        }

        public string SaveFileName { get; set; }

        public string Extension { get; set; }

        public bool DontCheckIn { get; set; }

        public bool ShowCheckinDialog { get; set; }

        public bool UseSpecifiedComment { get; set; }

        public string VersionComment { get; set; }

        public bool IgnoreChangeFlag { get; set; }

        public bool NoChanges { get; set; }

        public bool ForCheckIn { get; set; }

        public CommonMetadataValue Metadata { get; set; }

        /// <summary>
        /// With no query dictionary the defaults are returned unchanged. The presence of a
        /// versioncomment key alone turns on UseSpecifiedComment, even when its value is empty. A
        /// showcheckindialog key overrides the dialog default through
        /// WebServiceArguments.ToBoolean.
        /// </summary>
        public static NewVersionTaskParameters FromWebArgument(WebServiceArguments argument)
        {
            if (argument.Queries == null)
            {
                return new NewVersionTaskParameters();
            }

            var result = new NewVersionTaskParameters();
            string value;
            if (argument.Queries.TryGetValue("versioncomment", out value))
            {
                result.UseSpecifiedComment = true;
                result.VersionComment = value;
            }

            if (argument.Queries.TryGetValue("showcheckindialog", out value))
            {
                result.ShowCheckinDialog = WebServiceArguments.ToBoolean(value);
            }

            return result;
        }
    }

    public class UndoCheckoutParameters
    {
        public bool Silent { get; set; }

        public bool? CloseDocument { get; set; }

        public bool? DeleteLocalCopy { get; set; }
    }

    public class CheckInTaskParameters
    {
        public CheckInTaskParameters()
        {
            this.OpType = default(Base.OperationType);
            this.NewVersion = null;
            this.IsOtherCopy = false;
        }

        public bool IsOtherCopy { get; set; }

        public NewVersionTaskParameters NewVersion { get; set; }

        public Base.OperationType OpType { get; set; }

        public bool? CloseDocument { get; set; }

        public bool? DeleteLocalCopy { get; set; }

        /// <summary>
        /// Maps the edoccheckinoption value, compared case-insensitively, onto an operation type:
        /// for example "Overwrite" yields OP_InPlace and "newlink" yields OP_CheckinKeepCheckout.
        /// An unrecognized or missing value leaves OpType at its default. The new-version
        /// parameters are read from the same query string and then marked ForCheckIn.
        /// </summary>
        public static CheckInTaskParameters FromWebArgument(WebServiceArguments argument)
        {
            if (argument.Queries == null)
            {
                // Without queries the result still gets new-version parameters marked ForCheckIn,
                // matching what the query path produces.
                return new CheckInTaskParameters() { NewVersion = new NewVersionTaskParameters() { ForCheckIn = true } };
            }

            var result = new CheckInTaskParameters();
            string value;
            if (argument.Queries.TryGetValue("edoccheckinoption", out value))
            {
                if (string.Compare(value, "newlink", true) == 0)
                {
                    result.OpType = Base.OperationType.OP_CheckinKeepCheckout;
                }

                if (string.Compare(value, "checkin", true) == 0)
                {
                    result.OpType = Base.OperationType.OP_CheckoutCheckin;
                }

                if (string.Compare(value, "newdocument", true) == 0)
                {
                    result.OpType = Base.OperationType.OP_SameObject;
                }

                if (string.Compare(value, "overwrite", true) == 0)
                {
                    result.OpType = Base.OperationType.OP_InPlace;
                }
            }

            result.NewVersion = NewVersionTaskParameters.FromWebArgument(argument);
            result.NewVersion.ForCheckIn = true;

            return result;
        }
    }
    #endregion
}
