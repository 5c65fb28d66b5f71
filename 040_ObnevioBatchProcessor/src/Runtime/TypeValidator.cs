using System;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor
{
    /// <summary>What a type read from a session file is about to be created as.</summary>
    public enum ReflectType
    {
        Engine,
        Process,
        ProcessProxy,
        DocumentClass
    }

    /// <summary>
    /// Checks a type named in a session file before it is created: only engine proxies, process
    /// proxies and document classes of the kind asked for are allowed.
    /// </summary>
    public class TypeValidator
    {
        static readonly TypeValidator instance = new TypeValidator();

        public static TypeValidator Instance
        {
            get { return instance; }
        }

        public Type ReturnAllowedTypeOrNull(string assemblyQualifiedName, ReflectType reflectType)
        {
            if (String.IsNullOrEmpty(assemblyQualifiedName))
                return null;
            Type type = Type.GetType(assemblyQualifiedName, false);
            if (type == null || type.IsAbstract || type.IsInterface)
                return null;
            switch (reflectType)
            {
                case ReflectType.Engine:
                    return typeof(EngineProxy).IsAssignableFrom(type) ? Runtime.EngineTypeValidator.Instance.ReturnAllowedTypeOrNull(type) : null;
                case ReflectType.Process:
                case ReflectType.ProcessProxy:
                    return typeof(ProcessProxy).IsAssignableFrom(type) ? type : null;
                case ReflectType.DocumentClass:
                    return typeof(DocumentClass).IsAssignableFrom(type) ? type : null;
            }
            return null;
        }
    }
}
