/*
 * Tests the slide show runner with a navigator that steps through one document's pages.
 * RunSlideShow sets the manager's session, navigator, item viewer and open page, silences message
 * boxes, and collects errors from BaseProject.ShowError. It then starts the show and pumps Windows
 * messages on this thread while the show advances on its own thread, waiting until enough pages
 * are visited or ten seconds pass. Every setting is restored in finally. The tests check the pages
 * visited and their order, that no error was reported, and, across a stop and restart, which
 * threads asked whether a next page exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.UI;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    public class SlideShowTests
    {
        /// <summary>Goes page by page through one document, as the revision navigator does.</summary>
        private sealed class DocumentNavigator : IRevisionNavigator
        {
            private readonly Document document;
            /// <summary>
            /// Every page gone to, in order; each test compares it with the pages it expects.
            /// </summary>
            public readonly List<Page> Visited = new List<Page>();
            /// <summary>The threads that asked whether a next page exists, in turn.</summary>
            public readonly List<Thread> Askers = new List<Thread>();

            public DocumentNavigator(Document document)
            {
                this.document = document;
            }

            /// <summary>
            /// Records the calling thread under a lock, as the show's threads may call in while the
            /// list is in use. Returns true while there is no current page or the current one is
            /// not the last, and ignores forward: with two pages, index 0 &lt; 1 gives true and
            /// index 1 &lt; 1 gives false.
            /// </summary>
            public bool CanNavigatePage(bool forward)
            {
                lock (Askers)
                {
                    Askers.Add(Thread.CurrentThread);
                }
                Page page = BPManager.Instance.CurrentPage;
                return page == null || document.IndexOf(page) < ((ICollection<Page>)document).Count - 1;
            }

            /// <summary>
            /// With no current page goes to index 0, otherwise to the next index; the list indexer
            /// fails past the last page, so this follows a true from CanNavigatePage.
            /// </summary>
            public void NavigatePage(bool forward)
            {
                Page page = BPManager.Instance.CurrentPage;
                GotoPage(((IList<Page>)document)[page == null ? 0 : document.IndexOf(page) + 1]);
            }

            public void GotoPage(Page page)
            {
                Visited.Add(page);
                // The manager's current page set here is what CanNavigatePage and NavigatePage
                // read on their next call.
                BPManager.Instance.CurrentPage = page;
            }

            /// <summary>
            /// Document navigation is never offered, so the show stays within this one document.
            /// </summary>
            public bool CanNavigateDocument(bool forward, bool invalid) { return false; }
            public void NavigateDocument(bool forward, bool invalid) { }
            public IRevisionItem GetNextDocument(IRevisionItem item) { return null; }
            public IRevisionItem GetPreviousDocument(IRevisionItem item) { return null; }
        }

        /// <summary>
        /// Runs a slide show from the open page, with this thread as the program's UI thread, until
        /// the navigator has gone to two pages; returns the errors the show reported. With restart,
        /// the show is stopped and started again after the first page, and runs to a third.
        /// </summary>
        private static List<string> RunSlideShow(DocumentNavigator navigator, QFSession session, Page openPage, bool restart = false)
        {
            List<string> errors = new List<string>();
            // Keeps the exception's full text when there is one, otherwise the message.
            EventHandler<ErrorEventArgs> showError = (sender, e) => errors.Add(e.Exception != null ? e.Exception.ToString() : e.Message);

            ISession previousSession = BPManager.Instance.CurrentSession;
            IRevisionNavigator previousNavigator = BPManager.Instance.Navigator;
            Obnevio.UI.Viewer.IViewer previousViewer = BPManager.Instance.ItemViewer;
            Page previousPage = BPManager.Instance.CurrentPage;
            // Any message box answers OK at once, so the show cannot wait on a dialog.
            RtlMessageBox.EngageSilentMode((owner, text, caption, buttons, icon) => DialogResult.OK);
            Obnevio.Project.BaseProject.ShowError += showError;
            // Created after the previous state is saved; finally restores the settings in reverse
            // order and then closes and disposes it.
            ProgramWindow window = new ProgramWindow();
            SlideShowRunner runner = new SlideShowRunner();
            try
            {
                BPManager.Instance.CurrentSession = session;
                BPManager.Instance.Navigator = navigator;
                BPManager.Instance.ItemViewer = new Obnevio.UI.Viewer.Viewer();
                BPManager.Instance.CurrentPage = openPage;

                // the show runs on its own thread; this one plays the program's UI thread
                runner.StartSlideShow();
                Stopwatch waited = Stopwatch.StartNew();
                // Waits for two visited pages, or one with restart, for at most ten seconds; a
                // timeout is not an error here, and only the test's check of Visited catches it.
                // DoEvents runs this thread's message queue, which the show relies on because this
                // thread is its UI thread.
                while (navigator.Visited.Count < (restart ? 1 : 2) && waited.Elapsed < TimeSpan.FromSeconds(10))
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                if (restart)
                {
                    // stopped and started again while the first page's delay runs
                    runner.StopSlideShow();
                    runner.StartSlideShow();
                    waited.Restart();
                    // Runs on until three pages in all are visited, counting the one before the
                    // restart.
                    while (navigator.Visited.Count < 3 && waited.Elapsed < TimeSpan.FromSeconds(10))
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                }
                runner.StopSlideShow();
                // the show's thread ends after its current slide
                waited.Restart();
                // A fixed half-second of message pumping rather than a check, so work the stopping
                // show sends to this thread can run before finally restores state.
                while (waited.Elapsed < TimeSpan.FromMilliseconds(500))
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            finally
            {
                BPManager.Instance.CurrentPage = previousPage;
                BPManager.Instance.ItemViewer = previousViewer;
                BPManager.Instance.Navigator = previousNavigator;
                BPManager.Instance.CurrentSession = previousSession;
                window.Close();
                window.Dispose();
                Obnevio.Project.BaseProject.ShowError -= showError;
                RtlMessageBox.DisengageSilentMode();
            }
            return errors;
        }

        [Fact]
        public void ASlideShowStartedWithNoPageOpenStartsAtTheFirstPageAndShowsTheDocument()
        {
            Document document = new Document();
            Page first = new Page();
            Page second = new Page();
            document.Add(first);
            document.Add(second);
            DocumentNavigator navigator = new DocumentNavigator(document);
            QFSession session = new QFSession(Guid.NewGuid());
            session.SlideShowSettings.SlideShowFrequency = 0.1M;

            // With no open page, NavigatePage goes to index 0 first, so the visits should be the
            // first page and then the second.
            List<string> errors = RunSlideShow(navigator, session, null);

            Assert.Empty(errors);
            Assert.Equal(new[] { first, second }, navigator.Visited);
        }

        [Fact]
        public void ASlideShowLoopingOnceGoesBackToTheFirstPageAfterTheLast()
        {
            Document document = new Document();
            Page first = new Page();
            Page second = new Page();
            document.Add(first);
            document.Add(second);
            DocumentNavigator navigator = new DocumentNavigator(document);
            QFSession session = new QFSession(Guid.NewGuid());
            session.SlideShowSettings.SlideShowFrequency = 0.1M;
            // One loop with stop: from the open first page the show goes to the second, the last,
            // then comes back to the first.
            session.SlideShowSettings.SlideShowEnd = QFSettings.SlideShowEndOption.Loop;
            session.SlideShowSettings.SlideShowLoopCount = 1;
            session.SlideShowSettings.SlideShowLoopStop = true;

            List<string> errors = RunSlideShow(navigator, session, first);

            Assert.Empty(errors);
            Assert.Equal(new[] { second, first }, navigator.Visited);
        }

        [Fact]
        public void ASlideShowStoppedAndStartedAgainWithinItsDelayRunsOnOneThread()
        {
            Document document = new Document();
            Page[] pages = { new Page(), new Page(), new Page(), new Page(), new Page() };
            foreach (Page page in pages)
            {
                document.Add(page);
            }
            DocumentNavigator navigator = new DocumentNavigator(document);
            QFSession session = new QFSession(Guid.NewGuid());
            session.SlideShowSettings.SlideShowFrequency = 0.3M;

            // With restart the show is stopped and started again during the first page's delay,
            // and should reach a third page.
            List<string> errors = RunSlideShow(navigator, session, null, true);

            Assert.Empty(errors);
            // the first show's thread asked once, for the first page, and no more after the restart
            Assert.Single(navigator.Askers, navigator.Askers[0]);
            Assert.Equal(new[] { pages[0], pages[1], pages[2] }, navigator.Visited);
        }
    }
}
