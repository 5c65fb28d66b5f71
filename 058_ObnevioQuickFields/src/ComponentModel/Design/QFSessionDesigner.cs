/*
 * Designer for the session item: it gives sessions a single image viewer panel, a shared custom
 * theme, an enabled state driven by the session's AlwaysDisabled flag, and undo support for
 * property edits. OnPropertyChanged records old values, and RegisterUndoEvents installs the
 * handler that writes them back onto the current session. Name edits are checked by the base
 * session designer's rule and recorded in the global undo manager rather than the item's own.
 */
using System.Collections.Generic;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using Obnevio.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.Runtime;
using Obnevio.Project;
using Obnevio.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.ComponentModel.Design
{
	public class QFSessionDesigner : QFItemDesigner
	{
		/// <summary>
		/// One theme instance serves every session designer.
		/// </summary>
		private static ConfigurationTheme theme = new ConfigurationTheme();
		private static string[] instructionViewerPanel = new string[] { "Image" };
        
		#region Override Methods

		#region BPItemDesigner Overrides
		public override string[] ViewerPanels
		{
			get	{return instructionViewerPanel;	}
		}
        #endregion

		#region IBPItemDesigner Overrides

		public override bool SupportCustomTheme
		{
			get { return true; }
		}
		/// <summary>
		/// The getter reports only the session's AlwaysDisabled flag; a value passed to the setter
		/// goes to the base and does not change what this getter returns.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return !((QFSession)Item).AlwaysDisabled;
			}
			set
			{
				base.Enabled = value;
			}
		}
		public override bool SupportsEnabledProperty
		{
			get
            {
                return true;
            }
		}
		public override BPTheme CustomTheme
		{
			get
			{
				return theme;
			}
		}
		#endregion
		#endregion

        /// <summary>
        /// Both undo accessors return null when there is no current session or undo manager, so
        /// callers must check; this one gives GlobalUndo, the other the undo entry kept for this
        /// item.
        /// </summary>
        private IUndo<string> GlobalUndoManager
        {
            get
            {
                if (BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.UndoManager != null)
                    return BPManager.Instance.CurrentSession.UndoManager.GlobalUndo;
                else
                    return null;
            }
        }

        private IUndo<string> UndoManager
        {
            get
            {
                if (Item != null && BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.UndoManager != null)
                    return BPManager.Instance.CurrentSession.UndoManager[Item];
                else
                    return null;
            }
        }

        /// <summary>
        /// Maps the three tracked property names to display strings; any other name, e.g. "Notes",
        /// comes back unchanged.
        /// </summary>
        public static string GetPropertyDisplayName(string propertyName)
        {
            if (propertyName == "Name")
                return Resources.SessionName_Name;
            else if (propertyName == "Description")
                return Resources.SessionDesc_Name;
            else if (propertyName == "ProfileCollection")
                return Resources.SessionProfiles_Name;
            else
                return propertyName;
        }

        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // Let base do its work
            base.OnPropertyChanged(propertyName, oldValue, newValue);

            // Description and profiles go to the item's undo, Name to the global undo
            if (propertyName == "Description" || propertyName == "ProfileCollection")
            {
                // The stored value is the old one, which UndoSessionPropertyChanged writes back.
                if (UndoManager != null)
                    UndoManager.Add(SessionPropertyChanged, new SessionPropertyChangedUndoData(propertyName, oldValue));
            }
            else if (propertyName == "Name")
            {
                // The rename entry pairs the item's key with the previous name.
                if (GlobalUndoManager != null)
                    GlobalUndoManager.Add(ItemRenamed, new KeyValuePair<string, string>(Item.Key, (string)oldValue));
            }
        }

        /// <summary>
        /// Only Name is checked; every other property passes. A non-string value reaches
        /// ValidateName as null through the as cast.
        /// </summary>
        protected override bool OnValidateProperty(string property, object newValue, List<string> validationErrors)
        {
            // Verify name
            string errorMessage;
            if (property == "Name" && !Obnevio.BatchProcessor.ComponentModel.Design.SessionDesigner.ValidateName(newValue as string, out errorMessage))
            {
                validationErrors.Add(errorMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// After the base update, the property viewer title and the main form title are refreshed
        /// to follow the session name.
        /// </summary>
        protected override void OnUpdate(UpdateItemOptions options)
        {
            // Let base do its work
            base.OnUpdate(options);

            // Also update the property's title to the session name
            if (BPManager.Instance.PropertyViewer != null && BPManager.Instance.CurrentSession != null)
            {
                BPManager.Instance.PropertyViewer.Title = BPManager.Instance.CurrentSession.Name;
            }

            // Also tell the session processor to update its title.
            QFManager.Instance.SessionProcessor.SetMainFormTitle();
        }

        protected override void RegisterUndoEvents()
        {
            // Let base do its work
            base.RegisterUndoEvents();

            // Register the session property undo event
            if (UndoManager != null)
            {
                // Registers under the same key that OnPropertyChanged uses, so those entries have
                // a handler when undone.
                UndoHandler<SessionPropertyChangedUndoData> sessionNotesChangedHandler = new UndoHandler<SessionPropertyChangedUndoData>(UndoSessionPropertyChanged);
                UndoManager.Register<SessionPropertyChangedUndoData>(SessionPropertyChanged, sessionNotesChangedHandler);
            }
        }

        private const string SessionPropertyChanged = "Session Property Changed";

        /// <summary>
        /// Restores the saved value by property name onto BPManager's current session, not onto a
        /// particular designer's Item; after a Name restore the session is also refreshed through
        /// the item processor unless it is the current item.
        /// </summary>
        private static void UndoSessionPropertyChanged(SessionPropertyChangedUndoData data)
        {
            QFSession session = BPManager.Instance.CurrentSession as QFSession;
            if (session != null)
            {
                if (data.PropertyName == "Name")
                    session.Name = (string)data.Data;
                else if (data.PropertyName == "Description")
                    session.Description = (string)data.Data;
                else if (data.PropertyName == "ProfileCollection")
                    session.ProfileCollection = (SessionConnectionProfileCollection)data.Data;
            }

            // Update the session item so that the session item and properties are accurate
            if (BPManager.Instance.CurrentItem != session && data.PropertyName == "Name")
            {
                BPManager.Instance.ItemProcessor.UpdateItem(session);
            }
        }

        /// <summary>
        /// Holds a property name with its value from before the change; both are fixed at
        /// construction.
        /// </summary>
        private class SessionPropertyChangedUndoData
        {
            private string propertyName;
            private object data;
            public SessionPropertyChangedUndoData(string propertyName, object data)
            {
                this.propertyName = propertyName;
                this.data = data;
            }

            public string PropertyName
            {
                get { return propertyName; }
            }

            public object Data
            {
                get { return data; }
            }
        }
    }
}
