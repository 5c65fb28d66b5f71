/*
 * An edit control for multiple InputParameter values, with all behaviour inherited.
 */
using Obnevio.UI;
using System.Drawing.Design;
using Obnevio.UI.Properties;

namespace Obnevio.Project.Data.UI
{
    public class MultivaluedControlInputParameterDesignable : MultivaluedControlBase<InputParameter>
    {
    }
}
