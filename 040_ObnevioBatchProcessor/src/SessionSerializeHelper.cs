/*
 * Reads and writes session objects as XML through ISessionXmlSerialize; an object that does not
 * implement it is passed over without error. The dynamic readers take the concrete type from the
 * element's "Type" attribute, keep it only if TypeValidator allows it for the given ReflectType,
 * and create it with its parameterless constructor. The list readers clear the target list, read
 * elements while the reader stays on the given element name, and set each session item's Parent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor
{
    public class SessionSerializeHelper
    {
        public static void ReadObject(Object obj, XmlReader reader, Version version, IServiceProvider provider)
        {
            // An object without ISessionXmlSerialize is left untouched and the reader does not
            // move.
            ISessionXmlSerialize serialize = obj as ISessionXmlSerialize;
            if (serialize != null)
                serialize.ReadXml(reader, version, provider);
        }

        public static void WriteObject(Object obj, XmlWriter writer, IServiceProvider provider)
        {
            ISessionXmlSerialize serialize = obj as ISessionXmlSerialize;
            if (serialize != null)
                serialize.WriteXml(writer, provider);
        }

        public static object ReadDynamicObject(object obj, XmlReader reader, Version version, IServiceProvider provider, ReflectType reflectType)
        {
            if (obj == null)
            {
                // A null type here, when the name is not resolved, leaves obj null so nothing is
                // created.
                Type type = TypeGetter.GetType(reader.GetAttribute("Type"));
                if (type != null)
                {
                    // A resolved type that is not allowed for this ReflectType is treated as
                    // unknown and also yields null.
                    Type validType = TypeValidator.Instance.ReturnAllowedTypeOrNull(type.AssemblyQualifiedName, reflectType);
                    if (validType != null)
                    {
                        obj = Activator.CreateInstance(validType);
                    }
                }
            }
            // An object passed in by the caller is read in place with no type check.
            if (obj != null)
                ReadObject(obj, reader, version, provider);
            return obj;
        }

        public static void ReadDynamicList<T>(ISessionItem parent, System.Collections.Generic.List<T> list, string elementName, XmlReader reader,
            Version version, IServiceProvider provider, ReflectType reflectType)
        {
            list.Clear();
            // The loop ends only when the reader reaches an element with another name, so each
            // ReadXml must move the reader past its own element.
            while (reader.Name == elementName)
            {
                // An element whose type is not resolved or not allowed is skipped, not added.
                T temp = (T)ReadDynamicObject(null, reader, version, provider, reflectType);
                if (temp == null)
                {
                    // Skip moves past the whole unread element so the loop can go on to the next
                    // one.
                    reader.Skip();
                    continue;
                }
                list.Add(temp);
                ISessionItem sessionItem = temp as ISessionItem;
                if (sessionItem != null)
                    sessionItem.Parent = parent;
            }
        }

        /// <summary>
        /// Reads a list whose item types are named in the XML, allowing the kind of type the list
        /// holds: engines, document classes, else processes.
        /// </summary>
        public static void ReadDynamicList<T>(ISessionItem parent, System.Collections.Generic.List<T> list, string elementName, XmlReader reader,
            Version version, IServiceProvider provider)
        {
            // For example, T = DocumentClass gives ReflectType.DocumentClass, and any type that is
            // neither an engine nor a document class gives Process.
            ReflectType reflectType = ReflectType.Process;
            if (typeof(ComponentModel.EngineProxy).IsAssignableFrom(typeof(T)))
                reflectType = ReflectType.Engine;
            else if (typeof(ComponentModel.DocumentClass).IsAssignableFrom(typeof(T)))
                reflectType = ReflectType.DocumentClass;
            ReadDynamicList(parent, list, elementName, reader, version, provider, reflectType);
        }

        public static void ReadList<T>(ISessionItem parent, System.Collections.Generic.List<T> list, string elementName, XmlReader reader,
            Version version, IServiceProvider provider)
        {
            list.Clear();
            while (reader.Name == elementName)
            {
                // Unlike the dynamic reader, this creates T itself with no type check, so T needs
                // a public parameterless constructor.
                T temp = (T)Activator.CreateInstance(typeof(T));
                ReadObject(temp, reader, version, provider);
                list.Add(temp);
                ISessionItem sessionItem = temp as ISessionItem;
                if (sessionItem != null)
                    sessionItem.Parent = parent;
            }
        }

        public static void WriteList<T>(System.Collections.Generic.List<T> list, XmlWriter writer, IServiceProvider provider)
        {
            // Items are written in list order, and items without ISessionXmlSerialize are left out
            // of the output.
            foreach (T item in list)
                WriteObject(item, writer, provider);
        }
    }
}
