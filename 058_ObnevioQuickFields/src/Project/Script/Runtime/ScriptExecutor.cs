// Script runtime of the script editor framework (Obnevio.Project.Script.Runtime): compiles a script
// project with the framework's CodeDom compilers, finds the entry points that fit an event and calls
// them. Quick Fields' QFScriptManager runs session scripts through it.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.Project.Script.Runtime
{
    /// <summary>Where compiled scripts are written.</summary>
    public static class ScriptCompiler
    {
        /// <summary>The application's folder under the local application data, e.g. "Vendor\Product".</summary>
        public static string BaseDirectory { get; set; } = "Obnevio";

        internal static string OutputDirectory
        {
            get
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), BaseDirectory, "Scripts");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    /// <summary>A compiled script project, loaded and ready to run.</summary>
    public class ScriptExecutionContext : IDisposable
    {
        internal ScriptExecutionContext(Assembly assembly, Dictionary<Type, IScriptDocument> documents)
        {
            Assembly = assembly;
            Documents = documents;
        }

        public Assembly Assembly { get; private set; }
        internal Dictionary<Type, IScriptDocument> Documents { get; private set; }

        public void Dispose()
        {
            Assembly = null;
        }
    }

    public static class ScriptExecutor
    {
        /// <summary>Decides whether a method of a script document is an entry point.</summary>
        public delegate bool EntryPointMethodFilter(IScriptDocument document, string methodName, bool isStatic, ScriptMethodAttributes attributes);

        /// <summary>
        /// Compiles the enabled documents of the project against its references. Gives the context, or, when the
        /// compiler reports errors, a pair of the severity and the messages.
        /// </summary>
        public static object CreateExecutionContext(IScriptProject project)
        {
            List<IScriptDocument> documents = new List<IScriptDocument>();
            CollectDocuments(project, documents);
            if (documents.Count == 0)
                return new Pair<ScriptErrorSeverity, string>(ScriptErrorSeverity.None, null);

            CodeDomProvider provider = project.Language == ScriptLanguage.CSharp ? (CodeDomProvider)new CSharpCodeProvider() : new VBCodeProvider();
            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateInMemory = false;
            parameters.OutputAssembly = Path.Combine(ScriptCompiler.OutputDirectory, "Script" + Guid.NewGuid().ToString("N") + ".dll");
            parameters.ReferencedAssemblies.Add("System.dll");
            foreach (IScriptReference reference in project.ReferencesFolder.References)
            {
                if (reference.Enabled)
                    parameters.ReferencedAssemblies.Add(ResolveReference(reference));
            }

            CompilerResults results = provider.CompileAssemblyFromSource(parameters, documents.Select(d => d.Code).ToArray());
            if (results.Errors.HasErrors)
            {
                string messages = string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString()));
                return new Pair<ScriptErrorSeverity, string>(ScriptErrorSeverity.Error, messages);
            }

            Assembly assembly = Assembly.LoadFrom(results.PathToAssembly);
            // each compiled type belongs to the document that declares it: matched by the type name in its source
            Dictionary<Type, IScriptDocument> owners = new Dictionary<Type, IScriptDocument>();
            foreach (Type type in assembly.GetTypes())
            {
                IScriptDocument owner = documents.FirstOrDefault(d => d.Code != null && d.Code.Contains(type.Name));
                if (owner != null)
                    owners[type] = owner;
            }
            return new ScriptExecutionContext(assembly, owners);
        }

        static string ResolveReference(IScriptReference reference)
        {
            try
            {
                return Assembly.Load(reference.AssemblyName).Location;
            }
            catch (Exception)
            {
                return reference.Path;
            }
        }

        static void CollectDocuments(ICompositeScriptItem parent, List<IScriptDocument> documents)
        {
            foreach (IScriptItem item in parent.Children)
            {
                if (!item.Enabled)
                    continue;
                if (item is IScriptDocument)
                    documents.Add((IScriptDocument)item);
                else if (item is ICompositeScriptItem && !(item is IScriptReferencesFolder))
                    CollectDocuments((ICompositeScriptItem)item, documents);
            }
        }

        /// <summary>
        /// The public methods of the compiled project whose return type and parameters fit (null: any), and that the
        /// filter accepts. Empty while the project has no compiled context.
        /// </summary>
        public static ScriptEntryPoint[] GetEntryPoints(IScriptProjectManager manager, IScriptProject project, Type returnType, ScriptParameter[] parameters, EntryPointMethodFilter filter, ScriptExecutionContext context)
        {
            List<ScriptEntryPoint> points = new List<ScriptEntryPoint>();
            if (context == null)
                context = CreateExecutionContext(project) as ScriptExecutionContext;
            if (context == null || context.Assembly == null)
                return points.ToArray();

            foreach (KeyValuePair<Type, IScriptDocument> pair in context.Documents)
            {
                foreach (MethodInfo method in pair.Key.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    if (returnType != null && method.ReturnType != returnType)
                        continue;
                    if (parameters != null)
                    {
                        ParameterInfo[] infos = method.GetParameters();
                        if (infos.Length != parameters.Length)
                            continue;
                        bool fits = true;
                        for (int i = 0; i < infos.Length; i++)
                        {
                            if (parameters[i].Type != null && !infos[i].ParameterType.IsAssignableFrom(parameters[i].Type))
                                fits = false;
                        }
                        if (!fits)
                            continue;
                    }
                    ScriptMethodAttributes attributes = new ScriptMethodAttributes();
                    foreach (CustomAttributeData data in CustomAttributeData.GetCustomAttributes(method))
                        attributes.Add(new ScriptMethodAttribute(data.Constructor.DeclaringType.FullName, data.ConstructorArguments));
                    if (filter == null || filter(pair.Value, method.Name, method.IsStatic, attributes))
                        points.Add(new ScriptEntryPoint(pair.Value, method));
                }
            }
            return points.ToArray();
        }

        /// <summary>Calls the entry point; an exception it throws is handed back in error.</summary>
        public static object ExecuteScript(ScriptExecutionContext context, ScriptEntryPoint entryPoint, IScriptProject project, object[] args, out Exception error, TextWriter output, TextWriter errorOutput)
        {
            error = null;
            TextWriter oldOut = Console.Out, oldError = Console.Error;
            try
            {
                if (output != null) Console.SetOut(output);
                if (errorOutput != null) Console.SetError(errorOutput);
                MethodInfo method = entryPoint.Method;
                object target = method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType);
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                error = ex.InnerException ?? ex;
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
            }
            return null;
        }
    }
}
