/*
 * Condition that tests the value of a named token. Its IndexValue holds a
 * TokenConditionDefinition, whose TokenType decides which operators are offered, the value format,
 * the value editor and converter, and whether validation runs. Changing the definition resets the
 * operator to the first one the new type supports. At evaluation, the token and every right-hand
 * value are resolved through a BPTokenResolver built on a token manager from the service provider,
 * and the results go to TokenEvaluator. A token that comes back unresolved is reported as a
 * warning and then compared as an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    [IndexedCondition(true)]
    public class TokenCondition : OperatorCondition, IConditionEvaluator, ITokenConditionDefinition, ICustomValueDescriptor
    {

        public TokenCondition()
        {
            Value.Add(true);
        }

        /// <summary>
        /// Null when no token has been chosen or IndexValue holds another type; most members below
        /// test for null first and fall back to defaults.
        /// </summary>
        public virtual TokenConditionDefinition Definition
        {
            get
            {
                return IndexValue as TokenConditionDefinition;
            }
        }

        string ICustomValueDescriptor.Description
        {
            get
            {
                return String.Empty;
            }
        }

        string ICustomValueDescriptor.DisplayName
        {
            get
            {
                return String.Empty;
            }
        }


        /// <summary>
        /// The value row is shown only once a token has been chosen.
        /// </summary>
        bool ICustomValueDescriptor.Visible
        {
            get
            {
                return Definition != null;
            }
        }

        /// <summary>
        /// Computed on each read, so date and time tokens default to the current moment.
        /// </summary>
        object ICustomValueDescriptor.DefaultValue
        {
            get
            {
                return GetDefaultTokenValue();
            }
        }

        Type ICustomValueDescriptor.EditControl
        {
            get
            {
                return GetTokenEditor();
            }
        }

        bool ICustomValueDescriptor.SupportsEditControl
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Date, Time and DateTime tokens use DateTimeFieldConverter; every other case returns
        /// null, matching SupportsConverter below.
        /// </summary>
        Type ICustomValueDescriptor.Converter
        {
            get
            {
                if (Definition != null)
                {
                    if (Definition.TokenType == TokenType.Time ||
                        Definition.TokenType == TokenType.Date ||
                        Definition.TokenType == TokenType.DateTime)
                    {
                        return typeof(DateTimeFieldConverter);
                    }
                }
                return null;
            }
        }


        bool ICustomValueDescriptor.SupportsConverter
        {
            get
            {
                return Definition != null && (Definition.TokenType == TokenType.Time ||
                        Definition.TokenType == TokenType.Date ||
                        Definition.TokenType == TokenType.DateTime);
            }
        }

        /// <summary>
        /// False tells callers not to read Editor, whose getter throws.
        /// </summary>
        bool ICustomValueDescriptor.SupportsEditor
        {
            get
            {
                return false;
            }
        }

        Type ICustomValueDescriptor.Editor
        {
            get
            {
                throw ER.NewNotImplementedException();
            }
        }

        /// <summary>
        /// Always TokenCondition's own type name, so a published ProcessTokenCondition is named as
        /// a TokenCondition.
        /// </summary>
        public override string PublishTypeName
        {
            get
            {
                return typeof(TokenCondition).AssemblyQualifiedName;
            }
        }

        /// <summary>
        /// Boolean tokens take no right-hand value. The operator carries the whole test and is
        /// shown through the true and false aliases below.
        /// </summary>
        public override ValueFormat ValueFormat
        {
            get
            {
                if (Definition != null)
                {
                    if (Definition.TokenType == TokenType.Boolean)
                    {
                        return ValueFormat.None;
                    }
                }
                return base.ValueFormat;
            }
        }

        /// <summary>
        /// Picks the first operator other than None that SupportsOperator accepts, in the ascending
        /// numeric order Enum.GetValues returns. With no definition only None is supported, so
        /// nothing is found and the operator becomes None. For a Boolean token the result is
        /// whichever of Equal and NotEqual has the lower enum value.
        /// </summary>
        public void ResetOperatorValue()
        {
            ConditionOperator oldOp = ConditionOperator.None;
            foreach (ConditionOperator op in Enum.GetValues(typeof(ConditionOperator)))
            {
                if (op != ConditionOperator.None)
                {
                    if (SupportsOperator(op))
                    {
                        oldOp = op;
                        break;
                    }
                }
            }
            OperatorValue = oldOp;
        }

        /// <summary>
        /// Only Equal and NotEqual on a Boolean token have aliases; every other case, and any call
        /// without a definition, returns the base answer, false.
        /// </summary>
        public override bool SupportsAlias(ConditionOperator op)
        {
            if (Definition == null)
            {
                return base.SupportsAlias(op);
            }

            switch (op)
            {
                case ConditionOperator.Equal:
                    if (Definition.TokenType == TokenType.Boolean)
                    {
                        return true;
                    }
                    return base.SupportsAlias(op);
                case ConditionOperator.NotEqual:
                    if (Definition.TokenType == TokenType.Boolean)
                    {
                        return true;
                    }
                    return base.SupportsAlias(op);
                case ConditionOperator.GreaterThan:
                    return base.SupportsAlias(op);
                case ConditionOperator.LessThan:
                    return base.SupportsAlias(op);
                case ConditionOperator.LessThanEqual:
                    return base.SupportsAlias(op);
                case ConditionOperator.Contains:
                    return base.SupportsAlias(op);
                case ConditionOperator.NotContains:
                    return base.SupportsAlias(op);
                case ConditionOperator.StartsWith:
                    return base.SupportsAlias(op);
                case ConditionOperator.EndsWith:
                    return base.SupportsAlias(op);
                case ConditionOperator.Between:
                    return base.SupportsAlias(op);
                case ConditionOperator.NotBetween:
                    return base.SupportsAlias(op);
                case ConditionOperator.In:
                    return base.SupportsAlias(op);
                case ConditionOperator.NotIn:
                    return base.SupportsAlias(op);
                case ConditionOperator.IsEmpty:
                    return base.SupportsAlias(op);
                case ConditionOperator.IsNotEmpty:
                    return base.SupportsAlias(op);
                case ConditionOperator.MatchRegex:
                    return base.SupportsAlias(op);
                case ConditionOperator.DoesNotMatchRegex:
                    return base.SupportsAlias(op);
                case ConditionOperator.HasChanged:
                    return base.SupportsAlias(op);
                case ConditionOperator.Custom:
                case ConditionOperator.Custom1:
                case ConditionOperator.Custom2:
                case ConditionOperator.Custom3:
                case ConditionOperator.Custom4:
                    return base.SupportsAlias(op);
                default:
                    return base.SupportsAlias(op);
            }
        }

        /// <summary>
        /// Mirrors SupportsAlias: on a Boolean token, Equal is shown as the True resource text and
        /// NotEqual as the False one, matching how TokenEvaluator reads them. Other cases return
        /// the base empty string.
        /// </summary>
        public override string AliasName(ConditionOperator op)
        {
            if (Definition == null)
            {
                return base.AliasName(op);
            }

            switch (op)
            {
                case ConditionOperator.Equal:
                    if (Definition.TokenType == TokenType.Boolean)
                    {
                        return Resources.TokenCondition_Boolean_True;
                    }
                    return base.AliasName(op);
                case ConditionOperator.NotEqual:
                    if (Definition.TokenType == TokenType.Boolean)
                    {
                        return Resources.TokenCondition_Boolean_False;
                    }
                    return base.AliasName(op);
                case ConditionOperator.GreaterThan:
                    return base.AliasName(op);
                case ConditionOperator.LessThan:
                    return base.AliasName(op);
                case ConditionOperator.LessThanEqual:
                    return base.AliasName(op);
                case ConditionOperator.Contains:
                    return base.AliasName(op);
                case ConditionOperator.NotContains:
                    return base.AliasName(op);
                case ConditionOperator.StartsWith:
                    return base.AliasName(op);
                case ConditionOperator.EndsWith:
                    return base.AliasName(op);
                case ConditionOperator.Between:
                    return base.AliasName(op);
                case ConditionOperator.NotBetween:
                    return base.AliasName(op);
                case ConditionOperator.In:
                    return base.AliasName(op);
                case ConditionOperator.NotIn:
                    return base.AliasName(op);
                case ConditionOperator.IsEmpty:
                    return base.AliasName(op);
                case ConditionOperator.IsNotEmpty:
                    return base.AliasName(op);
                case ConditionOperator.MatchRegex:
                    return base.AliasName(op);
                case ConditionOperator.DoesNotMatchRegex:
                    return base.AliasName(op);
                case ConditionOperator.HasChanged:
                    return base.AliasName(op);
                case ConditionOperator.Custom:
                case ConditionOperator.Custom1:
                case ConditionOperator.Custom2:
                case ConditionOperator.Custom3:
                case ConditionOperator.Custom4:
                    return base.AliasName(op);
                default:
                    return base.AliasName(op);
            }
        }

        /// <summary>
        /// With no token chosen, only None is allowed, which keeps ResetOperatorValue at None. Once
        /// a known token type is set, None is refused, so the condition needs a real operator.
        /// </summary>
        public override bool SupportsOperator(ConditionOperator op)
        {
            if (Definition == null)
            {
                return op == ConditionOperator.None;
            }

            // Multi-valued tokens allow Contains and NotContains whatever their type; this is
            // checked before the type switch, so a multi-valued Numeric token gets them on top of
            // the numeric set.
            if (Definition.IsMultiValued)
            {
                if (op == ConditionOperator.Contains || op == ConditionOperator.NotContains)
                {
                    return true;
                }
            }
            switch (Definition.TokenType)
            {
                case TokenType.Boolean:
                    {
                        return op == ConditionOperator.Equal || op == ConditionOperator.NotEqual;
                    }
                case TokenType.Numeric:
                case TokenType.LongNumeric:
                    {
                        //numeric supports equal/notequal, lessthan/whatever, between/notbetween, in/notin
                        return op == ConditionOperator.Equal || op == ConditionOperator.NotEqual || op == ConditionOperator.GreaterThan || op == ConditionOperator.GreaterThanEqual || op == ConditionOperator.LessThan || op == ConditionOperator.LessThanEqual || op == ConditionOperator.Between || op == ConditionOperator.NotBetween || op == ConditionOperator.In || op == ConditionOperator.NotIn;
                    }
                case TokenType.Date:
                case TokenType.Time:
                case TokenType.DateTime:
                    {
                        return op == ConditionOperator.Equal || op == ConditionOperator.NotEqual || op == ConditionOperator.GreaterThan || op == ConditionOperator.GreaterThanEqual || op == ConditionOperator.LessThan || op == ConditionOperator.LessThanEqual || op == ConditionOperator.Between || op == ConditionOperator.NotBetween || op == ConditionOperator.In || op == ConditionOperator.NotIn;
                    }
                // Text tokens allow every non-custom operator except None and HasChanged.
                case TokenType.Variant:
                case TokenType.String:
                    {
                        return op == ConditionOperator.Equal || op == ConditionOperator.NotEqual || op == ConditionOperator.GreaterThan ||
                              op == ConditionOperator.GreaterThanEqual || op == ConditionOperator.LessThan || op == ConditionOperator.LessThanEqual ||
                              op == ConditionOperator.Contains || op == ConditionOperator.NotContains || op == ConditionOperator.StartsWith || op == ConditionOperator.EndsWith ||
                              op == ConditionOperator.Between || op == ConditionOperator.NotBetween || op == ConditionOperator.In || op == ConditionOperator.NotIn ||
                              op == ConditionOperator.IsEmpty || op == ConditionOperator.IsNotEmpty ||
                              op == ConditionOperator.MatchRegex || op == ConditionOperator.DoesNotMatchRegex;
                    }
                // Unrecognised token types allow only None.
                default:
                    return op == ConditionOperator.None;
            }
        }

        /// <summary>
        /// Created once, when the class is first used, from a COM ProgID; Evaluate uses it as the
        /// service key for the token manager.
        /// </summary>
        private static Type defaultTokenManagerType = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID("BPObjects10.BPTokenManager.1");

        /// <summary>
        /// Returns false when the provider or the token manager is missing, and true without
        /// resolving anything when no operator is set.
        /// </summary>
        bool IConditionEvaluator.Evaluate(IServiceProvider provider)
        {
            if (provider == null)
            {
                return false;
            }
            //Optimization so we don't do prepare for evaluation or resolve tokens for preview if the operator is None
            if (ConditionOperatorValue == ConditionOperator.None)
            {
                return true;
            }

            Type tokenManagerType = defaultTokenManagerType;

            Interop.BPINTERFACES10Lib.IBPTokenManager tokenManager = provider.GetService(tokenManagerType) as Interop.BPINTERFACES10Lib.IBPTokenManager;
            if (tokenManager == null)
            {
                return false;
            }
            string[] tokenValue = null;
            // Right-hand values are flattened: each is resolved separately and all resulting
            // strings are appended in order, so one value can yield several entries.
            List<object> tokensResolvedRightHand = new List<object>();

            using (BPTokenResolver resolver = new BPTokenResolver(tokenManager))
            {
                tokenValue = resolver.ResolveTokensToArray(this.Definition.FullTokenString);
                foreach (object rightHandObject in this.Value)
                {
                    if (rightHandObject != null)
                    {
                        tokensResolvedRightHand.AddRange(resolver.ResolveTokensToArray(rightHandObject.ToString()));
                    }
                    else
                    {
                        // Null entries are resolved as the empty string instead of being skipped,
                        // so they still take part in the comparison.
                        tokensResolvedRightHand.AddRange(resolver.ResolveTokensToArray(string.Empty));
                    }
                }
            }

            // A single result equal to the token text means the resolver left the token unchanged.
            // It is reported as a warning through PrintMessageCallback when that service exists,
            // and then compared as an empty string.
            if (tokenValue.Length == 1 && tokenValue[0] == this.Definition.FullTokenString)
            {
                Exception ex = ER.NewException(222, new object[] { this.Definition.FullTokenString });
                PrintMessageCallback messageCallback = (PrintMessageCallback)provider.GetService(typeof(PrintMessageCallback));
                if (messageCallback != null)
                {
                    string processName = FindProcessName();
                    messageCallback(this, Interop.BPINTERFACES10Lib.BPStatusMessageType.bpStatusTypeWarning, ex.Message, processName);
                }
                tokenValue[0] = string.Empty;
            }

            TokenEvaluator evaluator = new TokenEvaluator();
            return evaluator.EvaluateToken(this.Definition, tokenValue, ConditionOperatorValue, tokensResolvedRightHand);
        }

        /// <summary>
        /// Walks up the Parent chain to the nearest node with a non-empty Name, stopping at a node
        /// that is its own parent, so the result can be the top node's empty name.
        /// </summary>
        protected string FindProcessName()
        {
            IConditionNode node = this;
            while (node != null && string.IsNullOrEmpty(node.Name) && node.Parent != node)
            {
                node = node.Parent;
            }
            if (node != null)
            {
                return node.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Current local time formatted for the token type: a short date, the default
        /// DateTime.ToString form, or a long time. Other types have no default.
        /// </summary>
        protected virtual object GetDefaultTokenValue()
        {
            if (Definition == null)
            {
                return null;
            }


            if (Definition.TokenType == TokenType.Date)
            {
                return DateTime.Now.ToShortDateString();
            }
            else if (Definition.TokenType == TokenType.DateTime)
            {
                return DateTime.Now.ToString();
            }
            else if (Definition.TokenType == TokenType.Time)
            {
                return DateTime.Now.ToLongTimeString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The operator is reset before the base notification, so anything reacting to the change
        /// already sees an operator the new token supports.
        /// </summary>
        protected override void OnIndexValueChanged(object oldValue)
        {
            ResetOperatorValue();
            base.OnIndexValueChanged(oldValue);
        }

        /// <summary>
        /// Boolean tokens skip the value checks because their test lives wholly in the operator;
        /// other tokens fall through to the operator-based checks in OperatorCondition.
        /// </summary>
        protected override bool OnValidate(IList<ConditionValidationError> errors)
        {
            if (Definition == null)
            {
                errors.Add(new ConditionValidationError(Resources.TokenNotDefined, true));
                return false;

            }
            else if (Definition.TokenType == TokenType.Boolean)
            {
                return true;
            }

            return base.OnValidate(errors);
        }

        /// <summary>
        /// No editor at this level; ProcessTokenCondition supplies one.
        /// </summary>
        protected virtual Type GetTokenEditor()
        {
            return null;
        }


    }
}
