/*
 * Carries the outcome of one token function: the produced value as an untyped object, any error
 * messages gathered, and a tag marking the value as text or multi-value.
 */
using System.Collections.Generic;

namespace Obnevio
{
    public class TokenFunctionResult
    {
        public enum FunctionResultType
        {
            Text,
            Multivalue
        }

        public TokenFunctionResult(object initial) { this.Result = initial; }

        public TokenFunctionResult() { }

        /// <summary>
        /// Starts empty, so errors can be added without a null check.
        /// </summary>
        private List<string> errors = new List<string>();

        private object result;

        /// <summary>
        /// Left unset, this is Text, the enum's zero-valued member; neither constructor sets it.
        /// </summary>
        private FunctionResultType resultType;

        public object Result
        {
            get { return result; }
            set { result = value; }
        }

        public List<string> Errors
        {
            get { return errors; }
            set { errors = value; }
        }

        public FunctionResultType ResultType
        {
            get { return resultType; }
            set { resultType = value; }
        }
    }
}
