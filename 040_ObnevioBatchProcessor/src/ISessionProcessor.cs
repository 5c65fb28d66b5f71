using System;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Wraps Session functions in InvokeRequired calls.
/// </summary>
public interface ISessionProcessor
{
    /// <summary>
    /// Swaps the session that every other member acts on. IsProcessing, IsStoring, CanResume and
    /// CurrentScanDocument describe the current session's state, so check them before switching;
    /// otherwise work in progress on the old session is left behind.
    /// </summary>
    bool ChangeSession( ISession newSession );

    /// <summary>
    /// While set, progress is not shown on the status bar.
    /// </summary>
    bool IgnoreProgressEvents { get; set; }

    /// <summary>
    /// The folder the session's scanned and stored files go to.
    /// </summary>
    string SessionOutputDirectory { get; }

    /// <summary>
    /// Whether the session's engine is scanning.
    /// </summary>
    bool IsScanning { get; }

    /// <summary>
    /// The engine adapter the processor drives.
    /// </summary>
    ISessionAdapter SessionAdapter { get; set; }

    /// <summary>
    /// Creates a new document with an initial Id and masterxml.
    /// </summary>
    /// <param name="documentXml">Master xml to represent the document</param>
    /// <returns></returns>
    Document CreateDocument( string documentXml );

    /// <summary>
    /// Completes the current document and postprocesses it.
    /// </summary>
    void CompleteDocument( string documentXml );

    /// <summary>
    /// Creates the page with an initial Id and representation.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="pageXml"></param>
    /// <returns></returns>
    Page CreatePage( Document document, string pageXml );

    Page CreatePage( Document document, string pageXml, bool recordPage );

    /// <summary>
    /// Changes the engine being used by the session.
    /// </summary>
    /// <param name="engineType"></param>
    void ChangeEngine( Type engineType );

    /// <summary>
    /// Starts process the configuration
    /// </summary>
    /// <remarks>If document processing is inactivated, any documents completed will be sent to
    /// storage at this time.</remarks>
    void StartProcessing();

    /// <summary>
    /// Stops processing the documents.
    /// </summary>
    void StopProcessing();
    
    /// <summary>
    /// Stops all processing and storing operations.
    /// </summary>
    void CancelProcessing();

    /// <summary>
    /// Test processes during document design time.
    /// </summary>
    /// <param name="imageFile">Image to test.</param>
    /// <param name="processesXml">Sequential process collection to test.</param>
    /// <returns>Returns a copy of the input page with results for each process.</returns>
    Page TestProcesses( string processesXml, string imageFile );

    /// <summary>
    /// Runs the processes on a sample page made of the image with its OCR text and word locations.
    /// </summary>
    Page TestProcesses( string processesXml, string imageFile, string textFile, string locFile, int parentImageId );

    /// <summary>
    /// Runs the processes on a document made of the electronic file.
    /// </summary>
    IDocument TestEDocProcess( string processesXml, string edocFile );

    /// <summary>
    /// Go to scanning and get a single page only, but keep in a background until a new document gets
    /// those pages, then reinsert them at the position stored in the page.
    /// </summary>
    /// <returns></returns>
    Page ScanInsertPage( int pageNumber );

    /// <summary>
    /// Loads in all the recovered documents
    /// </summary>
    void LoadRecoveredDocuments();

    /// <summary>
    /// Gets a single page for the current document.
    /// </summary>
    Page ScanSinglePage();

    /// <summary>
    /// Rescans a page from the document
    /// </summary>
    /// <param name="parentDocument"></param>
    /// <param name="page">Page to rescan.</param>
    void RescanPage( Document parentDocument, Page page );

    /// <summary>
    /// Sent from the ScanProcesses.exe to indicate the server should
    /// process a page that was scanned.
    /// </summary>
    /// <param name="pageXml">Xml of the page containing final scanned data.</param>
    void ProcessScannedPage( string pageXml );

    /// <summary>
    /// Processes the disk image that is represented in a scanned file.
    /// </summary>
    /// <param name="imageFile">Location of scanned image.</param>
    void ProcessScannedImage( ISessionItem target, string imageFile );

