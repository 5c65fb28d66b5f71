/*
 * Designer for session items that hold master forms: it exposes the item's master form settings,
 * creates and displays master forms, and keeps forms distinct when an item is copied. OnInitialize
 * must run before the settings properties or CreateDefaultForm are used, because they all read the
 * per-instance attribute copy that InitializeFromAttributes returns. Display requests pass through
 * ShowMasterForm to OnShowMasterForm, which falls back to OnShowSampleImage when there is no form.
 * Both drive the shared image viewer and item viewer through BPManager.Instance, each only when
 * that viewer is present. Master forms are also offered to the sample image list through
 * GetSampleImages.
 */
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// The designed Item must implement IMasterFormContainer, since FormContainer,
    /// FormContainerItem and SelectedMasterForm cast it without a check.
    /// </summary>
    public class BPMasterFormContainerItemDesigner : ProcessDesigner, IMasterFormContainerDesigner
    {
        #region Data
        /// <summary>
        /// Per-designer copy of the item type's MasterFormDesignerAttribute, null until
        /// OnInitialize; the setters below change only this copy, never the cached one.
        /// </summary>
        private MasterFormDesignerAttribute instanceDesigner;
        #endregion

        #region Constructors
        public BPMasterFormContainerItemDesigner()
        {
        }
        #endregion

        #region Implementation of IMasterFormContainerDesigner
        /// <summary>
        /// Each of these interface properties forwards to instanceDesigner, so a setter affects
        /// only this designer's settings; DefaultId reads and writes DefaultUserId.
        /// </summary>
        public string DefaultImportExtension
        {
            get { return instanceDesigner.DefaultImportExtension; }
            set { instanceDesigner.DefaultImportExtension = value; }
        }

        public string ImportTitle
        {
            get { return instanceDesigner.ImportTitle; }
            set { instanceDesigner.ImportTitle = value; }
        }

        public string ImportFilter
        {
            get { return instanceDesigner.ImportFilter; }
            set { instanceDesigner.ImportFilter = value; }
        }

        public string DefaultId
        {
            get { return instanceDesigner.DefaultUserId; }
            set { instanceDesigner.DefaultUserId = value; }
        }

        public Type DefaultMasterFormType
        {
            get { return instanceDesigner.DefaultMasterFormType; }
        }

        public int MaxMasterForms
        {
            get { return instanceDesigner.MaxMasterForms; }
        }

        public bool MasterFormRequired
        {
            get { return instanceDesigner.MasterFormRequired; }
        }

        public bool UserCanEditUserId
        {
            get { return instanceDesigner.UserCanEditUserId; }
        }

        /// <summary>
        /// Maps the container's selection index to a form: index -1 means nothing is selected and
        /// yields null, and the setter selects by the position IndexOf reports for the given form.
        /// </summary>
        public MasterForm SelectedMasterForm
        {
            get
            {
                if (FormContainer.SelectedIndex == -1)
                    return null;

                return FormContainer[FormContainer.SelectedIndex];
            }
            set
            {
                FormContainer.SelectedIndex = FormContainer.IndexOf(value);
            }
        }

        public string SampleImageText
        {
            get { return Resources.SampleImage; }
        }
        #endregion

        #region Protected Properties
        protected MasterFormContainer FormContainer
        {
            get { return ((IMasterFormContainer)Item).MasterForms; }
        }

        protected IMasterFormContainer FormContainerItem
        {
            get { return (IMasterFormContainer)Item; }
        }

        /// <summary>
        /// Derived designers can return false to keep master forms out of GetSampleImages.
        /// </summary>
        protected virtual bool IncludeMasterFormsAsSampleImages
        {
            get { return true; }
        }
        #endregion

        #region Public and Protected methods
        /// <summary>
        /// If the default master form is an image file, the image is assigned to the
        /// the new master form.  Otherwise the new master form has no image.
        /// </summary>
        public virtual MasterForm CreateDefaultForm(bool setProperties)
        {
            // The form type comes from the attribute, or from
            // MasterFormManager.DefaultMasterFormType when the item type has none; Activator needs
            // a public parameterless constructor on that type.
            MasterForm newForm = (MasterForm)Activator.CreateInstance(instanceDesigner.DefaultMasterFormType);
            if (setProperties)
            {
                // An Id already set by the form's constructor is kept; only an empty one gets the
                // next manager-issued Id.
                if (String.IsNullOrEmpty(newForm.Id))
                    newForm.Id = MasterFormManager.NextMasterFormId;
                newForm.UserId = instanceDesigner.DefaultUserId;

                // The image source is picked in order: the current item designer's sample image
                // when its file exists on disk, otherwise the manager's default master form file
                // when it exists, otherwise no image is set.
                if (BPManager.Instance.CurrentItemDesigner != null &&
                    BPManager.Instance.CurrentItemDesigner.CurrentSampleImage != null &&
                    System.IO.File.Exists(BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.ImageFile))
                {

                    newForm.SetMasterImage(BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.ImageFile);
                }
                else if (System.IO.File.Exists(MasterFormManager.DefaultMasterFormFile))
                {
                    newForm.SetMasterImage(MasterFormManager.DefaultMasterFormFile);
                }
            }

            return newForm;
        }

        /// <summary>
        /// A null form shows the sample image instead.
        /// </summary>
        public void ShowMasterForm(MasterForm form)
        {
            if (form == null)
                OnShowSampleImage();
            else
                OnShowMasterForm(form);
        }

        /// <summary>
        /// Looks the form up by Id, shows it and returns it; an empty Id shows the sample image and
        /// returns null.
        /// </summary>
        public MasterForm ShowMasterForm(string formId)
        {
            if (String.IsNullOrEmpty(formId))
            {
                OnShowSampleImage();
            }
            else
            {
                MasterForm form = FormContainer[formId];
                OnShowMasterForm(form);
                return form;
            }

            return null;
        }

        protected virtual void OnShowSampleImage()
        {
            // Show document's sample image if possible
            ISessionItem item = Item;
            // Climbs from this item, itself included, to the nearest PreProcessing or
            // DocumentClass; only that first match is tried, so a PreProcessing without a sample
            // image does not fall through to a DocumentClass higher up and the viewers are cleared
            // instead.
            while (item != null && item.ItemType != SessionItemType.PreProcessing && item.ItemType != SessionItemType.DocumentClass)
                item = item.Parent;

            if (item != null)
            {
                if (item.ItemType == SessionItemType.PreProcessing)
                {
                    PreProcessing preProcessing = item as PreProcessing;
                    if (preProcessing != null && preProcessing.SampleImage != null)
                    {
                        if (BPManager.Instance.ImageViewer != null)
                            BPManager.Instance.ImageViewer.CurrentImageFile = preProcessing.SampleImage.ImageFile;

                        if (BPManager.Instance.ItemViewer != null)
                            BPManager.Instance.ItemViewer.ViewItem(preProcessing.SampleImage, CreateSampleImageViewerOptions(preProcessing.SampleImage));
                        return;
                    }
                }
                else if (item.ItemType == SessionItemType.DocumentClass)
                {
                    DocumentClass docClass = item as DocumentClass;
                    if (docClass != null && docClass.SampleImages.DefaultSampleImage != null)
                    {

                        if (BPManager.Instance.ImageViewer != null)
                            BPManager.Instance.ImageViewer.CurrentImageFile = docClass.SampleImages.DefaultSampleImage.ImageFile;

                        if (BPManager.Instance.ItemViewer != null)
                            BPManager.Instance.ItemViewer.ViewItem(docClass.SampleImages.DefaultSampleImage, CreateSampleImageViewerOptions(docClass.SampleImages.DefaultSampleImage));
                        return;
                    }
                }
            }

            // show nothing
            if (BPManager.Instance.ImageViewer != null)
                BPManager.Instance.ImageViewer.CurrentImageFile = String.Empty;

            if (BPManager.Instance.ItemViewer != null)
                BPManager.Instance.ItemViewer.Clear();
        }

        /// <summary>
        /// Both option factories return the base viewer options; derived designers override them to
        /// tailor the view for a master form or a sample image.
        /// </summary>
        protected virtual Obnevio.UI.Viewer.ViewerOptions CreateMasterFormViewerOptions(MasterForm form)
        {
            return base.CreateViewerOptions();
        }

        protected virtual Obnevio.UI.Viewer.ViewerOptions CreateSampleImageViewerOptions(Obnevio.BatchProcessor.ComponentModel.SampleImage sampleImage)
        {
            return base.CreateViewerOptions();
        }

        /// <summary>
        /// Shows the form's file in the image viewer and the form itself in the item viewer, each
        /// only if that viewer exists.
        /// </summary>
        protected virtual void OnShowMasterForm(MasterForm form)
        {
            if (form == null)
            {
                OnShowSampleImage();
                return;
            }

            if (BPManager.Instance.ImageViewer != null)
                BPManager.Instance.ImageViewer.CurrentImageFile = form.Filename;

            if (BPManager.Instance.ItemViewer != null)
            {
                Obnevio.UI.Viewer.ViewerOptions options = CreateMasterFormViewerOptions(form);
                BPManager.Instance.ItemViewer.ViewItem(form, options);
            }
        }
        #endregion

        protected override void OnInitialize(ISessionItem value)
        {
            // instanceDesigner is assigned before base initialization runs, so it is already in
            // place during that call.
            instanceDesigner = InitializeFromAttributes(value);
            base.OnInitialize(value);
        }

        #region Copy methods
        public override bool ProcessPastedItem(ISessionItem originalItem, ref ISessionItem newItem, ISessionItem targetItem, int index, bool fromCopy, bool fromDrag, ref bool hasChanged)
        {
            bool success = base.ProcessPastedItem(originalItem, ref newItem, targetItem, index, fromCopy, fromDrag, ref hasChanged);

            // Master forms are reissued only for copies after a successful base paste; a paste
            // with fromCopy false leaves them untouched here.
            if (success && fromCopy)
            {
                // Copy any master forms
                IMasterFormContainer sourceContainer = originalItem as IMasterFormContainer;
                IMasterFormContainer destinationContainer = newItem as IMasterFormContainer;
                if (sourceContainer != null && destinationContainer != null)
                {
                    CopyMasterForms(sourceContainer, destinationContainer);
                }
            }

            return success;
        }

        /// <summary>
        /// This method is not called for cut/paste operations.
        /// </summary>
        protected virtual void CopyMasterForms(IMasterFormContainer sourceContainer, IMasterFormContainer destinationContainer)
        {
            // Reset master forms to unique files
            foreach (MasterForm form in destinationContainer.MasterForms)
            {
                // Each form in the new container gets a fresh Id and a copy of its master form
                // file, so the pasted forms do not reuse the originals' Ids.
                form.Id = MasterFormManager.NextMasterFormId;
                form.CopyMasterFormToUniqueFile();
            }
        }
        #endregion

        #region Sample Image Methods
        /// <summary>
        /// Appends one entry per master form to the base list under the master forms category,
        /// positioned by the form's container index; entries whose DisplayText comes out empty are
        /// dropped and the rest are marked valid.
        /// </summary>
        protected override List<SampleImageInfo> GetSampleImages()
        {
            List<SampleImageInfo> list = base.GetSampleImages();
            if (IncludeMasterFormsAsSampleImages)
            {
                MasterFormContainer formContainer = FormContainer;
                foreach (MasterForm form in formContainer)
                {
                    SampleImageInfo info = new SampleImageInfo(form, form.Name, SampleImageInfo.MasterFormsCategory, formContainer.IndexOf(form), 1);
                    if (!String.IsNullOrEmpty(info.DisplayText))
                    {
                        info.IsValid = true;
                        list.Add(info);
                    }
                }
            }

            return list;
        }
        #endregion

        /// <summary>
        /// Shared by all designers and keyed by the item's runtime type, so the reflection lookup
        /// happens once per type.
        /// </summary>
        private static Dictionary<Type, MasterFormDesignerAttribute> attributeCache = new Dictionary<Type, MasterFormDesignerAttribute>();
        /// <summary>
        /// Returns a fresh copy of the cached attribute on every call, whether the cache was hit or
        /// filled just now.
        /// </summary>
        private MasterFormDesignerAttribute InitializeFromAttributes(ISessionItem value)
        {
            // Look for custom designer attributes
            Type itemType = value.GetType();
            MasterFormDesignerAttribute designerAttribute = null;
            if (!attributeCache.TryGetValue(itemType, out designerAttribute))
            {
                // Inherited attributes count; when several are found only the first is used.
                object[] designerAttributes = itemType.GetCustomAttributes(typeof(MasterFormDesignerAttribute), true);
                if (designerAttributes.Length > 0)
                {
                    designerAttribute = new MasterFormDesignerAttribute((MasterFormDesignerAttribute)designerAttributes[0]);
                }
                else
                {
                    // Types without the attribute get one built around the manager's default
                    // master form type.
                    designerAttribute = new MasterFormDesignerAttribute(MasterFormManager.DefaultMasterFormType);
                }

                // Store in cache - each caller gets a copy so that it can maintain its own instance for IMasterFormContainerDesigner properties
                attributeCache[itemType] = designerAttribute;
                return new MasterFormDesignerAttribute(designerAttribute);
            }
            else
            {
                return new MasterFormDesignerAttribute(designerAttribute);
            }
        }
    }
}
