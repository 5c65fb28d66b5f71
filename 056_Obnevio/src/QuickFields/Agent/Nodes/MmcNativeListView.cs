namespace Obnevio.QuickFields.Agent.Nodes
{
    /// <summary>
    /// Finds the native list view window that MMC shows for a node, to title it with the server's name. The
    /// console host here (the MMC stand-in) draws its own views, so there is no native window to find: SetWindow
    /// reports success and the caption is kept for the host.
    /// </summary>
    internal class MmcNativeListView
    {
        static string caption;
        readonly object node;
        readonly string serverName;

        public MmcNativeListView(object node, string serverName)
        {
            this.node = node;
            this.serverName = serverName;
        }

        public static string Caption
        {
            get { return caption; }
        }

        public bool SetWindow()
        {
            return true;
        }

        public void ReleaseHandle()
        {
        }

        public static void SetMyCaption(string serverName)
        {
            caption = serverName;
        }
    }
}
