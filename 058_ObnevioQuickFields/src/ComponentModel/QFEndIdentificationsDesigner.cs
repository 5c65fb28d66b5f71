/*
 * Designer for the end-identification item in the session tree. It gives the item a shared custom
 * theme and marks it as having an enabled state. That state is not toggled by the user directly
 * and is not drawn in the tree. While end page identification is off, it blocks paste and delete
 * and returns tooltips for blocked expand and drop actions. Property changes are recorded with the
 * session's per-item undo manager, under a name taken from the item's name. A static handler
 * reverses them later by finding the item again by its key.
 */
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.ComponentModel;
using Project = Obnevio.Project;

namespace Obnevio.QuickFields.ComponentModel
{
    public class QFEndIdentificationsDesigner : EndIdentificationsDesigner, ITreeNodeTooltipDesigner
    {
        /// <summary>
        /// Undo record for one property change; it keeps the item's key rather than the item
        /// itself.
        /// </summary>
        private class ProcessListPropertyChangedUndoData
        {
            #region Constructors
            public ProcessListPropertyChangedUndoData(ISessionItem processList, string propertyName, object oldValue, object newValue)
            {
                processListKey = processList.Key;
                this.propertyName = propertyName;
                this.oldValue = oldValue;
                this.newValue = newValue;
            }
            #endregion

            private string processListKey;
            private string propertyName;
            private object oldValue;
            private object newValue;

            public ProcessList ProcessList
            {
                get
                {
                    // The key is resolved again at undo time, so the result is null if the item no
                    // longer exists or is not a ProcessList.
                    return BPManager.Instance.ItemFinder.FindItem(this.processListKey) as ProcessList;
                }
            }

            public string PropertyName
            {
                get 
                {
                    return this.propertyName;
                }
            }

            public object OldValue
            {
                get
                {
                    return this.oldValue;
                }
            }

            public object NewValue
            {
                get
                {
                    return this.newValue;
                }
            }
        }


        #region Constructors
        public QFEndIdentificationsDesigner():base()
        {
        }

        #endregion

        // The theme settings this item
        private static Obnevio.BatchProcessor.ComponentModel.Design.ConfigurationTheme theme = new Obnevio.BatchProcessor.ComponentModel.Design.ConfigurationTheme();

        // Report that this theme settings / images for this item
        public override bool SupportCustomTheme
        {
            get 
            {
                return true;
            }
        }

        // Return the theme which will be set for this item
        public override BPTheme CustomTheme
        {
            get
            {
                // The theme is a static field, so every instance of this designer returns the same
                // ConfigurationTheme object.
                return QFEndIdentificationsDesigner.theme;
            }
        }

        public override bool SupportsEnabledProperty
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The enabled state changes through the Options editor rather than a user toggle, and the
        /// tree does not display it.
        /// </summary>
        public override bool SupportsEnablingByUser
        {
            get
            {
                return false;
            }
        }

        public override bool ShowEnabledStateInSessonTree
        {
            get
            {
                return false;
            }
        }

        public override bool Enabled
        {
            get
            {
                return base.Item.Enabled;
            }
            set
            {
                // Assigning the same value does nothing, so the session is not marked modified
                // needlessly.
                if (base.Item.Enabled != value)
                {
                    base.Item.Enabled = value;
                    if (BPManager.Instance.CurrentSession != null)
                    {
                        BPManager.Instance.CurrentSession.MarkModified(base.Item);
                    }
                }
            }
        }

        private Obnevio.ComponentModel.IUndo<string> UndoManager
        {
            get
            {
                // Returns null when there is no item, no session or no undo manager; every caller
                // checks for null before using it.
                if ((base.Item != null) && (BPManager.Instance.CurrentSession != null)
                    && (BPManager.Instance.CurrentSession.UndoManager != null))
                {
                    return BPManager.Instance.CurrentSession.UndoManager[base.Item];
                }

                return null;
            }
        }
        private static Project.UndoHandler<ProcessListPropertyChangedUndoData> propertyChangedHandler;
        private static Project.UndoHandler<ProcessListPropertyChangedUndoData> PropertyChangedHandler
        {
            get
            {
                // Created once, on first use, and then shared, so registration and later undo
                // calls from any designer use the same delegate instance.
                if (QFEndIdentificationsDesigner.propertyChangedHandler == null)
                {
                    QFEndIdentificationsDesigner.propertyChangedHandler = new Obnevio.Project.UndoHandler<ProcessListPropertyChangedUndoData>(UndoProcessListPropertyChanged);
                }
                return QFEndIdentificationsDesigner.propertyChangedHandler;
            }
        }

