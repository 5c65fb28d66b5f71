using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Encapsulates difference report on a pair of versions of a document.
    /// After its construction, the report is a snapshot of the state of the server
    /// at that time -- it is not connected to the server, so external changes will not be reflected.
    /// </summary>
    /// <remarks>All quantities reported via this class apply to the later version (i.e. Version2).
    /// However, in some cases, the properties will be zero even though, for example, fields were indeed
    /// changed in Version2.  This is because, since that property doesn't affect the earlier version (i.e. Version1),
    /// the property is reported as zero.  For example, if Version2 is a check-in version and Version1 does not contain any fields changes, then
    /// <code>this.FieldChangedCount == 0</code> will be true -- even though fields had indeed been changed in Version2.
    /// </remarks>	
    [Serializable()]
    public sealed class DocumentDifferenceReport : IDocumentDifferenceReport, ISerializable
    {
        ISession mySession;	
        Dictionary<String, String> props;	

        #region IDocumentDifferenceReport Members

        IDocumentDifferenceReport Interface
        {
            get { return this; }
        }

        /// <summary>
        /// Constructor for <see cref="DocumentDifferenceReport"/> class which will
        /// retrieve the difference report from the server.
        /// </summary>
        internal DocumentDifferenceReport(int entryId, int version1, int version2, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
			this.EntryId = entryId;
            this.Version1 = version1;
            this.Version2 = version2;
            this.mySession = session;
            // The report is filled from the server during construction. A bad Id or a failed
            // request is thrown from this constructor, and no partial object is left behind.
            GetFromServer();                     
        }

		/// <summary>
        /// Constructor for <see cref="DocumentDifferenceReport"/> class which will
        /// build the report from data already retrieved from the server.
        /// </summary>
        internal DocumentDifferenceReport(Dictionary<String, String> attrs, int entryId, int version, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
			// The dictionary is kept as given, not copied, so any later change the caller makes to
			// it will show in this report.
			this.props = attrs;
			this.EntryId = entryId;
			// Both version fields are set to the one version supplied, since the attributes here
			// describe a single version.
			this.Version1 = this.Version2 = version;
			this.mySession = session;
		}

        /// <summary>
        /// Returns the <see cref="Session"/> object associated with the document differences.
        /// </summary>
        public Session Session
        {
            get
            {
                // This goes through the interface, so it returns the same session as mySession.
                // The cast fails with an exception if that session is not a Session.
                return (Session)Interface.Session;
            }
        }

        ISession IDocumentDifferenceReport.Session
        {
            get
            {
                return mySession;
            }
        }

        /// <summary>
        /// Returns the entry ID for the document for which the document difference report was generated.
        /// </summary>
        public int EntryId { get; private set; } = 0;

        /// <summary>
        /// Returns the version number of the first (or left) document of the comparison.
        /// </summary>
        public int Version1 { get; private set; } = 0;

        /// <summary>
        /// Returns the version number of the second (or right) document of the comparison.
        /// </summary>
        public int Version2 { get; private set; } = 0;

        /// <summary>
        /// Returns the number of pages added between the two versions.
        /// </summary>
        public int PagesAdded
        {
            get
            {
                return GetInt("pages-added");
            }
        }

        /// <summary>
        /// Returns the number of pages deleted between the two versions.
        /// </summary>
        public int PagesDeleted
        {
            get
            {
                return GetInt("pages-del");
            }
        }

        /// <summary>
        /// Returns the number of pages with changes to the content, excluding blank, added, and deleted pages.
        /// </summary>
        /// <remarks>Size indicates whether or not the page size has changed.
        /// Text indicates whether or not the page has any text annotations that changed.
        /// Image indicates whether or not the control image for the page has changed.</remarks>
        public int ImagePageChangedCount
        {
            get
            {
                return GetInt("pages-img-changed");
            }
        }

        /// <summary>
        /// Returns the total number of pages with any text annotations that changed (e.g. if the text was different or was
        /// moved to a different location on the page), excluding blank, added, and deleted pages.
        /// </summary>
        /// <remarks>Such pages counted in this method are also included in <see cref="ImagePageChangedCount"/> because the page
        /// image is a composite image of the scanned image and and annotations on that page.
        /// Size indicates whether or not the page size has changed.
        /// Text indicates whether or not the page has any text annotations that changed.
        /// Image indicates whether or not the control image for the page has changed.</remarks>
        public int TextPageChangedCount
        {
            get
            {
                return GetInt("pages-txt-changed");
            }
        }

        /// <summary>
        /// Returns a boolean value indicating whether or not the document has been replaced with a
        /// different document, either from a checkin or from setting the primary type or data.
        /// </summary>
        /// <remarks>Changes to non-primary types and data are not included.
        /// If the entire document has changed, only this property and the
        /// "changed" properties of the fields, templates, and annotations are meaningful.  The
        /// others are not likely to be meaningful because the differences between the two documents
        /// may be large and the information isn't well defined.</remarks>
        public bool EdocChanged
        {
            get
            {
                return GetBoolean("edoc-changed");
            }
        }

        /// <summary>
        /// Returns a boolean value indicating if the document has a new set of 
        /// fields, new template, and is not the same document from <see cref="EdocChanged"/>.
        /// </summary>
        /// <remarks>The existence of non-primary types and data are tracked in this change.</remarks>
        public bool AlternateEdocsChanged
        {
            get
            {
                return GetBoolean("altedoc-changed");
            }
        }

        /// <summary>
        /// Returns the number of fields which were added to the document.
        /// </summary>
        public int FieldAddedCount
        {
            get
            {
                return GetInt("fields-added");
            }
        }

        /// <summary>
        /// Returns the number of fields which were deleted from the document.
        /// </summary>
        public int FieldDeletedCount
        {
            get
            {
                return GetInt("fields-del");
            }
        }

        /// <summary>
        /// Returns the number of fields which were changed between the versions.
        /// </summary>
        /// <remarks>Any change to a field counts, including the field id, position, name, values, or aliases.</remarks>
        public int FieldChangedCount
        {
            get
            {
                return GetInt("fields-changed");
            }
        }

        /// <summary>
        /// Returns a boolean value indicating whether or not the template changed between the versions.
        /// </summary>
        /// <remarks>Changes include a different template, differences in which fields are selected,
        /// and changes to which lists for the template are attached or whether or not those
        /// lists are restricted.  Differences does not include differences from updating
        /// boilerplate for those selected fields.</remarks>
        public bool TemplateChanged
        {
            get
            {
                return GetBoolean("template-changed");
            }
        }

        /// <summary>
        /// Returns the number of reported annotations added between the versions.
        /// </summary>
        public int AnnotationAddedCount
        {
            get
            {
                return GetInt("anns-added", "pg-anns-added");
            }
        }

        /// <summary>
        /// Returns the number of annotations deleted between the versions.
        /// </summary>
        public int AnnotationDeletedCount
        {
            get
            {
                return GetInt("anns-deleted", "pg-anns-deleted");
            }
        }

        /// <summary>
        /// Returns the number of annotations changed between the versions.
        /// </summary>
        /// <remarks>Any changes in boolean flags, name, location, or type is cause for an
        /// annotation to be considered different.</remarks>
        public int AnnotationChangedCount
        {
            get
            {
                return GetInt("anns-changed", "pg-anns-changed");
            }
        }

        /// <summary>
        /// Returns the number of geographic information points that were added between the versions.
        /// </summary>
        public int GeoAddedCount
        {
            get
            {
                return GetInt("geo-added");
            }
        }

        /// <summary>
        /// Returns the number of geographic information points that were deleted between the versions.
        /// </summary>
        public int GeoDeletedCount
        {
            get
            {
                return GetInt("geo-deleted");
            }
        }

        /// <summary>
        /// Return the number of geographic information points that changed between the versions.
        /// </summary>
        /// <remarks>A change in the point, index, offset, or perimeter flags are all cause for
        /// considering the geographic information points as different.</remarks>
        public int GeoChangedCount
        {
            get
            {
                return GetInt("geo-changed");
            }
        }

        /// <summary>
        /// Returns the detailed document difference report for the <see cref="DocumentInfo"/>
        /// object on one page within the two document versions.
        /// </summary>
        /// <param name="pageNumber">The page number within the document for which the
        /// differences are reported.</param>
        /// <returns>This method returns the detailed document difference report for the <see cref="DocumentInfo"/>
        /// object on one page within the two document versions.</returns>
        public PageDifferenceReport GetPageDifference(int pageNumber)
        {
            // Every call builds a new page report, and each one may make its own request to the
            // server.
            return new PageDifferenceReport(EntryId, pageNumber, Version1, Version2, (ISession)Session);
        }

        #endregion



        void GetFromServer()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Both the request and the response are disposed when the block ends, including when
            // an exception is thrown.
            using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
            using (HttpResponse response = SessionHelper.SendRequest(Session, request))
            {
                // Any status other than 200 is turned into an exception, so a non-OK response body
                // is never read as report data.
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw ProtocolUtil.DecodeError(response);
                }

                System.IO.Stream stream = response.GetResponseStream();
                System.Xml.XmlReader r = XmlUtil.GetStdReader(stream);
                // Everything before the docversiondiff element is skipped. If the element is
                // missing, the response is treated as malformed.
                if (false == r.ReadToFollowing("docversiondiff", "http://docs.example/namespaces/cr/"))
                {
                    throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                }

                // The dictionary is replaced, not added to, so a fetch never mixes its values with
                // older ones.
                props = new Dictionary<String, String>();
                while (r.Read())
                {
                    // Only elements in the report namespace are stored. Text and elements in other
                    // namespaces are ignored.
                    if ((r.NodeType == System.Xml.XmlNodeType.Element) && (r.NamespaceURI == "http://docs.example/namespaces/cr/"))
                    {
                        // Add throws if the same element name appears twice. ReadString moves the
                        // reader forward, past that element's text.
                        props.Add(r.LocalName, r.ReadString());
                    }
                }
            }
        }

        bool GetBoolean(string propName)
        {
            String value;
            // A missing dictionary, a missing key or a false value all give false, so an absent
            // flag reads as "not changed".
            return (props != null) && (props.TryGetValue(propName, out value)) && XmlUtil.ToBoolean(value);
        }

        /// <summary>
        /// A missing dictionary or a missing key gives 0. A value that is present but not a valid
        /// integer makes XmlConvert throw.
        /// </summary>
        int GetInt(string propName)
        {
            String value;
            if ((props != null) && (props.TryGetValue(propName, out value)))
            {
                return System.Xml.XmlConvert.ToInt32(value);
            }
            return 0;
        }

        /// <summary>
        /// The first name is used if it is present, and the second only when it is absent. For
        /// example, with only "pg-anns-added" = 3, AnnotationAddedCount returns 3.
        /// </summary>
        int GetInt(string firstChoiceProp, string secondChoiceProp)
        {
            String value;
            if ((props != null) && (props.TryGetValue(firstChoiceProp, out value)))
            {
                return System.Xml.XmlConvert.ToInt32(value);
            }
            else if ((props != null) && (props.TryGetValue(secondChoiceProp, out value)))
            {
                return System.Xml.XmlConvert.ToInt32(value);
            }
            return 0;
        }

        HttpUrl GetUri()
        {
            // An EntryId of zero or less means there is no entry on the server to ask about, so no
            // URL is built and an exception is thrown.
            if (EntryId > 0)
            {
                HttpUrl url = new HttpUrl("/+LF/versiondiff");
                // The URL is the path /+LF/versiondiff followed by the entry id, with v1 and v2 as
                // query values. For example, entry 42 comparing versions 1 and 3 gives
                // /+LF/versiondiff/42?v1=1&v2=3.
                url.AddPathComponent(EntryId);
                url.InsertQuery("v1", Version1);
                url.InsertQuery("v2", Version2);
                return url;
            }

            throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }

        #region ISerializable Members

        
        /// <summary>
        /// This is the deserialization constructor.
        /// </summary>
        /// <param name="info">The SerializationInfo object.</param>
        /// <param name="context">The StreamingContext object.</param>
        [System.Security.SecurityCritical]
        protected DocumentDifferenceReport(SerializationInfo info, StreamingContext context)
        {
            // Each name read here must match a name written in GetObjectData. If either side is
            // renamed without the other, saved data will no longer deserialize.
            mySession = (ISession)info.GetValue("MySession", typeof(ISession));
            props = (Dictionary<String, String>)info.GetValue("Props", typeof(Dictionary<String, String>));
            this.Version1 = (int)info.GetValue("Version1", typeof(int));
            this.Version2 = (int)info.GetValue("Version2", typeof(int));
            this.EntryId = (int)info.GetValue("EntryId", typeof(int));
        }

        /// <summary>
        /// This is the serialization method
        /// </summary>
        /// <param name="info">The SerializationInfo object.</param>
        /// <param name="context">The StreamingContext object.</param>
        [System.Security.SecurityCritical]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The session is written along with the report, so it goes through serialization as
            // well.
            info.AddValue("MySession", mySession);
            // The dictionary can be null when the report came from the attributes constructor and
            // was given null; the getters read null as zero or false.
            info.AddValue("Props", props);
            info.AddValue("Version1", this.Version1);
            info.AddValue("Version2", this.Version2);
            info.AddValue("EntryId", this.EntryId);
        }

        #endregion
    }
}
