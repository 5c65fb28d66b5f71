using Obnevio.OfficePlugin.WebAccess.Monitor;
using Xunit;

namespace Obnevio.OfficePlugin.Connector.Tests
{
    public class ObnevioDocInfoTests
    {
        [Fact]
        public void TheWebClientLinkKeepsTheServicePortAndPathSegment()
        {
            // The base URL carries both a port and a path segment.
            var info = new ObnevioDocInfo("http://127.0.0.1:18081/WebAccess", "repo",
                "server", "Repository", null, "Report", 12, @"\Reports\Report", "Document", true, "my change",
                "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", 0, "key", false, false);

            // The link is built under that segment, not at the host root, and keeps the port.
            Assert.Equal("http://127.0.0.1:18081/WebAccess/DocView.aspx?repo=repo&id=12", info.WebClientDocumentUrl.AbsoluteUri);
        }
    }
}
