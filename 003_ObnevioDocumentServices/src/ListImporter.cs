using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using FieldInfo = Obnevio.RepositoryAccess.FieldInfo;
using Microsoft.Win32;
using Obnevio.Imaging;
using System.Text.RegularExpressions;

namespace Obnevio.DocumentServices
{
 
    /// <summary>
    /// Class to import a list from an Import-list file.
    /// </summary>
    public sealed class ListImporter
    {
        #region Private Constants
        /// <summary>
        /// Identifier for list file
        /// </summary>
        private const string IMPLIST_START = "OBNEVIO IMPORT LIST";
        /// <summary>
        /// Command to set the document name
        /// </summary>
        private const string IMPLIST_DOCNAME = "DOCUMENT";
        /// <summary>
        /// Command to start the template fields
        /// </summary>
        private const string IMPLIST_STARTTEMPLATE = "STARTFIELDS";
        /// <summary>
        /// Command to end the template fields
        /// </summary>
        private const string IMPLIST_ENDTEMPLATE = "ENDFIELDS";
        /// <summary>
        /// Command to start the list
        /// </summary>
        private const string IMPLIST_STARTLIST = "STARTLIST";
        /// <summary>
        /// Command to end the list
        /// </summary>
        private const string IMPLIST_ENDLIST = "ENDLIST";
        /// <summary>
        /// Command to move to the folder
        /// </summary>
        private const string IMPLIST_FOLDERS = "FOLDERS";
        /// <summary>
        /// Command to import electronic content
        /// </summary>
        private const string IMPLIST_ELECTRONIC = "ELECTRONIC";
        /// <summary>
        /// Identifier for Briefcase file.
        /// </summary>
        private const string IMPLIST_BRIEFCASE = "BRIEFCASE";
        /// <summary>
        /// Command to import the entries into a different volume
        /// </summary>
        private const string IMPLIST_VOLUMENAME = "VOLUME";
        /// <summary>
        /// Command to specify overwrite behavior.
        /// </summary>
        private const string IMPLIST_OVERWRITEDUPLICATE = "OVERWRITE";
        /// <summary>
        /// Command to schedule OCR
        /// </summary>
        private const string IMPLIST_OCROPTION = "OCROPTION";
        /// <summary>
        /// Token to indicate a comment line
        /// </summary>
        private const string IMPLIST_COMMENT = ";";
        #endregion

        #region Public Delegates
        /// <summary>
        /// Handler that receives all the files referenced by the list.
        /// </summary>
        /// <param name="allReferencedFiles"></param>
        public delegate void AllReferencedFilesHandler(IEnumerable<string> allReferencedFiles);

        /// <summary>
        /// Handler that is called before a referenced PDF file is imported.
        /// </summary>
        /// <param name="localfile"></param>
        /// <param name="document"></param>
        /// <param name="cancel"></param>
        public delegate void ReferencedPDFFileHandler(string localfile, DocumentInfo document, ref bool cancel);
        #endregion

        #region Public Event
        /// <summary>
        /// This event will be raised by the importer before the import is applied,
        /// with the list of all the referenced files.
        /// </summary>
        public event AllReferencedFilesHandler HandleAllReferencedFiles;

        /// <summary>
        /// This event will be raised by the importer when a Referenced PDF is about to be imported.
        /// The handler may cancel the import of the file.
        /// By default all referenced PDF files are imported.
        /// </summary>
        public event ReferencedPDFFileHandler HandleReferencedPDF;
        #endregion

        #region Public Methods
        /// <summary>
        /// Root Path of where to import the lists.  Needed due to relative path.
        /// </summary>
        public string RootPath { get; set; }
        /// <summary>
        /// Volume Name.
        /// </summary>
        public string VolumeName { get; set; }
        /// <summary>
        /// Truncate long values.
        /// </summary>
        public bool TruncateLongValues { get; set; }
        /// <summary>
        /// Parses the autoname characters.
        /// </summary>
        public bool AutonameParseName { get; set; }
        /// <summary>
        /// Counter value to start with.
        /// </summary>
        public long AutonameCounter { get; set; }
        /// <summary>
        /// Length of the autoname counter. -1 means variable length.
        /// </summary>
        public int AutonameCounterLength { get; set; }
        /// <summary>
        /// Gets current session.
        /// </summary>
        public Session Session { get; private set; }

        /// <summary>
        /// Constructor for ListImporter class.
        /// </summary>
        /// <param name="session"></param>
        public ListImporter(Session session)
        {
            this.Session = session;
            this.AutonameCounter = 1;
            this.AutonameCounterLength = -1;
            this.AutonameParseName = false;
        }

