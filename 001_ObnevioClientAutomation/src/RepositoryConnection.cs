// Stand-in: the repository connection of a running desktop client's window (a host program reached
// over COM): its repository name and the serialized connection the add-ins reuse.
namespace Obnevio.ClientAutomation
{
    public class RepositoryConnection
    {
        private readonly string connectionString;

        public RepositoryConnection(string repositoryName, string connectionString)
        {
            RepositoryName = repositoryName;
            this.connectionString = connectionString;
        }

        public string RepositoryName { get; private set; }

        public string GetConnectionString()
        {
            return connectionString;
        }
    }
}
