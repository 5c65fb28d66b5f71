using System;

namespace Obnevio.Project.Tokens
{
    /// <summary>
    /// Implementation of <see cref="TokenFunctionEvaluator"/> that evaluates the Sum or Average token function.
    /// </summary>
    internal class SumOrAverageFunctionEvaluator : TokenFunctionEvaluator
    {
        #region Constructors

        public SumOrAverageFunctionEvaluator(TokenFunctionator evaluator)
            : base(evaluator)
        {
        }

        #endregion Constructors

        #region Methods

        public override TokenFunctionResult Evaluate(
            TokenParserMatch token,
            TokenFunctionMatch function,
            object value
        )
        {
            TokenFunctionResult result = new TokenFunctionResult(value);

            // Total the values.
            int numOperations = 0;
            double total = 0;
            foreach (object obj in CollectValuesToOperateOn(value, function, true))
            {
                double operand;
                // Convert.ToString gives an empty string for null, but null values are skipped
                // anyway.
                string objString = System.Convert.ToString(obj);
                if (obj != null)
                {
                    // The current culture without group separators is tried first. The invariant
                    // culture with NumberStyles.Any follows, so "1.5" still parses where the decimal
                    // separator is a comma, and the current culture with group separators comes
                    // last. Values that parse in none are ignored and not counted.
                    if (double.TryParse(objString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out operand)
                        || double.TryParse(objString, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out operand)
                        || double.TryParse(objString, out operand))
                    {
                        total += operand;
                        numOperations++;
                    }
                }
            }

            // Average the sum of the values.
            if (numOperations == 0)
            {
                // With no numeric values the result is 0.0, not NaN from dividing by zero.
                result.Result = 0.0;
            }
            else
            {
                // Any function other than Sum is treated as Average. For example, 2, 4 and "x"
                // give 6 as a sum and 3 as an average.
                result.Result = (function.Function == TokenFunction.Sum) ? total : total / numOperations;
            }

            return result;
        }

        #endregion Methods
    }
}
