/*
 * Carries per-session connector state: the opened folder id, user SID and name, connector version,
 * and a CloudMode switch. Every Hide* flag just returns CloudMode, so turning CloudMode on hides
 * all of those features at once. The string properties start empty, not null.
 */
using System;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    public class ConnectorInfo
    {
        public int OpenedFolderId { get; set; }

        public bool CloudMode { get; set; }

        public bool HideVolumeSelection => CloudMode;

        public bool HideGenerateText => CloudMode;

        public bool HideIndexPage => CloudMode;

        public bool HideGeneratePages => CloudMode;

        public bool HideSignatures => CloudMode;

        public bool HideLinkGroups => CloudMode;

        public bool HideVersionLabel => CloudMode;

        public bool HideTagComments => CloudMode;

        public bool HideLinkComments => CloudMode;

        public bool HideTagWatermark => CloudMode;

        public string UserSID { get; set; } = String.Empty;

        public string ConnectorVersion { get; set; } = String.Empty;

        public string UserName { get; set; } = String.Empty;
    }
}
