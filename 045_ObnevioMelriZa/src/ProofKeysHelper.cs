using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Obnevio.MelriZa
{
    /// <summary>
    /// Checks the X-WOPI-Proof signatures of a request against the proof keys of the discovery
    /// document ([MS-WOPI] 2.2.2.2): the office server signs the access token, the upper-cased
    /// request URL and the timestamp with its current key, and sends the signature made with its
    /// old key as well.
    /// </summary>
    internal static class ProofKeysHelper
    {
        /// <summary>
        /// Requests older than this are refused, whatever their signature.
        /// </summary>
        private static readonly TimeSpan MaxRequestAge = TimeSpan.FromMinutes(20);

        internal class ValidationResult
        {
            public bool IsValid { get; set; }

            /// <summary>
            /// The bytes the signatures must have been made over.
            /// </summary>
            public byte[] ExpectedProofArray { get; set; }
        }

        /// <summary>
        /// The request passes when the proof verifies with the current key, the old proof with
        /// the current key, or the proof with the old key. With refreshOnFailure a failed check
        /// reloads the discovery data once and checks again, since the keys may have been rotated.
        /// </summary>
        public static async Task<ValidationResult> ValidateAsync(ProofKeyValidationInput input,
            Func<CancellationToken, Task<WopiDiscoveryResult>> getDiscoveryResultAsync,
            Func<CancellationToken, Task> refreshDiscoveryAsync,
            bool refreshOnFailure,
            CancellationToken cancellationToken)
        {
            byte[] expected = GetExpectedProofBytes(input.AccessToken, input.Url, input.Timestamp);
            ValidationResult result = new ValidationResult { ExpectedProofArray = expected };
            if (!IsTimestampValid(input.Timestamp))
            {
                return result;
            }

            WopiDiscoveryResult discovery = await getDiscoveryResultAsync(cancellationToken);
            result.IsValid = Verify(input, expected, discovery);
            if (!result.IsValid && refreshOnFailure)
            {
                await refreshDiscoveryAsync(cancellationToken);
                discovery = await getDiscoveryResultAsync(cancellationToken);
                result.IsValid = Verify(input, expected, discovery);
            }
            return result;
        }

        private static bool IsTimestampValid(long timestamp)
        {
            if (timestamp <= 0 || timestamp > DateTime.MaxValue.Ticks)
            {
                return false;
            }
            return DateTime.UtcNow - new DateTime(timestamp, DateTimeKind.Utc) <= MaxRequestAge;
        }

        private static bool Verify(ProofKeyValidationInput input, byte[] expected, WopiDiscoveryResult discovery)
        {
            if (discovery == null)
            {
                return false;
            }
            return VerifySignature(expected, input.Proof, discovery.CurrentProofKey)
                || VerifySignature(expected, input.OldProof, discovery.CurrentProofKey)
                || VerifySignature(expected, input.Proof, discovery.OldProofKey);
        }

        /// <summary>
        /// Each part is preceded by its length as a 4-byte big-endian integer; the timestamp is
        /// an 8-byte big-endian integer.
        /// </summary>
        internal static byte[] GetExpectedProofBytes(string accessToken, string url, long timestamp)
        {
            byte[] tokenBytes = Encoding.UTF8.GetBytes(accessToken ?? "");
            byte[] urlBytes = Encoding.UTF8.GetBytes((url ?? "").ToUpperInvariant());
            byte[] timestampBytes = BigEndian(BitConverter.GetBytes(timestamp));
            using (MemoryStream stream = new MemoryStream())
            {
                foreach (byte[] part in new[] { tokenBytes, urlBytes, timestampBytes })
                {
                    byte[] length = BigEndian(BitConverter.GetBytes(part.Length));
                    stream.Write(length, 0, length.Length);
                    stream.Write(part, 0, part.Length);
                }
                return stream.ToArray();
            }
        }

        private static byte[] BigEndian(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        private static bool VerifySignature(byte[] expected, string signature, ProofKey key)
        {
            if (string.IsNullOrEmpty(signature) || key == null)
            {
                return false;
            }
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    if (!string.IsNullOrEmpty(key.Modulus) && !string.IsNullOrEmpty(key.Exponent))
                    {
                        rsa.ImportParameters(new RSAParameters
                        {
                            Modulus = Convert.FromBase64String(key.Modulus),
                            Exponent = Convert.FromBase64String(key.Exponent),
                        });
                    }
                    else if (!string.IsNullOrEmpty(key.Value))
                    {
                        rsa.ImportCspBlob(Convert.FromBase64String(key.Value));
                    }
                    else
                    {
                        return false;
                    }
                    return rsa.VerifyData(expected, "SHA256", Convert.FromBase64String(signature));
                }
            }
            catch (FormatException)
            {
                return false;
            }
            catch (CryptographicException)
            {
                return false;
            }
        }
    }
}
