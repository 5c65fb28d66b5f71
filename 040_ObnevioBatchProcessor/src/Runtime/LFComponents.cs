/*
 * Builds the lists of engine and process types offered by the Batch Processor from an XML file,
 * reading the section element named in the constructor and ordering entries by their Rank
 * attribute. The engine factory returns the loaded types and instantiates engines that
 * TypeValidator allows. The process factory also records which process types carry
 * OcrProcessAttribute and picks the default OCR process by priority. It names each new process
 * from its DisplayName or type name, counting upward until the registered INameService accepts the
 * name. The file is read on first use rather than at construction.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{

/// <summary>
/// Engine types come from Engine elements of the section; the file path and section name are kept
/// until the first call of AvailableEngines.
/// </summary>
public class BPEngineFactoryBase : IEngineFactory
{
    string enginesSection;
    string enginesFile;
    /// <summary>
    /// Maps rank to engine type; SortedList keeps values in ascending rank order, which is the
    /// order AvailableEngines returns them in.
    /// </summary>
    SortedList<int, Type> availableEngines;

    public BPEngineFactoryBase(string engineFile, string engineSection)
    {
        this.enginesFile = engineFile;
        this.enginesSection = engineSection;
    }

    #region IEngineFactory Members

	public virtual IEnumerable<Type> AvailableEngines
	{
		get
		{
            if (availableEngines == null) availableEngines = new SortedList<int, Type>();
            // The file is read only while the list is empty, so a file that yields no engines is
            // read again on every call.
            if (availableEngines.Count == 0)
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;

                using (XmlReader reader = XmlReader.Create(this.enginesFile, settings))
                {
                    // ReadToFollowing moves to the first element with the section name anywhere in
                    // the file; an empty section element yields no engines.
                    if (reader.ReadToFollowing(this.enginesSection) &&
                        reader.IsEmptyElement == false)
                    {
                        // Each Read moves to the next node, and the loop ends at the first node
                        // not named Engine, such as the section's end tag, so any other element
                        // between entries stops the reading.
                        while (reader.Read() && reader.Name == "Engine")
                        {
							string allowedAsText = reader.GetAttribute("Visible");
							string allowedAsType;
							int rank;
							bool parsed;
							// Only a Visible attribute that parses as false hides an entry; a
							// missing or unparsable value keeps it.
							if (!string.IsNullOrEmpty(allowedAsText) && bool.TryParse(allowedAsText, out parsed) && !parsed)
							{
								continue;
							}

                            string rankText = reader.GetAttribute("Rank");
                            allowedAsType = reader.GetAttribute("Type");
                            rank = int.MaxValue;
                            int.TryParse(rankText, out rank);

                            try
                            {
                               // Type.GetType with throwOnError set throws for a type it can't
                               // resolve, and SortedList.Add throws for a rank already used;
                               // either way the error is shown, that entry is skipped and later
                               // entries still load.
                               availableEngines.Add(rank, Type.GetType(allowedAsType, true));
                            }
                            catch (Exception ex)
                            {
                                BaseProject.ShowErrorMessage(ex);
                            }
                        }
                    }
                }
            }

            // Callers get null, not an empty sequence, when no engine was loaded.
            if(availableEngines.Count > 0)
                return availableEngines.Values;
            return null;
        }
    }

    public virtual EngineProxy CreateEngine(Type engineType)
    {
		// The type is looked up again by its assembly-qualified name through TypeValidator for the
		// Engine kind; when that gives null no instance is created, and a created object that is
		// not an EngineProxy also yields null.
		Type verifiedType = TypeValidator.Instance.ReturnAllowedTypeOrNull(engineType.AssemblyQualifiedName, ReflectType.Engine);
        if (verifiedType != null)
        {
            Object genericEngine = Activator.CreateInstance(verifiedType);
            EngineProxy engine = genericEngine as EngineProxy;
            return engine;
        }

        return null;
    }
    #endregion
}

/// <summary>
/// Process types come from Process elements of the section; besides the ranked list it keeps the
/// OCR processes, the default OCR process and a cache of display names per type.
/// </summary>
public class BPProcessFactoryBase : IProcessFactory, IOcrProcessFactory
{
    string processesSection;
    string processesFile;
    SortedList<int, Type> availableProcesses;
    Type defaultOcrProcess;
    /// <summary>
    /// Priority and type of each process carrying OcrProcessAttribute, in file order; only the type
    /// part is read back, by OcrProcesses.
    /// </summary>
    List<Pair<int, Type>> ocrProcesses;

    public BPProcessFactoryBase(string processesFile, string processesSection)
    {
        this.processesFile = processesFile;
        this.processesSection = processesSection;
    }

    #region IProcessFactory Members

    public IEnumerable<Type> AvailableProcesses
    {
        get
        {
            Load();
            if(availableProcesses != null) return availableProcesses.Values;
            return null;
        }
    }

    /// <summary>
    /// Fills both lists; while availableProcesses is empty it reads the file again, so each public
    /// member calls it before using the lists.
    /// </summary>
    private void Load()
    {
        if (availableProcesses == null) availableProcesses = new SortedList<int, Type>();
        if (ocrProcesses == null) ocrProcesses = new List<Pair<int, Type>>();

        if (availableProcesses.Count == 0)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;
            settings.IgnoreWhitespace = true;
            // Starts below any priority so the first OCR process found always becomes the default.
            int defaultOcrPriority = int.MinValue;

            try
            {
                using (XmlReader reader = XmlReader.Create(this.processesFile, settings))
                {
                    if (reader.ReadToFollowing(this.processesSection) &&
                        reader.IsEmptyElement == false)
                    {
                        while (reader.Read() && reader.Name == "Process")
                        {
                            string allowedAsText = reader.GetAttribute("Visible");
                            string allowedAsType;
                            int rank;
                            bool parsed;
                            if (!string.IsNullOrEmpty(allowedAsText) && bool.TryParse(allowedAsText, out parsed) && !parsed)
                            {
                                continue;
                            }

                            string rankText = reader.GetAttribute("Rank");
                            allowedAsType = reader.GetAttribute("Type");
                            rank = int.MinValue;
                            int.TryParse(rankText, out rank);

                            try
                            {
                                // A null from TypeGetter is reported with the type name and the
                                // entry skipped; any exception for one entry is shown and the loop
                                // goes on.
                                Type t = TypeGetter.GetType(allowedAsType);

                                if (t != null)
                                {
                                    // A rank already taken is moved to the next free one instead
                                    // of throwing, so both entries are kept.
                                    if (availableProcesses.ContainsKey(rank))
                                    {
                                        rank = GetNextAvailableRank(rank);
                                    }

                                    // The type is added before its OCR attribute is inspected, so
                                    // an OCR process also appears in AvailableProcesses.
                                    availableProcesses.Add(rank, t);
                                    object[] attrr = t.GetCustomAttributes(typeof(Obnevio.BatchProcessor.ComponentModel.Design.OcrProcessAttribute), true);

                                    if (attrr.Length > 0)
                                    {
                                        Obnevio.BatchProcessor.ComponentModel.Design.OcrProcessAttribute ocr = (Obnevio.BatchProcessor.ComponentModel.Design.OcrProcessAttribute)attrr[0];

                                        // Using >= lets a later entry with equal priority replace
                                        // the default: priorities 5, 8, 8 in file order make the
                                        // third entry the default.
                                        if (ocr.Priority >= defaultOcrPriority)
                                        {
                                            defaultOcrProcess = t;
                                            defaultOcrPriority = ocr.Priority;
                                        }

                                        ocrProcesses.Add(new Pair<int, Type>(ocr.Priority, t));
                                    }
                                }
                                else
                                {
                                    BaseProject.ShowErrorMessage(String.Format(Resources.Error_UnableToLoadProcess, allowedAsType));
                                }
                            }
                            catch (Exception e)
                            {
                                BaseProject.ShowErrorMessage(e);
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // A missing file is rethrown through ER.NewException with the file path, while
                // errors in single entries are only shown.
                throw ER.NewException(208, this.processesFile);
            }
        }
    }

    /// <summary>
    /// Returns the first free rank at or above the given one, starting from 1 for negative ranks;
    /// with ranks 0, 1 and 2 taken, a request for 1 gives 3 and a request for -5 also gives 3.
    /// </summary>
    private int GetNextAvailableRank(int processRank)
    {
        int nextRank = processRank;

        if (processRank < 0)
        {
            nextRank = 1;
        }
        
        // Go up from the starting value until we find an empty rank
        while (availableProcesses.ContainsKey(nextRank))
        {
            nextRank++;
        }

        return nextRank;
    }

    /// <summary>
    /// A process that came back with a name is renamed to what ProcessDesigner.GetUniqueName
    /// returns for that name, the context item and the type.
    /// </summary>
    public object CreateProcess(Type processType, ISessionItem contextItem)
    {
        ProcessProxy process = CreateProcess(processType) as ProcessProxy;
        if (process != null && !string.IsNullOrEmpty(process.Name))
            process.Name = Obnevio.BatchProcessor.ComponentModel.Design.ProcessDesigner.GetUniqueName(process.Name, contextItem, processType);
        return process;
    }

    /// <summary>
    /// Returns null when TypeValidator rejects the type or the instance is not a ProcessProxy. The
    /// name starts as the default type name; while the registered INameService rejects it for
    /// SessionItemType.Process, a counter from 1 is appended. With DisplayName Deskew and a service
    /// that rejects names in use, existing Deskew and Deskew 1 lead to Deskew 2.
    /// </summary>
    public object CreateProcess(Type processType)
    {
        // Set default name on the process. If that name is already in use, look for the first unused name in a sequence
        INameService nameService = BPManager.Instance.GetService<INameService>();
        int defaultTypeLookupCount = 0;
        defaultNameLookupCount[processType] = defaultTypeLookupCount + 1;
        object genericProcess = null;
		Type verifiedType = TypeValidator.Instance.ReturnAllowedTypeOrNull(processType.AssemblyQualifiedName, ReflectType.Process);
        if (verifiedType != null)
        {
            genericProcess = Activator.CreateInstance(verifiedType);
        }

        // Load has to run before the OcrProcesses check so the OCR list exists.
        if (this.ocrProcesses == null)Load();

        ProcessProxy process = genericProcess as ProcessProxy;
        if (process == null) return null;
        // The check uses the requested type, not the validated one, against the types that carried
        // OcrProcessAttribute in the file.
        if (OcrProcesses.Contains(processType) && process != null)
            process.IsOcrProcess = true;

        // Try the first name - just the class' default name
        if (process != null && defaultTypeLookupCount == 0)
            process.Name = GetDefaultTypeName(processType);

        // Try sequential names - class' default name + " " + first number which doesn't match the name of
        // an existing, accessible object/folder
        else
        {
            process.Name = string.Format("{0} {1}", GetDefaultTypeName(processType), defaultTypeLookupCount);
        }
        // Without a name service the default name is kept even if it is in use; with one, the loop
        // ends only when ValidateName accepts a name.
        if(nameService != null)
        {
            string validationError = string.Empty;
            while (!nameService.ValidateName(SessionItemType.Process, process.Name, out validationError))
            {
                defaultTypeLookupCount++;
                process.Name = string.Format("{0} {1}", GetDefaultTypeName(processType), defaultTypeLookupCount);
            }
        }
        return genericProcess;
    }

    Dictionary<Type, int> defaultNameLookupCount = new Dictionary<Type, int>();
    /// <summary>
    /// Caches the display name per type so the attribute lookup runs once per type.
    /// </summary>
    Dictionary<Type, string> defaultNameLookup = new Dictionary<Type, string>();

    /// <summary>
    /// DisplayNameAttribute, searched on base types too, gives the name; without it the bare
    /// Type.Name is used.
    /// </summary>
    private string GetDefaultTypeName(Type processType)
    {
        if (!defaultNameLookup.ContainsKey(processType))
        {
            object[] attrr = processType.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true);

            if (attrr.Length > 0)
            {
                defaultNameLookup[processType] = ((System.ComponentModel.DisplayNameAttribute)attrr[0]).DisplayName;
            }
            else
            {
                defaultNameLookup[processType] = processType.Name;
            }
        }

        return defaultNameLookup[processType];
    }
    #endregion

    #region IOcrProcessFactory Members

	/// <summary>
	/// Each call builds a new read-only snapshot of the OCR types in file order, after Load has
	/// made sure the file was read.
	/// </summary>
	public System.Collections.ObjectModel.ReadOnlyCollection<Type> OcrProcesses
	{
		get
		{
            // Make sure necessarily class variables are instantiated.
            Load();

            List<Type> ocrList = new List<Type>();

            foreach (Pair<int, Type> p in ocrProcesses)
            {
                ocrList.Add(p.Second);
            }

			return new System.Collections.ObjectModel.ReadOnlyCollection<Type>(ocrList);
		}
	}

	/// <summary>
	/// Null when no loaded process carries OcrProcessAttribute; otherwise the one with the highest
	/// priority, the last in file order on a tie.
	/// </summary>
	public Type DefaultOcrProcess
	{
		get
		{
            // Make sure necessarily class variables are instantiated
            Load();
            return defaultOcrProcess;
		}
	}
    #endregion
}
}
