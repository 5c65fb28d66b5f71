using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Obnevio.Serialization
{
   [ Obsolete("Use Obnevio.Serialization.ObjectSerializer") ]
   public static class XmlSerialize
	{
      /// <summary>
      /// Cache of serializers built with a custom root, keyed by GenerateKey. Serializers built
      /// with an XmlRootAttribute are not reused by the framework, so the cache keeps repeated
      /// calls from building a new one each time. Access to the dictionary is guarded by a lock on
      /// the dictionary itself.
      /// </summary>
      private static Dictionary<string, XmlSerializer> serializers = new Dictionary<string, XmlSerializer>();

      /// <summary>
      /// Deserializes XML to an object of type T.
      /// </summary>
      /// <typeparam name="T">The type of object to deserialize the XML string to.</typeparam>
      /// <param name="xml">The XML string to deserialize.</param>
      /// <returns>The deserialized object or default(T).</returns>
      public static T DeserializeObject<T>(string xml)
      {
         // Only XmlException is caught here. Errors the serializer reports as
         // InvalidOperationException, such as malformed content or an unsupported type, still
         // reach the caller.
         try
         {
            using (StringReader reader = new StringReader(xml))
            {
               XmlSerializer serializer = new XmlSerializer(typeof(T));
               return (T)serializer.Deserialize(reader);
            }
         }
         catch (XmlException ex)
         {
            // Failed to deserialize.
            ExceptionHandler.DiagnosticException(ex);  
         } 
         // Reached only after a caught XmlException, so a default(T) result means either parse
         // failure or a serialized null.
         return default(T);
      }

		/// <summary>
		/// Deserializes XML to an object of type T.
		/// </summary>
		/// <typeparam name="T">The type of object to deserialize the XML to.</typeparam>
		/// <param name="reader">The XmlReader to read the XML from.</param>
		/// <returns>The deserialized object.</returns>
		public static T DeserializeObject<T> ( XmlReader reader )
		{
			XmlSerializer serializer = new XmlSerializer ( typeof ( T ) );
			return ( T ) serializer.Deserialize ( reader );
		}

		/// <summary>
		/// Deserializes XML to an object of type T based on the stream provided.
		/// </summary>
		/// <typeparam name="T">The type of object to deserialize the XML to.</typeparam>
		/// <param name="reader">The stream to deserialize.</param>
		/// <returns>The deserialized object.</returns>
		public static T DeserializeObject<T> ( Stream reader )
		{
			XmlSerializer serializer = new XmlSerializer ( typeof ( T ) );
			return ( T ) serializer.Deserialize ( reader );
		}


		/// <summary>
		/// Deserializes XML to an object of type T. 
		/// </summary>
		/// <param name="elementName">
		///	Use this to set the name of the xml element. If you do not
		///	specify a name, the object's type name will be used as the 
		///	element name.
		///	</param>
		/// <returns>Deserialized object or default(T).</returns>
		public static T DeserializeObject<T> ( XmlReader reader, string elementName )
		{
         XmlSerializer serializer = null;

			// The key joins the assembly-qualified type name and the element name. The same type
			// with a different root name gets its own serializer. A null and an empty element name
			// produce the same key.
			string key = GenerateKey<T>(elementName);

			lock ( serializers )
			{

			// Try to find a serializer for the type and element name specified.
			if ( serializers.ContainsKey ( key ) )
			{
            serializer = serializers[key];
			}

			// Create the serializer if it wasn't found.
			else
			{
				// Add a new serializer containing two arguments: the type to be serialized 
				// and the Root attribute. Use the serializer's ElementName property instead of the SerlializableAttribute.
				serializers.Add( key, 
               new XmlSerializer( typeof(T), new XmlRootAttribute(elementName) ) );
            // Read back from the dictionary so both branches end with the cached instance.
            serializer = serializers[key];
			}
			}

			// The cache never stores null, so this check always passes. The default(T) return
			// after it is never reached.
			if (serializer != null)
			{
				return (T)serializer.Deserialize( reader );
			}

			return default(T);
		}

      /// <summary>
      /// Deserializes XML to an instance of the type.
      /// </summary>
      /// <param name="objectType">The type you want the XML to deserialize to.</param>
      /// <param name="objectXml">The XML string you want to deserialize.</param>
      /// <returns>The deserialized object or null.</returns>
      public static object DeserializeObject(Type objectType, string objectXml) 
      { 
         // This uses the type's own root name. The string is wrapped in an XmlReader, so settings
         // from XmlReader.Create apply rather than those of a bare StringReader.
         XmlSerializer serializer = new XmlSerializer(objectType);
         using (XmlReader reader = XmlReader.Create(new StringReader(objectXml))) 
         {
            return serializer.Deserialize(reader); 
         }
      }

		/// <summary>
		/// Deserializes XML to an instance of the type.
		/// </summary>
		/// <param name="objectType">The type you want the XML to deserialize to.</param>
		/// <param name="reader">The XmlReader to read the XML from.</param>
		/// <returns>The deserialized object or null.</returns>
		public static object DeserializeObject ( Type objectType, XmlReader reader ) 
		{ 
			XmlSerializer serializer = new XmlSerializer(objectType);
			return serializer.Deserialize(reader); 
		}

		/// <summary>
		/// Deserializes XML to an instance of the type.
		/// </summary>
		/// <param name="objectType">The type you want the XML to deserialize to.</param>
		/// <param name="reader">The XmlReader to read the XML from.</param>
		/// <param name="elementName">
		///	Use this to set the name of the xml element. If you do not
		///	specify a name, the object's type name will be used as the 
		///	element name.
		///	</param>
		/// <returns>The deserialized object or null.</returns>
		public static object DeserializeObject ( Type objectType, XmlReader reader, string elementName ) 
		{ 
			// The serializer with a custom root is taken from the shared cache, like the generic
			// XmlReader overload.
			XmlSerializer serializer = GetSerializer ( objectType, elementName );
			return serializer.Deserialize(reader); 
		}
		
		/// <summary>
		/// Serializes an object to xml based on the type and writes to the XmlWriter using the declared element name.
		/// </summary>
		/// <param name="objectType">The type of object to serialize.</param>
		/// <param name="value">The instance of an object that who value to serialize.</param>
		/// <param name="writer">The XmlWeriter to write the output to.</param>
		public static void SerializeObject(
			Type						objectType, 
			object					value, 
			XmlWriter				writer ) 
		{
			XmlSerializer serializer = new XmlSerializer(objectType);
			serializer.Serialize ( writer, value );
		}

		/// <summary>
		/// Serializes an object to xml based on the type and writes to the XmlWriter.
		/// </summary>
		/// <param name="objectType">The type of object to serialize.</param>
		/// <param name="value">The instance of an object that who value to serialize.</param>
		/// <param name="writer">The XmlWeriter to write the output to.</param>
		/// <param name="elementName">
		///	Use this to set the name of the xml element. If you do not
		///	specify a name, the object's type name will be used as the 
		///	element name.
		///	</param>
		public static void SerializeObject(
			Type		objectType, 
			object		value, 
			XmlWriter	writer, 
			string		elementName ) 
		{
			// This takes the serializer with a custom root from the shared cache, the same as the
			// non-generic deserialize overload.
			XmlSerializer serializer = GetSerializer ( objectType, elementName );
			serializer.Serialize ( writer, value );
		}

		/// <summary>
		/// This uses a custom root with a stream and takes the serializer from the shared cache.
		/// </summary>
		public static T DeserializeObject<T> ( Stream reader, string elementName )
		{
			XmlSerializer serializer = GetSerializer(typeof(T), elementName);
			return (T)serializer.Deserialize(reader);
		}

		/// <summary>
		/// Serializes an object to XML to XmlWriter.
		/// </summary>
		/// <typeparam name="T">The type of the object.</typeparam>
		/// <param name="obj">The object to serialize.</param>
		/// <param name="writer">The XmlWeriter to write the output to.</param>
		public static void SerializeObject<T>(T obj, XmlWriter writer) 
		{
			if ( writer == null )
			{
				// The writer is checked up front. The serializer does not validate it itself, so a
				// null writer would fail later with a less clear error.
				throw ER.NewArgumentNullException( "writer" );
			}

			XmlSerializer serializer = new XmlSerializer(typeof(T));
			serializer.Serialize(writer, obj );
		}

		/// <summary>
		/// Serializes an object to XML to the provided stream.
		/// </summary>
		/// <typeparam name="T">The type of the object.</typeparam>
		/// <param name="obj">The object to serialize.</param>
		/// <param name="writer">The Stream to write the output to.</param>
		public static void SerializeObject<T>(T obj, Stream writer ) 
		{
			if ( writer == null )
			{
				throw ER.NewArgumentNullException( "writer" );
			}

			XmlSerializer serializer = new XmlSerializer(typeof(T));
			serializer.Serialize(writer, obj );
		}

		/// <summary>
		/// Serializes an object to xml and writes to the XmlWriter.
		/// </summary>
		/// <typeparam name="T">The type of object to serialize.</typeparam>
		/// <param name="obj">The instance of the object to serialize.</param>
		/// <param name="writer">The XmlWriter to write the output to.</param>
		/// <param name="elementName">
		///	Use this to set the name of the xml element. If you do not
		///	specify a name, the object's type name will be used as the 
		///	element name.
		///	</param>
		public static void SerializeObject<T>(T obj, XmlWriter writer, string elementName) 
		{
			if ( writer == null )
			{
				throw ER.NewArgumentNullException( "writer" );
			}

         XmlSerializer serializer = null;
			// This uses the same cache and key scheme as the generic XmlReader deserialize
			// overload, so a serializer created by one overload is reused by the other.
			string key = GenerateKey<T>( elementName );

			lock ( serializers )
			{

			// Try to find a serializer for the type and element name specified.
			if ( serializers.ContainsKey ( key ) )
			{
            serializer = serializers[key];
			}

			// Create the serializer if it wasn't found.
			else
			{
				// Add a new serializer containing two arguments: the type to be serialized 
				// and the Root attribute. Use the serializer's ElementName property instead of the SerlializableAttribute.
				serializers.Add(key, 
               new XmlSerializer(typeof(T), new XmlRootAttribute(elementName)));
            serializer = serializers[key];
			}
			}

			// The cache never stores null, so this branch always runs.
			if (serializer != null)
			{
				// Serialize to XML.
				serializer.Serialize(writer, obj);
			}
		}
		
		/// <summary>
		/// Serializes an object to XML.
		/// </summary>
		/// <returns>XML of serialization or string.Empty on error.</returns>
      [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
         public static string SerializeObject<T>(T obj)
		{
			StringBuilder sb = new StringBuilder();

			try
			{
				// The string is read inside the using block, before the writer is disposed.
				// XmlWriter.Create over a StringBuilder buffers output, so reading sb at this
				// point relies on Serialize having flushed it. The declaration uses the UTF-16
				// encoding of the StringBuilder.
				using (XmlWriter w = XmlWriter.Create(sb) )
            {
               XmlSerializer serializer = new XmlSerializer(typeof(T));
               serializer.Serialize(w, obj);
               return sb.ToString();
            }
         }
         catch (InvalidOperationException ex)
         {
            ExceptionHandler.DiagnosticException(ex);
         }
         catch (XmlException ex)
         {
            ExceptionHandler.DiagnosticException(ex);
         }

         // Reached only after a caught serialization error. An empty string therefore signals
         // failure and is never valid XML output.
         return string.Empty;
		}

		/// <summary>
		/// Converts the type and the element name provided to a string
		/// </summary>
		private static string GenerateKey<T>(string elementName)
		{
         // For example, a type name followed by "Report" gives that name with "Report" appended
         // straight after it, with no separator.
         return typeof(T).AssemblyQualifiedName + elementName;
		}

		/// <summary>
		/// Returns the cached serializer for the type and element name, creating it if needed.
		/// </summary>
		private static XmlSerializer GetSerializer(Type type, string elementName)
		{
			string key = type.AssemblyQualifiedName + elementName;
			lock ( serializers )
			{
				XmlSerializer serializer;
				if ( !serializers.TryGetValue( key, out serializer ) )
				{
					serializer = new XmlSerializer( type, new XmlRootAttribute( elementName ) );
					serializers.Add( key, serializer );
				}
				return serializer;
			}
		}
	}
}
