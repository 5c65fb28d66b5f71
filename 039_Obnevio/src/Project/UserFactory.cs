/*
 * Keeps a process-wide cache of user providers, loaded lazily from the user provider configuration
 * section the first time it is needed. Each configured type is created either as a provider or as
 * a factory that yields providers, and each provider is stored under its Name. TryGetUser strips a
 * provider's prefix and asks each provider in turn to parse a user string. SaveConfiguration and
 * ReloadWithNewProviders write the providers back to configuration, and the reload then rebuilds
 * the cache from what was written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Obnevio.ComponentModel;
using Obnevio.Configuration;
using Obnevio.Configuration.Design;

namespace Obnevio.Project
{
    public static class UserFactory
    {
        /// <summary>
        /// Keyed by Name, the name the configuration keeps each provider under.
        /// </summary>
        private static Dictionary<string, IUserProvider> providers;
        /// <summary>
        /// The setter copies the given sequence into a new list. The getter returns null until the
        /// setter has been called.
        /// </summary>
        private static List<IUserProvider> addlProviders;

        #region Providers Property
        public static IEnumerable<IUserProvider> Providers
        {
            get
            {
                // A null dictionary means not loaded yet. LoadProviders leaves a dictionary, empty
                // when no section exists, so later calls skip the reload.
                if (providers == null)
                    LoadProviders();

                return providers.Values;
            }
        }
        #endregion
            #region AddlProviders Property
        public static IEnumerable<IUserProvider> AddlProviders
        {
            get
            {
                return addlProviders;
            }
            set
            {
                addlProviders = new List<IUserProvider>(value);
            }
        }
        #endregion
        #region GetProvider(string name)
        public static IUserProvider GetProvider(string name)
        {
            if (providers == null)
                LoadProviders();

            // Throws KeyNotFoundException for an unknown name, whereas the two-argument overload
            // returns null.
            return providers[name];
        }

        /// <summary>
        /// Gets the provider from the specified providers collection.
        /// </summary>
        public static IUserProvider GetProvider(string name, IEnumerable<IUserProvider> providers)
        {
            // Linear search with ordinal equality on Name. The first match wins.
            foreach (IUserProvider provider in providers)
            {
                if (provider.Name == name)
                    return provider;
            }

            return null;
        }
        #endregion
        #region LoadProviders()
        public static void LoadProviders()
        {
            UserProviderSection section = UserProviderConfigurationManager.ReadUserProviderSection();

            if (section == null)
            {
                // An empty dictionary stops every later access from rereading configuration.
                providers = new Dictionary<string, IUserProvider>();
                return;
            }

            LoadConfigurationProviders(section);
        }
        #endregion
        #region LoadConfigurationProviders()
        /// <summary>
        /// Loads the providers found in the specified user provider configuration section.
        /// </summary>
        public static void LoadConfigurationProviders(UserProviderSection section)
        {
            if (section == null)
                throw ER.NewArgumentNullException("section");

            Dictionary<string, IUserProvider> dictionary = new Dictionary<string, IUserProvider>();

            // Each element is loaded on its own. A missing type, a failing constructor or a
            // duplicate name ends only that element, and anything it added before the failure
            // stays.
            foreach (UserProviderElement element in section.UserProviders)
            {
                // Check all the configuration elements for valid providers.
                try
                {
                    Type type = element.Type;
                    object o = null;

                    // A non-empty Profile is passed as the single constructor argument.
                    // SaveConfiguration writes an empty Profile for providers without
                    // ISaveConfiguration, so they come back through the parameterless constructor.
                    if (string.IsNullOrEmpty(element.Profile))
                        o = Activator.CreateInstance(type);
                    else
                        o = Activator.CreateInstance(type, new object[] { element.Profile });
                    
                    IUserProvider provider = o as IUserProvider;
                    
                    if (provider != null)
                        dictionary.Add(provider.Name, provider);
                    
                    // An object that is both a provider and a factory contributes itself and every
                    // provider it yields.
                    IUserProviderFactory providerFactory = o as IUserProviderFactory;
                    
                    if (providerFactory != null)
                    {
                        foreach (IUserProvider providerFromFactory in providerFactory.Providers)
                            dictionary.Add(providerFromFactory.Name, providerFromFactory);
                    }
                }
                catch
                {
                }
            }

            // The cache is replaced only after the loop, so the old dictionary stays in place
            // while loading runs.
            providers = dictionary;
        }
        #endregion
        #region SaveConfiguration()
        public static void SaveConfiguration()
        {
            // When nothing was loaded, nothing is written, so the stored section is not replaced
            // by an empty one.
            if (providers == null)
                return;

            UserProviderSection section = new UserProviderSection();

            foreach (IUserProvider provider in providers.Values)
            {
                UserProviderElement providerElement = new UserProviderElement();

                providerElement.ProviderName = provider.Name;
                providerElement.Type = provider.GetType();

                if (provider is ISaveConfiguration)
                    providerElement.Profile = ((ISaveConfiguration)provider).Profile;
                else
                    providerElement.Profile = string.Empty;

                section.UserProviders.Add(providerElement);
            }

            UserProviderConfigurationManager.SaveUserProviderConfiguration(section);
        }
        #endregion
        #region AddProvider(IUserProvider provider)
        public static void AddProvider(IUserProvider provider)
        {
            if (providers == null)
                LoadProviders();

            // A duplicate name is ignored, and the provider already registered under it is kept.
            if (providers.ContainsKey(provider.Name))
                return;

            providers.Add(provider.Name, provider);
        }
        #endregion
        #region RemoveProvider(IUserProvider provider)
        public static void RemoveProvider(IUserProvider provider)
        {
            if (providers == null)
                LoadProviders();

            // Removal is by name, so it removes whichever provider holds that name, even if it is
            // a different instance.
            providers.Remove(provider.Name);
        }
        #endregion
        #region TryGetUser(string data, out IUser user)
        public static bool TryGetUser(string data, out IUser user)
        {
            return TryGetUser(data, Providers, out user);
        }

        public static bool TryGetUser(string data, IEnumerable<IUserProvider> providers, out IUser user)
        {
            // user is null on every path that returns false.
            user = null;

            if (providers == null)
                return false;

            if (string.IsNullOrEmpty(data))
                return false;

            string dataToParse = data;

            foreach (IUserProvider provider in providers)
            {
                // The original string is restored for each provider, so one provider's prefix
                // stripping does not leak into the next.
                data = dataToParse;
                string prefixWithSlash = string.Format(CultureInfo.InvariantCulture, @"{0}\", provider.Prefix);

                if (data.StartsWith(prefixWithSlash, StringComparison.CurrentCultureIgnoreCase))
                    data = data.Substring(prefixWithSlash.Length);

                // The first provider that parses the string wins, in the enumeration order of the
                // given collection.
                if (provider.TryGetUserFromString(data, out user))
                    return true;
            }

            return false;
        }
        #endregion
        #region ReloadWithNewProviders(IEnumerable<IUserProvider> providers)
        /// <summary>
        /// Writes the new set to configuration, calling Save on each ISaveConfiguration provider,
        /// then rebuilds the cache from it. The cache therefore holds instances created from
        /// configuration, not the objects passed in.
        /// </summary>
        public static void ReloadWithNewProviders(IEnumerable<IUserProvider> newProviders)
        {
            // Clear out the providers.
            UserProviderSection section = new UserProviderSection();

            foreach (IUserProvider provider in newProviders)
            {
                UserProviderElement prov = new UserProviderElement();

                prov.ProviderName = provider.Name;
                prov.Type = provider.GetType();

                if (provider is ISaveConfiguration)
                {
                    prov.Profile = ((ISaveConfiguration)provider).Profile;
                    ((ISaveConfiguration)provider).Save();
                } else
                {
                    prov.Profile = string.Empty;
                }

                section.UserProviders.Add(prov);
            }

            UserProviderConfigurationManager.SaveUserProviderConfiguration(section);

            // Clearing empties the Values view that callers of Providers may still hold, before
            // LoadProviders replaces the dictionary.
            if (providers != null)
                providers.Clear();

            LoadProviders();
        }
        #endregion
        #region GetProviderFromUserName(string qualifiedName)
        public static IUserProvider GetProviderFromUserName(string qualifiedName)
        {
            return GetProviderFromUserName(qualifiedName, Providers);
        }

        public static IUserProvider GetProviderFromUserName(string qualifiedName, IEnumerable<IUserProvider> providers)
        {
            // Unlike TryGetUser, a null collection throws here instead of returning false.
            if (providers == null)
                throw ER.NewArgumentNullException("providers");

            foreach (IUserProvider provider in providers)
            {
                IUser user;
                // The full qualified name is passed without prefix stripping.
                if (provider.TryGetUserFromString(qualifiedName, out user))
                    return provider;
            }

            return null;
        }
        #endregion
        #region GetUserPart(string qualifiedName)
        /// <summary>
        /// Returns the user part of a qualified name.
        /// </summary>
        /// <param name="qualifiedName">The qualified name that contains a prefix and user component.</param>
        /// <returns>The user part of the qualified name.</returns>
        public static string GetUserPart(string qualifiedName)
        {
            if (string.IsNullOrEmpty(qualifiedName))
                return string.Empty;

            string[] components = qualifiedName.Split('\\');

            if (components.Length == 1)
                return qualifiedName;

            // For "A\B\C" this returns "C", while ParseProvider returns "A". A name without a
            // backslash is returned whole by both methods.
            return components[components.Length - 1];
        }
        #endregion
        #region ParseProvider(string qualifiedName)
        public static string ParseProvider(string qualifiedName)
        {
            if (string.IsNullOrEmpty(qualifiedName))
                return string.Empty;

            string[] components = qualifiedName.Split('\\');

            if (components.Length == 1)
                return qualifiedName;

            return components[0];
        }
        #endregion
    }
}
