using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Extension utility functions for <c>VolumeEncryptionAlgorithm</c>.
    /// </summary>
    public static class VolumeEncryptionAlgorithmExtensions
    {
        /// <summary>
        /// Get a friendly string representation of the encryption algorithm enum value.
        /// </summary>
        /// <param name="alg">The algorithm enum.</param>
        /// <returns>The friendly description of the algorithm.</returns>
        public static String ToDescription(this VolumeEncryptionAlgorithm alg)
        {
            // This reads the DescriptionAttribute on the enum member. A value with no named member
            // would make GetMember return an empty array, so [0] would throw.
            var attrs = alg.GetType().GetMember(alg.ToString())[0].GetCustomAttributes(
                typeof(System.ComponentModel.DescriptionAttribute), false);

            // GetCustomAttributes never returns null, so a member with no Description attribute
            // throws IndexOutOfRangeException at attrs[0] instead of falling back to ToString.
            return attrs != null ? ((System.ComponentModel.DescriptionAttribute)attrs[0]).Description : alg.ToString();
        }
    }
}
