using Obnevio.UI;
using Obnevio.ComponentModel;

namespace Obnevio.Project
{
    /// <summary>
    /// Toolbar event handler.
    /// </summary>
    /// <param name="toolbarCollection"></param>
    /// <param name="toolbarargs"></param>
    public delegate void ToolbarAddedHandler(LfToolbarCollection toolbarCollection, LfToolbarArgs toolbarargs);

    /// <summary>
    /// Toolbar event handler.
    /// </summary>
    /// <param name="toolbarCollection"></param>
    /// <param name="toolbarargs"></param>
    public delegate void ToolbarRemovedHandler(LfToolbarCollection toolbarCollection, LfToolbarArgs toolbarargs);
}
