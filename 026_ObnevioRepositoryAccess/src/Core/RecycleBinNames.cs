namespace Obnevio.RepositoryAccess
{
    public static partial class RecycleBin
    {
        /// <summary>Source file named in the trace of the recycle bin's requests.</summary>
        private const string Source_File = "RecycleBin.cs";

        /// <summary>XML namespace of the recycle bin's answers.</summary>
        private const string LFNS = ProtocolUtil.NAMESPACE_CR;
    }
}
