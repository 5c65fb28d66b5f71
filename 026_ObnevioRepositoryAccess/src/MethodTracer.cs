using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Meant for a using block: the constructor logs the call and Dispose logs the elapsed time, so
    /// both lines share the caller's indentation.
    /// </summary>
    internal class EndOfCallTracer : IDisposable
    {
        private MethodTracerBase _tracer = null;
        private Stopwatch _timer = null;

        internal EndOfCallTracer(MethodTracerBase tracer)
        {
            _tracer = tracer;
            if (_tracer != null)
            {
                _tracer.TraceMethod();
                // The timer starts only when tracing is on, so Dispose writes nothing for an
                // uninitialized tracer.
                if(_tracer.IsInitialized())
                {
                    _timer = new Stopwatch();
                    _timer.Start();
                }
            }
        }

        internal EndOfCallTracer(MethodTracerBase tracer, object value)
        {
            _tracer = tracer;
            if(_tracer !=null)
            {
                if(value != null)
                {
                    _tracer.TraceMethod(value);
                }
                else
                {
                    _tracer.TraceMethod();
                }
                if (_tracer.IsInitialized())
                {
                    _timer = new Stopwatch();
                    _timer.Start();
                }
            }
        }

        public void Dispose()
        {
            // Clearing _tracer makes a second Dispose write nothing.
            if (_tracer != null && _timer != null)
            {
                string time = _timer.ElapsedMilliseconds.ToString() + " msecs";
                _tracer.TraceMethod(time);
                _tracer = null;
            }
        }
    }

    /// <summary>
    /// Provides logging for method calls
    /// The tracer needs to be initialized first before logging the methods that follow.
    /// </summary>
    public partial class MethodTracer
    {
        private static MethodTracerBase RATracer = new MethodTracerBase(1, "Obnevio.RepositoryAccess");
        private static System.Diagnostics.TraceListener RAFileListener = null;
        private static System.Diagnostics.TraceListener RAConsoleListener = null;
        private const string FileTracerName = "RAMethodTracer";
        private const string ConsoleTracerName = "ConsoleTracer";

        private static void InitializeMethodTracer()
        {
            if (RAConsoleListener == null)
            {
                RAConsoleListener = new System.Diagnostics.TextWriterTraceListener(System.Console.Out, ConsoleTracerName);
            }
            // Console-only setup: no file listener and no append separator.
            RATracer.Initialize(null, RAConsoleListener, false);
        }

        /// <summary/>
        public static void InitializeMethodTracer(string logFilePath)
        {
            InitializeMethodTracer(logFilePath, false);
        }

        /// <summary/>
        public static void InitializeMethodTracer(string logFilePath, bool logConsole)
        {
            // Process-wide settings on System.Diagnostics.Trace; they affect every Trace user in
            // the process, not just this tracer.
            System.Diagnostics.Trace.UseGlobalLock = true;
            System.Diagnostics.Trace.AutoFlush = true;
            if (RAFileListener != null)
            {
                // Reinitializing closes the earlier file listener before opening a new one, so two
                // listeners never hold the file.
                RAFileListener.Close();
            }
            // Checked before the listener creates the file, so the separator line is written only
            // when earlier output already exists.
            bool appendFile = System.IO.File.Exists(logFilePath);
            RAFileListener = new ThreadSafeTextWriterTraceListener(logFilePath, FileTracerName);
            if (logConsole)
            {
                // An existing console listener is reused and stays attached; logConsole false does
                // not remove one added earlier.
                if (RAConsoleListener == null)
                    RAConsoleListener = new ThreadSafeTextWriterTraceListener(System.Console.Out, ConsoleTracerName);
            }
            // Initialize clears the old listeners first, so listeners never pile up across calls.
            RATracer.Initialize(RAFileListener, RAConsoleListener, appendFile);
        }

        /// <summary/>
        public static void ShutdownMethodTracer()
        {
            // Locks the same object that Initialize and Close lock, so shutdown cannot interleave
            // with reinitialization.
            lock (RATracer)
            {
                if (RAFileListener != null)
                {
                    RAFileListener.Close();
                    RAFileListener = null;
                }
                RATracer.Close();
            }
        }

        /// <summary/>
        internal static MethodTracer GetMethodTracer()
        {
            return Instance;
        }
    }

    /// <summary>
    /// It looks like TextWriterTraceListener isn't thread safe. This isn't as fancy as 
    /// using locks through the entire WriteLine, Write, Flush, etc. sequence, but it should fix
    /// any issues with the output stream being accessed from multiple threads at once.
    /// </summary>
    internal sealed class ThreadSafeTextWriterTraceListener : System.Diagnostics.TextWriterTraceListener
    {
        private object writeLock = new object();

        /// <summary>
        /// Default Constructor -- everything is handled by base class
        /// </summary>
        public ThreadSafeTextWriterTraceListener() { }


        public ThreadSafeTextWriterTraceListener(System.IO.Stream stream) : base(stream) { }

        public ThreadSafeTextWriterTraceListener(System.IO.Stream stream, string name) : base(stream, name) { }

        public ThreadSafeTextWriterTraceListener(System.IO.TextWriter writer) : base(writer) { }

        public ThreadSafeTextWriterTraceListener(System.IO.TextWriter writer, string name) : base(writer, name) { }
        
        public ThreadSafeTextWriterTraceListener(string fileName) : base(fileName) { }

        public ThreadSafeTextWriterTraceListener(string fileName, string name) : base(fileName, name) { }

        /// <summary>
        /// Here's the thread safe bit
        /// </summary>
        /// <param name="message">The message to write</param>
        public override void Write(string message)
        {
            // Each single Write or WriteLine is serialized, but a sequence of calls from one
            // thread can still interleave with another thread's.
            lock (writeLock)
            {
                base.Write(message);
            }
        }

        /// <summary>
        /// Here's the thread safe bit
        /// </summary>
        /// <param name="message">The message to write</param>
        public override void WriteLine(string message)
        {
            lock (writeLock)
            {
                base.WriteLine(message);
            }
        }

    }

    internal sealed class MethodTracerBase
    {

        #region Private Member Variables

        private System.Diagnostics.TraceSource myTracer;
        private readonly string NameSpace;

        /// Initialized when the Initialize is executed.
        private bool initialized = false;
        /// <summary>
        /// Number of frames the StackTrace skips at its top; the tracer passes 1.
        /// </summary>
        private int offLevel;

        // White space definitions
        private const string OneSpace = " ";
        private const string TwoSpaces = "  ";

        // Caller level, which determines the number of spaces to apply to the log file.
        private const string LevelZero = "";
        private const string LevelOne = " ";
        private const string LevelTwo = "   ";
        private const string LevelThree = "    ";
        private const string LevelFour = "      ";
        /// <summary>
        /// Widths are 0,1,3,4,6,7 spaces for levels 0 to 5; GetLevelSpaces grows deeper levels from
        /// level 5.
        /// </summary>
        private const string LevelFive = "       ";
        
        #endregion

        #region Public Operations

        /// <summary>
        /// The namespace names the TraceSource and is also the namespace GetIndentLevel counts
        /// frames in.
        /// </summary>
        internal MethodTracerBase(int offLevel, string nameSpace)
        {
            this.offLevel = offLevel;
            NameSpace = nameSpace;
            this.myTracer = new System.Diagnostics.TraceSource(nameSpace);
        }


        /// <summary>
        /// Returns whether the tracer has been initialized
        /// </summary>
        public bool IsInitialized()
        {
            return this.initialized;
        }

        /// <summary>
        /// Method that can be call to log the method name without any values (usually for methods with no parameter values)
        /// </summary>
        public void TraceMethod()
        {
            if (this.initialized)
            {
                TraceCaller(null);
            }
            return;
        }

        /// <summary>
        /// Log the method name and with the value of the call.  
        /// Pass the parameter, the object, as a parameter in this method call to have its values logged.
        /// </summary>
        /// <param name="value"></param>
        public void TraceMethod(object value)
        {
            if (this.initialized)
            {
                TraceCaller(value != null ? value.ToString() : null);
            }
            return;
        }

        /// <summary>
        /// Log start time and the time as a parameter to the method
        /// </summary>
        /// <param name="value">The value logged with the method call</param>
        /// <returns>An EndOfCallTracer that logs the elapsed milliseconds when disposed, or null if the tracer is not initialized</returns>
        public EndOfCallTracer TraceMethodTime(object value)
        {
            if (this.initialized)
            {
                return new EndOfCallTracer(this, value);
            }
            return null;
        }

        #endregion

        #region Internal Operations

        // Suppose this is Method A nested in Method B, when called in Method A:
        //  Method A is the console output from within the method (based on level)
        //  Method B is the method name that was called.
        private void TraceCaller(string strValue)
        {
            // Time is taken first, so the timestamp is not delayed by stack walking.
            DateTime dTime = DateTime.Now;
            
            // Info on getting the caller's names
            //      http://support.microsoft.com/kb/821248
            StackTrace stackTrace = new StackTrace(offLevel); 

            // Jump the stack frames for this tracer and find the next frame
            int k = 0;
            // Skips this class's and EndOfCallTracer's frames but stops at the last frame, so
            // GetFrame(k) always has a frame to return.
            while ((k + 1) < stackTrace.FrameCount)
            {
                if (IsTracerClassMethod(stackTrace.GetFrame(k)))
                {
                    ++k;
                }
                else
                {
                    break;
                }
            }

            // Get the method name for the caller level
            MethodBase callerMethod = stackTrace.GetFrame(k).GetMethod();
            // DeclaringType can be null for some dynamically generated methods; this line assumes
            // it is not.
            string strClassname = callerMethod.DeclaringType.Name;
            
            string strMessage;
            if (strValue != null)
            {
                strMessage = strClassname + "." + callerMethod.Name + "(" + strValue + ")";
            }
            else
            {
                strMessage = strClassname + "." + callerMethod.Name;
            }
            // Deeper nesting of library frames means more indentation, so nested library calls
            // show as a tree.
            string whiteSpaces = GetLevelSpaces(GetIndentLevel(stackTrace));	// Spaces based on cal level
            // Example: 09:05:03.007 on thread 12 at level 2 gives "09:05:03.007 [012]
            // LongOperationReader.Read".
            string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0:D2}:{1:D2}:{2:D2}.{3:D3} [{4:D3}]{5}{6}", dTime.Hour, dTime.Minute,
                dTime.Second, dTime.Millisecond, Thread.CurrentThread.ManagedThreadId, whiteSpaces, strMessage);
            WriteLine(msg);
        }

        internal void Initialize(System.Diagnostics.TraceListener fileListener, System.Diagnostics.TraceListener consoleListener, bool append)
        {
            lock (this)
            {
                // Close resets the state and the listeners first, so repeated Initialize calls
                // never duplicate listeners or output.
                this.Close();

                // Make sure the listeners are added to the tracer's list of listeners.
                myTracer.Switch.Level = System.Diagnostics.SourceLevels.Information;
                if (fileListener != null)
                {
                    myTracer.Listeners.Add(fileListener);
                }
                if (consoleListener != null)
                {
                    myTracer.Listeners.Add(consoleListener);
                }

                // Mark as initialized
                this.initialized = true;

                // Begin logging info
                DateTime now = System.DateTime.Now;
                string date = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "{0:D4}-{1:D2}-{2:D2}", now.Year, now.Month, now.Day);
                string version = GetVersionName();
                string path = GetProcessName();
                if (append)
                {
                    WriteLine("\n=========================================");
                }
                WriteLine( date + " " + version);
                WriteLine("Current Process: " + path);
                WriteLine("Computer Name: " + Environment.MachineName + "\n");
            }
        }

        internal void Close()
        {
            lock (this)
            {
                this.initialized = false;
                myTracer.Listeners.Clear();
                // TraceSource.Close also closes its listeners, including the console one that
                // MethodTracer keeps for reuse.
                myTracer.Close();
            }
        }

        private static string GetVersionName()
        {
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            object[] attributes = myAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), false);
            System.Reflection.AssemblyName assemname = myAssembly.GetName();

            System.Text.StringBuilder nameBuilder = new System.Text.StringBuilder(64);
            nameBuilder.Append(assemname.Name);
            nameBuilder.Append(" (");
            // The file version attribute is preferred; the assembly version is used only when that
            // attribute is absent.
            if ((attributes == null) || (attributes.Length == 0))
            {
                // No version attribute, so use the one computed by the Visual Studio Build Process
                nameBuilder.Append(assemname.Version.ToString());
            }
            else
            {
                // Use RC version value.
                nameBuilder.Append(((System.Reflection.AssemblyFileVersionAttribute)attributes[0]).Version);
            }
            nameBuilder.Append(")");
            return nameBuilder.ToString();
        }

        private static string GetProcessName()
        {
            string path = "";
            int id = 0;
            try
            {
                System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
                id = process.Id;
                // The PID stays 0 if GetCurrentProcess fails, so the header still prints with the
                // exception message instead of a path.
                path = process.MainModule.FileName;
            }
            catch (Exception e)
            {
                // Running on something other than Windows (probably from within Mono).
                // Windows specific methods called in the try block handle this exception
                // not very elegently.
                path = String.Format("<{0}>", e.Message);
            }

            return String.Format("{0} [PID={1}]", path, id);
        }

        private static string GetLevelSpaces(int level)
        {
            if (level < 0)
                return LevelZero;

            if (level <= 5)
            {
                switch (level)
                {
                    case 0:
                        return LevelZero;
                    case 1:
                        return LevelOne;
                    case 2:
                        return LevelTwo;
                    case 3:
                        return LevelThree;
                    case 4:
                        return LevelFour;
                    default:
                        return LevelFive;
                }
            }
            else
            {
                // Beyond level 5 each level adds one space if odd and two if even, so level 6
                // gives 9 spaces and level 7 gives 10.
                if ((level % 2) == 1)	// if odd
                {
                    return GetLevelSpaces(level - 1) + OneSpace;
                }
                else
                {
                    return GetLevelSpaces(level - 1) + TwoSpaces;
                }
            }
        }

        private int GetIndentLevel(StackTrace stackTrace)
        {
            int count = 0;
            // Get calling method name
            StackFrame[] stackFrames = stackTrace.GetFrames();
            int i = 0;
            // Same skip as in TraceCaller, so counting starts at the first caller outside the
            // tracer.
            while (i < stackFrames.Length && IsTracerClassMethod(stackFrames[i]))
            {
                i++;
            }
            
            for (; i < stackFrames.Length; i++)
            {
                // Counts consecutive frames whose reflected type is in the tracer's namespace and
                // stops at the first frame outside it.
                if (stackFrames[i].GetMethod().ReflectedType.Namespace == this.NameSpace)
                {
                    count++;
                }
                else
                {
                    break;
                }
            }
            return count;
        }

        private bool IsTracerClassMethod(StackFrame frame)
        {
            Type methodClass = frame.GetMethod().DeclaringType;
            return (methodClass == typeof(MethodTracerBase)) || (methodClass == typeof(EndOfCallTracer)) || (methodClass == typeof(MethodTracer));
        }

        private void WriteLine(string s)
        {
            // Writes go to the listeners directly with a flush after each line, so the switch
            // level and TraceEvent filtering never apply.
            foreach (System.Diagnostics.TraceListener listener in myTracer.Listeners)
            {
                listener.WriteLine(s);
                listener.Flush();
            }
        }

        #endregion
    }
}
