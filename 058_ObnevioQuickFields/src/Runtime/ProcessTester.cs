using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.IO;

using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;

namespace Obnevio.QuickFields.Runtime
{
    #region ProcessTester

    /// <summary>
    /// Runs test in the specified context.
    /// </summary>
    public class ProcessTester : IDisposable
    {
        #region TestProcessException

        /// <summary>
        /// An <see cref="Exception"/> thrown when an error occurs testing processes.
        /// </summary>
        public class TestProcessException : Exception
        {
            /// <summary>
            /// Creates a new instance of <see cref="TestProcessException"/>.
            /// </summary>
            public TestProcessException()
            {
                // Result reads this entry back by cast, so every constructor except the
                // serialization one must store it.
                this.Data["TestProcessResult"] = TestProcessResult.Unknown;
            }

            /// <summary>
            /// Creates a new instance of <see cref="TestProcessException"/>.
            /// </summary>
            /// <param name="result">A <see cref="TestProcessResult"/> value identifying
            /// the test process error.</param>
            /// <param name="filePath">The original image.</param>
            public TestProcessException(TestProcessResult result, string filePath) : this(GetErrorMessage(result, null, filePath), result, null) { }

            /// <summary>
            /// Creates a new instance of <see cref="TestProcessException"/>.
            /// </summary>
            /// <param name="result">A <see cref="TestProcessResult"/> value identifying
            /// the test process error.</param>
            /// <param name="innerException">The exception that was thrown when testing
            /// the process.</param>
            /// <param name="filePath">The original image.</param>
            public TestProcessException(TestProcessResult result, Exception innerException, string filePath) : this(GetErrorMessage(result, innerException, filePath), result, innerException) { }

            /// <summary>
            /// Creates a new instance of <see cref="TestProcessException"/>.
            /// </summary>
            /// <param name="message">The message that describes the error.</param>
            /// <param name="result">A <see cref="TestProcessResult"/> value identifying
            /// the test process error.</param>
            /// <param name="innerException">The exception that was thrown when testing
            /// the process.</param>
            public TestProcessException(string message, TestProcessResult result, Exception innerException) : base(message, innerException)
            {
                this.Data["TestProcessResult"] = result;
            }
        
            /// <summary>
            /// Creates a new instance of <see cref="TestProcessException"/>.
            /// </summary>
            /// <param name="info">The object that holds the serialized object data.</param>
            /// <param name="context">The contextual information about the source or destination.</param>
            public TestProcessException(SerializationInfo info, StreamingContext context) : base(info, context) { }

            /// <summary>
            /// Gets the process test result associated with this exception.
            /// </summary>
            public TestProcessResult Result
            {
               // The value is kept in Data; a missing entry makes the cast throw.
               get { return (TestProcessResult)this.Data["TestProcessResult"]; }
            }
        }

        #endregion

        #region RunProcessState

        /// <summary>
        /// Provides data to the background thread (data that crosses threads).
        /// </summary>
        private class RunProcessState : IDisposable
        {
            private ProcessProxy testProxy;
            private ManualResetEvent handle;
            private CultureInfo culture;

            public RunProcessState(ProcessProxy testProxy)
            {
                this.testProxy = testProxy;
                this.handle = new ManualResetEvent(false);
                // Captured on the calling thread so the pool thread can run under the same UI
                // culture.
                this.culture = CultureInfo.CurrentUICulture;
            }

            #region Properties

            /// <summary>
            /// Gets the <see cref="ProcessProxy"/> to test.
            /// </summary>
            public ProcessProxy TestProxy
            {
                get { return this.testProxy; }
            }

            /// <summary>
            /// Gets the document to use to test the process against.
            /// </summary>
            public string ImagePath { get; set; }

            /// <summary>
            /// Gets the page returned from a <see cref="ProcessTester"/> that's being run asynchronously.
            /// </summary>
            public QFPage ResultPage { get; set; }

            /// <summary>
            /// Gets an error that occurs running a test in the context of the thread-pool.
            /// </summary>
            public Exception Error { get; set; }

            /// <summary>
            /// Gets the culture associated with this request.
            /// </summary>
            public CultureInfo Culture
            {
                get { return this.culture; }
            }

