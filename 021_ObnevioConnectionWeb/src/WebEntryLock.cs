/*
 * Releases an entry lock through the web service. Each release opens a service instance, asks it
 * to release the lock, disposes it and reports success. Any exception from the service call
 * propagates instead of returning false.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.Connection.Web
{
    class WebEntryLock : EntryLock
    {
        #region constructor
        public WebEntryLock(EntryProperties properties)
            : base(properties)
        {

        }
        #endregion

        #region ReleaseLock
        protected override bool ReleaseLock()
        {
            using (IWebAccessService service = WebAccessServiceBase.Create())
            {
                service.ReleaseLock();
            }
            return true;
        }
        #endregion
    }
}
