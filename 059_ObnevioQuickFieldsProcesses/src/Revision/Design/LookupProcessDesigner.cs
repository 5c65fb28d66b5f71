/*
 * Designer for lookup processes that keeps all of DefaultProcessDesigner's behaviour and only
 * makes Options, not Name, the default property.
 */
using System.Windows.Forms;
using Obnevio.QuickFields.Processes.Revision.UI;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;
using Obnevio.Project.Data.Design;

namespace Obnevio.QuickFields.Processes.Revision.Design
{
  public class LookupProcessDesigner : DataProcessDesigner.DefaultProcessDesigner
  {

    public override string DefaultPropertyName
    {
      get { return "Options"; }
    }
  }
}
