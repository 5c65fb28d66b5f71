using System;
using System.Collections.Generic;
using System.Text;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Class containing methods that convert to and/or from Guids.
    /// </summary>
    public static class GuidConverter
    {
        /// <summary>
        /// Attempts to create a <see cref="System.Guid"/> from a string.
        /// </summary>
        /// <param name="input">The input value.</param>
        /// <param name="guid">The output guid.</param>
        /// <returns><see langword="true"/> if input was parsed correctly; else <see langword="false"/>.</returns>
        public static bool TryParseGuid(string input, out Guid guid)
        {
            // Only FormatException is caught, so other exceptions from the Guid constructor, such
            // as one for a null input, still propagate.
            try
            {
                guid = new Guid(input);
                return true;
            }
            catch (FormatException)
            {
            }
            guid = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Converts the specified <see cref="System.Guid" /> to a string prepended with slashes.
        /// </summary>
        /// <param name="guid">The unique id of the object.</param>
        /// <returns>A string representation of the object id specified.</returns>
        public static string ConvertToOctetString(Guid guid)
        {
            // ToByteArray stores the first three groups little-endian, so the byte order differs
            // from the text form. The output is 16 "\XX" pairs, 48 characters in all.
            byte[] guidSpecifier = guid.ToByteArray();
            StringBuilder newCId = new StringBuilder();
            foreach (byte temp in guidSpecifier)
            {
                newCId.AppendFormat("\\{0}", temp.ToString("X2"));
            }
            return newCId.ToString();
        }

        /// <summary>
        /// Converts the specified <see cref="System.Guid" /> to an integer.
        /// </summary>
        /// <param name="guid">The <see cref="System.Guid" /> to convert to an integer.</param>
        /// <returns>An integer representation of the first four bytes of the <see cref="System.Guid" />specified.</returns>
        public static int RetrieveFirstFourBytes(Guid guid)
        {
            // Creates a List of the first four bytes of the guid object specified.
            byte[] bytes = guid.ToByteArray();
            // Reads the first four bytes in machine byte order. This reverses CreateFromInteger:
            // RetrieveFirstFourBytes(CreateFromInteger(n)) returns n.
            return BitConverter.ToInt32(new byte[] { bytes[0], bytes[1], bytes[2], bytes[3] }, 0);
        }

        /// <summary>
        /// Converts the specified integer to a <see cref="System.Guid" />.
        /// </summary>
        /// <param name="id">The integer id to convert.</param>
        /// <returns>A <see cref="System.Guid" /> representation of the integer specified.</returns>
        public static Guid CreateFromInteger(int id)
        {
            // The remaining 12 bytes stay zero, so only the first four bytes carry the id.
            byte[] guidData = new byte[16];

            BitConverter.GetBytes(id).CopyTo(guidData, 0);
            return new Guid(guidData);
        }
    }
}
