/*
 * Abstract base for document collections: subclasses supply the valid document paths and share one
 * lock object, and disposal follows the standard pattern, where the finalizer passes false and
 * Dispose passes true and then suppresses finalization.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Obnevio.OfficePlugin
{
    public abstract class OfficeDocumentCollection : IDisposable
    {
        #region Protected Fields

        protected object officeObjsLock = new object();

        #endregion

        #region Protected Methods

        protected abstract IEnumerable<string> GetValidDocsPath();

        #endregion

        #region Disposable Members

        ~OfficeDocumentCollection()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
