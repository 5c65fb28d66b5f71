namespace Obnevio.Compatibility
{
    using System.Xml;

    /// <summary>
    /// Static class that contains compatible XmlReader methods. These methods
    /// are typically needed to read old workflow definitions from a file, as 
    /// the internal document structure may have changed over the years (ie. 
    /// changing an "IResourceString" reference to a "ResourceString").
    /// </summary>
    public static class XmlCompatibility
    {
        /// <summary>
        /// Calls ReadResourceString(XmlReader, out bool, out string, out string) with the out arguments unused.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static bool ReadResourceString(XmlReader reader)
        {
            // The out values are discarded; only whether a ResourceString element was consumed
            // matters to the caller.
            bool        b;
            string      g, x;
            return ReadResourceString(reader, out b, out g, out x);
        }

        /// <summary>
        /// If the current XmlReader node is a ResourceString element, 
        /// will return true and locate to the next node. The arguments guid and id
        /// contain the corresponding information.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="lookupResourceString"></param>
        /// <param name="guid"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool ReadResourceString(XmlReader reader, out bool lookupResourceString, out string guid, out string id)
        {
            if (reader.Name == "ResourceString")
            {
                // Lookup is true only when the attribute text equals "True" exactly, since the
                // comparison is case-sensitive; a missing attribute compares as false.
                lookupResourceString = (string.Compare(reader.GetAttribute("Lookup"), bool.TrueString) == 0);
                guid = reader.GetAttribute("External");
                id = reader.GetAttribute("Name");
                // The reader is advanced past the element only on a match, so the caller can test
                // the same node for other element names when this returns false.
                reader.Read();

                return true;
            }
            else
            {
                // Out values are set to false and empty on a non-match so callers never see
                // unassigned data.
                lookupResourceString = false;
                guid = string.Empty;
                id = string.Empty;
                return false;
            }
        }

    }
}
