/*
 * Compares a resolved token with its right-hand values, choosing the comparison by the token's
 * type. A token can resolve to several strings. For most types the test passes if any string
 * matches, while Boolean tokens look only at the first. Empty strings are compared as text rather
 * than converted, and the comparisons themselves go to ConditionEvaluator.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{


    public class TokenEvaluator
    {
        /// <summary>
        /// Routes to ConditionEvaluator's Date or Time comparison for those token types; any other
        /// type gets the DateTime comparison.
        /// </summary>
        private bool EvaluateDateTime(DateTime dateTimeValue, ConditionOperator conditionOperator, List<object> rightHandSide, TokenType tokenType)
        {
            if (tokenType == TokenType.Date)
            {
                return ConditionEvaluator.EvaluateDate(dateTimeValue, conditionOperator, rightHandSide);
            }
            else if (tokenType == TokenType.Time)
            {
                return ConditionEvaluator.EvaluateTime(dateTimeValue, conditionOperator, rightHandSide);
            }

            return ConditionEvaluator.EvaluateDateTime(dateTimeValue, conditionOperator, rightHandSide);
        }

        public virtual bool EvaluateToken(TokenConditionDefinition definition, string[] tokenValue, ConditionOperator conditionOperator, List<object> rightHandSide)
        {
            switch (definition.TokenType)
            {
                case TokenType.Date:
                case TokenType.Time:
                case TokenType.DateTime:
                    {
                        bool matched = false;
                        foreach (object tokenObj in tokenValue)
                        {

                            // Empty strings are compared as text because Convert.ToDateTime cannot
                            // convert them. Other strings are parsed with the current culture, and
                            // one that does not parse throws.
                            if (tokenObj is string && object.Equals(tokenObj, string.Empty))
                            {
                                if (ConditionEvaluator.EvaluateString(string.Empty, conditionOperator, rightHandSide))
                                {
                                    matched = true;
                                }
                            }
                            else if (EvaluateDateTime(Convert.ToDateTime(tokenObj), conditionOperator, rightHandSide, definition.TokenType))
                            {
                                matched = true;
                            }
                        }
                        if (matched)
                        {
                            return true;
                        }
                        // With no right-hand values, NotIn and NotEqual count as passing; the
                        // string and numeric cases repeat this rule.
                        if (rightHandSide.Count == 0 && (conditionOperator == ConditionOperator.NotIn || conditionOperator == ConditionOperator.NotEqual))
                        {
                            return true;
                        }
                        return false;
                    }
                case TokenType.Boolean:
                    {
                        // Only the first string decides. The False resource text, "false" or "0",
                        // ignoring case, mean false; anything else means true. Equal passes on
                        // true and NotEqual on false, so "FALSE" with NotEqual gives true. An
                        // empty array counts as false.
                        foreach (string value in tokenValue)
                        {
                            string text = Convert.ToString(value);
                            if (StringComparer.InvariantCultureIgnoreCase.Equals(text, Resources.False) ||
                                StringComparer.InvariantCultureIgnoreCase.Equals(text, "false") ||
                                StringComparer.InvariantCultureIgnoreCase.Equals(text, "0"))
                            {
                                //It is boolean false
                                return conditionOperator == ConditionOperator.NotEqual;
                            }
                            else
                            {
                                //It is boolean true
                                return conditionOperator == ConditionOperator.Equal;
                            }
                        }
                        return conditionOperator == ConditionOperator.NotEqual;
                    }
                case TokenType.Variant:
                case TokenType.String:
                    {
                        bool foundMatch = false;
                        bool foundNonMatch = false;
                        foreach (string value in tokenValue)
                        {
                            if (ConditionEvaluator.EvaluateString(Convert.ToString(value), conditionOperator, rightHandSide))
                            {
                                foundMatch = true;
                            }
                            else
                            {
                                foundNonMatch = true;
                            }
                        }
                        // NotContains needs at least one string and every string to pass; other
                        // operators need any one to pass. Example: three strings of which two pass
                        // give false for NotContains but true for Contains.
                        if (conditionOperator == ConditionOperator.NotContains)
                        {
                            return foundMatch && !foundNonMatch;
                        }
                        else
                        {
                            if (foundMatch)
                            {
                                return true;
                            }

                            if (rightHandSide.Count == 0 && (conditionOperator == ConditionOperator.NotIn || conditionOperator == ConditionOperator.NotEqual))
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                case TokenType.Numeric:
                case TokenType.LongNumeric:
                    {
                        bool matched = false;
                        foreach (object tokenObj in tokenValue)
                        {
                            if (tokenObj is string && object.Equals(tokenObj, string.Empty))
                            {
                                if (ConditionEvaluator.EvaluateString(string.Empty, conditionOperator, rightHandSide))
                                {
                                    matched = true;
                                }
                            }
                            else if (ConditionEvaluator.EvaluateValue(Convert.ToDecimal(tokenObj), conditionOperator, rightHandSide))
                            {
                                matched = true;
                            }
                        }
                        if (matched)
                        {
                            return true;
                        }
                        if (rightHandSide.Count == 0 && (conditionOperator == ConditionOperator.NotIn || conditionOperator == ConditionOperator.NotEqual))
                        {
                            return true;
                        }
                        return false;
                    }
                // Token types with no case here pass only for NotIn.
                default:
                    {
                        return conditionOperator == ConditionOperator.NotIn;
                    }
            }
        }
    }
}
