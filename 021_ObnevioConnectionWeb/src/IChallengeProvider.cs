namespace Obnevio.Connection.Web
{
    /// <summary>
    /// An interface to provide authentication for a 3rd party service using challenge/response authentication.
    /// </summary>
    public interface IChallengeProvider
    {
        /// <summary>
        /// The challenge string sent to a 3rd party to cryptographically hash.
        /// The 3rd party must return this string's unique hash to authenticate.
        /// </summary>
        string ChallengeString { get; }

        /// <summary>
        /// Validates the challenge response from a 3rd party, can be used to authenticate a 3rd party.
        /// </summary>
        /// <param name="challengeString">the challenge string that was originally sent</param>
        /// <param name="challengeResponse">a cryptographically hashed challenge string</param>
        /// <returns>whether or not the challenge response successfully answered the challenge string</returns>
        bool ValidateResponse(string challengeString, string challengeResponse);
    }
}
