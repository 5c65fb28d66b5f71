using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using System.Xml;

namespace Obnevio.UI
{
	/// <summary>
	/// Provides a design template for classes that manage a user interface (UI) with multiple tool windows and tabbed documents.
	/// </summary>
	public abstract class AbstractUIForm : CommandBaseForm
	{
		#region Properties

		/// <summary>
		/// Gets or sets the backend Windows object model.
		/// </summary>
		public abstract IBackend Backend { get; set; }

		/// <summary>
		/// Gets the currently selected item in the AbstractUIForm.
		/// </summary>
		public abstract IBackendItem SelectedItem { get; }

		/// <summary>
		/// Gets the currently selected document in the AbstractUIForm.
		/// </summary>
		public abstract IBackendItem SelectedDocument { get; }

		/// <summary>
		/// Gets the size of the tab container in which tabbed documents are docked.
		/// </summary>
		public abstract Size TabContainerSize { get; }

		/// <summary>
		/// Gets the position of the tab container in which tabbed documents are docked.
		/// </summary>
		public abstract Point TabContainerLocation { get; }

		/// <summary>
		/// Gets the AbstractUIFormOptions for this AbstractUIForm.
		/// </summary>
		public abstract AbstractUIFormOptions Options { get; }

		/// <summary>
		/// Gets the ToolStripContainer created by this instance.
		/// </summary>
		public abstract ToolStripContainer ToolStripContainer { get; }

		/// <summary>
		/// Gets a value indicating whether a form is closed and disposed or just closed.
		/// </summary>
		public abstract bool DisposeOnClose { get; set; }

		/// <summary>
		/// Returns all IBackendItems in the AbstractUIForm
		/// </summary>
		public abstract System.Collections.ObjectModel.ReadOnlyCollection<IBackendItem> Documents { get; }

		#endregion

		#region Event Handling

		/// <summary>
		/// Occurs when the selected tabbed document changes.
		/// </summary>
		public abstract event SelectedDocumentChangedEventHandler SelectedDocumentChanged;

		/// <summary>
		/// Occurs when the tab container is resized.
		/// </summary>
		public abstract event EventHandler TabContainerResize;

		/// <summary>
		/// Occurs when the tab container is moved.
		/// </summary>
		public abstract event EventHandler TabContainerLocationChanged;

		/// <summary>
		/// Occurs when an item is dragged into the tab container.
		/// </summary>
		public abstract event DragEventHandler TabContainerDragEnter;

		/// <summary>
		///  Occurs when an item is dragged over the control bounds of the tab container.
		/// </summary>
		public abstract event DragEventHandler TabContainerDragOver;

		/// <summary>
		/// Occurs when a drag-and-drop operation is completed.
		/// </summary>
		public abstract event DragEventHandler TabContainerDragDrop;

		/// <summary>
		/// Occurs when the drag source determines whether a drag-and-drop operation should be completed.
		/// </summary>
		public abstract event QueryContinueDragEventHandler TabContainerQueryContinueDrag;

		/// <summary>
		/// Occurs during a drag operation.
		/// </summary>
		public abstract event GiveFeedbackEventHandler TabContainerGiveFeedback;

		/// <summary>
		/// Occurs when an item is dragged out of the tab container.
		/// </summary>
		public abstract event EventHandler TabContainerDragLeave;

		/// <summary>
		/// Raised when an object becomes active.
		/// </summary>
		public abstract event EventHandler<Obnevio.EventArgs<IBackendItem>> WindowActivated;

		/// <summary>
		/// Raised when an object is closed.
		/// </summary>
		public abstract event EventHandler<Obnevio.EventArgs<IBackendItem>> WindowClosed;

		/// <summary>
		/// Raised when the visibility of an object changes.
		/// </summary>
		public abstract event EventHandler<Obnevio.EventArgs<IBackendItem>> WindowVisibilityChanged;

		/// <summary>
		/// Raised when an object gets focus.
		/// </summary>
		public abstract event EventHandler<Obnevio.EventArgs<IBackendItem>> WindowGotFocus;

		/// <summary>
		/// Raised when an object loses focus.
		/// </summary>
		public abstract event EventHandler<Obnevio.EventArgs<IBackendItem>> WindowLostFocus;

		#endregion

		#region Methods

		/// <summary>
		/// Indicates whether an IBackendItem is currently active.
		/// </summary>
		/// <param name="item">The IBackendItem to check.</param>
		public abstract bool IsActive(IBackendItem item);

		/// <summary>
		/// Indicates whether an IBackendItem is currently visible.
		/// </summary>
		/// <param name="item">The IBackendItem to check.</param>
		public abstract bool IsVisible(IBackendItem item);

		/// <summary>
		/// Activates an existing IBackendItem.
		/// </summary>
		public abstract void Activate(IBackendItem item);

