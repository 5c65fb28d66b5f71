/*
 * Finds, registers and loads add-ons from an AddOns folder under the application base directory.
 * LoadAddOns creates a temporary AppDomain and runs discovery there through SandboxLoader. It then
 * loads the listed assemblies into the current domain, where LoadPluginTypes registers matching
 * exported types by their GenericAddOn GUID. Add-ons marked IsObnevio are instantiated at once by
 * LoadAddOn, which raises OnAddOnLoaded and gives IMenuProvider add-ons a tools-menu entry if
 * SetSpecialobject supplied one. The sandbox domain is unloaded whether discovery succeeds or
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Security.Permissions;
using System.ComponentModel;
using Obnevio;
using Obnevio.ComponentModel;
using Obnevio.Project;
using System.AddIn.Hosting;

namespace Obnevio.Project
{
	[Serializable()]
	public sealed class AddOnManager
	{
		/// <summary>
		/// Registered add-ons by GUID, filled by LoadPluginTypes; an entry stays here whether or
		/// not an instance of it is loaded.
		/// </summary>
		private Dictionary<Guid, AddOnInformation> m_AddOns;

		/// <summary>
		/// Live add-on instances by GUID; LoadAddOn adds entries and UnloadAddOn removes them.
		/// </summary>
		private Dictionary<Guid, object> m_LoadedAddOns;

		/// <summary>
		/// Host objects that add-ons can hook into; LoadAddOn looks up ToolsMenu here and casts it
		/// to LfMenu.
		/// </summary>
		private Dictionary<SpecialObjects, object> m_SpecialObjects;

        internal AddOnManager()
		{
			m_AddOns = new Dictionary<Guid, AddOnInformation>();
			m_LoadedAddOns = new Dictionary<Guid, object>();
			m_SpecialObjects = new Dictionary<SpecialObjects, object>();
		}

		/// <summary>
		/// Replaces any object already stored for the same kind, so the latest call wins.
		/// </summary>
		internal void SetSpecialobject(SpecialObjects objectType, object obj)
		{
			if (m_SpecialObjects.ContainsKey(objectType))
			{
				m_SpecialObjects[objectType] = obj;
			}
			else
			{
				m_SpecialObjects.Add(objectType, obj);
			}
		}

		[Browsable(false)]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
		public void LoadAddOns(TrustLevel trust, Criteria criteria, Type criteriaType)
		{
            string subDirectory = "AddOns";
            // A new GUID in the name keeps each call's sandbox domain name distinct.
            string name = BaseProject.Name + "_SandboxPluginDomain" + Guid.NewGuid().ToString();
            var sandboxDomain = AppDomain.CreateDomain(name);
            var typeName = Assembly.GetExecutingAssembly().FullName;
            // The executing assembly is loaded into the sandbox so SandboxLoader can be created
            // there. Because SandboxLoader derives from MarshalByRefObject, Unwrap yields a proxy
            // and Discover runs inside the sandbox.
            sandboxDomain.Load(typeName);
            var bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance;
            var loader = (SandboxLoader) sandboxDomain.CreateInstance(
                typeName,
                typeof (SandboxLoader).FullName,
                false,
                bindingFlags,
                null,
                null,
                null,
                null,
                null).Unwrap();
			// Only ReflectionTypeLoadException is shown to the user; any other exception
			// propagates, and the finally block still unloads the sandbox.
			try
			{
                string[] pluginAssemblies;
                // Discovery hands back only file paths. The assemblies are loaded again in this
                // domain, because whatever the sandbox loaded goes away when it is unloaded.
                pluginAssemblies = loader.Discover(subDirectory, trust, criteria, criteriaType);
                LoadPluginTypes(pluginAssemblies, criteria, criteriaType, trust);
            }
            catch (ReflectionTypeLoadException ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
            finally
            {
                AppDomain.Unload(sandboxDomain);
            }
        }

		private void LoadPluginTypes(string[] assemblies, Criteria criteria,
			Type criteriaType, TrustLevel trust)
		{
			// Discovery returns null when the AddOns folder does not exist.
			if (assemblies == null)
			{
				return;
			}

			foreach (string pluginAssemblyName in assemblies)
			{
				// Load the assembly
				Assembly pluginAssembly = Assembly.LoadFrom(pluginAssemblyName);

				// Choose the public types that satisfy the criteria provided
				foreach (Type type in pluginAssembly.GetExportedTypes())
				{
					if (IncludeType(type, trust, criteria, criteriaType))
					{
						object[] attrs = type.GetCustomAttributes(typeof(GenericAddOn), false);
						// Types without exactly one GenericAddOn attribute are skipped.
						if (attrs.Length == 1)
						{
							GenericAddOn ga = (GenericAddOn)attrs[0];

							// The first type seen for a GUID is kept; later types with the same
							// GUID are ignored.
							if (!m_AddOns.ContainsKey(ga.GUID))
							{
								AddOnInformation info = null;

								attrs = type.GetCustomAttributes(typeof(AddOnInformation), false);
								if (attrs.Length == 1)
								{
									info = attrs[0] as AddOnInformation;

									ConstructorInfo constructor = type.GetConstructor(new Type[] { });
									// LoadAddOn invokes this parameterless constructor, and
									// UnloadAddOn can only dispose instances that implement
									// IDisposable.
									if (constructor != null && type.GetInterface("IDisposable", true) != null)
									{
										info.ConstructorInformation = constructor;
										info.Assembly = pluginAssembly;
										m_AddOns.Add(ga.GUID, info);

										// Add-ons found at Obnevio trust get the flag. Any add-on
										// with IsObnevio set is loaded immediately; the rest stay
										// registered until LoadAddOn is called for them.
										if (trust == TrustLevel.Obnevio)
										{
											info.IsObnevio = true;
										}

										// Autoload trusted AddOns.
										if (info.IsObnevio)
										{
											LoadAddOn(ga.GUID);
										}
									}
								}
							}
						}
					}
				}
			}
		}

        private string[] DiscoverPluginAssemblies(string directory, TrustLevel trust, Criteria criteria,
            Type criteriaType)
        {
            directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, directory);
            if (!Directory.Exists(directory))
            {
                return null;
            }

            // Only *.dll files directly in the folder are examined.
            string[] files = Directory.GetFiles(directory, "*.dll");
            if (files == null || files.Length == 0)
            {
                return files;
            }

            List<string> pluginAssemblies = new List<string>();
            foreach (string file in files)
            {
                // GetTypes also returns non-public types, unlike the exported types checked later
                // in LoadPluginTypes.
                Type[] types = Assembly.LoadFrom(file).GetTypes();
                if (types != null)
                {
                    foreach (Type type in types)
                    {
                        if (IncludeType(type, trust, criteria, criteriaType))
                        {
                            pluginAssemblies.Add(file);
                        }
                    }
                }
                files = pluginAssemblies.ToArray();
            }

            return files;
        }

        private bool IncludeType(Type type, TrustLevel trust, Criteria criteria, Type criteriaType)
        {
            //Determine if the types matches the criteria we are used to discover the AddOn
            bool ok = false;
            // Interface and BaseClass require criteriaType to be an interface or an unsealed
            // class, and accept types assignable to it. CustomAttribute requires an attribute type
            // and accepts types carrying it, inherited included. A criteriaType of the wrong kind
            // rejects every type.
            switch (criteria)
            {
                case Criteria.Interface:
                    if (!criteriaType.IsInterface) return false;
                    ok = criteriaType.IsAssignableFrom(type);
                    break;
                case Criteria.BaseClass:
                    if (!criteriaType.IsClass || criteriaType.IsSealed) return false;
                    ok = criteriaType.IsAssignableFrom(type);
                    break;
                case Criteria.CustomAttribute:
                    if (!typeof(Attribute).IsAssignableFrom(criteriaType)) return false;
                    ok = type.IsDefined(criteriaType, true);
                    break;
            }

            // Check if the trust level matches
            if (ok && trust == TrustLevel.Obnevio)
            {
                //Trust is determined by the availability of this attribute
                ok = type.IsDefined(typeof(ObnevioAddonAttribute), false);
                // At Obnevio trust, a type passes only with exactly one ObnevioAddonAttribute
                // whose Key equals the fixed value below; ThirdParty trust adds no check.
                if (ok)
                {
                    ok = false;
                    object[] attrs = type.GetCustomAttributes(typeof(ObnevioAddonAttribute), false);
                    ObnevioAddonAttribute la = null;
                    if (attrs.Length == 1)
                    {
                        la = attrs[0] as ObnevioAddonAttribute;
                    }

                    if (la != null)
                    {
                        if (la.Key == "42")
                        {
                            ok = true;
                        }
                    }
                }
            }
            return ok;
        }

        [Browsable(false)]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
		internal bool LoadAddOn(Guid guid)
		{
			// The GUID must already be registered, or the indexer throws KeyNotFoundException.
			AddOnInformation info = m_AddOns[guid];

			object addOnInstance = info.ConstructorInformation.Invoke(null);
			if (addOnInstance != null)
			{
                // Add throws ArgumentException if this GUID is already loaded, so no event is
                // raised in that case.
                m_LoadedAddOns.Add(guid, addOnInstance);

				NotifyAddOnLoaded(guid);

				// AddOns that use the IMenuProvider interface
				if (addOnInstance is IMenuProvider)
				{
					IMenuProvider provider = addOnInstance as IMenuProvider;
					// If no tools menu is registered, menu providers still load but get no menu
					// entry.
					if (m_SpecialObjects.ContainsKey(SpecialObjects.ToolsMenu))
					{
						LfMenuItem item = new LfMenuItem();
						item.Menu = provider.Menu;
						item.Name = info.Name;
						((LfMenu)m_SpecialObjects[SpecialObjects.ToolsMenu]).Items.Add(item);
					}
				}
			}

			return (addOnInstance != null);
		}

		[Browsable(false)]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        internal void UnloadAddOn(Guid guid)
		{
			// Throws if the GUID is not loaded. Instances that are not IDisposable stay loaded,
			// and no event is raised for them.
			object obj = m_LoadedAddOns[guid];

			if (obj != null && obj is IDisposable)
			{
				((IDisposable)obj).Dispose();
				m_LoadedAddOns.Remove(guid);

				NotifyAddOnUnloaded(guid);
			}
		}

		/// <summary>
		/// Returns a copy of the keys, so later loads or unloads don't change the array.
		/// </summary>
		public Guid[] GetLoadedAddOns()
		{
			Guid[] returnValue = new Guid[m_LoadedAddOns.Keys.Count];

			int idx = 0;

			foreach (Guid addOnGuid in m_LoadedAddOns.Keys)
			{
				returnValue[idx] = addOnGuid;

				idx++;
			}

			return returnValue;
		}

		public Guid[] GetAddOns()
		{
			Guid[] returnValue = new Guid[m_AddOns.Keys.Count];

			int idx = 0;

			foreach (Guid addOnGuid in m_AddOns.Keys)
			{
				returnValue[idx] = addOnGuid;

				idx++;
			}

			return returnValue;
		}

		public AddOnInformation GetAddOnInfo(Guid guid)
		{
			return m_AddOns[guid];
		}

		public bool IsAddOnLoaded(Guid guid)
		{
			if (m_LoadedAddOns.Count == 0)
			{
				return false;
			}
			else
			{
				return m_LoadedAddOns.ContainsKey(guid);
			}
		}

		private void NotifyAddOnLoaded(Guid guid)
		{
			// The event's sender is the add-on GUID, boxed, not this manager.
			if (OnAddOnLoaded != null) OnAddOnLoaded(guid, EventArgs.Empty);
		}

		private void NotifyAddOnUnloaded(Guid guid)
		{
			if (OnAddOnUnloaded != null) OnAddOnUnloaded(guid, EventArgs.Empty);
		}

		public event EventHandler OnAddOnLoaded;
		public event EventHandler OnAddOnUnloaded;

		/// <summary>
		/// Runs discovery in whatever domain it is created in, using a fresh AddOnManager so no
		/// registered state is touched.
		/// </summary>
		private sealed class SandboxLoader : MarshalByRefObject
		{
			public string[] Discover(string directory, TrustLevel trust, Criteria criteria, Type criteriaType)
			{
				return new AddOnManager().DiscoverPluginAssemblies(directory, trust, criteria, criteriaType);
			}
		}

		[Serializable()]
		public enum Criteria
		{
			Interface,
			BaseClass,
			CustomAttribute,
		}

		public enum SpecialObjects
		{
			ToolsMenu,
		}

		[Serializable()]
		public enum TrustLevel
		{
			Obnevio,
			ThirdParty
		}
	};
}
