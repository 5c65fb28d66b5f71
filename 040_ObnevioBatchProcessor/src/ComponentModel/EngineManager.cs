/*
 * Keeps track of which scanning engine types are installed, under their display names, and owns
 * the one current EngineProxy. ChangeEngine and ReadXml both unhook the old proxy, dispose it and
 * raise EngineDisposed before they install the new one. The proxy's start and stop events then
 * drive IsEngineRunning and are passed on as EngineStarted and EngineStopped. Name lookups all go
 * through a type-to-name cache that is filled from AvailableEngines the first time any of them is
 * used.
 */
namespace Obnevio.BatchProcessor.ComponentModel
{
    using System;
    using System.Xml;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Obnevio.BatchProcessor;
    using Obnevio.BatchProcessor.Runtime;
    using Obnevio.Project;

    public class EngineManager : BPEngineFactoryBase, ISessionXmlSerialize
    {
        #region Events
        
        /// <summary>
        /// Raised only after IsEngineRunning has been updated, so handlers already see the new
        /// state.
        /// </summary>
        public event EventHandler EngineStarted;
        public event EventHandler EngineStopped;

        // event that is called when the current engine is disposed because another one replaces it
        public event EventHandler<EventArgs<EngineProxy>> EngineDisposed;

        #endregion
        #region Variables

        /// <summary>
        /// Stays null until BuildTypeNameCache fills it. After that it is never rebuilt, only added
        /// to through AddEngine.
        /// </summary>
        private Dictionary<Type, string> typeNameCache;
        private EngineProxy engineProxy;
        private bool isEngineRunning;

        #endregion

        #region Constructors
        public EngineManager(string engineFile, string engineSection)
            : base(engineFile, engineSection)
        {
        }
        #endregion

        #region ISessionXmlSerialize members

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            // With no current engine, an empty EngineManager element is written. ReadXml treats
            // that empty element as nothing to load.
            if (engineProxy == null)
            {
                writer.WriteElementString("EngineManager", string.Empty);
            }
            else
            {
                writer.WriteStartElement("EngineManager");
                // Stores the assembly-qualified name of the proxy's runtime type, which may be a
                // subclass of EngineProxy, followed by the proxy's own XML.
                writer.WriteAttributeString("Type", engineProxy.GetType().AssemblyQualifiedName);
                
                engineProxy.WriteXml(writer, provider);

                writer.WriteEndElement();
            }
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {   
            // If the reader is on any other element, error 902 is shown and the reader is not
            // advanced.
            if (reader.Name == "EngineManager")
            {
                // An empty element only moves the reader forward, and the current proxy is kept.
                if (!reader.IsEmptyElement)
                {
                    // Handlers are removed from the old proxy before it is replaced so it no
                    // longer drives IsEngineRunning; it is disposed as in ChangeEngine.
                    if(engineProxy != null)
                    {
                        engineProxy.EngineStarted -= new EventHandler(engineProxy_EngineStarted);
                        engineProxy.EngineStopped -= new EventHandler(engineProxy_EngineStopped);
                        engineProxy.Dispose();
                        if (EngineDisposed != null)
                            EngineDisposed(this, new EventArgs<EngineProxy>(engineProxy));
                    }

                    engineProxy = SessionSerializeHelper.ReadDynamicObject(null, reader, version, provider, ReflectType.Engine) as EngineProxy;

                    // Consumes the closing EngineManager tag that the proxy's content left behind.
                    reader.ReadEndElement();

                    InitializeEvents();

                    BPManager.Instance.SessionProcessor.ChangeEngine(null);
                }
                else
                {
                    reader.Read();
                }
            }
            else
            {
                BaseProject.ShowErrorMessage(ER.NewException(902, "EngineManager"));
            }
        }

        /// <summary>
        /// Each call adds one more subscription, so every proxy must be wired exactly once. Callers
        /// detach the previous proxy first; otherwise its events would keep changing
        /// IsEngineRunning.
        /// </summary>
        private void InitializeEvents()
        {
            engineProxy.EngineStarted += new EventHandler(engineProxy_EngineStarted);
            engineProxy.EngineStopped += new EventHandler(engineProxy_EngineStopped);
        }

        void engineProxy_EngineStopped(object sender, EventArgs e)
        {
            this.IsEngineRunning = false;
            if (EngineStopped != null)
                EngineStopped(this, EventArgs.Empty);
        }

        void engineProxy_EngineStarted(object sender, EventArgs e)
        {
            this.IsEngineRunning = true;
            if (EngineStarted != null)
                EngineStarted(this, EventArgs.Empty);
        }

        #endregion
        #region BPEngineFactoryBase members

