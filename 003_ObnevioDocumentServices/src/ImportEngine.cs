using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Obnevio.RepositoryAccess;
using Obnevio.DocumentServices.Properties;
using System.Threading;

namespace Obnevio.DocumentServices {
    /// <summary>
    /// Represents an ImportEngine that imports briefcases to a Repository.
    /// </summary>
    /// <remarks>
    /// To use an ImportEngine instance, you must first create one using an 
    /// existing <see cref="Session"/> instance, and then set properties 
    /// <see cref="IgnoreErrorAndContinue"/>, <see cref="RootPath"/>, and 
    /// <see cref="VolumeName"/> prior to invoking either the 
    /// <see cref="Process(string)"/> or <see cref="Process(Stream)"/> 
    /// instance methods.  If properties are left unset, reasonable 
    /// defaults are assumed without any errors or warnings.
    /// <para />
    /// There are two instance methods that perform the import operation of 
    /// the ImportEngine: <see cref="Process(string)"/> and 
    /// <see cref="Process(Stream)"/>.  The first instance method takes 
    /// a file path as a string as an argument while the second instance 
    /// method takes a <see cref="Stream"/> as its argument.  In either 
    /// case, the argument supplied represents the location of ImportXml 
    /// data that complies with the <para/>
    /// <see href="../importxml_schema.html">ImportXml2 schema</see>.
    /// </remarks>
    public class ImportEngine : MarshalByRefObject {
        /// <summary>
        /// The default name of the content briefcase in the destination.
        /// </summary>
        /// <remarks>
        /// Under folder <see cref="RootPath"/>, a folder with the name 
        /// <c>Import Engine's Briefcase</c> will be created to store all the 
        /// content in the main briefcase.
        /// </remarks>
        const string BRIEFCASE_NAME = "Import Engine's Briefcase";

