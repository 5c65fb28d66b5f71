using System;
using System.Text;
using System.IO;
using System.Xml;

using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// An XML session writer that provides context to the save operation.
    /// </summary>
    public class SessionXmlTextWriter : XmlTextWriter
    {
        /// <summary>
        /// Kept as ISession but exposed as ISessionItem through the Session property.
        /// </summary>
        private ISession session;
        /// <summary>
        /// The options are stored as given and may be null; nothing here falls back to
        /// SaveSessionOptions.Default.
        /// </summary>
        private SaveSessionOptions sessionOptions;
        /// <overloads>
        /// Creates a new <see cref="SessionXmlTextWriter"/>.
        /// </overloads>
        /// <summary>
        /// Constructs a new <see cref="SessionXmlTextWriter"/> with the specified <see cref="SaveSessionOptions"/>.
        /// </summary>
        /// <param name="session">The session being saved.</param>
        /// <param name="options">The save options.</param>
        /// <param name="textWriter">The writer to write to.</param>
        public SessionXmlTextWriter(ISession session, SaveSessionOptions options, TextWriter textWriter)
            : base(textWriter)
        {
            this.session = session;
            this.sessionOptions = options;
        }

        /// <summary>
        /// Constructs a new <see cref="SessionXmlTextWriter"/> with the specified <see cref="SaveSessionOptions"/>.
        /// </summary>
        /// <param name="session">The session being saved.</param>
        /// <param name="options">The save options.</param>
        /// <param name="stream">The stream to write to.</param>
        /// <param name="encoding">The encoding to use.</param>
        public SessionXmlTextWriter(ISession session, SaveSessionOptions options, System.IO.Stream stream, Encoding encoding)
            : base(stream, encoding)
        {
            this.session = session;
            this.sessionOptions = options;
        }

        /// <summary>
        /// Constructs a new <see cref="SessionXmlTextWriter"/> with the specified <see cref="SaveSessionOptions"/>.
        /// </summary>
        /// <param name="options">The save options.</param>
        /// <param name="session">The session being saved.</param>
        /// <param name="filePath">The file to write to.</param>
        /// <param name="encoding">The encoding to use.</param>
        public SessionXmlTextWriter(ISession session, SaveSessionOptions options, String filePath, Encoding encoding)
            : base(filePath, encoding)
        {
            this.session = session;
            this.sessionOptions = options;
        }

        /// <summary>
        /// Gets the save session options.
        /// </summary>
        public SaveSessionOptions SaveSessionOptions
        {
            get { return sessionOptions; }
        }

        /// <summary>
        /// Gets the session instance.
        /// </summary>
        public ISessionItem Session
        {
            get { return session; }
        }
    }
}