        /// <summary>
        /// Read and Import documents in the Import-list file.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="workingDir"></param>
        public void ImportListFile(TextReader reader, string workingDir)
        {
            // Read and validate the whole list file. Throw exception if there are errors.
            List<string> rawlines = ILValidateListFile(reader, workingDir);
            

            // Load the list file in and process it
            ListImportParseState state = ListImportParseState.ReadHeader;

            // This context is separate from the one used for validation. Counter values therefore
            // start again from AutonameCounter, and the names produced here match what validation
            // computed.
            ListImporterContext context = new ListImporterContext();
            context.CounterValue = this.AutonameCounter;
            context.CounterValueLength = this.AutonameCounterLength;
            context.WorkingDirectory = workingDir;
            context.CurrentVolume = this.VolumeName;

            // default starting folder is the root path.
            context.FolderLevelDown(Folder.GetFolderInfo(this.RootPath, this.Session));
            
            // Process each line in the list file, take care of state information
            string rawline = "";
            try
            {

                // Lines before the header leave the state at ReadHeader. They match none of the
                // branches below and are ignored.
                for(int index = 0; index < rawlines.Count; index++)
                {
                    rawline = rawlines[index];

                    ListImporterCommand command = ILInterpret(rawline);
                    // Every line whose prefix matches a command is handled as that command and
                    // skips the state-driven code below, even inside a STARTLIST block.
                    switch (command)
                    {
                        case ListImporterCommand.Start:
                            state = ListImportParseState.ReadCommand;
                            continue;

                        case ListImporterCommand.DocName:
                            // error checking is done in ILInterpret
                            ILChangeDocName(context, rawline);
                            continue;

                        // Each ELECTRONIC line makes and closes its own document. It never adds to
                        // a document opened by STARTLIST.
                        case ListImporterCommand.Electronic:
                            string imageFile;
                            string mimeType;
                            string extension;
                            // get arguments
                            ILGetElectArguments(context, rawline, out imageFile, out extension, out mimeType);
                            // create document
                            ILNewDocument(context);
                            // insert file
                            ILImportElectFile(context, imageFile, mimeType, extension);
                            // close document
                            ILCloseDocument(context);
                            continue;

                        case ListImporterCommand.Template:
                            // go read the fields
                            state = ListImportParseState.ReadTemplate;
                            continue;

                        case ListImporterCommand.EndTemplate:
                            state = ListImportParseState.ReadCommand;
                            continue;

                        case ListImporterCommand.Folders:
                            ILFolders(context, rawline);
                            continue;

                        // The document is created or reopened only when STARTLIST is reached. The
                        // name, template, fields, volume and overwrite settings declared so far
                        // are therefore all applied to it.
                        case ListImporterCommand.StartList:
                            // create a new document using previously declared name and template.
                            ILNewDocument(context);
                            state = ListImportParseState.ReadFile;
                            continue;

                        case ListImporterCommand.EndList:
                            ILCloseDocument(context);
                            // The setter disposes the document and resets PageNumber to 0, so the
                            // next list starts fresh.
                            context.CurrentDocument = null;
                            state = ListImportParseState.ReadCommand;
                            continue;

                        case ListImporterCommand.Briefcase:
                            string briefcasePath;
                            ILGetBriefcase(context, rawline, out briefcasePath);
                            // import briefcase file
                            ILBriefcase(context, briefcasePath);
                            continue;

                        case ListImporterCommand.VolumeName:
                            ILChangeVolume(context, rawline);
                            continue;

                        case ListImporterCommand.DuplicateOption:
                            ILChangeOverwriteOption(context, rawline);
                            continue;

                        case ListImporterCommand.OcrOption:
                            ILChangeOcrOption(context, rawline);
                            continue;

                        case ListImporterCommand.Comment:
                            continue;
                    }

                    // Any non-command line inside a list is a page line.
                    if (state == ListImportParseState.ReadFile)
                    {
                        // import file
                        string imagePath, textPath, locationPath;
                        PageRotation rotation;
                        // get arguments
                        ILGetPageArgument(context, rawline, out imagePath, out textPath, out locationPath, out rotation);
                        // insert file
                        ILImportFiles(context, imagePath, textPath, locationPath, rotation);
                    }
                    else if (state == ListImportParseState.ReadTemplate)
                    {
                        // populated the fields
                        ILReadTemplate(context, rawline);
                        state = ListImportParseState.ReadField;
                    }
                    else if (state == ListImportParseState.ReadField)
                    {
                        ILReadField(context, rawline);
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is rewrapped with the raw line being processed, so the message
                // points at the list line that caused it.
                throw NewListImporterException(rawline, e);
            }
            finally
            {
                // This runs on success and on failure, so the last open document is always
                // disposed and its lock released.
                ILCloseDocument(context);
                context.CurrentDocument = null;
            }
        }

        /// <summary>
        /// Read and import documents in the Import-list file.
        /// </summary>
        /// <param name="listFile"></param>
        public void ImportListFile(string listFile)
        {
            using (System.IO.Stream stream = File.OpenRead(listFile))
            {
                // Encoding.Default is used unless the file starts with a byte order mark, which
                // then takes precedence.
                using (TextReader reader = new StreamReader(stream, System.Text.Encoding.Default, true, 16384))
                {
                    // Relative paths in the list resolve against the list file's own folder.
                    ImportListFile(reader, Path.GetDirectoryName(listFile));
                }
            }
        }
        #endregion

        #region Parsing the Import-list File
        
        private enum ListImportParseState
        {
            ReadHeader,
            ReadCommand,
            ReadFile,
            ReadTemplate,
            ReadField,
        };

        private enum ListImporterCommand
        {
            NoCommand,
            Template,
            EndTemplate,
            StartList,
            EndList,
            DocName,
            Electronic,
            Folders,
            VolumeName,
            IndexOption,
            DuplicateOption,
            Briefcase,
            Start,
            Comment,
            OcrOption
        };

        /// <summary>
        /// Process the entire list file and validate it.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="workingDir"></param>
        /// <returns></returns>
        private List<string> ILValidateListFile(TextReader reader, string workingDir)
        {
            // Validation tracks state and document names but creates nothing in the repository.
            // Its context has no folder stack, so FOLDERS is only checked for position, never run.
            List<string> lines = new List<string>();
            List<string> additionalreferencefiles = new List<string>();

            // read each line in
            ListImportParseState state = ListImportParseState.ReadHeader;

            ListImporterContext context = new ListImporterContext();
            context.CounterValue = this.AutonameCounter;
            context.CounterValueLength = this.AutonameCounterLength;
            context.WorkingDirectory = workingDir;
            
            string line;
            // Every line is kept, including comments and unknown lines, so the import pass sees
            // exactly the same input.
            while ((line = reader.ReadLine()) != null)
            {
                ListImporterCommand command = ILInterpret(line);
                switch (command)
                {
                    case ListImporterCommand.Start:
                        if (state != ListImportParseState.ReadHeader)
                            throw NewIllegalFormatException(line);
                        state = ListImportParseState.ReadCommand;
                        break;

                    case ListImporterCommand.DocName:
                        // error checking is done in ILInterpret
                        if (state != ListImportParseState.ReadCommand)
                            throw NewIllegalFormatException(line);

                        ILChangeDocName(context, line);
                        break;

                    case ListImporterCommand.Electronic:
                        string imageFile;
                        string mimeType;
                        string extension;
                        if (state != ListImportParseState.ReadCommand)
                            throw NewIllegalFormatException(line);

                        // get arguments
                        ILGetElectArguments(context, line, out imageFile, out extension, out mimeType);
                        
                        // ILGetElectArguments falls back to the file name, so this only throws
                        // when both the given name and the file name are empty.
                        if (string.IsNullOrEmpty(context.CurrentLFDocumentName))
                            throw NewIllegalFormatException(line);

                        additionalreferencefiles.Add(imageFile);

                        // error checking is done in ILInterpret
                        break;

                    case ListImporterCommand.Template:
                        // error checking is done in ILInterpret
                        if (state != ListImportParseState.ReadCommand)
                            throw NewIllegalFormatException(line);

                        // go read the fields
                        state = ListImportParseState.ReadTemplate;
                        break;

                    case ListImporterCommand.EndTemplate:
                        // error checking is done in ILInterpret
                        if (state != ListImportParseState.ReadField && state != ListImportParseState.ReadTemplate)
                            throw NewIllegalFormatException(line);

                        // go read the fields
                        state = ListImportParseState.ReadCommand;
                        break;

                    case ListImporterCommand.Folders:
                        // error checking is done in ILInterpret
                        if (state != ListImportParseState.ReadCommand)
                            throw NewIllegalFormatException(line);
                        break;

                    case ListImporterCommand.StartList:
                        if (state != ListImportParseState.ReadCommand)
                            throw NewIllegalFormatException(line);

                        // STARTLIST needs a preceding DOCUMENT or ELECTRONIC name. Otherwise the
                        // document would have no name to be created under.
                        if (string.IsNullOrEmpty(context.CurrentLFDocumentName))
                            throw NewIllegalFormatException(line);

                        state = ListImportParseState.ReadFile;
                        break;

                    // ENDLIST is accepted in any state. An unmatched ENDLIST is not treated as an
                    // error.
                    case ListImporterCommand.EndList:
                        state = ListImportParseState.ReadCommand;
                        break;

                    case ListImporterCommand.Briefcase:
                        string briefcasePath;
                        ILGetBriefcase(context, line, out briefcasePath);
                        additionalreferencefiles.Add(briefcasePath);
                        break;

                    case ListImporterCommand.VolumeName:
                        ILChangeVolume(context, line);
                        break;

                    case ListImporterCommand.DuplicateOption:
                        ILChangeOverwriteOption(context, line);
                        break;

                    case ListImporterCommand.OcrOption:
                        ILChangeOcrOption(context, line);
                        break;

                    case ListImporterCommand.Comment:
                        break;

                    default:
                        if (state == ListImportParseState.ReadFile)
                        {
                            // get arguments
                            string imagePath;
                            string textPath;
                            string locationPath;
                            PageRotation rotation;
                            ILGetPageArgument(context, line, out imagePath, out textPath, out locationPath, out rotation);
                            
                            // Only paths that are actually present are reported. Empty fields in a
                            // page line are skipped.
                            if (!string.IsNullOrEmpty(imagePath))
                                additionalreferencefiles.Add(imagePath);

                            if (!string.IsNullOrEmpty(textPath))
                                additionalreferencefiles.Add(textPath);

                            if (!string.IsNullOrEmpty(locationPath))
                                additionalreferencefiles.Add(locationPath);
                        }

                        else if (state == ListImportParseState.ReadTemplate)
                        {
                            ILReadTemplate(context, line);
                            state = ListImportParseState.ReadField;
                        }
                        else if (state == ListImportParseState.ReadField)
                        {
                            ILReadField(context, line);
                        }
                        // unknown commands are ignored
                        break;
                }
                // add the line.
                lines.Add(line);
            }

            // Let caller know which list of referenced files
            if (HandleAllReferencedFiles != null)
                HandleAllReferencedFiles(additionalreferencefiles);

            // valid list is returned
            return lines;
        }

        /// <summary>
        /// Tries to interpret the input as a command.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private ListImporterCommand ILInterpret(string input)
        {
            // check if it is indexing.
            if (string.Compare(input.Trim(), IMPLIST_STARTTEMPLATE) == 0)
                return ListImporterCommand.Template;

            else if (string.Compare(input.Trim(), IMPLIST_ENDTEMPLATE) == 0)
                return ListImporterCommand.EndTemplate;

            else if (string.Compare(input.Trim(), IMPLIST_STARTLIST) == 0)
                return ListImporterCommand.StartList;

            else if (string.Compare(input.Trim(), IMPLIST_ENDLIST) == 0)
                return ListImporterCommand.EndList;

            else if (string.Compare(input, 0, IMPLIST_DOCNAME, 0, IMPLIST_DOCNAME.Length) == 0)
                return ListImporterCommand.DocName;

            else if (string.Compare(input, 0, IMPLIST_ELECTRONIC, 0, IMPLIST_ELECTRONIC.Length) == 0)
                return ListImporterCommand.Electronic;

            else if (string.Compare(input, 0, IMPLIST_FOLDERS, 0, IMPLIST_FOLDERS.Length) == 0)
                return ListImporterCommand.Folders;

            else if (string.Compare(input, 0, IMPLIST_VOLUMENAME, 0, IMPLIST_VOLUMENAME.Length) == 0)
                return ListImporterCommand.VolumeName;

            else if (string.Compare(input, 0, IMPLIST_OVERWRITEDUPLICATE, 0, IMPLIST_OVERWRITEDUPLICATE.Length) == 0)
                return ListImporterCommand.DuplicateOption;

            else if (string.Compare(input, 0, IMPLIST_BRIEFCASE, 0, IMPLIST_BRIEFCASE.Length) == 0)
                return ListImporterCommand.Briefcase;

            else if (string.Compare(input, 0, IMPLIST_COMMENT, 0, IMPLIST_COMMENT.Length) == 0)
                return ListImporterCommand.Comment;

            else if (string.Compare(input.Trim(), IMPLIST_START) == 0)
                return ListImporterCommand.Start;

            else if (string.Compare(input, 0, IMPLIST_OCROPTION, 0, IMPLIST_OCROPTION.Length) == 0)
                return ListImporterCommand.OcrOption;

            else
            {
                return ListImporterCommand.NoCommand;
            }
        }

        /// <summary>
        /// Change the volume name
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        private void ILChangeVolume(ListImporterContext context, string input)
        {
            // StripParenttheses returns the whole line when it has no parentheses.
            string volumename = StripParenttheses(input);

            // An empty argument keeps the previous volume rather than clearing it.
            if (!string.IsNullOrEmpty(volumename))
                context.CurrentVolume = volumename;
        }

        /// <summary>
        /// Parses the DuplicateOption command
        /// </summary>
        /// <param name="input"></param>
        /// <param name="context"></param>
        private void ILChangeOverwriteOption(ListImporterContext context, string input)
        {
            string arg = StripParenttheses(input);
            // Only the exact argument "1" selects overwrite, with no trimming. Any other value,
            // including " 1" or an empty one, switches back to creating new documents.
            context.CurrentDuplicateOption = (arg == "1") ? DuplicateOption.Overwrite : DuplicateOption.NewFile;
        }

        /// <summary>
        /// Parses the OcrOption command
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        private void ILChangeOcrOption(ListImporterContext context, string input)
        {
            string arg = StripParenttheses(input);
            // If the argument is empty, the OCR settings stay as they were. This command can turn
            // OCR on but never off.
            if (arg != null)
                arg = arg.Trim();
            if (!string.IsNullOrEmpty(arg))
            {
                context.OCR = true;

                // assumes format of Spanish,1,-1,1 for OCROPTION (Spanish,1,-1,1)
                int pos = 0;

                // get language
                string language = Tokenize(arg, ",", ref pos);
                context.OcrLanguage = language.Trim();

                // speed
                string speedStr = Tokenize(arg, ",", ref pos);
                int speedInt = 2;
                // A speed outside 1 to 3 keeps the previous mode. An unparsable speed forces
                // Balanced, and because TryParse stores 0 on failure, the stored integer then
                // becomes 0.
                if (int.TryParse(speedStr, out speedInt))
                {
                    if (speedInt == 1)
                    {
                        context.OptimizationMode = OcrOptimizationMode.Speed;
                    }
                    else if (speedInt == 2)
                    {
                        context.OptimizationMode = OcrOptimizationMode.Balanced;
                    }
                    else if (speedInt == 3)
                    {
                        context.OptimizationMode = OcrOptimizationMode.Accuracy;
                    }
                }
                else
                {
                    context.OptimizationMode = OcrOptimizationMode.Balanced;
                }
                // The raw number is stored as given, even when it matched no mode.
                context.OptimizationModeInt = speedInt;

                // Orientation
                int orientInt;
                string orient = Tokenize(arg, ",", ref pos);
                if (int.TryParse(orient, out orientInt))
                {
                    context.Orientation = orientInt;
                }
                else
                {
                    // A missing or non-numeric orientation becomes 0.
                    context.Orientation = 0;
                }

                // auto-straighten
                int autoStraightenInt;
                string autostraighten = Tokenize(arg, ",", ref pos);
                if (int.TryParse(autostraighten, out autoStraightenInt))
                {
                    context.AutoOrient = autoStraightenInt == 1;
                }
                else
                {
                    // A missing or non-numeric auto-straighten value turns auto-straighten on.
                    // Only an explicit number other than 1 turns it off.
                    context.AutoOrient = true;
                }
            }
        }

        /// <summary>
        /// Close the current document.
        /// </summary>
        /// <param name="context"></param>
        private void ILCloseDocument(ListImporterContext context)
        {
            context.CurrentDocument = null;
        }

        /// <summary>
        /// Import an electronic electFile
        /// </summary>
        /// <param name="context"></param>
        /// <param name="electFile"></param>
        /// <param name="mimeType"></param>
        /// <param name="extension"></param>
        private void ILImportElectFile(ListImporterContext context, string electFile, string mimeType, string extension)
        {
            // The event is only raised for an extension ending in "pdf", in any case, and only
            // when a handler is attached. Cancelling skips the content, but the document created
            // for this line still exists.
            if (extension.EndsWith("pdf", StringComparison.InvariantCultureIgnoreCase) && HandleReferencedPDF != null)
            {
                bool cancel = false;
                // Raise cancellable event.
                HandleReferencedPDF(electFile, context.CurrentDocument, ref cancel);
                if (cancel)
                    return;
            }

            // Import physical file.
            DocumentImporter importer = new DocumentImporter();
            importer.Document = context.CurrentDocument;
            importer.ImportEdoc(mimeType, electFile);
            // Set correct extension.
            context.CurrentDocument.Extension = extension;
            context.CurrentDocument.Save();
        }

        /// <summary>
        /// Gets the Electronic argument out of the input.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        /// <param name="electFile"></param>
        /// <param name="fileExt"></param>
        /// <param name="mimeType"></param>
        private void ILGetElectArguments(ListImporterContext context, string input, out string electFile, out string fileExt, out string mimeType)
        {
            // The document name is reset on every ELECTRONIC line, so a name set by an earlier
            // DOCUMENT line is never reused here.
            electFile = fileExt = mimeType = context.CurrentLFDocumentName = null;
            string arg = StripParenttheses(input);
            if (string.IsNullOrEmpty(arg))
                throw NewIllegalFormatException(input);

            // examples of arguments
            // (<image file>, <Document Name>)
            // (<image file>, <Document Name>, <Extension>)
            // (<image file>, <Document Name>, <Extension>, <MimeType>)
            int pos;

            // Get file path
            pos = 0;
            electFile = ParseQuotedString(arg, ref pos);
            electFile = electFile.Trim();
            electFile = GetFullPath(context.WorkingDirectory, electFile);

            // A pos of -1 means the file path was the only argument.
            if (pos != -1)
            {
                // Skip whitespace before next token
                while (pos < arg.Length && arg[pos] == ' ')
                    ++pos;

                // Get document name
                context.CurrentLFDocumentName = ParseQuotedString(arg, ref pos);
            }

            if (string.IsNullOrEmpty(context.CurrentLFDocumentName))
                context.CurrentLFDocumentName = Path.GetFileNameWithoutExtension(electFile);

            context.CurrentLFDocumentName = context.CurrentLFDocumentName.Trim();

            // Get file extension
            if (pos != -1)
                fileExt = Tokenize(arg, ",)", ref pos);

            if (string.IsNullOrEmpty(fileExt))
                fileExt = Path.GetExtension(electFile);

            fileExt = fileExt.Trim();

            // Get mime type
            if (pos != -1)
                mimeType = Tokenize(arg, ",)", ref pos);
            if (string.IsNullOrEmpty(mimeType))
                mimeType = GetMimeType(fileExt);
            mimeType = mimeType.Trim();
        }



        /// <summary>
        /// Go up and down in the folder hierarchy
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        private void ILFolders(ListImporterContext context, string input)
        {
            string arg = StripParenttheses(input);
            // An empty argument, as in "FOLDERS()", goes up one level. Any other text goes down
            // into that folder, creating it if needed.
            if (string.IsNullOrEmpty(arg))
            {
                // go up one folder
                FolderLevelUp(context);
            }
            else
            {
                FolderLevelDown(context, arg);
            }
        }


        /// <summary>
        /// Get Briefcase
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        /// <param name="briefcasePath"></param>
        private void ILGetBriefcase(ListImporterContext context, string input, out string briefcasePath)
        {
            // The path is used as written, with no resolving against the working directory, apart
            // from the removal of surrounding quotes.
            briefcasePath = StripParenttheses(input);

            int index = 0;
            briefcasePath = ParseQuotedString(briefcasePath, ref index);
        }

        /// <summary>
        /// Import a briefcase
        /// </summary>
        /// <param name="context"></param>
        /// <param name="briefcasePath"></param>
        private void ILBriefcase(ListImporterContext context, string briefcasePath)
        {
            // The briefcase always goes under RootPath. FOLDERS commands seen earlier do not
            // affect it.
            FolderInfo currentLFFolder = Folder.GetFolderInfo(RootPath, Session);

            using (FileStream briefcaseStream = File.OpenRead(briefcasePath))
            {
                // A pointer to the current volume.
                VolumeInfo defaultImportVolume = GetImportVolume(context);
                BriefcaseImporter briefcaseImporter;
                // Create an importer for the default volume, if it is null we rely on the server
                if (defaultImportVolume != null)
                {
                    briefcaseImporter = new BriefcaseImporter(currentLFFolder, defaultImportVolume, this.Session);
                }
                else
                {
                    briefcaseImporter = new BriefcaseImporter(this.Session);
                    briefcaseImporter.DestinationFolder = currentLFFolder;
                }

                using (briefcaseImporter)
                {
                    BriefcaseRequest request = briefcaseImporter.Import();

                    // Enter the request processing loop while waiting to detect any errors.
                    bool bDone = false;
                    // The importer drives the exchange. Each reply tells the client what to do
                    // next, and the loop ends when no request is left or the request type is
                    // unknown.
                    while (!bDone && request.RequestType != BriefcaseRequestType.None)
                    {
                        switch (request.RequestType)
                        {
                            case BriefcaseRequestType.WriteData:
                                byte[] data;
                                int DataRequested = request.DataRequested;
                                int DataToWrite;
                                // The importer may ask for more than remains. A zero-length write
                                // tells it the end of the file has been reached.
                                long bytesLeftToRead = briefcaseStream.Length - briefcaseStream.Position;
                                if (bytesLeftToRead > 0)
                                    DataToWrite = (int)Math.Min(DataRequested, bytesLeftToRead);
                                else
                                    DataToWrite = 0;
                                data = new byte[DataToWrite];
                                // A short read from the local file is reported as an I/O failure,
                                // not passed on as partial data.
                                if ((DataToWrite > 0) && (briefcaseStream.Read(data, 0, DataToWrite) != DataToWrite))
                                {
                                    throw new IOException();
                                }
                                request = briefcaseImporter.WriteData(data, DataToWrite);

                                break;
                            case BriefcaseRequestType.Seek:
                                switch (request.SeekOrigin)
                                {
                                    case SeekOrigin.Begin:
                                        briefcaseStream.Seek(request.SeekOffset, System.IO.SeekOrigin.Begin);
                                        break;
                                    case SeekOrigin.Current:
                                        briefcaseStream.Seek(request.SeekOffset, System.IO.SeekOrigin.Current);
                                        break;
                                    case SeekOrigin.End:
                                        briefcaseStream.Seek(request.SeekOffset, System.IO.SeekOrigin.End);
                                        break;
                                }
                                request = briefcaseImporter.FinishedSeek();
                                break;

                            case BriefcaseRequestType.Tell:
                                request = briefcaseImporter.TellPosition(briefcaseStream.Position);
                                break;

                            case BriefcaseRequestType.MatchTemplates:
                                // Get the client to run the template detection here, we don't need to do anything until FinishedMatchingTemplates
                                ICollection<BriefcaseTemplateInfo> templates = request.MatchTemplates;

                                // Templates are not matched on the client. The request is only
                                // acknowledged.
                                request = briefcaseImporter.FinishedMatchingTemplates();
                                break;

                            case BriefcaseRequestType.Wait:
                                request = briefcaseImporter.FinishedWait();
                                break;

                            default:
                                bDone = true;
                                break;
                        }
                    }
                }
            }// using
        }

        /// <summary>
        /// Change the name of the LF document.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        private void ILChangeDocName(ListImporterContext context, string input)
        {
            string arg = StripParenttheses(input);
            if (string.IsNullOrEmpty(arg))
                throw NewIllegalFormatException(input);

            // The name is taken as written, including spaces and autoname placeholders.
            // Placeholders are expanded only when a new document is created.
            context.CurrentLFDocumentName = arg;
        }

        /// <summary>
        /// Create a new document.
        /// </summary>
        /// <param name="context"></param>
        private void ILNewDocument(ListImporterContext context)
        {
            // A pointer to the current volume.
            VolumeInfo importVolume = GetImportVolume(context);

            // Need to check if the document already exist.
            bool createDocument = true;
            // In overwrite mode, an already open document is reused. Otherwise one with the same
            // name is looked up in the current folder. If nothing is found, a new document is
            // created as in the other mode.
            if ((context.CurrentDuplicateOption & DuplicateOption.Overwrite) == DuplicateOption.Overwrite)
            {
                // If current working document is null, we need to get the CurrentLFDocument.
                if (context.CurrentDocument == null)
                {
                    // need to search the folder.
                    FolderInfo parentFolder = context.GetCurrentLFFolder();
                    context.CurrentDocument = (DocumentInfo)FindEntryInFolder(parentFolder, context.CurrentLFDocumentName, EntryType.Any);
                }

                // only overwrite if we have successfully grab the reference
                if (context.CurrentDocument != null)
                {
                    // Set our starting page to the end of the document
                    context.PageNumber = context.CurrentDocument.PageCount;
                    // check out exclusive and allow overwrite
                    context.CurrentDocument.LockWithCheck(LockType.Exclusive, null, null, LockExtent.All);
                    createDocument = false;
                }
            }

            // new document is created.
            if (createDocument)
            {
                DocumentInfo documentInfo = null;
                try
                {
                    // need to parse autoname characters.
                    string currentname = "";
                    // Autoname placeholders are expanded only for newly created documents, so an
                    // overwrite search uses the name exactly as listed.
                    if (ProcessName(context, context.CurrentLFDocumentName, out currentname))
                        context.CurrentLFDocumentName = currentname;

                    // no reference to current working document, need to create a new one.
                    FolderInfo parentFolder = context.GetCurrentLFFolder();

                    documentInfo = new DocumentInfo(parentFolder.Session);

                    // use MakeUnique option.
                    if (importVolume != null)
                        documentInfo.Create(parentFolder, context.CurrentLFDocumentName, importVolume.Name, EntryNameOption.MakeUnique);
                    else
                        documentInfo.Create(parentFolder, context.CurrentLFDocumentName, EntryNameOption.MakeUnique);

                    // need to get the final name.
                    context.CurrentLFDocumentName = documentInfo.Name;
                    // this will dispose the document if it is opened.
                    context.CurrentDocument = documentInfo;
                }
                catch (Exception)
                {
                    // A half-created document is disposed before the failure is passed on, so no
                    // handle is left open.
                    if (documentInfo != null)
                    {
                        documentInfo.Dispose();
                        documentInfo = null;
                    }
                    throw;
                }
            }

            // Process any future template, over-written with current document.
            ProcessFieldsData(context);
        }



        /// <summary>
        /// This will parse the import line for page
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        /// <param name="imagePath"></param>
        /// <param name="textPath"></param>
        /// <param name="locationPath"></param>
        /// <param name="rotation"></param>
        private void ILGetPageArgument(ListImporterContext context, string input, out string imagePath, out string textPath, out string locationPath, out PageRotation rotation)
        {
            // Empty strings, not nulls, mean "not given". Callers test with IsNullOrEmpty.
            imagePath = ""; textPath = ""; locationPath = "";
            rotation = PageRotation.None;

            // The order is image, text, rotation, location, all comma separated. For example,
            // "a.tif,a.txt,1,a.loc" gives a 90-degree rotation.
            string arg = input;
            int pos = 0;

            // get the image path
            imagePath = ParseQuotedString(arg, ref pos, ",");
            if (!string.IsNullOrEmpty(imagePath))
                imagePath = GetFullPath(context.WorkingDirectory, imagePath);

            // get the ocr path
            if (pos != -1)
            {
                textPath = ParseQuotedString(arg, ref pos, ",");
                if (!string.IsNullOrEmpty(textPath))
                    textPath = GetFullPath(context.WorkingDirectory, textPath);
            }

            int pageRotation;
            if ((pos != -1) && int.TryParse(ParseQuotedString(arg, ref pos), out pageRotation))
            {
                // 1, 2 and 3 map to 90, 180 and 270 degrees. Any other number, or none, means no
                // rotation.
                switch (pageRotation)
                {
                    case 1:
                        rotation = PageRotation.Clockwise;
                        break;
                    case 2:
                        rotation = PageRotation.UpsideDown;
                        break;
                    case 3:
                        rotation = PageRotation.Counterclockwise;
                        break;
                }
            }

            if (pos != -1)
            {
                locationPath = ParseQuotedString(arg, ref pos, ",");
                if (!string.IsNullOrEmpty(locationPath))
                    locationPath = GetFullPath(context.WorkingDirectory, locationPath);
            }
        }

        /// <summary>
        /// imports the image, folder, and the page for the current document
        /// </summary>
        /// <param name="context"></param>
        /// <param name="imagePath"></param>
        /// <param name="textPath"></param>
        /// <param name="locationPath"></param>
        /// <param name="rotation"></param>
        private void ILImportFiles(ListImporterContext context, string imagePath, string textPath, string locationPath, PageRotation rotation)
        {
            // now import the file
            int pagesAdded = 0;
            int textAdded = 0;

            if (!string.IsNullOrEmpty(imagePath))
            {
                // PageNumber counts pages already written. Frames are inserted starting at
                // PageNumber + 1.
                pagesAdded = ImportImageFile(context.CurrentDocument,
                    context.PageNumber, imagePath, context.OCR);
            }
            // When OCR is on and the image added pages, OCR runs on those new pages, and the
            // listed text and location files are not used.
            if ((context.OCR) && (pagesAdded > 0))
            {
               
                using (OcrEngine engine = OcrEngine.LoadEngine())
                {
                    engine.AutoOrient = context.AutoOrient;
                    engine.OptimizationMode = context.OptimizationMode;
                    engine.Language = context.OcrLanguage;
                    PageSet pages = new PageSet();
                    for (int i = 0; i < pagesAdded; i++)
                    {
                        // Page numbers are 1-based. With PageNumber 3 and two new frames, OCR runs
                        // on pages 4 and 5.
                        pages.AddPage(context.PageNumber + i + 1);
                    }
                    engine.Run(context.CurrentDocument, pages);
                }
            }
            else if (!string.IsNullOrEmpty(textPath) && !string.IsNullOrEmpty(locationPath))
            {
                //Include substantiation of an electronic document when performing import list operations
                PageInfo curPage = null;

                // If an image already supplied the page, text and locations are written onto it.
                // Otherwise an empty page is inserted to carry them.
                if (context.CurrentDocument.PageCount > context.PageNumber)
                {
                    curPage = context.CurrentDocument.GetPageInfo(context.PageNumber + 1);
                }
                else
                {
                    // about to write text page, create pages as we need them first
                    curPage = context.CurrentDocument.InsertPage(context.PageNumber + 1);
                }

                // The old text and locations are cleared first, so the page never holds a mix of
                // old and new parts.
                curPage.ClearPagePart(PagePart.Text);
                curPage.ClearPagePart(PagePart.Locations);

                using (TextWriter writer = curPage.WriteTextPagePart())
                {
                    using (StreamReader reader = File.OpenText(textPath))
                    {
                        char[] buffer = new char[16384];
                        while (!reader.EndOfStream)
                        {
                            int charsRead = reader.Read(buffer, 0, buffer.Length);
                            if (charsRead > 0)
                                writer.Write(buffer, 0, charsRead);
                        }
                    }
                }

                // A text file with a location file is written page by page here. A text file
                // without locations goes through the importer below.
                using (System.IO.FileStream locationStream = new System.IO.FileStream(locationPath, System.IO.FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        long llocationFileLength = locationStream.Length;

                        using (Obnevio.RepositoryAccess.WordLocationsWriter locationsWriter = curPage.WriteLocationsPagePart((int)llocationFileLength))
                        {
                            byte[] buf = new byte[8];

                            // The file is consumed in 8-byte strides, one rectangle per stride.
                            // The byte length of the whole file is what was passed to the writer
                            // above.
                            for (long l = 0; l < llocationFileLength; l += 8)
                            {
                                locationStream.Read(buf, 0, 8);

                                // Each 8-byte record holds four unsigned 16-bit little-endian
                                // values in this order: x, y, width, height. For example, bytes
                                // 0x10 0x01 give 16 + 1 * 256 = 272.
                                int x = (buf[0] + buf[1] * 256);
                                int y = (buf[2] + buf[3] * 256);
                                int width = (buf[4] + buf[5] * 256);
                                int height = (buf[6] + buf[7] * 256);

                                Obnevio.RepositoryAccess.Common.LfRectangle wordLoc
                                    = new Obnevio.RepositoryAccess.Common.LfRectangle(x, y, width, height);
                                locationsWriter.Write(wordLoc);
                            }
                        }
                    }
                    catch (EndOfStreamException)
                    {
                    }
                }

                textAdded = 1;
            }
            else if (!string.IsNullOrEmpty(textPath))
            {
                DocumentImporter imp = new DocumentImporter();
                imp.Document = context.CurrentDocument;
                imp.PagePosition = context.PageNumber + 1;
                // The importer overwrites pages starting at the current position instead of
                // inserting new ones.
                imp.OverwritePages = true;
               
                textAdded = imp.ImportText(textPath);
            }

            // The page position moves on by whichever added more, the image or the text. For
            // example, an image with 2 frames and text giving 1 page advance it by 2.
            context.PageNumber = context.PageNumber + Math.Max(pagesAdded, textAdded);
        }

        /// <summary>
        /// Read in the template
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        private void ILReadTemplate(ListImporterContext context, string input)
        {
            // The field values are cleared even when the template name is unchanged, so a second
            // STARTFIELDS with the same template starts from no values.
            context.CurrentTemplate = input;
            context.CurrentFieldValue.Clear();
        }

        private void ILReadField(ListImporterContext context, string input)
        {
            context.CurrentFieldValue.Add(input);
        }

        /// <summary>
        /// Exception with format to throw
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private ListImporterException NewIllegalFormatException(string line)
        {
            return new ListImporterException(string.Format("Illegal list format at '{0}'", line), null);
        }

        /// <summary>
        /// Wrapper exception
        /// </summary>
        /// <param name="line"></param>
        /// <param name="innerException"></param>
        /// <returns></returns>
        private ListImporterException NewListImporterException(string line, Exception innerException)
        {
            return new ListImporterException(string.Format("{0} when processing {1}", innerException.Message, line), innerException);
        }
        #endregion

        #region Helper : Fields
        /// <summary>
        /// Process the template on the current LF document
        /// </summary>
        private void ProcessFieldsData(ListImporterContext context)
        {
            // no template value to deal with
            if (string.IsNullOrEmpty(context.CurrentTemplate))
                return;

            // read the fields
            FieldValueCollection fields = new FieldValueCollection();
            // can throw exception is template is not found.
            TemplateInfo template = Template.GetInfo(context.CurrentTemplate, Session);
            // get the fields for this template
            FieldInfo[] templateFields = template.Fields;
            // Field values are matched to template fields by position. The first value after the
            // template name goes to the first field.
            for(int index = 0; index < templateFields.Length;index++)
            {
                FieldInfo tempField = templateFields[index];
                // status information is cached, refresh to ensure up-to-date.
                tempField.Refresh(false);

                // Fields with no listed value get the template default. If there is no default,
                // they are left out.
                if (index >= context.CurrentFieldValue.Count)
                {
                    // no info, so use default vale.
                    if (tempField.DefaultValue != null)
                        fields.Add(tempField.Name, tempField.DefaultValue);
                }
                else
                {
                    string strFieldVal = context.CurrentFieldValue[index];
                    // An empty listed value sets the field to null rather than leaving it out.
                    if (string.IsNullOrEmpty(strFieldVal))
                        fields.Add(tempField.Name, null);
                    else
                    {
                        // Autoname placeholders are expanded in field values too, and they advance
                        // the same counter used for names.
                        ProcessName(context, strFieldVal, out strFieldVal);
                        // check for date field
                        if (tempField.FieldType == FieldType.Date ||
                            tempField.FieldType == FieldType.OleDate)
                        {
                            DateTime dateValue;
                            // A value that does not parse as a date is passed on as text, and the
                            // server decides whether to accept it.
                            if (DateTime.TryParse(strFieldVal, out dateValue))
                                fields.Add(tempField.Name, dateValue);
                            else
                                fields.Add(tempField.Name, strFieldVal);
                        }
                        else if (tempField.FieldType == FieldType.Time)
                        {
                            DateTime dateValue;
                            // A fixed date is put in front so that a time-only value parses. Only
                            // the hour, minute, second and millisecond are kept.
                            if (DateTime.TryParse("04/12/2016 " + strFieldVal, out dateValue))
                            {
                                fields.Add(tempField.Name, new TimeOfDay(dateValue.Hour, dateValue.Minute, dateValue.Second, dateValue.Millisecond));
                            }
                            else
                                fields.Add(tempField.Name, strFieldVal);
                        }
                        // handle the other Field value, check for long value
                        else if (tempField.FieldType == FieldType.String)
                        {
                            // need to truncate long values
                            if (this.TruncateLongValues)
                            {
                                // Truncation keeps the first Length characters. A field of length
                                // 10 given 14 characters keeps the first 10.
                                if (strFieldVal != null && tempField.Length < strFieldVal.Length)
                                    fields.Add(tempField.Name, strFieldVal.Substring(0, tempField.Length));
                                else
                                    fields.Add(tempField.Name, strFieldVal);
                            }
                            else
                                fields.Add(tempField.Name, strFieldVal);
                        }
                        else
                        {
                            // add remaining field value
                            fields.Add(tempField.Name, strFieldVal);
                        }
                    }
                }
            }
            
            // add to current document, and save
            DocumentInfo LFDoc = context.CurrentDocument;
            try
            {
                // The template and all field values are set together and saved once.
                LFDoc.SetTemplate(template.Name, fields);
                LFDoc.Save();
            }
            catch (ObnevioRepositoryException)
            {
                ICollection<BadFieldValue> badfields = LFDoc.GetBadFieldValues();
                // Bad values are gathered into one message. Entries with the two error codes
                // listed below are left out of the text, but the exception is still thrown with
                // the other failures.
                if (badfields.Count > 0)
                {
                    StringBuilder sb = new StringBuilder(128);
                    sb.Append("Bad Field Values: ");

                    foreach (BadFieldValue badfield in badfields)
                    {
                        // Ignore for following error code and message.
                        //ExceptionCode.InvalidListValue (9039): 
                        // Upon submitting metadata to server. Fields with value set will be ignored by the server and not set. This applies to field and document templates.
                        //ExceptionCode.InvalidListEntry(9054):Value being set does not match any valid entry in the Value List.
                        if (badfield.ErrorCode != 9039 && badfield.ErrorCode != 9054)
                            sb.Append(string.Format("{0}({1})", badfield.ObjectName, badfield.Message));
                    }
                    throw new ObnevioRepositoryException(sb.ToString());
                }
                else
                {
                    // ignore and/or pass on the original exception as-is
                    throw;
                }
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Fixes the path
        /// </summary>
        /// <param name="basePath"></param>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        private string GetFullPath(string basePath, string relativePath)
        {
            // defaults to whatever is in the relativePath
            string full = relativePath;
            // need to fix the base path.
            string currentbase = basePath == null ? "" : basePath.TrimEnd('\\');
            string currentpath = relativePath;

            // Rooted paths, and every path when no base is given, are returned unchanged.
            if (!string.IsNullOrEmpty(currentbase) && !System.IO.Path.IsPathRooted(relativePath))
            {
                // no backslash, just use the file.
                if (currentpath.LastIndexOf('\\') == -1)
                {
                    full = currentbase + "\\" + currentpath;
                }
                else
                {
                    // remove folder from front
                    int removeindex = 0;
                    // Only leading ".\" and "..\" segments are consumed. Each "..\" removes one
                    // folder from the base. For example, base "C:\lists\batch" and "..\img\a.tif"
                    // give "C:\lists\img\a.tif". A dot followed by anything else stops the loop.
                    while (removeindex < currentpath.Length && currentpath[removeindex] == '.')
                    {
                        // .\
                        if (removeindex < currentpath.Length - 1 && currentpath[removeindex + 1] == '\\')
                        {
                            removeindex += 2;
                        }
                        // ..\
                        else if (removeindex < currentpath.Length - 2 && currentpath[removeindex + 1] == '.' &&
                            currentpath[removeindex+2] == '\\')
                        {
                            int slash = currentbase.LastIndexOf('\\');
                            if (slash != -1)
                            {
                                currentbase = currentbase.Substring(0, slash);
                            }
                            removeindex += 3;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // assemble the valid path
                    if (removeindex < currentpath.Length)
                    {
                        full = currentbase + "\\" + currentpath.Substring(removeindex);
                    }
                    // add a trailing back slash.
                    else
                    {
                        // A path made only of dot segments resolves to the adjusted base folder
                        // with a trailing backslash.
                        full = currentbase + "\\";
                    }
                }
            }
            return full;
        }

        /// <summary>
        /// Based on context, return volume info of default import volume
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private VolumeInfo GetImportVolume(ListImporterContext context)
        {
            //  Check if the context has a volume defined
            if (string.IsNullOrEmpty(context.CurrentVolume))
                return null;

            // The volume has been specified, get the information
            return Volume.GetInfo(context.CurrentVolume, Session);
        }

        /// <summary>
        /// Search through the folder to find the entry.
        /// </summary>
        /// <param name="parentFolder"></param>
        /// <param name="entryName"></param>
        /// <param name="entryType"></param>
        /// <returns></returns>
        private EntryInfo FindEntryInFolder(FolderInfo parentFolder, string entryName, EntryType entryType)
        {
            // A null result means no entry of that name exists in the folder.
            EntryInfo entryInfo = Entry.TryGetEntryInfo(parentFolder, entryName, parentFolder.Session);
            if (entryInfo == null)
                return null;

            // check if it matches any entry type.
            if (entryType == entryInfo.EntryType || (IsFolderType(entryType) == IsFolderType(entryInfo.EntryType)))
                return entryInfo;
            else
                return null;
        }

        private bool IsFolderType(EntryType type)
        {
            return (type == EntryType.Folder || type == EntryType.ShortcutToFolder);
        }



        /// <summary>
        /// Parse autoname characters in name, if requested.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="name"></param>
        /// <param name="finalName"></param>
        /// <returns></returns>
        private bool ProcessName(ListImporterContext context, string name, out string finalName)
        {
            if (AutonameParseName == true)
            {
                // The pattern matches a run of one or more percent signs followed by "(Count)".
                // Each pair of percent signs is an escape for one literal percent sign. An odd run
                // also consumes the counter. For example, "%(Count)" becomes the counter,
                // "%%(Count)" becomes the literal "%(Count)", and "%%%(Count)" becomes "%"
                // followed by the counter.
                Regex regex = new Regex(@"[%]+\(Count\)");
                StringBuilder sb = new StringBuilder();

                MatchCollection mc = regex.Matches(name);

                int lastindex = 0;

                foreach (Match match in mc)
                {
                    sb.Append(name.Substring(lastindex, match.Index - lastindex));
                    string val = match.Value;

                    // drop the "(Count)"
                    int lenofpercent = val.Length - "(Count)".Length;

                    // those percent signs get moved away.
                    for (int i = 0, mid = lenofpercent / 2; i < mid; i++)
                        sb.Append('%');

                    // if we have odd number of %, replace one with the counter.
                    if (lenofpercent % 2 == 0)
                    {
                        sb.Append(val.Substring(lenofpercent));
                    }
                    else
                    {
                        long counterInt = context.CounterValue;
                        // A length of zero or less writes the counter with no padding. Otherwise
                        // it is zero-padded to the given width, so counter 7 with length 4 gives
                        // "0007". A longer number is never cut, so 12345 stays "12345".
                        if (context.CounterValueLength <= 0)
                            sb.Append(Convert.ToString(counterInt));
                        else
                            sb.Append(counterInt.ToString(new String('0', context.CounterValueLength)));

                        // The counter only advances when a placeholder is actually substituted. It
                        // lives in the context, so numbering runs on across every document, folder
                        // and field processed in the same pass.
                        context.CounterValue = counterInt + 1;
                    }

                    lastindex = match.Index + match.Length;
                }

                // Text after the last match is kept. A name with no placeholder comes back
                // unchanged.
                if (lastindex < name.Length)
                    sb.Append(name.Substring(lastindex));

                finalName = sb.ToString();
                return true;
            }

            // no processing needed.
            finalName = name;
            return true;
        }
        
        /// <summary>
        /// Go down one level.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="inputFolderName"></param>
        private void FolderLevelDown(ListImporterContext context, string inputFolderName)
        {
            // Get the volume information for the current session.
            FolderInfo parentFolder = context.GetCurrentLFFolder();
            string foldername = inputFolderName;
            try
            {
                // An existing folder is reused as is. Only a new folder gets its name expanded for
                // autoname placeholders.
                FolderInfo existingFolder = (FolderInfo)FindEntryInFolder(parentFolder, foldername, EntryType.Folder);
                if (existingFolder == null)
                {
                    string finalName;
                    
                    if (ProcessName(context, foldername, out finalName))
                        foldername = finalName;

                    // need to create new folder
                    using (FolderInfo newFolderInfo = new FolderInfo(parentFolder.Session))
                    {
                        // UseExisting lets the create succeed if the folder appears between the
                        // search and the create.
                        newFolderInfo.Create(parentFolder, foldername, EntryNameOption.UseExisting);
                        newFolderInfo.Dispose();

                        context.FolderLevelDown(newFolderInfo);
                    }
                }
                else
                {
                    context.FolderLevelDown(existingFolder);
                }
            }
            catch (ObnevioRepositoryException re)
            {
                // For this error code, the folder is looked up again. If that fails, a folder with
                // a server-chosen unique name is created instead. Every other repository error is
                // passed on.
                if (re.ErrorCode == 9002)
                {
                    // not supporting multipath, it will go to the first folder we found.....
                    try
                    {
                        FolderInfo existingFolder = (FolderInfo)FindEntryInFolder(parentFolder, foldername, EntryType.Folder);
                        if (existingFolder == null)
                            throw new ObjectNotFoundException();

                        context.FolderLevelDown(existingFolder);
                    }
                    catch(Exception)
                    {
                        using (FolderInfo newFolderInfo = new FolderInfo(parentFolder.Session))
                        {
                            newFolderInfo.Create(parentFolder, foldername, EntryNameOption.MakeUnique);
                            newFolderInfo.Dispose();

                            context.FolderLevelDown(newFolderInfo);
                        }
                    }
                    
                }
                else
                    throw;
            }
        }

        private void RenameEntry(EntryInfo entry, string newName)
        {
            entry.MoveTo(entry.GetParentFolder(), newName, EntryNameOption.None);
        }

        /// <summary>
        /// Go up one level
        /// </summary>
        /// <param name="context"></param>
        private void FolderLevelUp(ListImporterContext context)
        {
            context.FolderLevelUp();
        }

        /// <summary>
        /// Helper to strip away the parenttheses
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string StripParenttheses(string input)
        {
            // The argument runs from the first "(" to the last ")". For example, "VOLUME(Vol1)"
            // gives "Vol1" and "FOLDERS()" gives "". If either parenthesis is missing, the whole
            // input is returned.
            int index = input.IndexOf('(');
            if (index != -1)
            {
                int rindex = input.LastIndexOf(')');
                if (rindex != -1)
                {
                    // Math.Max keeps the length at zero when ")" comes before "(".
                    return input.Substring(index + 1, Math.Max(0, rindex - index - 1));
                }
            }
            return input;
        }

        /// <summary>
        /// Helper to tokenize string.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="pos"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        private string ParseQuotedString(string source, ref int pos, string delimiter = null)
        {
            // start at where we would like to start.
            int index = Math.Max(0, pos);
            // also can works without delimiter.
            string usedelimiter = delimiter;

            StringBuilder sb = new StringBuilder(source.Length);

            // Parse text that is in quotes, remove back-slashes appropriately
            // Also handles escapes e.g. \" to "
            if (index < source.Length && (source[index]=='"') && (source.IndexOf('"',index+1) != -1))
            {
                // first token should start at "
                sb.Append(Tokenize(source, "\"", ref index));

                // now parse more quotes
                while(index >= 0 && index < source.Length)
                {
                    // Adjacent quoted segments are joined with a literal quote between them.
                    if (source[index] == '"')
                    {
                        sb.Append("\"");

                        // Advance to next only if we have more quotes.
                        if (index + 2 <= source.Length && source.IndexOf('"', index+2) != -1)
                        {
                            sb.Append(Tokenize(source, "\"", ref index));
                        }
                        else
                        {
                            index++;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                // bypass the leftover spaces.
                while (index >= 0 && index < source.Length && source[index] == ' ')
                {
                    index++;
                }
               
                // Move past the comma separator unless it is the last token
                if (index >= 0 && index < source.Length && source[index] == ',')
                {
                    index++;
                }
            }
            // do the ordinary tokenize process.
            else
            {
                // look for either specified delimiter or end-of-line standard delimiter
                int next = -1;
                if (String.IsNullOrEmpty(usedelimiter))
                {
                    // default to comma, if none specified.
                    usedelimiter = ",";
                    next = source.IndexOf(usedelimiter, index);
                }
                else
                {
                    // If a delimiter is given but absent, "\n" is tried instead. Lines from
                    // ReadLine never contain it, so the token becomes the rest of the line.
                    next = source.IndexOf(usedelimiter, index);
                    if (next == -1)
                    {
                        usedelimiter = "\n";
                        next = source.IndexOf(usedelimiter, index);
                    }
                }

                // If the token begins right at a delimiter, the field is empty. The position steps
                // past it and an empty string is returned, so positional arguments keep their
                // order.
                if (next != index)
                {
                    sb.Append(Tokenize(source, usedelimiter, ref index));
                }
                else
                {
                    index++;
                }
            }
            // pos may come back as -1, which every caller treats as "no more arguments".
            pos = index;
            return sb.ToString();
        }

        /// <summary>
        /// Helper to tokenize string.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="delimiter"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private string Tokenize(string input, string delimiter, ref int pos)
        {
            // Tokenize returns the text from pos up to the next character found in delimiter,
            // skipping any delimiter characters at the start. A pos of -1 means no text remains.
            // It is set when the token ends the string or its delimiter is the final character.
            // For example, with "Spanish,1,-1,1" and delimiter ",", successive calls return
            // "Spanish" (pos 8), "1" (pos 10), "-1" (pos 13) and "1" (pos -1).
            if (pos < 0 || pos >= input.Length)
                return "";

            // move to first non-delimiter
            int index = pos;
            // Runs of delimiters collapse, so ",,a" yields "a". An empty field between two commas
            // is skipped rather than returned as an empty token.
            for (; index < input.Length; index++)
                if (delimiter.IndexOf(input[index]) == -1)
                    break;

            if (index < input.Length)
            {
                int end = input.IndexOfAny(delimiter.ToCharArray(), index);
                if (end == -1)
                {
                    pos = -1;
                    return input.Substring(index);
                }

                // If the delimiter is the final character, nothing follows it, so the caller sees
                // -1 instead of a position equal to the length.
                if (end == input.Length - 1)
                    pos = -1;
                else
                    pos = end + 1;

                return input.Substring(index, end - index);
            }
            else
            {
                pos = -1;
                return "";
            }
        }




        /// <summary>
        /// Imports an image file to the current document
        /// </summary>
        /// <param name="LFDoc"></param>
        /// <param name="nPage"></param>
        /// <param name="imagePath"></param>
        /// <param name="bOCRImages"></param>
        /// <returns></returns>
        private int ImportImageFile(DocumentInfo LFDoc, int nPage, string imagePath, bool bOCRImages)
        {
            // assume we are not messing the frames around.
            int framesAdded = 0;
            // Every frame of the file becomes its own page, so the frame count is the number of
            // pages added.
            LfiBitmapDecoder decoder = new LfiBitmapDecoder(new Uri(Path.GetFullPath(imagePath)), System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat);
            framesAdded = decoder.Frames.Count;

            for (int frameIndex = 0; frameIndex < framesAdded; frameIndex++)
            {
                // GetTempFileName creates an empty file, so each frame's temporary file has to be
                // deleted in the finally block even when the import fails.
                string tempPath = System.IO.Path.GetTempFileName();
                string textPath = "";
                string locationPath = "";

                try
                {
                    bool isColorBased = IsColorBasedOnPaletteType(decoder.Frames[frameIndex]);

                    // need to do conversion
                    if (!IsServerCompatible(decoder, frameIndex))
                    {
                        if (!isColorBased)
                        {
                            LfiImageConverter converter = new LfiImageConverter();
                            converter.ConvertFile(imagePath,
                                frameIndex, tempPath, LfiContainerFormat.Tiff,
                                LfiBitmapCodec.Tiff_G4);
                        }
                        else
                        {
                            LfiImageConverter converter = new LfiImageConverter();
                            converter.ConvertFile(imagePath,
                                frameIndex, tempPath, LfiContainerFormat.Tiff,
                                LfiBitmapCodec.Tiff_GRay);
                        }
                    }
                    else if (framesAdded == 1)
                    {
                        // Client side convert not needed.  We can just use path.
                        System.IO.File.Copy(imagePath, tempPath, true);
                    }
                    else
                    {
                        // Multiple frames need to be split up
                        LfiImageConverter converter = new LfiImageConverter();
                        converter.ConvertFile(imagePath,
                            frameIndex, tempPath, decoder.ContainerFormat,
                            decoder.Frames[frameIndex].Codec);
                    }

                    // Pages are inserted after nPage in frame order. With nPage 3, frames 0 and 1
                    // become pages 4 and 5.
                    PageInfo pageinfo = LFDoc.InsertPage(nPage + frameIndex + 1);

                    using (FileStream tempPageStream = File.OpenRead(tempPath))
                    {
                        tempPageStream.Seek(0, SeekOrigin.Begin);

                        // The part length must be known before writing, so the temporary file is
                        // written completely before this point.
                        using (Stream pagestream = pageinfo.WritePagePart(PagePart.Image, (int)tempPageStream.Length))
                        {
                            tempPageStream.CopyTo(pagestream);
                        }
                    }

                    // Add OCR to the page
                    if (!string.IsNullOrEmpty(textPath))
                    {
                        pageinfo.ClearPagePart(PagePart.Text);
                        pageinfo.ClearPagePart(PagePart.Locations);

                        using (TextWriter writer = pageinfo.WriteTextPagePart())
                        {
                            using (StreamReader reader = File.OpenText(textPath))
                            {
                                char[] buffer = new char[16384];
                                while (!reader.EndOfStream)
                                {
                                    int charsRead = reader.Read(buffer, 0, buffer.Length);
                                    if (charsRead > 0)
                                        writer.Write(buffer, 0, charsRead);
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(locationPath))
                        {
                            using (System.IO.FileStream locationStream = new System.IO.FileStream(locationPath, System.IO.FileMode.Open, FileAccess.Read))
                            {
                                try
                                {
                                    long llocationFileLength = locationStream.Length;

                                    using (Obnevio.RepositoryAccess.WordLocationsWriter locationsWriter = pageinfo.WriteLocationsPagePart((int)llocationFileLength))
                                    {
                                        byte[] buf = new byte[8];

                                        for (long l = 0; l < llocationFileLength; l += 8)
                                        {
                                            locationStream.Read(buf, 0, 8);

                                            // Each record is 8 bytes holding x, y, width and
                                            // height as little-endian 16-bit values, the same
                                            // layout read in ILImportFiles.
                                            int x = (buf[0] + buf[1] * 256);
                                            int y = (buf[2] + buf[3] * 256);
                                            int width = (buf[4] + buf[5] * 256);
                                            int height = (buf[6] + buf[7] * 256);

                                            Obnevio.RepositoryAccess.Common.LfRectangle wordLoc
                                                = new Obnevio.RepositoryAccess.Common.LfRectangle(x, y, width, height);
                                            locationsWriter.Write(wordLoc);
                                        }
                                    }
                                }
                                catch (EndOfStreamException)
                                {
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // delete temporary file (ocr or page) if we have create one or more.
                    if (textPath != null && textPath != "")
                        DeleteTempFile(textPath);
                    if (locationPath != null && locationPath != "")
                        DeleteTempFile(locationPath);
                    // The temporary file is removed even when the import fails. Delete failures
                    // are swallowed by DeleteTempFile.
                    if (tempPath != imagePath)
                        DeleteTempFile(tempPath);
                }
            }
            return framesAdded;
        }

        /// <summary>
        /// Determine if needs color based on pixel format and palette
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        private bool IsColorBasedOnPaletteType(Obnevio.Imaging.LfiBitmapFrame frame)
        {
            System.Windows.Media.Imaging.BitmapPalette palette = frame.Palette;

            // With no palette, anything deeper than 1 bit per pixel counts as color.
            if (palette == null)
            {
                return frame.Format.BitsPerPixel > 1;
            }
            else
            {
                // Assume binary first
                bool isBinary = true;
                bool isDefault = false;

                foreach (System.Windows.Media.Color c in palette.Colors)
                {
                    if (c.R != c.G || c.R != c.B || c.G != c.B)
                    {
                        isBinary = false;
                        break;
                    }
                }

                // A palette counts as black and white only when it has exactly two entries, each
                // pure white or pure black. Any other palette, including a gray one, is treated as
                // color.
                if (isBinary == true && palette.Colors.Count == 2)
                {
                    if ((palette.Colors[0] == System.Windows.Media.Colors.White || palette.Colors[0] == System.Windows.Media.Colors.Black)
                        && (palette.Colors[1] == System.Windows.Media.Colors.White || palette.Colors[1] == System.Windows.Media.Colors.Black))
                    {
                        isDefault = true;
                    }
                }

                return !isDefault;
            }
        }

        /// <summary>
        /// Checks codec and container to verify it meets tiff or jpeg specifications.
        /// </summary>
        /// <param name="decoder"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool IsServerCompatible(Obnevio.Imaging.LfiBitmapDecoder decoder, int index)
        {
            if (index < 0 || index > decoder.Frames.Count)
                return false;

            // Accepted combinations are JPEG in a JPEG file, or, in a TIFF file, JPEG frames,
            // gray-codec frames deeper than 1 bit, and Group 4 frames of exactly 1 bit. Everything
            // else is converted.
            switch (decoder.ContainerFormat)
            {
                case Obnevio.Imaging.LfiContainerFormat.Jpeg:
                    return (decoder.Frames[index].Codec == LfiBitmapCodec.Jpeg);

                case Obnevio.Imaging.LfiContainerFormat.Tiff:
                    switch (decoder.Frames[index].Codec)
                    {
                        case Obnevio.Imaging.LfiBitmapCodec.Jpeg:
                            return true;
                        case LfiBitmapCodec.Tiff_GRay:
                            return decoder.Frames[index].Format.BitsPerPixel != 1;
                        case Obnevio.Imaging.LfiBitmapCodec.Tiff_G4:
                            return decoder.Frames[index].Format.BitsPerPixel == 1;
                        default:
                            return false;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets mime type from extension
        /// </summary>
        /// <param name="strExt"></param>
        /// <returns></returns>
        private string GetMimeType(string strExt)
        {
            string strMimeType = "application/unknown";
            string outlookMimeType = "application/msoutlook";
            if (string.IsNullOrEmpty(strExt))
                return strMimeType;

            // Registry keys are stored with a leading dot, so "pdf" is looked up as ".pdf".
            if (strExt[0] != '.')
                strExt= "." + strExt;

            // ".msg" always gets the Outlook type, whatever the registry says.
            if (string.Compare(".msg", strExt, true) == 0)
                return outlookMimeType;

            // The mime type comes from the "Content Type" value under HKEY_CLASSES_ROOT. If that
            // is missing, "application/unknown" is kept.
            using (RegistryKey mimeKey = Registry.ClassesRoot.OpenSubKey(strExt, false))
            {
                if (mimeKey != null && mimeKey.GetValue("Content Type") != null)
                    strMimeType = mimeKey.GetValue("Content Type").ToString();
            }

            return strMimeType;
        }

        /// <summary>
        /// Utility for deleting a temp file, fail silently on exception.
        /// </summary>
        /// <param name="path"></param>
        private void DeleteTempFile(string path)
        {
            try
            {
                System.IO.File.Delete(path);
            }
            catch
            {
                // do not report the temp file fail to delete.
            }
        }




        #endregion

        #region Internal utilities

        /// <summary>
        /// Holder class for the context of the current document.  Allow for nested lists.
        /// </summary>
        private class ListImporterContext
        {
            private DocumentInfo workingDocument;
            private string templateName;
            private Stack<FolderInfo> folders = new Stack<FolderInfo>();

            public ListImporterContext()
            {
                CurrentFieldValue = new List<string>();
                OCR = false;
                OcrLanguage = "ENGLISH";
                AutoOrient = false;
                OptimizationMode = OcrOptimizationMode.Balanced;
            }

            public FolderInfo GetCurrentLFFolder()
            {
                // This requires at least one folder on the stack. The importer always pushes
                // RootPath before any lookup.
                return folders.Peek();
            }

            public void FolderLevelUp()
            {
                // don't allow the folder to go about the top one, [0]
                if (folders.Count > 1)
                {
                    folders.Pop();
                }
            }

            public void FolderLevelDown(FolderInfo folder)
            {
                folders.Push(folder);
            }

            /// <summary>
            /// Counter value passed from list
            /// </summary>
            public long CounterValue { get; set; }
            /// <summary>
            /// Length of the va lue.
            /// </summary>
            public int CounterValueLength { get; set; }

            /// <summary>
            /// Path that includes others.
            /// </summary>
            public string WorkingDirectory { get; set; }
            
            public DocumentInfo CurrentDocument
            {
                get { return workingDocument; }
                set
                {
                    // Assigning a different document disposes the previous one and resets
                    // PageNumber to 0. Assigning the same instance changes nothing.
                    if (workingDocument != value)
                    {
                        if (workingDocument != null)
                            workingDocument.Dispose();

                        workingDocument = value;
                        PageNumber = 0;
                    }
                }
            }
            
            /// <summary>
            /// Current template for the document.  List file will always start the template when the 
            /// name of the document change.
            /// </summary>
            public string CurrentTemplate
            {
                get { return templateName; }
                set
                {
                    // Switching to a different template discards values collected for the old one.
                    if (value != templateName)
                    {
                        CurrentFieldValue.Clear();
                        templateName = value;
                    }
                }
            }

            /// <summary>
            /// Current volume name
            /// </summary>
            public string CurrentVolume { get; set; }

            /// <summary>
            /// Name of the document that is used to create the new LF document.
            /// </summary>
            public string CurrentLFDocumentName { get; set; }
            /// <summary>
            /// Fields values for the current document.
            /// </summary>
            public List<string> CurrentFieldValue { get; set; }

            /// <summary>
            /// Page number for where we are writing to
            /// </summary>
            public int PageNumber { get; set; }

            /// <summary>
            /// How duplicate document are handled
            /// </summary>
            public DuplicateOption CurrentDuplicateOption { get; set; }

            /// <summary>
            /// Whether or not to perform OCR on the document.
            /// </summary>
            public bool OCR { get; set; }

            /// <summary>
            /// Language to use for the OCR.
            /// </summary>
            public string OcrLanguage { get; set; }

            /// <summary>
            /// Whether or not to attempt to straighten
            /// </summary>
            public bool AutoOrient { get; set; }

            /// <summary>
            /// Page orientation
            /// </summary>
            public int Orientation { get; set; }

            /// <summary>
            /// OCR optimization mode.
            /// </summary>
            public OcrOptimizationMode OptimizationMode { get; set; }

            /// <summary>
            /// OCR rate in integer
            /// </summary>
            public int OptimizationModeInt { get; set; }
        }

        /// <summary>
        /// Used to show how we handle the duplicate document
        /// </summary>
        [Flags]
        private enum DuplicateOption
        {
            /// <summary>
            /// Only the Overwrite bit is tested. NewFile is the default value of the property.
            /// </summary>
            NewFile = 0x00,
            Overwrite = 0x01
        };
        #endregion


    }
}
