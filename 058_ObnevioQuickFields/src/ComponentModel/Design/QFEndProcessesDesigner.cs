/*
 * Adds no members, so end processes are designed exactly as IdentificationsDesigner designs
 * identifications.
 */
using Obnevio.BatchProcessor.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
namespace Obnevio.QuickFields.ComponentModel.Design
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Inherits from IdentificationsDesigner")]
    public class QFEndProcessesDesigner : IdentificationsDesigner
    {
    }
}