		/// <summary>
		/// Places an IBackendItem into autohide mode.
		/// </summary>
		public abstract void Autohide(IBackendItem item, Sides side);

		/// <summary>
		/// Places an IBackendItem into dock mode.
		/// </summary>
		public abstract void DockTo(IBackendItem item, IBackendItem target, DockLocation location);

		/// <summary>
		/// Places an IBackendItem into float mode.
		/// </summary>
		public abstract void Float(IBackendItem item);

		/// <summary>
		/// Places an IBackendItem into float mode. 
		/// </summary>
		public abstract void Float(IBackendItem item, Point location, Size size);

		/// <summary>
		/// Closes an existing IBackendItem.
		/// </summary>
		public abstract void CloseWindow(IBackendItem item);

		/// <summary>
		/// Returns the docked size of an IBackendItem.
		/// </summary>
		public abstract Size GetDockedSize(IBackendItem item);

		/// <summary>
		/// Sets the docked size of an IBackendItem.
		/// </summary>
		public abstract void SetDockedSize(IBackendItem item, Size size);

		/// <summary>
		/// Gets the size of an IBackendItem in float mode.
		/// </summary>
		public abstract Size GetFloatSize(IBackendItem item);

		/// <summary>
		/// Sets the size of an IBackendItem in float mode.
		/// </summary>
		public abstract void SetFloatSize(IBackendItem item, Size size);

		/// <summary>
		/// Gets the location of an IBackendItem in float mode.
		/// </summary>
		public abstract Point GetFloatLocation(IBackendItem item);

		/// <summary>
		/// Sets the location of an IBackendItem in float mode.
		/// </summary>
		public abstract void SetFloatLocation(IBackendItem item, Point location);

		/// <summary>
		/// Returns the size of an IBackendItem in autohide mode.
		/// </summary>
		public abstract Size GetAutoHideSize(IBackendItem item);

		/// <summary>
		/// Sets the size of an IBackendItem in autohide mode.
		/// </summary>
		public abstract void SetAutoHideSize(IBackendItem item, Size size);

		/// <summary>
		/// Returns the value of a ToolWindowSetting.
		/// </summary>
		public abstract bool GetToolWindowSetting(ToolWindowSetting setting);

		/// <summary>
		/// Returns the value of a ToolWindowSetting.
		/// </summary>
		public abstract bool GetToolWindowSetting(IBackendItem item, ToolWindowSetting setting);

		/// <summary>
		/// Sets the value of a ToolWindowSetting.
		/// </summary>
		public abstract void SetToolWindowSetting(ToolWindowSetting setting, bool value);

		/// <summary>
		/// Sets the value of a ToolWindowSetting.
		/// </summary>
		public abstract void SetToolWindowSetting(IBackendItem item, ToolWindowSetting setting, bool value);

		/// <summary>
		/// Gets the ToolWindowState of an IBackendItem.
		/// </summary>
		public abstract ToolWindowState GetToolWindowState(IBackendItem item);

		/// <summary>
		/// Sets the ToolWindowState of an IBackendItem.
		/// </summary>
		public abstract void SetToolWindowState(IBackendItem item, ToolWindowState state);

		/// <summary>
		/// Loads the layout of tool windows and tabbed documents from (and applies it to) a specified XML file.
		/// </summary>
		/// <param name="path">The fully qualified path to the XML file.</param>
		public abstract void LoadWindowLayout(string path);

		/// <summary>
		/// Saves the current layout of tool windows and tabbed documents to a specified XML file.
		/// </summary>
		/// <param name="path">The fully qualified path to the XML file.</param>
		public abstract void SaveWindowLayout(string path);

		/// <summary>
		/// Loads the layout of tool windows and tabbed documents from (and applies it to) the XML node at which a specified <see cref="XmlReader"/> is currently positioned.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> that is being used to read the XML.</param>
		public abstract void LoadWindowLayout(XmlReader reader);

		/// <summary>
		/// Saves the current layout of tool windows and tabbed documents using the specified <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> that is being used to write out the XML.</param>
		public abstract void SaveWindowLayout(XmlWriter writer);

		/// <summary>
		/// Loads the location and size of the main window from (and applies it to) the XML node at which a specified <see cref="XmlReader"/> is currently positioned.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> that is being used to read the XML.</param>
		public abstract void LoadFormPosition(XmlReader reader);

		/// <summary>
		/// Saves the location and size of the main window using the specified <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> that is being used to write out the XML.</param>
		public abstract void SaveFormPosition(XmlWriter writer);

		/// <summary>
		/// Restores any floating windows.
		/// </summary>
		public abstract void RestoreFloatingWindows();

		/// <summary>
		/// Hides any floating windows.
		/// </summary>
		public abstract void HideFloatingWindows();

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(AbstractUIForm));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.Name = "AbstractUIForm";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
