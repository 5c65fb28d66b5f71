using System;
using System.Xml;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Contains information about a server-side search plan object.
    /// </summary>
    /// <remarks>
    /// <para>This class is not thread-safe.</para>
    /// </remarks>
    public sealed class SearchPlanInfo : ObnevioObject
    {
        private String name;
        private String plan;
        private String searchSyntax;
        private bool isDisabled;

        /// <summary>
        /// Values that represent <see cref="SearchPlanInfo" /> properties.
        /// </summary>
        [Flags]
        internal enum SearchPlanProperties
        {
            /// <summary>
            /// The <see cref="Id" /> of the <see cref="SearchPlanInfo" />.
            /// </summary>
            Id = 0x01,

            /// <summary>
            /// The <see cref="Name" /> of the <see cref="SearchPlanInfo" />.
            /// </summary>
            Name = 0x02,

            /// <summary>
            /// The <see cref="IsDisabled" /> of the <see cref="SearchPlanInfo" />.
            /// </summary>
            Disabled = 0x04,

            /// <summary>
            /// The <see cref="SearchQuery" /> of the <see cref="SearchPlanInfo" />.
            /// </summary>
            SearchSyntax = 0x08,

            /// <summary>
            /// All of the writable properties of the <see cref="SearchPlanInfo" />.
            /// </summary>
            AllWritable = 0x0000001E,

            /// <summary>
            /// All properties of the <see cref="SearchPlanInfo" />.
            /// </summary>
            All = 0x0000001F
        }

        /// <summary>
        /// Flags for the properties changed since the last sync. Save, Refresh and ToXml all depend
        /// on them.
        /// </summary>
        [NonSerialized]
        internal SearchPlanProperties setProps;

        /// <summary>
        /// Gets a value indicating whether the <see cref="SearchPlanInfo" />  object has been modified since the last sync.
        /// </summary>
        public override bool IsModified
        {
            get { return setProps != 0; }
        }

        /// <summary>
        /// Gets a value indicating whether this object is not identified to the server.
        /// </summary>
        public override bool IsNew
        {
            // An object counts as new if it has no id, and either has no name or its name was set
            // locally, since such a name cannot be trusted to identify a server object yet.
            get { return (Id == 0 && (String.IsNullOrEmpty(name) || IsPropertyModified(SearchPlanProperties.Name))); }
        }

        /// <summary>
        /// Gets the server-assigned ID of the <see cref="SearchPlanInfo" />.
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Gets or sets the name of the <see cref="SearchPlanInfo" />.
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// <para><paramref name="value" /> is invalid.</para>
        /// </exception>
        public String Name
        {
            get { return name; }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Resources.EIC_INVALID_NAME, "value");
                }
                if (value != name)
                {
                    name = value;
                    NoteModification(SearchPlanProperties.Name);
                }
            }
        }

        /// <summary>
        /// Gets or sets a string containing the linguistic search query.
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// <para><paramref name="value" /> is invalid.</para>
        /// </exception>
        public String SearchQuery
        {
            get { return searchSyntax; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != searchSyntax)
                {
                    searchSyntax = value;
                    NoteModification(SearchPlanProperties.SearchSyntax);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the search plan object should be used when searching.
        /// </summary>
        public bool IsDisabled
        {
            get { return isDisabled; }
            set
            {
                if (value != isDisabled)
                {
                    isDisabled = value;
                    NoteModification(SearchPlanProperties.Disabled);
                }
            }
        }

        /// <summary>
        /// Gets or sets the execution plan XML.
        /// </summary>
        public String ExecutionPlan
        {
            get { return plan; }

            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Initializes an empty <see cref="SearchPlanInfo" />.
        /// </summary>
        public SearchPlanInfo()
            : base()
        {
        }

        /// <summary>
        /// Initializes an empty <see cref="SearchPlanInfo" />.
        /// </summary>
        /// <param name="session">The <see cref="ISession" /> object which identifies the connection on which to operate.</param>
        public SearchPlanInfo(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="SearchPlanInfo" /> from an existing entry id.
        /// </summary>
        /// <param name="searchPlanId">The entry id of the <see cref="SearchPlanInfo">SearchPlanInfo</see> to initialize.</param>
        /// <param name="session">The <see cref="ISession">Session</see> object which connects the <see cref="SearchPlanInfo">SearchPlanInfo</see> on the server.</param>
        internal SearchPlanInfo(int searchPlanId, ISession session)
            : base(session)
        {
            Id = searchPlanId;
        }

        /// <summary>
        /// Initializes a new <see cref="SearchPlanInfo" /> from an existing one
        /// </summary>
        /// <param name="source">The Source to construct from</param>
        internal SearchPlanInfo(SearchPlanInfo source)
        {
            if (!String.IsNullOrEmpty(source.name)) { Name = source.name; }
            this.IsDisabled = source.isDisabled;
            if (!String.IsNullOrEmpty(source.searchSyntax)) { SearchQuery = source.searchSyntax; }
            // The ExecutionPlan setter always throws, so the plan is copied into the field directly.
            if (!String.IsNullOrEmpty(source.plan)) { plan = source.plan; }
        }

        /// <summary>
        /// Deletes the current <see cref="SearchPlanInfo" /> on the server.
        /// </summary>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            WillDelete = true;
        }

        /// <summary>
        /// Refreshes the state of the <see cref="SearchPlanInfo" />.
        /// </summary>
        /// <param name="keepChanges">Whether or not to retain any changes.</param>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            else if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            SearchPlanInfo source = new SearchPlanInfo(this.Id, this.Session);
            // This object's own URI is used, so the lookup is by id, by an unchanged name, or by
            // the base path.
            SearchPlan.GetFromServer(source, GetUri(), this.Session);

            // Discarding changes clears the flags first, so every field below is overwritten from
            // the server.
            if (!keepChanges)
            {
                WillDelete = false;
                setProps = 0;
            }

            // copy state
            if (!IsPropertyModified(SearchPlanProperties.Name))
            {
                name = source.name;
            }
            if (!IsPropertyModified(SearchPlanProperties.Disabled))
            {
                isDisabled = source.isDisabled;
            }
            if (!IsPropertyModified(SearchPlanProperties.SearchSyntax))
            {
                searchSyntax = source.searchSyntax;
            }
            // The plan and id are not editable, so they always come from the server.
            plan = source.plan;

            Id = source.Id;

            if (!WillDelete && setProps == 0)
            {
                ClearPending();
            }
        }

        /// <summary>
        /// Saves the state of the <see cref="SearchPlanInfo" /> to the server.
        /// </summary>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            if (WillDelete)
            {
                // The delete goes through Template's helper, not through
                // SearchPlan.DeleteFromServer.
                Template.DeleteFromServer(GetUri(), this.Session);
                Id = 0;
                // After a delete, every flag is set, so a later Save would send the whole object
                // again as new.
                this.setProps = SearchPlanProperties.All;
            }
            else if (IsNew || IsModified)
            {
                SearchPlan.SaveToServer(this, GetUri(), IsNew, this.Session);
                // Clears the flags only after a successful send. A failed request leaves them set
                // for a retry.
                this.setProps = 0;
            }
            else
            {
                return;
            }

            ClearPending();
        }

        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Stops at the search-plan end tag and leaves the reader there. Unknown elements are
            // stepped over node by node.
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "search-plan" && reader.NamespaceURI == XmlUtil.CR_NS)
                {
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == XmlUtil.CR_NS)
                {
                    if (reader.LocalName == "search-plan-id")
                    {
                        Id = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "search-plan-name")
                    {
                        this.name = reader.ReadString();
                    }
                    else if (reader.LocalName == "search-plan-plan")
                    {
                        this.plan = reader.ReadString();
                    }
                    else if (reader.LocalName == "search-plan-query")
                    {
                        this.searchSyntax = reader.ReadString();
                    }
                    else if (reader.LocalName == "search-plan-disabled")
                    {
                        // Only "1" means disabled. Any other text, such as "true", reads as
                        // enabled.
                        this.isDisabled = reader.ReadString() == "1";
                    }
                }

                reader.Read();
            }
        }

        internal void ToXml(XmlWriter writer, bool allProps)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            writer.WriteStartElement("LF", "search-plan", XmlUtil.CR_NS);

            if (allProps || IsPropertyModified(SearchPlanProperties.Name))
            {
                writer.WriteElementString("LF", "search-plan-name", XmlUtil.CR_NS, this.name ?? "");
            }
            if (allProps || IsPropertyModified(SearchPlanProperties.SearchSyntax))
            {
                writer.WriteElementString("LF", "search-plan-query", XmlUtil.CR_NS, this.searchSyntax ?? "");
            }
            // Unlike name and query, the disabled flag is sent only when it was changed, even on
            // create.
            if (IsPropertyModified(SearchPlanProperties.Disabled))
            {
                writer.WriteElementString("LF", "search-plan-disabled", XmlUtil.CR_NS, this.isDisabled ? "1" : "0");
            }

            writer.WriteEndElement();
        }

        private HttpUrl GetUri()
        {
            if (Id > 0)
            {
                return SearchPlan.GetUri(Id);
            }
            else if (!String.IsNullOrEmpty(name) && !IsPropertyModified(SearchPlanProperties.Name))
            {
                return SearchPlan.GetUri(name);
            }
            else if (!String.IsNullOrEmpty(name))
            {
                return SearchPlan.GetUri();
            }
            else
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
        }

        private void NoteModification(SearchPlanProperties property)
        {
            setProps |= property;
            SetPending();
        }

        private bool IsPropertyModified(SearchPlanProperties property)
        {
            return ((setProps & property) != 0);
        }
    }
}
