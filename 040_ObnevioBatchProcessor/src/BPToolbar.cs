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

        private bool initialized;

        /// <summary>
        /// Initializes the toolbar once, before its strip is first generated.
        /// </summary>
        internal void InitializeToolbar(System.IServiceProvider provider)
        {
            if (!initialized)
            {
                initialized = true;
                OnInitialize(provider);
            }
        }

        /// <summary>
        /// Called once, before the toolbar's strip is first generated; subclasses build their items
        /// here.
        /// </summary>
        protected virtual void OnInitialize(System.IServiceProvider provider)
        {
        }

        #endregion
    }
    #endregion
}