            /// <summary>
            /// Gets an <see cref="EventWaitHandle"/> used to synchronize a background
            /// thread.
            /// </summary>
            public EventWaitHandle WaitHandle
            {
                get { return this.handle; }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                this.handle.Close();
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Specifies conditions to use while testing a process.
        /// </summary>
        [Flags()]
        public enum Options
        {
            /// <summary>
            /// Specifies no options.
            /// </summary>
            None = 0,

            /// <summary>
            /// Specifies to create a copy of all documents before testing them.  Without specifying this option, the test process
            /// will modify the specified images when testing process modify images.
            /// </summary>
            MakeCopy = 1, //000000001

            /// <summary>
            /// Specifies to run the test process asynchronously.  Specifying this option allows user-actions to occur while
            /// the proccess tester is running.
            /// </summary>
            RunAsynch = 2,//000000010

            /// <summary>
            /// Specifies to not generate exceptions for any errors in the test.
            /// </summary>
            NoExceptions = 4,//000000100

            /// <summary>
            /// Specifies to automatically view the resulting test image when the specified process is testing.
            /// </summary>
            AutoViewItem = 8,//000001000

            /// <summary>
            /// Specifies to only test the specified process (ignore images processes before or after that processs).  Caution: This option
            /// causes the <see cref="ProcessTester"/> to ignore image processes before or after the specified
            /// process when run.  Unless the specified processes is a script, form processes, custom engine or OCR, one can not 
            /// expect meaningful output by using this option, which is why it is not for external use.
            /// </summary>
            SingleProcessTest = 16,//000010000

            /// <summary>
            /// Specifies to run the test on the sample E-document as opposed to the sample image.
            /// </summary>
            UseSampleEDoc = 32,//000100000

            /// <summary>
            /// Specifies to use the default options.
            /// </summary>
            Default = MakeCopy | AutoViewItem
        }

        /// <summary>
        /// Defines a result from calling <see cref="ProcessTester.TestProcesses(ProcessProxy, string)"/>
        /// </summary>
        public enum TestProcessResult
        {
            /// <summary>
            /// The specified processes were tested successfully.
            /// </summary>
            Success,

            /// <summary>
            /// The specified processes were not tested as there are no processes to test.
            /// </summary>
            NoProcesses,

            /// <summary>
            /// The specified processes were not tested as the original image could not be found.
            /// </summary>
            OriginalImageNotFound, 

            /// <summary>
            /// The specified processes were not tested as the original image is an empty file.
            /// </summary>
            OriginalImageEmpty,

            /// <summary>
            /// The specified processes were not tested as as no images were specified to test the processes on.
            /// </summary>
            NoImageSpecified,

            /// <summary>
            /// The result of the specified processes has not yet been determined.
            /// </summary>
            InProgress,

            /// <summary>
            /// The specified processes were not tested as the result of an engine tester could not be found.
            /// </summary>
            ProcessError,

            /// <summary>
            /// The specified processes were tested, but an unknown exception occurred while testing the processes.
            /// </summary>
            Unknown
        }

        #region TestProcessLock

        /// <summary>
        /// Synchronizes <see cref="ProcessTester"/> objects such that no two
        /// processes are being tested as the same time (because it could end
        /// up causes hangs, crashes, etc.
        /// </summary>
        public class TestProcessLock : IDisposable
        {
            private bool canTest;

            /// <summary>
            /// Gets a value indicating if another instance of a test processor
            /// is running the process tester.
            /// </summary>
            public bool CanTest
            {
                get { return this.canTest; }
            }

            /// <summary>
            /// Creates a new isntance of <see cref="TestProcessLock"/>
            /// </summary>
            public TestProcessLock()
            {
                // Atomically takes the shared flag from 0 to 1; only the instance that wins the
                // exchange may test and later reset it.
                this.canTest = Interlocked.CompareExchange(ref testProcessLock, 1, 0) == 0;
            }

            /// <summary>
            /// Releases the lock (if <see cref="CanTest"/> is <see langword="true"/>.
            /// </summary>
            public void Dispose()
            {
                if (this.canTest)
                {
                    // Only the owner resets the flag, so a failed request never frees another
                    // tester's lock.
                    testProcessLock = 0;
                }
            }
        }

        #endregion

        #region Fields
        
        /// <summary>
        /// 0 when no test is running, 1 while a TestProcessLock owns it; shared by all instances.
        /// </summary>
        private static int testProcessLock;

        private ProcessTester.TestProcessResult lastResult;
        private Exception lastException;

        private Options testOptions = Options.Default;

        private TestProcessLock processlock;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating if another <see cref="ProcessTester"/> is already running.
        /// </summary>
        public static bool CanTestProcess
        {
            get { return testProcessLock == 0; }
        }

        /// <summary>
        /// Gets the result of the last time this <see cref="ProcessTester"/> instance
        /// ran the test processes.
        /// </summary>
        public TestProcessResult LastResult
        {
            get { return this.lastResult; }
        }

        /// <summary>
        /// Gets any exception thrown the last time this <see cref="ProcessTester"/> instance
        /// ran the test processes.  This exception may also be returned as an Inner
        /// exception wrapped in a <see cref="TestProcessException"/> if the <see cref="Options.NoExceptions"/>
        /// is not specified when calling this <see cref="ProcessTester"/>.
        /// </summary>
        public Exception LastException
        {
            get { return this.lastException; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the equivalent error message of the specified <see cref="TestProcessResult"/>.
        /// </summary>
        /// <param name="result">A <see cref="ProcessTester.TestProcessResult"/> value 
        /// indicating the test processing error.</param>
        /// <param name="error">The exception that was thrown when testing the
        /// process.</param>
        /// <param name="filePath">The original image.</param>
        public static string GetErrorMessage(TestProcessResult result, Exception error, string filePath)
        {
            switch (result)
            {
                case TestProcessResult.OriginalImageNotFound:
                    return ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, 800, filePath);
                case TestProcessResult.OriginalImageEmpty:
                    return ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, 801, filePath);
                case TestProcessResult.NoImageSpecified:
                    return ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, 802);

                case TestProcessResult.ProcessError:
                    if (error != null)
                    {
                        return ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, 803, error.Message);
                    }
                    return ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, 805);

