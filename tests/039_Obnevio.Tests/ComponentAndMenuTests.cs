using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Xunit;

public class ComponentAndMenuTests
{
    /// <summary>
    /// XmlSerializer handles only public types and members, so the type and its fields are public.
    /// </summary>
    public class Schedule
    {
        public LfTimeSpan Every;
        public string Name;
    }

    [Fact]
    public void TimeSpanMemberReadsBackThroughTheXmlSerializer()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(Schedule));
        StringWriter text = new StringWriter();
        // LfTimeSpan is built from "hh:mm:ss" text. "01:30:00" is 90 minutes.
        serializer.Serialize(text, new Schedule { Every = new LfTimeSpan("01:30:00"), Name = "nightly" });

        Schedule read = (Schedule)serializer.Deserialize(new StringReader(text.ToString()));
        // The field after the time span must still be read, so reading it cannot consume more than
        // its own element.
        Assert.Equal(TimeSpan.FromMinutes(90), read.Every.TimeSpan);
        Assert.Equal("nightly", read.Name);
    }

    [Fact]
    public void SavedMainMenuWithEmptyMenusAndNoContextMenuLoadsBack()
    {
        // The menus have no items and no context menu is added, yet the system must still write
        // and load back.
        LfMainMenu main = new LfMainMenu();
        main.Menus.Add(new LfMenu { Name = "File", Key = "F" });
        main.Menus.Add(new LfMenu { Name = "Edit", Key = "E" });
        LfMenuSystem system = new LfMenuSystem();
        system.AddMainMenu("Main", main);
        StringWriter text = new StringWriter();
        using (XmlWriter writer = XmlWriter.Create(text))
        {
            system.WriteXml(writer);
        }

        LfMenuSystem read = new LfMenuSystem();
        using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString()), new XmlReaderSettings { IgnoreWhitespace = true }))
        {
            read.ReadXml(reader);
        }
        // The menus come back in the order they were added.
        Assert.Equal(new[] { "File", "Edit" }, read.GetMainMenu("Main").Menus.Select(menu => menu.Name));
    }
}
