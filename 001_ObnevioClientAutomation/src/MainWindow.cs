// Stand-in: the main (browse) window of a running desktop client (a host program reached over COM):
// its open folder and the repository it is connected to.
namespace Obnevio.ClientAutomation
{
    public class MainWindow : ClientWindow
    {
        private readonly RepositoryConnection repository;
        private readonly int folderId;
        private readonly string folderName;

        public MainWindow(RepositoryConnection repository, int folderId, string folderName)
        {
            this.repository = repository;
            this.folderId = folderId;
            this.folderName = folderName;
        }

        public override bool IsLoggedIn()
        {
            return repository != null;
        }

        public int GetCurrentFolderId()
        {
            return folderId;
        }

        public string GetCurrentFolderName()
        {
            return folderName;
        }

        public RepositoryConnection GetCurrentRepository()
        {
            return repository;
        }

        public void Refresh()
        {
        }
    }
}
