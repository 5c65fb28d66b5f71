using System;

namespace Obnevio
{
    /// <summary>
    /// Marks that the parser functions ToString method is a Multi to Single parser function.
    /// </summary>
    internal class MultiToSingleTokenFunctionAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks that the parser function of the parser is a Single to Multi parser function.
    /// </summary>
    internal class SingleToMultiTokenFunctionAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks that the parser function operates on the multi-value content parser operand, not the single string.
    /// </summary>
    internal class MultiValueTokenOperationAttribute : Attribute
    {
    }

    /// <summary>
    /// Class attribute for IParserFunctions, marks the parser function as having additional arguments.
    /// </summary>
    public class HasTokenFunctionArguments : Attribute
    {
        /// <summary>
        /// Creates a HasParserFunctionArguments class attribute which describes how a ContentParserFunction class can be used.
        /// </summary>
        /// <param name="type">The type of the argument.</param>
        /// <param name="SRDescription">The resource to use as a description of the argument (see: SR), if any.</param>
        /// <param name="requiredArgs">The minimum number of arguments that this function can accept.</param>
        /// <param name="maxArgs">The maximum number of arguments that this function can accept.</param>
        public HasTokenFunctionArguments(Type type, string SRDescription = null, int requiredArgs = 1, int maxArgs = 1)
        {
            // Without explicit values, exactly one argument is both required and allowed.
            argumentType = type;
            this.requiredArgs = requiredArgs;
            this.maxArgs = maxArgs;
            // ArgumentDescription stays null when no resource name is given; otherwise the text is
            // resolved once, when the attribute instance is created.
            if (SRDescription != null)
            {
                argumentDescription = SR.GetString(SRDescription);
            }
        }

        /// <summary>
        /// The number of required arguments.
        /// </summary>
        public int RequiredArgs
        {
            get
            {
                return requiredArgs;
            }

            set
            {
                requiredArgs = value;
            }
        }

        /// <summary>
        /// The maximum number of arguments.
        /// </summary>
        public int MaxArgs
        {
            get
            {
                return maxArgs;
            }

            set
            {
                maxArgs = value;
            }
        }

        /// <summary>
        /// The description of the arguments.
        /// </summary>
        public string ArgumentDescription
        {
            get
            {
                return argumentDescription;
            }

            set
            {
                argumentDescription = value;
            }
        }

        /// <summary>
        /// The type of the arguments.
        /// </summary>
        public Type ArgumentType
        {
            get
            {
                return argumentType;
            }

            set
            {
                argumentType = value;
            }
        }

        /// <summary>
        /// These initial values are always overwritten by the constructor parameters, which have
        /// the same defaults.
        /// </summary>
        private int requiredArgs = 1;
        private int maxArgs = 1;
        private Type argumentType;
        private string argumentDescription;
    }
}
