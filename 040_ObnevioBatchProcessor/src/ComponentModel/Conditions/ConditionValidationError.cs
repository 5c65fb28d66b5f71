/*
 * One message produced by a condition's Validate, with an IsValueError flag. The two constructors
 * that do not take the flag set it to true, and the parameterless one also starts with an empty
 * message.
 */
namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public class ConditionValidationError
    {
        private string message;
        private bool valueError;

        public ConditionValidationError()
        {
            message = string.Empty;
            valueError = true;
        }

        public ConditionValidationError(string message)
        {
            this.message = message;
            this.valueError = true;
        }

        /// <summary>
        /// This is the only constructor that can mark an error as not being a value error.
        /// </summary>
        public ConditionValidationError(string message, bool valueError)
        {
            this.message = message;
            this.valueError = valueError;
        }

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        public bool IsValueError
        {
            get
            {
                return valueError;
            }
            set
            {
                valueError = value;
            }
        }
    }
}
