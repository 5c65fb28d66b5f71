// Stand-in for the native capture engine (not the product's code): the processing session. It
// takes the pages the engine "scans", passes them through the session's processes unchanged, and
// groups them into documents of the first document class (EndPage pages each; all pages in one
// document when EndPage is 0), raising the session events the Batch Processor listens to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using SelsaTo;

namespace CaptureEngine
{
    [ComVisible(true)]
    [Guid("6A1C2F0E-3B7D-4E51-9C2A-0F4D8E7B1A12")]
    [ProgId("BPContainerClient91.BPSession")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ProcessingSession : ConnectionPointContainer, IBPSession
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        string documentClass = String.Empty;
        int documentLength;
        bool stopRequested;
        List<string> pendingPages;

        public ProcessingSession()
            : base(typeof(_IBPSessionEvents), typeof(_IBPProcessExEvents))
        {
        }

        public IBPEngineEx Engine { get; set; }

        /// <summary>Gets whether pages of a stopped run are still waiting.</summary>
        public bool CanResume
        {
            get { return pendingPages != null && pendingPages.Count > 0; }
        }

        /// <summary>Reads the first document class (name and pages per document) of the published session.</summary>
        public void LoadFromXML(string bstrSessionXML)
        {
            documentClass = String.Empty;
            documentLength = 0;
            if (String.IsNullOrEmpty(bstrSessionXML))
                return;
            using (XmlReader reader = XmlReader.Create(new StringReader(bstrSessionXML)))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "DocumentClass" && reader.GetAttribute("Name") != null)
                    {
                        documentClass = reader.GetAttribute("Name");
                        int.TryParse(reader.GetAttribute("EndPage"), out documentLength);
                        break;
                    }
                }
            }
        }

        public void BeginProcessing()
        {
            stopRequested = false;
            FileImportEngine engine = Engine as FileImportEngine;
            pendingPages = engine != null ? engine.ScanPages() : new List<string>();
            RunInBackground();
        }

        public void ResumeProcessing()
        {
            stopRequested = false;
            RunInBackground();
        }

        /// <summary>Like the engine, processing goes on after the call returns; the events report it.</summary>
        void RunInBackground()
        {
            System.Threading.Thread worker = new System.Threading.Thread(Run);
            worker.IsBackground = true;
            worker.Name = "Capture session";
            worker.Start();
        }

        public void StopProcessing()
        {
            stopRequested = true;
        }

        public void Cancel()
        {
            stopRequested = true;
            pendingPages = null;
        }

        void Run()
        {
            Raise<_IBPSessionEvents>(sink => sink.ProcessingStarted());
            if (Engine != null)
                Engine.StartEngine();
            string documentXml = null;
            int pagesInDocument = 0;
            while (pendingPages != null && pendingPages.Count > 0 && !stopRequested)
            {
                string pageXml = pendingPages[0];
                pendingPages.RemoveAt(0);
                if (documentXml == null)
                {
                    documentXml = String.Format("<Document DocumentClass=\"{0}\" />", System.Security.SecurityElement.Escape(documentClass));
                    string begin = documentXml;
                    Raise<_IBPSessionEvents>(sink => sink.BeginDocument(begin));
                }
                string processed = ProcessPage(null, pageXml);
                Raise<_IBPSessionEvents>(sink => sink.PageProcessed(processed));
                pagesInDocument++;
                if (documentLength > 0 && pagesInDocument >= documentLength)
                {
                    string end = documentXml;
                    Raise<_IBPSessionEvents>(sink => sink.EndDocument(end));
                    documentXml = null;
                    pagesInDocument = 0;
                }
            }
            if (documentXml != null && !stopRequested)
            {
                string end = documentXml;
                Raise<_IBPSessionEvents>(sink => sink.EndDocument(end));
            }
            if (Engine != null)
                Engine.StopEngine();
            Raise<_IBPSessionEvents>(sink => sink.ProcessingStopped());
        }

        /// <summary>
        /// Runs the processes on a page. The stand-in has no image processing: each process is
        /// announced as started and ended, and the page comes back as it went in.
        /// </summary>
        public string ProcessPage(string bstrProcessesXML, string bstrPageXML)
        {
            foreach (string process in ProcessNames(bstrProcessesXML))
            {
                Raise<_IBPProcessExEvents>(sink => sink.OnProcessStarted(process));
                Raise<_IBPProcessExEvents>(sink => sink.OnProcessEnded(process));
            }
            return bstrPageXML;
        }

        static IEnumerable<string> ProcessNames(string processesXml)
        {
            List<string> names = new List<string>();
            if (String.IsNullOrEmpty(processesXml))
                return names;
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(processesXml)))
                    while (reader.Read())
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "Process")
                            names.Add(reader.GetAttribute("Name") ?? reader.GetAttribute("ProgID") ?? "Process");
            }
            catch (XmlException)
            {
            }
            return names;
        }

        public object get_Properties(string Name)
        {
            object value;
            return properties.TryGetValue(Name, out value) ? value : null;
        }

        public void set_Properties(string Name, object pVal)
        {
            properties[Name] = pVal;
        }
    }
}
