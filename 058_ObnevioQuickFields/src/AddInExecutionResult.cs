using System;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Defines the execution of an add-in.
    /// </summary>
    public class AddInExecutionResult
    {
        private AddInExecutionResultFlags flags;
        
        /// <summary>
        /// A single shared instance is used, so Success always returns the same object.
        /// </summary>
        private static AddInExecutionResult defaultResult = new AddInExecutionResult(AddInExecutionResultFlags.Success);
        
        /// <summary>
        /// Initializes a new instance of <see cref="AddInExecutionResult"/>.
        /// </summary>
        /// <param name="flags">Flags that represent the result</param>
        public AddInExecutionResult(AddInExecutionResultFlags flags)
        {
            this.flags = flags;
        }

        /// <summary>
        /// Gets result that represents success for an add-in execution.
        /// </summary>
        public static AddInExecutionResult Success
        {
            get { return defaultResult; }
        }

        /// <summary>
        /// Gets whether the add-in execution result indicates success.
        /// </summary>
        public bool IsSuccess
        {
            get { return ContainsResultFlag(AddInExecutionResultFlags.Success); }
        }

        /// <summary>
        /// Gets whether the add-in execution result contains the result flag.
        /// </summary>
        /// <param name="resultFlag">The add-in status flag being tested for.</param>
        /// <returns>Whether the result flag is present in this instance's flags.</returns>
        public bool ContainsResultFlag(AddInExecutionResultFlags resultFlag)
        {
            // A test for all bits: true only when every bit in resultFlag is set. If resultFlag is
            // zero, this is always true.
            return (flags & resultFlag) == resultFlag;
        }
    }
}
