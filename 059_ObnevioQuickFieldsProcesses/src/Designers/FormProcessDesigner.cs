using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Processes.Proxies;
using System.Linq;
using BP = Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.Processes.Designers
{
    /// <summary>
    /// An <see cref="BPMasterFormContainerItemDesigner"/> for derivied from <see cref="FormProcessProxyBase">FormProcessProxies</see>.
    /// </summary>
    public class FormProcessDesigner : BPMasterFormContainerItemDesigner
    {
        /// <summary>
        /// Gets this designer's proxy as an <see cref="IZoneItem"/>.
        /// </summary>
        /// <returns>This designer's proxy as an <see cref="IZoneItem"/></returns>
        protected virtual IZoneItem ZoneItem
        {
            // Returns null when the item does not implement IZoneItem.
            get { return this.Item as IZoneItem; }
        }

        /// <summary>
        /// Called when the designer is initialized.
        /// </summary>
        /// <param name="value">The <see cref="ISessionItem" /> to initialize</param>
        protected override void OnInitialize(ISessionItem value)
        {
            base.OnInitialize(value);
        }

        /// <summary>
        /// Called when the designer is updated during interactive processing.
        /// </summary>
        /// <param name="options">The <see cref="UpdateItemOptions" /> that specify how the item was updated</param>
        protected override void OnUpdate(UpdateItemOptions options)
        {
            if (this.Item is IZoneItem)
            {
                // A changed alignment redraws the feature points so the view matches the new
                // setting.
                if (options.ChangedProperty == "Alignment")
                    this.ViewFeaturePointZones();
            }

            base.OnUpdate(options);
        }

        protected override void ViewProcessZones(IZoneItem zonedItem)
        {
            base.ViewProcessZones(zonedItem);
            // Feature points are drawn after the base zones so both appear together.
            this.ViewFeaturePointZones();
        }

        /// <summary>
        /// Renders the FeaturePointZones if those are supported
        /// </summary>
        private void ViewFeaturePointZones()
        {
            // Does nothing for items that are not form proxies or do not support feature points.
            if (this.Item is FormProcessProxyBase formProxy && formProxy.SupportsFeaturePoints)
            {
                //add the lines to show
                BPManager.Instance.AnnotationManager.SetAnnotationCollection(formProxy.FeaturePointZones, false, this);
            }
        }

        /// <summary>
        /// Gets or sets the property currently selected in the designer.
        /// </summary>
        /// <value>The name of the currently selected property.</value>
        public override string SelectedProperty
        {
            get => base.SelectedProperty;
            set
            {
                // The base selection is stored first. The master form is then shown only if the
                // container holds at least one form, and only its first form is shown.
                base.SelectedProperty = value;
                if (ShowMasterFormOnPropertySelection(value) && this.FormContainer != null && this.FormContainer.Count > 0)
                    this.ViewItem(this.FormContainer[0]);
            }
        }

        /// <summary>
        /// Determines whether the master form should be auto-shown when specific properties are selected. Can be overriden in derived classes.
        /// <p/>
        /// The default implementation handles displaying valid zones after the 'Zones' property was selected
        /// </summary>
        /// <param name="propertyName">The name of the new selected property</param>
        /// <returns>True, if the master form should be automatically shown, otherwise false.</returns>
        protected virtual bool ShowMasterFormOnPropertySelection(string propertyName)
        {
            // The comparison is exact and case-sensitive, so only "Zones" matches. Null or any
            // other name returns false.
            if (string.Compare(propertyName, "Zones") == 0)
                return true;
            return false;
        }
    }
}
