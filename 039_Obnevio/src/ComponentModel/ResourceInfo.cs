using System;
using System.Diagnostics;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// This class is used to indicate a resource that can be added to a visual
    /// controls resources collection.
    /// </summary>
    [Serializable]
    public class ResourceInfo : ICloneable
    {
        /// <summary>
        /// Constructors default any field they are not given to string.Empty or Guid.Empty. A null
        /// passed in by the caller is stored as is.
        /// </summary>
        private string resourceId;
        private string resourcePath;
        private Guid assemblyId;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceInfo"/> class.
        /// </summary>
        public ResourceInfo()
        {
            this.resourceId = string.Empty;
            this.assemblyId = Guid.Empty;
            this.resourcePath = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceInfo"/> class.
        /// </summary>
        /// <param name="name">The resource id.</param>
        public ResourceInfo(string name)
        {
            this.resourceId = name;
            this.assemblyId = Guid.Empty;
            this.resourcePath = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceInfo"/> class.
        /// </summary>
        /// <param name="name">The resource id.</param>
        /// <param name="path">The path of the resource that is saved on the disk.</param>
        public ResourceInfo(string name, string path)
        {
            this.resourceId = name;
            this.assemblyId = Guid.Empty;
            this.resourcePath = path;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceInfo"/> class.
        /// </summary>
        /// <param name="name">The resource id.</param>
        /// <param name="guid">The unique id specified for the assembly that belongs to the resource.</param>
        public ResourceInfo(string name, Guid guid)
        {
            this.resourceId = name;
            this.assemblyId = guid;
            this.resourcePath = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceInfo"/> class.
        /// </summary>
        /// <param name="name">The resource id.</param>
        /// <param name="guid">The unique id specified for the assembly that belongs to the resource.</param>
        /// <param name="path">The path of the resource that is saved on the disk.</param>
        public ResourceInfo(string name, Guid guid, string path)
        {
            this.resourceId = name;
            this.assemblyId = guid;
            this.resourcePath = path;
        }

        /// <summary>
        /// Gets and sets the resourceId.
        /// </summary>
        /// <value>The resourceId.</value>
        public string Name
        {
            [DebuggerStepThrough]
            get { return this.resourceId; }
            [DebuggerStepThrough]
            set { this.resourceId = value; }
        }

        /// <summary>
        /// Gets and sets the resourcePath.
        /// </summary>
        /// <value>The resourcePath.</value>
        public string Path
        {
            [DebuggerStepThrough]
            get { return this.resourcePath; }
            [DebuggerStepThrough]
            set { this.resourcePath = value; }
        }

        /// <summary>
        /// Gets and sets the assemblyId.
        /// </summary>
        /// <value>The assemblyId.</value>
        public Guid Guid
        {
            [DebuggerStepThrough]
            get { return this.assemblyId; }
            [DebuggerStepThrough]
            set { this.assemblyId = value; }
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public object Clone()
        {
            // Strings are immutable and Guid is a value type, so the copy shares no mutable state
            // with the original.
            return new ResourceInfo(this.resourceId, this.assemblyId, this.resourcePath);
        }
    }
}
