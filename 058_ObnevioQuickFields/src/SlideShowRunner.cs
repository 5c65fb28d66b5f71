using System;
using System.Threading;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

using Obnevio.Project;

using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project.Script.Runtime;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Represents one item that is displayed in the slide show.
    /// </summary>
    public class SlideShowItem
    {
        private string itemFilename;

        private string itemLabel;

        private Page page;

        /// <summary>
        /// Initializes a new instance of <see cref="SlideShowItem"/>.
        /// </summary>
        public SlideShowItem()
        {

        }

        /// <summary>
        /// Initializes a new instance of <see cref="SlideShowItem"/>.
        /// </summary>
        /// <param name="filename">Value that overrides the ItemFilename property.</param>
        /// <param name="label">Value that overrides the ItemLabel property.</param>
        /// <param name="page">Value that overrides the page.</param>
        public SlideShowItem(string filename, string label, Page page)
        {
            itemFilename = filename;
            itemLabel = label;
            this.page = page;
        }

        /// <summary>
        /// Gets or sets the filename of the image associated with the slide show item.
        /// </summary>
        public string ItemFilename
        {
            get { return itemFilename; }
            set { itemFilename = value; }
        }

        /// <summary>
        /// Gets or sets the label that appears in the slide show.
        /// </summary>
        public string ItemLabel
        {
            get { return itemLabel; }
            set { itemLabel = value; }
        }

        /// <summary>
        /// Gets the page that the slide show item represents.
        /// </summary>
        public Page Page
        {
            get { return page; }
        }
    }

    /// <summary>
    /// Represents a class that runs the slide while navigating.
    /// </summary>
    public class SlideShowRunner
    {
        private bool isSlideShowRunning;

        private bool cancelSlideShow;

        private bool useFullScreen;

        /// <summary>
        /// The value is in milliseconds and is overwritten from the settings on each
        /// StartSlideShow.
        /// </summary>
        private int slideShowDelay = 100;

        private Obnevio.QuickFields.UI.FullScreenSlideShow slideShowForm;

        private Thread slideShowThread;

        private ThreadStart SlideShowDelegate;

        private int loopCount = 0;

        private QFSettings.SlideShowEndOption endOption;

        private bool checkForEnd = true;

        private int startPage;

        private ISessionItem startDocument;

        private int currentLoopCount;

        /// <summary>
        /// Gets and sets a value that indicates whether the slide show is running.
        /// </summary>
        public bool IsSlideShowRunning
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return isSlideShowRunning; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { isSlideShowRunning = value; }
        }

        /// <summary>
        /// Gets a value that indicates whether the slide show will loop. True, if loopCount is greater than 0.
        /// </summary>
        public bool IsLooping
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return loopCount > 0; }
        }

        /// <summary>
        /// Gets and sets the value of the delay in milliseconds.
        /// </summary>
        public int Delay
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return slideShowDelay; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { slideShowDelay = value; }
        }

        /// <summary>
        /// Gets and sets a value that indicates whether the slide show should be run in full screen mode.
        /// </summary>
        public bool UseFullScreen
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return useFullScreen; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { useFullScreen = value; }
        }

        /// <summary>
        /// Start the slide show.
        /// </summary>
        public void StartSlideShow()
        {
            UseFullScreen = QFSettings.Current.SlideShow.SlideShowFullScreen;
            // The decimal literal is 1000 (10000 at scale 1), so a frequency given in seconds
            // becomes milliseconds: 2.5 s gives 2500 ms.
            Delay = Decimal.ToInt32(QFSettings.Current.SlideShow.SlideShowFrequency * (new decimal(10000, 0, 0, false, 1)));
            if (QFSettings.Current.SlideShow.SlideShowEnd == QFSettings.SlideShowEndOption.Loop)
            {
                loopCount = QFSettings.Current.SlideShow.SlideShowLoopCount;
                // In loop mode the loop-stop setting decides what happens after the final loop:
                // stop or move to the next document.
                if (QFSettings.Current.SlideShow.SlideShowLoopStop)
                    endOption = QFSettings.SlideShowEndOption.Stop;
                else
                    endOption = QFSettings.SlideShowEndOption.NextDocument;
            }
            else
            {
                endOption = QFSettings.Current.SlideShow.SlideShowEnd;
                loopCount = 0;
            }

            // The settings above are applied even when a show is already running, so the running
            // thread picks them up without a restart.
            if (!IsSlideShowRunning)
            {
                // A start page of -1 makes the first GotoNextItem capture the starting position
                // instead of advancing.
                startPage = -1;
                if (SlideShowDelegate == null)
                {
                    SlideShowDelegate = new ThreadStart(SlideShow);
                }
                slideShowThread = new Thread(SlideShowDelegate);
                slideShowThread.Name = "SlideShowThread";
                // A worker thread with no UI affinity; every UI change below is marshalled to the
                // main form.
                slideShowThread.SetApartmentState(ApartmentState.MTA);
                slideShowThread.Start();
            }
        }

        /// <summary>
        /// Stops the slide show.
        /// </summary>
        public void StopSlideShow()
        {
            if (IsSlideShowRunning)
            {
                // The loop checks this flag only between slides, so stopping takes effect after
                // the current delay ends.
                cancelSlideShow = true;
                IsSlideShowRunning = false;
            }
        }

        /// <summary>
        /// Sets up <see cref="startDocument"/>, <see cref="startPage"/>, and <see cref="checkForEnd"/> 
        /// members before the slideshow starts.
        /// </summary>
        /// <returns>True if the initial values are successfully set, false if the application gets to the last available 
        /// document in which it obtains the starting state.</returns>
        private bool InitializeStartPage()
        {
            if (BPManager.Instance.CurrentPage == null)
            {
                if (BPManager.Instance.Navigator.CanNavigatePage(true))
                {
                    // Invoke waits until the UI thread has navigated, so the page read next is
                    // the one navigated to.
                    BPManager.Instance.MainForm.Invoke(new VoidDelegate(NavigatePage));

                    Page page = BPManager.Instance.CurrentPage;
                    if (page != null && page.Parent != null)
                    {
                        IDocument doc = page.Parent as IDocument;
                        startDocument = doc;
                        startPage = doc.IndexOf(page);
                    }
                    checkForEnd = false;
                    return true;
                }
            }
            else
            {
                Page page = BPManager.Instance.CurrentPage;

                if (page != null && page.Parent != null)
                {
                    IDocument doc = page.Parent as IDocument;
                    startDocument = doc;
                    startPage = doc.IndexOf(page);
                }
                else
                    startDocument = null;

                checkForEnd = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines wether the current state represents the end of the slideshow
        /// </summary>
        /// <returns>True if the slideshow should end, false otherwise.</returns>
        private bool ShouldEndSlideShow()
        {
            Page page = BPManager.Instance.CurrentPage;

            if (page == null)
            {
                return true;
            }

            // Check if the slideshow should end
            switch (endOption)
            {
                case QFSettings.SlideShowEndOption.NextDocument:
                    IDocument doc = page.Parent as IDocument;
                    // Only the NextDocument option ends here, once the show comes back round to
                    // its starting page after checkForEnd has been armed.
                    if (ReferenceEquals(doc, startDocument) && (startPage == doc.IndexOf(page)) && checkForEnd)
                    {
                        return true;
                    }
                    break;
                case QFSettings.SlideShowEndOption.Stop:
                    if (!IsLooping)
                    {
                        IDocument docStart = startDocument as IDocument;
                        // Without looping, the show stops at the last page of the starting
                        // document.
                        if (docStart != null && (docStart.IndexOf(page) == ((System.Collections.Generic.ICollection<Page>)docStart).Count - 1))
                        {
                            return true;
                        }
                    }
                    else if (currentLoopCount == loopCount)
                    {
                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Increments the <see cref="currentLoopCount"/> member appropriately.
        /// </summary>
        private void CheckLoopIncrement()
        {
            Page page = BPManager.Instance.CurrentPage;
            // Check if loop count should be incremented
            if (endOption == QFSettings.SlideShowEndOption.Stop)
            {
                // Assumes the current page has a parent document; a null CurrentPage or parent
                // throws here.
                IDocument doc = page.Parent as IDocument;
                if (startPage == doc.IndexOf(page))
                {
                    currentLoopCount++;
                }
            }
            else
            {
                IDocument doc = page.Parent as IDocument;
                int index = doc.IndexOf(page);
                if (index == 0 && endOption == QFSettings.SlideShowEndOption.NextDocument && currentLoopCount >= loopCount)
                {
                    // Looping does not continue, and the slideshow can now end.
                    currentLoopCount = 0;
                }
                else if (startPage == index || index == ((System.Collections.Generic.ICollection<Page>)doc).Count - 1)
                {
                    currentLoopCount++;
                }
            }
        }

        /// <summary>
        /// Delegate call to navigate the next page in BPManager.
        /// </summary>
        private void NavigatePage()
        {
            BPManager.Instance.Navigator.NavigatePage(true);
        }

        /// <summary>
        /// Delegate call to go to a specified page in BPManager.
        /// </summary>
        /// <param name="page"></param>
        private void GotoPage(Page page)
        {
            BPManager.Instance.Navigator.GotoPage(page);
        }

        /// <summary>
        /// Goes to the next item - page or document based on settings.
        /// </summary>
        /// <returns>True - if it could find the next item, false - otherwise.</returns>
        private bool GotoNextItem()
        {
            if (startPage == -1)
            {
                // The first call only records the starting position and shows the current page.
                return InitializeStartPage();
            }
            else
            {
                if (ShouldEndSlideShow())
                {
                    return false;
                }
            }

            // Determine the next page in the current document
            Page page = BPManager.Instance.CurrentPage;
            if (IsLooping)
            {
                IDocument doc = page.Parent as IDocument;

                // If the current page is the last page
                if (doc.IndexOf(page) == ((System.Collections.Generic.ICollection<Page>)doc).Count - 1)
                {
                    if (currentLoopCount < loopCount)
                    {
                        // Invoke waits until the UI thread has navigated, so the increment below
                        // reads the page jumped to.
                        BPManager.Instance.MainForm.Invoke(
                              new GotoPageDelegate(GotoPage), ((System.Collections.Generic.IList<Page>)doc)[0]);
                        CheckLoopIncrement();
                        return true;
                    }
                    else
                    {
                        // Looping is finished, so the end checks are armed from here on.
                        checkForEnd = true;
                    }
                }
            }
            else
            {
                checkForEnd = true;
            }

            // Try to go to the next page in the document
            if (BPManager.Instance.Navigator.CanNavigatePage(true))
            {
                BPManager.Instance.MainForm.Invoke(new VoidDelegate(NavigatePage));

                CheckLoopIncrement();

                return true;
            }

            // Go to the next document
            IDocument currentDoc = page.Parent as IDocument;
            if (currentDoc != null)
            {
                Folder folder = currentDoc.Parent as Folder;
                if (folder != null)
                {
                    Repository repository = folder.Parent as Repository;
                    if (repository != null)
                    {
                        // This jumps to the first page of the first document in the first folder,
                        // not to the document that follows the current one.
                        Page nextPage = repository[0][0][0];
                        BPManager.Instance.MainForm.Invoke(new GotoPageDelegate(GotoPage), nextPage);
                        CheckLoopIncrement();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the next slide show item from the current BPManager page.
        /// </summary>
        /// <returns>SlideShowItem with populated data.</returns>
        private SlideShowItem GetNextSlideShowItem()
        {
            if (GotoNextItem())
            {
                string docName = "";
                int pageNumber = 0;

                Page page = BPManager.Instance.CurrentPage;

                if (page != null)
                {
                    IDocument doc = page.Parent as IDocument;
                    docName = ((INamedItem)doc).Name;
                    // Page numbers shown to the user start at 1.
                    pageNumber = doc.IndexOf(page) + 1;

                    return new SlideShowItem(page.ImageFile, 
                        String.Format(Resources.SlideshowLabelFormat, docName, pageNumber), 
                        page);
                }
            }
            return null;
        }

        /// <summary>
        /// Delegate that executes going to a page.
        /// </summary>
        /// <param name="page"></param>
        private delegate void GotoPageDelegate(Page page);

        /// <summary>
        /// Delegate that executes setting the image zoom.
        /// </summary>
        /// <param name="zoomFit"></param>
        private delegate void SetZoomDelegate(ImageZoomOption zoomFit);

        /// <summary>
        /// Sets the image zoom on the main Quick Fields window.
        /// </summary>
        /// <param name="zoomFit">Zoom fit to set the main window.</param>
        private void SetZoom(ImageZoomOption zoomFit)
        {
            IImageViewerToolsEx imageViewerTools = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerToolsEx>();
            if (imageViewerTools != null)
            {
                imageViewerTools.CurrentZoom = zoomFit;
            }
        }

        /// <summary>
        /// Contains the slide show logic.
        /// </summary>
        private void SlideShow()
        {
            try
            {
                cancelSlideShow = false;
                IsSlideShowRunning = true;
                currentLoopCount = 0;

                if (!UseFullScreen)
                {
                    IImageViewerToolsEx imageViewerTools =
                        BPManager.Instance.ItemViewer.GetPanelService<IImageViewerToolsEx>();

                    ImageZoomOption zoomFit = null;
                    if (QFSettings.Current.SlideShow.SlideShowScaleFitToHeight)
                    {
                        zoomFit = new ImageZoomOption(ImageZoomOption.ZoomMethod.FitVertically);
                    }
                    else
                    {
                        zoomFit = new ImageZoomOption(ImageZoomOption.ZoomMethod.FitHorizontally);
                    }

                    // The zoom is set once, before the loop starts, and only for the in-window
                    // mode.
                    BPManager.Instance.MainForm.BeginInvoke(new SetZoomDelegate(SetZoom), zoomFit);
                }
                
                // A show stopped and started again before its delay ended has been replaced by the
                // new start's thread, and ends here instead of running on beside it.
                while (!cancelSlideShow && slideShowThread == Thread.CurrentThread)
                {
                    SlideShowItem slideShowItem = GetNextSlideShowItem();
                    if (slideShowItem == null)
                    {
                        break;
                    }

                    if (UseFullScreen)
                    {
                        CreateSlideShowForm();

                        slideShowForm.SetItem(
                            slideShowItem.ItemFilename, 
                            slideShowItem.ItemLabel, 
                            slideShowItem.Page);
                    }
                    // The sleep runs on the worker thread, so the UI stays responsive between
                    // slides.
                    Thread.Sleep(Delay);                    
                }
            }
            catch (Exception ex)
            {
                // Any failure ends the show with an error message; the finally block still runs
                // cleanup.
                BaseProject.ShowErrorMessage(ER.NewException(ER.SlideShowError, ex));
            }
            finally
            {
                // The form and the running flag belong to the thread that replaced this one.
                if (slideShowThread == Thread.CurrentThread)
                {
                    CleanUp();
                    IsSlideShowRunning = false;
                }
            }
        }

        /// <summary>
        /// Disposes of the slide show form.
        /// </summary>
        private void CleanUp()
        {
            if (slideShowForm != null)
            {
                if (slideShowForm.InvokeRequired)
                {
                    // Disposal must happen on the form's own thread, so the method calls itself
                    // again through Invoke and then returns.
                    slideShowForm.Invoke(new VoidDelegate(CleanUp));
                    return;
                }

                slideShowForm.Hide();
                slideShowForm.Dispose();
                slideShowForm = null;
            }
        }

        /// <summary>
        /// Creates a new instance of the fullscreen slide show form, displays it, and applies settings for it.
        /// </summary>
        private void CreateSlideShowForm()
        {
            if (slideShowForm == null)
            {
                System.Windows.Forms.Form form = BPManager.Instance.MainForm;
                // Invoke is synchronous, so slideShowForm is assigned before SetItem is called on
                // it.
                if (form != null && form.InvokeRequired)
                {
                    //must make sure every modification to the slideShowFrom object is from the form's thread
                    form.Invoke(new VoidDelegate(ShowSlideShowForm));
                    return;
                }

                ShowSlideShowForm();
            }
        }

        /// <summary>
        /// Creates and displays a new instance of the fullscreen slide show form.
        /// This is required to be on the same thread as the object will be used on.
        /// </summary>
        private void ShowSlideShowForm()
        {
            Obnevio.UI.ImageZoomFit zoomFit = Obnevio.UI.ImageZoomFit.FitHorizontally;
            if (QFSettings.Current.SlideShow.SlideShowScaleFitToHeight)
            {
                zoomFit = Obnevio.UI.ImageZoomFit.FitVertically;
            }
            slideShowForm = new Obnevio.QuickFields.UI.FullScreenSlideShow();
            slideShowForm.SetZoomFit(zoomFit);
            slideShowForm.Show(BPManager.Instance.MainForm);
        }
    }
}
