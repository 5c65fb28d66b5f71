/*
 * Builds the list of process step types for one category from saved type configuration files, and
 * creates named instances of them. Load reads each saved entry's optional processOptions XML for
 * visibility and rank, and drops hidden or unlicensed types. It then fills three shared
 * structures: a rank-ordered type list, an OCR list with priorities, and a map from type to
 * configuration. Every public member calls Load first, and Load does its work only while the
 * ranked list is empty. CreateProcess builds an instance through the stored configuration, or by
 * reflection for types not in the map, marks OCR steps and gives each instance a unique name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.Configuration;
using Obnevio.Project;
using Obnevio.QuickFields.Configuration;

namespace Obnevio.QuickFields.Runtime
{
    public class QFProcessFactory2 : IProcessFactory, IOcrProcessFactory
    {
        /// <summary>
        /// Keyed by rank, so AvailableProcesses yields types in ascending rank order;
        /// GetNextAvailableRank keeps the keys unique.
        /// </summary>
        SortedList<int, Type> availableProcesses;
        /// <summary>
        /// Caches the display name per type; GetDefaultTypeName fills it.
        /// </summary>
        Dictionary<Type, string> defaultNameLookup = new Dictionary<Type, string>();
        /// <summary>
        /// Holds the configuration each loaded type was read from; CreateProcess builds instances
        /// through it and treats types absent here as plain classes.
        /// </summary>
        Dictionary<Type, TypeConfigurationFile> typeConfigurationMap
            = new Dictionary<Type, TypeConfigurationFile>();

        /// <summary>
        /// The OCR type with the highest priority seen by Load, or null when none was loaded.
        /// </summary>
        Type defaultOcrProcess;
        /// <summary>
        /// Pairs each OCR type with its attribute priority, in load order.
        /// </summary>
        private List<Pair<int, Type>> ocrProcesses;

        private string category;

        /// <summary>
        /// The category selects which saved type configurations Load retrieves.
        /// </summary>
        public QFProcessFactory2(string processCategory)
        {
            this.category = processCategory;
        }

        public IEnumerable<Type> AvailableProcesses
        {
            get
            {
                Load();
                if (availableProcesses != null)
                {
                    // Values come out sorted by their rank key.
                    return availableProcesses.Values;
                }

                return null;
            }
        }

        void Load()
        {
            if (availableProcesses == null)
            {
                availableProcesses = new SortedList<int, Type>();
            }

            if (ocrProcesses == null)
            {
                ocrProcesses = new List<Pair<int, Type>>();
            }

            // The scan runs only while no type has been added, so a category that yields nothing
            // is scanned again on every call.
            if (availableProcesses.Count == 0)
            {
                IDictionary<string, TypeConfigurationFile> savedItems
                    = QFConfigurationFileManager.RetrieveTypes(category);

                // Starts below any priority so that the first OCR type found becomes the default.
                int maxOcrRank = int.MinValue;

                System.Xml.XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;
                foreach (String fileName in savedItems.Keys)
                {
                    try
                    {
                        TypeConfigurationFile instance = savedItems[fileName];
                        using (StringReader sr = new StringReader(instance.AdditionalXml ?? string.Empty))
                        {

                            bool visible = true;
                            // A step with no processOptions element keeps int.MinValue; once the
                            // element exists, int.TryParse writes 0 when rank is missing or not a
                            // number.
                            int rank = int.MinValue;
                            if (!string.IsNullOrEmpty(instance.AdditionalXml))
                            {
                                using (XmlReader reader = XmlReader.Create(sr, settings))
                                {
                                    if (reader.ReadToFollowing("processOptions"))
                                    {
                                        // TryParse writes false on failure, so an unreadable
                                        // "visible" attribute hides the step; a missing "visible"
                                        // attribute, a missing processOptions element or empty
                                        // AdditionalXml leaves it visible.
                                        if (reader.GetAttribute("visible") != null)
                                        {
                                            bool.TryParse(reader.GetAttribute("visible"), out visible);
                                        }
                                        int.TryParse(reader.GetAttribute("rank"), out rank);
                                    }
                                }
                            }

                            // Entries with an empty file name are skipped as well as hidden ones.
                            if (!visible || String.IsNullOrEmpty(fileName))
                            {
                                continue;
                            }

                            try
                            {
                                Type processItem = instance.Type;
                                if (processItem != null)
                                {
                                    // A null answer from the license check counts as licensed,
                                    // while false skips the type.
                                    visible = LicenseManager.CheckIfTypeIsLicensed(processItem, false) ?? true;
                                    if (!visible)
                                    {
                                        continue;
                                    }

                                    // A clash moves the step instead of rejecting it; for example,
                                    // a second step at rank 5, with 6 already taken, lands on 7.
                                    if (availableProcesses.ContainsKey(rank))
                                    {
                                        rank = GetNextAvailableRank(rank);
                                    }

                                    availableProcesses.Add(rank, processItem);
                                    object[] attributes = processItem.GetCustomAttributes(typeof(OcrProcessAttribute), true);
                                    if (attributes.Length > 0)
                                    {
                                        OcrProcessAttribute ocrProcess = (OcrProcessAttribute)attributes[0];
                                        // Because the test is >=, a tie goes to the entry that
                                        // comes later in savedItems key order.
                                        if (ocrProcess.Priority >= maxOcrRank)
                                        {
                                            defaultOcrProcess = processItem;
                                            maxOcrRank = ocrProcess.Priority;
                                        }

                                        ocrProcesses.Add(new Pair<int, Type>(ocrProcess.Priority, processItem));
                                    }

                                    typeConfigurationMap[processItem] = instance;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure for one type is reported and the loop goes on with the
                                // next entry.
                                BaseProject.ShowErrorMessage(ex);
                            }
                        }
                    }
                    catch (FileNotFoundException)
                    {
                        // handle missing file exceptions
                    }
                    catch (XmlException ex)
                    {
                        // Malformed AdditionalXml is reported, while a FileNotFoundException above
                        // is swallowed without a message.
                        BaseProject.ShowErrorMessage(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first free key at or above processRank, starting from 1 for negative ranks;
        /// for example, two steps without ranks both start at int.MinValue, so the first keeps it
        /// and the second moves to 1 or the next free key above it.
        /// </summary>
        private int GetNextAvailableRank(int processRank)
        {
            int newRank = processRank;
            if (processRank < 0)
            {
                newRank = 1;
            }

            while (availableProcesses.ContainsKey(newRank))
            {
                newRank++;
            }

            return newRank;
        }

        // The one-argument form names the process within the current item, as the link list that
        // calls it holds the current process list.
        public object CreateProcess(Type processType)
        {
            return CreateProcess(processType, BPManager.Instance.CurrentItem);
        }

        public object CreateProcess(Type processType, Obnevio.BatchProcessor.ISessionItem contextItem)
        {
            // Loads here in case no other member has triggered the scan yet.
            if (this.typeConfigurationMap.Count == 0)
            {
                Load();
            }

            INameService service = BPManager.Instance.GetService<INameService>();
            int count = 0;
            // Types with no saved configuration go through DefaultCreateProcess instead.
            if (!typeConfigurationMap.ContainsKey(processType))
            {
                return DefaultCreateProcess(processType, service, defaultNameLookup, count, contextItem);
            }

            ProcessProxy returnItem = typeConfigurationMap[processType].CreateInstance<ProcessProxy>();
            // OcrProcesses builds a new list on each call; membership in it marks the proxy as an
            // OCR step.
            if (OcrProcesses.Contains(processType)
                && returnItem != null)
            {
                returnItem.IsOcrProcess = true;
            }

            // The name is made unique within contextItem, starting from the display name or class
            // name.
            returnItem.Name = ProcessDesigner.GetUniqueName(GetDefaultTypeName(processType), contextItem, processType);
            return returnItem;
        }

        protected virtual object DefaultCreateProcess(Type processType, INameService service
            , Dictionary<Type, string> defaultNameLookup, int count, Obnevio.BatchProcessor.ISessionItem contextItem)
        {
            // Needs a public parameterless constructor; an object that is not a ProcessProxy is
            // returned without an OCR flag or a name.
            object returnItem = Activator.CreateInstance(processType);
            ProcessProxy item = returnItem as ProcessProxy;
            if (OcrProcesses.Contains(processType)
                && item != null)
            {
                item.IsOcrProcess = true;
            }

            if (item != null)
            {
                item.Name = ProcessDesigner.GetUniqueName(GetDefaultTypeName(processType), contextItem, processType);
            }
            return returnItem;
        }

        /// <summary>
        /// Resolves each type once and caches the result: the DisplayNameAttribute text if present
        /// and not blank, otherwise Type.Name; for example, a DisplayName of "  " falls back to the
        /// class name.
        /// </summary>
        private string GetDefaultTypeName(Type processType)
        {
            if (!defaultNameLookup.ContainsKey(processType))
            {
                object[] attributes = processType.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true);
                string defaultName = string.Empty;
                if (attributes.Length > 0)
                {
                    defaultName = ((System.ComponentModel.DisplayNameAttribute)attributes[0]).DisplayName;
                }

                if (string.IsNullOrWhiteSpace(defaultName))
                {
                    defaultNameLookup[processType] = processType.Name;
                }
                else
                {
                    defaultNameLookup[processType] = defaultName;
                }
            }

            return defaultNameLookup[processType];
        }

        /// <summary>
        /// Returns a fresh read-only copy on each call, in load order rather than priority order;
        /// DefaultOcrProcess gives the one with the top priority.
        /// </summary>
        public ReadOnlyCollection<Type> OcrProcesses
        {
            get
            {
                Load();
                List<Type> typeList = new List<Type>();
                foreach (Pair<int, Type> typePair in ocrProcesses)
                {
                    typeList.Add(typePair.Second);
                }

                return new ReadOnlyCollection<Type>(typeList);
            }
        }

        /// <summary>
        /// Null when no loaded type carries OcrProcessAttribute.
        /// </summary>
        public Type DefaultOcrProcess
        {
            get
            {
                Load();
                return defaultOcrProcess;
            }
        }
    }
}
