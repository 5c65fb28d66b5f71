namespace Obnevio.Project
{
    using System;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Serialization;

    using Obnevio.Project.Design;
    using Obnevio.Project;
    /// <summary>
    /// <b>Obsolete:</b> Use a plugin model to perform modularized tasks instead.
    /// 
    /// Module provides a way to modularize tasks in your project. You can further extend it by inheriting it by providing
    /// additional functionality to derived classes to better serve your need.
    /// </summary>
    [Obsolete("This shouldn't be exposed outside an application")]
    public class Module : IXmlSerializable
    {
        /// <summary>
        /// A custom name you can associate with the module.
        /// </summary>
        protected string m_name;

        /// <summary>Assembly that this module was created from</summary>
        protected Assembly m_Assembly;
        
        /// <summary>
        /// Creates an unnamed module.
        /// </summary>
        public Module()
        {
            m_name = string.Empty;
            // GetType() returns the runtime type, so a derived module reports the assembly that
            // declares the derived class, not this one.
            m_Assembly = GetType().Assembly;

        }

        /// <summary>
        /// Creates a named module.
        /// </summary>
        /// <param name="name"></param>
        public Module(string name)
        {
            // A null name is stored as is. Only the parameterless constructor guarantees a
            // non-null Name.
            m_name = name;
            m_Assembly = GetType().Assembly;
        }

        /// <summary>Assembly that this module was created form.</summary>
        public Assembly Assembly
        {
            // This is fixed at construction. There is no setter.
            get { return m_Assembly; }
        }

        /// <summary>
        /// Get/Set the name that the user provided.
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public virtual void Load()
        {
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public virtual void Save()
        {
        }

        /// <summary>Not implemented.</summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // this just refers to the assembly, it has nothing to do with the Assembly variable above
            // ignore this and leave it implemented as null
            return null;
        }

        /// <summary>Not implemented.</summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // not implemented
        }

        /// <summary>Not implemented.</summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // not implemented
        }
    }
}
