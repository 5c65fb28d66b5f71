using System.Reflection;
using Obnevio.Project.Script;
using Obnevio.Project.Script.ComponentModel;

namespace Obnevio.QuickFields.Scripting
{
    /// <summary>
    /// References folder of a Quick Fields script project: the references it creates are
    /// <see cref="QFScriptReference"/>s, whose designer keeps the scripting model reference from being deleted.
    /// </summary>
    public class QFScriptReferencesFolder : ScriptReferencesFolder
    {
        protected override IScriptReference NewReference(AssemblyName assembly, string key)
        {
            return new QFScriptReference(assembly, key);
        }
    }
}
