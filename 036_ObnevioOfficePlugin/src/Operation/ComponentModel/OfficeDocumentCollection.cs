/*
 * Abstract base that gives subclasses a shared lock object and the standard dispose pattern:
 * Dispose() runs Dispose(true) and suppresses finalization, the finalizer runs Dispose(false), and
 * subclasses supply document paths through GetValidDocsPath.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Operation.ComponentModel
{
    public abstract class OfficeDocumentCollection : IDisposable
    {
        protected object officeObjsLock = new object();
      
     
        protected OfficeDocumentCollection()
        {

        }

        ~OfficeDocumentCollection()
        {
            this.Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract IEnumerable<string> GetValidDocsPath();
    }
}
