using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.ComponentModel;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.Processes.ComponentModel
{
    /// <summary>
    /// Container class for CreateToken commands.
    /// </summary>
    [Serializable]
    [MemberwiseSerializable]
    [PrimitiveSerializable]
    public partial class CreateTokenInformation : ILfSerializable, ICloneable
    {
        private bool updateExisting;
        private string tokenName;
        private string[] tokenValue;
        private bool isMultivalued;
        private bool appendValues;
        private string processName;

        public CreateTokenInformation()
        {
        }

        public CreateTokenInformation(string tokenName, string processName, bool isExistingToken, string[] tokenValue, bool isMultivalued, bool appendExisting)
        {
            this.tokenName = tokenName;
            this.processName = processName;
            this.tokenValue = tokenValue;
            this.updateExisting = isExistingToken;
            this.isMultivalued = isMultivalued;
            this.appendValues = appendExisting;
        }

        /// <summary>
        /// if true, token's scope does not change and will only try to update existing tokens of the same name in the current document's scope.
        /// if false, creates a new token in the current document's scope and adds the token's name so that the name can be used for lookup.
        /// </summary>
        public bool IsExistingToken
        {
            get => updateExisting;
            set => updateExisting = value;
        }

        /// <summary>
        /// This is the token name
        /// </summary>
        public string TokenName
        {
            get => tokenName;
            set => tokenName = value;
        }

        /// <summary>
        /// This is the process name for this token
        /// </summary>
        public string ProcessName
        {
            get => processName;
            set => processName = value;
        }

        /// <summary>
        /// This is the value of the token.  For a create token command, this is the default value for the new token.
        /// </summary>
        public string[] TokenValue
        {
            get => tokenValue;
            set => tokenValue = value;
        }

        /// <summary>
        /// If true, a multivalued token is created. If false, a singlevalued token is created.
        /// </summary>
        public bool IsMultivalued
        {
            get => isMultivalued;
            set => isMultivalued = value;
        }

        /// <summary>
        /// If true and token is Multivalued,the token values are appended to the end of existing token values.
        /// If false and token is Multivalued, the existing token values are cleared before appending new values.
        /// </summary>
        public bool AppendToExistingTokenValues
        {
            // Always false for a single-valued token, whatever was set; appendValues keeps the set
            // value.
            get => appendValues && isMultivalued;
            set => appendValues = value;
        }

        #region ILfSerializable Members

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.IsStartElement("CreateToken"))
            {
                // IsMultivalued is read before AppendValues; since the getter also checks
                // IsMultivalued, the order of these assignments does not change the result.
                IsMultivalued = reader.GetAttributeAsBoolean("IsMultivalued", false);
                IsExistingToken = reader.GetAttributeAsBoolean("UpdateExistingTokens", false);
                AppendToExistingTokenValues = reader.GetAttributeAsBoolean("AppendValues", false);

                // Steps past the CreateToken start tag onto the Name element; the element name
                // itself is not checked.
                reader.Read();
                // TokenName is read positionally, so Name must be the first child.
                TokenName = reader.ReadElementContentAsString();

                // ProcessName is optional on read, but WriteXml always writes it.
                if (reader.IsStartElement("ProcessName"))
                {
                    ProcessName = reader.ReadElementContentAsString();
                }

                if (reader.IsStartElement("TokenValues"))
                {
                    List<string> values = new List<string>();
                    // An empty TokenValues element yields an empty array, not null.
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                    }
                    else
                    {
                        reader.ReadStartElement("TokenValues");

                        while (reader.IsStartElement("TokenValue"))
                        {
                            var value = reader.ReadElementContentAsString();
                            values.Add(value);
                        }

                        reader.ReadEndElement();
                    }
                    TokenValue = values.ToArray();
                }
                else
                {
                    // TokenValues is required; a null TokenValue is written as an empty element,
                    // so it reads back as an empty array.
                    reader.ThrowUnexpectedElementError("TokenValues", false);
                }

                reader.ReadEndElement();
            }
            else
            {
                reader.ThrowUnexpectedElementError("CreateToken", false);
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("CreateToken");

            writer.WriteAttributeString("IsMultivalued", IsMultivalued);
            writer.WriteAttributeString("UpdateExistingTokens", IsExistingToken);
            // Writes the getter, so AppendValues is false whenever IsMultivalued is false.
            writer.WriteAttributeString("AppendValues", AppendToExistingTokenValues);

            writer.WriteElementString("Name", TokenName);
            writer.WriteElementString("ProcessName", ProcessName);

            writer.WriteStartElement("TokenValues");
            if (this.TokenValue != null)
            {
                foreach (string value in this.TokenValue)
                {
                    writer.WriteElementString("TokenValue", value);
                }
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        #endregion

        // Clone (ICloneable) is in CreateTokenInformation.cs: it copies the TokenValue array.
    }
}
