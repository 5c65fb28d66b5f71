/*
 * Translates browse Caption and Filter as SR resource ids, returning SR's result directly with no
 * fallback to the id.
 */
using System.Windows.Forms;

namespace Obnevio.Project.Data
{
    internal sealed class SRDialogBrowseAttribute : DataSourceDialogBrowseAttribute
    {
        public SRDialogBrowseAttribute(BrowseType browseType) : base(browseType) { }

        protected override string GetString(string value)
        {
            return SR.GetString(value);
        }
    }
}
