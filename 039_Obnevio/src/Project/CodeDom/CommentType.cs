using System;
using Microsoft.CSharp;
using System.CodeDom;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Collections;
using System.CodeDom.Compiler;
using Microsoft.VisualBasic;
using Obnevio.Serialization;
using System.ComponentModel.Design.Serialization;

namespace Obnevio.Project.CodeDom
{
    /// <summary>
    /// Specifies the different comment types that the script analyzer will look for.
    /// </summary>
    public enum CommentType
    {
        /// <summary>
        /// Specifies that summaries &lt;summary&gt;...&lt;/summary&gt; should be added.
        /// </summary>
        Summary = 0,
        /// <summary>
        /// Specifies that parameters &lt;param name="paramName"&gt;...&lt;/param&gt; should be added.
        /// </summary>
        Param = 1,
        /// <summary>
        /// Specifies that remarks &lt;remarks&gt;...&lt;/remarks&gt; should be added.
        /// </summary>
        Remarks = 2,
        /// <summary>
        /// Specifies that execeptions &lt;exception cref="ExceptionType"&gt;...&lt;/exception&gt; should be added.
        /// </summary>
        Exception = 3,
        /// <summary>
        /// Specifies that references &lt;seealso cref="Reference"&gt;...&lt;/seealso&gt; should be added.
        /// </summary>
        SeeAlso = 4,
        /// <summary>
        /// Specifies that examples &lt;example&gt;...&lt;/example&gt; should be added.
        /// </summary>
        Example = 5,
        /// <summary>
        /// Specifies that permissions &lt;permission&gt;...&lt;/permission&gt; should be added.
        /// </summary>
        Permission = 6,
        /// <summary>
        /// Specifies that return values &lt;returns&gt;...&lt;/returns&gt; should be added.
        /// </summary>
        Returns = 7
    }
}
