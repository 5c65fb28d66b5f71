/*
 * Holds a script document whose source is generated on first read when it is empty. Through
 * CodeDOM it builds that default source and event handler stubs in C# or Visual Basic, whichever
 * the QuickFields script manager currently uses. GenerateDefaultCode produces a namespace with
 * fixed imports and a public partial class named after the document. The class holds a debugging
 * hint and, when an event ID is given, one handler stub. The public GenerateMethodStub emits just
 * a stub for pasting into existing code. Both paths use the private GenerateMethodStub, which
 * looks up the event and turns its return and parameter types into CodeDOM references.
 */
namespace Obnevio.QuickFields.Scripting
{
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Text;

    using Obnevio.ComponentModel;
    using Obnevio.Project.Script;
    using Obnevio.Project.Script.ComponentModel;
    using Obnevio.Project.Script.ComponentModel.Design;

    using Microsoft.CSharp;
    using Microsoft.VisualBasic;

    /// <summary>
    /// Represents a script attached to a Form object.
    /// </summary>
    [Designer(typeof(QFScriptDesigner), typeof(IScriptItemDesigner))]
    public class QFScript : ScriptDocument
    {
        /// <summary>
        /// Carried over to clones by Clone.
        /// </summary>
        private bool usingDefaultFilePath = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="QFScript"/> class.
        /// </summary>
        /// <param name="name">Specifies the file name for the script.</param>
        public QFScript(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QFScript"/> class.
        /// </summary>
        /// <param name="name">Specifies the file name for the script.</param>
        /// <param name="code">Specifies the source code for the script.</param>
        public QFScript(string name, string code)
            : base(name, code)
        {
        }

        /// <inheritdoc/>
        public override string Code
        {
            get
            {
                // A null or empty stored code is replaced by generated default code and stored.
                // Later reads return that same text, in whatever language was set at the first
                // read.
                if (string.IsNullOrEmpty(base.Code))
                {
                    base.Code = GenerateDefaultCode(this.Name);
                }

                return base.Code;
            }

            set
            {
                base.Code = value;
            }
        }

        public int RemoteId { get; set; } = 0;

        /// <summary>
        /// Produces the default class without any handler stub.
        /// </summary>
        public static string GenerateDefaultCode(string documentName)
        {
            return GenerateDefaultCode(documentName, null);
        }

        /// <summary>
        /// Generates default code to be used for the specified named document.
        /// </summary>
        /// <param name="documentName">Specifies the document name.</param>
        /// <param name="eventId">Specifies the event ID to create a stub for.</param>
        public static string GenerateDefaultCode(string documentName, string eventId)
        {
            CodeDomProvider provider;
            // Picks C# or Visual Basic output; the same setting later decides between // and ' as
            // the comment marker for the hint lines.
            if (QFManager.Instance.ScriptManager.Language == ScriptLanguage.CSharp)
            {
                provider = new CSharpCodeProvider();
            }
            else
            {
                provider = new VBCodeProvider();
            }

            CodeNamespace codeNamespace = new CodeNamespace("QuickFields.Scripting");
            codeNamespace.Imports.Add(new CodeNamespaceImport("System"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("System.ComponentModel"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("Obnevio.QuickFields.Scripting"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("Obnevio.QuickFields.Scripting.Events"));

            // The class name is the file name without extension, made a valid identifier and
            // stripped of spaces; for example, "My Script.cs" gives "MyScript".
            CodeTypeDeclaration clsName = new CodeTypeDeclaration(provider.CreateValidIdentifier(Path.GetFileNameWithoutExtension(documentName)).Replace(" ", string.Empty));
            clsName.Attributes = MemberAttributes.Public;
            clsName.IsClass = true;
            clsName.IsPartial = true;
            clsName.Comments.Add(new CodeCommentStatement("<summary>", true));
            clsName.Comments.Add(new CodeCommentStatement(Resources.Scripting_ClassComment, true));
            clsName.Comments.Add(new CodeCommentStatement("</summary>", true));

            // The formatted hint is split in two at the first space at or after its midpoint. For
            // a 60-character text with spaces at 27 and 33, the search starts at 30 and finds 33,
            // giving characters 0 to 32 and 34 to 59. With no such space, the whole text stays on
            // one line and the second part is empty.
            string debugText = string.Format(Resources.Scripting_DebugComment, "ShowMessageBox", "ShowErrorBox", "ShowDialog", "WriteMessage", "e.API");
            int dividingSpaceIndex = debugText.IndexOf(' ', debugText.Length / 2);
            string debugComment1 = dividingSpaceIndex == -1 ? debugText : debugText.Substring(0, dividingSpaceIndex);
            string debugComment2 = dividingSpaceIndex == -1 ? string.Empty : debugText.Substring(dividingSpaceIndex + 1, debugText.Length - dividingSpaceIndex - 1);

            if (QFManager.Instance.ScriptManager.Language == ScriptLanguage.CSharp)
            {
                // Snippet members are written verbatim, so the indentation and comment marker are
                // supplied here by hand.
                clsName.Members.Add(new CodeSnippetTypeMember("        // " + debugComment1));
                if (debugComment2.Length > 0)
                {
                    clsName.Members.Add(new CodeSnippetTypeMember("        // " + debugComment2));
                }
            }
            else
            {
                clsName.Members.Add(new CodeSnippetTypeMember("        ' " + debugComment1));
                if (debugComment2.Length > 0)
                {
                    clsName.Members.Add(new CodeSnippetTypeMember("        ' " + debugComment2));
                }
            }

            // An empty snippet puts a blank line between the hint and whatever follows it.
            clsName.Members.Add(new CodeSnippetTypeMember(string.Empty));

            if (!string.IsNullOrEmpty(eventId))
            {
                CodeMemberMethod method = GenerateMethodStub(eventId, provider);
                clsName.Members.Add(method);
            }

            codeNamespace.Types.Add(clsName);

            StringBuilder code = new StringBuilder();
            CodeGeneratorOptions options = new CodeGeneratorOptions();
            // VerbatimOrder keeps members in the order added, so the hint comes before the stub; C
            // bracing puts each brace on its own line.
            options.BlankLinesBetweenMembers = false;
            options.BracingStyle = "C";
            options.IndentString = "    ";
            options.VerbatimOrder = true;
            using (StringWriter writer = new StringWriter(code))
            {
                provider.GenerateCodeFromNamespace(codeNamespace, writer, options);
            }

            return code.ToString();
        }

        /// <summary>
        /// Generates stub code for the specified event ID.
        /// </summary>
        /// <param name="eventId">Specifies the event ID.</param>
        /// <returns>Returns the generated source code of the method stub.</returns>
        public static string GenerateMethodStub(string eventId)
        {
            CodeDomProvider provider;

            // Makes the same language choice as GenerateDefaultCode, with the test written the
            // other way round.
            if (QFManager.Instance.ScriptManager.Language != ScriptLanguage.CSharp)
            {
                provider = new VBCodeProvider();
            }
            else
            {
                provider = new CSharpCodeProvider();
            }

            CodeMemberMethod method = GenerateMethodStub(eventId, provider);

            StringBuilder code = new StringBuilder();
            CodeGeneratorOptions options = new CodeGeneratorOptions();
            options.BlankLinesBetweenMembers = false;
            options.BracingStyle = "C";
            options.IndentString = "    ";
            options.VerbatimOrder = true;
            using (StringWriter writer = new StringWriter(code))
            {
                // Only the member is generated, without a namespace or class around it, so the
                // caller can paste it into an existing class.
                provider.GenerateCodeFromMember(method, writer, options);
            }

            return code.ToString();
        }

        /// <inheritdoc/>
        public override IScriptDocument Clone(string name)
        {
            // The private flag is out of the base clone's reach, so it is copied here.
            QFScript clone = (QFScript)base.Clone(name);
            clone.usingDefaultFilePath = this.usingDefaultFilePath;
            return clone;
        }

        /// <summary>
        /// Generates stub code for the specified event ID using the specified language provider.
        /// </summary>
        /// <param name="eventId">Specifies the event ID.</param>
        /// <param name="provider">Specifies the language provider.</param>
        /// <returns>Returns the method declaration for the specified event.</returns>
        private static CodeMemberMethod GenerateMethodStub(string eventId, CodeDomProvider provider)
        {
            // Null and empty IDs both raise ArgumentNullException. An ID the script manager cannot
            // resolve raises InvalidOperationException with a formatted message.
            if (string.IsNullOrEmpty(eventId))
            {
                throw new ArgumentNullException("eventId");
            }

            QFScriptEvent evt = QFManager.Instance.ScriptManager.GetScriptEvent(eventId);
            if (evt == null)
            {
                throw new InvalidOperationException(string.Format(Resources.Scripting_EventNotFound, eventId));
            }

            CodeMemberMethod method = new CodeMemberMethod();
            method.Attributes = MemberAttributes.Public | MemberAttributes.Final;
            // The method name is the event's default method name made a valid identifier, and the
            // method is tagged with the script event attribute carrying the raw event ID.
            method.Name = provider.CreateValidIdentifier(evt.DefaultMethodName);
            method.CustomAttributes.Add(new CodeAttributeDeclaration(GetTypeReference(typeof(ScriptEventAttribute), true), new CodeAttributeArgument(new CodePrimitiveExpression(eventId))));
            method.ReturnType = GetTypeReference(evt.ReturnType);
            method.Comments.Add(new CodeCommentStatement("<summary>", true));
            method.Comments.Add(new CodeCommentStatement(evt.SummaryComment, true));
            method.Comments.Add(new CodeCommentStatement("</summary>", true));

            foreach (ScriptParameter param in evt.Parameters)
            {
                CodeParameterDeclarationExpression declaration = new CodeParameterDeclarationExpression(GetTypeReference(param.Type), param.Name);
                // By-reference wins when both flags are set; with neither flag set, the parameter
                // is passed in.
                declaration.Direction = param.IsByReference ? FieldDirection.Ref : param.IsOutput ? FieldDirection.Out : FieldDirection.In;
                method.Parameters.Add(declaration);

                // Each parameter adds a documentation line after the summary, built from its name
                // and summary comment.
                method.Comments.Add(new CodeCommentStatement(string.Format("<param name=\"{0}\">{1}</param>", param.Name, param.SummaryComment), true));
            }

            return method;
        }

        /// <summary>
        /// Gets a reference to the specified type.
        /// </summary>
        private static CodeTypeReference GetTypeReference(Type type)
        {
            return GetTypeReference(type, false);
        }

        /// <summary>
        /// Gets a reference to the specified type.
        /// </summary>
        private static CodeTypeReference GetTypeReference(Type type, bool attribute)
        {
            // void is passed as a Type so that CodeDOM writes the language's own void form instead
            // of a type name.
            if (type == typeof(void))
            {
                return new CodeTypeReference(type);
            }

            string typeText = type.FullName;
            // Types whose full name begins with one of these prefixes are written by short name,
            // which relies on the imports GenerateDefaultCode adds; all other types keep their
            // full name.
            if (type.FullName.StartsWith("System")
                || type.FullName.StartsWith("System.ComponentModel")
                || type.FullName.StartsWith("Obnevio.QuickFields.Scripting")
                || type.FullName.StartsWith("Obnevio.QuickFields.Scripting.Events"))
            {
                typeText = type.Name;
            }

            // For attributes, the trailing "Attribute" is dropped, so a type named
            // ScriptEventAttribute is written as ScriptEvent in the generated attribute.
            if (attribute && typeText.EndsWith("Attribute"))
            {
                typeText = typeText.Remove(typeText.Length - "Attribute".Length, "Attribute".Length);
            }

            return new CodeTypeReference(typeText);
        }
    }
}