    /// <summary>
    /// Processes a page already in an unidentified documents class
    /// </summary>
    void ProcessUnidentifiedPage( string pageXml );

    /// <summary>
    /// Represents statistics for scanning
    /// </summary>
    ScanningStats ScanningStats { get; }

    /// <summary>
    /// Represents statistics for storing
    /// </summary>
    StoringStats StoringStats { get; }

    /// <summary>
    /// Sent to the service and the UI to indicate the document is starting to be stored.
    /// </summary>
    /// <param name="documentName">The document being stored.</param>
    /// <param name="documentPageCount">The number of the pages in that document.</param>
    void StartedStoringDocument( string documentName, int documentPageCount );

    /// <summary>
    /// Sent to the service and the UI to indicate the document is finished being stored.
    /// </summary>
    void DoneStoringDocument( string documentName );

    /// <summary>
    /// Sent to the service and the UI to indicate one page of the document is stored.
    /// </summary>
    void StoredPage( string documentName, int pageNumber );

    /// <summary>
    /// Storage manager behind this processor. Storing progress reaches listeners through
    /// StartedStoringDocument, StoredPage and DoneStoringDocument, and all three carry the document
    /// name, so calls for one document are matched by that name. For a 3-page document the sequence
    /// is StartedStoringDocument(name, 3), StoredPage once per page, then
    /// DoneStoringDocument(name).
    /// </summary>
    StorageManager StorageManager { get; }

    /// <summary>
    /// Document currently receiving scanned pages, or null when none is open. ScanSinglePage adds
    /// to this document, and CanResume with ResumeScanning continue it after a cancel or a stop in
    /// mid-document, so clearing it ends any chance to resume. Settable, so callers can attach a
    /// document before scanning starts.
    /// </summary>
    Document? CurrentScanDocument { get; set; }

    // Cleans up a document or class
    bool CleanupItem( ISessionItem item );

    bool CleanupItem( ISessionItem item, DeleteItemOptions options );

    /// <summary>
    /// Whether the scanning can be resumed or not.
    /// </summary>
    /// <remarks>
    /// If we canceled out of scanning and there are still pages, we can resume.
    /// Or if we stopped processing in the middle of a document.
    /// </remarks>
    bool CanResume { get; }

    /// <summary>
    /// Gets if we resumed our last scanning action.
    /// </summary>
    bool IsResumeScanning { get; }

    /// <summary>
    /// Resumes scanning for additional pages for the current document or page.
    /// </summary>
    void ResumeScanning();

    /// <summary>
    /// Stores an item to the configured repository.
    /// </summary>
    /// <param name="item">Current item being stored.</param>
    /// <returns></returns>
    bool StoreItem( IRevisionItem item );

    /// <summary>
    /// Starts a representable progress operation
    /// </summary>
    /// <param name="itemName">Current item being progressed</param>
    /// <param name="minimum">Minimum item value</param>
    /// <param name="maximum">Maximum item value</param>
    /// <param name="step">Step value</param>
    void StartProgress( string itemName, int minimum, int maximum, int step );

    /// <summary>
    /// Updates a representable progress operation.
    /// </summary>
    /// <param name="itemName">Current item being progressed</param>
    /// <param name="progress">Current item progress</param>
    void UpdateProgress( string itemName, int progress );

    /// <summary>
    /// Stops a representable progress operation
    /// </summary>
    /// <param name="itemName">Current item being progressed</param>
    void CompleteProgress( string itemName );

    /// <summary>
    /// Called when the service has started processing.
    /// </summary>
    void OnProcessingStarted();

    /// <summary>
    /// Called when the session has stopped processing because of an item being completed.
    /// </summary>
    void OnProcessingStopped();

    /// <summary>
    /// Gets if we are currently storing any items.
    /// </summary>
    bool IsStoring { get; }

    /// <summary>
    /// Gets if we are currently processing any items.
    /// </summary>
    bool IsProcessing { get; }

    /// <summary>
    /// Returns the Session Proc ID
    /// </summary>
    /// <remarks>
    /// Used for testing only
    /// </remarks>
    string SessionProgID { get; }
}
