/*
 * Specializes MultivaluedItemBase for InputParameter items, adding no members of its own.
 */
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.Project.Data.UI
{
    public class MultivaluedItemInputParameterDesignable : MultivaluedItemBase<InputParameter>
    {
        public MultivaluedItemInputParameterDesignable()
        {
        }
    }
}
