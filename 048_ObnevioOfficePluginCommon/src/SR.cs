/*
 * Keeps string resource keys as constants, together with a single lazily created instance that
 * wraps the add-in's resource manager.
 */
namespace Obnevio.OfficePlugin.Common
{
    /// <summary>
    /// Helper class for string resource management
    /// </summary>
    internal sealed class SR
    {
        /// <summary>
        /// Singleton object
        /// </summary>
        private static SR instance;

        /// <summary>
        /// Set once, in the private constructor, to the resource manager of the shared Resources
        /// class.
        /// </summary>
        private System.Resources.ResourceManager resources;

        #region Tokens of FilePropertiesTemplateManager

        /// <summary>
        /// Each constant's value equals its own identifier, so each constant serves directly as a
        /// resource key. Every token has two keys: one ending in Token and one ending in TokenName.
        /// </summary>
        internal const string DateTokenName = "DateTokenName";
        internal const string DateToken = "DateToken";
        internal const string TimeTokenName = "TimeTokenName";
        internal const string TimeToken = "TimeToken";
        internal const string DateTimeTokenName = "DateTimeTokenName";
        internal const string DateTimeToken = "DateTimeToken";
        internal const string SessionCountTokenName = "SessionCountTokenName";
        internal const string SessionCountToken = "SessionCountToken";
        internal const string RepositoryCountTokenName = "RepositoryCountTokenName";
        internal const string RepositoryCountToken = "RepositoryCountToken";
        internal const string UserNameTokenName = "UserNameTokenName";
        internal const string UserNameToken = "UserNameToken";
        internal const string EntryNameTokenName = "EntryNameTokenName";
        internal const string EntryNameToken = "EntryNameToken";
        internal const string ParentNameTokenName = "ParentNameTokenName";
        internal const string ParentNameToken = "ParentNameToken";
        internal const string EntryIdTokenName = "EntryIdTokenName";
        internal const string EntryIdToken = "EntryIdToken";
        internal const string ParentIdTokenName = "ParentIdTokenName";
        internal const string ParentIdToken = "ParentIdToken";
        internal const string ParentFieldTokenName = "ParentFieldTokenName";
        internal const string ParentFieldToken = "ParentFieldToken";
        internal const string FileCreationTokenName = "FileCreationTokenName";
        internal const string FileCreationToken = "FileCreationToken";
        internal const string FileModificationTokenName = "FileModificationTokenName";
        internal const string FileModificationToken = "FileModificationToken";
        internal const string FilePathTokenName = "FilePathTokenName";
        internal const string FilePathToken = "FilePathToken";
        internal const string DirectoryPathTokenName = "DirectoryPathTokenName";
        internal const string DirectoryPathToken = "DirectoryPathToken";
        internal const string FileNameTokenName = "FileNameTokenName";
        internal const string FileNameToken = "FileNameToken";
        internal const string FileExtensionTokenName = "FileExtensionTokenName";
        internal const string FileExtensionToken = "FileExtensionToken";

        #endregion

        /// <summary>
        /// The constructor is private, so the only instance is the one Instance creates.
        /// </summary>
        private SR()
        {
            resources = Resource.Properties.Resources.ResourceManager;
        }

        /// <summary>
        /// The instance is built the first time this getter runs, and that same object is returned
        /// on every later call.
        /// </summary>
        private static SR Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SR();
                }
                return instance;
            }
        }
    }
}
