using Obnevio.Project.Tokens;

namespace Obnevio
{
    /// <summary>
    /// What is known of a token function by name: its kind, texts, arguments, how it treats
    /// multi-value tokens, and for a custom function the evaluator that runs it.
    /// </summary>
    public class TokenFunctionDefinition
    {
        public TokenFunction TokenFunctionType { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public bool UsesArguments { get; set; }

        public string ArgumentDescription { get; set; }

        public int MaxArgumentCount { get; set; }

        public int RequiredArgumentCount { get; set; }

        /// <summary>
        /// The function turns a list of values into one value (Count, Sum, Min ...).
        /// </summary>
        public bool MultiToSingleValueOperation { get; set; }

        /// <summary>
        /// The function turns one value into a list of values (Split).
        /// </summary>
        public bool SingleToMultiValueOperation { get; set; }

        /// <summary>
        /// The function works on a list of values.
        /// </summary>
        public bool MultiValueOperation { get; set; }

        /// <summary>
        /// The function is not offered in the function pickers.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Runs a custom function; null for the built-in ones.
        /// </summary>
        public TokenFunctionEvaluator CustomEvaluator { get; set; }
    }
}
