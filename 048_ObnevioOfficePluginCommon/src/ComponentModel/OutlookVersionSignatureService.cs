using System;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.UI;
using Obnevio.OfficePlugin.UI.Event;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// The service that provides data for version sign tab in version form.
    /// </summary>
    public class OutlookVersionSignatureService : OfficePluginVersionSignatureService
    {
        /// <summary>
        /// Occurs when version should be attached.
        /// </summary>
        public event EventHandler<AttachDocumentEventArgs> AttachDocument;

        /// <summary>
        /// Creates a new instance of <c>OutlookVersionSignatureService</c>.
        /// </summary>
        /// <param name="connector">Repository connection.</param>
        /// <param name="entryId">The id of the document that service is gettting versions and signatures.</param>
        /// <param name="versionControlled">Whether the document is version controlled.</param>
        public OutlookVersionSignatureService(IOPConnector connector, int entryId, bool versionControlled)
            : base(connector, entryId, versionControlled) { }

        /// <summary>
        /// Gets the flags that services what tabs in version form should be enabled.
        /// </summary>
        /// <returns>The flags that specifies what tabs should be enabled.</returns>
        public override VersionTabFlags GetFlags()
        {
            // Adds the attach tab on top of whatever tabs the base service enables.
            return base.GetFlags() | VersionTabFlags.AttachDocuments;
        }

        /// <summary>
        /// Called when user executes a command.
        /// </summary>
        /// <param name="versions">The versions that are affected by the command.</param>
        /// <param name="cmd">The command that is executed.</param>
        /// <returns>Whether the executed command requires continue executing of versions sign and label tabs. True if 
        /// normal commands tbat versions command tab supports needs to be executed by <c>OfficePluginVersionSignatureService</c>.
        /// </returns>
        public override bool DoCmd(ObnevioVersionInfo[] versions, ObnevioVersionCommand cmd)
        {
            // Attach commands raise AttachDocument and then still fall through to the base DoCmd,
            // whose result is returned.
            if (cmd == ObnevioVersionCommand.AttachPrefferedVersion
                || cmd == ObnevioVersionCommand.AttachCurrentVersion)
            {
                // With no versions selected, or with no subscriber, false is returned without
                // calling the base.
                if (versions.Length == 0)
                    return false;

                if (AttachDocument == null)
                    return false;

                // One attachment is built per selected version, all for the same entry. Each name
                // is built from that version's number.
                AttachmentDocument[] lfDocs = new AttachmentDocument[versions.Length];
                for (int i = 0; i < versions.Length; i++)
                {
                    lfDocs[i] = new AttachmentDocument()
                    {
                        EntryId = entryId,
                        Name = GetVersionDocName(versions[i].Version, null),
                        Version = versions[i].Version,
                        Extension = versions[i].Extension,
                    };
                }

                // The preferred version is sent in display format and the current version in
                // original format. That is why IsOperationSupported asks for the original-format
                // right only for the current-version command.
                ExportDocFormat format = cmd == ObnevioVersionCommand.AttachPrefferedVersion ? ExportDocFormat.DisplayFormat : ExportDocFormat.OriginalFormat;

                // The event is raised with a null sender.
                AttachDocument(null, new AttachDocumentEventArgs()
                {
                    Connector = connector,
                    Format = format,
                    SelectedEntries = lfDocs,
                });
            }
            return base.DoCmd(versions, cmd);
        }

        /// <summary>
        /// Queries if command is supported for given versions.
        /// </summary>
        /// <param name="versions">The versions that are affected by the command.</param>
        /// <param name="operation">The command that is going to be executed.</param>
        /// <returns>Whether the command is supported.</returns>
        public override bool IsOperationSupported(ObnevioVersionInfo[] versions, ObnevioVersionCommand operation)
        {
            // Attaching the preferred version needs only a subscriber and a selection; no feature
            // right is checked.
            if (operation == ObnevioVersionCommand.AttachPrefferedVersion)
            {
                return AttachDocument != null && versions.Length > 0;
            }

            if (operation == ObnevioVersionCommand.AttachCurrentVersion)
            {
                if (versions.Length == 0)
                    return false;

                if (AttachDocument == null)
                    return false;

                // The electronic file is attached in its original format.
                if (!this.connector.HasFeatureRight(CommonFeatureRights.OpenOriginalFormatDocument))
                    return false;

                return true;
            }
            return base.IsOperationSupported(versions, operation);
        }

        /// <summary>
        /// Gets the default command that might be executed, when user clicks on a version only.
        /// </summary>
        /// <returns>The default command.</returns>
        public override ObnevioVersionCommand GetDefaultCommand()
        {
            return base.GetDefaultCommand();
        }
    }
}
