using System;
using System.Xml.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    /// <summary>
    /// Interface that the ConditionExFactory create method should return if the condition supports dynamic
    /// token arrays for the constants
    /// </summary>
    public interface IConditionEvaluator
    {
        /// <summary>
        /// Evaluates the condition using the standard evaluation and possibly modifies the return by changing
        /// the token array into a single value.
        /// </summary>
        /// <param name="provider">Service provider</param>
        /// <returns>Whether or not the condition is matched</returns>
        bool Evaluate(IServiceProvider provider);
    }
}
