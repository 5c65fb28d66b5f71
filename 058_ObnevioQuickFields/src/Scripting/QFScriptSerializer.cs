/*
 * Reads and writes the session XML for one script project: a Scripting root holding a Project
 * element with Reference entries, then nested Folder and Document elements, then a CurrentDocument
 * key. SaveSessionScripts and WriteFolderToXml write that layout depth-first. LoadSessionScripts
 * and ReadFolderFromXml walk it in the same order with a forward-only reader, creating each item
 * through the processor and filling the caller's expanded-state dictionary and open-document list.
 * XmlHasScripts makes a light pass over the same layout and builds nothing. Because the reader
 * only moves forward, every element must be consumed in the exact order it was written.
 */
using System;
using System.IO;
using System.Xml;
using Obnevio.BatchProcessor;
using System.Collections.Generic;
using System.Text;
using Obnevio.Project;
using System.Windows.Forms;
using System.Reflection;
using Obnevio.QuickFields.Scripting;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.Project.Script;
using Obnevio.Project.Script.UI;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;

namespace Obnevio.QuickFields.Scripting
{
    internal static class QFScriptSerializer
    {
        /// <summary>
        /// Checks whether or not the XML contains scripts
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        internal static bool XmlHasScripts(string xml)
        {
            // A null or empty session string is treated as holding no scripts.
            if (string.IsNullOrEmpty(xml))
            {
                return false;
            }

            // Any parse failure, including elements in an unexpected order, is caught below and
            // reported as false instead of an exception.
            try
            {
                using (StringReader stringReader = new StringReader(xml))
                using (XmlTextReader reader = new XmlTextReader(stringReader))
                {
                    // With no resolver, the reader does not fetch external entities or DTDs named
                    // in the XML.
                    reader.XmlResolver = null;
                    // ReadStartElement throws when the root is not Scripting or the next element
                    // is not Project, and the catch turns that into false.
                    reader.ReadStartElement("Scripting");
                    reader.ReadStartElement("Project");
                    // References are read only to move past them. Each must hold FullName and then
                    // Path, in that order.
                    while (reader.IsStartElement("Reference"))
                    {
                        reader.ReadStartElement("Reference");
                        reader.ReadElementString("FullName");
                        reader.ReadElementString("Path");
                        reader.ReadEndElement();
                    }
                    // After the references the reader sits on the first Folder or Document of the
                    // root folder.
                    return FolderHasScripts(reader);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The reader must be positioned on the Scripting start tag. expandedStates and
        /// openDocuments may be null; they are filled only when given.
        /// </summary>
        internal static void LoadSessionScripts(XmlReader reader, IScriptProcessor processor, Dictionary<string, bool> expandedStates, List<string> openDocuments)
        {
            reader.ReadStartElement("Scripting");

            // Project properties
            string projectName = reader.GetAttribute("Name");
            // These attributes are read from the node the reader now sits on, which is the Project
            // start tag when nothing lies between it and Scripting.
            string projectKey = reader.GetAttribute("Key");
            // A missing Expanded attribute means true, the same default the save side uses.
            bool projectExpanded = XmlUtility.GetAttributeAsBoolean(reader, "Expanded", true);

            QFScriptProject project = null;
            IScriptProjectDesigner projectDesigner = null;

            // If the project cannot be created, the error is shown and loading goes on with
            // project and projectDesigner left null.
            try
            {
                project = new QFScriptProject(projectName, projectKey);
                processor.AddItem(null, project, -1);
                if (expandedStates != null)
                {
                    expandedStates[project.Key] = projectExpanded;
                }
                projectDesigner = new QFScriptProjectDesigner();
                projectDesigner.InitializeDesigner(project);
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(string.Format(Resources.Scripting_FailedToAddProject, projectName), ex, false);
            }

            // The Project tag is consumed whether or not the project was created, so the reader
            // stays in step with the XML.
            reader.ReadStartElement("Project");

            // Each reference is read in full before the try block, so a failure while creating it
            // cannot leave the reader partway through the element.
            while (reader.IsStartElement("Reference"))
            {
                string key = reader.GetAttribute("Key");
                reader.ReadStartElement("Reference");
                string fullName = reader.ReadElementString("FullName");
                string path = reader.ReadElementString("Path");
                reader.ReadEndElement();

                try
                {
                    // Without a project, references are still read from the XML but are not added.
                    if (project != null)
                    {
                        // Older .NET assemblies are mapped to the version that we support
                        bool upgraded = false;
                        // Older framework full names are rewritten to their 4.0 names. The
                        // upgraded flag then forces the resolved location to replace the saved
                        // path.
                        if (fullName.Equals("System, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fullName = "System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
                            upgraded = true;
                        }

                        if (fullName.Equals("System.Core, Version=3.5.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fullName = "System.Core, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
                            upgraded = true;
                        }

                        // Resolution by full name is tried first, and the saved path is used only
                        // when that returns null.
                        IScriptReference reference = project.ReferencesFolder.CreateReference(fullName, key);
                        if (reference == null)
                        {
                            reference = project.ReferencesFolder.CreateReferenceByPath(path);
                        }

                        if (reference != null)
                        {
                            string location = GetAssemblyLocation(fullName);
                            // Example: a System 2.0 entry becomes System 4.0, GetAssemblyLocation
                            // loads it, and its location replaces the old path. An unlisted
                            // assembly gets an empty location and keeps its saved path.
                            if (string.IsNullOrEmpty(location) && !upgraded)
                            {
                                reference.Path = path;
                            }
                            else
                            {
                                reference.Path = location;
                            }
                            processor.AddItem(project.ReferencesFolder, reference, -1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are reported one reference at a time, and the loop moves on to the
                    // next Reference.
                    BaseProject.ShowErrorMessage(string.Format(Resources.Scripting_FailedToAddReference, fullName), ex, false);
                }
            }

            // Read all scripts in from the XML
            ReadFolderFromXml(reader, processor, project, projectDesigner, expandedStates, openDocuments);

            // The folder tree must end exactly at the Project end tag for this call to succeed.
            reader.ReadEndElement(); // </Project>

            // Set the current document
            if (reader.IsStartElement("CurrentDocument"))
            {
                // An empty CurrentDocument element means no document was current when saved, so
                // Read only steps past it.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    string currentDocumentKey = reader.ReadElementString("CurrentDocument");
                    // The current document is set only when the script manager and both of its
                    // managers exist. Any failure here, such as an unknown key or an item that is
                    // not a document, is swallowed.
                    try
                    {
                        if (ScriptManager.Exists && ScriptManager.Instance.ProjectManager != null && ScriptManager.Instance.DocumentManager != null)
                        {
                            IScriptDocument doc = (IScriptDocument)ScriptManager.Instance.FindItem(currentDocumentKey);
                            ScriptManager.Instance.DocumentManager.CurrentDocument = doc;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            reader.ReadEndElement(); // </Scripting>
        }

        /// <summary>
        /// Returns a file path only for four fixed full names. The two QuickFields assemblies are
        /// looked for beside the entry assembly, and System and System.Core 4.0 are loaded to ask
        /// for their location. Every other name gives an empty string.
        /// </summary>
        private static string GetAssemblyLocation(string assembly)
        {
            if (assembly.Equals("Obnevio.QuickFields.Scripting, Version=8.1.0.0, Culture=neutral, PublicKeyToken=null", StringComparison.InvariantCultureIgnoreCase))
            {
                return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Obnevio.QuickFields.Scripting.dll");
            }

            if (assembly.Equals("Obnevio.QuickFields.ScriptModel, Version=8.1.0.0, Culture=neutral, PublicKeyToken=null", StringComparison.InvariantCultureIgnoreCase))
            {
                return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Obnevio.QuickFields.ScriptModel.dll");
            }

            if (assembly.Equals("System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", StringComparison.InvariantCultureIgnoreCase) || assembly.Equals("System.Core, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", StringComparison.InvariantCultureIgnoreCase))
            {
                // Assembly.Load throws when the assembly cannot be found, and that exception
                // reaches the caller's per-reference catch.
                Assembly netAssembly = System.Reflection.Assembly.Load(assembly);
                if (netAssembly != null)
                {
                    return netAssembly.Location;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Writes the layout that LoadSessionScripts reads. An expanded state that is not recorded
        /// is written as true, the same default the loader uses. Any exception ends the write and
        /// is passed on to the caller.
        /// </summary>
        internal static void SaveSessionScripts(XmlWriter writer, IScriptProject project, Dictionary<string, bool> expandedStates, List<string> openDocuments)
        {
            try
            {
                writer.WriteStartElement("Scripting");

                // Project properties
                writer.WriteStartElement("Project");
                writer.WriteAttributeString("Name", project.Name);
                writer.WriteAttributeString("Key", project.Key);
                // A project key with no recorded state is written as expanded.
                bool projectExpanded = expandedStates != null && expandedStates.ContainsKey(project.Key) ? expandedStates[project.Key] : true;
                XmlUtility.WriteAttributeString(writer, "Expanded", projectExpanded);

                // All references that exist in the project
                foreach (IScriptReference reference in project.ReferencesFolder.References)
                {
                    // The loader reads the Key attribute but not Name; FullName and Path must stay
                    // in this order because it reads them by position.
                    writer.WriteStartElement("Reference");
                    writer.WriteAttributeString("Name", reference.Name);
                    writer.WriteAttributeString("Key", reference.Key);
                    writer.WriteElementString("FullName", reference.FullName);
                    writer.WriteElementString("Path", reference.Path);
                    writer.WriteEndElement();
                }

                // Starting with the root scripts folder recursively save all scripts out to the XML
                WriteFolderToXml(writer, project, expandedStates, openDocuments);

                writer.WriteEndElement(); // </Project>

                // When there is no current document an empty string is written. The loader handles
                // both an empty element and an empty key.
                writer.WriteElementString("CurrentDocument", ScriptManager.Exists && ScriptManager.Instance.DocumentManager != null && ScriptManager.Instance.DocumentManager.CurrentDocument != null ? ScriptManager.Instance.DocumentManager.CurrentDocument.Key : string.Empty);

                writer.WriteEndElement(); // </Scripting>
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// At each level every Folder must come before any Document, because the Folder loop stops
        /// at the first non-Folder element and the Document loop then takes the rest. Nested
        /// folders are read by recursion with the new folder as parent.
        /// </summary>
        private static void ReadFolderFromXml(XmlReader reader, IScriptProcessor processor, IScriptFolder folder, IScriptProjectDesigner designer, Dictionary<string, bool> expandedStates, List<string> openDocuments)
        {
            while (reader.IsStartElement("Folder"))
            {
                string name = reader.GetAttribute("Name");
                string key = reader.GetAttribute("Key");
                bool expanded = XmlUtility.GetAttributeAsBoolean(reader, "Expanded", true);
                bool enabled = XmlUtility.GetAttributeAsBoolean(reader, "Enabled", true);
                string defaultEventId = reader.GetAttribute("DefaultEventId");

                // The folder object is built from its attributes before the reader moves, because
                // those attributes are lost once the start tag is consumed.
                ScriptFolder f = new QFScriptFolder(name, defaultEventId, key);

                // A self-closing Folder has no children, so after adding it Read only steps past
                // the tag.
                if (reader.IsEmptyElement)
                {
                    try
                    {
                        processor.AddItem(folder, f, -1);
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(string.Format(Resources.Scripting_FailedToAddFolder, name), ex, false);
                    }
                    reader.Read();
                }
                else
                {
                    // The start tag is consumed before AddItem, so the reader is already at the
                    // children even when adding the folder fails.
                    reader.ReadStartElement("Folder");

                    try
                    {
                        processor.AddItem(folder, f, -1);
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(string.Format(Resources.Scripting_FailedToAddFolder, name), ex, false);
                    }

                    // Children are loaded under f even if adding f itself failed above.
                    ReadFolderFromXml(reader, processor, f, designer, expandedStates, openDocuments);
                    reader.ReadEndElement();
                }

                // The enabled state is applied only after all of the folder's children are loaded.
                if (enabled)
                {
                    processor.EnableItem(f);
                }
                else
                {
                    processor.DisableItem(f);
                }

                if (expandedStates != null)
                {
                    // States are keyed by folder key, so a repeated key keeps the last value read.
                    expandedStates[f.Key] = expanded;
                }
            }

            // Document attributes are read before the start tag is consumed. The child elements
            // must then come in the order RemoteId, Type, ImportExport, Code.
            while (reader.IsStartElement("Document"))
            {
                string name = reader.GetAttribute("Name");
                string key = reader.GetAttribute("Key");
                bool enabled = XmlUtility.GetAttributeAsBoolean(reader, "Enabled", true);
                bool open = XmlUtility.GetAttributeAsBoolean(reader, "Open", false);

                reader.ReadStartElement("Document");

                int remoteId = 0;
                // RemoteId is optional and defaults to 0 when absent.
                if (reader.Name == "RemoteId")
                {
                    remoteId = reader.ReadElementContentAsInt();
                }

                string type = reader.ReadElementString("Type");
                // ImportExport is read only to move past it; its value is not used here.
                reader.ReadElementString("ImportExport");

                // A FilePath attribute on Code makes the script text come from that file.
                // Otherwise Code holds compressed base64 UTF-8 bytes, the form WriteFolderToXml
                // writes.
                string codePath = reader.GetAttribute("FilePath");
                string code;

                if (string.IsNullOrEmpty(codePath))
                {
                    byte[] data = XmlUtility.ReadCompressedBase64(reader, "Code");
                    code = System.Text.Encoding.UTF8.GetString(data);
                }
                else
                {
                    using (StreamReader sr = new StreamReader(codePath))
                    {
                        code = sr.ReadToEnd();
                    }
                    // Skip steps over the whole Code element, whatever it holds.
                    reader.Skip(); // <Code>...</Code>
                }

                // The whole Document element is consumed before the script is built, so a failure
                // below cannot leave the reader out of step.
                reader.ReadEndElement(); // </Document>

                QFScript script = null;

                try
                {
                    // The saved assembly-qualified type name selects a template, and the
                    // designer's default template is used when none matches.
                    Type scriptType = TypeGetter.GetType(type);
                    ScriptTemplate template = designer.GetTemplate(scriptType);
                    if (template == null) template = designer.DefaultTemplate;
                    DocumentCreationOptions options = new DocumentCreationOptions(template, folder, name, code, false, false, false, key);
                    script = ScriptDocumentManagerHelper.CreateNew(processor, options) as QFScript;
                    script.RemoteId = remoteId;


                    // Open documents are passed back to the caller by key so they can be reopened.
                    if (openDocuments != null && open)
                    {
                        openDocuments.Add(script.Key);
                    }
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(string.Format(Resources.Scripting_FailedToAddScript, name), ex, false);
                }

                // The enabled or disabled state is applied after the script has been created and
                // added.
                if (enabled)
                {
                    processor.EnableItem(script);
                }
                else
                {
                    processor.DisableItem(script);
                }
            }
        }

        /// <summary>
        /// Writes subfolders first, each one recursively, then the documents, which is the order
        /// ReadFolderFromXml expects. Only QFScript documents are written.
        /// </summary>
        private static void WriteFolderToXml(XmlWriter writer, IScriptFolder folder, Dictionary<string, bool> expandedStates, List<string> openDocuments)
        {
            foreach (IScriptFolder f in folder.Folders)
            {
                writer.WriteStartElement("Folder");
                writer.WriteAttributeString("Name", f.Name);
                writer.WriteAttributeString("Key", f.Key);
                // A folder with no recorded state is written as expanded, matching the loader's
                // default.
                bool expanded = expandedStates != null && expandedStates.ContainsKey(f.Key) ? expandedStates[f.Key] : true;
                XmlUtility.WriteAttributeString(writer, "Expanded", expanded);
                XmlUtility.WriteAttributeString(writer, "Enabled", f.Enabled);
                // DefaultEventId is written only for QFScriptFolder, and the loader passes a
                // missing attribute on as null.
                if (f is QFScriptFolder)
                {
                    writer.WriteAttributeString("DefaultEventId", ((QFScriptFolder)f).DefaultEventId);
                }
                WriteFolderToXml(writer, f, expandedStates, openDocuments);
                writer.WriteEndElement();
            }

            foreach (IScriptDocument d in folder.Documents)
            {
                if (d is QFScript)
                {
                    writer.WriteStartElement("Document");

                    writer.WriteAttributeString("Name", d.Name);
                    writer.WriteAttributeString("Key", d.Key);
                    XmlUtility.WriteAttributeString(writer, "Enabled", d.Enabled);
                    // A document counts as open only when its key is in openDocuments; a null list
                    // means none are open.
                    bool open = openDocuments != null ? openDocuments.Contains(d.Key) : false;
                    XmlUtility.WriteAttributeString(writer, "Open", open);

                    // The two branches write the same layout except RemoteId: the stored id when
                    // remote publishing is on, and 0 otherwise.
                    if (BPManager.Instance != null && BPManager.Instance.IsRemotePublishing)
                    {
                        XmlUtility.WriteElementString(writer, "RemoteId", ((QFScript)d).RemoteId);
                        writer.WriteElementString("Type", d.GetType().AssemblyQualifiedName);
                        writer.WriteElementString("ImportExport", d.ExportPath);
                        // The code is turned into UTF-8 bytes and handed to XmlUtility, which is
                        // the reverse of ReadCompressedBase64 plus UTF-8 decoding on load.
                        byte[] data = System.Text.Encoding.UTF8.GetBytes(d.Code);
                        XmlUtility.WriteCompressedBase64(writer, data, "Code");

                        writer.WriteEndElement();
                    }
                    else
                    {
                        XmlUtility.WriteElementString(writer, "RemoteId", 0);
                        writer.WriteElementString("Type", d.GetType().AssemblyQualifiedName);
                        writer.WriteElementString("ImportExport", d.ExportPath);
                        byte[] data = System.Text.Encoding.UTF8.GetBytes(d.Code);
                        XmlUtility.WriteCompressedBase64(writer, data, "Code");

                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Searches depth-first and returns true at the first Document found at any depth. It
        /// returns at once without reading the rest, which is enough because the caller throws the
        /// reader away.
        /// </summary>
        private static bool FolderHasScripts(XmlReader reader)
        {
            while (reader.IsStartElement("Folder"))
            {
                // A non-empty folder is entered and searched recursively. If nothing is found
                // there, its end tag is consumed so the search can go on with the next sibling.
                if (!reader.IsEmptyElement)
                {
                    reader.ReadStartElement("Folder");
                    if (FolderHasScripts(reader))
                    {
                        return true;
                    }
                    reader.ReadEndElement();
                }
                else
                {
                    // A self-closing folder holds nothing, so Read only steps past it.
                    reader.Read();
                }
            }

            // This loop runs at most once, since its body returns at once; it acts as an if.
            while (reader.IsStartElement("Document"))
            {
                return true;
            }

            // Reached only when no folder at this level holds a document and no document sits
            // directly here.
            return false;
        }

    }
}
