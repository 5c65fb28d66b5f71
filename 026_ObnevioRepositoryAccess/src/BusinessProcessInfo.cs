/*
 * Holds one business process record from the repository as a client-side object that tracks which
 * of its fields have changed. Every setter that really changes a value ORs a BPProperties bit into
 * setProps and marks the object pending. Save then either deletes the record (after Delete) or
 * writes it through BusinessProcess.SaveToServer. Refresh pulls the server copy through
 * BusinessProcess.GetFromServer and can keep locally changed fields. FromXml and ToXml convert to
 * and from the business-process element, and ToXml can emit only the flagged fields. GetUri
 * supplies the server address and needs either an Id or a name.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
   [Serializable]
   public sealed class BusinessProcessInfo : ObnevioObject
   {
      // Fields
      private int version;
      private string name = string.Empty;
      private uint flags;
      private string securityPolicy = string.Empty;
      private string startInstructions = string.Empty;
      private string definition = string.Empty;
      private string source = string.Empty;
      private long execution;
      private double averageDuration;
      private double maximumDuration;

      /// <summary>
      /// Bit set of the properties changed since the last load or save; it is not serialized, so a
      /// deserialized instance starts with no changes flagged.
      /// </summary>
      [NonSerialized]
      internal BPProperties setProps;

      // Methods

      public BusinessProcessInfo() { }

      public BusinessProcessInfo(ISession session) : base(session) { }

      /// <summary>
      /// Used when loading an existing record: Id is assigned directly, so no modification bit is
      /// raised.
      /// </summary>
      internal BusinessProcessInfo(int id, ISession session)
         : base(session)
      {
         this.Id = id;
      }

      /// <summary>
      /// Copies go through the property setters, so each value that differs from the field's
      /// default is flagged as modified. Id is not copied, so the copy has Id 0 and counts as new.
      /// A source whose name is empty or contains '/' makes this throw.
      /// </summary>
      internal BusinessProcessInfo(BusinessProcessInfo existingInfo)
      {
         this.Name = existingInfo.Name;
         this.Version = existingInfo.Version;
         this.SecurityPolicy = existingInfo.SecurityPolicy;
         this.StartInstructions = existingInfo.StartInstructions;
         this.Definition = existingInfo.Definition;
         this.Source = existingInfo.Source;
         this.Executions = existingInfo.Executions;
         this.AverageDuration = existingInfo.AverageDuration;
         this.MaximumDuration = existingInfo.MaximumDuration;
         this.Flags = existingInfo.Flags;
      }

      public int Id { get; internal set; }

      // Properties

      public string Name
      {
         get { return this.name; }

         set 
         {
            // Rejects null, empty and any name containing '/', so "a/b" throws. The check runs
            // before the equality test, so even reassigning the current value must pass it.
            if (string.IsNullOrEmpty(value) || value.IndexOf('/') != -1)
            throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");

            // Only a real change flags the property, so assigning the same value leaves IsModified
            // unchanged.
            if (this.name != value)
            {
               this.name = value;
               this.NoteModification(BPProperties.Name);
            }
         }
      }

      public int Version
      {
         get { return this.version; }
         set
         {
            if (value != this.version)
            {
               this.version = value;
               this.NoteModification(BPProperties.Version);
            }
         }
      }

      public string SecurityPolicy
      {
         get { return this.securityPolicy; }
         set
         {
            if (this.securityPolicy != value)
            {
               this.securityPolicy = value;
               this.NoteModification(BPProperties.SecurityPolicy);
            }
         }
      }

      public string StartInstructions
      {
         get { return this.startInstructions; }
         set
         {
            if (this.startInstructions != value)
            {
               this.startInstructions = value;
               this.NoteModification(BPProperties.StartInstructions);
            }
         }
      }

      public string Definition
      {
         get { return this.definition; }
         set
         {
            if (this.definition != value)
            {
               this.definition = value;
               this.NoteModification(BPProperties.Definition);
            }
         }
      }

      public string Source
      {
         get { return this.source; }
         set
         {
            if (this.source != value)
            {
               this.source = value;
               this.NoteModification(BPProperties.Source);
            }
         }
      }

      public long Executions
      {
         get { return this.execution; }
         set
         {
            if (this.execution != value)
            {
               this.execution = value;
               this.NoteModification(BPProperties.Execution);
            }
         }
      }

      public double AverageDuration
      {
         get { return this.averageDuration; }
         set
         {
            if (this.averageDuration != value)
            {
               this.averageDuration = value;
               this.NoteModification(BPProperties.AverageDuration);
            }
         }
      }

      public double MaximumDuration
      {
         get { return this.maximumDuration; }
         set
         {
            if (this.maximumDuration != value)
            {
               this.maximumDuration = value;
               this.NoteModification(BPProperties.MaximumDuration);
            }
         }
      }

      public int Flags
      {
         // Stored unsigned but exposed signed; the casts keep the bit pattern, so 0xFFFFFFFF reads
         // back as -1.
         get { return (int)this.flags; }
         set
         {
            if ((int)this.flags != value)
            {
               this.flags = (uint)value;
               this.NoteModification(BPProperties.Flags);
            }
         }
      }

      public override bool IsModified
      {
         // True when any bit in setProps is set.
         get { return (uint)this.setProps != 0; }
      }

      public override bool IsNew
      {
         // An Id at or below zero means the record has not been stored yet; Save passes this as
         // the create argument.
         get { return Id <= 0; }
      }

      public void Delete()
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (this.IsNew)
            throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

         // Only marks the object; the server delete happens on the next Save.
         this.WillDelete = true;
      }

      public override void Refresh(bool keepChanges)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (this.IsNew)
            throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

         if (!this.IsConnected)
            throw new NoConnectionException();

         // Sessions reporting a version number below 900 are rejected before any request is sent.
         if ((int)SessionHelper.GetLFVersion(this.Session) < 900)
            throw new UnsupportedFeatureException(LFVersion.LF_90);

         // The server state is loaded into a separate instance so it can be merged into this one
         // field by field rather than replacing it.
         BusinessProcessInfo info = new BusinessProcessInfo(this.Id, this.Session);

         BusinessProcess.GetFromServer(info, this.GetUri(), this.Session);

         // Without keepChanges every flag is cleared, so each field below takes the server value
         // and any pending Delete is cancelled.
         if (!keepChanges)
         {
            this.WillDelete = false;
            this.setProps = 0;
         }

         // A locally changed field keeps its value only when its bit is still set; for example, an
         // edited Name survives Refresh(true) but not Refresh(false).
         if (!this.IsPropertyModified(BPProperties.Name))
            this.name = info.name;

         if (!this.IsPropertyModified(BPProperties.Version))
            this.version = info.version;

         if (!this.IsPropertyModified(BPProperties.SecurityPolicy))
            this.securityPolicy = info.securityPolicy;

         if (!this.IsPropertyModified(BPProperties.StartInstructions))
            this.startInstructions = info.startInstructions;

         if (!this.IsPropertyModified(BPProperties.Definition))
            this.definition = info.definition;

         if (!this.IsPropertyModified(BPProperties.Source))
            this.source = info.source;

         if (!this.IsPropertyModified(BPProperties.Execution))
            this.execution = info.execution;

         if (!this.IsPropertyModified(BPProperties.AverageDuration))
            this.averageDuration = info.averageDuration;

         if (!this.IsPropertyModified(BPProperties.MaximumDuration))
            this.maximumDuration = info.maximumDuration;

         if (!this.IsPropertyModified(BPProperties.Flags))
            this.flags = info.flags;

         // Pending state is cleared only when nothing is left to save or delete.
         if (!this.WillDelete && (uint)this.setProps == 0)
            this.ClearPending();
      }

      public override void Save()
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (!this.IsConnected)
            throw new NoConnectionException();

         if ((int)SessionHelper.GetLFVersion(this.Session) < 900)
            throw new UnsupportedFeatureException(LFVersion.LF_90);

         // Delete path: the record is removed, Id is reset to 0 so the object counts as new, and
         // every property is flagged as modified.
         if (this.WillDelete)
         {
            BusinessProcess.DeleteFromServer(this.GetUri(), this.Session);
            Id = 0;
            this.setProps = BPProperties.All;
         }
         else if (this.IsNew || this.IsModified)
         {
            // Because All covers every bit, this test is true whenever IsModified is. IsNew is
            // passed as the create argument.
            if (this.IsNew || this.IsPropertyModified(BPProperties.All))
               BusinessProcess.SaveToServer(this, this.GetUri(), this.IsNew, this.Session);

            // Flags are cleared only after SaveToServer returns, so a save that throws leaves the
            // changes flagged.
            this.setProps = 0;
         }
         else
            return;

         this.ClearPending();
      }

      /// <summary>
      /// Expects the reader on a business-process start element and leaves it on that element's end
      /// tag. Fields are assigned directly rather than through the setters, so loading raises no
      /// modification bits and skips the name check.
      /// </summary>
      internal void FromXml(XmlReader reader)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         // Adding the namespace to the reader's name table returns the atomized string, which lets
         // the loop compare NamespaceURI by reference.
         object ns = reader.NameTable.Add("http://obnevio.com/namespaces/cr/");
         if (reader.GetAttribute("id") != null)
            Id = XmlConvert.ToInt32(reader.GetAttribute("id"));

         // An empty element has no children and no end tag, so the loop below would run past it
         // into the content that follows.
         if (reader.IsEmptyElement)
            return;

         while (reader.Read())
         {
            // Elements with unrecognized names are skipped; ReadString consumes a recognized
            // element's text.
            if (reader.NodeType == XmlNodeType.Element && (object)reader.NamespaceURI == ns)
            {
               if (reader.LocalName == "executions")
                  this.execution = XmlConvert.ToInt64(reader.ReadString());
               else if (reader.LocalName == "avgduration")
                  this.averageDuration = XmlConvert.ToDouble(reader.ReadString());
               else if (reader.LocalName == "maxduration")
                  this.maximumDuration = XmlConvert.ToDouble(reader.ReadString());
               else if (reader.LocalName == "processversion")
                  this.version = XmlConvert.ToInt32(reader.ReadString());
               else if (reader.LocalName == "security-policy")
                  this.securityPolicy = reader.ReadString();
               else if (reader.LocalName == "start-instructions")
                  this.startInstructions = reader.ReadString();
               else if (reader.LocalName == "definition")
                  this.definition = reader.ReadString();
               else if (reader.LocalName == "source")
                  this.source = reader.ReadString();
               else if (reader.LocalName == "name")
                  this.name = reader.ReadString();
               else if (reader.LocalName == "flags")
                  this.flags = XmlConvert.ToUInt32(reader.ReadString());
            }
            else if (reader.NodeType == XmlNodeType.EndElement &&
               (object)reader.NamespaceURI == ns && reader.LocalName == "business-process")
               break;
         }
      }

      /// <summary>
      /// Writes one business-process element. With allProps false only flagged properties are
      /// written, so after changing only Version the element holds just processversion. Numbers use
      /// the invariant culture, so the decimal separator is always '.'. Null strings are written as
      /// empty elements.
      /// </summary>
      internal void ToXml(XmlWriter writer, bool allProps)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         writer.WriteStartElement("LF", "business-process", "http://obnevio.com/namespaces/cr/");
         if (allProps || this.IsPropertyModified(BPProperties.Execution))
         {
            string str = this.execution.ToString("g", CultureInfo.InvariantCulture);
            writer.WriteElementString("executions", "http://obnevio.com/namespaces/cr/", str);
         }
         if (allProps || this.IsPropertyModified(BPProperties.AverageDuration))
         {
            string str = this.averageDuration.ToString("g", CultureInfo.InvariantCulture);
            writer.WriteElementString("avgduration", "http://obnevio.com/namespaces/cr/", str);
         }
         if (allProps || this.IsPropertyModified(BPProperties.MaximumDuration))
         {
            string str = this.maximumDuration.ToString("g", CultureInfo.InvariantCulture);
            writer.WriteElementString("maxduration", "http://obnevio.com/namespaces/cr/", str);
         }
         if (allProps || this.IsPropertyModified(BPProperties.Version))
         {
            string str = this.version.ToString("g", CultureInfo.InvariantCulture);
            writer.WriteElementString("processversion", "http://obnevio.com/namespaces/cr/", str);
         }
         if (allProps || this.IsPropertyModified(BPProperties.SecurityPolicy))
         {
            string str = this.securityPolicy != null ? this.securityPolicy : string.Empty;
            writer.WriteElementString("security-policy", "http://obnevio.com/namespaces/cr/", str);
         }
         if (allProps || this.IsPropertyModified(BPProperties.StartInstructions))
         {
            string str = this.startInstructions != null ? this.startInstructions : string.Empty;
            writer.WriteElementString("start-instructions", "http://obnevio.com/namespaces/cr/", str);
         }
         if (allProps || this.IsPropertyModified(BPProperties.Definition))
         {
            string str = this.definition != null ? this.definition : string.Empty;
            writer.WriteElementString("definition", "http://obnevio.com/namespaces/cr/", str);
         }
         if (allProps || this.IsPropertyModified(BPProperties.Source))
         {
            string str = this.source != null ? this.source : string.Empty;
            writer.WriteElementString("source", "http://obnevio.com/namespaces/cr/", str);
         }
         if (allProps || this.IsPropertyModified(BPProperties.Name))
         {
            string str = this.name != null ? this.name : string.Empty;
            writer.WriteElementString("name", "http://obnevio.com/namespaces/cr/", str);
         }
         if (allProps || this.IsPropertyModified(BPProperties.Flags))
         {
            string str = XmlConvert.ToString(this.flags);
            writer.WriteElementString("flags", "http://obnevio.com/namespaces/cr/", str);
         }
         writer.WriteEndElement();
      }

      /// <summary>
      /// Resolves the record's address: a stored record by its Id, an unsaved one that has a name
      /// by the collection address, and anything else throws.
      /// </summary>
      HttpUrl GetUri()
      {
         if (this.Id != 0)
            return BusinessProcess.GetUri(Id);
         else if (!string.IsNullOrEmpty(name))
            return BusinessProcess.GetUri();
         else
            throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
      }

      /// <summary>
      /// Called by every setter on a real change: records the bit and marks the object pending.
      /// </summary>
      void NoteModification(BPProperties property)
      {
         this.setProps |= property;
         this.SetPending();
      }

      bool IsPropertyModified(BPProperties property)
      {
         // With a combined mask such as All, this is true when any of its bits is set.
         return ((this.setProps & property) != 0);
      }

      /// <summary>
      /// Each member is one distinct bit, so members can be ORed together in setProps. All is the
      /// union of the eleven bits, 0x07FF.
      /// </summary>
      [Flags]
      internal enum BPProperties
      {
         Id = 0x0001,
         Name = 0x0002,
         Version = 0x0004,
         SecurityPolicy = 0x0008,
         StartInstructions = 0x0010,
         Definition = 0x0020,
         Source = 0x0040,
         Execution = 0x0080,
         AverageDuration = 0x0100,
         MaximumDuration = 0x0200,
         Flags = 0x0400,
         All = 0x0001 | 0x0002 | 0x0004 | 0x0008 | 0x0010 | 0x0020 | 0x0040 | 0x0080 | 0x0100 | 0x0200 | 0x0400
      }
   }
}
