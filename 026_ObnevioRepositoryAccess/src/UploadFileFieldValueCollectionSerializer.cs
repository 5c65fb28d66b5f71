using System;
using System.Linq;
using MileVia.JsonLibrary;
using Newtonsoft.Json;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A class that converts <see cref="FieldValueCollection"/> values to and from JSON.
    /// </summary>
    public class UploadFileFieldValueCollectionSerializer : JsonConverter
    {
        /// <inheritdoc />
        /// <param name="objectType"><inheritdoc cref="JsonConverter.CanConvert"/></param>
        /// <returns><inheritdoc cref="JsonConverter.CanConvert"/></returns>
        public override bool CanConvert(Type objectType)
        {
            return typeof(FieldValueCollection).IsAssignableFrom(objectType);
        }

        /// <inheritdoc />
        /// <param name="reader"><inheritdoc cref="JsonConverter.ReadJson"/></param>
        /// <param name="objectType"><inheritdoc cref="JsonConverter.ReadJson"/></param>
        /// <param name="existingValue"><inheritdoc cref="JsonConverter.ReadJson"/></param>
        /// <param name="serializer"><inheritdoc cref="JsonConverter.ReadJson"/></param>
        /// <returns><inheritdoc cref="JsonConverter.ReadJson"/></returns>
        /// <exception cref="NotSupportedException">Not required by this converter.</exception>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        /// <param name="writer"><inheritdoc cref="JsonConverter.WriteJson"/></param>
        /// <param name="value"><inheritdoc cref="JsonConverter.WriteJson"/></param>
        /// <param name="serializer"><inheritdoc cref="JsonConverter.WriteJson"/></param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The as cast gives null for a value of any other type, and the loop then throws a
            // NullReferenceException; CanConvert limits the calls to FieldValueCollection.
            FieldValueCollection fieldValueCollection = value as FieldValueCollection;
            writer.WriteStartArray();
            // Produces one object per field name, of the form {"Key": name, "Value": ...,
            // "RowNums": ...}. Value and RowNums go through the serializer, so any converters
            // registered on it are applied to them.
            foreach (string fieldName in fieldValueCollection.FieldNames)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Key");
                writer.WriteValue(fieldName);
                writer.WritePropertyName("Value");
                serializer.Serialize(writer, fieldValueCollection[fieldName]);
                writer.WritePropertyName("RowNums");
                serializer.Serialize(writer, fieldValueCollection.GetFieldRowNumbers(fieldName));
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }
    }
}
