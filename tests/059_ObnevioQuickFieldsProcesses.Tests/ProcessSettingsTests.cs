/*
 * Round-trips process proxies through their session XML. SessionXml writes a proxy through
 * ISessionXmlSerialize into a string, Read builds a fresh proxy with its parameterless constructor
 * and reads the string into it, and ReadBack chains the two. The tests then compare the read
 * proxy's settings, the tokens its GetTokens offers, and, through PublishedProperty, the values
 * its Publish output carries. A few tests edit the written XML before reading it, to feed in the
 * shape of an older or newer file. The zone OCR tests also work directly on a zone's property bag
 * and its advanced options.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.ComponentModel;
using Obnevio.QuickFields.Processes;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.Serialization;
using Xunit;

namespace Obnevio.QuickFields.Processes.Tests
{
    /// <summary>
    /// A process's settings as the session file keeps them: written by the proxy and read back
    /// into a new proxy, and the tokens the settings give.
    /// </summary>
    public class ProcessSettingsTests
    {
        /// <summary>
        /// The new() constraint lets Read build an empty proxy of the same type, so everything the
        /// result holds came through the XML.
        /// </summary>
        static T ReadBack<T>(T proxy) where T : ProcessProxy, new()
        {
            return Read<T>(SessionXml(proxy));
        }

        /// <summary>
        /// Disposing the writer at the end of the using flushes the XML into the builder before it
        /// is returned.
        /// </summary>
        static string SessionXml(ProcessProxy proxy)
        {
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
                ((ISessionXmlSerialize)proxy).WriteXml(writer, null);
            return xml.ToString();
        }

        /// <summary>
        /// Reading always starts from a freshly constructed proxy, so the constructor's defaults
        /// show wherever the XML says nothing.
        /// </summary>
        static T Read<T>(string xml) where T : ProcessProxy, new()
        {
            T read = new T();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                // MoveToContent steps past the XML declaration onto the root element; version 10.0
                // is the file version handed to ReadXml.
                reader.MoveToContent();
                ((ISessionXmlSerialize)read).ReadXml(reader, new Version(10, 0), null);
            }
            return read;
        }

        [Fact]
        public void PatternsAreKeptInTheSessionAndAMultiValuePatternGivesAMultiValuedToken()
        {
            PatternMatchingProcessProxy proxy = new PatternMatchingProcessProxy();
            proxy.PatternMatching.Add(new PatternMatchingInformation("Invoice", SearchType.Text, "1-3", string.Empty, @"INV-\d+", true, PatternMatchingTokenType.OneMatch, false, true));
            // The second pattern reads the %(Text) token, its expression begins with a space, and
            // it returns every match as a separate value.
            proxy.PatternMatching.Add(new PatternMatchingInformation("Amounts", SearchType.Token, string.Empty, "%(Text)", @" \d+\.\d\d", false, PatternMatchingTokenType.AllMatchMV, true, false));

            PatternMatchingProcessProxy read = ReadBack(proxy);

            Assert.Equal(2, read.PatternMatching.Count);
            PatternMatchingInformation amounts = read.PatternMatching[1];
            // Every setting of the second pattern except Lines is compared as one array, so any
            // single mismatch fails the check.
            Assert.Equal(new object[] { "Amounts", SearchType.Token, "%(Text)", @" \d+\.\d\d", false, PatternMatchingTokenType.AllMatchMV, true, false },
                new object[] { amounts.TokenName, amounts.Type, amounts.InputData, amounts.RegExp, amounts.MatchCase, amounts.ReturnType, amounts.MarkInvalid, amounts.ClearInvalid });
            Assert.Equal("1-3", read.PatternMatching[0].Lines);
            Dictionary<string, Token> tokens = read.GetTokens().ToDictionary(t => t.Name);
            // Masking with TokenType.MultiValued shows that the flag is set for the AllMatchMV
            // pattern and clear for the OneMatch one.
            Assert.NotEqual(0, (int)(tokens["Amounts"].Type & TokenType.MultiValued));
            Assert.Equal(0, (int)(tokens["Invoice"].Type & TokenType.MultiValued));
        }

        [Fact]
        public void SubstitutionsAreKeptAndOnlyThoseNotMadeInPlaceGiveATokenOfTheirOwn()
        {
            TokenSubProcessProxy proxy = new TokenSubProcessProxy();
            proxy.Substitutions.Add(new SubstitutionInformation("Clean Name", SearchType.Token, "%(Name)", @"\s+$", string.Empty, string.Empty, false, false, true));
            // This substitution has the same name as its input token, and its expression is two
            // spaces, replaced by one.
            proxy.Substitutions.Add(new SubstitutionInformation("Name", SearchType.Token, "%(Name)", "  ", " ", string.Empty, true, true, false));

            TokenSubProcessProxy read = ReadBack(proxy);

            Assert.Equal(2, read.Substitutions.Count);
            // whitespace-only expressions and replacements survive the file
            Assert.Equal("  ", read.Substitutions[1].RegExp);
            Assert.Equal(" ", read.Substitutions[1].Replacement);
            Assert.True(read.Substitutions[0].ClearNotFound);
            // Only Clean Name is offered as a token; the substitution that writes back to Name
            // gives none.
            Assert.Equal(new[] { "Clean Name" }, read.GetTokens().Select(t => t.Name).ToArray());
        }

        [Fact]
        public void AssignedTokensAreKeptAndOnlyNewOnesAreOfferedWithTheirValueKind()
        {
            TokenAssignerProcessProxy proxy = new TokenAssignerProcessProxy();
            proxy.Name = "Assign";
            // Department is a new token with two fixed values.
            proxy.AssignedTokens.Add(new CreateTokenInformation("Department", "Assign", false, new[] { "Sales", "Support" }, true, true));
            // Vendor is an existing token taken from the Zone OCR process.
            proxy.AssignedTokens.Add(new CreateTokenInformation("Vendor", "Zone OCR", true, new[] { "%(Vendor Name)" }, false, true));

            TokenAssignerProcessProxy read = ReadBack(proxy);

            Assert.Equal(2, read.AssignedTokens.Count);
            // Both values of Department come back, in order.
            Assert.Equal(new[] { "Sales", "Support" }, read.AssignedTokens[0].TokenValue);
            Assert.True(read.AssignedTokens[1].IsExistingToken);
            // appending is kept only for a multi-valued token
            Assert.False(read.AssignedTokens[1].AppendToExistingTokenValues);
            // Only the new Department token is offered; the existing Vendor token gives none.
            Token department = read.GetTokens().Single();
            Assert.Equal("Department", department.Name);
            // Masking keeps just these two flags, so the check needs both MultipleValues and
            // AppendToExistingValues set and ignores any other flag.
            Assert.Equal(TokenType.MultipleValues | TokenType.AppendToExistingValues, department.Type & (TokenType.MultipleValues | TokenType.AppendToExistingValues));
        }

        [Fact]
        public void PageSizeIdentificationKeepsACustomSizeAndIdentifiesByItsOwnToken()
        {
            PageSizeIDProcessProxy proxy = new PageSizeIDProcessProxy();
            // The two sizes are given as 297 and then 210.
            proxy.Size = new PageSizeInformation(false, true, 297, 210, "Letter");
            proxy.Error = new PageSizeIDErrorInformation(false, 0.5, 3, false);
            proxy.Orientation = PageOrientation.Landscape;

            PageSizeIDProcessProxy read = ReadBack(proxy);
            // They read back as the text "CUSTOMM 210 297", which fixes both the custom form and
            // the order of the numbers in the text.
            Assert.Equal("CUSTOMM 210 297", read.Size.ToString());
            Assert.Equal(PageOrientation.Landscape, read.Orientation);
            Assert.False(read.Error.UseFixed);
            // Publish carries the same size text.
            Assert.Equal("CUSTOMM 210 297", PublishedProperty(read, "Size"));
            // the ratio is the published tolerance when no fixed one is used
            Assert.Equal("3", PublishedProperty(read, "ErrorRange"));

            // The name is set after reading, so the condition below must use the current name and
            // not one taken when the proxy was built.
            read.Name = "Page Size";
            Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionEx condition = (Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionEx)read.IdentificationCondition[0];
            // The first identification condition refers to the process's own token under that
            // name.
            Assert.Equal("Page Size", ((Obnevio.BatchProcessor.ComponentModel.Conditions.TokenConditionDefinition)condition.IndexValue).Name);
        }

        [Fact]
        public void BatesNumberingIsKeptAndItsTokensFollowTheNumberingFrequency()
        {
            BatesProcessProxy proxy = new BatesProcessProxy();
            proxy.Name = "Bates";
            // The format pattern and the start value "120" are kept as a pair of strings.
            proxy.NumberingFormat = new Pair<string, string>("ABC-[######]", "120");
            proxy.Numbering = NumberingFrequency.Document;
            proxy.Increment = 5;

            BatesProcessProxy read = ReadBack(proxy);

            Assert.Equal("ABC-[######]", read.NumberingFormat.First);
            Assert.Equal("120", read.NumberingFormat.Second);
            Assert.Equal(5, read.Increment);
            // Numbering per document offers one token.
            Assert.Single(read.GetTokens());

            read.Numbering = NumberingFrequency.PageWithReset;
            // Numbering per page with a reset offers two tokens.
            Assert.Equal(2, read.GetTokens().Count);
        }

        [Fact]
        public void PermanentStampKeepsItsShadingAndImageConversion()
        {
            PermanentStampProcessProxy proxy = new PermanentStampProcessProxy();
            // The shading colour has an alpha of 128, so comparing with ToArgb checks the
            // transparency as well as the RGB values.
            proxy.ShadeRegion = new Pair<bool, Color>(true, Color.FromArgb(128, 10, 20, 30));
            proxy.Alignment = ContentAlignment.BottomRight;
            proxy.BlackAndWhiteHandling = BlackAndWhiteConversion.ConvertImage;

            PermanentStampProcessProxy read = ReadBack(proxy);

            Assert.True(read.ShadeRegion.First);
            Assert.Equal(Color.FromArgb(128, 10, 20, 30).ToArgb(), read.ShadeRegion.Second.ToArgb());
            Assert.Equal(ContentAlignment.BottomRight, read.Alignment);
            Assert.Equal(BlackAndWhiteConversion.ConvertImage, read.BlackAndWhiteHandling);

            // The other conversion value is set on the read proxy and round-tripped again, so both
            // values are shown to survive.
            read.BlackAndWhiteHandling = BlackAndWhiteConversion.ConvertStamp;
            Assert.Equal(BlackAndWhiteConversion.ConvertStamp, ReadBack(read).BlackAndWhiteHandling);
        }

        [Fact]
        public void FixedAnnotationKeepsItsTextBoxAndAnOlderFileGivesItsOneColourToEveryKind()
        {
            FixedAnnotationProcessProxy proxy = new FixedAnnotationProcessProxy();
            // The text begins with two spaces and contains a newline, and both must come back
            // unchanged.
            AnnotationTypeInformation textBox = new AnnotationTypeInformation(AnnotationTypeEnum.TextBox, Color.Yellow, "  Reviewed\n by %(User)");
            textBox.TextBoxFontSize = 14;
            textBox.TextBoxOpacity = 60;
            proxy.AnnotationType = textBox;
            proxy.AnnotationProtection = Obnevio.BatchProcessor.ComponentModel.Annotations.AnnotationProtection.Private;
            // The XML is kept as a string so it can be read once as written and again after
            // editing.
            string xml = SessionXml(proxy);

            FixedAnnotationProcessProxy read = Read<FixedAnnotationProcessProxy>(xml);
            Assert.Equal(AnnotationTypeEnum.TextBox, read.AnnotationType.Type);
            Assert.Equal("  Reviewed\n by %(User)", read.AnnotationType.TextBoxText);
            Assert.Equal(14, read.AnnotationType.TextBoxFontSize);
            Assert.Equal(60, read.AnnotationType.TextBoxOpacity);
            // The colour given to the constructor comes back as the text box fill colour.
            Assert.Equal(Color.Yellow.ToArgb(), read.AnnotationType.TextBoxFillColor.ToArgb());
            Assert.Equal(Obnevio.BatchProcessor.ComponentModel.Annotations.AnnotationProtection.Private, read.AnnotationProtection);

            // an older file kept a single colour, whatever the kind of annotation
            string older = System.Text.RegularExpressions.Regex.Replace(xml, "<StickyNoteColor>.*</TextBoxLineColor>", "<Color>255, 255, 0, 0</Color>");
            AnnotationTypeInformation olderType = Read<FixedAnnotationProcessProxy>(older).AnnotationType;
            // The stamp and the sticky note both take the single older colour.
            Assert.Equal(Color.Red.ToArgb(), olderType.StampColor.ToArgb());
            Assert.Equal(Color.Red.ToArgb(), olderType.StickyNoteColor.ToArgb());
            // a redaction is only ever black or white
            Assert.Equal(Color.Black.ToArgb(), olderType.RedactionColor.ToArgb());
        }

        [Fact]
        public void CustomProcessIsKeptAndPublishesOnlyTheFilesItWrites()
        {
            CustomProcessProxy proxy = new CustomProcessProxy();
            proxy.ExecutablePath = @"C:\Tools\clean.exe";
            proxy.CommandLine = "/in %(Image)";
            // The text file is switched on, while the annotation file is switched off but still
            // has a path.
            proxy.TextFile = new Pair<bool, string>(true, @"C:\Temp\text.txt");
            proxy.AnnotationFile = new Pair<bool, string>(false, @"C:\Temp\ann.xml");

            CustomProcessProxy read = ReadBack(proxy);
            Assert.Equal(@"C:\Tools\clean.exe", read.ExecutablePath);
            Assert.Equal("/in %(Image)", read.CommandLine);
            // A switched-off file still keeps its path in the session.
            Assert.Equal(@"C:\Temp\ann.xml", read.AnnotationFile.Second);
            Assert.False(read.AnnotationFile.First);

            StringBuilder published = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(published))
                read.Publish(writer, null);
            string xml = published.ToString();
            // The enabled text file is published together with its path.
            Assert.Contains(@"<TextPath>C:\Temp\text.txt</TextPath>", xml);
            // The switched-off annotation file is published without any path, only with
            // WritesAnnotations set to False.
            Assert.DoesNotContain("AnnotationPath", xml);
            Assert.Contains("<WritesAnnotations>False</WritesAnnotations>", xml);
        }

        [Fact]
        public void CaptureEnginePostProcessingIsKeptAndAnActionOfNoKnownKindIsPassedOver()
        {
            PostProcessingGroup group = new PostProcessingGroup();
            group.EntryTypes = EntryTypes.Documents | EntryTypes.EDocuments;
            group.AddProcess(new MoveAction { Path = @"\Processed\%(Template)" });
            AssignFieldsAction fields = new AssignFieldsAction();
            PostProcessField status = new PostProcessField { Name = "Status", IsMultiValued = true };
            status.Values.Add("Captured");
            // An empty string is kept as a value next to Captured.
            status.Values.Add(string.Empty);
            fields.Fields.Add(status);
            group.AddProcess(fields);
            AssignTagsAction tags = new AssignTagsAction();
            // A tag whose ShouldSet is false must not be dropped.
            tags.AddTag(new PostProcessTag { Name = "Inbox", ShouldSet = false });
            group.AddProcess(tags);
            PostProcessingGroup deleteShortcuts = new PostProcessingGroup();
            deleteShortcuts.EntryTypes = EntryTypes.DocumentShortcuts;
            deleteShortcuts.AddProcess(new DeleteAction());
            // This move uses the same path as the move in the first group.
            deleteShortcuts.AddProcess(new MoveAction { Path = @"\Processed\%(Template)" });
            PostProcessingGroupCollection groups = new PostProcessingGroupCollection();
            groups.AddGroup(group);
            groups.AddGroup(deleteShortcuts);

            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
                groups.WriteXml(writer, null);
            // an action a later version added
            string stored = xml.ToString().Replace("<Delete />", "<Archive Days=\"30\" /><Delete />");
            // Confirms that the replace took place, so the read below really meets an unknown
            // element.
            Assert.Contains("<Archive", stored);
            PostProcessingGroupCollection read = new PostProcessingGroupCollection();
            using (XmlReader reader = XmlReader.Create(new StringReader(stored)))
            {
                reader.MoveToContent();
                read.ReadXml(reader, new Version(10, 0), null);
            }

            Assert.Equal(2, read.Groups.Count);
            Assert.Equal(EntryTypes.Documents | EntryTypes.EDocuments, read.Groups[0].EntryTypes);
            PostProcessField readStatus = ((AssignFieldsAction)read.Groups[0].Actions[1]).Fields.Single();
            // The empty value survives next to Captured.
            Assert.Equal(new[] { "Captured", string.Empty }, readStatus.Values);
            Assert.True(readStatus.IsMultiValued);
            Assert.False(((AssignTagsAction)read.Groups[0].Actions[2]).Tags.Single().ShouldSet);
            // Archive is passed over, and the actions on either side of it are kept in their
            // order.
            Assert.Equal(new[] { typeof(DeleteAction), typeof(MoveAction) }, read.Groups[1].Actions.Select(a => a.GetType()).ToArray());
            // Paths lists the move path only once, even though two move actions use it.
            Assert.Equal(new[] { @"\Processed\%(Template)" }, read.Paths.ToArray());
        }

        [Fact]
        public void AutoMarkCollectionsAreKeptAndGiveATokenPerZoneOrPerGroup()
        {
            AutoFindOMRProcessProxy proxy = new AutoFindOMRProcessProxy();
            AutoOMRCollection question1 = new AutoOMRCollection { Name = "Q1" };
            // A true token that is a single space must survive the file.
            question1.Tokens.TrueToken = " ";
            proxy.OMRZoneCollection.Add(MarkZones("Yes", "No"), question1);
            AutoOMRCollection question2 = new AutoOMRCollection { Name = "Q2", UseGrouping = true };
            // Group A covers zones 0 to 1 and group B covers zone 2.
            question2.Groups = new List<AutoOMRGroup> { new AutoOMRGroup(0, 2, "A"), new AutoOMRGroup(2, 1, "B") };
            proxy.OMRZoneCollection.Add(MarkZones("A1", "A2", "B1"), question2);

            AutoFindOMRProcessProxy read = ReadBack(proxy);

            Assert.Equal(2, read.OMRZoneCollection.CollectionCount);
            // Q2 starts after Q1's two zones, at 2.
            Assert.Equal(2, read.OMRZoneCollection.Collections[1].StartIndex);
            Assert.Equal(" ", read.OMRZoneCollection.Collections[0].Tokens.TrueToken);
            // The ungrouped Q1 gives one token per zone and the grouped Q2 one per group, each
            // named as collection.part.
            Assert.Equal(new[] { "Q1.Yes", "Q1.No", "Q2.A", "Q2.B" }, read.GetTokens().Select(t => t.Name).ToArray());
        }

        [Fact]
        public void AutoMarkProcessKeepsItsMasterFormsWhenItsFormContainerIsSetBackToItself()
        {
            AutoFindOMRProcessProxy proxy = new AutoFindOMRProcessProxy();
            // Single asserts that a new proxy starts with exactly one master form.
            MasterForm form = proxy.FormContainer.Single();

            // The property value that was read is written straight back.
            proxy.SetProperty("FormContainer", proxy.GetProperty("FormContainer"));

            // Assert.Same shows that the same form object is kept and not rebuilt.
            Assert.Same(form, proxy.FormContainer.Single());
        }

        /// <summary>
        /// Makes mark zones, each 10 by 10 and placed 20 apart on one row, named as given.
        /// </summary>
        static ZoneCollection MarkZones(params string[] names)
        {
            ZoneCollection zones = new ZoneCollection(null, new AutoOMRZoneTemplate("AutoOMRTest"));
            for (int i = 0; i < names.Length; i++)
                zones.Add(new AutoOMRZone(new Point(i * 20, 0), new Size(10, 10), names[i]));
            return zones;
        }

        [Fact]
        public void BarcodeSettingsAreKeptAndTheEngineGetsTheMinimumLengthOfTheChosenSize()
        {
            BarcodeProcessProxy proxy = new BarcodeProcessProxy();
            // Two barcode kinds are combined as flags.
            proxy.BarcodeType = BarcodeTypes.Code128 | BarcodeTypes.QRCode;
            proxy.BarcodeDirection = BarcodeDirections.Vertical;
            // A specified minimum length carries its number, 6.
            proxy.MinimumLength = new EnumWithData<MinimumLength, int>(MinimumLength.Specified, 6);
            proxy.UseCheckSum = true;

            BarcodeProcessProxy read = ReadBack(proxy);
            Assert.Equal(BarcodeTypes.Code128 | BarcodeTypes.QRCode, read.BarcodeType);
            Assert.Equal(BarcodeDirections.Vertical, read.BarcodeDirection);
            Assert.Equal(6, read.MinimumLength.EnumData);
            Assert.True(read.UseCheckSum);
            // For Specified, the engine is given the number itself.
            Assert.Equal("6", PublishedProperty(read, "MinLength"));

            // Large keeps 6 as its data, but the engine is given 8.
            read.MinimumLength = new EnumWithData<MinimumLength, int>(MinimumLength.Large, 6);
            Assert.Equal("8", PublishedProperty(read, "MinLength"));
            // The kinds are published as the integer value of the combined flags.
            Assert.Equal(((int)(BarcodeTypes.Code128 | BarcodeTypes.QRCode)).ToString(), PublishedProperty(read, "BarcodeType"));
        }

        /// <summary>
        /// Publishes the proxy and returns the Data text of the Property element whose Name
        /// attribute matches. Descendants finds it at any depth, and Single fails if none or
        /// several match.
        /// </summary>
        static string PublishedProperty(ProcessProxy proxy, string name)
        {
            StringBuilder published = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(published))
                proxy.Publish(writer, null);
            return System.Xml.Linq.XDocument.Parse(published.ToString()).Descendants("Property")
                .Single(p => (string)p.Attribute("Name") == name).Element("Data").Value;
        }

        [Fact]
        public void ZoneOcrOptionsAreKeptInTheZoneAndAnOlderZoneTakesItsBiasFromTheNumericPreference()
        {
            OmniZoneOcrProcessProxy.OmniZone zone = new OmniZoneOcrProcessProxy.OmniZone(new Point(0, 0), new Size(100, 40), "Amount");
            // The options are stored in the zone, and AssertOptions reads them back from the same
            // zone.
            zone.ApplyAdvancedOptions(Options());

            AssertOptions(zone.GetAdvancedOptions());

            // a zone saved before the bias existed knew only whether it was numeric
            zone.Properties.Remove("ZONEBIAS");
            // With ZONEBIAS gone, the bias is taken from NUMERICBIAS: true gives Numbers and false
            // gives None.
            zone.Properties["NUMERICBIAS"] = true;
            Assert.Equal(OmniZoneBias.Numbers, zone.GetAdvancedOptions().ZoneBias);
            zone.Properties["NUMERICBIAS"] = false;
            Assert.Equal(OmniZoneBias.None, zone.GetAdvancedOptions().ZoneBias);

            // The ABBYY zone is new and has no options applied, and it takes its bias from
            // NUMERICBIAS in the same way.
            ABBYYZoneOcrProcessProxy.OmniZone abbyyZone = new ABBYYZoneOcrProcessProxy.OmniZone(new Point(0, 0), new Size(100, 40), "Total");
            abbyyZone.Properties.Remove("ZONEBIAS");
            abbyyZone.Properties["NUMERICBIAS"] = true;
            Assert.Equal(OmniZoneBias.Numbers, abbyyZone.GetAdvancedOptions().ZoneBias);
        }

        [Fact]
        public void ZoneOcrZonesKeepTheirOptionsInTheSessionAndAMultiValuedZoneGivesAMultiValuedToken()
        {
            OmniZoneOcrProcessProxy proxy = new OmniZoneOcrProcessProxy();
            // The zone list is cleared so only the two zones added here are written and read.
            proxy.Zones.Clear();
            OmniZoneOcrProcessProxy.OmniZone amounts = new OmniZoneOcrProcessProxy.OmniZone(new Point(10, 10), new Size(200, 80), "Amounts");
            amounts.ApplyAdvancedOptions(Options());
            proxy.Zones.Add(amounts);
            // Total keeps the default options.
            proxy.Zones.Add(new OmniZoneOcrProcessProxy.OmniZone(new Point(10, 100), new Size(200, 20), "Total"));

            OmniZoneOcrProcessProxy read = ReadBack(proxy);

            Assert.Equal(new[] { "Amounts", "Total" }, read.Zones.Cast<Zone>().Select(z => z.Name).ToArray());
            // The first read zone is cast back to its zone type to reach its options.
            AssertOptions(((OmniZoneOcrProcessProxy.OmniZone)read.Zones[0]).GetAdvancedOptions());
            Dictionary<string, Token> tokens = read.GetTokens().ToDictionary(t => t.Name);
            // Amounts, which has MultiValuedToken set, gives a multi-valued token, while Total
            // does not.
            Assert.NotEqual(0, (int)(tokens["Amounts"].Type & TokenType.MultiValued));
            Assert.Equal(0, (int)(tokens["Total"].Type & TokenType.MultiValued));
        }

        [Fact]
        public void ZoneOcrDefaultOptionsAreReadBackFromTheirFile()
        {
            OmniZoneOcrProcessProxy.OmniZone zone = new OmniZoneOcrProcessProxy.OmniZone(new Point(0, 0), new Size(100, 40), "Amount");
            zone.ApplyAdvancedOptions(Options());

            // the defaults file holds a zone's bag, written and read as the zone classes do
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
                ObjectSerializer.Instance.Serialize<PropertyBag>(zone.Properties, writer, "Properties");
            PropertyBag bag;
            using (XmlReader reader = XmlReader.Create(new StringReader(xml.ToString())))
                bag = ObjectSerializer.Instance.Deserialize<PropertyBag>(reader, "Properties");
            OmniZoneOcrProcessProxy.OmniZone read = new OmniZoneOcrProcessProxy.OmniZone(new Point(0, 0), new Size(100, 40), "Amount");
            // Each entry is copied into the fresh zone's own bag instead of replacing that bag.
            foreach (KeyValuePair<string, object> setting in bag)
                read.Properties[setting.Key] = setting.Value;

            // Every option comes back from the copied entries alone.
            AssertOptions(read.GetAdvancedOptions());
        }

        /// <summary>
        /// Builds the options that AssertOptions checks: a confidence of 70 by median, a custom
        /// bias of digits and a hyphen, and a multi-valued token.
        /// </summary>
        static OmniZoneOptions Options()
        {
            OmniZoneOptions options = new OmniZoneOptions();
            options.Confidence = 70;
            options.ConfidenceMethod = OmniConfidenceMethod.Median;
            options.ZoneBias = OmniZoneBias.Custom;
            options.CustomBias = "0123456789-";
            // a zone gives several values only when it reads more than one line
            options.SingleLine = false;
            options.MultiValuedToken = true;
            return options;
        }

        /// <summary>
        /// Checks five of the option values; SingleLine is not checked here.
        /// </summary>
        static void AssertOptions(OmniZoneOptions options)
        {
            Assert.Equal(70, options.Confidence);
            Assert.Equal(OmniConfidenceMethod.Median, options.ConfidenceMethod);
            Assert.Equal(OmniZoneBias.Custom, options.ZoneBias);
            Assert.Equal("0123456789-", options.CustomBias);
            Assert.True(options.MultiValuedToken);
        }
    }
}
