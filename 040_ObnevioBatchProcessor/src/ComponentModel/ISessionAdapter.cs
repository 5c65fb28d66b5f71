/*
 * Adapts a processing engine through string-based calls: sessions, documents and pages pass in as
 * XML text. The adapter is IDisposable, so its owner must dispose it.
 */
using System;
using System.Collections.ObjectModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Adapts the processing session engine.
    /// </summary>
    public interface ISessionAdapter : IDisposable
    {
        string SessionProgID { get; set; }

        bool CanResume { get; }

        void CancelProcessing();

        void ResumeProcessing(string sessionXml);

        void StartProcessing(string sessionXml);

        void StopProcessing();

        object GetProperty(string propertyName);

        void SetProperty(string propertyName, object propertyValue);

        /// <summary>
        /// Returned read-only, so callers cannot alter the name list.
        /// </summary>
        ReadOnlyCollection<string> GetPropertyNames();

        string ProcessDocument(string processesXML, string docXML);

        string ProcessPage(string processesXML, string pageXml);

        /// <summary>
        /// Returns a bool and hands back the identified page XML through the out parameter.
        /// </summary>
        bool IdentifyPage(string documentClass, string pageXml, out string identifiedPageXml);

        bool IdentifyDocument(string documentClass, string documentXml, out string identifiedDocumentXml);

        string RunPreProcesses(string pageXml);

        /// <summary>
        /// Unlike RunPreProcesses, which takes only the page XML, the image and post-process runs
        /// also take the document class name and page number.
        /// </summary>
        string RunImageProcesses(string documentClassName, string pageXml, int pageNumber);

        string RunPostProcesses(string documentClassName, string pageXml, int pageNumber);

        bool IsEndOfDocument(string documentClassName, string pageXml, int pageNumber);

        bool LoadSession(string sessionXml);

        bool IsSessionLoaded { get; }
    }
}
