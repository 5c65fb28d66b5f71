using System.Collections.Generic;
using System.IO;
using System.Xml;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Configuration;
using Obnevio.Project;
using Obnevio.QuickFields.Configuration;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// An <see cref="IEngineFactory"/> that handles the built-in set of community
    /// processing engines.
    /// </summary>
    public class QFEngineManager : EngineManager, IEngineFactory
    {
        /// <summary>
        /// Keyed by rank so Values enumerate engines in ascending rank; keys must be unique, hence
        /// GetNextAvailableRank.
        /// </summary>
        private SortedList<int, global::System.Type> availableEngines;
        private Dictionary<global::System.Type, TypeConfigurationFile> typeConfigurationMap = new Dictionary<global::System.Type, TypeConfigurationFile>();

        /// <summary>
        /// Gets an order-dependent set of community processing engines.
        /// </summary>
        public override IEnumerable<global::System.Type> AvailableEngines
        {
            get
            {
                this.Load();

                if (this.availableEngines!= null)
                {
                    return this.availableEngines.Values;
                }

                return null;
            }
        }

        /// <summary>
        /// Creates a new <see cref="QFEngineManager"/> using the default
        /// settings.
        /// </summary>
        public QFEngineManager() : base(string.Empty, string.Empty) { }

        /// <summary>
        /// Creates a new instance of the <see cref="EngineProxy"/> using the specified
        /// <see cref="global::System.Type"/>.  Loads the serialized properties of the
        /// <see cref="EngineProxy"/> using the specified serializedProperties string.
        /// </summary>
        /// <param name="engineType">The type of engine for which to create an <see cref="EngineProxy"/>
        /// using the default set of property settings for that engine.</param>
        /// <returns>The newly created <see cref="EngineProxy"/>.</returns>
        public override EngineProxy CreateEngine(System.Type engineType)
        {
            this.Load();
            // Throws KeyNotFoundException for a type that was not loaded as visible and installed.
            return this.typeConfigurationMap[engineType].CreateInstance<EngineProxy>();
        }

        /// <summary>
        /// Loads the set of available engines, sorting according to that engine's rank.
        /// </summary>
        private void Load()
        {
            if (this.availableEngines == null)
            {
                this.availableEngines = new SortedList<int, System.Type>();
            }

            //Don't double-bind the engines -- this is a FLYWEIGHT instance, so
            //it just creates a copy of the captures engines list applicable to the
            //currently installed engines.
            if (this.availableEngines.Count == 0)
            {
                IDictionary<string, TypeConfigurationFile> communityEngines = QFConfigurationFileManager.RetrieveTypes("engine");
                XmlReaderSettings xmlSettings = new XmlReaderSettings();
                xmlSettings.IgnoreComments = true;
                xmlSettings.IgnoreProcessingInstructions = true;
                xmlSettings.IgnoreWhitespace = true;

                foreach (string cid in communityEngines.Keys)
                {
                    try
                    {
                        TypeConfigurationFile configFile = communityEngines[cid];

                        //Note that processOptions element is OPTIONAL
                        using (StringReader sr = new StringReader(configFile.AdditionalXml ?? string.Empty))
                        {
                            bool visible = true;
                            // Without a rank attribute, or when it fails to parse, TryParse leaves
                            // 0, not int.MinValue, so unranked engines share 0 and are spread by
                            // GetNextAvailableRank.
                            int rank = int.MinValue;
                            if (!string.IsNullOrEmpty(configFile.AdditionalXml))
                            {
                                using (XmlReader xr = XmlReader.Create(sr, xmlSettings))
                                {
                                    if (xr.ReadToFollowing("processOptions"))
                                    {
                                        // An unparsable visible attribute gives false, hiding the
                                        // engine; a missing one or no options element keeps true.
                                        if (xr.GetAttribute("visible") != null)
                                            bool.TryParse(xr.GetAttribute("visible"), out visible);
                                        int.TryParse(xr.GetAttribute("rank"), out rank);
                                    }
                                }
                            }

                            //Checking the visibility is a BULK method -- this may return a list of engines
                            //to ignore, rather than a list to include
                            if (!visible || string.IsNullOrEmpty(cid))
                            {
                                continue;
                            }

                            try
                            {
                                System.Type engineType = configFile.Type;
                                if (engineType != null && this.IsEngineInstalled(engineType))
                                {
                                    if (this.availableEngines.ContainsKey(rank))
                                    {
                                        // A taken rank moves to the next free one, e.g. ranks 5
                                        // and 6 taken and 5 requested gives 7.
                                        rank = this.GetNextAvailableRank(rank);
                                    }
                                    this.availableEngines.Add(rank, engineType);
                                    this.typeConfigurationMap[engineType] = configFile;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // One engine failing to load is reported and skipped, and the rest
                                // still load.
                                BaseProject.ShowErrorMessage(ex);
                            }
                        }
                    }
                    catch (FileNotFoundException)
                    {
                        // If the file can't be found, then nothing is "installed" associated with this CID
                    }
                    catch (XmlException ex)
                    {
                        BaseProject.ShowErrorMessage(ex);
                    }
                }
            }

        }

        /// <summary>
        /// From an initial value of <paramref name="processRank"/>, find the
        /// next available <see cref="int"/> based upon the seed value <paramref name="processRank"/>,
        /// relative to currently-loaded known processes.
        /// </summary>
        /// <param name="processRank">The process rank from which to start searching.</param>
        /// <returns>The next available rank upon which a new unknown process may be added to the list.</returns>
        private int GetNextAvailableRank(int processRank)
        {
            int rank = processRank;

            // Negative ranks restart the search at 1, e.g. a taken -3 becomes 1 or the first free
            // value above it.
            if (processRank < 0)
            {
                rank = 1;
            }

            while (this.availableEngines.ContainsKey(rank))
            {
                rank++;
            }
            return rank;
        }
    }
}
