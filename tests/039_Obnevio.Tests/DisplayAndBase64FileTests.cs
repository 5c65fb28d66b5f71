using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Obnevio.Serialization;
using Xunit;

public class DisplayAndBase64FileTests
{
    [Fact]
    public void EqualDisplaysAreOneKeyAndSortByTextAscending()
    {
        // Two Displays with the same value and text are equal and hash alike, so the set keeps
        // one.
        HashSet<Obnevio.Display<Type>> keys = new HashSet<Obnevio.Display<Type>> { new Obnevio.Display<Type>(typeof(string), "Text"), new Obnevio.Display<Type>(typeof(string), "Text") };
        Assert.Single(keys);

        List<Obnevio.Display<Type>> list = new List<Obnevio.Display<Type>> { new Obnevio.Display<Type>(typeof(int), "b"), new Obnevio.Display<Type>(typeof(long), "a") };
        // Sorting goes by text, not by value: "a" (long) comes before "b" (int).
        list.Sort();
        Assert.Equal("a", list[0].DisplayValue);
    }

    [Fact]
    public void PlainBase64ElementReadInAppendModeIsAddedToTheFile()
    {
        string file = Path.GetTempFileName();
        try
        {
            File.WriteAllText(file, "first ");
            using (XmlReader reader = XmlReader.Create(new StringReader("<Data>" + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("second")) + "</Data>")))
            {
                // MoveToContent puts the reader on the Data element before its content is read.
                reader.MoveToContent();
                // Append mode adds the decoded bytes after the existing text instead of
                // overwriting it.
                reader.ReadBase64ElementToFile("Data", file, FileMode.Append);
            }
            Assert.Equal("first second", File.ReadAllText(file));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
