/*
 * Exercises the batch processor's component model through xUnit tests: token resolution and
 * publishing, condition evaluation, XML round trips of annotations, repository archives and
 * fields, per-item undo, zone collections and their events, the page designer, command state, and
 * naming and deleting processes. Several tests call TestHost.Start and then read or set the
 * BPManager singleton's session, current item and current page, so they share global state.
 * Placing the class in the BPManager collection makes xUnit run it one test at a time with any
 * other class in that collection. Nested types subclass product classes to reach protected members
 * or to attach designers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Xunit;

namespace Obnevio.BatchProcessor.Tests
{
    [Collection("BPManager")]
    public class ModelTests
    {
        [Fact]
        public void TokensOfAPageAreResolvedIntoProcessText()
        {
            TokenDictionary tokens = new TokenDictionary();
            tokens["Vendor"] = "Acme";
            tokens["Invoice Number"] = "INV-17";

            using (BPTokenResolver resolver = new BPTokenResolver(tokens))
            {
                // Token names match regardless of case, so %(vendor) picks up the value stored
                // under Vendor, and a name with a space such as Invoice Number works inside
                // %(...).
                Assert.Equal("Invoice INV-17 from Acme", resolver.ResolveTokens("Invoice %(Invoice Number) from %(vendor)"));
            }
        }

        [Fact]
        public void PublishedTokensAreReadBackWithTheirValues()
        {
            TokenDictionary tokens = new TokenDictionary();
            tokens["Vendor"] = "Acme";
            // An array value is expected to come back as an array token, which GetDataType checks
            // after the round trip.
            tokens["Lines"] = new[] { "one", "two" };
            System.Text.StringBuilder xml = new System.Text.StringBuilder();
            // Publish writes the dictionary as XML into the StringBuilder, and Create parses that
            // text into a new dictionary.
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(xml))
                tokens.Publish(writer, null);

            TokenDictionary read = TokenDictionary.Create(xml.ToString());

            // The lookup uses the lowercase name, so after reading back the keys must still match
            // regardless of case.
            Assert.Equal("Acme", read["vendor"]);
            Assert.Equal(new[] { "one", "two" }, (string[])read["Lines"]);
            Assert.Equal(Interop.BPINTERFACES10Lib.BPTokenDataType.bpTokenDataTypeArray, read.GetDataType("Lines"));
        }

        [Fact]
        public void TokenConditionClassifiesPagesByTokenValue()
        {
            // The definition gives the token name, the expression %(Vendor) that yields its
            // values, and a Variant type.
            TokenConditionDefinition vendor = new TokenConditionDefinition("Vendor", "%(Vendor)", TokenType.Variant);
            TokenEvaluator evaluator = new TokenEvaluator();

            // The page's values come as an array, and StartsWith with the operand Acme accepts
            // Acme Corp and rejects Globex.
            Assert.True(evaluator.EvaluateToken(vendor, new[] { "Acme Corp" }, ConditionOperator.StartsWith, new List<object> { "Acme" }));
            Assert.False(evaluator.EvaluateToken(vendor, new[] { "Globex" }, ConditionOperator.StartsWith, new List<object> { "Acme" }));
            // MatchRegex treats the operand as a pattern: INV-2024-17 fits four digits, a dash and
            // one or more digits.
            Assert.True(evaluator.EvaluateToken(vendor, new[] { "INV-2024-17" }, ConditionOperator.MatchRegex, new List<object> { @"^INV-\d{4}-\d+$" }));
        }

        [Fact]
        public void RegexConditionsOnNumbersIgnoreCaseUnlessCaseSensitiveAsOnStrings()
        {
            // As text, 1e20 reads 1E+20, so a lowercase e matches only when case is ignored; the
            // test expects that by default for strings, doubles and floats.
            Assert.True(ConditionEvaluator.EvaluateString("1E+20", ConditionOperator.MatchRegex, new List<object> { "e" }));
            Assert.True(ConditionEvaluator.EvaluateDouble(1e20, ConditionOperator.MatchRegex, new List<object> { "e" }));
            Assert.True(ConditionEvaluator.EvaluateFloat(1e20f, ConditionOperator.MatchRegex, new List<object> { "e" }));
            // With CaseSensitive the lowercase e no longer matches the uppercase E of 1E+20, so
            // the result is false.
            Assert.False(ConditionEvaluator.EvaluateDouble(1e20, ConditionOperator.MatchRegex, ConditionModifiers.CaseSensitive, new List<object> { "e" }));
        }

        [Fact]
        public void ATokenThatKeepsItsValuesUniqueIsComparedByItsValueType()
        {
            // The flags combine a base type with multi-value bits; TokenType is expected to give
            // back String alone, while IsMultiValued reports the multi-value part.
            TokenConditionDefinition lines = new TokenConditionDefinition("Lines", "%(Lines)", TokenType.String | TokenType.MultiValued | TokenType.MultiValuedDefaultUnique);
            TokenEvaluator evaluator = new TokenEvaluator();

            Assert.Equal(TokenType.String, lines.TokenType);
            Assert.True(lines.IsMultiValued);
            // Equal with the single operand two succeeds against the values one and two, because
            // one of them equals it.
            Assert.True(evaluator.EvaluateToken(lines, new[] { "one", "two" }, ConditionOperator.Equal, new List<object> { "two" }));
        }

        [Fact]
        public void SavedAnnotationFileLoadsTheSameAnnotations()
        {
            // The .bxa file goes into a folder that TestHost.TempFolder provides for this test.
            string file = Path.Combine(TestHost.TempFolder("annotations"), "page1.bxa");
            // The textbox gets its rectangle through the constructor and the box through the
            // property, so the round trip covers both ways of setting one.
            TextboxAnnotation note = new TextboxAnnotation(new Rectangle(10, 20, 110, 40));
            note.Text = "Approved";
            RectangleAnnotation box = new RectangleAnnotation();
            box.Rectangle = new Rectangle(5, 5, 50, 60);

            // Building the serializer with annotations and calling Close writes the file; the
            // one-argument constructor reads it back.
            new AnnotationSerializer(file, new Annotation[] { note, box }).Close();
            AnnotationSerializer loaded = new AnnotationSerializer(file);

            Assert.Equal(2, loaded.Annotations.Count);
            // Order and concrete type must survive the round trip: textbox first, rectangle
            // second.
            TextboxAnnotation loadedNote = Assert.IsType<TextboxAnnotation>(loaded.Annotations[0]);
            Assert.Equal("Approved", loadedNote.Text);
            Assert.Equal(new Rectangle(10, 20, 110, 40), loadedNote.Rectangle);
            Assert.Equal(new Rectangle(5, 5, 50, 60), Assert.IsType<RectangleAnnotation>(loaded.Annotations[1]).Rectangle);
            // The loaded textbox is expected to report IsReadOnly.
            Assert.True(loadedNote.IsReadOnly);
        }

        [Fact]
        public void UndoOfAnItemOnlyUndoesThatItemsChanges()
        {
            // TestHost.Start brings up the BPManager session whose UndoManager is used below.
            TestHost.Start();
            DocumentClass invoice = TestHost.AddDocumentClass("Invoice");
            DocumentClass receipt = TestHost.AddDocumentClass("Receipt");
            IBPUndo undo = BPManager.Instance.CurrentSession.UndoManager;
            List<string> undone = new List<string>();
            // Each item registers its own Rename handler, and the handler receives the value
            // passed to Add, here Bill.
            undo[invoice].Register<string>("Rename", oldName => undone.Add(oldName));
            undo[receipt].Register<string>("Rename", oldName => undone.Add("receipt:" + oldName));

            // Only the invoice records a change, so the receipt has nothing to undo, and one Undo
            // empties the invoice's history.
            undo[invoice].Add("Rename", "Bill");

            Assert.False(undo[receipt].CanUndo());
            undo[invoice].Undo();
            Assert.Equal(new[] { "Bill" }, undone.ToArray());
            Assert.False(undo[invoice].CanUndo());
        }

        [Fact]
        public void ANewZoneFromATemplateTakesTheDefaultUnit()
        {
            TestHost.Start();
            // The collection has no owner and a properties template named Zones; a zone it creates
            // is expected to use the percent unit.
            ZoneCollection zones = new ZoneCollection(null, new ComponentModel.Design.ZonePropertiesTemplate("Zones"));

            Zone zone = zones.CreateNewZone();

            Assert.Equal(Interop.BPINTERFACES10Lib.ZoneExUnitEnum.bpZoneExUnitPercent, zone.UnitType);
        }

        [Fact]
        public void ZoneChangesOfAZoneProcessAreReportedForUndo()
        {
            ZoneCollection zones = new ZoneCollection();
            List<ZoneChangedEventArgs> changes = new List<ZoneChangedEventArgs>();
            List<Zone[]> cleared = new List<Zone[]>();
            Zone zone = new Zone(Point.Empty, new Size(100, 50), "Zone 1");
            zones.Add(zone);
            // Handlers attach after the zone is added, so only changes made after the add are
            // recorded.
            zones.ZoneChanged += (sender, e) => changes.Add(e);
            zones.ZonesCleared += (sender, e) => cleared.Add(e.Value);

            // Renaming and moving each raise ZoneChanged with the old value: Zone 1 as OldName,
            // then the 100 by 50 rectangle at the origin as OldRegion.
            zone.Name = "Total";
            zone.Rectangle = new Rectangle(1, 2, 3, 4);
            // Clear raises ZonesCleared once with the removed zones, and the rename after it must
            // raise nothing, leaving two changes.
            zones.Clear();
            zone.Name = "After removal";

            Assert.Equal(2, changes.Count);
            Assert.Equal("Zone 1", changes[0].OldName);
            Assert.Equal(new Rectangle(0, 0, 100, 50), changes[1].OldRegion);
            Assert.Same(zone, Assert.Single(cleared)[0]);
        }

        [Fact]
        public void RepositoryArchiveKeepsOnlyWhatIsInUseAndReadsBackWhatItWrote()
        {
            RepositoryInfo info = new RepositoryInfo();
            TemplateProperties invoice = new TemplateProperties(1, "Invoice");
            invoice.Fields.Add(new FieldProperties { Id = 7, Name = "Amount" });
            info.ArchiveTemplate(invoice);
            // Template 2 is archived here as Letter and again below as Letter v2; neither version
            // is marked in use, so both are removed.
            info.ArchiveTemplate(new TemplateProperties(2, "Letter"));
            info.ArchiveAdditionalFields(new[] { new FieldProperties { Id = 8, Name = "Vendor" }, new FieldProperties { Id = 9, Name = "Old" } });
            info.ArchiveTemplate(new TemplateProperties(2, "Letter v2"));

            // TrackUnusedItems starts a marking pass: items reported through NotifyItemIsInUse
            // survive RemoveUnusedItems, and the rest, template 2 and field 9, are dropped.
            info.TrackUnusedItems();
            info.NotifyItemIsInUse(invoice);
            // A new FieldProperties carrying only Id 8 keeps the archived Vendor field, so the
            // in-use match goes by id, not by instance.
            info.NotifyItemIsInUse(new FieldProperties { Id = 8 });
            info.RemoveUnusedItems();

            System.Text.StringBuilder xml = new System.Text.StringBuilder();
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(xml))
                info.WriteXml(writer, null);
            RepositoryInfo read = new RepositoryInfo();
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(xml.ToString())))
                read.ReadXml(reader, new Version(1, 0), null);

            TemplateProperties template = Assert.Single(read.LongTermTemplates);
            Assert.Equal("Invoice", template.Name);
            Assert.Equal("Amount", Assert.Single(template.Fields).Name);
            Assert.Equal("Vendor", Assert.Single(read.LongTermFields).Name);
        }

        [Fact]
        public void FieldValuesAreSavedAndReadBackWhenSomeFieldsHaveNoValue()
        {
            TemplateProperties invoice = new TemplateProperties(1, "Invoice");
            foreach (string name in new[] { "Vendor", "Note", "Amount" })
                invoice.Fields.Add(new FieldProperties { Id = invoice.Fields.Count + 1, Name = name });
            BPFields fields = new BPFields();
            fields.Template = invoice;
            // Vendor gets one value, Amount an empty array and Note nothing, so the saved XML
            // covers each case.
            fields.SetFieldValue(invoice["Vendor"], new object[] { "Acme" });
            fields.SetFieldValue(invoice["Amount"], new object[0]);

            System.Text.StringBuilder xml = new System.Text.StringBuilder();
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(xml))
            {
                // The fields sit inside a Document element with a Next sibling after them, so the
                // test can check where reading stops.
                writer.WriteStartElement("Document");
                ((ISessionXmlSerialize)fields).WriteXml(writer, null);
                writer.WriteElementString("Next", "");
                writer.WriteEndElement();
            }
            BPFields read = new BPFields();
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(xml.ToString())))
            {
                // ReadToFollowing puts the reader on the BPFields element that WriteXml produced
                // before ReadXml starts.
                reader.ReadToFollowing("BPFields");
                ((ISessionXmlSerialize)read).ReadXml(reader, new Version(1, 0), null);
                // After ReadXml the reader must be on Next, having consumed the whole BPFields
                // element and nothing past it.
                Assert.Equal("Next", reader.Name);
            }

            Assert.Equal(new object[] { "Acme" }, read.FieldValueStore["Vendor"]);
            // Amount comes back as an empty value list, not as a missing entry.
            Assert.Empty(read.FieldValueStore["Amount"]);
        }

        [Fact]
        public void FieldsAreComparedByTheirTemplates()
        {
            BPFields invoice = new BPFields();
            invoice.Template = new TemplateProperties(4, "Invoice");
            BPFields sameInvoice = new BPFields();
            sameInvoice.Template = new TemplateProperties(4, "Invoice");
            BPFields receipt = new BPFields();
            receipt.Template = new TemplateProperties(5, "Receipt");

            // Fields with equal templates compare as zero, and Invoice (4) sorts before Receipt
            // (5) in both directions.
            Assert.Equal(0, invoice.CompareTo(sameInvoice));
            Assert.True(invoice.CompareTo(receipt) < 0);
            Assert.True(receipt.CompareTo(invoice) > 0);
        }

        [Fact]
        public void AConditionGroupCopiesItsConditionsIntoANewList()
        {
            CompositeConditionEx group = new CompositeConditionEx();
            CompositeConditionEx child = new CompositeConditionEx();
            group.Add(child);

            // Building a List from the group enumerates its children; the copy holds the same
            // child instance, and adding the child set its Parent to the group.
            List<IConditionNode> copy = new List<IConditionNode>(group);

            Assert.Same(child, Assert.Single(copy));
            Assert.Same(group, ((IConditionNode)child).Parent);
        }

        /// <summary>
        /// A subclass of the group type, used to show that reading back keeps only nodes of the
        /// group's own class.
        /// </summary>
        public sealed class OMRCondition : CompositeConditionEx
        {
        }

        [Fact]
        public void AConditionGroupReadsBackOnlyItsOwnConditionClasses()
        {
            CompositeConditionEx group = new CompositeConditionEx();
            group.Add(new CompositeConditionEx());
            // One plain group and one OMRCondition are written, and only the plain group is
            // expected after reading.
            group.Add(new OMRCondition());
            System.Text.StringBuilder xml = new System.Text.StringBuilder();
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(xml))
            {
                // The test opens and closes the Condition element itself, and WriteXml writes the
                // group's content inside it.
                writer.WriteStartElement("Condition");
                group.WriteXml(writer);
                writer.WriteEndElement();
            }

            CompositeConditionEx read = new CompositeConditionEx();
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(xml.ToString())))
            {
                // MoveToContent puts the reader on the Condition element before ReadXml.
                reader.MoveToContent();
                read.ReadXml(reader);
            }

            Assert.IsType<CompositeConditionEx>(Assert.Single(read));
        }

        [Fact]
        public void ThePageDesignerFollowsTheCurrentPage()
        {
            TestHost.Start();
            Document document = new Document();
            Page first = new Page();
            Page second = new Page();
            document.Add(first);
            document.Add(second);
            // With a two-page document as the current item, CurrentPageDesigner is expected to
            // switch to each page as it becomes CurrentPage.
            BPManager.Instance.CurrentItem = document;

            BPManager.Instance.CurrentPage = first;
            Assert.Same(first, BPManager.Instance.CurrentPageDesigner.Item);
            BPManager.Instance.CurrentPage = second;
            Assert.Same(second, BPManager.Instance.CurrentPageDesigner.Item);
        }

        /// <summary>The action commands as a menu refreshes their state.</summary>
        public sealed class ActionCommands : BPCommands
        {
            public ActionCommands()
                : base(System.Windows.Forms.RightToLeft.No)
            {
            }

            public bool IsEnabled(string id)
            {
                // Builds a command with the given id, runs it through the ActionItemUpdated
                // handler, which sets Enabled, and returns that flag.
                Project.Command command = new Project.Command();
                command.ID = id;
                ActionItemUpdated(null, command);
                return command.Enabled;
            }
        }

        [Fact]
        public void StoreAndTestCommandsAreDisabledWhileNoItemIsSelected()
        {
            TestHost.Start();
            // With no current item, both the store and test actions must report disabled.
            BPManager.Instance.CurrentItem = null;
            ActionCommands commands = new ActionCommands();

            Assert.False(commands.IsEnabled("Action.StoreItem"));
            Assert.False(commands.IsEnabled("Action.TestProcess"));
        }

        /// <summary>
        /// The Designer attribute ties this collection type to ZoneDesigner, so
        /// CreateAnnotationDesigner can return one that the test casts.
        /// </summary>
        [System.ComponentModel.Designer(typeof(ZoneDesigner), typeof(AnnotationCollectionDesigner))]
        public sealed class RegionZones : ZoneCollection
        {
        }

        public sealed class DeletingZoneMenu : ZoneContextMenu
        {
            /// <summary>
            /// Passes null as the first base argument, along with the zones, zone and designer that
            /// the menu acts on.
            /// </summary>
            public DeletingZoneMenu(ZoneCollection zones, Zone zone, ZoneDesigner designer)
                : base(null, zones, zone, designer)
            {
            }

            public void Delete()
            {
                // Calls the protected click handler directly, as the menu item would, with null
                // event args.
                DeleteZoneClicked(this, null);
            }
        }

        [Fact]
        public void DeletingAZoneFromItsMenuTakesItOutOfTheCollection()
        {
            TestHost.Start();
            RegionZones zones = new RegionZones();
            Zone first = new Zone(new Point(0, 0), new Size(10, 10), "First");
            Zone second = new Zone(new Point(10, 0), new Size(10, 10), "Second");
            zones.Add(first);
            zones.Add(second);
            ZoneDesigner designer = (ZoneDesigner)AnnotationCollectionDesigner.CreateAnnotationDesigner(zones, null);

            // Deleting the second zone must leave the first alone in the collection.
            new DeletingZoneMenu(zones, second, designer).Delete();

            Assert.Same(first, Assert.Single(zones));
        }

        /// <summary>A process whose designer records the name each update sees.</summary>
        [System.ComponentModel.Designer(typeof(UpdateRecorder), typeof(BPItemDesigner))]
        public sealed class StampProcess : ProcessProxy
        {
            /// <summary>
            /// Names that the designer's OnUpdate saw, in call order.
            /// </summary>
            public readonly List<string> UpdatedNames = new List<string>();
            /// <summary>
            /// Counts Dispose(bool) calls, so a test can check that a delete disposes exactly once.
            /// </summary>
            public int Disposals;

            public StampProcess(string name)
                : base("Plugins.Stamp")
            {
                // The base constructor takes Plugins.Stamp, and the display name is set
                // afterwards.
                Name = name;
            }

            protected override void Dispose(bool disposing)
            {
                Disposals++;
                // The base Dispose still runs after the count, so the process's own cleanup is
                // kept.
                base.Dispose(disposing);
            }
        }

        public sealed class UpdateRecorder : BPItemDesigner
        {
            protected override void OnUpdate(string property)
            {
                // Records the item's name as it stands when the update arrives.
                StampProcess process = (StampProcess)Item;
                process.UpdatedNames.Add(process.Name);
            }
        }

        [Fact]
        public void AProcessAddedUnderATakenNameIsUpdatedUnderItsNewName()
        {
            TestHost.Start();
            ProcessList processes = new ProcessList("Processes");
            processes.Add(new StampProcess("Stamp"));
            StampProcess second = new StampProcess("Stamp");

            // Adding a second process named Stamp makes the list rename it to Stamp (1); the
            // designer must see only the new name, in one update.
            processes.Add(second);

            Assert.Equal("Stamp (1)", second.Name);
            Assert.Equal(new[] { "Stamp (1)" }, second.UpdatedNames.ToArray());
        }

        [Fact]
        public void DeletingAProcessDisposesItOnce()
        {
            TestHost.Start();
            StampProcess process = new StampProcess("Stamp");

            // DeleteItem must return true and leave exactly one Dispose(bool) call.
            Assert.True(new Runtime.ItemProcessor().DeleteItem(process));

            Assert.Equal(1, process.Disposals);
        }
    }
}
