/*
 * Defines the script project pieces for this application. The project reports the script manager's
 * language and uses its own references folder. Its designer supplies the icon and the QFScript
 * template. References use a designer that refuses to delete the assembly defining
 * ScriptEventAttribute. ScriptEventFactory describes the script events and builds their argument
 * objects by reflection; the type is picked from configuration, and the default implementation
 * caches resolved argument types in a project-wide data store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.Scripting;
using Obnevio.Project.Script;
using Obnevio.Project.Script.UI;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;

namespace Obnevio.QuickFields.Scripting
{
    [Designer(typeof(QFScriptProjectDesigner), typeof(IScriptItemDesigner))]
    public class QFScriptProject : ScriptProject
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the new script project.</param>
        public QFScriptProject(string name) : base(name, ScriptLanguage.CSharp)
        {

        }

        public QFScriptProject(string name, string key)
            : base(name, ScriptLanguage.CSharp, key)
        {

        }

        /// <summary>
        /// Always reports the script manager's current language, not the language passed to the
        /// base constructor.
        /// </summary>
        public override ScriptLanguage Language
        {
            get { return QFManager.Instance.ScriptManager.Language; }
        }

        protected override IScriptReferencesFolder CreateReferencesFolder()
        {
            return new QFScriptReferencesFolder();
        }
    }

    [SRBitmap("QFScriptProject")]
    public class QFScriptProjectDesigner : ScriptProjectDesigner
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public QFScriptProjectDesigner()
        {
            ImageKey = "ScriptProject";
            // The resource icon is drawn at 16x16 and copied into a bitmap, so the icon itself can
            // be disposed straight away.
            using (Icon icon = new Icon(QuickFields.Resources.QFScriptProject, new Size(16, 16)))
            {
                Image = icon.ToBitmap();
            }
        }

        /// <summary>
        /// Returns a list of static templates that this designer accepts.
        /// </summary>
        public override Type[] SupportedTemplateTypes
        {
            // A new array is returned on each call, with QFScript as the only accepted template.
            get { return new Type[] { typeof(QFScript) }; }
        }

        protected override Type DefaultTemplateType
        {
            get { return typeof(QFScript); }
        }

    }

    [Designer(typeof(QFScriptReferenceDesigner), typeof(IScriptItemDesigner))]
    public class QFScriptReference : ScriptReference
    {
        public QFScriptReference(System.Reflection.AssemblyName assembly)
            : base(assembly)
        {
        }

        public QFScriptReference(System.Reflection.AssemblyName assembly, string key)
            : base(assembly, key)
        {
        }
    }

    public class QFScriptReferenceDesigner : ScriptReferenceDesigner
    {
        public override bool CanDelete()
        {
            var assembly = Item as IScriptReference;
            // Compares full assembly names, so only that exact assembly version is protected from
            // deletion; every other reference falls back to the base rule.
            if (typeof(ScriptEventAttribute).Assembly.FullName == assembly.FullName)
                return false;
            return base.CanDelete();
        }
    }

    public abstract class ScriptEventFactory
    {

        public abstract QFScriptEvent[] CreateEvents();

        public abstract object CreateScriptingEventArgument(string eventId, params object[] initializationArguments);

        public abstract object CreateScriptingEventArgumentByIndex(string eventId, int parameterIndex, params object[] initializationArguments);

        /// <summary>
        /// A factory type configured under ScriptFactory for Session takes precedence; with no such
        /// configuration the built-in default is used.
        /// </summary>
        public static ScriptEventFactory CreateDefaultScriptFactory()
        {
            var configFile = QuickFields.Configuration.QFConfigurationFileManager.RetrieveDefaultType("ScriptFactory", "Session");
            if (configFile == null)
                return new DefaultScriptEventFactory();
            else
                return configFile.CreateInstance<ScriptEventFactory>();
        }

        public class DefaultScriptEventFactory : ScriptEventFactory
        {
            private const string TypeDataCacheId = "QFScriptEventTypeDataStore";

            /// <summary>
            /// Fetched from BaseProject on each access and created and registered on first use, so
            /// the type cache is shared by all default factory instances.
            /// </summary>
            protected IDataStore TypeDataCache
            {
                get
                {
                    var dataStore = BaseProject.GetDataStore(TypeDataCacheId);
                    if (dataStore == null)
                    {
                        dataStore = new GenericDataStore(TypeDataCacheId);
                        BaseProject.SetDataStore(dataStore);
                    }
                    return dataStore;
                }
            }

            /// <summary>
            /// Looks up the argument type for the event id and constructs it with the given
            /// arguments, allowing non-public constructors. An unknown event id throws an
            /// invalid-operation error that names the id.
            /// </summary>
            public override object CreateScriptingEventArgument(string eventId, params object[] initializationArguments)
            {
                var ret = GetEventArgType(eventId);
                if (ret != null)
                    return Activator.CreateInstance(ret, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, initializationArguments, CultureInfo.InvariantCulture);
                else
                    throw ER.NewInvalidOperationException(ER.EventArgumentTypeNotFound, eventId);
            }

            /// <summary>
            /// Only parameter index 0 is supported, because each event takes one argument; any
            /// other index yields null.
            /// </summary>
            public override object CreateScriptingEventArgumentByIndex(string eventId, int parameterIndex, params object[] initializationArguments)
            {
                if (parameterIndex == 0)
                    return CreateScriptingEventArgument(eventId, initializationArguments);
                else
                    return null;
            }

            /// <summary>
            /// Builds the event descriptions in a fixed order, one entry per factory method listed.
            /// </summary>
            public override QFScriptEvent[] CreateEvents()
            {
                return new List<QFScriptEvent>
                {
                    CreateAfterDocumentProcessed(),
                    CreateAfterPageProcessed(),
                    CreateBeforeDocumentStored(),
                    CreateBeforePageIdentified(),
                    CreateDocumentCreated(),
                    CreateDocumentIdentified(),
                    CreateDocumentUnidentified(),
                    CreatePageCreated(),
                    CreateDocumentStoreFinished()
                }.ToArray();
            }

            /// <summary>
            /// Each event pairs its id with its argument type, the parameter name e, resource
            /// display texts, a void return and the handler method name that scripts implement.
            /// </summary>
            protected virtual QFScriptEvent CreateAfterDocumentProcessed()
            {
                var param1 = new ScriptParameter(GetEventArgType("Document.Processed.After"), "e", QuickFields.ScriptResources.ScriptingEvent_AfterDocumentProcessed_Parameter1);
                return new QFScriptEvent("Document.Processed.After", QuickFields.ScriptResources.ScriptingEvent_AfterDocumentProcessed, QuickFields.ScriptResources.ScriptingEvent_AfterDocumentProcessed_Desc, typeof(void), "OnAfterDocumentProcessed", param1);
            }

            protected virtual QFScriptEvent CreateAfterPageProcessed()
            {
                var param1 = new ScriptParameter(GetEventArgType("Page.Processed.After"), "e", QuickFields.ScriptResources.ScriptingEvent_AfterPageProcessed_Parameter1);
                return new QFScriptEvent("Page.Processed.After", QuickFields.ScriptResources.ScriptingEvent_AfterPageProcessed, QuickFields.ScriptResources.ScriptingEvent_AfterPageProcessed_Desc, typeof(void), "OnAfterPageProcessed", param1);
            }

            protected virtual QFScriptEvent CreateBeforeDocumentStored()
            {
                var param1 = new ScriptParameter(GetEventArgType("Document.Stored.Before"), "e", QuickFields.ScriptResources.ScriptingEvent_BeforeDocumentStored_Parameter1);
                return new QFScriptEvent("Document.Stored.Before", QuickFields.ScriptResources.ScriptingEvent_BeforeDocumentStored, QuickFields.ScriptResources.ScriptingEvent_BeforeDocumentStored_Desc, typeof(void), "OnBeforeDocumentStored", param1);
            }

            protected virtual QFScriptEvent CreateBeforePageIdentified()
            {
                var param1 = new ScriptParameter(GetEventArgType("Page.Identified.Before"), "e", QuickFields.ScriptResources.ScriptingEvent_BeforePageIdentified_Parameter1);
                return new QFScriptEvent("Page.Identified.Before", QuickFields.ScriptResources.ScriptingEvent_BeforePageIdentified, QuickFields.ScriptResources.ScriptingEvent_BeforePageIdentified_Desc, typeof(void), "OnBeforePageIdentified", param1);
            }

            protected virtual QFScriptEvent CreateDocumentCreated()
            {
                var param1 = new ScriptParameter(GetEventArgType("Document.Created"), "e", QuickFields.ScriptResources.ScriptingEvent_DocumentCreated_Parameter1);
                return new QFScriptEvent("Document.Created", QuickFields.ScriptResources.ScriptingEvent_DocumentCreated, QuickFields.ScriptResources.ScriptingEvent_DocumentCreated_Desc, typeof(void), "OnDocumentCreated", param1);
            }

            protected virtual QFScriptEvent CreateDocumentIdentified()
            {
                var param1 = new ScriptParameter(GetEventArgType("Document.Identified"), "e", QuickFields.ScriptResources.ScriptingEvent_DocumentIdentified_Parameter1);
                return new QFScriptEvent("Document.Identified", QuickFields.ScriptResources.ScriptingEvent_DocumentIdentified, QuickFields.ScriptResources.ScriptingEvent_DocumentIdentified_Desc, typeof(void), "OnDocumentIdentified", param1);
            }

            /// <summary>
            /// Private, unlike its siblings, so subclasses cannot replace this event's description.
            /// </summary>
            private QFScriptEvent CreateDocumentUnidentified()
            {
                var param1 = new ScriptParameter(GetEventArgType("Document.Unidentified"), "e", QuickFields.ScriptResources.ScriptingEvent_DocumentUnidentified_Parameter1);
                return new QFScriptEvent("Document.Unidentified", QuickFields.ScriptResources.ScriptingEvent_DocumentUnidentified, QuickFields.ScriptResources.ScriptingEvent_DocumentUnidentified_Desc, typeof(void), "OnDocumentUnidentified", param1);
            }

            protected virtual QFScriptEvent CreateDocumentStorageError()
            {
                var param1 = new ScriptParameter(GetEventArgType("Document.Stored.Error"), "e", QuickFields.ScriptResources.ScriptingEvent_DocumentStorageError_Parameter1);
                return new QFScriptEvent("Document.Stored.Error", QuickFields.ScriptResources.ScriptingEvent_DocumentStorageError, QuickFields.ScriptResources.ScriptingEvent_DocumentStorageError_Desc, typeof(void), "OnDocumentStorageError", param1);
            }

            protected virtual QFScriptEvent CreateDocumentStoreFinished()
            {
                // Resolves the argument type directly instead of through the cache. If the
                // ScriptModel assembly cannot be loaded, the parameter type is null rather than an
                // exception being thrown.
                var param1 = new ScriptParameter(Type.GetType("Obnevio.QuickFields.Scripting.DocumentStoredArgs, Obnevio.QuickFields.ScriptModel", false), "e", QuickFields.ScriptResources.ScriptingEvent_DocumentStoreFinished_Parameter1);
                return new QFScriptEvent("Document.Store.Finished", QuickFields.ScriptResources.ScriptingEvent_DocumentStoreFinished, QuickFields.ScriptResources.ScriptingEvent_DocumentStoreFinished_Desc, typeof(void), "OnDocumentStored", param1);
            }

            protected virtual QFScriptEvent CreatePageCreated()
            {
                var param1 = new ScriptParameter(Type.GetType("Obnevio.QuickFields.Scripting.PageCreatedArgs, Obnevio.QuickFields.ScriptModel", false), "e", QuickFields.ScriptResources.ScriptingEvent_PageCreated_Parameter1);
                return new QFScriptEvent("Page.Created", QuickFields.ScriptResources.ScriptingEvent_PageCreated, QuickFields.ScriptResources.ScriptingEvent_PageCreated_Desc, typeof(void), "OnPageCreated", param1);
            }

            /// <summary>
            /// Looks in the shared cache first. A missing or null entry is resolved again and
            /// stored, so unknown ids are looked up on every call. Example: the first Page.Created
            /// lookup misses and stores PageCreatedArgs, and later lookups hit.
            /// </summary>
            private Type GetEventArgType(string eventId)
            {
                var dataStore = TypeDataCache;
                Type result = null;
                if (!dataStore.TryGetData<Type>(eventId, out result) || result == null)
                {
                    result = GetEventArgTypeNoCache(eventId);
                    dataStore[eventId] = result;
                }
                return result;
            }

            /// <summary>
            /// Maps each event id to an assembly-qualified type in the ScriptModel assembly.
            /// Unknown ids and unloadable types both give null.
            /// </summary>
            private Type GetEventArgTypeNoCache(string eventId)
            {
                switch (eventId)
                {
                    case "Document.Processed.After":
                        return Type.GetType("Obnevio.QuickFields.Scripting.AfterDocumentProcessedArgs, Obnevio.QuickFields.ScriptModel", false);
                    case "Page.Processed.After":
                        return Type.GetType("Obnevio.QuickFields.Scripting.AfterPageProcessedArgs, Obnevio.QuickFields.ScriptModel", false);
                    case "Document.Stored.Before":
                        return Type.GetType("Obnevio.QuickFields.Scripting.BeforeDocumentStoredArgs, Obnevio.QuickFields.ScriptModel", false);
                    case "Page.Identified.Before":
                        return Type.GetType("Obnevio.QuickFields.Scripting.BeforePageIdentifiedArgs, Obnevio.QuickFields.ScriptModel", false);
                    case "Document.Created":
                        return Type.GetType("Obnevio.QuickFields.Scripting.DocumentCreatedArgs, Obnevio.QuickFields.ScriptModel", false);
                    case "Document.Identified":
                        return Type.GetType("Obnevio.QuickFields.Scripting.DocumentIdentifiedArgs, Obnevio.QuickFields.ScriptModel", false);
                    case "Document.Stored.Error":
                        return Type.GetType("Obnevio.QuickFields.Scripting.DocumentStorageErrorArgs, Obnevio.QuickFields.ScriptModel", false);
                    case "Document.Store.Finished":
                        return Type.GetType("Obnevio.QuickFields.Scripting.DocumentStoredArgs, Obnevio.QuickFields.ScriptModel", false);
                    case "Document.Unidentified":
                        return Type.GetType("Obnevio.QuickFields.Scripting.DocumentUnidentifiedArgs, Obnevio.QuickFields.ScriptModel", false);
                    case "Page.Created":
                        return Type.GetType("Obnevio.QuickFields.Scripting.PageCreatedArgs, Obnevio.QuickFields.ScriptModel", false);
                    default:
                        return null;
                }
            }
        }
    }
}
