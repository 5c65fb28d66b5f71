using System;
using System.Collections.Generic;

namespace Obnevio.OfficePlugin.Base
{
    /// <summary>
    /// A failure of one item of an import (a message, an attachment), with the failures of the
    /// items it holds; the import progress dialog lists them as a tree.
    /// </summary>
    public class ImportError
    {
        public ImportError()
        {
            SubErrors = new List<ImportError>();
        }

        public Guid ItemId { get; set; }

        public string ItemName { get; set; }

        public Exception Exception { get; set; }

        public List<ImportError> SubErrors { get; private set; }
    }
}
