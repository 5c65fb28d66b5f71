using System.Globalization;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Obnevio.Project;
using Xunit;

public class LayoutTests
{
    /// <summary>
    /// Writes one attribute and reads it back. Skip moves past the element so the reader is not
    /// left inside it.
    /// </summary>
    private class DialogSettings : IXmlSerializable
    {
        public string Pattern;

        public XmlSchema GetSchema() { return null; }

        public void ReadXml(XmlReader reader)
        {
            Pattern = reader.GetAttribute("Pattern");
            reader.Skip();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Pattern", Pattern);
        }
    }

    [Fact]
    public void SavedLayoutLoadsIntoAnotherObjectWhenItsCultureFits()
    {
        LayoutManager layouts = new LayoutManager();
        // The thread's UI culture is restored in finally so later tests on this thread are not
        // affected.
        CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
        try
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            // The layout is saved while the UI culture is en-US.
            layouts.SaveLayout("RegexTestSettings", new DialogSettings { Pattern = @"^\d+$" });

            DialogSettings loaded = new DialogSettings();
            Assert.True(layouts.HasLayout("RegexTestSettings"));
            Assert.True(layouts.LoadLayout("RegexTestSettings", loaded, LayoutCultureRequirement.None));
            Assert.Equal(@"^\d+$", loaded.Pattern);

            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            DialogSettings german = new DialogSettings();
            // Under de-DE, Exactly refuses the en-US layout. RightToLeftOnly accepts it, since
            // both cultures share a text direction.
            Assert.False(layouts.LoadLayout("RegexTestSettings", german, LayoutCultureRequirement.Exactly));
            Assert.True(layouts.LoadLayout("RegexTestSettings", german, LayoutCultureRequirement.RightToLeftOnly));
            // A name never saved gives false.
            Assert.False(layouts.LoadLayout("Other", german, LayoutCultureRequirement.None));
        }
        finally
        {
            Thread.CurrentThread.CurrentUICulture = saved;
        }
    }
}
