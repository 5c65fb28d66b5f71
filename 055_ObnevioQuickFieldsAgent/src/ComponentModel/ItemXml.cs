/*
 * Turns items into data-contract XML and back, building each serializer in one place so that the
 * four trigger types are always passed as known types and are accepted where a member's declared
 * type is more general. Save and SaveList create the file's folder, then write indented UTF-8.
 * Load and LoadList read the file back under the type's own root element name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Obnevio.QuickFields.Agent.ComponentModel
{
    /// <summary>
    /// Reads and writes the agent's items (schedules, session references, results, settings...) as data-contract
    /// XML, the same form they travel in over WCF. Item files live under AppInfo.BaseDirectory.
    /// </summary>
    public static class ItemXml
    {
        static readonly Type[] knownTypes = new Type[]
        {
            typeof(RunOnceTrigger), typeof(DailyTrigger), typeof(WeeklyTrigger), typeof(MonthlyTrigger)
        };

        static DataContractSerializer Serializer(Type type, string elementName)
        {
            // An empty name keeps the root name and namespace of the type's contract; otherwise
            // the root is that name in the empty namespace.
            return string.IsNullOrEmpty(elementName)
                ? new DataContractSerializer(type, knownTypes)
                : new DataContractSerializer(type, elementName, string.Empty, knownTypes);
        }

        public static void Write(XmlWriter writer, object item, string elementName)
        {
            // Uses the item's runtime type, so a subclass is written under its own contract.
            Serializer(item.GetType(), elementName).WriteObject(writer, item);
        }

        public static T Read<T>(XmlReader reader, string elementName)
        {
            // Skips the XML declaration and whitespace so that ReadObject starts on the root
            // element.
            reader.MoveToContent();
            return (T)Serializer(typeof(T), elementName).ReadObject(reader);
        }

        /// <summary>
        /// Loads one item file; null when it is missing or unreadable.
        /// </summary>
        public static T Load<T>(string file) where T : class
        {
            if (!File.Exists(file))
            {
                return null;
            }
            using (XmlReader reader = XmlReader.Create(file))
            {
                return Read<T>(reader, null);
            }
        }

        public static void Save(string file, object item)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (XmlTextWriter writer = new XmlTextWriter(file, System.Text.Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                Write(writer, item, null);
            }
        }

        public static void SaveList<T>(string file, List<T> items)
        {
            Save(file, items);
        }

        public static List<T> LoadList<T>(string file)
        {
            // A missing file gives an empty list, so callers never get null.
            return Load<List<T>>(file) ?? new List<T>();
        }
    }
}