        /// <summary>
        /// The old proxy is always torn down. If CreateEngine returns null, CurrentEngine becomes
        /// null and no handlers are attached.
        /// </summary>
        public void ChangeEngine(Type engineType)
        {
            if (engineProxy != null)
            {
                engineProxy.EngineStarted -= new EventHandler(engineProxy_EngineStarted);
                engineProxy.EngineStopped -= new EventHandler(engineProxy_EngineStopped);
                engineProxy.Dispose();
                if (EngineDisposed != null)
                    EngineDisposed(this, new EventArgs<EngineProxy>(engineProxy));
            }

            engineProxy = CreateEngine(engineType);

            if (engineProxy != null)
            {
                InitializeEvents();
            }
        }

        public bool IsEngineRunning
        {
            get
            {
                return isEngineRunning;
            }
            protected set
            {
                // Only a real change notifies BPManager, so two Started events in a row give one
                // notification.
                if (isEngineRunning != value)
                {
                    isEngineRunning = value;
                    BPManager.Instance.NotifyIsScanningChanged();
                }
            }
        }

        public EngineProxy CurrentEngine
        {
            get
            {
                return engineProxy;
            }
        }

        /// <summary>
        /// Get's the name of the current engine.  If no engine is set, it will return an empty string.
        /// </summary>
        public string CurrentEngineName
        {
            get
            {
                BuildTypeNameCache();
                // When the proxy's type is not in the cache, for example because it was not
                // installed when the cache was built, GetEngineNameFromType gives null.
                return (engineProxy == null) ? string.Empty : GetEngineNameFromType(engineProxy.GetType());
            }
        }

        /// <summary>
        /// Returns all of the engine names.
        /// </summary>
        public IEnumerable<string> AvailableEngineNames
        {
            get
            {
                BuildTypeNameCache();
                // This is the dictionary's live Values collection, so engines added later by
                // AddEngine show up in it too.
                return typeNameCache.Values;
            }
        }

        /// <summary>
        /// Unlike BuildTypeNameCache, this does no installation check. A type that is already
        /// cached is left with its existing name.
        /// </summary>
        public void AddEngine(Type engineType)
        {
            BuildTypeNameCache();
            if (typeNameCache.ContainsKey(engineType) == false)
            {
                // re-retrieve the name
                string engineName = RetrieveEngineNameFromType(engineType);

                typeNameCache.Add(engineType, engineName);
            }

        }

        public bool HasEngine(Type engineType)
        {
            BuildTypeNameCache();
            return typeNameCache.ContainsKey(engineType);
        }

        /// <summary>
        /// Does a case-insensitive linear search over the cached names. For example, "Scanner"
        /// matches a type named "SCANNER". If nothing matches, it returns null.
        /// </summary>
        public Type GetEngineTypeFromName(string name)
        {
            BuildTypeNameCache();
            foreach (Type t in typeNameCache.Keys)
            {
                if (string.Compare(typeNameCache[t], name, true) == 0)
                    return t;
            }

            return null;
        }

        public string GetEngineNameFromType(Type type)
        {
            BuildTypeNameCache();

            return (typeNameCache.ContainsKey(type)) ? typeNameCache[type] : null;
        }

        /// <summary>
        /// Super slow because it uses reflection quite a bit to find the engine class attributes
        /// </summary>
        protected virtual string RetrieveEngineNameFromType(Type engineType)
        {
            // Falls back to the CLR type name. The first non-empty DisplayName found, including
            // inherited ones, replaces it.
            string engineName = engineType.Name;

            foreach (DisplayNameAttribute displayFlag in engineType.GetCustomAttributes(typeof(DisplayNameAttribute), true))
            {
                if (string.IsNullOrEmpty(displayFlag.DisplayName) == false)
                {
                    engineName = displayFlag.DisplayName;
                    break;
                }
            }

            return engineName;
        }

        /// <summary>
        /// Determine whether the attribute types requires the engine to be installed.  If the verification returns no installation attributes, it will return true.
        /// </summary>
        protected bool IsEngineInstalled(Type engineType)
        {
            // An engine with no EngineInstalled attributes counts as installed. With attributes,
            // any one that reports installed is enough. For example, if two attributes both return
            // false, the loop ends with engineInstalled true and the method returns false.
            bool engineInstalled = false;
            foreach (EngineInstalledAttribute attrib in engineType.GetCustomAttributes(typeof(EngineInstalledAttribute), true))
            {
                engineInstalled = true;
                if (attrib.IsEngineInstalled() == true)
                    return true;
            }

            if (engineInstalled == true)
                return false;
            else
                return true;
        }

        private void BuildTypeNameCache()
        {
            // no work to do, it's already built
            if (typeNameCache != null)
                return;

            // Installation is checked only here, once. An engine installed or removed after this
            // point is not picked up until a new manager is created.
            typeNameCache = new Dictionary<Type, string>();
            foreach (Type engineType in AvailableEngines)
            {
                if (IsEngineInstalled(engineType) == true)
                {
                    string engineName = RetrieveEngineNameFromType(engineType);
                    typeNameCache.Add(engineType, engineName);
                }
            }
        }
        #endregion
    }
}
