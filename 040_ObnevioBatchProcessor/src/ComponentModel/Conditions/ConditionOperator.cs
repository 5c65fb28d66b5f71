using System;
using System.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    /// <summary>
    /// Operators used to compare token values with constants.
    /// </summary>
    public enum ConditionOperator
    {
        /// <summary>        
        /// The condition does not use an operator.
        /// </summary>
        [Browsable(false)]
        None = 0,

        /// <summary>
        /// The condition checks for the token value to equal a constant.
        /// </summary>
        Equal,

        /// <summary>
        /// The condition checks for the token value to not equal a constant.
        /// </summary>
        NotEqual,

        /// <summary>
        /// The condition checks for the token value to be greater than a constant.
        /// </summary>
        GreaterThan,

        /// <summary>
        /// The condition checks for the token value to be greater than or equal to a constant.
        /// </summary>
        GreaterThanEqual,

        /// <summary>
        /// The condition checks for the token value to be less than a constant.
        /// </summary>
        LessThan,

        /// <summary>
        /// The condition checks for the token value to be less than or equal to a constant.
        /// </summary>
        LessThanEqual,

        /// <summary>
        /// The condition checks for the token value to contain a constant.
        /// </summary>
        Contains,

        /// <summary>
        /// The condition checks for the token value to not contain a constant.
        /// </summary>
        NotContains,

        /// <summary>
        /// The condition checks for the token value to start with a constant.
        /// </summary>
        StartsWith,

        /// <summary>
        /// The condition checks for the token value to end with a constant.
        /// </summary>
        EndsWith,

        /// <summary>
        /// The condition checks for the token value to be between two constants.
        /// </summary>
        Between,

        /// <summary>
        /// The condition checks for the token value to not be between two constants.
        /// </summary>
        NotBetween,

        /// <summary>
        /// The condition checks for the token value to be equal to one of the constants.
        /// </summary>
        In,

        /// <summary>
        /// The condition checks for the token value to not be equal to any of the constants.
        /// </summary>
        NotIn,

        /// <summary>
        /// The condition checks for an insignificant token value. In this context, a 
        /// "significant token value" means that a token has a value that isn't null, empty, 
        /// just whitespace, or a numeric/date zero.
        /// </summary>
        IsEmpty,

        /// <summary>
        /// The condition checks for a significant token value. In this context, a 
        /// "significant token value" means that a token has a value that isn't null, empty, 
        /// just whitespace, or a numeric/date zero.
        /// </summary>
        IsNotEmpty,

        /// <summary>
        /// The condition checks for the token value to match a regular expression.
        /// </summary>
        MatchRegex,

        /// <summary>
        /// The condition checks for the token value to not match a regular expression.
        /// </summary>
        DoesNotMatchRegex,

        /// <summary>
        /// Special. The condition checks to see if the token has been changed: old value != new value.
        /// </summary>
        HasChanged,

        /// <summary>
        /// Special. This value specifies that a custom operator is used, as set in the CustomOperator property.
        /// </summary>
        Custom,

        /// <summary>
        /// Special. This value specifies that a custom operator is used, as set in the CustomOperator property,
        /// and the constant for the condition should be located in the CustomConstant1 property.
        /// </summary>
        Custom1,

        /// <summary>
        /// Special. This value specifies that a custom operator is used, as set in the CustomOperator property,
        /// and the constant for the condition should be located in the CustomConstant2 property.
        /// </summary>
        Custom2,

        /// <summary>
        /// Special. This value specifies that a custom operator is used, as set in the CustomOperator property,
        /// and the constant for the condition should be located in the CustomConstant3 property.
        /// </summary>
        Custom3,

        /// <summary>
        /// Special. This value specifies that a custom operator is used, as set in the CustomOperator property,
        /// and the constant for the condition should be located in the CustomConstant4 property.
        /// </summary>
        Custom4,

        /// <summary>
        /// The condition checks if an array of strings contains a substring. Works best with ValueFormat.Single and LinkConditionControlSingleMultiInput
        /// </summary>
        ContainsOne,

        /// <summary>
        /// The condition checks if an array of strings does not contain a substring. Works best with ValueFormat.Single and LinkConditionControlSingleMultiInput
        /// </summary>
        ContainsNone,

        /// <summary>
        /// The condition checks if an array of strings contains every substring. Works best with ValueFormat.Single and LinkConditionControlSingleMultiInput
        /// </summary>
        ContainsAll,

        /// <summary>
        /// Operators of a true/false value, compared with no value of their own; no condition here
        /// evaluates them, so the operator list does not offer them.
        /// </summary>

        [Browsable(false)]
        IsTrue,

        [Browsable(false)]
        IsFalse,

        /// <summary>
        /// The condition checks for the token value to not start with a constant.
        /// </summary>
        NotStartsWith,

        /// <summary>
        /// The condition checks for the token value to not end with a constant.
        /// </summary>
        NotEndsWith,

        // Names the conditions and field filters of Obnevio.QuickFields.Processes give the same operators; the lists offer each
        // operator once.
        [Browsable(false)]
        EqualTo = Equal,
        [Browsable(false)]
        Equals = Equal,
        [Browsable(false)]
        NotEqualTo = NotEqual,
        [Browsable(false)]
        NotEquals = NotEqual,
        [Browsable(false)]
        DoesNotEqual = NotEqual,
        [Browsable(false)]
        GreaterThanEquals = GreaterThanEqual,
        [Browsable(false)]
        LessThanEquals = LessThanEqual,
        [Browsable(false)]
        Within = Between,
        [Browsable(false)]
        NotWithin = NotBetween,
        [Browsable(false)]
        IsContainedIn = In,
        [Browsable(false)]
        MultivaluedContains = ContainsOne,
        [Browsable(false)]
        MultivaluedNotContains = ContainsNone,
        [Browsable(false)]
        MultivaluedAreEqual = ContainsAll
    }
}
