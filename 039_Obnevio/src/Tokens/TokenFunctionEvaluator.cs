using System.Collections;
using System.Collections.Generic;

namespace Obnevio.Project.Tokens
{
    /// <summary>
    /// Runs one token function on a token's value; TokenFunctionator hands the functions it
    /// does not run itself to an evaluator.
    /// </summary>
    public abstract class TokenFunctionEvaluator
    {
        private readonly TokenFunctionator functionator;

        protected TokenFunctionEvaluator(TokenFunctionator functionator)
        {
            this.functionator = functionator;
        }

        /// <summary>
        /// The functionator that called this evaluator; it resolves tokens inside arguments.
        /// </summary>
        protected TokenFunctionator Functionator
        {
            get { return functionator; }
        }

        public abstract TokenFunctionResult Evaluate(TokenParserMatch token, TokenFunctionMatch function, object value);

        /// <summary>
        /// The values the function works on: the items of a list value (a single value counts as
        /// a list of one), then, when includeArguments is set, each argument as the functionator
        /// expands it, so Sum(5) on the value 3 works on 3 and 5.
        /// </summary>
        protected IEnumerable<object> CollectValuesToOperateOn(object value, TokenFunctionMatch function, bool includeArguments)
        {
            List<object> values = new List<object>();
            if (value is ICollection)
            {
                foreach (object item in (ICollection)value)
                {
                    values.Add(item);
                }
            }
            else
            {
                values.Add(value);
            }

            if (includeArguments)
            {
                foreach (TokenFunctionParameter argument in function.Arguments)
                {
                    functionator.ResolveTokensToExpandedValue(-1, argument.ParameterString, function, values);
                }
            }
            return values;
        }
    }
}
