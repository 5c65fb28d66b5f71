using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Xunit;

namespace Obnevio.BatchProcessor.Tests
{
    [Collection("BPManager")]
    public class SessionChangeTests
    {
        /// <summary>
        /// A processor whose closing hook refuses, as when the user cancels the save prompt.
        /// </summary>
        private sealed class RefusingProcessor : SessionProcessor
        {
            protected override bool OnClosingSession(ISession session)
            {
                return false;
            }
        }

        [Fact]
        public void ARefusedCloseKeepsTheSessionOpen()
        {
            TestHost.Start();
            ISession session = BPManager.Instance.CurrentSession;
            ISessionProcessor processor = BPManager.Instance.SessionProcessor;
            // The processor is swapped on the shared manager and restored in finally, so later
            // tests in the collection get the usual one.
            BPManager.Instance.SessionProcessor = new RefusingProcessor();
            try
            {
                // ChangeSession(null) asks to close the session. The refusal must return false and
                // keep the same session open.
                Assert.False(BPManager.Instance.SessionProcessor.ChangeSession(null));
                Assert.Same(session, BPManager.Instance.CurrentSession);
            }
            finally
            {
                BPManager.Instance.SessionProcessor = processor;
            }
            // The restored processor closes the session, leaving none open until the next
            // TestHost.Start.
            Assert.True(processor.ChangeSession(null));
            Assert.Null(BPManager.Instance.CurrentSession);
        }

        [Fact]
        public void OnlyTheFirstHolderOfTheOpenSessionLockMayOpenASession()
        {
            TestHost.Start();
            using (BPManager.OpenSessionLock outer = BPManager.Instance.RequestOpenSessionLock())
            {
                Assert.True(outer.CanOpenSession);
                using (BPManager.OpenSessionLock nested = BPManager.Instance.RequestOpenSessionLock())
                {
                    // While the outer lock is held, a nested request may not open a session. After
                    // disposal a new request may again.
                    Assert.False(nested.CanOpenSession);
                }
            }
            using (BPManager.OpenSessionLock again = BPManager.Instance.RequestOpenSessionLock())
            {
                Assert.True(again.CanOpenSession);
            }
        }
    }
}
