using System;
using System.Globalization;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// This class provides helper methods for determing the name associated
    /// with a given type.
    /// </summary>
    internal static class TypeName
    {
        /// <summary>
        /// Strips the assembly portion from the <paramref name="typeName"/>
        /// </summary>
        /// <param name="typeName">
        /// A type name as retrieved from <see cref="Type.AssemblyQualifiedName"/>
        /// </param>
        /// <returns>
        /// A type name retrived from <see cref="Type.FullName"/> plus additional
        /// assembly information
        /// </returns>
        public static string GetShortName(string typeName)
        {
            // Only the first two comma-separated parts are kept, so "A.B, Asm, Version=1.0"
            // becomes "A.B, Asm". A name with one or no comma comes back unchanged.
            string[] array = typeName.Split(',');

            if (array.Length > 2)
            {
                typeName = string.Format(CultureInfo.InvariantCulture, "{0}, {1}", array[0], array[1]);
            }

            return typeName;
        }
    }
}
