/*
 * Pairs a token condition definition with a settable index value of any type.
 */
using System.Xml.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public interface ITokenConditionDefinition
    {
        TokenConditionDefinition Definition { get; }

        object IndexValue { get; set; }
    }


}
