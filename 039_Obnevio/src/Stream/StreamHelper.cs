/*
 * Writes the string into a MemoryStream, flushes the writer, and rewinds the stream to position 0
 * for reading.
 */
namespace Obnevio.Stream;

using System.IO;

public class StreamHelper
{
    public static Stream GenerateStreamFromString(string s)
    {
        var stream = new MemoryStream();
        var writer = new StreamWriter(stream);
        writer.Write(s);
        writer.Flush();
        stream.Position = 0;
        return stream;
    }
}
