using System.IO;
using System.Xml;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    public class SessionSecurityTests
    {
        [Fact]
        public void SessionPasswordsAreWrittenEncryptedAndReadBack()
        {
            SessionSecuritySettings settings = new SessionSecuritySettings();
            settings.UseAdminPassword = true;
            settings.AdminPassword = new SecureString("adm1n-Secret");
            // a password that is not in use is written as nil
            settings.UseSessionPassword = false;
            settings.SessionPassword = new SecureString("operator-Secret");
            settings.OperatorRights = QFSettings.OperatorRightsSetting.RunProcesses;

            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("session");
                settings.WriteXml(writer, null);
                // This sibling element after the settings shows where ReadXml leaves the reader
                // once it is done.
                writer.WriteElementString("next", string.Empty);
                writer.WriteEndElement();
            }
            // Both passwords contain "Secret", so neither may appear in plain text, not even the
            // session password that is not in use.
            Assert.DoesNotContain("Secret", text.ToString());

            SessionSecuritySettings read = new SessionSecuritySettings();
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                // ReadXml starts on the security element that WriteXml wrote inside session.
                reader.ReadToDescendant("security");
                read.ReadXml(reader, null, null);
                // the reader is left on the session's next element
                Assert.Equal("next", reader.Name);
            }

            Assert.True(read.UseAdminPassword);
            Assert.Equal("adm1n-Secret", read.AdminPassword.Decrypt());
            Assert.False(read.UseSessionPassword);
            // A session password that is not in use is read back as null, not as the value that
            // was set before writing.
            Assert.Null(read.SessionPassword);
            Assert.Equal(QFSettings.OperatorRightsSetting.RunProcesses, read.OperatorRights);
        }
    }
}
