using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Allows assigning Type variable names for the <see cref="Obnevio.Project.Windows.CodeDom.CodeGeneratorHelper"/>.
    /// </summary>
    public interface ITypeVariableProvider
    {
        /// <summary>
        /// Returns an appropriate name for a given type in code, and handles any special conditions for serialization.
        /// </summary>
        /// <param name="type">A type that requires a variable.</param>
        /// <returns>A string to be used as a variable name.</returns>
        string RequestName(Type type);
    }
}
