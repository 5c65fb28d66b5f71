/*
 * Client-side record that links a table name to an external database, schema and table, with
 * change tracking for saving to and refreshing from the server. Each setter that changes a value
 * records a flag in setProps and marks the object pending. IsNew, IsModified, Save and Refresh
 * read those flags to decide what to send and what to keep. GetUri picks an id, name or collection
 * address from the same state, and the XML methods read attributes from a reader and write child
 * elements.
 */
using Obnevio.RepositoryAccess.Properties;
using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess.Data
{
    public class LfExternalTableInfo : ObnevioObject, ILfExternalTableInfo
    {
        /// <summary>
        /// Bit set of LfExternalTableProperties changed locally since the last load or save; any
        /// nonzero value makes IsModified true.
        /// </summary>
        [NonSerialized]
        internal LfExternalTableInfo.LfExternalTableProperties setProps;
        private string lfTable;
        private string externalDB;
        /// <summary>
        /// The schema is dbo unless something sets it.
        /// </summary>
        private string externalSchema = "dbo";
        private string externalTable;
        private int id;

        /// <summary>
        /// Copies through the property setters, so each non-empty value that differs from the
        /// current default marks itself modified. The copy keeps id 0 and takes no session from the
        /// source. Example: a source with name T1 and schema dbo, and nothing else set, flags only
        /// Name, because dbo already matches the default.
        /// </summary>
        public LfExternalTableInfo(LfExternalTableInfo info) : base()
        {
            if (!string.IsNullOrEmpty(info.lfTable))
            {
                ObnevioName = info.lfTable;
            }
            if (!string.IsNullOrEmpty(info.externalTable))
            {
                Table = info.externalTable;
            }
            if (!string.IsNullOrEmpty(info.externalDB))
            {
                Database = info.externalDB;
            }
            if (!string.IsNullOrEmpty(info.externalSchema))
            {
                Schema = info.externalSchema;
            }
        }

        internal LfExternalTableInfo(ISession session) : base(session)
        {
        }

        internal LfExternalTableInfo(string name, ISession session) : base(session)
        {
            this.lfTable = name;
        }
        public LfExternalTableInfo() : base()
        {
        }

        internal LfExternalTableInfo(int externalTableId, ISession session) : base(session)
        {
            this.id = externalTableId;
        }

        public override bool IsNew
        {
            get
            {
                // Example: id 0 with name "T1" loaded from the server is not new. Setting
                // ObnevioName to "T2" makes it new, because the changed name is not yet known to
                // the server.
                return ((this.id == 0) && (string.IsNullOrEmpty(this.lfTable) || this.IsPropertyModified(LfExternalTableProperties.Name)));
            }
        }

        public override bool IsModified
        {
            get
            {
                return (this.setProps != 0);
            }
        }

        public string ObnevioName
        {
            get
            {
                return this.lfTable;
            }
            set
            {
                if (value != this.lfTable)
                {
                    this.lfTable = value;
                    this.NoteModification(LfExternalTableProperties.Name);
                }
            }
        }

        public string ObnevioSchema
        {
            get
            {
                return "lfe";
            }
        }

        public int Id
        {
            get
            {
                return this.id;
            }
        }

        public string Database
        {
            get
            {
                return this.externalDB;
            }
            set
            {
                if (this.externalDB != value)
                {
                    this.NoteModification(LfExternalTableProperties.DB);
                    this.externalDB = value;
                }
            }
        }

        public string Schema
        {
            get
            {
                return this.externalSchema;
            }
            set
            {
                if (this.externalSchema != value)
                {
                    this.NoteModification(LfExternalTableProperties.Schema);
                    this.externalSchema = value;
                }
            }
        }

        public string Table
        {
            get
            {
                return this.externalTable;
            }
            set
            {
                if (this.externalTable != value)
                {
                    this.NoteModification(LfExternalTableProperties.Table);
                    this.externalTable = value;
                }
            }
        }

        /// <summary>
        /// Only marks the object for deletion; the server call happens in Save. An object not yet
        /// identified on the server cannot be marked.
        /// </summary>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            this.WillDelete = true;
        }

        /// <summary>
        /// Loads a fresh server copy into a temporary object. With keepChanges false, the flags and
        /// the delete mark are cleared first, so every field below is overwritten. With true,
        /// locally changed fields keep their local values.
        /// </summary>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }
            LfExternalTableInfo info = new LfExternalTableInfo(this.Id, base.Session);
            LfExternalTable.GetFromServer(info, this.GetUri(), base.Session);
            if (!keepChanges)
            {
                this.WillDelete = false;
                this.setProps = 0;
            }
            if (!this.IsPropertyModified(LfExternalTableProperties.DB))
            {
                this.externalDB = info.externalDB;
            }
            if (!this.IsPropertyModified(LfExternalTableProperties.Name))
            {
                this.lfTable = info.lfTable;
            }
            if (!this.IsPropertyModified(LfExternalTableProperties.Schema))
            {
                this.externalSchema = info.externalSchema;
            }
            if (!this.IsPropertyModified(LfExternalTableProperties.Table))
            {
                this.externalTable = info.externalTable;
            }
            // The id is always taken from the server copy, even when changes are kept.
            this.id = info.id;
            // Pending is cleared only when no local change or delete remains.
            if (!this.WillDelete && (this.setProps == 0))
            {
                base.ClearPending();
            }
        }

        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }
            if (this.WillDelete)
            {
                string name = this.ObnevioName;
                // If the name of a loaded object was changed locally, the server's current name is
                // fetched by id so that the table under its stored name is deleted.
                if ((this.id != 0) && this.IsPropertyModified(LfExternalTableProperties.Name))
                {
                    LfExternalTableInfo info = new LfExternalTableInfo(this.id, base.Session);
                    LfExternalTable.GetFromServer(info, this.GetUri(), base.Session);
                    name = info.lfTable;
                }
                LfExternalTable.DeleteFromServer(name, base.Session);
                // After deletion the id is cleared and every flag is set, so IsNew and IsModified
                // both become true.
                this.id = 0;
                this.setProps = LfExternalTableProperties.All;
            }
            else
            {
                // An object that already exists and has no changes has nothing to send.
                if (!this.IsNew && !this.IsModified)
                {
                    return;
                }
                LfExternalTable.SaveToServer(this, this.GetUri(), this.IsNew, base.Session);
                this.setProps = 0;
            }
            base.ClearPending();
        }

        /// <summary>
        /// Requires an identified, connected object; the columns are fetched by id.
        /// </summary>
        public string[] GetColumns()
        {
            if (this.IsNew)
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }
            return new List<string>(LfExternalTable.GetColumns(LfExternalTable.GetColumnUri(this.Id), base.Session)).ToArray();
        }

        /// <summary>
        /// Chooses the address by id once it is known, by name while the name is set and unchanged,
        /// and otherwise uses the collection address. Example: a new object given the name T1 has
        /// the Name flag set, so it falls through to GetUri() with no argument.
        /// </summary>
        private HttpUrl GetUri()
        {
            if (this.id != 0)
            {
                return LfExternalTable.GetUri(this.id);
            }
            if (!string.IsNullOrEmpty(this.lfTable) && !this.IsPropertyModified(LfExternalTableProperties.Name))
            {
                return LfExternalTable.GetUri(this.lfTable);
            }
            // With no name at all, nothing identifies the table.
            if (string.IsNullOrEmpty(this.lfTable))
            {
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            }
            return LfExternalTable.GetUri();
        }
        /// <summary>
        /// Reads attributes of the reader's current element. Fields changed locally are kept, and a
        /// missing id attribute becomes 0.
        /// </summary>
        internal void FromXml(System.Xml.XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsPropertyModified(LfExternalTableProperties.Name))
            {
                this.lfTable = reader.GetAttribute("lfe-tblname");
            }
            if (!this.IsPropertyModified(LfExternalTableProperties.DB))
            {
                this.externalDB = reader.GetAttribute("ext-dbname");
            }
            if (!this.IsPropertyModified(LfExternalTableProperties.Schema))
            {
                this.externalSchema = reader.GetAttribute("ext-schema");
            }
            if (!this.IsPropertyModified(LfExternalTableProperties.Table))
            {
                this.externalTable = reader.GetAttribute("ext-table");
            }
            this.id = System.Xml.XmlConvert.ToInt32(reader.GetAttribute("lfe-tblId") ?? "0");
        }

        /// <summary>
        /// Writes only non-empty fields, as child elements in the repository namespace; the id is
        /// not written.
        /// </summary>
        internal void ToXml(System.Xml.XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement("LF", "external-db", "http://repository.example/namespaces/cr/");
            if (!string.IsNullOrEmpty(this.lfTable))
            {
                writer.WriteElementString("lfe-tblname", "http://repository.example/namespaces/cr/", this.lfTable);
            }
            if (!string.IsNullOrEmpty(this.externalDB))
            {
                writer.WriteElementString("ext-dbname", "http://repository.example/namespaces/cr/", this.externalDB);
            }
            if (!string.IsNullOrEmpty(this.externalSchema))
            {
                writer.WriteElementString("ext-schema", "http://repository.example/namespaces/cr/", this.externalSchema);
            }
            if (!string.IsNullOrEmpty(this.externalTable))
            {
                writer.WriteElementString("ext-table", "http://repository.example/namespaces/cr/", this.externalTable);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Every setter goes through here, so the flag and the pending state always change
        /// together.
        /// </summary>
        private void NoteModification(LfExternalTableInfo.LfExternalTableProperties property)
        {
            this.setProps |= property;
            this.SetPending();
        }

        private bool IsPropertyModified(LfExternalTableInfo.LfExternalTableProperties property)
        {
            return ((this.setProps & property) != 0);
        }

        [Flags]
        internal enum LfExternalTableProperties
        {
            Id = 1,
            Name = 2,
            Server = 4,
            DB = 8,
            Schema = 0x10,
            Table = 0x20,
            /// <summary>
            /// AllWritable (0x3e) is every flag except Id, and All (0x3f) adds Id.
            /// </summary>
            AllWritable = 0x3e,
            All = 0x3f
        }
    }
}
