using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Represents the attribute that specifies the types of BatchProcesor actions that are available on an Item.
    /// </summary>
    public class ActionItemAttribute : Attribute
    {
        /// <summary>
        /// Gets the default <see cref="ActionItemAttribute"/> that supports Item positions everywhere in the UI.
        /// </summary>
        public static ActionItemAttribute All
        {
            get { return all; }
        }

        /// <summary>
        /// Gets the default <see cref="ActionItemAttribute"/> that supports Item positions in the more options menu.
        /// </summary>
        public static ActionItemAttribute MoreOptions
        {
            get { return moreOptions; }
        }

        /// <summary>
        /// Gets the default <see cref="ActionItemAttribute"/> that is supports item positions in the context menu.
        /// </summary>
        public static ActionItemAttribute ContextMenu
        {
            get { return contextMenu; }
        }

        /// <summary>
        /// Gets the default <see cref="ActionItemAttribute"/> that does not support Item positions.
        /// </summary>
        public static ActionItemAttribute None
        {
            get { return noneAttribute; }
        }

        /// <summary>
        /// Defaults to All when the parameterless constructor is used.
        /// </summary>
        private ActionItemPositions position = ActionItemPositions.All;
        private string category = string.Empty;

        public ActionItemAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionItemAttribute"/> with the specified
        /// <paramref name="position"/>.
        /// </summary>
        /// <param name="position">The actionItemPositions attribute value</param>
        public ActionItemAttribute(ActionItemPositions position)
        {
            this.position = position;
        }

        // ActionItem positions that are allowed.
        public ActionItemPositions Position
        {
            get { return this.position; }
        }

        // Gets or sets the string of the category.
        // if this item is to be categorized.
        public string Category
        {
            get { return this.category; }
            set { this.category = value; }
        }

        /// <summary>
        /// Returns true if "More Options" i valid for the <see cref="ActionItemAttribute.Position"/>
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static bool IsInMoreOptions(ActionItemAttribute attribute)
        {
            return attribute.HasPosition(ActionItemPositions.ItemMoreOptions);
        }

        /// <summary>
        /// Returns true if "Context Menu" position is valid for the <see cref="ActionItemAttribute.Position"/>
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static bool IsInContextMenu(ActionItemAttribute attribute)
        {
            return attribute.HasPosition(ActionItemPositions.ItemContextMenu);
        }

        /// <summary>
        /// Returns true if "Default Position" is on for the <see cref="ActionItemAttribute.Position"/>
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static bool IsPositioned(ActionItemAttribute attribute)
        {
            return attribute.Position != ActionItemPositions.None;
        }

        /// <summary>
        /// Returns a string value of instance
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(this.category))
            {
                return this.position.ToString();
            }
            return string.Format("{0}; {1}", category, position);
        }

        /// <summary>
        /// True only when every bit of the argument is set in position; an argument of zero always
        /// yields true.
        /// </summary>
        public bool HasPosition(ActionItemPositions actionItemPositions)
        {
            return ((this.position & actionItemPositions) == actionItemPositions);
        }

        /// <summary>
        /// These are declared after the properties, but static field initialisers still run before
        /// first use.
        /// </summary>
        private static readonly ActionItemAttribute all = new ActionItemAttribute(ActionItemPositions.All);
        private static readonly ActionItemAttribute moreOptions = new ActionItemAttribute(ActionItemPositions.ItemMoreOptions);
        private static readonly ActionItemAttribute contextMenu = new ActionItemAttribute(ActionItemPositions.ItemContextMenu);
        private static readonly ActionItemAttribute noneAttribute = new ActionItemAttribute(ActionItemPositions.None);
    }

    #region Annotation designer

    /// <summary>
    /// Specifies an annotation collection that a design owns. The designer is responsible for showing a configuration
    /// dialog and context menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class AnnotationCollectionOwnerAttribute : Attribute
    {
        private string collectionName;
        /// <summary>
        /// Defaults to true, so the name property is refreshed unless an owner turns it off.
        /// </summary>
        private bool refreshNameProperty = true;
        private string[] refreshProperties;

        /// <summary>
        /// Initializes a new instance of <see cref="AnnotationCollectionOwnerAttribute"/> with no collection name.
        /// </summary>
        /// <remarks>
        /// When a collection name is not specified, the first cannotation collection with a matching type will
        /// use this designer during callbacks.
        /// </remarks>
        public AnnotationCollectionOwnerAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="AnnotationCollectionOwnerAttribute"/> with the specified collection name.
        /// </summary>
        /// <param name="collectionName">The name of the collection</param>
        /// <remarks>
        /// A collection with a matching name and type that matches will use this designer during callbacks.
        /// </remarks>
        public AnnotationCollectionOwnerAttribute(string collectionName)
        {
            this.collectionName = collectionName;
        }

        /// <summary>
        /// Gets or sets a flag indicating that the name property should be refreshed in the property view.
        /// </summary>
        public bool RefreshNameProperty
        {
            get { return refreshNameProperty; }
            set { refreshNameProperty = value; }
        }

        /// <summary>
        /// A list of properties that should be refreshed in the property view.
        /// </summary>
        public string[] RefreshProperties
        {
            get { return refreshProperties; }
            set { refreshProperties = value; }
        }

        /// <summary>
        /// The name of the collection associated with this designer.
        /// </summary>
        public string CollectionName
        {
            get { return collectionName; }
        }
    }

    /// <summary>
    /// Represents an object that shows a configuration dialog and a context menu for an annotation.
    /// </summary>
    /// <remarks>
    /// Annotation designers do not have to be disposed since nothing is held by them 
    /// after the <see cref="BPAnnotationCollection"/> has been refreshed (every time the annotation panned or zoomed for example).
    /// </remarks>
    public class AnnotationCollectionDesigner
    {
        private WeakReference collection;
        private bool refreshNameProperty = true;
        private List<string> refreshProperties = new List<string>();

        /// <summary>
        /// Gets the owning collection that this annotation designer is working against.
        /// </summary>
        protected BPAnnotationCollection Collection
        {
            get
            {
                // Target can still become null after IsAlive is checked, so callers must allow for
                // a null result.
                if ((this.collection != null) && (this.collection.IsAlive))
                {
                    return (BPAnnotationCollection)this.collection.Target;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets a value whether the name property of <see cref="BPAnnotationCollection"/> should be refreshed.
        /// </summary>
        protected virtual bool RefreshNameProperty
        {
            get { return this.refreshNameProperty; }
            set { this.refreshNameProperty = value; }
        }

        /// <summary>
        /// Gets user set attributes
        /// </summary>
        protected List<string> RefreshProperties
        {
            get { return this.refreshProperties; }
        }

        /// <summary>
        /// Creates the <see cref="AnnotationCollectionDesigner"/> for the specified item using the <paramref name="itemDesigner"/> 
        /// when dispatching any calls.
        /// </summary>
        /// <param name="collection">The item to create the designer of.</param>
        /// <param name="itemDesigner">The item designer to base context around.</param>
        /// <returns>A new<see cref="AnnotationCollectionDesigner"/> for the specified item and item designer.</returns>
        public static AnnotationCollectionDesigner CreateAnnotationDesigner(BPAnnotationCollection collection, BPItemDesigner itemDesigner)
        {
            DesignerAttribute[] designerAttributes = AttributeHelper.GetAttributes<DesignerAttribute>(collection);
            string designerType = typeof(AnnotationCollectionDesigner).AssemblyQualifiedName;
            AnnotationCollectionDesigner designer = null;
            foreach (DesignerAttribute attribute in designerAttributes)
            {
                // The base type name must equal this class's assembly-qualified name exactly, so
                // it is a string comparison, not a type check.
                if (attribute.DesignerBaseTypeName == designerType)
                {
                    Type attributeType = TypeGetter.GetType(attribute.DesignerTypeName);
                    if (attributeType != null)
                    {
                        // The designer type needs a public parameterless constructor, and it must
                        // derive from this class or the cast throws.
                        designer = (AnnotationCollectionDesigner)Activator.CreateInstance(attributeType);
                        break;
                    }
                }
            }

            if (designer == null)
            {
                designer = new AnnotationCollectionDesigner();
            }

            // Initialize runs after construction, so subclasses see collection settings only from
            // OnInitialize onward.
            designer.Initialize(collection, itemDesigner);

            return designer;
        }

        /// <summary>
        /// Display a context menu for the specified annotation
        /// </summary>
        /// <param name="sender">The object that originated the request</param>
        /// <param name="annotation">The specified annotation</param>
        /// <param name="point">Context menu location</param>
        public virtual void ShowContextMenu(object sender, Annotation annotation, Point point) { }

        /// <summary>
        /// Displays a configuration dialog for the specified annotation
        /// </summary>
        /// <param name="sender">The object that originated the request</param>
        /// <param name="annotation">The specified annotation</param>
        public virtual void ShowConfigurationDialog(object sender, Annotation annotation) { }

        /// <summary>
        /// Attempts to get the Tooltip text and bounds for the specified annotation.
        /// </summary>
        /// <param name="annotation">The specified aunnotation</param>
        /// <param name="bounds">The returning tooltip bounds</param>
        /// <returns>The annotation tooltip, or empty string</returns>
        public virtual string GetAnnotationToolTip(Annotation annotation, out Rectangle bounds)
        {
            bounds = Rectangle.Empty;
            return string.Empty;
        }

        /// <summary>
        /// Attempts to determine whether the specified point is over the annotation.
        /// </summary>
        /// <param name="annotation">The specified annotation</param>
        /// <param name="point">The point to test</param>
        /// <returns>True if the point is over the annotation, otherwise false</returns>
        public virtual bool IsAnnotationAtPoint(Annotation annotation, Point point)
        {
            return false;
        }

        /// <summary>
        /// Disposes instance
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// This method is called when an annotation is selected.
        /// </summary>
        /// <param name="sender">The sender of the annotation.</param>
        /// <param name="annotation">The selected annotation.</param>
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void NotifyAnnotationSelected(object sender, Annotation annotation)
        {
            OnNotifyAnnotationSelected(sender, annotation);
        }

        /// <summary>
        /// This method is called when an annotations property value has changed.
        /// </summary>
        /// <param name="sender">The sender of the annotation.</param>
        /// <param name="annotation">The annotation that changed.</param>
        /// <param name="property">The property of the annotation that changed, if one exists.</param>
        /// <param name="oldValue">The old value the property was before it changed.</param>
        /// <param name="newValue">The new value the property is now.</param>
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void NotifyAnnotationPropertyChanged(object sender, Annotation annotation, string property, object oldValue, object newValue)
        {
            OnNotifyAnnotationPropertyChanged(sender, annotation, property, oldValue, newValue);
        }

        /// <summary>
        /// This methdo is called when an annotation has moved.
        /// </summary>
        /// <param name="sender">The sender of the annotation.</param>
        /// <param name="annotation">The annotation that moved</param>
        /// <param name="oldLocation">The old location of the annotation.</param>
        /// <param name="newLocation">The new location of the annotation.</param>
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void NotifyAnnotationMoved(object sender, Annotation annotation, Rectangle oldLocation, Rectangle newLocation)
        {
            OnNotifyAnnotationMoved(sender, annotation, oldLocation, newLocation);
        }

        /// <summary>
        /// This method is called when a new annotation is added to the annotation collection.
        /// </summary>
        /// <param name="sender">The sender of the annotation.</param>
        /// <param name="newAnnotation">The newly created annotation.</param>
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void NotifyAnnotationAdded(object sender, Annotation newAnnotation)
        {
            OnAnnotationAdded(sender, newAnnotation);
        }

        /// <summary>
        /// This method is called when an annotation is removed from a collection.
        /// </summary>
        /// <param name="sender">The sender of the annotation.</param>
        /// <param name="removedAnnotation">The annotation removed.</param>
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void NotifyAnnotationRemoved(object sender, Annotation removedAnnotation)
        {
            OnAnnotationRemoved(sender, removedAnnotation);
        }

        /// <summary>
        /// Called when an annotation property for a designer has changed
        /// </summary>
        /// <param name="sender">The object that originated the request</param>
        /// <param name="annotation">The annotation sending the notification</param>
        /// <param name="property">The property associated with the designer</param>
        /// <param name="oldValue">The old value property</param>
        /// <param name="newValue">The new value property</param>
        protected virtual void OnNotifyAnnotationPropertyChanged(object sender, Annotation annotation, string property,
                                                                 object oldValue, object newValue)
        {
            UpdateBasedOnSender(sender);
        }

        /// <summary>
        ///  Called when an annotation is selected
        /// </summary>
        /// <param name="sender">the object requesting selection</param>
        /// <param name="annotation">The annotation that has been selected</param>
        protected virtual void OnNotifyAnnotationSelected(object sender, Annotation annotation)
        {
            UpdateBasedOnSender(sender);
        }

        /// <summary>
        /// Called when an annotation is added
        /// </summary>
        /// <param name="sender">The object that originated the notificiation</param>
        /// <param name="newAnnotation">The new annotation</param>
        protected virtual void OnAnnotationAdded(object sender, Annotation newAnnotation)
        {
            UpdateBasedOnSender(sender);
        }

        /// <summary>
        /// Called when an annotation is removed
        /// </summary>
        /// <param name="sender">The object that originated the notificiation</param>
        /// <param name="removedAnnotation">The removed annotation</param>
        protected virtual void OnAnnotationRemoved(object sender, Annotation removedAnnotation)
        {
            // Removal always unregisters the annotation and refreshes the property view, whoever
            // the sender was.
            BPManager.Instance.AnnotationManager.Remove(removedAnnotation);
            RefreshPropertyViewer();
        }

        /// <summary>
        /// Called when an annotation is moved
        /// </summary>
        /// <param name="sender">The object that originated the request</param>
        /// <param name="annotation">The annotation that was moved</param>
        /// <param name="oldLocation">The old location</param>
        /// <param name="newLocation">The new location</param>
        protected virtual void OnNotifyAnnotationMoved(object sender, Annotation annotation, Rectangle oldLocation,
                                                       Rectangle newLocation)
        {
            UpdateBasedOnSender(sender);
        }

        /// <summary>
        /// Called when we are initialize this instance of a designer
        /// </summary>
        /// <param name="itemDesigner"></param>
        protected virtual void OnInitialize(BPItemDesigner itemDesigner)
        {
        }

        /// <summary>
        /// Called when the designer should be disposed
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// Attempts to update annotation viwer (like the canvas, or the property viewer)
        /// based on the notification that someome changed an annotation.
        /// </summary>
        /// <param name="sender">The entity that sent the notification</param>
        protected virtual void UpdateBasedOnSender(object sender)
        {
            bool isAnnotation = sender is IAnnotationViewer;
            bool isControlPanel = sender is Obnevio.UI.EditPanel.EditPanelControlBase;

            if (isAnnotation || !isControlPanel)
            {
                RefreshPropertyViewer();
            }

            if (isControlPanel || !isAnnotation)
            {
                RefreshAnnotationViewers();
            }
        }

        /// <summary>
        /// Called when one owning collection has yet to be refreshed.
        /// </summary>
        protected virtual void RefreshAnnotationViewers()
        {
            // Have the canvas do the refresh
            BPManager.Instance.AnnotationManager.Update(this.Collection);
        }

        /// <summary>
        /// Notifies the property viewer that it should refresh its values
        /// </summary>
        protected virtual void RefreshPropertyViewer()
        {
            if (BPManager.Instance.PropertyViewer != null)
            {
                // With no live collection there is no name to refresh, but the extra properties
                // are still refreshed.
                if (RefreshNameProperty && this.Collection != null)
                {
                    BPManager.Instance.PropertyViewer.RefreshValues(this.Collection.Name);
                }

                foreach (string property in RefreshProperties)
                {
                    BPManager.Instance.PropertyViewer.RefreshValues(property);
                }
            }
        }

        /// <summary>
        /// Applies every owner attribute whose collection name is empty or equal to this
        /// collection's name, compared case-sensitively.
        /// </summary>
        private void Initialize(BPAnnotationCollection collection, BPItemDesigner itemDesigner)
        {
            this.collection = new WeakReference(collection);
            if (collection.Owner != null)
            {
                AnnotationCollectionOwnerAttribute[] attributes =
                    AttributeHelper.GetAttributes<AnnotationCollectionOwnerAttribute>(collection.Owner);
                foreach (AnnotationCollectionOwnerAttribute attribute in attributes)
                {
                    if (string.IsNullOrEmpty(attribute.CollectionName) ||
                        String.Equals(attribute.CollectionName, collection.Name))
                    {
                        // An AND, so any matching attribute that disables the name refresh
                        // disables it for good.
                        RefreshNameProperty = RefreshNameProperty && attribute.RefreshNameProperty;
                        if (attribute.RefreshProperties != null)
                        {
                            // Duplicate names from several attributes are kept, so a property may
                            // be refreshed more than once.
                            RefreshProperties.AddRange(attribute.RefreshProperties);
                        }
                    }
                }
            }

            OnInitialize(itemDesigner);
        }

        /// <summary>
        /// Returns the count of annotations the collection currently has.
        /// </summary>
        public int Count
        {
            get
            {
                if (this.Collection == null)
                {
                    // -1 means the collection has already been collected, which is distinct from
                    // an empty collection.
                    return -1;
                }
                return this.Collection.Count;
            }
        }
    }

    #endregion Annotation designer

    #region Field Designer Stuff

    /// <summary>
    /// Static utility class that has methods related to Fielded Designs.
    /// </summary>
    public static class FieldDesignUtility
    {
        /// <summary>
        /// Returns the default type to use when creating new
        /// <see cref="BPFieldDesign"/> objects.  Defaults to
        /// <see cref="BPFieldDesign"/> objects.
        /// </summary>
        public static Type DefaultFieldDesignType
        {
            get { return FieldDesignUtility.defaultFieldDesign; }
            set { FieldDesignUtility.defaultFieldDesign = value; }
        }

        /// <summary>
        /// Gets the associated field design with the field, and context object (could be a
        /// <see cref="DocumentClass"/>, <see cref="IDocument"/>, <see cref="BPFields"/>).
        /// </summary>
        /// <param name="field">The field to get the field design of</param>
        /// <param name="contextItem">The context object</param>
        /// <param name="dontCreate">Not used.</param>
        /// <returns></returns>
        public static BPFieldDesign GetFieldDesign(this FieldProperties field, object contextItem, bool dontCreate)
        {
            if (contextItem is DocumentClass documentClass &&
                documentClass.DocumentProperties is IObnevioDocumentProperties documentProperties)
            {
                return documentProperties.Fields.GetFieldDesign(field, false);
            }

            if (contextItem is IDocument document)
            {
                return document.Fields.GetFieldDesign(field, false);
            }

            // A field design context is returned as is, without checking that it belongs to field.
            if (contextItem is BPFieldDesign fieldDesign)
            {
                return fieldDesign;
            }

            if (contextItem is BPFields designs)
            {
                return designs.GetFieldDesign(field, false);
            }

            if (FieldDesignUtility.DefaultFieldDesignType != null)
            {
                // The type must have a constructor taking FieldProperties, or CreateInstance
                // throws.
                return (BPFieldDesign)Activator.CreateInstance(FieldDesignUtility.DefaultFieldDesignType, field);
            }

            return new BPFieldDesign(field);
        }

        private static Type defaultFieldDesign = typeof(BPFieldDesign);
    }

    #endregion
}
