using System;
using System.IO;
using System.Diagnostics;
using Obnevio.RepositoryAccess;

namespace Obnevio.DocumentServices
{
    //******************************************************************
    /// <summary>
    /// This is Document Services method traces.
    /// </summary>
    //******************************************************************
    public static class DSMethodTracer
    {
        static TraceListener DSFileListener;
        static TraceListener DSConsoleListener;
        const string FileTracerName = "DSMethodTracer";  
        const string ConsoleTracerName = "ConsoleTracer";

        private static MethodTracerBase DSTracer = new MethodTracerBase(1, "Obnevio.DocumentServices");

        /// <summary>
        /// Initializes DocumentServices method tracer.
        /// </summary>
        private static void InitializeMethodTracer()
        {
            // The console listener is created once and shared by both initialize paths; no file
            // listener is passed here.
            if (DSConsoleListener == null)
            {
                DSConsoleListener = new TextWriterTraceListener(Console.Out, ConsoleTracerName);
            }
            DSTracer.Initialize(null, DSConsoleListener, false);
        }

        //******************************************************************
        /// <summary>
        /// Initializes DocumentServices method tracer.
        /// This method should be called before all public methods in DocumentServices.
        /// </summary>
        /// <param name="logFilePath">The full path for log file.</param>
        //******************************************************************
        public static void InitializeMethodTracer(string logFilePath)
        {
            InitializeMethodTracer(logFilePath, false);
        }

        //******************************************************************
        /// <summary>
        /// Initializes DocumentServices method tracer.
        /// This method should be called before all public methods in DocumentServices.
        /// </summary>
        /// <param name="logFilePath">The full path for log file.</param>
        /// <param name="logConsole">Log traces to console or not.</param>
        //******************************************************************
        public static void InitializeMethodTracer(string logFilePath, bool logConsole)
        {
            // Re-initializing releases the earlier log file writer before a new one is opened, so
            // only one file listener stays open at a time.
            if (DSFileListener != null)
            {
                DSFileListener.Close();
            }

            /// Meets MS tracing's recommendation that unique name should be given, 
            /// so we don't need to worry about appending trace.
            bool logFileExist = File.Exists(logFilePath);
            DSFileListener = new TextWriterTraceListener(logFilePath, FileTracerName);
            // An existing console listener is kept and reused, and passing false leaves it
            // unchanged, so console output cannot be switched off by this overload.
            if (logConsole && DSConsoleListener == null)
            {
                DSConsoleListener = new TextWriterTraceListener(Console.Out, ConsoleTracerName);
            }
            DSTracer.Initialize(DSFileListener, DSConsoleListener, logFileExist);
        }

        //******************************************************************
        /// <summary>
        /// Closes tracers.
        /// Close tracers will release all tracing resources, including log file writter, access the log file after this call will generate file access exception.
        /// </summary>
        //******************************************************************
        public static void ShutdownMethodTracer()
        {
            // Locking the tracer keeps a shutdown from interleaving with other code that locks the
            // same object.
            lock (DSTracer)
            {
                if (DSFileListener != null)
                {
                    DSFileListener.Close();
                    // Clearing the field makes a later initialize skip closing a listener that is
                    // already closed.
                    DSFileListener = null;
                }

                DSTracer.Close();
            }
        }

        internal static MethodTracerBase GetMethodTracer()
        {
            return DSTracer;
        }

    }
}
