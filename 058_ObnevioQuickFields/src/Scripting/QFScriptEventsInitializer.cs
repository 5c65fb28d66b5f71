/*
 * Supplies two sets of script events. The default events come from the factory passed to the
 * constructor. The custom events are loaded from an Events.xml file under the user's application
 * data folder. Each set is built on first access to its property and then cached on the instance.
 * The file path and both creation methods are virtual, so a subclass can change where either set
 * comes from.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Obnevio.Project.Script;

namespace Obnevio.QuickFields.Scripting
{
    public class QFScriptEventsInitializer
    {
        public QFScriptEventsInitializer(ScriptEventFactory defaultFactory)
        {
            this.defaultEventFactory = defaultFactory;
        }

        private QFScriptEvent[] defaultEvents = null;
        private QFScriptEvent[] customEvents = null;
        private ScriptEventFactory defaultEventFactory;

        /// <summary>
        /// Built once on first access. A null result from CreateDefaultEvents is not cached, so it
        /// would be retried on the next access.
        /// </summary>
        public QFScriptEvent[] DefaultEvents
        {
            get
            {
                if (this.defaultEvents == null)
                    this.defaultEvents = CreateDefaultEvents();
                return this.defaultEvents;
            }
        }

        public QFScriptEvent[] CustomEvents
        {
            get
            {
                if (this.customEvents == null)
                    this.customEvents = CreateCustomEvents();
                return this.customEvents;
            }
        }

        protected virtual string CustomEventsFilePath
        {
            get
            {
                return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Obnevio/Quick Fields/Scripts/Events.xml");
            }
        }

        protected virtual QFScriptEvent[] CreateDefaultEvents()
        {
            return defaultEventFactory.CreateEvents();
        }

        /// <summary>
        /// A missing file gives an empty array rather than null.
        /// </summary>
        protected virtual QFScriptEvent[] CreateCustomEvents()
        {
            List<QFScriptEvent> events = new List<QFScriptEvent>();

            if (File.Exists(CustomEventsFilePath))
            {
                try
                {
                    using (XmlTextReader reader = new XmlTextReader(CustomEventsFilePath))
                    {
                        // With no resolver, external resources such as DTDs referenced by the file
                        // are not fetched.
                        reader.XmlResolver = null;
                        // Whitespace between elements is not returned as nodes, so reads go
                        // straight from element to element.
                        reader.WhitespaceHandling = WhitespaceHandling.None;

                        // start at <ScriptEvents> element
                        reader.ReadToFollowing("ScriptEvents");
                        // An empty ScriptEvents element yields no events.
                        if (!reader.IsEmptyElement)
                        {
                            reader.ReadStartElement("ScriptEvents");

                            // Each ScriptEvent wrapper is unwrapped here because
                            // QFScriptEvent.ReadXml reads only the inner elements.
                            while (reader.IsStartElement("ScriptEvent"))
                            {
                                QFScriptEvent scriptEvent = new QFScriptEvent();

                                reader.ReadStartElement("ScriptEvent");
                                scriptEvent.ReadXml(reader);
                                reader.ReadEndElement();

                                // add to list
                                events.Add(scriptEvent);
                            }

                            reader.ReadEndElement(); // ScriptEvents
                        }
                        else
                        {
                            // just read it
                            reader.Read();
                        }
                    }
                }
                catch { }
            }

            // Any read error is swallowed by the catch above; events parsed before the error are
            // still returned.
            return events.ToArray();
        }
    }
}
