using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// The editor for auto annotations needs a custom designer
    /// </summary>
    [System.ComponentModel.Designer(typeof(OMRSearchAnnotationCollectionDesignerBase), typeof(AnnotationCollectionDesigner))]
    public class AutoOMRSearchZoneCollectionBase : ZoneCollection
    {
        // Methods
        public AutoOMRSearchZoneCollectionBase(object owner, ZonePropertiesTemplate template)
            : base(owner, template)
        {
        }
    }

    /// <summary>
    /// Designer for regular search zone.
    /// It differs from the base annotation designer in that many options are turned off.
    /// </summary>
    public class OMRSearchAnnotationCollectionDesignerBase : ZoneDesigner
    {
        public override bool ShowCopyPasteItems
        {
            get
            {
                return false;
            }
        }

        public override bool ShowDeleteItem
        {
            get
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Adds refreshing of the Search property after the base refresh.
    /// </summary>
    public class OMRSearchAnnotationCollectionDesigner : OMRSearchAnnotationCollectionDesignerBase
    {
        //methods
        protected override void RefreshPropertyViewer()
        {
            // The Search property is refreshed before the base refresh runs.
            BPManager.Instance.PropertyViewer.RefreshValues("Search");
            base.RefreshPropertyViewer();
        }

        /// <summary>
        /// Called after an annotation has been removed from the collection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="removedAnnotation"></param>
        protected override void OnAnnotationRemoved(object sender, Annotation removedAnnotation)
        {
            //don't call base, this will add the annotation back to the collection
        }
    }
}
