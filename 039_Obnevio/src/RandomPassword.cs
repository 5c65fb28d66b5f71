namespace Obnevio
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// A class that can be used to generate passwords.
    /// </summary>
    /// <remarks>
    /// Warning: this code is still beta.
    /// </remarks>
    [SuppressUnmanagedCodeSecurity]
    [ComVisible(false)]
    public static class RandomPassword
    {
        /// <summary>
        /// The default minimum length for a generated password.
        /// </summary>
        private static int DEFAULT_MIN_PASSWORD_LENGTH = 8;

        /// <summary>
        /// The default maximum length for a generated password.
        /// </summary>
        private static int DEFAULT_MAX_PASSWORD_LENGTH = 10;

        /// <summary>
        /// A value denoting the lower case characters used when creating random passwords.
        /// </summary>
        private static string CHARS_LCASE = "abcdefgijkmnopqrstwxyz";

        /// <summary>
        /// The upper case characters used when creating random passwords.
        /// </summary>
        private static string CHARS_UCASE = "ABCDEFGHJKLMNPQRSTWXYZ";

        /// <summary>
        /// The numeric characters used when creating random passwords.
        /// </summary>
        private static string CHARS_NUMERIC = "23456789";

        /// <summary>
        /// The special characters used when creating random passwords.
        /// </summary>
        private static string CHARS_SPECIAL = "*$-+?_&=!%{}";

        /// <summary>
        /// Creates a password of default length using a
        /// cryptographic random number generator as entropy.
        /// </summary>
        /// <returns>A new password 8-10 characters in length.</returns>
        public static string Generate()
        {
            return RandomPassword.Generate(DEFAULT_MIN_PASSWORD_LENGTH, DEFAULT_MAX_PASSWORD_LENGTH);
        }

        /// <summary>
        /// Creates a password of a specific length using a
        /// cryptographic random number generator as entropy.
        /// </summary>
        /// <param name="length">A length of characters to include within a password.</param>
        /// <returns>A new password.</returns>
        public static string Generate(int length)
        {
            return RandomPassword.Generate(length, length);
        }

        /// <summary>
        /// Creates a password of a specific length range using a
        /// cryptographic random number generator as entropy.
        /// </summary>
        /// <param name="minLength">A minimum length of characters to include within a password.</param>
        /// <param name="maxLength">A maximum length of characters to include within a password.</param>
        /// <returns>A new password.</returns>
        public static string Generate(int minLength, int maxLength)
        {
            // Invalid lengths return null instead of throwing: a zero or negative bound, or
            // minLength above maxLength. Callers must check for null.
            if (minLength <= 0 || maxLength <= 0 || minLength > maxLength)
            {
                return null;
            }

            // Fresh arrays are built on every call. The swaps below reorder these copies only, so
            // the static character strings never change between calls.
            char[][] charGroups = new char[][] { 
                RandomPassword.CHARS_LCASE.ToCharArray(),
                RandomPassword.CHARS_UCASE.ToCharArray(),
                RandomPassword.CHARS_NUMERIC.ToCharArray(),
                RandomPassword.CHARS_SPECIAL.ToCharArray()
            };

            // Use this array to track the number of unused characters in each
            // character group.
            int[] charsLeftInGroup = new int[charGroups.Length];

            // Initially, all characters in each group are not used.
            for (int i = 0; i < charsLeftInGroup.Length; i++)
            {
                charsLeftInGroup[i] = charGroups[i].Length;
            }

            // Use this array to track (iterate through) unused character groups.
            int[] leftGroupsOrder = new int[charGroups.Length];

            // Initially, all character groups are not used.
            for (int i = 0; i < leftGroupsOrder.Length; i++)
            {
                leftGroupsOrder[i] = i;
            }

            // Cryptographic random number generator used for every choice.
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

            // Create a container for a random password.
            char[] password = null;

            // The random branch passes maxLength + 1 because the upper bound of NextRandom is
            // exclusive; with the defaults 8 and 10 the length is 8, 9 or 10. If maxLength is
            // int.MaxValue the sum wraps, and NextRandom then returns minLength.
            if (minLength < maxLength)
            {
                // Create a random-length password.
                password = new char[RandomPassword.NextRandom(rng, minLength, maxLength + 1)];
            }
            else
            {
                // Create a fixed-length password.
                password = new char[minLength];
            }

            // Index of left groups we have not used yet.
            int leftGroupsOrderIdx = leftGroupsOrder.Length - 1;

            // Generate random characters one at a time.
            for (int i = 0; i < password.Length; i++)
            {
                // Start with a randomly selected group order index
                // (some groups will be missing from consideration).
                int currentLeftGroupsOrderIdx;

                if (leftGroupsOrderIdx == 0)
                {
                    currentLeftGroupsOrderIdx = 0;
                }
                else
                {
                    // The upper bound is exclusive, so the group at leftGroupsOrderIdx is only
                    // taken once it is the last one left, at index 0 after the swaps. As a result,
                    // each run of four characters counted from the start takes exactly one from
                    // each group: a length-8 password has two lowercase letters, two uppercase
                    // letters, two digits and two specials, and at length 10 two of the groups get
                    // a third.
                    currentLeftGroupsOrderIdx = RandomPassword.NextRandom(rng, 0, leftGroupsOrderIdx);
                }

                // Map the random group order index into the original group index.
                int nextLeftGroupsOrderIdx = leftGroupsOrder[currentLeftGroupsOrderIdx];

                int nextCharIdx;

                // Get the index of the last unused character in the group.
                int lastCharIdx = charsLeftInGroup[nextLeftGroupsOrderIdx] - 1;

                // Generate a random character index.
                if (lastCharIdx == 0)
                {
                    nextCharIdx = 0;
                }
                else
                {
                    // Picks one of the unused characters, which occupy positions 0 to lastCharIdx.
                    nextCharIdx = RandomPassword.NextRandom(rng, 0, lastCharIdx + 1);
                }

                // Add the randomly selected character to the generated password.
                password[i] = charGroups[nextLeftGroupsOrderIdx][nextCharIdx];

                // Once the single remaining character is used, the whole group becomes available
                // again, in its current shuffled order.
                if (lastCharIdx == 0)
                {
                    // If we processed the last character in this group, start over.
                    charsLeftInGroup[nextLeftGroupsOrderIdx] = charGroups[nextLeftGroupsOrderIdx].Length;
                }
                else
                {
                    // There are more unprocessed characters left.
                    // Swap processed character with the last unprocessed character
                    // so that we don't get the same one again.
                    if (lastCharIdx != nextCharIdx)
                    {
                        // Moving the used character past the unused range means no character in a
                        // group repeats until the whole group has been used; for example, all 8
                        // digits appear once before any digit appears twice.
                        char temp = charGroups[nextLeftGroupsOrderIdx][lastCharIdx];
                        charGroups[nextLeftGroupsOrderIdx][lastCharIdx] = charGroups[nextLeftGroupsOrderIdx][nextCharIdx];
                        charGroups[nextLeftGroupsOrderIdx][nextCharIdx] = temp;
                    }

                    // Decrement the number of unprocessed characters in
                    // the current group.
                    charsLeftInGroup[nextLeftGroupsOrderIdx]--;
                }

                // If we processed the last group, start all over.
                if (leftGroupsOrderIdx == 0)
                {
                    // After the fourth group has been used, all four become available again.
                    leftGroupsOrderIdx = leftGroupsOrder.Length - 1;
                }
                else
                {
                    // There are more unprocessed groups left.
                    // Swap processed group with the last unprocessed group
                    // so that we don't get the same one again.
                    if (leftGroupsOrderIdx != currentLeftGroupsOrderIdx)
                    {
                        int tempGroup = leftGroupsOrder[leftGroupsOrderIdx];
                        leftGroupsOrder[leftGroupsOrderIdx] = leftGroupsOrder[currentLeftGroupsOrderIdx];
                        leftGroupsOrder[currentLeftGroupsOrderIdx] = tempGroup;
                    }

                    // Decrement the number of unprocessed groups.
                    leftGroupsOrderIdx--;
                }
            }

            // Create a string using the generated password characters.
            return new string(password);
        }

        /// <summary>
        /// Returns a uniformly distributed random integer from a cryptographic
        /// random number generator.
        /// </summary>
        /// <param name="rng">The random number generator to use.</param>
        /// <param name="minValue">The inclusive lower bound.</param>
        /// <param name="maxValue">The exclusive upper bound.</param>
        /// <returns>A random integer that is at least minValue and less than maxValue.</returns>
        private static int NextRandom(RandomNumberGenerator rng, int minValue, int maxValue)
        {
            // An empty or inverted range returns minValue rather than throwing.
            if (maxValue <= minValue)
            {
                return minValue;
            }

            uint range = (uint)(maxValue - minValue);
            // limit is the largest multiple of range that fits in a uint. Values at or above it
            // are drawn again, so every result is equally likely. Example: for range 22,
            // uint.MaxValue % 22 is 3 and limit is 4294967292, so only the top 4 of the 2^32
            // possible values are redrawn.
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] buffer = new byte[4];
            uint value;

            do
            {
                rng.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            }
            while (value >= limit);

            // After rejection, value % range is uniform over 0 to range - 1; adding minValue
            // shifts the result to start at minValue.
            return (int)(minValue + (value % range));
        }
    }
}
