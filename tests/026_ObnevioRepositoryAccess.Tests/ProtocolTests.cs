/*
 * Tests the repository access library without a server: the binary entry-list reader, page sets,
 * LINQ to LFQL translation, path merging, security identifiers and rules, error mapping and page
 * text. The entry listing is built byte by byte in memory, so each test controls the exact layout
 * the reader sees. Other tests feed small values into one class and compare its output with a
 * result traced by hand.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using MileVia.Security.Principal;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Linq;
using Xunit;

namespace Obnevio.RepositoryAccess.Tests
{
    public class ListingStreamTests
    {
        /// <summary>
        /// Builds a listing with the given first int, followed by version, code page, a counts
        /// block, the column count, the entry count, two column definitions and two rows; passing a
        /// different first int lets the malformed test reuse the layout.
        /// </summary>
        private static byte[] Listing(int magic)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(magic);
            w.Write((ushort)3);                 // version
            w.Write((ushort)65001);             // UTF-8
            // The block length counts its type byte plus four ints, 1 + 16 = 17; block type 0 is
            // the counts block.
            w.Write((ushort)17);                // counts block
            w.Write((byte)0);
            w.Write(1); w.Write(2); w.Write(0); w.Write(0);
            w.Write(2);                         // columns
            w.Write((uint)2);                   // entries
            // Each column entry is a ushort 2 for its two bytes, then the column id and its data
            // type.
            w.Write((ushort)2); w.Write((byte)ColumnID.Id); w.Write((byte)ColumnDataType.Int);
            w.Write((ushort)2); w.Write((byte)ColumnID.Name); w.Write((byte)ColumnDataType.String);
            // The C# literal holds a single backslash, so the name travels as Scan\001.
            byte[] name = Encoding.UTF8.GetBytes("Scan\\001");
            // row 1: id 7, name sent and kept in string slot 5
            w.Write(0x0201FA02);
            // An int value: a zero byte, its type, a four-byte length, then the value.
            w.Write((byte)0); w.Write((byte)ColumnDataType.Int); w.Write((uint)4); w.Write(7);
            w.Write((byte)0); w.Write((byte)ColumnDataType.String); w.Write((byte)2); w.Write((byte)5); w.Write(name.Length); w.Write(name);
            // row 2: id 8, name taken from slot 5
            w.Write(0x0201FA02);
            w.Write((byte)0); w.Write((byte)ColumnDataType.Int); w.Write((uint)4); w.Write(8);
            // Mode 1 with slot 5 sends no bytes for this string; the reader must fill in the name
            // it kept from row 1.
            w.Write((byte)0); w.Write((byte)ColumnDataType.String); w.Write((byte)1); w.Write((byte)5);
            w.Flush();
            return ms.ToArray();
        }

        [Fact]
        public void Parse_ReadsCountsColumnsAndRows_WithCachedStrings()
        {
            EntryListReader reader = new EntryListReader(new MemoryStream(Listing(0x0201FA02)));
            // The reader gets the document count of 2 from the counts block, and row 2's name from
            // the string cache.
            Assert.True(reader.Parse());
            Assert.Equal(2, reader.EntryCounts.DocumentCount);
            Assert.Equal(new[] { ColumnID.Id, ColumnID.Name }, reader.GetColumns().Select(c => c.id).ToArray());
            var rows = reader.GetValues();
            Assert.Equal(2, rows.Count);
            Assert.Equal(7, rows[0][0].value);
            Assert.Equal(8, rows[1][0].value);
            // a backslash in a name is the protocol's "/" inside a name
            Assert.Equal("Scan/001", rows[0][1].value);
            Assert.Equal("Scan/001", rows[1][1].value);
        }

        [Fact]
        public void Parse_SkipsAnOptionalBlockOfAnotherType()
        {
            byte[] listing = Listing(0x0201FA02);
            // bytes 8-26 hold the counts block and its length: put a 3-byte block of type 1 there
            byte[] other = listing.Take(8).Concat(new byte[] { 3, 0, 1, 0xAA, 0xBB }).Concat(listing.Skip(27)).ToArray();
            EntryListReader reader = new EntryListReader(new MemoryStream(other));
            Assert.True(reader.Parse());
            Assert.Equal(new[] { ColumnID.Id, ColumnID.Name }, reader.GetColumns().Select(c => c.id).ToArray());
            // Reading on to row 2 shows that the reader skipped exactly the three declared bytes.
            Assert.Equal(8, reader.GetValues()[1][0].value);
        }

        [Fact]
        public void Parse_WrongMagic_IsMalformed()
        {
            EntryListReader reader = new EntryListReader(new MemoryStream(Listing(0x12345678)));
            Assert.Throws<MalformedDataException>(() => reader.Parse());
        }
    }

    public class RequestFormingTests
    {
        [Fact]
        public void PageSet_MergesRangesIntoTheProtocolForm()
        {
            // Pages 5, 1 and 2 plus 3 and 9 to 11 merge into sorted runs 1-3, 5 and 9-11: three
            // ranges with 3 + 1 + 3 = 7 pages.
            PageSet set = new PageSet(new[] { 5, 1, 2 });
            set.AddRange(new PageRange(3, 3));
            set.AddRange(new PageRange(9, 11));
            Assert.Equal("1-3,5,9-11", set.ToString());
            Assert.Equal(3, set.RangeCount);
            Assert.Equal(7, set.GetTotalPageCount());
            Assert.True(new PageSet(new PageRange(2, 3)).IsSubsetOf(set));
            // Page 4 is not in the set, so the range 4 to 5 is no subset even though 5 is.
            Assert.False(new PageSet(new PageRange(4, 5)).IsSubsetOf(set));
        }

        [Fact]
        public void Query_BecomesLfqlWithBindVariables()
        {
            // Null arguments are enough because only the expression tree is translated; the query
            // is never run.
            QueryProvider provider = new QueryProvider(null, null);
            IQueryable<EntryRow> entries = new QueryableData<EntryRow>(provider);
            IQueryable<EntryRow> query = entries
                .Where(e => e.Name.StartsWith("Inv") && (e.ParentId == 1 || e.PageCount > 10))
                .OrderByDescending(e => e.LastModified)
                .Take(5);
            QueryTranslator translator = new QueryTranslator();
            translator.Translate(query.Expression);
            string sql = translator.BuildSql();
            // Take(5) becomes TOP 5; only the start and end are checked, so the column list in
            // between is free.
            Assert.StartsWith("SELECT TOP 5 entry_id, name, ", sql);
            Assert.EndsWith(" FROM LF.entry WHERE ((name LIKE :p0 AND (parent_id = :p1 OR page_count > :p2))) ORDER BY modify_date DESC", sql);
            // Each constant becomes a bind variable numbered in order of appearance; StartsWith
            // becomes LIKE with % added to the value.
            Assert.Equal(new object[] { "Inv%", 1, 10 }, translator.Parameters);
        }

        [Fact]
        public void EntryPath_Merge_DropsTheNameThatDotDotCancels()
        {
            // In "C\..\D" the ".." cancels C, leaving D under \A\B; in "..\D" it cancels B of the
            // base path.
            Assert.Equal("\\A\\B\\D", EntryPath.Merge("\\A\\B", "C\\..\\D"));
            Assert.Equal("\\A\\D", EntryPath.Merge("\\A\\B", "..\\D"));
        }
    }

    public class IdentifierAndAclTests
    {
        [Fact]
        public void SecurityIdentifier_RoundTripsBetweenTextAndBinary()
        {
            LFSecurityIdentifier sid = new LFSecurityIdentifier("S-1-5-21-3623811015-3361044348-30300820-1013");
            byte[] binary = sid.GetBinaryForm();
            Assert.Equal(sid.BinaryLength, binary.Length);
            // A SID's binary form is 8 header bytes plus 4 per sub-authority; this one has five,
            // so 8 + 20 = 28.
            Assert.Equal(28, binary.Length);
            Assert.Equal(sid, new LFSecurityIdentifier(binary, 0));
            Assert.True(new LFSecurityIdentifier("S-1-1-0").IsWellKnown(System.Security.Principal.WellKnownSidType.WorldSid));
        }

        /// <summary>
        /// Rejected cases: empty text, no S prefix, revision 2, a non-numeric part and 16
        /// sub-authorities, one more than a SID can hold.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("X-1-5-21")]
        [InlineData("S-2-5-21")]
        [InlineData("S-1-5-abc")]
        [InlineData("S-1-5-1-2-3-4-5-6-7-8-9-10-11-12-13-14-15-16")]
        public void SecurityIdentifier_RejectsMalformedText(string text)
        {
            Assert.Throws<ArgumentException>(() => new LFSecurityIdentifier(text));
        }

        [Fact]
        public void EntrySecurity_MergesAndRemovesRightsOfOnePrincipal()
        {
            LFSecurityIdentifier alice = new LFSecurityIdentifier("S-1-5-21-1-2-3-1001");
            LFSecurityIdentifier bob = new LFSecurityIdentifier("S-1-5-21-1-2-3-1002");
            EntrySecurity security = new EntrySecurity();
            security.AddAccessRule(new EntryAccessRule(alice, EntryRights.Read, AccessControlType.Allow));
            security.AddAccessRule(new EntryAccessRule(alice, EntryRights.Browse, AccessControlType.Allow));
            security.AddAccessRule(new EntryAccessRule(bob, EntryRights.Delete, AccessControlType.Deny));

            CommonAccessRule[] rules = security.GetAccessRules().Cast<CommonAccessRule>().ToArray();
            // Alice's two allow rules merge into one rule holding both rights, beside Bob's deny
            // rule.
            Assert.Equal(2, rules.Length);
            // deny rules come first
            Assert.Equal(AccessControlType.Deny, rules[0].AccessControlType);
            Assert.Equal((int)(EntryRights.Read | EntryRights.Browse), rules[1].RightsMask);

            // Removing one right from a merged rule keeps the rule with the rights that remain.
            security.RemoveAccessRule(new EntryAccessRule(alice, EntryRights.Browse, AccessControlType.Allow));
            rules = security.GetAccessRules().Cast<CommonAccessRule>().ToArray();
            Assert.Equal((int)EntryRights.Read, rules.Single(r => r.AccessControlType == AccessControlType.Allow).RightsMask);

            // RemoveAccessRuleAll drops all of Bob's deny rules whatever rights it is given,
            // leaving Alice's rule alone.
            security.RemoveAccessRuleAll(new EntryAccessRule(bob, EntryRights.Read, AccessControlType.Deny));
            Assert.Single(security.GetAccessRules().Cast<CommonAccessRule>());
        }

        [Fact]
        public void ClientPermission_IntersectWithUnrestricted_KeepsTheRestrictedSide()
        {
            Obnevio.RepositoryAccess.Common.ObnevioClientPermission one = new Obnevio.RepositoryAccess.Common.ObnevioClientPermission();
            one.AddRepository(Obnevio.RepositoryAccess.Common.ObnevioRepositoryAccess.PasswordAuth, "srv", "REPO");
            Obnevio.RepositoryAccess.Common.ObnevioClientPermission all =
                new Obnevio.RepositoryAccess.Common.ObnevioClientPermission(System.Security.Permissions.PermissionState.Unrestricted);
            // An unrestricted permission must not widen the result: intersecting in either order
            // still covers the one repository.
            Assert.True(one.IsSubsetOf(all.Intersect(one)));
            Assert.True(one.IsSubsetOf(one.Intersect(all)));
        }
    }

    public class ErrorMappingTests
    {
        [Fact]
        public void DecodeError_MapsStatusAndCodeToExceptionAndMessage()
        {
            ObnevioRepositoryException notFound = ProtocolUtil.DecodeError(404, 9021);
            Assert.IsType<ObjectNotFoundException>(notFound);
            Assert.Equal(9021, notFound.ErrorCode);
            // The message is the text for the code followed by the code in brackets.
            Assert.Equal("The page was not found. [9021]", notFound.Message);

            Assert.IsType<LockedObjectException>(ProtocolUtil.DecodeError(423, 9014));
            Assert.IsType<AccessDeniedException>(ProtocolUtil.DecodeError(403, 0));
            // A code with no text of its own falls back to a generic message that carries the
            // number.
            Assert.Equal("Repository error 12345.", ObnevioResource.LookupObnevioErrorMessage(12345));
        }
    }

    public class PageTextTests
    {
        [Fact]
        public void WordsReader_LastWord_EndsAtItsLastCharacter_ThenTheStreamEnds()
        {
            WordsReader words = new WordsReader(new StringReader("ab cd"));
            words.Read();
            PageTextWord last = words.Read();
            // In "ab cd" the d sits at position 4; the last word has no separator because the text
            // ends there.
            Assert.Equal(4, last.EndPosition);
            Assert.Equal("", last.Separator);
            Assert.Null(words.Read());
            Assert.True(words.EndOfStream);
        }

        [Fact]
        public void WordsReader_WordEndedByASupplementaryCjkCharacterOrALoneHighSurrogate_LosesNoWord()
        {
            // Positions: a 0, b 1, the supplementary character takes 2 and 3 as a surrogate pair,
            // c 4, d 5, the lone high surrogate 6, x 7.
            WordsReader words = new WordsReader(new StringReader("ab\U00020000cd\uD800x"));
            Assert.Equal(1, words.Read().EndPosition);
            PageTextWord cjk = words.Read();
            Assert.Equal("\U00020000", cjk.Text);
            Assert.Equal(2, cjk.StartPosition);
            // "cd" ends at 5, and the next word read is x, so no word is lost around the lone
            // surrogate.
            Assert.Equal(5, words.Read().EndPosition);
            Assert.Equal("x", words.Read().Text);
        }

        [Fact]
        public void TextLinker_RangeEndingOnAWordsFirstCharacter_CoversThatWord()
        {
            MemoryStream locations = new MemoryStream();
            using (WordLocationsWriter writer = new WordLocationsWriter(locations))
            {
                writer.Write(new Common.LfRectangle(10, 10, 20, 10));
                writer.Write(new Common.LfRectangle(300, 10, 20, 10));
            }
            TextLinker linker = new TextLinker(new WordsReader(new StringReader("ab cd")), new WordLocationsReader(locations.ToArray()));
            // The range 0 to 3 ends on the c of "cd", so it reaches both words and yields both
            // rectangles.
            Assert.Equal(2, linker.GetRectanglesInRange(new TextRange(0, 3)).Count);
        }

        [Fact]
        public void TemplateInfo_ReadFromAnEmptyPset_LeavesTheNextPsetToRead()
        {
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader("<col xmlns='http://obnevio.com/namespaces/cr/'><pset id='1' name='A'/><pset id='2' name='B'/></col>"));
            // The reader stands on the first, empty pset; after FromXml it must stand on the
            // second one, or the next read would miss B.
            reader.ReadToFollowing("pset", "http://obnevio.com/namespaces/cr/");
            new TemplateInfo().FromXml(reader);
            TemplateInfo next = new TemplateInfo();
            next.FromXml(reader);
            Assert.Equal("B", next.Name);
        }
    }
}
