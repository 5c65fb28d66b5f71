/*
 * Builds a fixed catalogue of tokens and hands out the subset an instance is configured for. The
 * static constructor fills two static groups, default and import, and pairs each token with a
 * TokenInfo that names its two resource entries. Each instance copies the default group, plus the
 * import group when asked, into its own lists. The public Get methods forward to protected virtual
 * Core methods, so a subclass can change what each returns. The base versions either return the
 * instance token list itself or rebuild tokens from the TokenInfo list through TokenUtility and
 * the plugin resource manager.
 */
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;

using System.Collections.Generic;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// Implements ITokensService over the static token catalogue declared below; instances differ
    /// only in whether the import group is included.
    /// </summary>
    public class OfficePluginTokenService : ITokensService
    {
        /// <summary>
        /// C# runs the static field initializers below before this body, so the four static lists
        /// already exist when the Add calls run even though they are declared later in the file.
        /// </summary>
        static OfficePluginTokenService()
        {
            // Each token takes a name string from NoTranslateStrings, a display string from
            // Resources, and a token type; the type chosen here is all that distinguishes, say,
            // the date token from the date-and-time token.
            ObnevioToken dateToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.DateTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.DateToken,
                ObnevioTokenType.TimeToken);
            // Add order is list order, so default tokens appear in exactly the sequence written
            // here, starting with this date token.
            DefaultTokens.Add(dateToken);
            // The two string literals repeat the property names used just above, so renaming a
            // resource entry means updating both the property access and these literals to keep
            // them in step.
            DefaultTokenInfos.Add(new TokenInfo("DateTokenName", "DateToken", dateToken));

            ObnevioToken timeToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.TimeTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.TimeToken,
                ObnevioTokenType.OptionalTimeToken);
            DefaultTokens.Add(timeToken);
            DefaultTokenInfos.Add(new TokenInfo("TimeTokenName", "TimeToken", timeToken));

            ObnevioToken dateTimeToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.DateTimeTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.DateTimeToken,
                ObnevioTokenType.Default);
            DefaultTokens.Add(dateTimeToken);
            DefaultTokenInfos.Add(new TokenInfo("DateTimeTokenName", "DateTimeToken", dateTimeToken));

            ObnevioToken sessionCountToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.SessionCountTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.SessionCountToken,
                ObnevioTokenType.IntegerToken);
            DefaultTokens.Add(sessionCountToken);
            DefaultTokenInfos.Add(new TokenInfo("SessionCountTokenName", "SessionCountToken", sessionCountToken));

            ObnevioToken repositoryCountToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.RepositoryCountTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.RepositoryCountToken,
                ObnevioTokenType.IntegerToken);
            DefaultTokens.Add(repositoryCountToken);
            DefaultTokenInfos.Add(new TokenInfo("RepositoryCountTokenName", "RepositoryCountToken", repositoryCountToken));


            // From here the default group adds name tokens, then id tokens, then the field token;
            // all go to DefaultTokens, so every instance gets them.
            ObnevioToken UserNameToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.UserNameTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.UserNameToken,
                ObnevioTokenType.StringToken);
            DefaultTokens.Add(UserNameToken);
            DefaultTokenInfos.Add(new TokenInfo("UserNameTokenName", "UserNameToken", UserNameToken));

            ObnevioToken EntryNameToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.EntryNameTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.EntryNameToken,
                ObnevioTokenType.StringToken);
            DefaultTokens.Add(EntryNameToken);
            DefaultTokenInfos.Add(new TokenInfo("EntryNameTokenName", "EntryNameToken", EntryNameToken));

            ObnevioToken ParentNameToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.ParentNameTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.ParentNameToken,
                ObnevioTokenType.StringToken);
            DefaultTokens.Add(ParentNameToken);
            DefaultTokenInfos.Add(new TokenInfo("ParentNameTokenName", "ParentNameToken", ParentNameToken));


            ObnevioToken EntryIdToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.EntryIdTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.EntryIdToken,
                ObnevioTokenType.IntegerToken);
            DefaultTokens.Add(EntryIdToken);
            DefaultTokenInfos.Add(new TokenInfo("EntryIdTokenName", "EntryIdToken", EntryIdToken));

            ObnevioToken ParentIdToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.ParentIdTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.ParentIdToken,
                ObnevioTokenType.IntegerToken);
            DefaultTokens.Add(ParentIdToken);
            DefaultTokenInfos.Add(new TokenInfo("ParentIdTokenName", "ParentIdToken", ParentIdToken));


            // Last default token, bringing the default group to eleven entries.
            ObnevioToken ParentFieldToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.ParentFieldTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.ParentFieldToken,
                ObnevioTokenType.Field);
            DefaultTokens.Add(ParentFieldToken);
            DefaultTokenInfos.Add(new TokenInfo("ParentFieldTokenName", "ParentFieldToken", ParentFieldToken));




            // Tokens from here on go to the import lists instead, and reach an instance only when
            // its constructor gets addImportTokens true.
            ObnevioToken FileCreationToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.FileCreationTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.FileCreationToken,
                ObnevioTokenType.DateTimeToken);
            ImportTokens.Add(FileCreationToken);
            ImportTokenInfos.Add(new TokenInfo("FileCreationTokenName", "FileCreationToken", FileCreationToken));

            ObnevioToken FileModificationToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.FileModificationTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.FileModificationToken,
                ObnevioTokenType.DateTimeToken);
            ImportTokens.Add(FileModificationToken);
            ImportTokenInfos.Add(new TokenInfo("FileModificationTokenName", "FileModificationToken", FileModificationToken));

            ObnevioToken FilePathToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.FilePathTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.FilePathToken,
                ObnevioTokenType.StringToken);
            ImportTokens.Add(FilePathToken);
            ImportTokenInfos.Add(new TokenInfo("FilePathTokenName", "FilePathToken", FilePathToken));

            ObnevioToken DirectoryPathToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.DirectoryPathTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.DirectoryPathToken,
                ObnevioTokenType.StringToken);
            ImportTokens.Add(DirectoryPathToken);
            ImportTokenInfos.Add(new TokenInfo("DirectoryPathTokenName", "DirectoryPathToken", DirectoryPathToken));

            ObnevioToken FileNameToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.FileNameTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.FileNameToken,
                ObnevioTokenType.StringToken);
            ImportTokens.Add(FileNameToken);
            ImportTokenInfos.Add(new TokenInfo("FileNameTokenName", "FileNameToken", FileNameToken));

            ObnevioToken FileExtensionToken = new ObnevioToken(Obnevio.OfficePlugin.Resource.Properties.NoTranslateStrings.FileExtensionTokenName,
                Obnevio.OfficePlugin.Resource.Properties.Resources.FileExtensionToken,
                ObnevioTokenType.StringToken);
            ImportTokens.Add(FileExtensionToken);
            // Last import token, bringing the import group to six entries.
            ImportTokenInfos.Add(new TokenInfo("FileExtensionTokenName", "FileExtensionToken", FileExtensionToken));

        }
        /// <summary>
        /// These lists are filled once per AppDomain by the static constructor and shared by every
        /// instance. Each instance holds references to the same ObnevioToken objects, not copies.
        /// </summary>
        private static List<ObnevioToken> DefaultTokens = new List<ObnevioToken>();
        private static List<ObnevioToken> ImportTokens = new List<ObnevioToken>();
        private static List<TokenInfo> DefaultTokenInfos = new List<TokenInfo>();
        private static List<TokenInfo> ImportTokenInfos = new List<TokenInfo>();
        /// <summary>
        /// Per-instance list filled once by the constructor; it holds the same token objects as the
        /// static lists.
        /// </summary>
        private List<ObnevioToken> availalbeTokens = new List<ObnevioToken>();
        /// <summary>
        /// Kept in step with availalbeTokens, entry for entry, and used only by GetAllTokensCore.
        /// </summary>
        private List<TokenInfo> availalbeTokenInfos = new List<TokenInfo>();

        /// <summary>
        /// Defaults are always added first and the import group is appended after them, so with
        /// addImportTokens true an instance holds 11 + 6 = 17 tokens and TokenInfos, and with false
        /// it holds 11.
        /// </summary>
        public OfficePluginTokenService(bool addImportTokens)
        {
            availalbeTokens.AddRange(DefaultTokens);
            availalbeTokenInfos.AddRange(DefaultTokenInfos);
            if (addImportTokens)
            {
                availalbeTokens.AddRange(ImportTokens);
                availalbeTokenInfos.AddRange(ImportTokenInfos);
            }
        }

        protected virtual ICollection<ObnevioToken> GetAllTokensCore()
        {
            // Builds its result from the TokenInfo list and the plugin's resource manager, not
            // from availalbeTokens, so it depends on those literal resource names matching the
            // entries in Resources.
            return TokenUtility.GetAllTokens(availalbeTokenInfos,
                Resource.Properties.Resources.ResourceManager, false);
        }

        /// <summary>
        /// This does not include Perform Opr Tokens.
        /// </summary>
        protected virtual ICollection<ObnevioToken> GetAvailableTokensCore()
        {
            // Returns the instance's own list, not a copy, so a caller that adds to or removes
            // from the returned collection changes what this instance reports afterwards.
            return this.availalbeTokens;
        }

        /// <summary>
        /// This does not include Perform Opr Tokens.
        /// </summary>
        protected virtual ICollection<ObnevioToken> GetAvailableTokensCore(string currentItemKey)
        {
            // currentItemKey is not used here, so the base behaviour matches the parameterless
            // overload and returns the same live list; only an override can make the result depend
            // on the key.
            return this.availalbeTokens;
        }

        /// <summary>
        /// Public entry point that only forwards to the virtual core, so overriding
        /// GetAllTokensCore changes what callers get.
        /// </summary>
        public ICollection<ObnevioToken> GetAllTokens()
        {
            return this.GetAllTokensCore();
        }

        /// <summary>
        /// Forwards to the parameterless core, which in the base class returns the live instance
        /// list.
        /// </summary>
        public ICollection<ObnevioToken> GetAvailableTokens()
        {
            return this.GetAvailableTokensCore();
        }

        /// <summary>
        /// Forwards the key unchanged to the keyed core overload.
        /// </summary>
        public ICollection<ObnevioToken> GetAvailableTokens(string currentItemKey)
        {
            return this.GetAvailableTokensCore(currentItemKey);
        }
    }
}
