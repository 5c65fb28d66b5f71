using Obnevio.Metadata.ComponentModel;
using System.Collections.Generic;

namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// The ITokensService interface.
    /// </summary>
    public interface ITokensService
	{
        /// <summary>
        /// Gets all the tokens.
        /// </summary>
        /// <returns>All tokens.</returns>
        System.Collections.Generic.ICollection<ObnevioToken> GetAllTokens();

        /// <summary>
        /// Gets the tokens that the current user has permission.
        /// </summary>
        /// <returns>all the tokens.</returns>
        System.Collections.Generic.ICollection<ObnevioToken> GetAvailableTokens();

        /// <summary>
        /// Gets the tokens that the current user has permission and the name department on the current item..
        /// </summary>
        /// <param name="currentItemKey">This interface should concern the current item's data.</param>
        /// <returns>all the tokens.</returns>
        System.Collections.Generic.ICollection<ObnevioToken> GetAvailableTokens(string currentItemKey);
    }
}
