using Obnevio.FieldsViewer.Models;
using System.Collections.Generic;

namespace Obnevio.FieldsViewer
{
    // this is internal to expose to consumers whose controls are interacting
    // with FieldViewerControlExtended
    internal interface IMultiValueValidation
    {
        /// <summary>
        /// Receives the full current set of errors, which may be empty when every value passes.
        /// </summary>
        void UpdateValidationMessages(IEnumerable<ValidationError> errors);
    }
}
