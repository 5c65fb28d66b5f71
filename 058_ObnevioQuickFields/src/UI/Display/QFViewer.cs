/*
 * An item viewer that builds its panels and services from QuickFields type configuration.
 * LoadStandardPanels reads the configured viewer types and creates the "Image", "Text" and "Edoc"
 * panels from each set's empty-key entry, or from built-in classes when that entry is absent. It
 * keeps the sets so OnUnknownViewerPanelRequested can create panels for other keys later.
 * InitializeViewerServices creates the configured services, registers each under its type and
 * interfaces, and makes sure an annotation viewer exists. Designers are chosen by item type, and
 * toolbar hooks keep the project's frame toolbar list in step with this viewer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using Obnevio.Configuration;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.Configuration;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Configuration;
using Obnevio.UI;
using Obnevio.UI.Viewer;
using Obnevio.Project.Script;

namespace Obnevio.QuickFields.UI.Display
{
	public class QFViewer : Obnevio.UI.Viewer.Viewer
	{
		#region Constructors
		public QFViewer()
		{
			InitializeComponent();

			SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
			TabStop = false;
		}
		#endregion

		#region Variables
		/// <summary>
		/// These maps are keyed by panel key; the empty key holds the default type for that kind of
		/// panel.
		/// </summary>
		IDictionary<string, TypeConfigurationFile> imageViewers;
		IDictionary<string, TypeConfigurationFile> textViewers;
		IDictionary<string, TypeConfigurationFile> edocViewers;
		IDictionary<string, TypeConfigurationFile> instructionViewers;
		IDictionary<string, TypeConfigurationFile> customViewers;
		IDictionary<string, TypeConfigurationFile> viewerServices;
		private IContainer components;
		#endregion

		#region Overridden Methods
		protected override void InitializeViewerServices(ServiceContainer serviceContainer)
		{
			base.InitializeViewerServices(serviceContainer);

			viewerServices = QFConfigurationFileManager.RetrieveTypes("ItemViewerServices");
			serviceContainer.Parent = BPManager.Instance;

			// Entries with an empty key are skipped. Each service is created and registered, and
			// if it implements IInitialize it is initialized with this viewer as both arguments.
			foreach (string key in viewerServices.Keys)
			{
				if (!String.IsNullOrEmpty(key))
				{
					object service = viewerServices[key].CreateInstance<object>();
					AddServiceToContainer(service, serviceContainer);
					IInitialize isvc = service as IInitialize;
					if (isvc != null)
						isvc.Initialize(this, this);
				}
			}

			// If no configured service provides IAnnotationViewer, a BPAnnotationManager is added,
			// so the annotation manager always has a viewer to register.
			IAnnotationViewer annotationService = serviceContainer.GetService(typeof(IAnnotationViewer)) as IAnnotationViewer;
			if (annotationService == null)
			{
				annotationService = new BPAnnotationManager();
				serviceContainer.AddService(typeof(IAnnotationViewer), annotationService);
			}
			BPManager.Instance.AnnotationManager.RegisterViewer(annotationService);
		}

		/// <summary>
		/// The service is registered under its concrete type and each interface, so a lookup by any
		/// of them finds the same instance. Nothing is registered when the service or container is
		/// null.
		/// </summary>
		protected virtual void AddServiceToContainer(object service, ServiceContainer serviceContainer)
		{
			if (service != null && serviceContainer != null)
			{
				Type type = service.GetType();
				serviceContainer.AddService(type, service);
				foreach (Type interface_type in type.GetInterfaces())
					serviceContainer.AddService(interface_type, service);
			}
		}

		/// <summary>
		/// The host is also taken out of tab order, matching this viewer's own TabStop setting.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			if (Parent != null)
			{
				Parent.TabStop = false;
			}

			base.OnParentChanged(e);
		}

		/// <summary>
		/// The default panels are added before base.LoadStandardPanels runs. The maps must be
		/// filled here before OnUnknownViewerPanelRequested uses them.
		/// </summary>
		protected override void LoadStandardPanels()
		{
			string typeKey = "ImageViewer";
			imageViewers = QFConfigurationFileManager.RetrieveTypes(typeKey);
			TypeConfigurationFile config = null;

			if (imageViewers.ContainsKey(String.Empty))
				config = imageViewers[String.Empty];
			CreateDefaultImageViewer(config);

			typeKey = "TextViewer";
			textViewers = QFConfigurationFileManager.RetrieveTypes(typeKey);
			config = null;

			if (textViewers.ContainsKey(string.Empty))
				config = textViewers[string.Empty];
			CreateDefaultTextViewer(config);

			typeKey = "EdocViewer";
			edocViewers = QFConfigurationFileManager.RetrieveTypes(typeKey);
			config = null;

			if (edocViewers.ContainsKey(string.Empty))
				config = edocViewers[String.Empty];
			CreateDefaultEdocViewer(config);

			typeKey = "ImageViewer";
			instructionViewers = QFConfigurationFileManager.RetrieveTypes(typeKey);
			config = null;

			typeKey = "ItemCustomViewer";
			customViewers = QFConfigurationFileManager.RetrieveTypes(typeKey);

			base.LoadStandardPanels();
		}

		/// <summary>
		/// Custom viewers are checked first, so a key also configured in another set resolves to
		/// the custom type. Null is returned when no set contains the key.
		/// </summary>
		protected override ViewerPanel OnUnknownViewerPanelRequested(string panelKey)
		{
			if (customViewers.ContainsKey(panelKey))
			{
				return customViewers[panelKey].CreateInstance<ViewerPanel>();
			}
			if (imageViewers.ContainsKey(panelKey))
			{
				return imageViewers[panelKey].CreateInstance<ViewerPanel>();
			}
			if (textViewers.ContainsKey(panelKey))
			{
				return textViewers[panelKey].CreateInstance<ViewerPanel>();
			}
			if (edocViewers.ContainsKey(panelKey))
			{
				return edocViewers[panelKey].CreateInstance<ViewerPanel>();
			}
			if (instructionViewers.ContainsKey(panelKey))
			{
				return instructionViewers[panelKey].CreateInstance<ViewerPanel>();
			}

			return null;
		}

		/// <summary>
		/// Without configuration the image slot gets an InstructionsViewer, so instructions and
		/// images share the "Image" panel.
		/// </summary>
		protected virtual void CreateDefaultImageViewer(TypeConfigurationFile defaultConfiguration)
		{
			ViewerPanel panel = null;
			if (defaultConfiguration == null)
				panel = new InstructionsViewer();
			else
				panel = defaultConfiguration.CreateInstance<ViewerPanel>();

			panel.Key = "Image";
			Add(panel);
		}

		protected virtual void CreateDefaultTextViewer(TypeConfigurationFile defaultConfiguration)
		{
			ViewerPanel panel = null;
			if (defaultConfiguration == null)
				panel = new TextViewer();
			else
				panel = defaultConfiguration.CreateInstance<ViewerPanel>();

			panel.Key = "Text";
			Add(panel);
		}

		protected virtual void CreateDefaultEdocViewer(TypeConfigurationFile defaultConfiguration)
		{
			ViewerPanel panel = null;
			if (defaultConfiguration == null)
				panel = new EdocViewer();
			else
				panel = defaultConfiguration.CreateInstance<ViewerPanel>();

			panel.Key = "Edoc";
			Add(panel);
		}

		/// <summary>
		/// Edocs and pages get their own designers; the listed processing and configuration items
		/// get the instructions designer, and anything else the generic one.
		/// </summary>
		protected override ViewItemDesigner CreateDefaultViewDesigner(object item)
		{
			if (item is QFElectronicDocument)
				return new QFViewEdocItemDesigner(item as QFElectronicDocument);
			if (item is Page)
				return new QFViewPageItemDesigner(item as Page);
			if (item is Session || item is PreProcessing || item is ClassManager || item is DocumentClass || item is Identifications || item is ImageProcesses || item is PostProcesses)
				return new InstructionsViewItemDesigner(item);

			return new BPViewItemDesigner(item);
		}

		/// <summary>
		/// A BPToolbar is added as a frame toolbar only if its id is not already registered. The
		/// navigation and upper toolbars also get the rounded-corner renderer.
		/// </summary>
		protected override void OnToolStripInitialized(LfToolbar toolbar, DockStyle dockStyle, object toolstrip)
		{
			BPToolbar bpToolbar = toolbar as BPToolbar;
			if (bpToolbar != null && !BaseProject.ToolbarSystem.GetFrameToolbarIDs().Contains(bpToolbar.Id))
			{
				BaseProject.ToolbarSystem.AddFrameToolbar(bpToolbar.Id, toolbar);
			}

			if (toolbar is QFNavigationToolbar || toolbar is QuickFieldsUpperToolbar)
			{
				ToolStrip ts = toolstrip as ToolStrip;
				if (ts != null)
				{
					ts.Renderer = ToolStripWithCornersRenderer.Default;
				}
			}
			base.OnToolStripInitialized(toolbar, dockStyle, toolstrip);
		}

		/// <summary>
		/// The frame toolbar is removed only if the one registered under the id is this same
		/// instance, so a toolbar registered elsewhere under that id stays.
		/// </summary>
		protected override void OnUninitializeToolbar(LfToolbar toolbar, DockStyle dockStyle, object toolstrip)
		{
			BPToolbar bpToolbar = toolbar as BPToolbar;
			if (bpToolbar != null && BaseProject.ToolbarSystem.GetFrameToolbar(bpToolbar.Id) == toolbar)
			{
				BaseProject.ToolbarSystem.RemoveFrameToolbar(bpToolbar.Id);
			}

			base.OnUninitializeToolbar(toolbar, dockStyle, toolstrip);
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		/* Commenting out lines of the WFD generated code here or there may result in
		 * errors in the InitializeComponent method due to missing delegates.  You could
		 * use the Replace method to remove anything you've changed before recompiling. */
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(QFViewer));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "QFViewer";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
