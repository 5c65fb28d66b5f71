/*
 * Holds the state a creation wizard carries across its steps: the parent item and window, the
 * settings XML, an edit flag, the item once created, and a list of errors gathered along the way.
 * The class also acts as a service container. Every IServiceProvider and IServiceContainer call is
 * passed to an inner ServiceContainer, which the constructor builds over the provider it receives.
 * Callers set the properties freely at any time. Only the parent item, window, settings and inner
 * container come from the constructor.
 */
using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using ServiceContainer = Obnevio.ComponentModel.ServiceContainer;


namespace Obnevio.QuickFields.ComponentModel.Design;

public class ItemCreationWizardData : IServiceContainer, IServiceProvider
{
	private object createdItem;

	private IWin32Window parentWindow;

	private ISessionItem parentItem;

	private ServiceContainer serviceContainer;

	private bool editItem;

	/// <summary>
	/// Starts as an empty string, but the constructor always overwrites it with its settings
	/// argument, which may be null.
	/// </summary>
	private string settingsXml = string.Empty;

	/// <summary>
	/// WizardErrors hands out this list itself, not a copy, so errors added through the property
	/// end up here.
	/// </summary>
	private List<Exception> wizardErrors = new List<Exception>();

	public IList<Exception> WizardErrors => wizardErrors;

	public IWin32Window ParentWindow
	{
		get
		{
			return parentWindow;
		}
		set
		{
			parentWindow = value;
		}
	}

	public object CreatedItem
	{
		get
		{
			return createdItem;
		}
		set
		{
			createdItem = value;
		}
	}

	public string SettingsXml
	{
		get
		{
			return settingsXml;
		}
		set
		{
			settingsXml = value;
		}
	}

	public bool EditItem
	{
		get
		{
			return editItem;
		}
		set
		{
			editItem = value;
		}
	}

	public ISessionItem ParentItem
	{
		get
		{
			return parentItem;
		}
		set
		{
			parentItem = value;
		}
	}

	public ItemCreationWizardData(ISessionItem parentItem, IWin32Window parentWindow, IServiceProvider provider, string settings)
	{
		this.parentItem = parentItem;
		this.parentWindow = parentWindow;
		settingsXml = settings;
		serviceContainer = new ServiceContainer(provider);
	}

	public object GetService(Type serviceType)
	{
		return serviceContainer.GetService(serviceType);
	}

	/// <summary>
	/// Looks up typeof(T) and casts the result to T, so a service found under T that is not a T
	/// throws InvalidCastException.
	/// </summary>
	public object GetService<T>()
	{
		return (T)serviceContainer.GetService(typeof(T));
	}

	/// <summary>
	/// The IServiceContainer members are explicit, so adding or removing services needs a reference
	/// typed as IServiceContainer. Each call goes straight to the inner container with the same
	/// arguments.
	/// </summary>
	void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
	{
		serviceContainer.AddService(serviceType, callback, promote);
	}

	void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback)
	{
		serviceContainer.AddService(serviceType, callback);
	}

	void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote)
	{
		serviceContainer.AddService(serviceType, serviceInstance, promote);
	}

	void IServiceContainer.AddService(Type serviceType, object serviceInstance)
	{
		serviceContainer.AddService(serviceType, serviceInstance);
	}

	void IServiceContainer.RemoveService(Type serviceType, bool promote)
	{
		serviceContainer.RemoveService(serviceType, promote);
	}

	void IServiceContainer.RemoveService(Type serviceType)
	{
		serviceContainer.RemoveService(serviceType);
	}
}
