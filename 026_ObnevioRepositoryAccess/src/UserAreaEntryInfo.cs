/*
 * Holds one entry of a user area on the client and keeps it in step with the server through
 * UserArea's entry methods. The setters for Position, Comment and Data each raise their own flag,
 * and ToXmlOnlyEntryInfo sends only the flagged fields, so an update carries just what changed.
 * Save chooses between create and update from IsNew. IsNew stays true until FromXml reads a
 * lastmodified value from a server reply, and Refresh then refetches and merges. The move methods
 * post their own userareaop requests to the same entry URI that Save and Refresh use.
 */
using System;

using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{

    /// <summary>
    /// Container class for a UserArea entryInfo
    /// </summary>
    [Serializable]
    public sealed class UserAreaEntryInfo : ObnevioObject, IUserAreaEntryInfo
    {
        #region Private Members

        /// <summary>
        /// Parent area. UserAreaId, UserAreaName and GetUri read it on each call rather than
        /// copying its values.
        /// </summary>
        private UserAreaInfo hostUserArea;
        private int entryId;
        private string comment;
        private string data;
        private int pos;
        /// <summary>
        /// Stays DateTime.MinValue until FromXml parses a lastmodified element or Refresh copies
        /// one in, and IsNew tests exactly this value.
        /// </summary>
        private DateTime timeModified;
        /// <summary>
        /// One dirty flag per editable field: each setter raises its own, ToXmlOnlyEntryInfo writes
        /// a field only when its flag is set, and both Save overloads lower all three after a
        /// successful send.
        /// </summary>
        private bool posChanged;
        private bool commentChanged;
        private bool dataChanged;

        #endregion //Private Members

        #region Public Properties

        /// <summary>
        /// Initializes a new User Area Entry.
        /// </summary>
        /// <param name="userArea"> Parent user area.</param>
        /// <param name="eid"> userarea entry Id.</param>
        /// <param name="session">The session to which to connect.</param>
        public UserAreaEntryInfo(UserAreaInfo userArea, int eid, ISession session)
        {
            // This public form takes the entry id directly, and the area and session are stored
            // without checks.
            hostUserArea = userArea;
            entryId = eid;
            mySession = session;
        }

        /// <summary>
        /// Internal Constructor 
        /// </summary>
        internal UserAreaEntryInfo(UserAreaInfo userArea, ISession session)
        {
            // Starts with entryId 0, so GetUri carries no entryid query.
            // UserArea.CreateUserAreaEntryInfo and GetUserAreaEntryInfo set EntryId right after,
            // while Refresh uses this form only as a scratch target for the server reply.
            hostUserArea = userArea;
            entryId = 0;
            mySession = session;
        }

        /// <summary>
        /// Indicates if the object has been modified
        /// </summary>
        public override bool IsModified
        {
            get
            {
                // True as soon as any setter has run, even if the value assigned equals the old
                // one.
                return (posChanged || commentChanged || dataChanged);
            }
        }       

        /// <summary>
        /// Indicates whether the entry has not yet been loaded from or saved to the server
        /// </summary>
        public override bool IsNew
        {
            get {
                // Only server replies set timeModified, so an entry built locally counts as new
                // until a create or a fetch returns its lastmodified. This is what makes Save
                // choose create over update.
                return timeModified == DateTime.MinValue;
            }
        }

        /// <summary>
        /// Position of the user area entry
        /// </summary>
        public int Position
        {
            get
            {
                return pos;
            }
            set
            {
                posChanged = true;
                pos = value;
            }
        }

        /// <summary>
        /// Last Modification Time for the user area entry
        /// </summary>
        public DateTime LastModificationTime
        {
            get
            {
                return timeModified;
            }
        }

        /// <summary>
        /// Comment of the user area entry
        /// </summary>
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                commentChanged = true;
                comment = value;
            }
        }

        /// <summary>
        /// Data of the user area entry
        /// </summary>
        public string Data
        {
            get
            {
                return data;
            }
            set
            {
                dataChanged = true;
                data = value;
            }
        }

        /// <summary>
        /// Entry Id of the user area entry
        /// </summary>
        public int EntryId
        {
            get
            {
                return entryId;
            }

            // Only this assembly can change the id. Changing it points GetUri at another entryid
            // and raises no dirty flag, since entryId is written on every save anyway.
            internal set
            {
                entryId = value;
            }
        }

        /// <summary>
        /// User Area Id of the user area entry
        /// </summary>
        public int UserAreaId
        {
            get
            {
                return hostUserArea.Id;
            }
        }

        /// <summary>
        /// User Area Name of the user area entry
        /// </summary>
        public string UserAreaName
        {
            get
            {
                return hostUserArea.Name;
            }
        }

        #endregion //Public Properties


        #region Public Methods

        /// <summary>
        /// Save the current object to the server
        /// </summary>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // IsNew becomes isCreate. A create must get 200 OK, and its reply is parsed back
            // through FromXml, which fills timeModified and any fields the server returns; an
            // update accepts 204, 200 or 207. Any failure throws here, before the flags below are
            // lowered, so unsent changes stay pending.
            UserArea.SaveToServer(this, GetUri(), IsNew, Session);

            // Not pending
            posChanged = false;
            commentChanged = false;
            dataChanged = false;
            ClearPending();
        }

        /// <summary>
        /// Save the current object to the server, providing the overwrite and move to top options.
        /// </summary>
        /// <param name="overwrite"></param>
        /// <param name="addtotop"></param>
        public void Save(bool overwrite, bool addtotop)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // Same as Save(), but overwrite and addtotop change the request only when the entry is
            // new; for an update ToXml ignores them.
            UserArea.SaveToServer(this, GetUri(), IsNew, Session, overwrite, addtotop);

            // Not pending
            posChanged = false;
            commentChanged = false;
            dataChanged = false;
            ClearPending();
        }

        /// <summary>
        /// Refresh the current object with the information on the server
        /// </summary>
        /// <param name="keepChanges">If the object is pending do not update that portion</param>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew)
            {
                // An entry that has never come from the server has no state to fetch, so
                // refreshing it is refused.
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }

            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // The reply is parsed into a scratch instance so that fields kept under keepChanges
            // are not overwritten while reading. The request still goes to this entry's own URI,
            // not the scratch instance's.
            UserAreaEntryInfo newInfo = new UserAreaEntryInfo(hostUserArea, Session);
            UserArea.GetFromServer(newInfo, GetUri(), Session);
            // Id and modification time always come from the server, whatever keepChanges says.
            entryId = newInfo.entryId;
            timeModified = newInfo.timeModified;
            // Each field is replaced unless keepChanges is true and that field was changed
            // locally. For example, with keepChanges true and only Comment set, comment survives
            // while pos and data take the server's values; with keepChanges false all three are
            // replaced.
            if (!keepChanges || !posChanged)
            {
                pos = newInfo.pos;
            }

            if (!keepChanges || !commentChanged)
            {
                comment = newInfo.comment;
            }

            if (!keepChanges || !dataChanged)
            {
                data = newInfo.data;
            }

            // The dirty flags are not touched here, so a field kept under keepChanges is still
            // sent by the next Save.
            ClearPending();
        }

        /// <summary>
        /// Move user area entry after specified entry
        /// </summary>
        /// <param name="DstEntryId">Id of the entry after which this entry is moved</param>
        public void MoveAfterEntry(int DstEntryId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Sends a single moveafter operation to this entry's URI. The local Position is not
            // updated, so a Refresh is needed to read the new position.
            using (var req = SessionHelper.CreateRequest(Session, GetUri()))
            {
                req.Method = "POST";
                req.ContentType = req.ContentType = "application/xml; charset=\"utf-8\"";
                var writer = System.Xml.XmlWriter.Create(req.GetRequestStream());
                writer.WriteStartElement("LF", "userarea", XmlUtil.CurrentDatabaseXmlNs);
                writer.WriteStartElement("LF", "userareaop", XmlUtil.CurrentDatabaseXmlNs);
                writer.WriteElementString("moveafter", XmlUtil.CurrentDatabaseXmlNs, DstEntryId.ToString());
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();

                using (var res = SessionHelper.SendRequest(Session, req))
                {

                    // Check the status
                    if (res.StatusCode != System.Net.HttpStatusCode.NoContent &&
                             res.StatusCode != System.Net.HttpStatusCode.OK &&
                             res.StatusCode != (System.Net.HttpStatusCode)207)
                    {
                        throw ProtocolUtil.DecodeError(res);

                    }
                    if (res.StatusCode == (System.Net.HttpStatusCode)207)
                    {
                        ProtocolUtil.CheckMultiStatusError(res);
                    }
                }
            }
        }

        /// <summary>
        /// Move user area entry to top of list
        /// </summary>
        public void MoveToTop()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Same request shape as MoveAfterEntry, with an empty movetop element as the
            // operation, and the status handling is identical.
            using (var req = SessionHelper.CreateRequest(Session, GetUri()))
            {
                req.Method = "POST";
                req.ContentType = req.ContentType = "application/xml; charset=\"utf-8\"";
                var writer = System.Xml.XmlWriter.Create(req.GetRequestStream());
                writer.WriteStartElement("LF", "userarea", XmlUtil.CurrentDatabaseXmlNs);
                writer.WriteStartElement("LF", "userareaop", XmlUtil.CurrentDatabaseXmlNs);
                writer.WriteElementString("movetop", XmlUtil.CurrentDatabaseXmlNs, "");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();

                using (var res = SessionHelper.SendRequest(Session, req))
                {

                    if (res.StatusCode != System.Net.HttpStatusCode.NoContent &&
                             res.StatusCode != System.Net.HttpStatusCode.OK &&
                             res.StatusCode != (System.Net.HttpStatusCode)207)
                    {
                        throw ProtocolUtil.DecodeError(res);
                    }
                    if (res.StatusCode == (System.Net.HttpStatusCode)207)
                    {
                        ProtocolUtil.CheckMultiStatusError(res);
                    }
                }
            }
        }

        /// <summary>
        /// Move user area entry to bottom of list
        /// </summary>
        public void MoveToBottom()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Mirror of MoveToTop that uses an empty movebottom element instead.
            using (var req = SessionHelper.CreateRequest(Session, GetUri()))
            {
                req.Method = "POST";
                req.ContentType = req.ContentType = "application/xml; charset=\"utf-8\"";
                var writer = System.Xml.XmlWriter.Create(req.GetRequestStream());
                writer.WriteStartElement("LF", "userarea", XmlUtil.CurrentDatabaseXmlNs);
                writer.WriteStartElement("LF", "userareaop", XmlUtil.CurrentDatabaseXmlNs);
                writer.WriteElementString("movebottom", XmlUtil.CurrentDatabaseXmlNs, "");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();

                using (var res = SessionHelper.SendRequest(Session, req))
                {

                    if (res.StatusCode != System.Net.HttpStatusCode.NoContent &&
                             res.StatusCode != System.Net.HttpStatusCode.OK &&
                             res.StatusCode != (System.Net.HttpStatusCode)207)
                    {
                        throw ProtocolUtil.DecodeError(res);

                    }
                    if (res.StatusCode == (System.Net.HttpStatusCode)207)
                    {
                        ProtocolUtil.CheckMultiStatusError(res);
                    }
                }
            }
        }

        #endregion //Public Methods


        #region Internal Methods

        /// <summary>
        /// Convert this instance to its XML format
        /// </summary>
        /// <param name="writer">The XmlWriter to write to</param>
        internal void ToXml(System.Xml.XmlWriter writer, bool create, bool overwrite = false, bool addtotop = false)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            #region Write Information

            // The body is one userarea element holding one to three userareaop elements, depending
            // on create, overwrite and addtotop.
            writer.WriteStartElement("LF", "userarea", XmlUtil.CurrentDatabaseXmlNs);
            writer.WriteStartElement("LF", "userareaop", XmlUtil.CurrentDatabaseXmlNs);
            // A new entry is added with addentrywithdetail and an existing one is changed with
            // updateentry; both wrap the same field list.
            if (create)
            {
                writer.WriteStartElement("addentrywithdetail", XmlUtil.CurrentDatabaseXmlNs);
            }
            else
            {
                writer.WriteStartElement("updateentry", XmlUtil.CurrentDatabaseXmlNs);
            }

  
            this.ToXmlOnlyEntryInfo(writer);

            // Closes the operation element and then its userareaop.
            writer.WriteEndElement(); //two operations
            writer.WriteEndElement(); 

            //write out another update operation just in case overwrite=true
            if (create & overwrite)
            {
                writer.WriteStartElement("LF", "userareaop", XmlUtil.CurrentDatabaseXmlNs);
                writer.WriteStartElement("updateentry", XmlUtil.CurrentDatabaseXmlNs);
                this.ToXmlOnlyEntryInfo(writer);
                writer.WriteEndElement(); //two operations
                writer.WriteEndElement(); 
            }

            //write out a move-to-top operation when addtotop=true
            if (create & addtotop)
            {
                writer.WriteStartElement("LF", "userareaop", XmlUtil.CurrentDatabaseXmlNs);
                writer.WriteElementString("movetop", XmlUtil.CurrentDatabaseXmlNs, "");  //needed to have the entry added to top of list.
                writer.WriteEndElement();
            }

            writer.WriteEndElement(); //userarea


            #endregion //Write Information
        }

        internal void ToXmlOnlyEntryInfo(System.Xml.XmlWriter writer)
        {

            // entryId is always written, while comment, data and pos are written only when their
            // flags are set. An entry with no setter calls therefore sends just its id.
            writer.WriteStartElement("userareaentry", XmlUtil.CurrentDatabaseXmlNs);
            writer.WriteElementString("entryId", XmlUtil.CurrentDatabaseXmlNs, entryId.ToString());
            if (commentChanged)
            {
                writer.WriteElementString("comment", XmlUtil.CurrentDatabaseXmlNs, comment);
            }

            if (dataChanged)
            {
                writer.WriteElementString("userareaentrydata", XmlUtil.CurrentDatabaseXmlNs, data);
            }

            if (posChanged)
            {
                writer.WriteElementString("pos", XmlUtil.CurrentDatabaseXmlNs, pos.ToString());
            }
            writer.WriteEndElement(); // userareaentry
        }

        internal void FromXml(System.Xml.XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Expects the reader to sit on the userareaentry start element, where ReadToFollowing
            // leaves it in UserArea. It reads forward, matches known child names in the database
            // namespace and skips everything else until that element's end tag.
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element && 
                    (reader.NamespaceURI == XmlUtil.CurrentDatabaseXmlNs))
                {
                    if (reader.LocalName == "entryId")
                    {
                        // XmlConvert.ToInt32 throws FormatException on a non-integer value, which
                        // aborts the parse with any earlier fields already assigned.
                        entryId = System.Xml.XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "comment")
                    {
                        comment = reader.ReadString();
                    }
                    else if (reader.LocalName == "userareaentrydata")
                    {
                        data = reader.ReadString();
                    }
                    else if (reader.LocalName == "pos")
                    {
                        pos = System.Xml.XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "lastmodified")
                    {
                        // Parsed with the invariant culture and adjusted to UTC, so the stored
                        // time does not depend on the client's locale or time zone.
                        timeModified = DateTime.Parse(
                            reader.ReadString(),
                            System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.AdjustToUniversal);
                    }
                }
                else if (reader.NodeType == System.Xml.XmlNodeType.EndElement && 
                    (reader.NamespaceURI == XmlUtil.CurrentDatabaseXmlNs) &&
                    reader.LocalName == "userareaentry")
                {
                    // Stops at the closing userareaentry tag so that later parts of the reply are
                    // left unread.
                    break;
                }
            }
        }     
        /// <summary>
        /// Get the URI for this entry
        /// </summary>
        internal HttpUrl GetUri()
        {
            // Builds on the parent area's URI and appends entryid only for a positive id. For
            // example, entry 7 gives the area URI plus entryid=7, while an entry still at 0
            // addresses the area itself.
            HttpUrl uri = hostUserArea.GetUri();
            if (entryId > 0)
            {
                uri.InsertQuery("entryid", entryId.ToString());
            }
            return uri;
        }



        #endregion //Internal Methods


    }
}
