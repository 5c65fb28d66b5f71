using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.IO.Compression;

namespace Obnevio.Serialization
{
    /// <summary>
    /// This class works in most cases. There will be cases where certain objects cannot be serialized (i.e. they have no 
    /// parameterless constructor) or deserialized properly.
    /// </summary>
    public static class BinarySerialize
    {
        /// <summary>
        /// Serialize the object into bytes
        /// </summary>
        /// <param name="data">Object to serialize</param>
        /// <param name="bytes">The serialized bytes</param>
        public static bool TrySerializeData(object data, out byte[] bytes)
        {
            // Returns false for null data or when serialization throws SerializationException;
            // other exceptions propagate.
            bytes = null;

            if (data != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    try
                    {
                        formatter.Serialize(memoryStream, data);
                        bytes = memoryStream.ToArray();
                        return true;
                    }
                    catch (SerializationException)
                    {
                        // Fail silently
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Deserializes the bytes into an object of type <typeparamref name="T"/>
        /// </summary>
        /// <param name="bytes">Bytes to deserialize</param>
        public static T DeserializeData<T>(byte[] bytes)
        {
            // The cast throws InvalidCastException when the stream holds another type.
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return (T)formatter.Deserialize(memoryStream);
            }
        }

        /// <summary>
        /// Deserializes <paramref name="bytes"/> into an object.
        /// </summary>
        /// <param name="bytes">Bytes to deserialize</param>
        /// <param name="type">Type of object that <paramref name="bytes"/> represent.</param>
        /// <returns>The deserialized object.</returns>
        public static object DeserializeData(byte[] bytes, System.Type type)
        {
            // The type argument is not used; the returned object is whatever type the stream
            // holds.
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return formatter.Deserialize(memoryStream);
            }
        }

        /// <summary>
        /// Serializes the specified <paramref name="value"/> into a compressed memory stream.
        /// </summary>
        /// <param name="value">Value to serialize into a compressed memory stream.</param>
        /// <returns>The <see cref="MemoryStream"/> containing the serialized and compressed <paramref name="value"/>.</returns>
        public static MemoryStream SerializeToCompressedMemoryStream(object value)
        {
            MemoryStream memoryStream = new MemoryStream();
            // leaveOpen is true so the memory stream survives disposal of the GZip stream;
            // disposing it first flushes the compressed data.
            using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(gzipStream, value);
            }
            // Rewound so the caller can read from the start.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        /// <summary>
        /// Deserializes the specified <paramref name="memoryStream"/> from a compressed memory stream into an object.
        /// </summary>
        /// <param name="memoryStream">A compressed <see cref="MemoryStream"/> of a serialized object.</param>
        /// <returns>The deserialized <see cref="object"/> representing the serialized object in <paramref name="memoryStream"/>.</returns>
        public static object DeserializeCompressedMemoryStream(MemoryStream memoryStream)
        {
            // Disposing the GZip stream also disposes the passed memory stream.
            using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return formatter.Deserialize(gzipStream);
            }
        }


        /// <summary>
        /// Deserializes the specified <paramref name="memoryStream"/> from a compressed memory stream into an object.
        /// </summary>
        /// <param name="memoryStream">A compressed <see cref="MemoryStream"/> of a serialized object.</param>
        /// <returns>The deserialized <typeparamref name="T"/> representing the serialized object in <paramref name="memoryStream"/>.</returns>
        public static T DeserializeCompressedMemoryStream<T>(MemoryStream memoryStream) where T : class
        {
            object deserialized = DeserializeCompressedMemoryStream(memoryStream);
            // Returns null instead of throwing when the type does not match.
            return (deserialized as T);
        }
    }
}
