using System;

namespace Obnevio.QuickFields.Agent.UI
{
    /// <summary>
    /// Validation Error attribute.
    /// </summary>
    /// <remarks>
    /// Represents an attribute which indicates that the attributes value
    /// should be reported as an error in setup validation.
    /// </remarks>
    public class ValidationErrorAttribute : Attribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ValidationErrorAttribute()
        {
            // Without an argument the attribute marks nothing as an error, so validation does not
            // fail on it.
            isError = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ValidationErrorAttribute( bool isError )
        {
            this.isError = isError;
        }


        /// <summary>
        /// wheter the artifact is in error and should fail validation
        /// </summary>
        public bool IsError
        {
            get { return isError; }
            set { isError = value; }
        }

        /// <summary>
        /// False unless set through the constructor or IsError.
        /// </summary>
        private bool isError;
    }
}
