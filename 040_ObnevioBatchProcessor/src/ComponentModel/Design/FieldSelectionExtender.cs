/*
 * Abstract field extender told when a field loses selection and when it gains it; gaining also
 * passes an integer fieldValueIndex.
 */
using System.Windows.Forms;
using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Monitors the selection of a particular field.
    /// </summary>
    public abstract class FieldSelectionExtender : FieldExtenderBase
    {
        public abstract void NotifySelectionLost(FieldProperties field);
        public abstract void NotfiySelectionGain(FieldProperties field, int fieldValueIndex);
    }

}
