/*
 * Describes one token a condition can test: its display name, the full token string resolved at
 * evaluation, its TokenType, a category, and a multi-valued flag split off from the type. The
 * TokenType setter strips the MultiValued and MultiValuedDefaultUnique flags from the stored type
 * and caches the type's display name. ToString and CompareTo both use either the name or the full
 * token string, chosen by DisplayFullName, so lists sort by the text they show.
 */
using System;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    [MemberwiseSerializable]
    public class TokenConditionDefinition : IComparable, IComparable<TokenConditionDefinition>, ICloneable
    {
        private string name = null;
        private TokenType tokenType;
        private string fullToken = null;
        private string tokenCategory;
        private bool displayFullToken = false;
        private bool displayTokenType = false;
        private bool isMultiValued = false;
        private string tokenTypeDisplayName = null;

        public TokenConditionDefinition()
        { }

        /// <summary>
        /// Both constructors go through the TokenType setter, so the multi-valued flag is taken
        /// from the type passed in.
        /// </summary>
        public TokenConditionDefinition(string tokenName, string fullTokenString, TokenType tokenType)
        {
            Name = tokenName;
            FullTokenString = fullTokenString;
            TokenType = tokenType;
            TokenCategory = null;
        }

        public TokenConditionDefinition(string tokenName, string fullTokenString, TokenType tokenType, string tokenCategory)
        {
            this.name = tokenName;
            FullTokenString = fullTokenString;
            TokenType = tokenType;
            TokenCategory = tokenCategory;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string FullTokenString
        {
            get
            {
                return fullToken;
            }
            set
            {
                fullToken = value;
            }
        }
        public string TokenCategory
        {
            get
            {
                return tokenCategory;
            }
            set
            {
                tokenCategory = value;
            }
        }
        /// <summary>
        /// Setting TokenType also overwrites IsMultiValued, so IsMultiValued must be set after
        /// TokenType to keep its value.
        /// </summary>
        public TokenType TokenType
        {
            get
            {
                return tokenType;
            }
            set
            {
                TokenType oldValue = tokenType;
                tokenType = value;

                // Example: String combined with MultiValued stores String and sets isMultiValued
                // to true; plain String clears it.
                if ((tokenType & TokenType.MultiValued) == TokenType.MultiValued)
                {
                    isMultiValued = true;
                    tokenType &= ~TokenType.MultiValued;
                }
                else
                {
                    isMultiValued = false;
                }

                TokenType tokenTypeWithoutModifiers = tokenType & ~TokenType.MultiValued;
                // MultiValuedDefaultUnique is removed from the stored type as well, so the
                // evaluator sees the plain type.
                tokenTypeWithoutModifiers &= ~TokenType.MultiValuedDefaultUnique;
                tokenType &= ~TokenType.MultiValuedDefaultUnique;
                // oldValue is the type stored before, so the display name is recomputed only when
                // the stored type changes.
                if (oldValue != tokenTypeWithoutModifiers)
                {
                    tokenTypeDisplayName = AttributeHelper.GetEnumDisplayName(tokenTypeWithoutModifiers);
                }
            }
        }

        /// <summary>
        /// Can be set directly, independently of the type.
        /// </summary>
        public bool IsMultiValued
        {
            get
            {
                return isMultiValued;
            }
            set
            {
                isMultiValued = value;
            }
        }


        public bool DisplayFullName
        {
            get
            {
                return displayFullToken;
            }
            set
            {
                displayFullToken = value;
            }
        }

        public bool DisplayTokenType
        {
            get
            {
                return displayTokenType;
            }
            set
            {
                displayTokenType = value;
            }
        }

        /// <summary>
        /// Shows the name, or the full token string when DisplayFullName is set. When
        /// DisplayTokenType is set and a display name is cached, " As " and that name are appended;
        /// for example, the name Total with display name Text gives "Total As Text".
        /// </summary>
        public override string ToString()
        {
            string output;
            if (DisplayFullName)
            {
                output = fullToken;
            }
            else
            {
                output = name;
            }

            if (DisplayTokenType)
            {
                if (!String.IsNullOrEmpty(tokenTypeDisplayName))
                {
                    output = String.Format("{0} As {1}", output, tokenTypeDisplayName);
                }
            }

            return output;
        }

        /// <summary>
        /// The cast throws for an object of any other type.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((TokenConditionDefinition)obj);
        }

        /// <summary>
        /// Compares the same text ToString shows, without the type suffix, using culture-sensitive
        /// String.Compare, where null sorts before any string.
        /// </summary>
        public int CompareTo(TokenConditionDefinition other)
        {
            if (this.displayFullToken && other.displayFullToken)
            {
                return String.Compare(this.fullToken, other.fullToken);
            }
            else if (this.displayFullToken)
            {
                return String.Compare(this.fullToken, other.name);
            }
            else if (other.displayFullToken)
            {
                return String.Compare(this.name, other.fullToken);
            }
            else
            {
                return String.Compare(this.name, other.name);
            }
        }

        /// <summary>
        /// Maps char and string to String, int and long to LongNumeric, decimal, short, float and
        /// double to Numeric, DateTime to DateTime, bool to Boolean, and any other type to Variant.
        /// </summary>
        private static TokenType ToTokenType(Type type)
        {
            if (type == typeof(string))
            {
                return TokenType.String;
            }
            else if (type == typeof(char))
            {
                return TokenType.String;
            }
            else if (type == typeof(DateTime))
            {
                return TokenType.DateTime;
            }
            else if (type == typeof(decimal))
            {
                return TokenType.Numeric;
            }
            else if (type == typeof(int))
            {
                return TokenType.LongNumeric;
            }
            else if (type == typeof(long))
            {
                return TokenType.LongNumeric;
            }
            else if (type == typeof(short))
            {
                return TokenType.Numeric;
            }
            else if (type == typeof(float))
            {
                return TokenType.Numeric;
            }
            else if (type == typeof(double))
            {
                return TokenType.Numeric;
            }
            else if (type == typeof(bool))
            {
                return TokenType.Boolean;
            }
            else
            {
                return TokenType.Variant;
            }
        }

        /// <summary>
        /// Shallow copy; every field is a string, bool or enum, so the clone shares nothing mutable
        /// with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