        /// <summary>
        /// Gets or sets the session.
        /// </summary>
        /// <value>The session.</value>
        public Session Session {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to ignore all errors 
        /// occurred in the <see cref="ImportEngine"/>'s <see cref="Session"/> 
        /// and continue.
        /// </summary>
        /// <value>If true all errors will be ignored and exceptions will 
        /// not be thrown in the <see cref="ImportEngine"/>'s session.</value>
        public bool IgnoreErrorAndContinue {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a string representing the Repository path that 
        /// corresponds to the root folder of the import location.
        /// </summary>
        /// <value>The root path.</value>
        /// <remarks>
        /// The import operation will import all objects to the folder and 
        /// the root folder for this import is the folder specified.
        /// If the RootPath is the root of a volume, the property 
        /// <see cref="VolumeName"/> is required.
        /// Default is the root of the repository. Thus, path property 
        /// RootPath must be specified with Volume property.
        /// <br />
        /// It needs to be a valid existing Obnevio Repository folder with 
        /// delete permission.
        /// </remarks>
        public string RootPath {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the Obnevio Volume to import
        /// </summary>
        /// <value>The volume.</value>
        /// <remarks>
        /// If the property VolumeName is set, then the root folder 
        /// of the import point <see cref="RootPath"/> must be the root folder
        /// of the volume.  Otherwise, the volume configuration tables will 
        /// not be imported.  
        /// <para />
        /// It needs to be the name of a valid mounted Obnevio Volume with 
        /// CheckIn permission. 
        /// Default is no volume.
        /// </remarks>
        public string VolumeName {
            get;
            set;
        }


        List<ImportEngineException> allExceptions = new List<ImportEngineException>();
        List<string> temporaryFiles = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportEngine"/> class.
        /// </summary>
        /// <param name="session">The session where engine operates.</param>
        public ImportEngine(Session session) {
            this.Session = session;
            this.RootPath = "\\";
        }
        
        /// <summary>
        /// Begins an asynchronous operation to import a file.
        /// </summary>
        /// <param name="filePath">The file path to the ImportXml file.</param>
        /// <returns>An asynchronous import task.</returns>
        public ImportOperation BeginProcess(string filePath) {
            return new ImportOperation(this, filePath);
        }

        /// <summary>
        /// Begins an asynchronous operation to import a stream.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>An asynchronous import task.</returns>
        public ImportOperation BeginProcess(Stream input) {
            return new ImportOperation(this, input);
        }

        /// <summary>
        /// Processes the specified ImportXml file.
        /// </summary>
        /// <param name="filePath">The ImportXml file path.</param>
        /// <remarks>
        /// A <see cref="FileNotFoundException"/> is thrown if the 
        /// ImportXml file specified is not found.
        /// </remarks>
        public void Process(string filePath) {
            using (FileStream fs = File.OpenRead(filePath)) {
                this.Process(fs);
            }
        }

        /// <summary>
        /// Processes the specified ImportXml stream.
        /// </summary>
        /// <param name="input">The input.</param>
        public void Process(Stream input) {
            // The list of exceptions is cleared on each run, so a reused engine reports only the
            // latest import.
            this.Phase = ImportEnginePhase.NotStarted;

            bool suc = false;
            try {
                allExceptions.Clear();

                this.Validate(input);

                // Validation has consumed the stream, so it must be seekable or this Seek throws.
                input.Seek(0, SeekOrigin.Begin);

                XmlReaderSettings settings = new XmlReaderSettings {
                    CloseInput = false,
                    CheckCharacters = false,
                    IgnoreComments = true,
                    IgnoreProcessingInstructions = true,
                    IgnoreWhitespace = true,
                    DtdProcessing = DtdProcessing.Prohibit,
                    ValidationType = ValidationType.None
                };

                XmlDocument doc = new XmlDocument();
                using (XmlReader reader = XmlReader.Create(input, settings)) {
                    doc.Load(reader);

                    this.ImportBriefcases(doc);
                    suc = true;
                }
            }
            finally {
                // Temporary files are removed even on failure, and the final phase is set last so
                // pollers see Completed or Failed only after cleanup.
                this.Cleanup();
                this.Phase = suc ? ImportEnginePhase.Completed : ImportEnginePhase.Failed;
            }
        }

        /// <summary>
        /// Get all logged exceptions.
        /// </summary>
        /// <returns>
        /// Returns the all logged exceptions that is empty or has exceptions.
        /// </returns>
        public ICollection<ImportEngineException> GetAllLoggedExceptions() {
            if (allExceptions.Count == 0) {
                return new List<ImportEngineException>();
            }

            return new List<ImportEngineException>(allExceptions);
        }

        internal ImportEnginePhase Phase {
            get;
            private set;
        }

        void Validate(Stream stm) {
            this.Phase = ImportEnginePhase.Validating;

            using (TextReader reader = new StringReader(Resources.ImportEngineXsd)) {
                XmlSchemaSet set = new XmlSchemaSet();
                set.Add(null, XmlReader.Create(reader));

                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationEventHandler += this.ValidationCallback;
                settings.Schemas = set;

                // Schema errors go to ValidationCallback instead of throwing, so every error is
                // collected before the single exception below.
                XmlReader xmlReader = XmlReader.Create(stm, settings);

                /*
                 * Here cannot call XmlReader.ReadToEnd() because 
                 * Read() keeps returning true until meeting EOF.
                 * ReadToEnd() doesn't catch them all.
                 */
                while (xmlReader.Read()) { }
                xmlReader.Close();
            }

            // Errors already in the list were cleared in Process, so any entry here comes from
            // this validation.
            if (allExceptions.Count != 0) {
                throw new ImportEngineException(Resources.ERR_IMGENG_VALIDATION);
            }
        }

        void ValidationCallback(object sender, ValidationEventArgs e) {
            ImportEngineException lfse = new ImportEngineException(
                string.Format(Resources.ERR_IMGENG_VALIDATION_DETAILS, e.Exception.LineNumber,
                e.Exception.LinePosition) + e.Exception.Message, e.Exception);
            allExceptions.Add(lfse);
        }

        private void ImportBriefcases(XmlDocument importXml) {

            this.Phase = ImportEnginePhase.Preparing;

            VolumeInfo volume = null;
            if (!string.IsNullOrEmpty(VolumeName)) {
                // Resolving the volume and root folder before parsing makes a bad name or path
                // fail early, in the Preparing phase.
                volume = Volume.GetInfo(VolumeName, this.Session);
            }

            Folder.GetFolderInfo(this.RootPath, this.Session);

            this.Phase = ImportEnginePhase.Parsing;
            TableManager tables = new TableManager(importXml, this.Session);
            // Warnings either collect or throw depending on IgnoreErrorAndContinue; temporary
            // files are recorded so Cleanup can delete them.
            tables.Warning += new WarningOccurs(this.IssueWarning);
            tables.NewTempFile += new TempFileCreated(this.RecordTempFile);
            tables.MakeTables();

            this.Phase = ImportEnginePhase.Importing;
            // The main briefcase is imported before the external briefcases listed in the
            // description.
            ImportMainBriefcase(tables, this.RootPath, volume);

            foreach (BriefcaseItem item in tables.QueryBriefcases()) {
                // Each external briefcase goes to its target folder relative to RootPath.
                string fPath = EntryPath.Merge(this.RootPath, item.TargetFolder);
                ImportBriefcase(tables, item.ExternalPath, fPath, volume);
            }
        }

        private void RecordTempFile(string temppath) {
            temporaryFiles.Add(temppath);
        }
        private void Cleanup() {
            this.Phase = ImportEnginePhase.CleaningUp;
            foreach (string tmp in temporaryFiles) {
                DSUtil.SafeDeleteFile(tmp);
            }
            temporaryFiles.Clear();
        }

        private void ImportMainBriefcase(TableManager tables, string fPath, VolumeInfo v) {
            using (var enumr = new VolumeFileEnumerator(tables)) {
                using (Stream strm = new BriefcaseStream(enumr)) {
                    using (BriefcaseImporter importer = new BriefcaseImporter(this.Session)) {
                        Exception lastException = null;

                        try {
                            importer.BriefcaseName = BRIEFCASE_NAME;
                            // Streamed import: the importer asks for data in chunks, and each
                            // chunk is read from the tar stream built by the enumerator.
                            importer.Stream = true;
                            importer.DestinationFolder = Folder.GetFolderInfo(fPath, this.Session);
                            importer.DestinationVolume = v;
                            importer.OnDocumentConflict = tables.DocumentConflictAction;
                            importer.OnFolderConflict = tables.FolderConflictAction;

                            BriefcaseRequest request = importer.Import();
                            while (request != null) {
                                switch (request.RequestType) {
                                    case BriefcaseRequestType.ProvideData: {
                                            byte[] bytes = new byte[request.DataRequested];
                                            int read = strm.Read(bytes, 0, bytes.Length);
                                            // Pass the count actually read, which can be less than
                                            // requested at the end of the stream.
                                            request = importer.WriteData(bytes, read);
                                            break;
                                        }
                                    case BriefcaseRequestType.EndOfData: {
                                            request = null;
                                            break;
                                        }
                                    case BriefcaseRequestType.FinishedMatchingTemplates: {
                                            // Determine default match strategy
                                            foreach (BriefcaseFieldInfo info in request.MatchFields) {
                                                BriefcaseFieldMatchStrategy strategy =
                                                    tables.QueryFieldMatchStrategy(info.Name);
                                                // Fields and templates with no match in the
                                                // repository always get a fixed strategy; only
                                                // matched ones use the strategy from the
                                                // description.
                                                info.MatchStrategy = info.MatchField == null
                                                    ? BriefcaseFieldMatchStrategy.ValuePlusVector
                                                    : strategy;
                                            }

                                            foreach (BriefcaseTemplateInfo info in request.MatchTemplates) {
                                                BriefcaseTemplateMatchStrategy strategy =
                                                    tables.QueryTemplateMatchStrategy(info.Name);
                                                info.MatchStrategy = info.MatchTemplate == null
                                                    ? BriefcaseTemplateMatchStrategy.CreateTemplateFields
                                                    : strategy;
                                            }

                                            request = importer.FinishedMatchingTemplates();
                                            break;
                                        }
                                    case BriefcaseRequestType.Wait: {
                                            // Waits one second before replying, so each Wait
                                            // request costs a second.
                                            Thread.Sleep(1000);
                                            request = importer.FinishedWait();
                                            break;
                                        }
                                    case BriefcaseRequestType.ConnectionTimedOut: {
                                            // A timeout ends the loop without an exception; any
                                            // error is then taken from GetLastException.
                                            request = null;
                                            break;
                                        }
                                    default: {
                                            throw new ObnevioRepositoryException("There is an error when importing.");
                                        }
                                }
                            }
                        }
                        catch (Exception e) {
                            lastException = e;
                        }

                        // An exception caught in the loop takes priority over the importer's own
                        // last error, and either one aborts the import.
                        if (lastException == null) {
                            lastException = importer.GetLastException();
                        }

                        if (lastException != null) {
                            throw lastException;
                        }

                        var allexceptions = importer.GetAllExceptions();
                        if(allexceptions != null){
                            foreach (var exception in allexceptions) {
                                // The importer's non-fatal exceptions are kept as logged
                                // exceptions.
                                allExceptions.Add(new ImportEngineException(exception.Message, exception));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the main briefcase, a failure here is only logged, so the remaining briefcases
        /// still import.
        /// </summary>
        private void ImportBriefcase(TableManager tables, string bcPath, string fPath, VolumeInfo v) {
            Exception lastException = null;
            try {
                using (BriefcaseImporter importer = new BriefcaseImporter(this.Session)) {
                    importer.DestinationFolder = Folder.GetFolderInfo(fPath, this.Session);
                    importer.DestinationVolume = v;
                    importer.OnDocumentConflict = tables.DocumentConflictAction;
                    importer.OnFolderConflict = tables.FolderConflictAction;

                    importer.Import(bcPath);
                    lastException = importer.GetLastException();
                }
            }
            catch (Exception e) {
                lastException = e;
            }

            var errorMessage = string.Format(Resources.ERR_IMGENG_IMPORT_BRIEFCASE,
                Path.GetFileName(bcPath));

            if (lastException != null) {
                allExceptions.Add(new ImportEngineException(errorMessage, lastException));
            }
        }

        void IssueWarning(System.Xml.XmlNode node, string message, Exception e) {
            if (node != null) {
                // Appends the offending XML to the message so the warning shows where it came
                // from.
                message += " at \"" + node.OuterXml + "\"";
            }

            ImportEngineException lfse = new ImportEngineException(message, e);
            // When errors are not ignored, the first warning aborts the whole import.
            if (IgnoreErrorAndContinue) {
                allExceptions.Add(lfse);
            }
            else {
                throw lfse;
            }
        }
    }
}
