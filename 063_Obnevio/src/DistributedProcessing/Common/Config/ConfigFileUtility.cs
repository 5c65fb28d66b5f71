using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Obnevio.DistributedProcessing.Common.Config
{
    /// <summary>
    /// Reads and writes the cluster's XML configuration files (data contracts).
    /// </summary>
    public static class ConfigFileUtility
    {
        public static T ReadObjFromFile<T>(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }

        /// <summary>
        /// Writes to a temporary file first and then replaces the file, so a failed write never
        /// leaves a half-written configuration behind.
        /// </summary>
        public static void WriteObjToFile<T>(T obj, string filePath)
        {
            string directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(directory);
            string tempPath = filePath + ".tmp";
            using (XmlWriter writer = XmlWriter.Create(tempPath, new XmlWriterSettings { Indent = true }))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, obj);
            }
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            File.Move(tempPath, filePath);
        }
    }
}
