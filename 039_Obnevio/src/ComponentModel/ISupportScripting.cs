using System.Collections.Generic;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// The programming language to use for compilation.
    /// </summary>
    public enum ScriptLanguage
    {
        /// <summary>
        /// C#
        /// </summary>
        [SRDisplayName("ScriptLanguage_CSharp")]
        [Sortable(2)]
        CSharp,
        /// <summary>
        /// Visual Basic
        /// </summary>
        [SRDisplayName("ScriptLanguage_VB")]
        [Sortable(1)]
        VB,
        // The names other callers give Visual Basic.
        VisualBasic = VB,
        VBNet = VB,
    }

    /// <summary>
    /// Implemented by classes that support script generation that the Obnevio product line 
    /// supports directly.
    /// </summary>
    public interface ISupportScripting
    {
        /// <summary>
        /// The name of the file that the script is or will be written to.
        /// </summary>
        string ScriptFileName { get; }
        /// <summary>
        /// The start of the code file.
        /// </summary>
        string ScriptHeader { get; }
        /// <summary>
        /// The main portion of the code file. Use this variable to accomodate the 
        /// function of the class.
        /// </summary>
        string ScriptBody { get; set; }
        /// <summary>
        /// The default body for a new code file.
        /// </summary>
        string DefaultBody { get; }
        /// <summary>
        /// The final portion of the code file.
        /// </summary>
        string ScriptFooter { get; }
        /// <summary>
        /// The programming language to be used to compile the script.
        /// </summary>
        ScriptLanguage Language { get; }
        /// <summary>
        /// Gets a list of the namespaces that the code uses.
        /// </summary>
        List<string> Namespaces { get; }
        /// <summary>
        /// Gets a list of the system assemblies to be referenced.
        /// </summary>
        List<string> SystemAssemblies { get; }
        /// <summary>
        /// Gets a list of the paths for external libraries to be referenced.
        /// </summary>
        List<string> ExternalAssemblies { get; }
        /// <summary>
        /// Gets a list of code snippets that must appear in the script body.
        /// </summary>
        Dictionary<string, string> RequiredTextSnippets { get; }
    }
}
