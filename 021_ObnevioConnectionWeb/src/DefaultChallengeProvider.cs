/*
 * Offers a challenge made of this type's name followed by the public-key XML of an RSA key held by
 * the instance and a line break; validating a response always throws NotSupportedException.
 */
namespace Obnevio.Connection.Web
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Default challenge provider implementation
    /// </summary>
    internal class DefaultChallengeProvider : IChallengeProvider
    {
        /// <summary>
        /// Only the public part is exported, through ToXmlString(false).
        /// </summary>
        private RSACryptoServiceProvider rsaCrypto = new ();

        /// <summary>
        /// Challenge to validate
        /// </summary>
        public string ChallengeString
        {
            get
            {
                StringBuilder builder = new (GetType().Name);
                builder.AppendLine(rsaCrypto.ToXmlString(false));
                return builder.ToString();
            }
        }

        public bool ValidateResponse(string challengeString, string challengeResponse)
        {
            throw new NotSupportedException();
        }
    }
}
