using System;
using System.Drawing;
using System.Linq;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Xunit;

namespace Obnevio.BatchProcessor.Tests
{
    /// <summary>
    /// The rules of the model that the capture UI's editors and output views rest on.
    /// </summary>
    public class UiModelTests
    {
        [Fact]
        public void EachOutputMessageTypeHasOneValueAndItsOwnThemeColor()
        {
            // The output view adds one color per value in enum order and reads them back by value.
            OutputMessageType[] types = (OutputMessageType[])Enum.GetValues(typeof(OutputMessageType));
            // Values must be distinct and run 0 to n-1 with no gaps, so a value can index the
            // colors added in enum order.
            Assert.Equal(types.Length, types.Distinct().Count());
            Assert.Equal(Enumerable.Range(0, types.Length), types.Select(t => (int)t));

            IOutputViewTheme theme = BPTheme.Default;
            Assert.Equal(theme.TokenMessageColor, theme.GetMessageTypeColor(OutputMessageType.Token));
            Assert.Equal(theme.ProcessNameColor, theme.GetMessageTypeColor(OutputMessageType.ProcessName));
            Assert.Equal(theme.NormalMessageColor, theme.GetMessageTypeColor(OutputMessageType.Information));
        }

        [Fact]
        public void ValuesWithSeveralNamesAreLookedUpByTheirFirstName()
        {
            // Other versions of the UI name the same values differently; display names and command
            // lookups must still find the first-declared member and its attributes.
            Assert.Equal("ProcessProfile", Obnevio.ComponentModel.EnumAttribute.GetDisplayName(SessionItemType.ProcessProfile));
            // Alpha shares its value with a member declared earlier, so "String" comes back.
            Assert.Equal("String", Obnevio.AttributeHelper.GetEnumName(typeof(Obnevio.ComponentModel.FieldType), Obnevio.ComponentModel.FieldType.Alpha));
            Assert.Equal("Automatic", Obnevio.AttributeHelper.GetEnumName(typeof(Rotation), Rotation.NoRotation));
            // Attributes are found even when the value is named by a later alias.
            Assert.NotEmpty(Obnevio.AttributeHelper.GetEnumValueAttributes<System.ComponentModel.DisplayNameAttribute>(TokenType.Date));
            Assert.NotEmpty(Obnevio.AttributeHelper.GetEnumValueAttributes<System.ComponentModel.DisplayNameAttribute>(Rotation.NoRotation));
        }

        [Fact]
        public void ZoneSelectionFollowsTheSelectedZoneWhenZonesAreAddedAndRemoved()

        {
            ZoneCollection zones = new ZoneCollection();
            Zone first = new Zone(new Point(0, 0), new Size(10, 10), "First");
            Zone second = new Zone(new Point(10, 0), new Size(10, 10), "Second");
            zones.Add(first);
            zones.Add(second);
            Zone selected = null;
            zones.SelectedZoneChanged += (s, e) => selected = e.NewValue;

            zones.SelectedIndex = 1;
            Assert.Same(second, selected);

            zones.Insert(0, new Zone(new Point(20, 0), new Size(10, 10), "Third"));
            // Inserting before the selected zone shifts the selection from 1 to 2, so it stays on
            // "Second".
            Assert.Equal(2, zones.SelectedIndex);

            zones.Remove(second);
            // Removing the selected zone clears the selection and reports null as the new zone.
            Assert.Equal(-1, zones.SelectedIndex);
            Assert.Null(selected);

            zones.SelectedIndex = 5;
            // An index past the end is not taken, and the selection stays at -1.
            Assert.Equal(-1, zones.SelectedIndex);
        }

        [Fact]
        public void ZoneReportsItsNewRectangle()
        {
            Zone zone = new Zone(new Point(0, 0), new Size(10, 10), "Zone");
            Rectangle reported = Rectangle.Empty;
            zone.RectangleChanged += (s, e) => reported = e.NewValue;

            zone.Rectangle = new Rectangle(5, 6, 30, 40);

            Assert.Equal(new Rectangle(5, 6, 30, 40), reported);
            Assert.Equal(30, zone.Width);
            Assert.Equal(40, zone.Height);
        }

        [Fact]
        public void TagIsSetWithItsCommentAndClearedAgain()
        {
            Tags tags = new Tags();

            tags.SetTagValue("Confidential", true, null);
            tags.SetTagValue("Reviewed", true, "by the clerk");

            // Tag names are matched without regard to case.
            Assert.True(tags.TagValueStore.ContainsTag("confidential"));
            Assert.Equal("by the clerk", tags.GetTagComment("Reviewed"));

            tags.SetTagValue("Reviewed", false, "ignored");

            // Setting a tag to false removes it, and the given comment is dropped.
            Assert.False(tags.TagValueStore.ContainsTag("Reviewed"));
            Assert.Equal(1, tags.TagValueStore.TagCount);
        }

        [Fact]
        public void FieldValuesDifferOnlyInWhatTheyHold()
        {
            // Null and an empty array count as equal, and so do "" and null.
            Assert.False(FieldValueUtility.FieldValueDiffers(null, new object[0]));
            Assert.False(FieldValueUtility.FieldValueDiffers(new object[] { "" }, new object[] { null }));
            Assert.False(FieldValueUtility.FieldValueDiffers(new object[] { "a", 2 }, new object[] { "a", 2 }));
            Assert.True(FieldValueUtility.FieldValueDiffers(new object[] { "a" }, new object[] { "a", "b" }));
            // The string comparison is case-sensitive.
            Assert.True(FieldValueUtility.FieldValueDiffers(new object[] { "a" }, new object[] { "A" }));

            // A value is empty when every entry is null or "".
            Assert.True(FieldValueUtility.IsEmpty(new object[] { null, "" }));
            Assert.False(FieldValueUtility.IsEmpty(new object[] { null, "x" }));
        }

        [Fact]
        public void FieldIsFoundInTheTemplateBeforeTheAdditionalFields()
        {
            BPFields fields = new BPFields();
            TemplateProperties template = new TemplateProperties(4, "Invoice");
            FieldProperties templateField = new FieldProperties { Id = 1, Name = "Vendor" };
            template.Fields.Add(templateField);
            fields.Template = template;
            FieldProperties archived = new FieldProperties { Id = 9, Name = "Vendor" };
            FieldProperties extra = new FieldProperties { Id = 7, Name = "Batch" };
            fields.AdditionalFields.Add(archived);
            fields.AdditionalFields.Add(extra);

            // A template field wins over an additional field of the same name.
            Assert.Same(templateField, fields.FindField("Vendor"));
            Assert.Same(extra, fields.FindField("Batch"));
            Assert.Null(fields.FindField("Amount"));
        }

        [Fact]
        public void TemplatesAreEquivalentByIdAndName()
        {
            // Equivalent means the same Id and a name that matches regardless of case.
            Assert.True(TemplateProperties.TemplatesAreEquivalent(new TemplateProperties(4, "Invoice"), new TemplateProperties(4, "invoice")));
            Assert.False(TemplateProperties.TemplatesAreEquivalent(new TemplateProperties(4, "Invoice"), new TemplateProperties(5, "Invoice")));
            // Null matches a default-constructed template, but not one with an Id and name.
            Assert.True(TemplateProperties.TemplatesAreEquivalent(null, new TemplateProperties()));
            Assert.False(TemplateProperties.TemplatesAreEquivalent(null, new TemplateProperties(4, "Invoice")));
        }
    }
}
