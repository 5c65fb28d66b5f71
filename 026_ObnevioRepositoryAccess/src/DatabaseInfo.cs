namespace Obnevio.RepositoryAccess
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;

    using Obnevio.RepositoryAccess.Properties;

    /// <summary>
    /// Contains information on the database used behind the repository.
    /// </summary>
    [Serializable]
    [SuppressMessage( "Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "To align with other products in SDK." )]
    public sealed class DatabaseInfo
    {
        private const string CrNamespace = "http://obnevio.com/namespaces/cr/";

        /// <summary>
        /// Gets the type of database used by the repository.
        /// </summary>
        public string Driver { get; private set; }

        /// <summary>
        /// Gets the data source of the database.
        /// </summary>
        /// <value>The data source for OLEDB, or the server name for SQL connections.</value>
        public string DataSource { get; private set; }

        /// <summary>
        /// Gets the name of the database for the repository.
        /// </summary>
        public string DatabaseName { get; private set; }

        /// <summary>
        /// Gets the UserId for database login.
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the database is using trusted authentication.
        /// </summary>
        public bool IsTrustedAuthUsed { get; private set; }

        /// <summary>
        /// Initializes a new instance of the DatabaseInfo class.
        /// </summary>
        /// <param name="reader">XmlReader containing the sqldatabase element to parse.</param>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Very nearly the maximum allowed" )]
        internal DatabaseInfo( XmlReader reader )
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Everything before the first sqldatabase element in this namespace is ignored; a
            // reply without one is rejected as malformed.
            if( !reader.ReadToFollowing( "sqldatabase", CrNamespace ) )
                throw new MalformedDataException( Resources.EIC_BAD_RESPONSE );

            // Step off the sqldatabase start tag so the loop sees only its contents.
            reader.Read();

            while( !reader.EOF )
            {
                // Reading stops at the closing sqldatabase tag, or at end of input if none is
                // found. Any property whose element never appears keeps its default: null for
                // strings, false for IsTrustedAuthUsed.
                if( reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == CrNamespace
                    && reader.LocalName == "sqldatabase" )
                {
                    // Done reading response
                    break;
                }
                else if( reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace )
                {
                    // ReadString leaves the reader on the element's end tag, so the Read at the
                    // bottom of the loop moves past it. If an element repeats, its last value
                    // wins.
                    if( reader.LocalName == "sqldriver" )
                        this.Driver = reader.ReadString();
                    else if( reader.LocalName == "sqlservername" )
                        this.DataSource = reader.ReadString();
                    else if( reader.LocalName == "sqldatabasename" )
                        this.DatabaseName = reader.ReadString();
                    else if( reader.LocalName == "sqlusername" )
                        this.UserId = reader.ReadString();
                    else if( reader.LocalName == "sqltrustedauth" )
                        this.IsTrustedAuthUsed = XmlConvert.ToBoolean( reader.ReadString() );
                    else
                    {
                        // Skip already moves past the whole unknown element. The continue avoids
                        // the extra Read, which would otherwise skip the next node unseen.
                        reader.Skip();
                        continue;
                    }
                }

                reader.Read();
            }
        }
    }
}
