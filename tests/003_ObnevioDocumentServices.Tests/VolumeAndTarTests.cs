using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Obnevio.DocumentServices;
using Obnevio.DocumentServices.ZipLib.Tar;
using Obnevio.RepositoryAccess;
using Xunit;

namespace Obnevio.DocumentServices.Tests
{
    public class VolumeAndTarTests
    {
        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ds-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Job: build a volume on disk with a folder, a document and a text page.</summary>
        [Fact]
        public void VolumeMaker_WritesTocAndPageFiles()
        {
            string dir = TempDir();
            string text = Path.Combine(TempDir(), "page.txt");
            File.WriteAllText(text, "hello volume");

            var maker = new VolumeMaker(Path.Combine(dir, "vol"), "VOL1");
            maker.StartEntries();
            maker.StartFolder(new CommonEntryProperties { Name = "Invoices" });
            maker.StartDocument(new CommonEntryProperties { Name = "Invoice 1" });
            maker.StartPage(new PageAttributes { HasText = true });
            maker.AddPagePart(PagePart.Text, text);
            maker.EndPage();
            maker.EndDocument();
            maker.EndFolder();
            maker.EndEntries();

            var toc = new XmlDocument();
            toc.Load(Path.Combine(dir, "vol", "toc.xml"));
            var ns = new XmlNamespaceManager(toc.NameTable);
            ns.AddNamespace("LF", "http://obnevio.com/namespaces/cr/");
            XmlElement folder = (XmlElement)toc.SelectSingleNode("//LF:folder", ns);
            Assert.Equal("Invoices", folder.GetAttribute("name"));
            XmlElement document = (XmlElement)folder.SelectSingleNode("LF:doc", ns);
            Assert.Equal("Invoice 1", document.GetAttribute("name"));
            Assert.True(File.Exists(Path.Combine(dir, "vol", "vol.xml")));
            XmlElement page = (XmlElement)document.SelectSingleNode("LF:pg", ns);
            Assert.Equal("1", page.GetAttribute("hastxt"));
            // the text goes in as UTF-16 under the page's store path
            string stored = Directory.GetFiles(Path.Combine(dir, "vol"), "*00000001.txt", SearchOption.AllDirectories).Single();
            Assert.Equal("hello volume", File.ReadAllText(stored, Encoding.Unicode));
            Directory.Delete(dir, true);
            Directory.Delete(Path.GetDirectoryName(text), true);
        }

        [Fact]
        public void VolumeMaker_TemplatesWithoutFields_StayInProps()
        {
            string dir = TempDir();
            var maker = new VolumeMaker(Path.Combine(dir, "vol"), "VOL1");
            maker.StartTemplatesAndFields();
            maker.AddTemplate(new TemplateInfo { Name = "Letters", Description = "" });
            maker.EndTemplatesAndFields();
            maker.StartEntries();
            maker.EndEntries();

            var props = new XmlDocument();
            props.Load(Path.Combine(dir, "vol", "prop.xml"));
            var ns = new XmlNamespaceManager(props.NameTable);
            ns.AddNamespace("LF", "http://obnevio.com/namespaces/cr/");
            XmlElement template = (XmlElement)props.SelectSingleNode("//LF:pset", ns);
            Assert.Equal("Letters", template.GetAttribute("name"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void VolumeMaker_AttachmentAnnotation_GetsAPathItsBytesCanBeWrittenTo()
        {
            string dir = TempDir();
            var maker = new VolumeMaker(Path.Combine(dir, "vol"), "VOL1");
            maker.StartEntries();
            maker.StartDocument(new CommonEntryProperties { Name = "Letter" });
            maker.StartPage();
            string path = maker.AddAnnotation(new AttachmentAnnotation { FileName = "a.txt", MimeType = "text/plain" }, new OptionalAnnotationProperties());
            File.WriteAllText(path, "attached");
            maker.EndPage();
            maker.EndDocument();
            maker.EndEntries();

            Assert.Equal("attached", File.ReadAllText(path));
            Directory.Delete(dir, true);
        }

        static string ReadString(byte[] block, int offset, int length)
        {
            return Encoding.UTF8.GetString(block, offset, length).TrimEnd('\0', ' ');
        }

        /// <summary>The briefcase stream is a ustar archive: header blocks with valid checksums, data padded to blocks, two zero blocks at the end.</summary>
        [Fact]
        public void BriefcaseStream_WritesUstarEntries()
        {
            string file = Path.Combine(TempDir(), "text.bin");
            File.WriteAllBytes(file, Encoding.ASCII.GetBytes("0123456789"));
            string longName = string.Join("/", Enumerable.Repeat("directory", 12)) + "/file.txt";
            var entries = new List<ITarEntry>
            {
                new FileTarEntry("a/xml.xml", new MemoryStream(Encoding.ASCII.GetBytes("<x/>"))),
                new FileTarEntry("b/range.txt", file, 2, 5),
                new FileTarEntry(longName, file),
            };
            byte[] tar;
            using (var stream = new BriefcaseStream(entries.GetEnumerator()))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                tar = memory.ToArray();
            }

            Assert.Equal(0, tar.Length % 512);
            var names = new List<string>();
            var contents = new List<string>();
            int position = 0;
            while (tar.Skip(position).Take(512).Any(b => b != 0))
            {
                byte[] header = tar.Skip(position).Take(512).ToArray();
                long stored = Convert.ToInt64(ReadString(header, 148, 8), 8);
                for (int i = 148; i < 156; i++) header[i] = (byte)' ';
                Assert.Equal(header.Sum(b => (long)b), stored);
                Assert.Equal("ustar", ReadString(header, 257, 6));
                string prefix = ReadString(header, 345, 155);
                string name = ReadString(header, 0, 100);
                names.Add(prefix.Length > 0 ? prefix + "/" + name : name);
                int size = (int)Convert.ToInt64(ReadString(header, 124, 12), 8);
                contents.Add(Encoding.ASCII.GetString(tar, position + 512, size));
                position += 512 + (size + 511) / 512 * 512;
            }
            Assert.Equal(new[] { "a/xml.xml", "b/range.txt", longName }, names);
            Assert.Equal(new[] { "<x/>", "2345", "0123456789" }, contents);
            Assert.Equal(position + 1024, tar.Length);
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        [Fact]
        public void TarHeader_NameThatCannotBeSplit_Throws()
        {
            var header = new LfTarHeader { Name = new string('n', 120) };
            Assert.Throws<ArgumentException>(() => header.GetBytes());
        }
    }
}
