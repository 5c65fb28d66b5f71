using System.Threading.Tasks;
using System.Web;

namespace Obnevio.MelriZa.Operations
{
    /// <summary>
    /// An operation on a repository document: the file id names the repository, document and
    /// version, and the access token carries the repository server and its own token. Both are
    /// read when the operation runs, so a failure gets its WOPI status code.
    /// </summary>
    internal abstract class QuabeLioOperationBase : OperationBase
    {
        protected QuabeLioOperationBase(WopiRequest request, HttpContext context)
            : base(request, context)
        {
        }

        protected RepositoryInfo Repository { get; private set; }

        protected int EntryId { get; private set; }

        protected int Version { get; private set; }

        public override async Task ExecuteAsync()
        {
            if (!WopiHostWrapper.Instance.TryGetRepositoryInfo(Request.AccessToken, out string repositoryAccessToken, out RepositoryInfo repositoryInfo))
            {
                throw new WopiUnautherizedException();
            }
            if (!WopiFileUtil.TryExtractWopiUniqueFileId(Request.Id, out string repository, out int entryId, out int version))
            {
                throw new WopiNotFoundException();
            }
            Repository = repositoryInfo;
            EntryId = entryId;
            Version = version;
            using (QuabeLioConnector connector = new QuabeLioConnector(repositoryInfo.ServerName, repositoryInfo.Name, repositoryInfo.UseSSL, repositoryInfo.Port, repositoryAccessToken))
            {
                await ExecuteAsync(connector);
            }
        }

        protected abstract Task ExecuteAsync(QuabeLioConnector connector);
    }
}
