using System;
using System.Globalization;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The answer that starts a long operation: a "response" element with a status attribute (an
    /// HTTP status; 202 when the operation runs) and an optional errorcode attribute, holding the
    /// "operation" element with the operation's identifier (32 hex digits).
    /// </summary>
    internal sealed class LongOperationInfo
    {
        internal LongOperationInfo(XmlReader reader)
        {
            using (reader)
            {
                if (!reader.ReadToFollowing("response", ProtocolUtil.NAMESPACE_CR))
                    throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                string status = reader.GetAttribute("status");
                Status = string.IsNullOrEmpty(status) ? 202 : int.Parse(status, CultureInfo.InvariantCulture);
                string code = reader.GetAttribute("errorcode");
                ErrorCode = string.IsNullOrEmpty(code) ? 0u : ProtocolUtil.DecodeErrorCode(code);
                if (reader.ReadToFollowing("operation", ProtocolUtil.NAMESPACE_CR))
                    Id = new Guid(reader.ReadElementContentAsString().Trim());
            }
        }

        /// <summary>Identifier of the operation; empty when the answer named none.</summary>
        public Guid Id { get; private set; }

        public int Status { get; private set; }

        public uint ErrorCode { get; private set; }

        /// <summary>Throws the server's error when the operation did not start.</summary>
        public void CheckStatus()
        {
            if (Status >= 300 || ErrorCode != 0)
                throw ProtocolUtil.DecodeError(Status, ErrorCode);
            if (Id == Guid.Empty)
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
        }
    }
}
