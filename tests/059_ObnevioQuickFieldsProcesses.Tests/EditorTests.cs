/*
 * Exercises the processes' edit controls, dialogs, designers and settings classes directly in
 * code. Each test builds the object, sets values through its public members, performs the action a
 * user would, and checks what the object reports back. Types that are not public are looked up by
 * name in the processes assembly and created with Activator.CreateInstance(type, true), which
 * allows a non-public constructor. The toolbar test works on the shared BPManager.Instance: it
 * swaps the session factory only around OpenNewSession and restores it in a finally block. XML
 * settings are written to a string and read into a fresh object, and AutoOMRCollectionTests checks
 * the start and count bookkeeping of mark zone groups.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.Tests;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.QuickFields.Processes.UI;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Xunit;

namespace Obnevio.QuickFields.Processes.Tests
{
    /// <summary>
    /// The edit controls, dialogs and designers of the processes, and the rules they rest on.
    /// </summary>
    public class EditorTests
    {
        /// <summary>The capture engine stand-in under the ProgID of the repository import engine.</summary>
        [ProgId("SELDEVEX.BPEngineEx.1")]
        public class RepositoryImportEngine : CaptureEngine.FileImportEngine
        {
        }

        /// <summary>Sessions whose engine manager makes the engine type it is given, as Quick Fields' does.</summary>
        private sealed class CaptureSessions : SessionFactory
        {
            /// <summary>
            /// Hands out a new Session on every call, so each opened session gets its own object.
            /// </summary>
            public override ISession CreateSession()
            {
                return new Session();
            }

            public override EngineManager CreateEngineManager()
            {
                // Both constructor arguments are null; the test only calls ChangeEngine on this
                // manager afterwards.
                return new EngineManager(null, null);
            }
        }

        [Fact]
        public void ADirectoryTypedIntoTheCaptureToolbarBecomesOneChoiceWithoutItsPartialPaths()
        {
            // Started before BPManager.Instance is touched, since every following step goes
            // through that shared instance.
            TestHost.Start();
            // The current factory is saved so the finally block can put it back even if
            // OpenNewSession throws; without that, CaptureSessions would stay in the singleton for
            // the other tests.
            SessionFactory factory = BPManager.Instance.SessionFactory;
            BPManager.Instance.SessionFactory = new CaptureSessions();
            try
            {
                BPManager.Instance.OpenNewSession();
            }
            finally
            {
                BPManager.Instance.SessionFactory = factory;
            }
            // The engine is changed after the factory is restored, because the opened session
            // already holds the EngineManager that CaptureSessions made.
            BPManager.Instance.CurrentSession.EngineManager.ChangeEngine(typeof(CaptureEngineProxy));
            // A GUID in "N" format (32 hex digits, no hyphens) makes the folder name unique per
            // run, and the folder is created so the typed path names a real directory.
            string scans = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "scans" + Guid.NewGuid().ToString("N"))).FullName;

            // The toolbar class is looked up by its full name in the proxies' assembly; passing
            // true lets Activator use a non-public constructor.
            using (BPToolbar toolbar = (BPToolbar)Activator.CreateInstance(typeof(CaptureEngineProxy).Assembly.GetType("Obnevio.QuickFields.Processes.Proxies.CaptureEngineToolbar"), true))
            {
                // Item 5 is taken to be the directory combo box, so the test depends on the
                // toolbar's item order.
                CommandChoice directory = ((LfToolbarComboBoxItem)toolbar.Items[5]).CommandChoice;
                // Typing is replayed one character at a time: SelectedText is set to the first
                // character, then the first two, and so on up to the full path, and any of these
                // steps may add to Choices.
                for (int typed = 1; typed <= scans.Length; typed++)
                    directory.SelectedText = scans.Substring(0, typed);

                // After all the partial values, the full path must be among the choices and the
                // value one character short of it must not be.
                Assert.Contains(scans, directory.Choices.Cast<string>());
                Assert.DoesNotContain(scans.Substring(0, scans.Length - 1), directory.Choices.Cast<string>());
            }
            // Nothing was put in the folder, so the non-recursive Delete can remove it.
            Directory.Delete(scans);
        }

        [Fact]
        public void PatternTestShowsEachMatchOfAMultiValuePatternAsItsOwnValue()
        {
            using (PatternWithTestControl control = new PatternWithTestControl())
            {
                // Find searches all nested children for the name; Single fails the test if the
                // control is missing or found twice.
                MultivaluedTestControlDuo test = (MultivaluedTestControlDuo)control.Controls.Find("uxTestControl", true).Single();
                // With case ignored, "INV-" in the input matches the lower-case pattern inv-(\d+).
                control.MatchCase = false;
                control.MatchType = PatternMatchingTokenType.AllMatchMV;
                control.RegularExpression = @"inv-(\d+)";
                // The single input value holds three matches, INV-12, inv-7 and INV-300, whose
                // captured groups are 12, 7 and 300.
                test.InputValues = new[] { "INV-12, inv-7 and INV-300" };

                test.PerformTestWithCurrentValues();
                // AllMatchMV gives each captured group as a value of its own, in input order.
                Assert.Equal(new[] { "12", "7", "300" }, test.ResultValues);

                control.MatchType = PatternMatchingTokenType.AllMatches;
                test.PerformTestWithCurrentValues();
                // AllMatches joins the same three groups into one value with no separator: "12" +
                // "7" + "300" = "127300".
                Assert.Equal(new[] { "127300" }, test.ResultValues);

                // An unclosed group makes the expression invalid.
                control.RegularExpression = "(";
                test.PerformTestWithCurrentValues();
                // The only requirement is one result that is not the pattern text itself, so the
                // invalid expression must be reported rather than echoed.
                Assert.Single(test.ResultValues);
                Assert.NotEqual("(", test.ResultValues[0]);
            }
        }

        [Fact]
        public void SubstitutionControlTellsItsOwnerWhenMatchCaseIsToggled()
        {
            using (SubstitutionWithTestControl control = new SubstitutionWithTestControl())
            {
                int changes = 0;
                // Each ValueChanged raise adds one, so the count shows how many times the owner is
                // told.
                control.ValueChanged += (sender, e) => changes++;

                // Flipping whatever the current value is keeps the test independent of the
                // default.
                control.MatchCase = !control.MatchCase;

                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void PublicStampDialogSelectsTheListedStampWithTheSameIdAndAsksForAMissingImage()
        {
            using (PublicStampForm form = new PublicStampForm())
            {
                // The listed stamps have ids 1, 2 and 3; approved is the instance the form should
                // hand back.
                StampProperties approved = new StampProperties(2, "Approved");
                form.SetStampList(new[] { new StampProperties(1, "Draft"), approved, new StampProperties(3, "Paid") });
                int requests = 0;
                form.RequestStampBitmap += (sender, e) => requests++;

                // The object set here has approved's id, but it is a different instance with a
                // different name.
                form.SelectedStamp = new StampProperties(2, "Approved (copy)");

                // Assert.Same shows the form picks its own list entry by id, rather than keeping
                // the object it was given or matching by name.
                Assert.Same(approved, form.SelectedStamp);
                // Setting the selection raises RequestStampBitmap once.
                Assert.Equal(1, requests);

                // Null clears the selection instead of matching an entry in the list.
                form.SelectedStamp = null;
                Assert.Null(form.SelectedStamp);
            }
        }

        [Fact]
        public void PatternListKeepsAnAllMatchesPatternWhenAnotherPatternIsDeleted()
        {
            // PatternMatchingEditControl2 is found by name in the assembly of
            // PatternWithTestControl and created with a non-public constructor allowed.
            Type type = typeof(PatternWithTestControl).Assembly.GetType("Obnevio.QuickFields.Processes.UI.PatternMatchingEditControl2");
            using (EditPanelControlBase control = (EditPanelControlBase)Activator.CreateInstance(type, true))
            {
                // The first pattern returns OneMatch and the second AllMatches, so deleting the
                // first shows whether the remaining pattern keeps its own return type.
                control.Value = new List<PatternMatchingInformation>
                {
                    new PatternMatchingInformation("Invoice", SearchType.Text, "1", string.Empty, @"INV-\d+", false, PatternMatchingTokenType.OneMatch, false, false),
                    new PatternMatchingInformation("Amounts", SearchType.Text, "1", string.Empty, @"\d+\.\d\d", false, PatternMatchingTokenType.AllMatches, false, false),
                };
                // The control's record list is found by its child name.
                RecordList records = (RecordList)control.Controls.Find("uxRecords", true).Single();

                records.DeleteRecord(records.Records[0]);

                // Value is read back as a list; Single asserts that exactly one pattern is left.
                PatternMatchingInformation kept = ((List<PatternMatchingInformation>)control.Value).Single();
                Assert.Equal("Amounts", kept.TokenName);
                Assert.Equal(PatternMatchingTokenType.AllMatches, kept.ReturnType);
            }
        }

        [Fact]
        public void AutoAnnotationTypeKeepsTheColoursOfAValueOfAnotherType()
        {
            using (AutoAnnotationTypeEditControl control = new AutoAnnotationTypeEditControl())
            {
                // The value is a highlight, but it also carries redaction and underline colours,
                // and these must survive being set and read through the control.
                control.Value = new AnnotationTypeInformation { Type = AnnotationTypeEnum.Highlight, HighlightColor = Color.Orange, RedactionColor = Color.White, UnderlineColor = Color.Green };

                AnnotationTypeInformation saved = (AnnotationTypeInformation)control.Value;
                Assert.Equal(AnnotationTypeEnum.Highlight, saved.Type);
                // Colours are compared with ToArgb because Color.Equals also compares whether a
                // colour is a named one, so Color.Orange and an equal ARGB value could compare
                // unequal.
                Assert.Equal(Color.Orange.ToArgb(), saved.HighlightColor.ToArgb());
                Assert.Equal(Color.White.ToArgb(), saved.RedactionColor.ToArgb());
                Assert.Equal(Color.Green.ToArgb(), saved.UnderlineColor.ToArgb());
            }
        }

        [Fact]
        public void TemplateFilterForDocumentsWithoutATemplateLoadsSelectedAndSavesTheSameChoice()
        {
            using (TemplateFilter filter = new TemplateFilter())
            {
                // as the capture engine hands over its no-template-assigned setting
                filter.SetValue(new SELDEVEXFilter { UseNoTemplateFilter = true });
                // Loading a filter with the no-template setting turns the filter's selection on.
                Assert.True(filter.IsSelected);

                // A new SELDEVEXFilter receives the control's value, so the check covers the way
                // from object to control and back.
                SELDEVEXFilter saved = new SELDEVEXFilter();
                filter.GetValue(saved);
                Assert.True(saved.UseNoTemplateFilter);
            }
        }

        [Fact]
        public void TokenVerificationListKeepsTheDelimitersOfItsItemsWhenOneIsDeleted()
        {
            using (TokenVerificationRecordControl control = new TokenVerificationRecordControl())
            {
                // The two records carry different delimiters, ";" and a single space, so the check
                // below can tell whose delimiter the remaining item has.
                TokenVerificationInformation vendor = new TokenVerificationInformation { Name = "Vendor", Table = new Table("Vendors"), Column = new Column("VendorId"), Value = "%(Vendor Id)", Delimiter = ";" };
                TokenVerificationInformation po = new TokenVerificationInformation { Name = "PO", Table = new Table("Orders"), Column = new Column("PO"), Value = "%(PO)", Delimiter = " " };
                control.Value = new List<TokenVerificationInformation> { vendor, po };
                RecordList records = (RecordList)control.Controls.Find("uxRecords", true).Single();

                // Deleting the first record leaves PO as the only item.
                records.DeleteRecord(records.Records[0]);

                TokenVerificationInformation kept = ((List<TokenVerificationInformation>)control.Value).Single();
                Assert.Equal("PO", kept.Name);
                // The kept item's single-space delimiter must come back unchanged, neither trimmed
                // nor swapped for the deleted item's.
                Assert.Equal(" ", kept.Delimiter);
            }
        }

        [Fact]
        public void DisablingAnAutoMarkProcessMakesItReadOnlyAndSaysSo()
        {
            AutoFindOMRProcessProxy proxy = new AutoFindOMRProcessProxy();
            AutoOMRItemDesigner designer = new AutoOMRItemDesigner();
            // The designer is bound to the proxy before the event is hooked, so every
            // ReadOnlyChanged counted comes from the Enabled changes below.
            designer.Initialize(proxy);
            int changes = 0;
            proxy.ReadOnlyChanged += (sender, e) => changes++;

            // Disabling through the designer makes the proxy read-only and disabled and raises one
            // ReadOnlyChanged.
            designer.Enabled = false;
            Assert.True(proxy.ReadOnly);
            Assert.False(proxy.Enabled);
            Assert.Equal(1, changes);

            // Setting the same value again raises no further event, so the count stays at 1.
            designer.Enabled = false;
            Assert.Equal(1, changes);

            // Enabling clears read-only and raises the second event.
            designer.Enabled = true;
            Assert.False(proxy.ReadOnly);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void RealTimeLookupStaysDisabledWithoutALookupLicence()
        {
            // Precondition: the test process holds no Lookup feature; otherwise the rest of the
            // test would prove nothing.
            Assert.False(QFLicenseManager.HasFeature("Lookup"));
            Obnevio.QuickFields.Processes.Revision.RealTimeLookupProcess lookup = new Obnevio.QuickFields.Processes.Revision.RealTimeLookupProcess();

            // Without the licence the request to enable is overridden, and the process stays
            // disabled and read-only.
            lookup.Enabled = true;

            Assert.False(lookup.Enabled);
            Assert.True(lookup.ReadOnly);
        }

        [Fact]
        public void TokenVerificationIsKeptWithASpaceDelimiterAndWithoutATable()
        {
            TokenVerificationInformation verification = new TokenVerificationInformation();
            verification.Table = new Table("Vendors");
            verification.Column = new Column("VendorId");
            verification.Name = "Vendor";
            verification.Value = "%(Vendor Id)";
            verification.Delimiter = " ";

            // ReadBack writes the verification to XML and reads it into a new object, so every
            // value checked has passed through the file.
            TokenVerificationInformation read = ReadBack(verification);
            Assert.True(read.IsConfigured);
            Assert.Equal("Vendors", read.Table.Name);
            Assert.Equal("VendorId", read.Column.Name);
            Assert.Equal("%(Vendor Id)", read.Value);
            // A delimiter of one space must survive the XML.
            Assert.Equal(" ", read.Delimiter);

            // Once the table is removed, the read verification is no longer configured.
            verification.Table = null;
            Assert.False(ReadBack(verification).IsConfigured);
        }

        [Fact]
        public void AFieldVerificationNotYetGivenATableCanBeCopied()
        {
            // Only the criteria value is set; no table is given.
            Obnevio.QuickFields.Processes.Revision.RealTimeFieldVerificationProcess verification = new Obnevio.QuickFields.Processes.Revision.RealTimeFieldVerificationProcess();
            verification.Criteria.Value = "%(Vendor Id)";

            // Clone(false) must work on this half-filled state; like the original, the copy keeps
            // the value but has no table and so is not configured.
            Obnevio.QuickFields.Processes.Revision.RealTimeFieldVerificationProcess copy = (Obnevio.QuickFields.Processes.Revision.RealTimeFieldVerificationProcess)verification.Clone(false);

            Assert.False(copy.Criteria.IsConfigured);
            Assert.Equal("%(Vendor Id)", copy.Criteria.Value);
        }

        [Fact]
        public void ANotInFilterOnAMultivaluedFieldLoadsAndSavesAsDoesNotContain()
        {
            using (FieldFilterControl2 control = new FieldFilterControl2())
            {
                // A NotIn condition on a multi-valued string field with two values.
                control.Value = new FieldFilter { Name = "Colours", FieldType = Obnevio.ComponentModel.FieldType.StringType, IsMultiValued = true, ConditionType = Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator.NotIn, Values = new List<string> { "Red", "Blue" } };

                FieldFilter saved = control.Value;
                // Reading the value back gives MultivaluedNotContains instead of NotIn.
                Assert.Equal(Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator.MultivaluedNotContains, saved.ConditionType);
                // The values keep their order.
                Assert.Equal(new[] { "Red", "Blue" }, saved.Values.ToArray());
            }
        }

        [Fact]
        public void RealTimeRevisionTriggerKeepsItsFieldsKeyAndWhenItRuns()
        {
            Obnevio.QuickFields.Processes.Revision.DataProcessTrigger trigger = new Obnevio.QuickFields.Processes.Revision.DataProcessTrigger();
            // The key is a combined Keys value, Control plus F5, and the same combination must
            // come back.
            trigger.AcceleratorKey = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5;
            trigger.WhenViewed = true;
            // WhenSent is never set, and the read trigger reports it as false.
            trigger.WhenProcessed = false;
            trigger.Fields.Add(new FieldProperties { Id = 7, Name = "Invoice Number" });
            trigger.Fields.Add(new FieldProperties { Id = 9, Name = "Vendor" });

            StringBuilder xml = new StringBuilder();
            // Disposing the writer at the end of the using flushes all of the XML into the builder
            // before ToString is called.
            using (XmlWriter writer = XmlWriter.Create(xml))
                trigger.WriteXml(writer, null);
            Obnevio.QuickFields.Processes.Revision.DataProcessTrigger read = new Obnevio.QuickFields.Processes.Revision.DataProcessTrigger();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml.ToString())))
            {
                // MoveToContent skips the XML declaration that XmlWriter writes and leaves the
                // reader on the root element, where ReadXml starts.
                reader.MoveToContent();
                // Version 10.0 is passed as the version of the file being read.
                read.ReadXml(reader, new Version(10, 0), null);
            }

            Assert.Equal(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5, read.AcceleratorKey);
            Assert.True(read.WhenViewed);
            Assert.False(read.WhenSent);
            Assert.False(read.WhenProcessed);
            // The fields come back in the order they were added and keep their ids, with Vendor
            // still 9.
            Assert.Equal(new[] { "Invoice Number", "Vendor" }, read.Fields.Select(f => f.Name).ToArray());
            Assert.Equal(9, read.Fields[1].Id);
        }

        /// <summary>
        /// Round-trips a verification through XML into a fresh object, returning the new object and
        /// leaving the caller's as it was.
        /// </summary>
        static TokenVerificationInformation ReadBack(TokenVerificationInformation verification)
        {
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
                verification.WriteXml(writer, null);
            TokenVerificationInformation read = new TokenVerificationInformation();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml.ToString())))
            {
                reader.MoveToContent();
                read.ReadXml(reader, new Version(10, 0), null);
            }
            return read;
        }
    }

    /// <summary>
    /// The mark groups of an auto mark process: a collection's zones stand in one flat zone list,
    /// and removing zones or groups keeps the collections' and groups' places in step.
    /// </summary>
    public class AutoOMRCollectionTests
    {
        /// <summary>
        /// Builds a collection whose groups lie end to end: counts 3, 2, 4 give groups (0,3),
        /// (3,2), (5,4) and a Count of 9. Grouping is on only when counts are given.
        /// </summary>
        static AutoOMRCollection Collection(params int[] groupCounts)
        {
            AutoOMRCollection collection = new AutoOMRCollection();
            collection.UseGrouping = groupCounts.Length > 0;
            collection.Groups = new List<AutoOMRGroup>();
            int start = 0;
            foreach (int count in groupCounts)
            {
                collection.Groups.Add(new AutoOMRGroup(start, count, "Group " + start));
                start += count;
            }
            collection.Count = start;
            return collection;
        }

        static string Groups(AutoOMRCollection collection)
        {
            // Renders the groups as "start,count" pairs separated by spaces, for example "0,3 3,2
            // 5,4".
            return string.Join(" ", collection.Groups.Select(g => g.StartIndex + "," + g.Count));
        }

        [Fact]
        public void RemovingAZoneShrinksItsGroupMovesLaterGroupsAndDropsAnEmptiedGroup()
        {
            AutoOMRCollection collection = Collection(3, 2, 4);
            // Zone 4 lies in the second group (indices 3 and 4), so that group shrinks to 3,1 and
            // the third group moves from 5 to 4; the return value is expected to be 4.
            Assert.Equal(4, collection.RemoveZone(4));
            Assert.Equal("0,3 3,1 4,4", Groups(collection));
            Assert.Equal(8, collection.Count);

            // Zone 3 is now the only zone in the second group, so that group is dropped and the
            // last group moves to start 3.
            Assert.Equal(4, collection.RemoveZone(3));
            Assert.Equal("0,3 3,4", Groups(collection));

            // Without grouping, the count drops from 5 to 4 and 0 is returned.
            AutoOMRCollection ungrouped = Collection();
            ungrouped.UseGrouping = false;
            ungrouped.Count = 5;
            Assert.Equal(0, ungrouped.RemoveZone(2));
            Assert.Equal(4, ungrouped.Count);
        }

        [Fact]
        public void RemovingAGroupTakesItsZonesOutOfTheFlatListAndMovesWhatFollows()
        {
            // The flat list holds A0 and A1 at 0 to 1, B0 to B4 at 2 to 6 and C0 at 7; within B,
            // the groups are (0,2) and (2,3).
            AutoOMRCollectionCollection zones = new AutoOMRCollectionCollection(null, new AutoOMRZoneTemplate("AutoOMRTest"));
            zones.Add(Zones("A", 2), Collection());
            zones.Add(Zones("B", 5), Collection(2, 3));
            zones.Add(Zones("C", 1), Collection());

            // Removing group 0 of collection 1 takes B0 and B1 out of the flat list.
            zones.RemoveGroup(1, 0);

            Assert.Equal(new[] { "A0", "A1", "B2", "B3", "B4", "C0" }, zones.Cast<Zone>().Select(z => z.Name).ToArray());
            AutoOMRCollection b = zones.Collections[1];
            Assert.Equal(3, b.Count);
            // B's remaining group moves to start 0 with its three zones, and C's start falls from
            // 7 to 5.
            Assert.Equal("0,3", Groups(b));
            Assert.Equal(5, zones.Collections[2].StartIndex);

            // Removing A takes its two zones out, so B starts at 0 and C at 3, leaving 3 + 1 = 4
            // zones.
            zones.RemoveCollection(0);
            Assert.Equal(0, zones.Collections[0].StartIndex);
            Assert.Equal(3, zones.Collections[1].StartIndex);
            Assert.Equal(4, zones.Count);
        }

        [Fact]
        public void RemovingOneMarkZoneShrinksTheGroupThatHoldsIt()
        {
            AutoOMRCollectionCollection zones = new AutoOMRCollectionCollection(null, new AutoOMRZoneTemplate("AutoOMRTest"));
            zones.Add(Zones("A", 2), Collection());
            // Flat indices are A0 0, A1 1 and B0 2 up to B4 6; B's groups are (0,2) and (2,3).
            zones.Add(Zones("B", 5), Collection(2, 3));

            // the last group's zone B3 (no collection is selected)
            zones.RemoveSingleZone(5);
            // That group shrinks from 2,3 to 2,2, and NextSubIndex is expected to be 1 afterwards.
            Assert.Equal("0,2 2,2", Groups(zones.Collections[1]));
            Assert.Equal(1, zones.NextSubIndex);

            // the first group's zone B0; the next group moves up
            zones.RemoveSingleZone(2);
            // Flat index 2 is B's first zone, so the first group drops from 0,2 to 0,1 and the
            // second group's start goes from 2 to 1.
            Assert.Equal("0,1 1,2", Groups(zones.Collections[1]));
            Assert.Equal(new[] { "A0", "A1", "B1", "B2", "B4" }, zones.Cast<Zone>().Select(z => z.Name).ToArray());
        }

        /// <summary>
        /// Makes count mark zones, each 10 by 10 and placed 20 apart on one row, named with the
        /// prefix plus their index, for example B0 to B4.
        /// </summary>
        static ZoneCollection Zones(string prefix, int count)
        {
            ZoneCollection zones = new ZoneCollection(null, new AutoOMRZoneTemplate("AutoOMRTest"));
            for (int i = 0; i < count; i++)
                zones.Add(new AutoOMRZone(new Point(i * 20, 0), new Size(10, 10), prefix + i));
            return zones;
        }
    }
}
