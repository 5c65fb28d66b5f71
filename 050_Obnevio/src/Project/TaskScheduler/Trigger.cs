using System;
using System.Text;
using System.Xml;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// Represents a task trigger.
    /// </summary>
    [Serializable]
    public abstract class Trigger : System.ICloneable
    {
        /// <summary>
        /// These element and attribute names are the saved format. Renaming any of them stops
        /// existing XML from loading.
        /// </summary>
        private const string TriggerXmlElement = "Trigger";
        private const string TriggerTypeAttribute = "Type";

        private const string XmlAttributeVersion = "Version";

        /// <summary>
        /// In this class endDuration and the begin and end date parts are never read or written by
        /// the XML methods.
        /// </summary>
        private int endDuration = 0;
        private bool disabled = false; 
        private TriggerType type;
        /// <summary>
        /// -1 marks a date part as unset. HasStartDate and HasEndDate test only the year.
        /// </summary>
        private int beginYear = -1;
        private int beginMonth = -1;
        private int beginDay = -1;
        private int endYear = -1;
        private int endMonth = -1;
        private int endDay = -1;
        private int endHour = -1;
        private int endMinute = -1;
        private int duration = -1;
        private int interval = -1;
        private bool killProcessAtEnd = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="Trigger"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        protected Trigger(TriggerType type)
        {
            this.type = type;
        }

        /// <summary>
        /// Gets or sets the year when task begins.
        /// </summary>
        /// <value>The begin year.</value>
        public int BeginYear
        {
            get { return beginYear; }
            set { beginYear = value; }
        }

        /// <summary>
        /// Gets or sets the month when task begins.
        /// </summary>
        /// <value>The begin month.</value>
        public int BeginMonth
        {
            get { return beginMonth; }
            set { beginMonth = value; }
        }

        /// <summary>
        /// Gets or sets which day of the month that task begins.
        /// </summary>
        /// <value>The day of the month.</value>
        public int BeginDay
        {
            get { return beginDay; }
            set { beginDay = value; }
        }
        /// <summary>
        /// Gets or sets the year that task ends.
        /// </summary>
        /// <value>The end year.</value>
        public int EndYear
        {
            get { return endYear; }
            set { endYear = value; }
        }

        /// <summary>
        /// Gets or sets the month that task ends.
        /// </summary>
        /// <value>The end month.</value>
        public int EndMonth
        {
            get { return endMonth; }
            set { endMonth = value; }
        }

        /// <summary>
        /// Gets or sets the day of the month that task ends.
        /// </summary>
        /// <value>The end day.</value>
        public int EndDay
        {
            get { return endDay; }
            set { endDay = value; }
        }

        /// <summary>
        /// Gets or sets the hour when task ends.
        /// </summary>
        /// <value>The end hour.</value>
        public int EndHour
        {
            get { return endHour; }
            set { endHour = value; }
        }

        /// <summary>
        /// Gets or sets the time when task ends.
        /// </summary>
        /// <value>The end minute.</value>
        public int EndMinute
        {
            get { return endMinute; }
            set { endMinute = value; }
        }

        /// <summary>
        /// Gets value whether this trigger has an end date defined.
        /// </summary>
        /// <value><c>true</c> if this instance has end date; otherwise, <c>false</c>.</value>
        public bool HasEndDate
        {
            get { return endYear != -1; }
        }

        /// <summary>
        /// Gets value whether this trigger has an start date defined.
        /// </summary>
        /// <value><c>true</c> if this instance has start date; otherwise, <c>false</c>.</value>
        public bool HasStartDate
        {
            get { return beginYear != -1; }
        }

        /// <summary>
        /// Gets the type of the trigger.
        /// </summary>
        /// <value>The type of the trigger.</value>
        public TriggerType TriggerType
        {
            get { return type; }
        }

        /// <summary>
        /// Gets or sets how long to run script after process has started. Only works on Trigger classes that has this property.
        /// </summary>
        /// <value>Duration</value>
        public int DurationMinutes
        {
            get { return duration; }
            set { duration = value; }
        }

        /// <summary>
        /// Gets or sets how often to start the process. Only works on trigger classes that has this property.
        /// </summary>
        /// <value>The interval.</value>
        public int IntervalMinutes
        {
            get { return interval; }
            set { interval = value; }
        }

        /// <summary>
        /// Gets or sets a value whether to kill process when it reaches duration limit.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [kill at duration end]; otherwise, <c>false</c>.
        /// </value>
        public bool KillAtDurationEnd
        {
            get { return killProcessAtEnd; }
            set { killProcessAtEnd = value; }
        }
		

        /// <summary>
        /// Gets or sets whether to disable this trigger or not
        /// </summary>
        public bool Disabled
        {
            get { return disabled; }
            set { disabled = value; }
        }

        /// <summary>
        /// Gets or sets the start date for this trigger.
        /// </summary>
        /// <value>Start date and time</value>
        public DateTime BeginDate
        {
            // If any begin part is still -1, the DateTime constructor throws
            // ArgumentOutOfRangeException, so check HasStartDate first. The time is always local
            // midnight.
            get { return new DateTime(beginYear, beginMonth, beginDay, 0, 0, 0, DateTimeKind.Local); }
            protected set
            {
                beginYear = value.Year;
                beginMonth = value.Month;
                beginDay = value.Day;
            }
        }
        /// <summary>
        /// Gets the date when this trigger ends.
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                // All five end parts must be set. Otherwise the default DateTime (MinValue) is
                // returned rather than throwing, even when HasEndDate is true.
                if (endYear != -1 && endMonth != -1
                    && endDay != -1 && endHour != -1
                    && endMinute != -1)
                {
                    return new DateTime(endYear, endMonth, endDay, endHour, endMinute, 0, DateTimeKind.Local);
                }
                return new DateTime();
            }
        }

        /// <summary>
        /// Gets or sets the Trigger's version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the end duration.
        /// </summary>
        /// <value>The end duration.</value>
        protected int EndDuration
        {
            get { return endDuration; }
            set { endDuration = value; }
        } 

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone is shallow. The fields declared here are value types or strings, so
            // copies do not share state through them.
            return MemberwiseClone();
        }

        /// <summary>
        /// Reads the XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void ReadXml(XmlReader reader)
        {
            // Does nothing unless the reader is already on a Trigger element.
            if (reader.Name == TriggerXmlElement)
            {
                this.Version = reader.GetAttribute(XmlAttributeVersion);

                // Attributes must be read while the reader is on the start tag, before Read moves
                // it to the content.
                OnReadXmlAttributes(reader);

                // A self-closing <Trigger/> has no end tag. A single Read steps past it, and
                // calling ReadEndElement here would throw.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }
                reader.Read();

                // Overrides start on the first child node and must leave the reader on the closing
                // tag, or ReadEndElement throws.
                OnReadXmlElements(reader);

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Writes the XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(TriggerXmlElement);

            writer.WriteAttributeString(XmlAttributeVersion, this.Version);

            // Attributes must be written before OnWriteXmlElements, because XmlWriter cannot add
            // attributes once child content has started.
            OnWriteXmlAttributes(writer);

            OnWriteXmlElements(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates a trigger from the specified XML.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        public static Trigger Create(string xml)
        {
            // Null or empty input yields null rather than an exception.
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            XmlReaderSettings settings = new XmlReaderSettings();
            // Whitespace nodes are skipped so the reader lands directly on elements and end tags,
            // which ReadXml's name check and ReadEndElement depend on.
            settings.IgnoreWhitespace = true;
            using (System.IO.StringReader stringReader = new System.IO.StringReader(xml))
            using (XmlReader reader = XmlReader.Create(stringReader, settings))
            {
                return Trigger.Create(reader);
            }
        }

        /// <summary>
        /// Saves the trigger as a string with the specified version.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <param name="versionString">The versionString.</param>
        /// <returns></returns>
        public static string Save(Trigger trigger, string versionString)
        {
            System.Text.StringBuilder xml = new System.Text.StringBuilder();
            using (XmlWriter writer = Obnevio.Serialization.XmlUtility.CreateXmlWriter(xml, true))
            {
                // This sets Version on the caller's trigger object itself, not on a copy.
                trigger.Version = versionString;
                trigger.WriteXml(writer);
            }

            return xml.ToString();
        }

        /// <summary>
        /// Creates the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        public static Trigger Create(XmlReader reader)
        {
            Trigger trigger = null;
            // A fresh reader starts at None and is advanced to the first Trigger element. A reader
            // already positioned elsewhere is not moved.
            if (reader.NodeType == XmlNodeType.None)
            {
                reader.ReadToFollowing(TriggerXmlElement);
            }
            if (reader.Name == TriggerXmlElement)
            {
                // A missing Type attribute falls back to None, which creates no trigger.
                TriggerType type = (TriggerType)Obnevio.Serialization.XmlUtility.GetAttributeAsEnum<TriggerType>(reader, TriggerTypeAttribute, TriggerType.None);

                switch (type)
                {
                    case TriggerType.RunOnce:
                        trigger = new RunOnceTrigger();
                        break;
                    case TriggerType.RunDaily:
                        trigger = new DailyTrigger();
                        break;
                    case TriggerType.RunWeekly:
                        trigger = new WeeklyTrigger();
                        break;
                    case TriggerType.RunMonthly:
                    // Both monthly kinds share one class, so the type read from XML is stored to
                    // keep RunMonthlyDOW distinct from RunMonthly.
                    case TriggerType.RunMonthlyDOW:
                        trigger = new MonthlyTrigger();
                        trigger.type = type;
                        break;
                    // For None or any unlisted type, null is returned and the reader stays on the
                    // start element.
                    default:
                        break;
                }

                if (trigger != null)
                {
                    trigger.ReadXml(reader);
                }
            }

            return trigger;
        }

        /// <summary>
        /// Saves the specified trigger.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <param name="writer">The writer.</param>
        public static void Save(Trigger trigger, XmlWriter writer)
        {
            if (trigger == null)
            {
                // A null trigger is written as an empty Trigger element with no Type attribute.
                // Create reads that back as null.
                writer.WriteElementString(TriggerXmlElement, string.Empty);
                return;
            }

            trigger.WriteXml(writer);
        }

        /// <summary>
        /// Called when [read XML attributes].
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected virtual void OnReadXmlAttributes(XmlReader reader)
        {
            // Missing attributes fall back to the field defaults: enabled, kill at end, and
            // interval and duration of -1 (unset).
            this.disabled = Obnevio.Serialization.XmlUtility.GetAttributeAsBoolean(reader, "Disabled", false);
            this.killProcessAtEnd = Obnevio.Serialization.XmlUtility.GetAttributeAsBoolean(reader, "KillAtEnd", true);
            this.interval = Obnevio.Serialization.XmlUtility.GetAttributeAsInt32(reader, "Interval", -1);
            this.duration = Obnevio.Serialization.XmlUtility.GetAttributeAsInt32(reader, "Duration", -1);
        }

        /// <summary>
        /// Called to read additional xml, to be overridden by concrete classes.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected virtual void OnReadXmlElements(XmlReader reader)
        {
        }

        /// <summary>
        /// Called to write attributes in additional xml, to be overridden by concrete classes.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected virtual void OnWriteXmlAttributes(XmlWriter writer)
        {
            // Create dispatches on this enum name. Renaming a TriggerType member breaks loading
            // XML that was saved earlier.
            writer.WriteAttributeString(TriggerTypeAttribute, type.ToString());
            Serialization.XmlUtility.WriteAttributeString(writer, "Disabled", this.disabled);
            Serialization.XmlUtility.WriteAttributeString(writer, "KillAtEnd", this.killProcessAtEnd);
            Serialization.XmlUtility.WriteAttributeString(writer, "Interval", this.interval);
            Serialization.XmlUtility.WriteAttributeString(writer, "Duration", this.duration);
        }

        /// <summary>
        /// Called to write additional xml, to be overridden by concrete classes.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected virtual void OnWriteXmlElements(XmlWriter writer)
        {
        }

        /// <summary>
        /// Sets the type of the trigger.
        /// </summary>
        /// <param name="type">The type.</param>
        public virtual void SetTriggerType(TriggerType type)
        {
            // Changes only the stored type, not the concrete class. The new value is what gets
            // written to the Type attribute and used on reload.
            this.type = type;
        }
    }
}
