/*
 * Internal designer that adds nothing to ImageProcessesDesigner and inherits its behaviour
 * unchanged.
 */
using System.ComponentModel.Design;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    internal class QFImageProcessesDesigner : ImageProcessesDesigner
    {
    }
}
