/*
 * A command record carried as JSON between processes; it names an operation plus the service URL,
 * entry id, version and read-only flag it applies to. Instances come from the factories, which
 * build them from a saved document info, from explicit values, or from a URL given on the command
 * line, or from deserialization. Serialize and TryDeserialize turn it into and out of text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    public class NamedPipeCommand
    {
        private NamedPipeCommand()
        {
        }

        /// <summary>
        /// This factory and the two after it copy the document info's fields and its sharing key.
        /// </summary>
        public static NamedPipeCommand CreateCommand_CheckInAndDeleteLocalCopy(ObnevioDocInfo obnevioDocInfo)
        {
            return CreateCommand(OperTypes.CheckInAndDeleteLocalCopy, obnevioDocInfo);
        }

        public static NamedPipeCommand CreateCommand_SaveToObnevioAndKeepCheckedOut(ObnevioDocInfo obnevioDocInfo)
        {
            return CreateCommand(OperTypes.SaveToObnevioAndKeepCheckedOut, obnevioDocInfo);
        }

        public static NamedPipeCommand CreateCommand_UndoCheckOutAndDeleteLocalCopy(ObnevioDocInfo obnevioDocInfo)
        {
            return CreateCommand(OperTypes.UndoCheckOutAndDeleteLocalCopy, obnevioDocInfo);
        }

        /// <summary>
        /// Unlike the factories that take a document info, this one leaves the sharing key null.
        /// </summary>
        public static NamedPipeCommand CreateCommand_DownloadAndCheckOut(string officeIntegrationServiceUrl, int entryId, int version, bool readOnly)
        {
            return CreateCommand(OperTypes.DownloadAndCheckOut, officeIntegrationServiceUrl, entryId, 
                version, readOnly);
        }

        private static NamedPipeCommand CreateCommand(OperTypes operType, ObnevioDocInfo obnevioDocInfo)
        {
            // A null info throws here instead of failing later at a field access.
            obnevioDocInfo = obnevioDocInfo ?? throw new ArgumentNullException(nameof(obnevioDocInfo));
            NamedPipeCommand command = CreateCommand(operType, obnevioDocInfo.OfficeIntegrationServiceUrl, obnevioDocInfo.EntryId,
                obnevioDocInfo.Version, obnevioDocInfo.ReadOnly);
            // The key kept with the local copy lets a monitor started after the download sign in.
            command.SharingKey = obnevioDocInfo.SharingKey;
            return command;
        }

        private static NamedPipeCommand CreateCommand(OperTypes operType, string officeIntegrationServiceUrl, int entryId, int version1, bool readOnly)
        {
            return new NamedPipeCommand()
            {
                OperType = operType,
                OfficeIntegrationServiceUrl = officeIntegrationServiceUrl,
                EntryId = entryId,
                Version1 = version1,
                ReadOnly = readOnly,
            };
        }

        /// <summary>
        /// Only the first argument is read, trimmed, and parsed as a URL. A missing or empty
        /// argument, or a URL that does not parse, gives null instead of an exception. A parsed URL
        /// without a sharing key throws.
        /// </summary>
        public static NamedPipeCommand CreateCommand_FromWebClientCommandLine(string[] webServiceCommandLineArgs)
        {
            string url = webServiceCommandLineArgs != null && webServiceCommandLineArgs.Length > 0 ? webServiceCommandLineArgs[0]?.Trim() : null;
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            var args = WebServiceArguments.ProcessUrl(url);
            if (args == null)
            {
                return null;
            }

            // Maps the URL's operation code; any unknown code, including none, falls back to
            // DownloadAndCheckOut.
            var operType = args.Operation switch
            {
                "co" => OperTypes.ManualDownloadAndCheckOut,
                "ci" => OperTypes.CheckInAndDeleteLocalCopy,
                "diff" => OperTypes.Diff,
                _ => OperTypes.DownloadAndCheckOut
            };

            return new NamedPipeCommand()
            {
                OperType = operType,
                LanguageCode = args.LanguageCode,
                OfficeIntegrationServiceUrl = args.CreateOfficeIntegrationServiceUrl(),
                EntryId = args.EntryId,
                Version1 = args.Version1,
                ReadOnly = args.OpenMode == WebServiceOpenMode.ReadOnly,
                SharingKey = args.SharingKey ?? throw new ArgumentNullException(nameof(args.SharingKey))
            };
        }

        /// <summary>
        /// Any exception from parsing becomes false with a null command, so malformed text never
        /// throws to the caller.
        /// </summary>
        public static bool TryDeserialize(string json, out NamedPipeCommand command)
        {
            try
            {
                command = JsonConvert.DeserializeObject<NamedPipeCommand>(json);
                return true;
            }
            catch 
            {
                command = null;
                return false;
            }
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Written as the enum's member name instead of its number, so both ends must agree on the
        /// names.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public OperTypes OperType { get; set; }
        public string LanguageCode { get; set; }
        public string OfficeIntegrationServiceUrl { get; set; }
        public string SharingKey { get; set; }
        public int EntryId { get; set; }
        /// <summary>
        /// Receives the version number from both the document info factories and the URL parser.
        /// </summary>
        public int Version1 { get; set; }
        public bool ReadOnly { get; set; }
    }
}
