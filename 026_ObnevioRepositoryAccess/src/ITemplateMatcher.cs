/*
 * Internal contract with a single parameterless MatchTemplates call that returns nothing.
 */
namespace Obnevio.RepositoryAccess;

internal interface ITemplateMatcher
{
    void MatchTemplates();
}
