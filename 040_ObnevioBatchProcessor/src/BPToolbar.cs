using System.Windows.Forms;
using Obnevio.Project;



namespace Obnevio.BatchProcessor
{
    #region BPToolbar
    /// <summary>
    /// Id is fixed at construction and cannot change afterwards.
    /// </summary>
    public abstract class BPToolbar : LfToolbar
    {
        private string id;

        /// <summary>
        /// Defaults to true, so a toolbar follows application toolbar settings unless turned off.
        /// </summary>
        private bool followAppToolbarSettings = true;

        #region Constructor, destructor, initialization

        protected BPToolbar(string id)
        {
            this.id = id;
        }

        #endregion

        #region Properties

        public string Id
        {
            get { return id; }
        }

        public bool FollowAppToolbarSettings
        {
            get { return followAppToolbarSettings; }
            set { followAppToolbarSettings = value; }
        }

        #endregion
    }
    #endregion
}
