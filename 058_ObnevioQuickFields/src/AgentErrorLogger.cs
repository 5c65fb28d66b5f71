/*
 * Appends exception details as XML to the error file named on the running application's command
 * line, and writes to the Windows event log when that file's directory can't be created.
 * WriteError starts the file with an <Errors> root on first use and appends one Error element per
 * call. CloseLog appends the closing root tag, so the file is a complete XML document only after
 * CloseLog runs. Both public methods return quietly when there is no application instance or no
 * error file, swallow every exception, and serialize their file writes through one static lock.
 */
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Serialization;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Obnevio.QuickFields
{
    public static class AgentErrorLogger
    {
        #region Fields

        /// <summary>
        /// Guards the header creation and every append, so entries from threads in this process
        /// neither interleave nor overwrite the header; it does not coordinate with other
        /// processes.
        /// </summary>
        private static object loggerLock = new object();

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the specified error to the xml error file specified on the command line
        /// </summary>
        /// <param name="error">Error to be written</param>
        public static void WriteError(Exception error)
        {
            try
            {
                if (!BPApplication.HasInstance || error == null)
                    return;

                // The cast assumes the running application derives from QFApplicationBase; any
                // other type throws InvalidCastException, which the outer catch swallows.
                CommandLineArgs commands = ((QFApplicationBase)BPApplication.Instance).CommandLine;

                if (string.IsNullOrEmpty(commands.ErrorFile))
                    return;

                string directoryPath = Path.GetDirectoryName(commands.ErrorFile);

                if (!Directory.Exists(directoryPath))
                {
                    // If the directory can't be created, both that failure and the original error
                    // go to the event log; execution still continues, and the file write below
                    // then fails inside the outer catch.
                    try { Directory.CreateDirectory(directoryPath); }
                    catch (Exception createError)
                    {
                        //We didn't have permission to write to log,Will Write in event log for further investigation
                        WriteEventLogError(createError);
                        WriteEventLogError(error);
                    }
                }

                if (!File.Exists(commands.ErrorFile))
                {
                    lock (loggerLock)
                    {
                        // Checked again under the lock because WriteAllText replaces existing
                        // content; otherwise a thread that passed the outer check late could
                        // overwrite the header and entries another thread had already appended.
                        if (!File.Exists(commands.ErrorFile))
                            File.WriteAllText(commands.ErrorFile, @"<Errors>" + "\r\n");
                    }
                }

                StringBuilder builder = new StringBuilder();
                var writerSettings = new XmlWriterSettings();
                // Without the declaration each entry is a bare fragment, so the file keeps a
                // single <Errors> root with no repeated declarations inside it.
                writerSettings.OmitXmlDeclaration = true;
                writerSettings.Indent = true;
                writerSettings.Encoding = Encoding.UTF8;

                // Disposing the writer flushes it into the builder; the text is built outside the
                // lock so the lock covers only the append.
                using (var writer = XmlWriter.Create(builder, writerSettings))
                    WriteErrorToXml(error, writer);

                builder.AppendLine();

                lock (loggerLock)
                    File.AppendAllText(commands.ErrorFile, builder.ToString());
            }
            catch { }
        }

        /// <summary>
        /// Appends the closing element to the error file
        /// </summary>
        public static void CloseLog()
        {
            try
            {
                if (!BPApplication.HasInstance)
                    return;

                CommandLineArgs commands = ((QFApplicationBase)BPApplication.Instance).CommandLine;

                if (string.IsNullOrEmpty(commands.ErrorFile))
                    return;

                string directory = Path.GetDirectoryName(commands.ErrorFile);

                if (!Directory.Exists(directory))
                {
                    try { Directory.CreateDirectory(directory); }
                    catch { return; }
                }
                // The closing tag is appended only to an existing file, so a run that logged no
                // errors leaves no file; each call appends another closing tag.
                if (File.Exists(commands.ErrorFile))
                {
                    lock (loggerLock)
                        File.AppendAllText(commands.ErrorFile, "\r\n" + @"</Errors>");
                }
            }
            catch { }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes one Error element and recurses for loader and inner exceptions, so a chain A→B→C
        /// nests as Error/InnerException/Error/InnerException/Error.
        /// </summary>
        private static void WriteErrorToXml(Exception error, XmlWriter writer)
        {
            Type type = typeof(Exception);
            string helpLink = string.Empty;
            string message = string.Empty;

            // A null error still yields an Error element typed as Exception with an empty message;
            // a null entry in LoaderExceptions is written this way.
            if (error != null)
            {
                type = error.GetType();
                helpLink = error.HelpLink;
                message = error.Message;
            }

            writer.WriteStartElement("Error", string.Empty);
            // UTC in the invariant culture's general format, so timestamps read the same on any
            // machine's regional settings.
            writer.WriteAttributeString("Time", DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Type", type.Name);
            writer.WriteAttributeString("Message", message);

            // Try/catch on writing summary info in case for some reason we can't retrieve info from error (permissions?) and can't write it.
            // Better to write as much as possible rather than nothing at all.
            try
            {
                writer.WriteElementString("HelpLink", helpLink);
                if (error is System.Runtime.InteropServices.ExternalException)
                    XmlUtility.WriteElementString(writer, "ErrorCode", ((System.Runtime.InteropServices.ExternalException)error).ErrorCode);

                if (error is ReflectionTypeLoadException)
                {
                    ReflectionTypeLoadException loaderEx = (ReflectionTypeLoadException)error;
                    writer.WriteStartElement("LoaderExceptions");
                    foreach (Exception firstLoaderEx in loaderEx.LoaderExceptions)
                    {
                        WriteErrorToXml(firstLoaderEx, writer);
                    }
                    writer.WriteEndElement();
                }

                if (error != null && error.Data != null && error.Data.Count > 0)
                {
                    writer.WriteStartElement("Data");
                    foreach (object key in error.Data.Keys)
                    {
                        object value = error.Data[key];
                        string keyStr = key != null ? key.ToString() : string.Empty;
                        string valueStr = value != null ? value.ToString() : string.Empty;
                        writer.WriteStartElement("Item");
                        writer.WriteAttributeString("Key", keyStr);
                        writer.WriteAttributeString("Value", valueStr);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                if (error != null && error.InnerException != null)
                {
                    writer.WriteStartElement("InnerException");
                    WriteErrorToXml(error.InnerException, writer);
                    writer.WriteEndElement();
                }

                // An exception that was created but never thrown has no stack trace, so the
                // logger's own current stack, starting at this method, is recorded instead.
                if (error != null && string.IsNullOrEmpty(error.StackTrace))
                {
                    StackTrace st = new StackTrace();
                    writer.WriteElementString("Trace", st.ToString());
                }
                else if (error != null)
                {
                    writer.WriteElementString("Trace", error.StackTrace);
                }

                // Skipped, with any remaining children, if anything above throws.
                writer.WriteEndElement();
            }
            catch { }
        }

        /// <summary>
        /// Provides a way to log the error to event log if there was issue while trying to create/write error file.
        /// </summary>
        /// <param name="ex">Exception that was encountered while creating/writing log</param>
        private static void WriteEventLogError(Exception ex)
        {
            // nothing to log.
            if (ex == null)
                return;

            try
            {
                // write the exception to the event log in case if failed to write/create error file.
                StringBuilder bldr = new StringBuilder();
                // The entry holds the message, a blank line, then the full exception text with
                // type and stack trace.
                bldr.AppendLine(ex.Message);
                bldr.AppendLine();
                bldr.AppendLine(ex.ToString());
                EventLog.WriteEntry("Quick Fields Agent", bldr.ToString());
            }
            catch { }
        }

        #endregion
    }
}
