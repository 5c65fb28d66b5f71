/*
 * Feeds the designed item into the viewer's panels and keeps related UI state in step. For each
 * panel, InitializePanel sends image content to image panels and text content to text panels, then
 * calls the base implementation. Showing an image builds display options and then updates the
 * status bar details from the image panel remembered in a field. Once all panels are set up, a
 * page's annotations are loaded, and stamp annotations get their image bytes from the document
 * class's repository through StampDataCallback. A text-only page can also have its text pane made
 * visible.
 */
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.Runtime;
using System.ComponentModel.Design;
using Obnevio.UI.Viewer;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Provides an integration layer between <see cref="IImageViewerEx"/> and BatchProcessor.
    /// </summary>
    public class BPViewItemDesigner : ViewItemDesigner
    {
        /// <summary>
        /// Set in InitializePanel before the image is viewed, so that OnAfterViewItemImage can read
        /// the image details. While no image panel has been initialized it stays null, and the
        /// status bar is left untouched.
        /// </summary>
        private IImageViewerEx currentImagePanel;
        private ITextViewer currentTextPanel;


        /// <summary>
        /// Constructs a new <see cref="BPViewItemDesigner"/>.
        /// </summary>
        /// <param name="item"></param>
        public BPViewItemDesigner(object item) : base(item)
        {
        }

        /// <summary>
        /// Initializes a viewer panel.
        /// </summary>
        /// <param name="panel">The panel to initialize.</param>
        /// <param name="options">The options used to initialize the panel.</param>
        protected override void InitializePanel(ViewerPanel panel, ViewerOptions options)
        {
            // The two checks are independent, so one panel that implements both interfaces
            // receives image content and then text content.
            IImageViewerEx imagePanel = panel as IImageViewerEx;
            if (imagePanel != null)
            {
                // This must be assigned before OnViewItemImage runs, because OnViewItemImage ends
                // by calling OnAfterViewItemImage, which reads this field.
                currentImagePanel = imagePanel;
                OnViewItemImage(imagePanel, options);
            }

            ITextViewer textPanel = panel as ITextViewer;
            if (textPanel != null)
            {
                currentTextPanel = textPanel;
                OnViewItemText(textPanel, options);
            }

            // The base initialization runs only after the item-specific image and text content has
            // been sent.
            base.InitializePanel(panel, options);
        }

        /// <summary>
        /// Views the item's image.
        /// </summary>
        /// <param name="imagePanel"></param>
        /// <param name="options"></param>
        protected virtual void OnViewItemImage(IImageViewerEx imagePanel, ViewerOptions options)
        {
            // An item that is not an image is shown as an empty file name, which clears the image
            // panel.
            IImageItem image = this.Item as IImageItem;
            if (image != null)
            {
                // The options are first chosen or created, and then only their missing Item and
                // ItemDesigner are filled in.
                ImageViewerDisplayOptions imageOptions = CreateImageViewerDisplayOptions(image, options);
                InitializeImageDisplayOptions(imageOptions, image, options);
                // A page always passes its text and location files. A sample image passes them
                // only when its TextFile is non-empty, and any other image item passes the image
                // file alone.
                Page page = this.Item as Page;
                if (page == null)
                {
                    SampleImage sample = this.Item as SampleImage;
                    if (sample != null && !String.IsNullOrEmpty(sample.TextFile))
                    {
                        imagePanel.ViewImage(image.FileName, sample.TextFile, sample.LocFile, imageOptions);
                    }
                    else
                    {
                        imagePanel.ViewImage(image.FileName, imageOptions);
                    }
                }
                else
                {
                    imagePanel.ViewImage(image.FileName, page.TextFile, page.LocationFile, imageOptions);
                }
            }
            else
            {
                imagePanel.ViewImage(String.Empty);
            }

            // This runs on every branch, including the empty view, so the status bar is refreshed
            // even when nothing was shown.
            OnAfterViewItemImage();
        }

        /// <summary>
        /// Called after the item's image has been viewed.
        /// </summary>
        protected virtual void OnAfterViewItemImage()
        {
            ISampleImage sampleImage = this.Item as ISampleImage;

            if (sampleImage != null)
            {
                OnViewedSampleImage(sampleImage);
            }

            if (currentImagePanel != null)
            {
                ImageDetails details = currentImagePanel.GetImageDetails();

                // When the panel reports ImageDetails.Empty, the status bar details are cleared
                // instead of being formatted.
                if (details != ImageDetails.Empty)
                {
                    if (sampleImage != null)
                    {
                        // Trailing asterisks are stripped for the title, so "Invoice*" and
                        // "Invoice**" both become "Invoice". A name with no trailing asterisk is
                        // used unchanged.
                        string title = sampleImage.Name.EndsWith("*") ? sampleImage.Name.TrimEnd('*') : sampleImage.Name;

                        BPManager.Instance.StatusBar.Details = details.ToSizeString(title);
                    }
                    else if (this.Item is Page)
                    {
                        // A page gets an empty title, while any other item uses the overload that
                        // takes no title.
                        BPManager.Instance.StatusBar.Details = details.ToSizeString(String.Empty);
                    }
                    else
                    {
                        BPManager.Instance.StatusBar.Details = details.ToSizeString();
                    }
                }
                else
                {
                    BPManager.Instance.StatusBar.Details = String.Empty;
                }
            }
        }

        /// <summary>
        /// Called when a sample image has been viewed.
        /// </summary>
        /// <param name="sampleImage">The sample image that was viewed.</param>
        protected virtual void OnViewedSampleImage(ISampleImage sampleImage)
        {
            // StampDataCallback later reads this through CurrentSampleImage when it looks for a
            // fallback document class.
            BPManager.Instance.CurrentItemDesigner.CurrentSampleImage = sampleImage;
        }

        /// <summary>
        /// Views the item's text.
        /// </summary>
        /// <param name="textPanel"></param>
        /// <param name="options"></param>
        protected virtual void OnViewItemText(ITextViewer textPanel, ViewerOptions options)
        {
            Page page = this.Item as Page;
            if (page != null)
            {
                // A page's text is editable unless the options mark a test. Every other item's
                // text is read-only.
                textPanel.IsReadOnly = options.IsTest;
                textPanel.CurrentTextFile = page.TextFile;
            }
            else
            {
                textPanel.IsReadOnly = true;

                SampleImage sample = this.Item as SampleImage;
                if (sample != null && !String.IsNullOrEmpty(sample.TextFile))
                {
                    textPanel.CurrentTextFile = sample.TextFile;
                }
                else
                {
                    // An empty file name clears the text panel when there is no sample text to
                    // show.
                    textPanel.CurrentTextFile = String.Empty;
                }
            }
        }

        /// <summary>
        /// Creates an <see cref="ImageViewerDisplayOptions"/> based on the provided <see cref="ViewerOptions"/>.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="viewerOptions"></param>
        /// <returns></returns>
        protected virtual ImageViewerDisplayOptions CreateImageViewerDisplayOptions(IImageItem item, ViewerOptions viewerOptions)
        {
            // Options are chosen in order: a non-null BPViewerOptions.ImageOptions first, then
            // options built from the first available panel in ViewerPanels that implements
            // IImageViewerEx, and otherwise default options.
            BPViewerOptions bpOptions = viewerOptions as BPViewerOptions;
            ImageViewerDisplayOptions imageOptions = null;
            if (bpOptions != null)
            {
                imageOptions = bpOptions.ImageOptions;
            }

            if (imageOptions == null)
            {
                // The order of ViewerPanels decides which image panel the options are built from
                // when more than one is available.
                foreach (ViewerPanel panel in viewerOptions.ViewerPanels)
                {
                    if (panel.IsAvailable)
                    {
                        IImageViewerEx imagePanel = panel as IImageViewerEx;
                        if (imagePanel != null)
                        {
                            return new ImageViewerDisplayOptions(imagePanel);
                        }
                    }
                }
                return new ImageViewerDisplayOptions();
            }

            return imageOptions;
        }

        /// <summary>
        /// Initializes the provided <see cref="ImageViewerDisplayOptions"/> if it is missing any information.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="item"></param>
        /// <param name="viewerOptions"></param>
        protected virtual void InitializeImageDisplayOptions(ImageViewerDisplayOptions options, IImageItem item, ViewerOptions viewerOptions)
        {
            // Only values that are still null are filled in, so an Item or ItemDesigner already
            // set by the caller is kept.
            if (options.Item == null)
            {
                options.Item = item;
            }

            if (options.ItemDesigner == null)
            {
                // The manager's existing designer is reused when the item is the current one
                // (reference comparison). Otherwise a new designer is created for the item.
                if(item == BPManager.Instance.CurrentItem)
                {
                    options.ItemDesigner = BPManager.Instance.CurrentItemDesigner;
                }
                else
                {
                    options.ItemDesigner = BPItemDesigner.CreateItemDesigner(item);
                }
            }
        }

        /// <summary>
        /// Called to stamp data.
        /// </summary>
        /// <param name="callbackData"></param>
        /// <param name="annotation"></param>
        protected virtual void StampDataCallback(object callbackData, StampAnnotation annotation)
        {
            // callbackData is the page that OnAfterPanelsInitialized passes to the
            // AnnotationSerializer. If it is not an ISessionItem, the annotation is left
            // unchanged.
            ISessionItem item = callbackData as ISessionItem;
            if (item != null)
            {
                // When the item has no document class, the current item designer's item is used
                // instead, but only if the sample image being edited is convertible.
                ISupportConnections connecion = BPManager.Instance.FindDocumentClass(item) as ISupportConnections;
                
                //the item belongs to a selected process list item and doesn't have an associated document class
                //try to get the document class from the SampleImage being edited 
                if(connecion == null && BPManager.Instance.CurrentItemDesigner != null && BPManager.Instance.CurrentItemDesigner.CurrentSampleImage != null && BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.IsConvertible)
                {
                    connecion = BPManager.Instance.FindDocumentClass(BPManager.Instance.CurrentItemDesigner.Item) as ISupportConnections;
                }

                if (connecion != null && connecion.Repository != null)
                {
                    // Stamp bytes are fetched only when the repository supports public stamps and
                    // the annotation carries CommonStampData. They are requested by that data's id
                    // and name.
                    if (connecion.Repository.SupportsPublicStamps)
                    {
                        if (annotation.CommonStampData != null)
                        {
                            StampProperties stampProp = new StampProperties(annotation.CommonStampData.Id, annotation.CommonStampData.Name);
                            stampProp = connecion.Repository.RequestLongTermStamp(stampProp, true);
                            // When the request returns null, the annotation keeps its existing
                            // Data. Null image bytes give a DataLength of 0.
                            if (stampProp != null)
                            {
                                annotation.Data = stampProp.ImageBytes;
                                annotation.DataLength = stampProp.ImageBytes == null ? 0 : stampProp.ImageBytes.Length;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Performs configuration after the viewer panels have been initialized.
        /// </summary>
        /// <remarks>
        /// These functions are called after <see cref="OnAfterViewItemImage"/> since that is where
        /// some configuration is performed.
        /// </remarks>
        /// <param name="serviceProvider">Service bridge for <see cref="ViewerControl"/>.</param>
        /// <param name="options">Viewer options.</param>
        protected override void OnAfterPanelsInitialized(IServiceProvider serviceProvider, ViewerOptions options)
        {
            //load annotations
            Page page = this.Item as Page;
            // Annotations are loaded only for a page that names an annotation file.
            if (page != null && !String.IsNullOrEmpty(page.AnnotationFile) )
            {
                // The viewer service may be missing, so annotations are loaded only
                // when an annotation viewer is registered.
                IAnnotationViewer viewer = (IAnnotationViewer)GetService(typeof(IAnnotationViewer));

                if (viewer != null)
                {
                    // The serializer invokes StampDataCallback with the page as callback data when
                    // it reads stamp annotations.
                    AnnotationSerializer annoSer = new AnnotationSerializer(page.AnnotationFile, new AnnotationSerializer.StampAnnotationImageDataCallback(StampDataCallback), page);

                    // The loaded annotations are wrapped in a page-bound BPAnnotationCollection
                    // before being handed to the viewer.
                    BPAnnotationCollection annotationCollection = new BPAnnotationCollection(page);
                    annotationCollection.AddRange(annoSer.Annotations);

                    viewer.SetAnnotationCollection(annotationCollection, true);
                }
            }


			// A text-only page is one with no image file but a text file. For such a page, the
			// setting (which defaults to true) and at least two panels let the "Text" pane be
			// shown. The first two panel names are checked in order, so when both are "Text" only
			// Panel1Visible is set.
			if (page != null && String.IsNullOrEmpty(page.ImageFile) && !String.IsNullOrEmpty(page.TextFile) && BaseProject.Settings.ApplicationOptions.GetSetting("ViewTextPaneOnTextOnlyPages", true) && options.Panels.Length >= 2)
			{
				if (options.Panels[0] == "Text")
				{
					options.Panel1Visible = true;
				}
				else if (options.Panels[1] == "Text")
				{
					options.Panel2Visible = true;
				}
			}

			// The base call runs after the annotations and the panel visibility flags have been
			// applied.
			base.OnAfterPanelsInitialized(serviceProvider, options);
        }
    }
}
