/*
 * Describes the sample images of a document class. It builds a summary with a heading followed by
 * one line per sample image, in ascending SampleImageNumber order, and creates the editor control.
 * It also acts as the comparer used for that sort.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.UI.Properties;
using System;
using System.Collections.Generic;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    class SampleImagesOption2 : DocumentClassOption, IComparer<SampleImage>
    {
        #region Public Constructors
        public SampleImagesOption2():base()
        {
            DisplayName = Properties.Resources.SampleImages_DisplayName;
            Instructions = Properties.Resources.SampleImagesInstructions;
            SetImage(Resources.SampleImages);
        }
        #endregion Public Constructors

        #region Public Methods

        public override string[] GetSummary(QF8DocumentClass docClass, out bool[] wrapText)
        {
            List<string> list = new List<string>();
            List<bool> wrapList = new List<bool>();

            list.Add(Resources.DocClassSummary_SampleImages);
            wrapList.Add(true);
            // A class with no sample images gets a single "None" line under the heading.
            if (docClass.SampleImages.Count == 0)
            {
                list.Add(Resources.None);
                wrapList.Add(false);
            }
            else
            {
                List<SampleImage> images = new List<SampleImage>();
                // The images are copied into a new list before sorting, so the class's own
                // collection keeps its order.
                images.AddRange(docClass.SampleImages);
                images.Sort(this);

                foreach (SampleImage image in images)
                {
                    // The line format depends on the image's content. HasText with HasImage uses
                    // the page-with-text format, and HasText alone uses the only-text format.
                    // Without text, the plain page format is used whether or not HasImage is set.
                    if (image.HasText)
                    {
                        if (image.HasImage)
                        {
                            list.Add(String.Format(Resources.DocClassSummary_SampleImagePageWithText, image.SampleImageNumber, image.Name));
                        }
                        else
                        {
                            list.Add(String.Format(Resources.DocClassSummary_SampleImagePageWithOnlyText, image.SampleImageNumber, image.Name));
                        }
                    }
                    else
                    {
                        list.Add(String.Format(Resources.DocClassSummary_SampleImagePage, image.SampleImageNumber, image.Name));
                    }
                    // Each image line is marked not to wrap; only the heading wraps.
                    wrapList.Add(false);
                }
            }
            wrapText = wrapList.ToArray();
            return list.ToArray();
        }

        public override IDocumentClassOptionControl CreateControl(QF8DocumentClass docClass)
        {
            return new SampleImagesOptionControl2();
        }

        #endregion Public Methods

        int IComparer<SampleImage>.Compare(SampleImage first, SampleImage second)
        {
            // Nulls sort first. When both arguments are null, the first check returns -1.
            if (first == null) return -1;
            if (second == null) return 1;

            // Orders images by number, so numbers 3 and 1 compare as positive and image 1 is
            // listed before image 3.
            return first.SampleImageNumber.CompareTo(second.SampleImageNumber);
        }
    }
}
