using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel;
using System.Collections.ObjectModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Annotations;


namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// This is a manager that maintains currently viewing annotation items and its designer mappings.
    /// And also assures all view components show the right annotations.
    /// </summary>
    public class BPAnnotationManager : IAnnotationViewer
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public BPAnnotationManager()
        {
        }

        #region Private Classes

        /// <summary>
        /// Unused by the code shown here.
        /// </summary>
        private class ExtenderList : Dictionary<string, IItemAnnotationExtender> { }
        private class ItemExtenderMap : Dictionary<ISessionItem, ExtenderList> { }

        #endregion

        #region IAnnotationViewer Members

        /// <summary>
        /// Gets the annotation that is currently selected.
        /// </summary>
        /// <remarks>Annotation selection is a system wide. As such, once an annotation is selected, every Annotation Viewers will reflect the annotation.</remarks>
        public Annotation SelectedAnnotation
        {
            // Selection is changed only through SetSelectedAnnotation, so that viewers and
            // designers are told about it together.
            get
            {
                return selectedAnnotation;
            }
            set
            {
                // Direct assignment always throws; callers must use SetSelectedAnnotation.
                throw ER.NewNotSupportedException();
            }
        }

        // currently selected annotation.
        private Annotation selectedAnnotation = null;

        /// <summary>
        /// Gets the Designer that handles edit-ability of the annotation.
        /// </summary>
        public AnnotationCollectionDesigner SelectedAnnotationDesigner
        {
            get
            {
                return selectedAnnotationDesigner;
            }
        }

        /// <summary>
        /// Activates the annotation.
        /// </summary>
        /// <param name="sender">The sender that is raising the update event.</param>
        /// <param name="value">The annotation object to set</param>
        public void SetSelectedAnnotation(object sender, Annotation value)
        {
            SetSelectedAnnotation(sender, value, null);
        }

        /// <summary>
        /// Activates the annotation.
        /// </summary>
        /// <param name="sender">The sender that is raising the update event.</param>
        /// <param name="value">The annotation object to set</param>
        /// <param name="collection">The collection corresponding to the annotation.</param>
        public void SetSelectedAnnotation(object sender, Annotation value, BPAnnotationCollection collection)
        {
            // Designers are notified only when a collection is given, because without one there is
            // no designer to look up.
            SetSelectedAnnotation(sender, value, collection, collection != null);
        }

        /// <summary>
        /// Activates the annotation.
        /// </summary>
        /// <param name="sender">The sender that is raising the update event.</param>
        /// <param name="value">The annotation object to set</param>
        /// <param name="collection">The collection corresponding to the annotation.</param>
        /// <param name="notifyManagers">If true, manager will notify designers of the event so that they can update the annotation if needed.</param>
        public void SetSelectedAnnotation(object sender, Annotation value, BPAnnotationCollection collection, bool notifyManagers)
        {
            // Setting the annotation that is already selected does nothing at all: no viewer
            // update and no designer notification.
            if (selectedAnnotation != value)
            {
                AnnotationCollectionDesigner oldAnnotationDesigner = selectedAnnotationDesigner;
                // Looked up without creating one, so a collection that has no registered designer
                // leaves the selected designer null.
                selectedAnnotationDesigner = GetDesigner(collection);

                selectedAnnotation = value;

                // Every registered viewer is given the new annotation, keeping selection the same
                // across all views.
                foreach (IAnnotationViewer viewer in registeredViewers)
                {
                    viewer.SelectedAnnotation = value;
                }

                if (notifyManagers)
                {
                    // The old designer is told first so it can drop its selection; then the new
                    // one is told. Both may be the same designer.
                    if (oldAnnotationDesigner != null)
                        oldAnnotationDesigner.NotifyAnnotationSelected(sender, value);
                    if (selectedAnnotationDesigner != null)
                        selectedAnnotationDesigner.NotifyAnnotationSelected(sender, value);
                }
            }
        }

        /// <summary>
        /// Clears the collection of annotaions.
        /// </summary>
        public void Clear()
        {
            // Viewers are cleared before the designers are disposed.
            foreach (IAnnotationViewer viewer in registeredViewers)
            {
                viewer.Clear();
            }

            // clear the dictionary of designers
            foreach (AnnotationCollectionDesigner designer in currentDesigners.Values)
            {
                // Designers are owned by this manager and disposed when removed from the map.
                designer.Dispose();
            }
            currentDesigners.Clear();
        }

        /// <summary>
        /// Gets the annotation value of the specified point.
        /// </summary>
        /// <param name="point">point.</param>
        /// <param name="bounds">Out parameter that will contain the display bounds rectangle of the tooltip.</param>
        /// <returns>Returns the tooltip text of the annotation.</returns>
        public string GetTooltipAtPoint(Point point, out Rectangle bounds)
        {
            // The first viewer, in registration order, that returns non-empty text wins; the
            // bounds of later viewers are never read.
            foreach (IAnnotationViewer viewer in registeredViewers)
            {
                string text = viewer.GetTooltipAtPoint(point, out bounds);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }

            // Returned when there are no viewers or none has a tooltip at the point.
            bounds = Rectangle.Empty;
            return string.Empty;
        }

        /// <summary>
        /// Registers viewer with us.
        /// </summary>
        /// <param name="viewer">The viewer to register.</param>
        public virtual void RegisterViewer(IAnnotationViewer viewer)
        {
            // Duplicates are not checked; a viewer registered twice receives every call twice.
            registeredViewers.Add(viewer);

            OnViewerRegistered(viewer);
        }

        /// <summary>
        /// Unregisters viewer from us.
        /// </summary>
        /// <param name="viewer">The viewer to unregister.</param>
        public virtual void UnregisterViewer(IAnnotationViewer viewer)
        {
            registeredViewers.Remove(viewer);

            OnViewerUnregistered(viewer);
        }

        /// <summary>
        /// Gets the annotation designer handling the specified annotation collection.
        /// </summary>
        /// <param name="collection">The collection that has the annotation.</param>
        /// <returns>Designer for the annotation. Returns null if there is no designer registered for the specified collection.</returns>
        /// <seealso cref="Obnevio.BatchProcessor.ComponentModel.Design.AnnotationCollectionDesigner"/>
        public AnnotationCollectionDesigner GetDesigner(BPAnnotationCollection collection)
        {
            return GetDesigner(collection, false, null);
        }

        /// <summary>
        /// Gets the annotation designer handling the specified annotation collection.
        /// </summary>
        /// <param name="collection">The collection that has the annotation.</param>
        /// <param name="addIfNotExist">Determine whether annotation designer should be created when no designer exists for the specified-annotation.</param>
        /// <param name="itemDesigner">Session item's designer the annotation collection belongs to.</param>
        /// <returns>Designer for the annotation. Returns null if there is no designer registered for the specified collection.</returns>
        /// <seealso cref="Obnevio.BatchProcessor.ComponentModel.Design.AnnotationCollectionDesigner"/>
        public AnnotationCollectionDesigner GetDesigner(BPAnnotationCollection collection, bool addIfNotExist, BPItemDesigner itemDesigner)
        {
            // A null collection never has a designer and never creates one.
            if (collection == null)
                return null;

            AnnotationCollectionDesigner designer = null;
            // A designer is created only on a lookup miss when addIfNotExist is true; otherwise a
            // miss returns null.
            if (!currentDesigners.TryGetValue(collection, out designer) && addIfNotExist)
            {
                designer = AnnotationCollectionDesigner.CreateAnnotationDesigner(collection, itemDesigner);
                currentDesigners[collection] = designer;
            }

            return designer;
        }

        /// <summary>
        /// Removes the annotation from all registered annotation viewers.
        /// </summary>
        /// <param name="annotation">The annotation to be removed.</param>
        /// <remarks>Send Update(Removed) annotation operation for the annotation to all registered viewers.</remarks>
        public void Remove(Annotation annotation)
        {
            foreach (IAnnotationViewer viewer in registeredViewers)
            {
                viewer.Remove(annotation);
            }
        }

        /// <summary>
        /// Removes the annotation from all registered annotation viewers.
        /// </summary>
        /// <param name="collection">The collection to be removed.</param>
        public void Remove(BPAnnotationCollection collection)
        {
            foreach (IAnnotationViewer viewer in registeredViewers)
            {
                viewer.Remove(collection);
            }

            //also remove the designer for the annotation collection
            if (currentDesigners.ContainsKey(collection))
            {
                currentDesigners[collection].Dispose();
                currentDesigners.Remove(collection);
            }
        }

        /// <summary>
        /// Sets currently-viewing annotation collections.
        /// </summary>
        /// <param name="collection">A collection of annotation to be viewed.</param>
        /// <param name="clearExisting">Specifies whether the viewer should clear all existing annotations before setting new annotation collection. 
        /// This parameter has no effect if the parameter specified for the first argument is empty.</param>
        /// <remarks>
        /// <para>Passing in an empty list as <c>collection</c> clears all existing annotations.</para>
        /// <para>Although the <c>collection</c> parameter is a generic list, it is recommended that the list should contains unique collections.</para>
        /// </remarks>
        /// <seealso cref="Obnevio.BatchProcessor.ComponentModel.BPAnnotationCollection"/>
        /// <seealso cref="Obnevio.BatchProcessor.ComponentModel.Design.AnnotationCollectionDesigner"/>
        public void SetAnnotationCollections(IList<BPAnnotationCollection> collection, bool clearExisting)
        {
            // Uses the item designer of whichever item is current in BPManager at call time.
            SetAnnotationCollection(collection, clearExisting, BPManager.Instance.CurrentItemDesigner);
        }

        /// <summary>
        /// Sets currently-viewing annotation collections.
        /// </summary>
        /// <param name="collection">A collection of annotation to be viewed.</param>
        /// <param name="clearExisting">Specifies whether the viewer should clear all existing annotations before setting new annotation collection. 
        /// This parameter has no effect if the parameter specified for the first argument is empty.</param>
        /// <param name="itemDesigner">Session item's designer that is handling the annotation collection.</param>
        /// <remarks>
        /// <para>Passing in an empty list as <c>collection</c> clears all existing annotations.</para>
        /// <para>Although the <c>collection</c> parameter is a generic list, it is recommended that the list should contains unique collections.</para>
        /// </remarks>
        /// <seealso cref="Obnevio.BatchProcessor.ComponentModel.BPAnnotationCollection"/>
        /// <seealso cref="Obnevio.BatchProcessor.ComponentModel.Design.AnnotationCollectionDesigner"/>
        public void SetAnnotationCollection(IList<BPAnnotationCollection> collection, bool clearExisting, BPItemDesigner itemDesigner)
        {
            // clear the dictionary of designers
            if (clearExisting)
            {
                // With clearExisting, all designers are disposed even for collections that appear
                // again in the new list; those get fresh designers below.
                foreach (AnnotationCollectionDesigner designer in currentDesigners.Values)
                {
                    designer.Dispose();
                }
                currentDesigners.Clear();
            }

            // Existing designers are reused, so duplicate collections in the list create only one
            // designer.
            foreach (BPAnnotationCollection annCollection in collection)
            {
                if (!currentDesigners.ContainsKey(annCollection))
                    currentDesigners[annCollection] = AnnotationCollectionDesigner.CreateAnnotationDesigner(annCollection, itemDesigner);
            }

            // Viewers are updated after the designer map, so each collection already has a
            // designer when the viewers handle it.
            foreach (IAnnotationViewer viewer in registeredViewers)
            {
                viewer.SetAnnotationCollections(collection, clearExisting);
            }
        }

        /// <summary>
        /// Sets currently-viewing annotation collection.
        /// </summary>
        /// <param name="collection">An annotation collection to be viewed.</param>
        /// <param name="clearExisting">Specifies whether the viewer should clear all existing annotations before setting new annotation collection. 
        /// This parameter has no effect if the parameter specified for the first argument is empty.</param>
        /// <remarks>Passing in an empty list as <c>collection</c> clears all existing annotations.</remarks>
        /// <seealso cref="Obnevio.BatchProcessor.ComponentModel.BPAnnotationCollection"/>
        /// <seealso cref="Obnevio.BatchProcessor.ComponentModel.Design.AnnotationCollectionDesigner"/>
        public void SetAnnotationCollection(BPAnnotationCollection collection, bool clearExisting)
        {
            SetAnnotationCollection(collection, clearExisting, BPManager.Instance.CurrentItemDesigner);
        }

        /// <summary>
        /// Sets currently-viewing annotation collection.
        /// </summary>
        /// <param name="collection">An annotation collection to be viewed.</param>
        /// <param name="clearExisting">Specifies whether the viewer should clear all existing annotations before setting new annotation collection. 
        /// This parameter has no effect if the parameter specified for the first argument is empty.</param>
        /// <param name="itemDesigner">Session item's designer that is handling the annotation collection.</param>
        /// <remarks>Passing in an empty list as <c>collection</c> clears all existing annotations.</remarks>
        /// <seealso cref="Obnevio.BatchProcessor.ComponentModel.BPAnnotationCollection"/>
        /// <seealso cref="Obnevio.BatchProcessor.ComponentModel.Design.AnnotationCollectionDesigner"/>
        public void SetAnnotationCollection(BPAnnotationCollection collection, bool clearExisting, BPItemDesigner itemDesigner)
        {
            // clear the dictionary of designers
            if (clearExisting)
            {
                foreach (AnnotationCollectionDesigner designer in currentDesigners.Values)
                {
                    designer.Dispose();
                }
                currentDesigners.Clear();
            }

            // Dictionary keys cannot be null, so a null collection throws here.
            if (!currentDesigners.ContainsKey(collection))
                currentDesigners[collection] = AnnotationCollectionDesigner.CreateAnnotationDesigner(collection, itemDesigner);

            foreach (IAnnotationViewer viewer in registeredViewers)
            {
                viewer.SetAnnotationCollection(collection, clearExisting);
            }
        }

        /// <summary>
        /// Requests whole update on all annotations in all viewers.
        /// </summary>
        /// <remarks>This operation will make all viewers to clear whole existing annotations and request re-enumration of collections.</remarks>
        public void Update()
        {
            foreach (IAnnotationViewer viewer in registeredViewers)
            {
                viewer.Update();
            }
        }

        /// <summary>
        /// Requests whole update on all annotations in collection.
        /// </summary>
        /// <remarks>This operation will make all viewers to clear whole existing annotations in the collection and request re-enumration of collections.</remarks>
        public void Update(BPAnnotationCollection collection)
        {
            foreach (IAnnotationViewer viewer in registeredViewers)
            {
                viewer.Update(collection);
            }
        }

        /// <summary>
        /// Requests refreshing update of all annotations.
        /// </summary>
        /// <remarks>This operation will send Modified(Refresh) annotation operation for the annotation to all registered viewers. The viewer should repaint annotation upon this operation.</remarks>
        public void Update(Annotation annotation)
        {
            foreach (IAnnotationViewer viewer in registeredViewers)
            {
                viewer.Update(annotation);
            }
        }

        #endregion IAnnotationViewer members

        #region Field Declaration
        List<IAnnotationViewer> registeredViewers = new List<IAnnotationViewer>();

        // annotation designer mapping - key: Annotation Collection object, Value :  AnnotationCollectionDesigner
        Dictionary<BPAnnotationCollection, AnnotationCollectionDesigner> currentDesigners = new Dictionary<BPAnnotationCollection, AnnotationCollectionDesigner>();

        // currently selected AnnotationCollectionDesigner.
        private AnnotationCollectionDesigner selectedAnnotationDesigner = null;
        #endregion Field Declaration

        #region Protected functions
        /// <summary>
        /// Invoked after a new annotation viewer is registered.
        /// </summary>
        protected virtual void OnViewerRegistered(IAnnotationViewer viewer)
        {
        }

        /// <summary>
        /// Invoked after an existing annotation viewer is unregistered.
        /// </summary>
        protected virtual void OnViewerUnregistered(IAnnotationViewer viewer)
        {
        }
        #endregion Protected functions

    }
}
