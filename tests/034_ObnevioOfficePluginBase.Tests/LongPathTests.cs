using System;
using System.IO;
using Obnevio.OfficePlugin.Base;
using Xunit;

public class LongPathTests
{
    [Fact]
    public void FilesAndFoldersWorkBeyondMaxPath()
    {
        string root = Path.Combine(Path.GetTempPath(), "lp-" + Guid.NewGuid().ToString("N"));
        string folder = root;
        for (int i = 0; i < 5; i++)
        {
            // Five 60-character folders on top of the temp path push the file path past 300
            // characters, beyond the 260-character MAX_PATH.
            folder = Path.Combine(folder, new string((char)('a' + i), 60));
        }
        string file = Path.Combine(folder, "Quarterly report.docx");
        string moved = Path.Combine(folder, "Quarterly report (1).docx");
        Assert.True(file.Length > 300);
        try
        {
            Assert.False(LongDirectory.Exists(folder));
            LongDirectory.CreateDirectory(folder);
            using (FileStream stream = LongFile.Create(file))
            {
                stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
            }

            Assert.True(LongFile.Exists(file));
            Assert.Equal(3, LongFile.GetLength(file));
            Assert.Equal(folder, LongPath.GetDirectoryName(file));
            Assert.Equal(".docx", LongPath.GetExtension(file));
            Assert.Equal(new[] { file }, LongDirectory.GetFiles(folder));
            Assert.False(LongFile.IsReadOnly(file));
            LongFile.SetAttributes(file, FileAttributes.ReadOnly);
            Assert.True(LongFile.IsReadOnly(file));
            // ReadOnly is cleared again before the file is moved and deleted.
            LongFile.SetAttributes(file, FileAttributes.Normal);

            LongFile.Move(file, moved);
            Assert.False(LongFile.Exists(file));
            using (FileStream stream = LongFile.OpenRead(moved))
            {
                Assert.Equal(3, stream.Length);
            }
            LongFile.Delete(moved);
            Assert.False(LongFile.Exists(moved));
        }
        finally
        {
            // The root itself is short, so Directory.Exists can check it. The deep tree is removed
            // through LongDirectory.
            if (Directory.Exists(root))
            {
                LongDirectory.Delete(root, true);
            }
        }
    }

    [Fact]
    public void NamesAreSplitFromTheTextAlone()
    {
        // Only a dot after the last separator counts. A dot in a folder name or a trailing dot
        // gives "", and null gives null.
        Assert.Equal(".gz", LongPath.GetExtension(@"C:\Backups\site.tar.gz"));
        Assert.Equal(string.Empty, LongPath.GetExtension(@"C:\My.Documents\README"));
        Assert.Equal(string.Empty, LongPath.GetExtension("draft."));
        Assert.Null(LongPath.GetExtension(null));

        Assert.Equal(@"C:\Docs", LongPath.GetDirectoryName(@"C:\Docs\a.docx"));
        // The \\?\ prefix is stripped, and its UNC form returns \\server\share.
        Assert.Equal(@"C:\Docs", LongPath.GetDirectoryName(@"\\?\C:\Docs\a.docx"));
        Assert.Equal(@"\\server\share", LongPath.GetDirectoryName(@"\\?\UNC\server\share\a.docx"));
        Assert.Equal(@"C:\", LongPath.GetDirectoryName(@"C:\a.docx"));
        Assert.Equal("/", LongPath.GetDirectoryName("/a.docx"));
        // A root has no parent and gives null. A bare file name gives "".
        Assert.Null(LongPath.GetDirectoryName(@"C:\"));
        Assert.Null(LongPath.GetDirectoryName("/"));
        Assert.Equal(string.Empty, LongPath.GetDirectoryName("a.docx"));
    }

    [Fact]
    public void SamePathIgnoresRelativeStepsAndTrailingSeparators()
    {
        string folder = Path.Combine(Path.GetTempPath(), "same");
        // Paths are compared after resolving ".." and dropping trailing separators. Null never
        // matches.
        Assert.True(LongPath.AreTheSamePath(Path.Combine(folder, "x", "..", "a.docx"), Path.Combine(folder, "a.docx")));
        Assert.True(LongPath.AreTheSamePath(folder + Path.DirectorySeparatorChar, folder));
        Assert.False(LongPath.AreTheSamePath(Path.Combine(folder, "a.docx"), Path.Combine(folder, "b.docx")));
        Assert.False(LongPath.AreTheSamePath(null, folder));
    }
}
