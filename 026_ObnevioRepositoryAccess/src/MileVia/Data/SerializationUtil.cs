using System;
using MileVia.Security.Principal;

namespace MileVia.Data.Serialization
{
    /// <summary>
    /// Turns repository identifiers into bytes for serialization and back: the binary form of the
    /// identifier, or null for a null identifier.
    /// </summary>
    public static class SerializationUtil
    {
        public static byte[] LFSerializeSecurityIdentifier(LFSecurityIdentifier sid)
        {
            return sid == null ? null : sid.GetBinaryForm();
        }

        public static LFSecurityIdentifier LFDeserializeSecurityIdentifier(byte[] data)
        {
            if (data == null)
                return null;
            try
            {
                return new LFSecurityIdentifier(data, 0);
            }
            catch (ArgumentException ex)
            {
                throw new System.Runtime.Serialization.SerializationException("The serialized security identifier is not valid.", ex);
            }
        }
    }
}
