/*
 * Checks that session scripts loaded from stored XML and saved again with no script editor open
 * keep their project, its folder and an empty current document, in that order.
 */
using System.Linq;
using System.Xml.Linq;
using Obnevio.QuickFields.Scripting;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    public class SessionScriptsTests
    {
        [Fact]
        public void SessionScriptsSavedWithNoEditorOpenAreWrittenToTheEnd()
        {
            // a session's scripts as they are stored: the project with one event folder, and no
            // current document
            QFScriptManager scripts = new QFScriptManager();
            // The folder's Key attribute is the value the saved XML is later checked to keep.
            scripts.LoadSessionScripts("<Scripting><Project Name=\"Scripts\" Key=\"project\" Expanded=\"True\">" +
                "<Folder Name=\"Document Finished\" Key=\"folder\" Expanded=\"False\" Enabled=\"True\" DefaultEventId=\"DocumentFinished\" />" +
                "</Project><CurrentDocument /></Scripting>");

            XElement saved = XElement.Parse(scripts.SaveSessionScripts());

            // Elements are compared in order, so the project must come before the current
            // document.
            Assert.Equal(new[] { "Project", "CurrentDocument" }, saved.Elements().Select(e => e.Name.LocalName));
            Assert.Equal("folder", (string)saved.Element("Project").Element("Folder").Attribute("Key"));
            Assert.Equal(string.Empty, saved.Element("CurrentDocument").Value);
        }
    }
}
