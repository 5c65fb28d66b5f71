using System;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Attribute for processes that needs name validation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ProcessNameValidationAttribute : Attribute
    {
        /// <summary>
        /// When true, the name is checked against processes in all doc classes, not only the
        /// current one.
        /// </summary>
        bool checkAllDocClasses;

        /// <summary>
        /// Gets or sets whether the processes' name should check against other ones or not
        /// </summary>
        public bool CheckAllDocClasses
        {
            get { return this.checkAllDocClasses; }
            set { this.checkAllDocClasses = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessNameValidationAttribute(bool checkAllDocClasses)
        {
            this.checkAllDocClasses = checkAllDocClasses;
        }
    }
}
