/*
 * Holds one thesaurus entry: a key, its synonym, whether the entry is user-defined or built-in,
 * and a weight. The class uses custom serialization that stores Type as the text "BuiltIn" or
 * "UserDefined" rather than as a number. The deserializing constructor reads that text back.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace Obnevio.RepositoryAccess
{
    [Serializable]
    public class Thesaurus : ISerializable
    {
        public enum ThesaurusType
        {
            UserDefined = 0,
            BuiltIn
        }

        public string Key
        {
            get;
            set;
        }

        public string Synonym
        {
            get;
            set;
        }

        public ThesaurusType Type
        {
            get;
            set;
        }

        public double Weight
        {
            get;
            set;
        }

        /// <summary>
        /// A null or empty key or synonym throws ArgumentException, whose message is the parameter
        /// name. Weight is not checked at all. The public setters can change every value later
        /// without going through these checks.
        /// </summary>
        public Thesaurus(string key, string synonym, ThesaurusType type, double weight)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("key");
            }
            if (string.IsNullOrEmpty(synonym))
            {
                throw new ArgumentException("synonym");
            }
            Key = key;
            Synonym = synonym;
            Type = type;
            Weight = weight;
        }

        /// <summary>
        /// Reads the four values written by GetObjectData, using the same names, so the names on
        /// both sides have to stay in step.
        /// </summary>
        protected Thesaurus(SerializationInfo info, StreamingContext context)
        {
            Key = (string)info.GetValue("Key", typeof(string));
            Synonym = (string)info.GetValue("Synonym", typeof(string));

            string typeString = (string)info.GetValue("Type", typeof(string));
            // Any stored text other than "BuiltIn" is read back as UserDefined.
            Type = typeString == "BuiltIn" ? ThesaurusType.BuiltIn : ThesaurusType.UserDefined;

            Weight = (double)info.GetValue("Weight", typeof(double));
        }

        [SecurityCritical]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Key", Key);
            info.AddValue("Synonym", Synonym);
            // Type is written as its name text, and the deserializing constructor maps that text
            // back to the enum value.
            info.AddValue("Type", Type == ThesaurusType.BuiltIn ? "BuiltIn" : "UserDefined");
            info.AddValue("Weight", Weight);
        }
    }
}