                case TestProcessResult.Unknown:
                    if (error != null)
                    {
                        return ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, 804, error.Message);
                    }
                    return ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, 805);

                default:
                    return ER.FormatErrorMessage(ER.ErrorType.InvalidOperation, 805);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the lock jon testing.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="ProcessTester"/> using
        /// the default test options.
        /// </summary>
        public ProcessTester()
        {
            this.processlock = RequestLock();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ProcessTester"/> using
        /// the specified test options.
        /// </summary>
        /// <param name="options">A <see cref="Options"/> value to use while testing
        /// the specified process.</param>
        public ProcessTester(Options options)
            : this()
        {
            this.testOptions = options;
        }

        #endregion

        #region TestProcesses
        
        /// <summary>
        /// Tests the specified process (or all processes to be run before this process) on the
        /// specified image document using the specified test options.
        /// </summary>
        /// <param name="proxy">The process or process set (script, form identification, custom engine series or OCR) to test.</param>
        /// <param name="imagePath">The source image to test the specified process on.</param>
        /// <returns>The test results from the specified processed.  This method will return <see langword="null"/> if
        ///  another process test is already running.
        /// </returns> 
        /// <exception cref="TestProcessException">Thrown when an error occurs testing any of the processes (when <see cref="Options.NoExceptions"/>
        /// is not specified when calling this <see cref="ProcessTester"/>.
        /// </exception>
        public QFPage TestProcesses(ProcessProxy proxy, string imagePath = null)
        {
            try
            {
                if (this.processlock != null && !this.processlock.CanTest)
                {
                    return null;
                }

                // The state owns the wait handle; leaving this block closes it, so the worker
                // checks IsClosed before signalling.
                using (RunProcessState state = new RunProcessState(proxy))
                {
                    state.ImagePath = imagePath;
                    // If the work item cannot be queued, nothing is run and the method falls
                    // through to return null.
                    if (ThreadPool.QueueUserWorkItem(new WaitCallback(RunProcesses), state))
                    {
                        //Synchroniously wait to return the page from the background thread.
                        do
                        {
                            // Pumps the message loop while waiting so the UI keeps painting and
                            // responding; the 50 ms timeout bounds how long each pass blocks.
                            // Re-entrant UI events can run here.
                            System.Windows.Forms.Application.DoEvents();
                        }
                        while (!state.WaitHandle.WaitOne(50, false));

                        // A null page with no error means nothing was tested (no sample document
                        // or no designer), and the method returns null.
                        if (state.ResultPage != null)
                        {
                            return state.ResultPage;
                        }
                        else if (state.Error != null)
                        {
                            // Rethrows on the calling thread; the exception raised on the pool
                            // thread is carried here through the state.
                            throw state.Error;
                        }
                    }
                }
            }
            finally
            {
                // The lock is released after a single run, so each instance tests at most once; a
                // later call finds no lock and proceeds without one.
                if (this.processlock != null)
                {
                    this.processlock.Dispose();
                    this.processlock = null;
                }
            }

            return null;
        }

        /// <summary>
        /// Views the specified test page in the primary document viewer.
        /// </summary>
        /// <param name="testPage">The test page.</param>
        /// <param name="hasOCR">Indicates <paramref name="testPage"/> has OCR results.</param>
        public virtual void ViewTestPage(SampleImage testPage, bool hasOCR)
        {
            if (testPage != null && BPManager.Instance.ItemViewer != null)
            {
                BPViewerOptions viewerOptions = BPViewerOptions.CreateItemOptions(testPage.TestedPage);
                if (hasOCR)
                {
                    if (BPManager.Instance.ItemViewer.InvertPanels)
                        viewerOptions.Panel1Visible = true;
                    else
                        viewerOptions.Panel2Visible = true;
                }
                viewerOptions.ImageOptions.RefreshDisplay = true;
                BPManager.Instance.CurrentItemDesigner.ViewItem(testPage, viewerOptions);
            }
        }

        /// <summary>
        /// Creates a lock on processes tested to begin testing processes.
        /// </summary>
        protected static TestProcessLock RequestLock()
        {
            return new TestProcessLock();
        }

        /// <summary>
        /// Runs the test processes in a background thread.
        /// </summary>
        /// <param name="state">A <see cref="RunProcessState"/> object containing the necessary objects to
        /// run the set of test processes.  When <see cref="RunProcesses"/> completes, it sets
        /// the <see cref="ManualResetEvent.Set"/> to support blocking the main thread until
        /// the process tester is complete.</param>
        protected void RunProcesses(object state)
        {
            RunProcessState ctx = (RunProcessState)state;
            // Pool threads do not inherit the caller's UI culture; setting it keeps resource text
            // in the user's language.
            if (ctx.Culture != null)
            {
                try
                {
                    Thread.CurrentThread.CurrentUICulture = ctx.Culture;
                }
                catch
                {
                    //No need to throw exception as this is unlikely to be an issue.
                }
            }

            // Every outcome must reach the finally block, or the calling thread would pump
            // messages forever.
            try
            {
                ProcessProxy testProxy = ctx.TestProxy;

                //This list resolves any Conditional or Local-only processes
                //that should be considered in the resulting test run.
                ProcessList testProcesses = this.GetTestProcesses(testProxy);

                if (this.HasOption(Options.UseSampleEDoc))
                {
                    ISampleEDocDesigner designer;
                    // A single-process test uses the e-document from the designer being viewed;
                    // otherwise it comes from the session's pre-processing designer.
                    if (this.HasOption(Options.SingleProcessTest))
                    {
                        designer = BPManager.Instance.CurrentItemDesigner as ISampleEDocDesigner;
                    }
                    else 
                    {
                        designer = BPItemDesigner.CreateItemDesigner(BPManager.Instance.CurrentSession.PreProcessing) as ISampleEDocDesigner;
                    }
                    if (designer != null && designer.SampleEDoc != null)
                    {
                        ctx.ResultPage = this.TestProcesses(testProcesses, testProxy, designer.SampleEDoc);
                    } 
                }
                else
                {
                    ISampleImage defaultImage = this.GetSampleImage(testProxy);

                    // An explicit path wins over the sample image; text and location files go only
                    // with the sample image, but the sample is still passed as the parent.
                    if (!string.IsNullOrEmpty(ctx.ImagePath))
                    {
                        ctx.ResultPage = this.TestProcesses(testProcesses, null, ctx.ImagePath, null, null, testProxy, defaultImage);
                    }
                    else if (defaultImage != null)
                    {
                        ctx.ResultPage = this.TestProcesses(testProcesses, null, defaultImage.ImageFile, defaultImage.TextFile, defaultImage.LocFile, testProxy, defaultImage);
                    }
                }
            }
            catch (Exception e)
            {
                ctx.Error = e;
            }
            finally
            {
                // The handle may already be closed if the caller left its using block; Set on a
                // closed handle would throw.
                if (!ctx.WaitHandle.SafeWaitHandle.IsClosed && !ctx.WaitHandle.SafeWaitHandle.IsInvalid)
                {
                    ctx.WaitHandle.Set();
                }
            }
        }

        /// <summary>
        /// Runs the specified <paramref name="testProcesses"/> on the specified sample document.
        /// </summary>
        /// <param name="testProcesses">The list of processes to test.  This list may differ from the explicitly defined processes if the
        /// specified <paramref name="proxy"/> is a child of a conditional set.</param>
        /// <param name="proxy">The user-selected process to test.</param>
        /// <param name="edoc">The electronic document to use to test the processes against.</param>
        /// <returns>The resolved result image after performing the specified test pages.</returns>
        private QFPage TestProcesses(ProcessList testProcesses, ProcessProxy proxy, QFElectronicDocument edoc)
        {
            return TestProcesses(testProcesses, edoc.ElectronicFile, null, null, null, proxy, null);
        }

        /// <summary>
        /// Runs the specified <paramref name="testProcesses"/> on the specified image, text and location files.
        /// </summary>
        protected QFPage TestProcesses(ProcessList testProcesses, string imageFile, string textFile, string locFile)
        {
            return TestProcesses(testProcesses, null, imageFile, textFile, locFile, null, null);
        }

        /// <summary>
        /// Runs the specified <paramref name="testProcesses"/> on either the specified electronic document
        /// or the specified image, text and location files.
        /// </summary>
        protected virtual QFPage TestProcesses(ProcessList testProcesses, string edocFile, string imageFile, string textFile, string locFile, 
            ProcessProxy proxy, ISampleImage parentImage)
        {
            bool isEdocTest = !string.IsNullOrEmpty(edocFile);
            QFPage resultPage = null;
            SampleImage testedSample = null;
            int parentImageID = -1;

            // The electronic-document branch does not copy files or set a test context key.
            if (isEdocTest)
            {
                //Edoc tests are stateless; they do not modify the page/document as it proceses them.
                // Thus there is no reason to create the sample image's copy of the page/document/doctypedef.
                testedSample = new SampleImage(true);
            }
            else
            {
                // Missing files become empty strings, which the copy branch below uses to skip
                // them.
                if (!File.Exists(imageFile))
                {
                    imageFile = string.Empty;
                }
                if (!File.Exists(textFile))
                {
                    textFile = string.Empty;
                }
                if (!File.Exists(locFile))
                {
                    locFile = string.Empty;
                }

                //Find the parent image number if any.
                SampleImage testImage = parentImage as SampleImage;
                if (testImage != null)
                {
                    parentImageID = testImage.SampleImageNumber;
                }

                // Create test image object
                if (HasOption(Options.MakeCopy))
                {
                    // With MakeCopy each file is assigned to the sample and then read back, so the
                    // test runs on the sample's path rather than on the original.
                    testedSample = new SampleImage(true);
                    if (imageFile != string.Empty)
                    {
                        testedSample.ImageFile = imageFile;
                        imageFile = testedSample.ImageFile;
                    }

                    if (textFile != string.Empty)
                    {
                        testedSample.TextFile = textFile;
                        textFile = testedSample.TextFile;
                    }

                    if (locFile != string.Empty)
                    {
                        testedSample.LocFile = locFile;
                        locFile = testedSample.LocFile;
                    }
                }
                else
                {
                    testedSample = new SampleImage(imageFile, textFile, locFile);
                    // Without a copy the sample refers to the original files, which processes that
                    // modify images will change.
                    testedSample.KeepImage = true;
                }

                if (proxy != null && proxy.Parent != null)
                {
                    // Parent is process set so get grandparent to handle using current process being edited and not an old one
                    if (proxy.IsTemporary)
                    {
                        testedSample.TestContextKey = proxy.Parent.Parent.Key;
                    }
                    else
                    {
                        testedSample.TestContextKey = proxy.Parent.Key;
                    }
                }
            }

            try
            {
                using (StringWriter sw = new StringWriter())
                {
                    using (XmlWriter writeXML = XmlWriter.Create(sw))
                    {
                        // An empty list records NoProcesses and returns null without throwing.
                        if (testProcesses.Count > 0)
                        {
                            //Test the current settings.
                            testProcesses.Publish(writeXML, null);

                            writeXML.Flush();

                            if (isEdocTest)
                            {
                                // Only the first page of the e-document result is kept.
                                foreach (Page page in BPManager.Instance.SessionProcessor.TestEDocProcess(sw.ToString(), edocFile).Pages)
                                {
                                    resultPage = (QFPage)page;
                                    break;
                                }
                            }
                            else
                            {
                                resultPage = (QFPage)BPManager.Instance.SessionProcessor.TestProcesses(sw.ToString(), imageFile, textFile, locFile, parentImageID);
                            }

                            //Find the names of each tested process
                            //If multiple processes are tested, we will defer to naming the sample to the generic "Test" document name
                            int enabledCount = 0;
                            ProcessProxy firstEnabledProcess = null;
                            foreach (ProcessProxy proc in testProcesses)
                            {
                                enabledCount += proc.Enabled ? 1 : 0;
                                if (firstEnabledProcess == null && proc.Enabled)
                                {
                                    firstEnabledProcess = proc;
                                }
                            }

                            this.lastResult = TestProcessResult.Success;
                            testedSample.TestedPage = resultPage;

                            string activeProcessNames = string.Empty;
                            if (enabledCount > 1)
                            {
                                activeProcessNames = string.Format(Resources.SamplePages_RecentTest_Multiple, enabledCount);
                            }
                            else if (firstEnabledProcess != null)
                            {
                                activeProcessNames = firstEnabledProcess.Name;
                            }
                            testedSample.Name = string.Format(Resources.SamplePages_RecentTestFormat, activeProcessNames, DateTime.Now.ToShortTimeString());
                            testedSample.ParentImage = parentImage;
                            return resultPage;
                        }
                        else
                        {
                            this.lastResult = TestProcessResult.NoProcesses;
                            return null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // With NoExceptions this records the failure and returns null; otherwise it throws
                // a TestProcessException wrapping the error.
                return this.ThrowHelper(TestProcessResult.Unknown, e, imageFile);
            }
            finally
            {
                // Runs even after a failure; the result is shown only when a page was produced.
                // With NoExceptions the viewer is still opened for a successful page.
                if (this.HasOption(Options.AutoViewItem) && testedSample.TestedPage != null)
                {
                    ViewTestPage(testedSample, testProcesses.ContainsOcrProcess());
                }
            }
        }

        /// <summary>
        /// Throws a <see cref="TestProcessException"/> using the specified result
        /// if <see cref="Options.NoExceptions"/> is not specified.  Otherwise,
        /// simply sets the <see cref="lastResult"/> and <see cref="lastException"/>
        /// values.
        /// </summary>
        /// <param name="result">A <see cref="TestProcessResult"/> value indicating the
        /// test process error that occured.</param>
        /// <param name="imageFile">The original image.</param>
        /// <returns>Returns <see langword="null"/>.</returns>
        protected QFPage ThrowHelper(TestProcessResult result, string imageFile)
        {
            return this.ThrowHelper(result, null, imageFile);
        }

        /// <summary>
        /// Throws a <see cref="TestProcessException"/> using the specified result
        /// and exception if <see cref="Options.NoExceptions"/> is not specified.
        /// Otherwise, simply sets the <see cref="lastResult"/> and <see cref="lastException"/>
        /// values.
        /// </summary>
        /// <param name="result">A <see cref="TestProcessResult"/> value indicating the
        /// test process error that occured.</param>
        /// <param name="exception">The exception thrown testing the processes.</param>
        /// <param name="imageFile">The original image.</param>
        /// <returns>Returns <see langword="null"/>.</returns>
        protected QFPage ThrowHelper(TestProcessResult result, Exception exception, string imageFile)
        {
            // Both values are recorded before the option check, so LastResult and LastException
            // hold the failure in either mode.
            this.lastResult = result;
            this.lastException = exception;

            if (this.HasOption(Options.NoExceptions))
            {
                return null;
            }

            throw new TestProcessException(result, exception, imageFile);
        }

        /// <summary>
        /// Gets the appropriate image to act as the sample image.
        /// </summary>
        /// <param name="proxy">The process used to test against.</param>
        /// <returns>The <see cref="ISampleImage"/>.</returns>
        protected virtual ISampleImage GetSampleImage(ProcessProxy proxy)
        {
            BPItemDesigner itemDesigner = null;
            // Reuses the open designer when it is showing this same process, so its currently
            // viewed sample image is honoured.
            if (BPManager.Instance.CurrentItemDesigner != null
                && BPManager.Instance.CurrentItemDesigner.Item.Key == proxy.Key)
            {
                itemDesigner = BPManager.Instance.CurrentItemDesigner;
            }
            else
            {
                itemDesigner = BPItemDesigner.CreateItemDesigner(proxy);
            }

            if (itemDesigner.CurrentSampleImage != null)
            {
                ISampleImage currentImage = itemDesigner.CurrentSampleImage;
                SampleImage testedImage = currentImage as SampleImage;

                //Determine the "root" sample image based on which node we were viewing.
                if (testedImage == null)
                {
                    return itemDesigner.FindDefaultSampleImage();
                }

                // A tested sample is replaced by the image it was derived from, so tests never
                // chain onto previous test output.
                if (testedImage.IsTestedSample)
                {
                    if (testedImage.ParentImage == null)
                    {
                        return itemDesigner.FindDefaultSampleImage();
                    }
                    currentImage = testedImage.ParentImage;
                }

                return currentImage;
            }
            
            return itemDesigner.FindDefaultSampleImage();
        }

        /// <summary>
        /// Gets the list of processes to run when testing the specified process.
        /// </summary>
        protected virtual ProcessList GetTestProcesses(ProcessProxy proxy)
        {
            ProcessList returnList = ProcessList.CreateTestProcessList();

            if (this.HasOption(Options.SingleProcessTest))
            {
                // Single-process testing runs only a clone; IsTemporary is cleared so the copy is
                // treated as a normal process.
                ProcessProxy previewProxy = this.CreateProcessClone(proxy);
                previewProxy.IsTemporary = false;
                returnList.Add(previewProxy);
                return returnList;
            }

            PreProcessing globalProcesses = QFManager.CurrentSession.PreProcessing;
            bool addLocalProcesses = false;
            
            //If the selected process is a LOCAL-processing only process, then just add it.
            if (proxy.Parent != null)
            {
                // A true result means the selected process was found in the global pre-processing
                // list, and that list alone is used.
                addLocalProcesses = this.AddProcesses(returnList, globalProcesses, proxy);
            }

            if (!addLocalProcesses)
            {
                ISessionItem parentItem = proxy.Parent;
                //If the selected process is a "temporary" process, then go up an extra level, we really don't want to use those objects for testing
                if (proxy.IsTemporary)
                {
                    parentItem = parentItem.Parent;
                }

                //Every process belonging to a conditional set knows about its owner and it's sibling, so if it's a conditional process, 
                //simply discover the parent Identifications to function and ignore the conditional set.
                if (parentItem is ProcessProxy && ((ProcessProxy)parentItem).IsConditional)
                {
                    parentItem = parentItem.Parent;
                }

                //If the selected process is part of the global assumptions processes, only root
                //global assumptions processes up until the test process are considered.
                if (parentItem is Identifications)
                {
                    Identifications identifications = parentItem as Identifications;
                    this.AddProcesses(returnList, identifications, proxy);
                }
                else
                {
                    //Don't add documentTypeProcesses if the test processes are at the end of the process flow.
                    DocumentClass documentClass = parentItem.Parent as DocumentClass;
                    if (documentClass != null)
                    {
                        // Lists are searched in flow order (image processes, end identifications,
                        // post processes); each one searched is added in full until the selected
                        // process is reached, so later stages include every earlier stage.
                        addLocalProcesses = this.AddProcesses(returnList, documentClass.ImageProcesses, proxy);
                        if (!addLocalProcesses)
                        {
                            addLocalProcesses = this.AddProcesses(returnList, documentClass.EndIdentifications, proxy);
                        }
                        if (!addLocalProcesses)
                        {
                            this.AddProcesses(returnList, documentClass.PostProcesses, proxy);
                        }
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Adds copies of the processes in <paramref name="availableProcesses"/> to <paramref name="testProcesses"/>
        /// up to and including <paramref name="selectedProcess"/>.
        /// </summary>
        /// <returns><see langword="true"/> if <paramref name="selectedProcess"/> was reached.</returns>
        protected virtual bool AddProcesses(ProcessList testProcesses, ProcessList availableProcesses, ProcessProxy selectedProcess)
        {
            ProcessProxy cloneProcessLocal = null;
            foreach (ProcessProxy globalProcess in availableProcesses)
            {
                //If the selected & parent processes are both temporary, then add all temporary processes
                //within the parent.  QuickFields populates the full PreProcessing list, which includes local-only processes
                //so we don't accidentally turn off these processes required by the user's "preview" test.
                if (selectedProcess.IsTemporary && globalProcess == selectedProcess.Parent)
                {
                    foreach (ProcessProxy localProcess in globalProcess.LocalProcesses)
                    {
                        cloneProcessLocal = this.CreateProcessClone(localProcess);

                        testProcesses.Add(cloneProcessLocal);
                        // Cleared after adding so the cloned locals run as ordinary steps.
                        cloneProcessLocal.IsTemporary = false; //Add a step to the locals, and wrap in a temporary process below all locals

                        //Don't inlcude processes after the preview in the list.
                        if (localProcess == selectedProcess)
                        {
                            break;
                        }
                    }

                    return true;
                }

                // Clones are added rather than the live objects, so publishing and testing cannot
                // alter the session's processes.
                cloneProcessLocal = this.CreateProcessClone(globalProcess);

                testProcesses.Add(cloneProcessLocal);

                //Don't include processes after the preview in the list.
                if (globalProcess == selectedProcess)
                {
                    return true;
                }
            }

            // False means the selected process is not in this list, although every process in it
            // has already been added.
            return false;
        }

        /// <summary>
        /// Creates a copy of the specified process by writing it to XML and reading it back.
        /// </summary>
        protected virtual ProcessProxy CreateProcessClone(ProcessProxy proxy)
        {
            List<ProcessProxy> processList = new List<ProcessProxy>();

            //Support cloning this proxy (serialize to XML and deserialize).
            processList.Add(proxy);

            using (StringWriter sw = new StringWriter())
            {
                using (XmlTextWriter writer = new XmlTextWriter(sw))
                {
                    SessionSerializeHelper.WriteList<ProcessProxy>(processList, writer, null);
                }

                processList.Clear();

                using (StringReader sr = new StringReader(sw.ToString()))
                {
                    using (XmlTextReader reader = new XmlTextReader(sr))
                    {
                        // Moves onto the enclosing list element so the reader starts at the first
                        // Process entry.
                        reader.Read(); //<Processes>
                        SessionSerializeHelper.ReadDynamicList<ProcessProxy>(null, processList, "Process", reader, null, null);
                    }
                }
            }

            //Return the first item in the list (if any).
            if (processList.Count > 0)
            {
                return processList[0];
            }

            // Returns null if deserialization yielded no process; callers above dereference the
            // result.
            return null;
        }

        /// <summary>
        /// Disposes the lock on test processes if it is owned by this instance
        /// of ProcessTester.
        /// </summary>
        /// <param name="disposing">Indicates this method is called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (this.processlock != null)
            {
                this.processlock.Dispose();
                this.processlock = null;
            }
        }

        /// <summary>
        /// Gets a value indicating if the options are currently set on this process tester.
        /// </summary>
        /// <param name="option">The bit-flag <see cref="Options"/> value to verify.</param>
        protected virtual bool HasOption(Options option)
        {
            // Exact match on all bits, so a combined value such as Default is true only when every
            // bit is set.
            return ((this.testOptions & option) == option);
        }

        /// <summary>
        /// Sets the specified test option.
        /// </summary>
        /// <param name="option">The testing option to set.</param>
        internal virtual void SetOption(Options option)
        {
            this.testOptions |= option;
        }

        #endregion
    }

    #endregion
}