        #region ITreeNodeTooltipDesigner Members

        string ITreeNodeTooltipDesigner.GetToolTipText(TreeNodeToolTipEvent why, object eventData)
        {
            if (why == TreeNodeToolTipEvent.Expand)
            {
                // An expand tooltip is returned only when identification is off and the item still
                // has children to show.
                if (!((QFEndIdentifications)base.Item).Options.UseEndPageIdentification && base.Item.Count > 0)
                {
                    return Resources.EndPageIdentification_CantExpand;
                }
            }
            else if (why == TreeNodeToolTipEvent.DragDrop)
            {
                if (!((QFEndIdentifications)base.Item).Options.UseEndPageIdentification)
                {
                    return Resources.EndPageIdentification_CantDropItems;
                }
            }

            // Null is returned for any other event, and for allowed actions.
            return null;
        }

        #endregion

        protected override void RegisterUndoEvents()
        {
            base.RegisterUndoEvents();
            if (this.UndoManager != null)
            {
                // The undo entry name is the key that links the entries added in OnPropertyChanged
                // to PropertyChangedHandler.
                this.UndoManager.Register<ProcessListPropertyChangedUndoData>(this.ProcessListPropertyChanged, PropertyChangedHandler);
            }
        }

        protected override void UnregisterUndoEvents()
        {
            base.UnregisterUndoEvents();
            if (this.UndoManager != null)
            {
                // Removes the registration under the same name string, which is built again from
                // the current item name.
                this.UndoManager.Unregister(this.ProcessListPropertyChanged);
            }
        }

        protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            // Pasting into the item is refused outright while end page identification is off,
            // before the base rules are checked.
            if (!((QFEndIdentifications)base.Item).Options.UseEndPageIdentification)
            {
                return false;
            }

            return base.CanPasteItem(sessionItemType, clipboardItem);
        }

        protected override bool CanDeleteItem(DeleteItemOptions deleteOptions)
        {
            // Deletion is likewise refused while identification is off.
            if (!((QFEndIdentifications)base.Item).Options.UseEndPageIdentification)
            {
                return false;
            }
            return base.CanDeleteItem(deleteOptions);
        }

        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            if (this.UndoManager != null)
            {
                // Both the old and the new value are captured; undo uses only the old value.
                this.UndoManager.Add<ProcessListPropertyChangedUndoData>(this.ProcessListPropertyChanged, new
                    ProcessListPropertyChangedUndoData(base.Item, propertyName, oldValue, newValue));
            }
        }

        /// <summary>
        /// Selects the affected item first, so the undo is visible, and then restores the old
        /// value.
        /// </summary>
        private static void UndoProcessListPropertyChanged(ProcessListPropertyChangedUndoData data)
        {
            ProcessList ProcessList = data.ProcessList;

            if (ProcessList != BPManager.Instance.CurrentItem)
            {
                BPManager.Instance.ItemProcessor.SelectItem(ProcessList);
            }

            if (ProcessList != null)
            {
                // An item that handles undo for this property itself takes priority over the
                // built-in Options handling.
                if ((ProcessList is ICustomUndo) && ((ICustomUndo)ProcessList).HandlesUndo(data.PropertyName))
                {
                    ((ICustomUndo)ProcessList).DoUndo(data.PropertyName, data.OldValue);
                }
                else
                {
                    if (ProcessList is QFEndIdentifications)
                    {
                        // Only the Options property is restored here; reassigning it goes through
                        // the Options setter, which also refreshes the views and marks the session
                        // modified.
                        if (data.PropertyName == "Options")
                        {
                            ((QFEndIdentifications)ProcessList).Options = ((QFEndIdentificationOptions)data.OldValue);
                        }
                    }
                }
            }

            // The property viewer reloads on the changed property after the old value has been
            // restored.
            BPManager.Instance.PropertyViewer.Load(data.PropertyName);
        }

        /// <summary>The name portion of the undo string to which more specific information will be appended</summary>
        private string ProcessListPropertyChanged
        {
            get
            {
                // For an item named "End", the result is "End Property Changed".
                return string.Format("{0} Property Changed", base.Item.Name);
            }
        }
        
    }
}
