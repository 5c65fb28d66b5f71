namespace Obnevio.RepositoryAccess
{
    class SerializationUtil
    {
        public static byte[] LFSerializeSecurityIdentifier(MileVia.Security.Principal.LFSecurityIdentifier sid)
        {
            // A null identifier becomes an empty array rather than null, so callers always get an
            // array back.
            var binarySid = new byte[0];
            if (sid != null)
            {
                // The buffer is sized from BinaryLength, so GetBinaryForm fills it exactly from
                // offset zero.
                binarySid = new byte[sid.BinaryLength];
                sid.GetBinaryForm(binarySid, 0);
            }
            return binarySid;
        }

        /// <summary>
        /// De-serialize binary security identifier.
        /// </summary>
        /// <param name="binarySid">Serialized binary security identifier.</param>
        /// <returns>SecurityIdentifier object.</returns>
        public static MileVia.Security.Principal.LFSecurityIdentifier LFDeserializeSecurityIdentifier(byte[] binarySid)
        {
            // Both null and empty input give back null, which mirrors how the serializer writes a
            // null identifier as an empty array.
            return (binarySid != null && binarySid.Length > 0) ?
                new MileVia.Security.Principal.LFSecurityIdentifier(binarySid, 0) :
                null;
        }

        /// <summary>
        /// Serialize the given security identifier into a binary form.
        /// </summary>
        /// <param name="sid">Security identifier.</param>
        /// <returns>Serialized binary security identifier.</returns>
        public static byte[] SerializeSecurityIdentifier(System.Security.Principal.SecurityIdentifier sid)
        {
            // A null identifier becomes a zero-length array, and DeserializeSecurityIdentifier
            // turns that back into null.
            byte[] binarySid = new byte[0];
            if (sid != null)
            {
                binarySid = new byte[sid.BinaryLength];
                sid.GetBinaryForm(binarySid, 0);
            }
            return binarySid;
        }

        /// <summary>
        /// De-serialize binary security identifier.
        /// </summary>
        /// <param name="binarySid">Serialized binary security identifier.</param>
        /// <returns>SecurityIdentifier object.</returns>
        public static System.Security.Principal.SecurityIdentifier DeserializeSecurityIdentifier(byte[] binarySid)
        {
            return (binarySid != null && binarySid.Length > 0) ?
                new System.Security.Principal.SecurityIdentifier(binarySid, 0) :
                null;
        }

    }
}
