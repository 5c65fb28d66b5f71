using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Contains information about a sample image.
    /// </summary>
    public class SampleImageInfo
    {
        /// <summary>
        /// These three defaults are read from resources once per process; the static setters below
        /// change them for every later instance.
        /// </summary>
        private static string defaultCategory = Obnevio.BatchProcessor.Resources.SampleImages_DefaultCategory;
        private static string masterCategory = Obnevio.BatchProcessor.Resources.SampleImages_MasterForms;
        private static string nullImageText = Obnevio.BatchProcessor.Resources.SampleImages_DefaultNullImageText;

        private string category = string.Empty;
        private int categoryRanking;
        private string displayText = string.Empty;
        
        private int ranking;
        private ISampleImage image;
        private bool isValidImage;


        /// <summary>
        /// Orders by category ranking, then ranking, then display text, then hash code. Nulls sort
        /// after all non-null entries.
        /// </summary>
        public class Comparer : IComparer<SampleImageInfo>
        {
            static Comparer defaultInstance;

            public static Comparer Default
            {
                get
                {
                    // Lazy creation with no lock; two threads may each build an instance, which is
                    // harmless since the comparer holds no state.
                    if (defaultInstance == null)
                    {
                        defaultInstance = new Comparer();
                    }

                    return defaultInstance;
                }
            }

            public int Compare(SampleImageInfo x, SampleImageInfo y)
            {
                if (x == null && y == null)
                    return 0;
                else if (x == null)
                    return 1;
                else if (y == null)
                    return -1;

                // First, compare by categories.

                int result = x.categoryRanking.CompareTo(y.categoryRanking);

                if (result != 0)
                {
                    return result;
                }

                // Secondly, compare by ranks.

                result = x.ranking.CompareTo(y.ranking);

                // If it is still ==, compare by display text.

                if (result == 0)
                {
                    result = string.Compare(x.displayText, y.displayText);
                }

                // Last attempt to compare is by hash code.

                if (result == 0)
                {
                    // Hash codes only break ties between distinct objects so a sorted set keeps
                    // both; two different objects can still share a hash and compare as 0.
                    result = x.GetHashCode().CompareTo(y.GetHashCode());
                }

                return result;
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="SampleImageInfo"/>.
        /// </summary>
        public SampleImageInfo()
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="SampleImageInfo"/>.
        /// </summary>
        public SampleImageInfo(ISampleImage sampleImage)
        {
            this.image = sampleImage;
            this.category = SampleImageInfo.DefaultCategory;
            this.displayText = GetDisplayText(sampleImage);

            // Ranking comes from the sample image number only when the interface instance is a
            // SampleImage; otherwise it stays 0.
            SampleImage tmpSampleImage = sampleImage as SampleImage;

            if (tmpSampleImage != null)
            {
                this.ranking = tmpSampleImage.SampleImageNumber;
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="SampleImageInfo"/>.
        /// </summary>
        public SampleImageInfo(SampleImage sampleImage)
        {
            this.image = sampleImage;
            this.category = SampleImageInfo.DefaultCategory;
            this.displayText = GetDisplayText(sampleImage);

            // A null image keeps ranking 0 and shows the no-image text.
            if (sampleImage != null)
            {
                this.ranking = sampleImage.SampleImageNumber;
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="SampleImageInfo"/>.
        /// </summary>
        public SampleImageInfo(SampleImage sampleImage, string displayText)
        {
            this.image = sampleImage;
            this.category = SampleImageInfo.DefaultCategory;
            this.displayText = displayText;
            if (sampleImage != null)
            {
                this.ranking = sampleImage.SampleImageNumber;
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="SampleImageInfo"/>.
        /// </summary>
        public SampleImageInfo(SampleImage sampleImage, string displayText, string category)
        {
            this.image = sampleImage;
            this.category = category;
            this.displayText = displayText;
            
            if (sampleImage != null)
            {
                this.ranking = sampleImage.SampleImageNumber;
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="SampleImageInfo"/>.
        /// </summary>
        public SampleImageInfo(SampleImage sampleImage, string displayText, string category, int ranking, int categoryRanking)
        {
            // These two overloads take rankings as given and do not read the sample image number,
            // so a null image is accepted.
            this.image = sampleImage;
            this.category = category;
            this.displayText = displayText;
            this.ranking = ranking;
            this.categoryRanking = categoryRanking;
        }

        /// <summary>
        /// Creates a new instance of <see cref="SampleImageInfo"/>.
        /// </summary>
        public SampleImageInfo(ISampleImage sampleImage, string displayText, string category, int ranking, int categoryRanking)
        {
            this.image = sampleImage;
            this.category = category;
            this.displayText = displayText;
            this.ranking = ranking;
            this.categoryRanking = categoryRanking;
        }

        /// <summary>
        /// Gets or sets default category of the sample image info.
        /// </summary>
        public static string DefaultCategory
        {
            [DebuggerStepThrough]
            get { return SampleImageInfo.defaultCategory; }
            [DebuggerStepThrough]
            set { SampleImageInfo.defaultCategory = value; }
        }

        /// <summary>
        /// Gets or sets the master forms category of the sample image info.
        /// </summary>
        public static string MasterFormsCategory
        {
            [DebuggerStepThrough]
            get { return SampleImageInfo.masterCategory; }
            [DebuggerStepThrough]
            set { SampleImageInfo.masterCategory = value; }
        }

        /// <summary>
        /// Gets or sets the default null image text of the sample image info.
        /// </summary>
        public static string NoImageText
        {
            [DebuggerStepThrough]
            get { return SampleImageInfo.nullImageText; }
            [DebuggerStepThrough]
            set { SampleImageInfo.nullImageText = value; }
        }

        /// <summary>
        /// Gets or sets the sample image in this sample image info.
        /// </summary>
        public ISampleImage SampleImage
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>
        /// Gets or sets if the sample image is valid.
        /// </summary>
        public bool IsValid
        {
            get { return isValidImage; }
            set { isValidImage = value; }
        }

        /// <summary>
        /// Gets or sets the display text of this sample image.
        /// </summary>
        public string DisplayText
        {
            [DebuggerStepThrough]
            get { return displayText; }
            [DebuggerStepThrough]
            set { displayText = value; }
        }

        /// <summary>
        /// Gets or sets the category of the sample image.
        /// </summary>
        public string Category
        {
            [DebuggerStepThrough]
            get { return category; }
            [DebuggerStepThrough]
            set { category = value; }
        }

        /// <summary>
        /// Gets or sets the ranking of the sample image.
        /// </summary>
        public int Ranking
        {
            [DebuggerStepThrough]
            get { return ranking; }
            [DebuggerStepThrough]
            set { ranking = value; }
        }

        
        /// <summary>
        /// Gets or sets the ranking of the category in which the sample image belongs to.
        /// </summary>
        public int CategoryRanking
        {
            [DebuggerStepThrough]
            get { return categoryRanking; }
            [DebuggerStepThrough]
            set { categoryRanking = value; }
        }

        /// <summary>
        /// Returns the display text.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // An empty display text falls back to the type name so list controls never show a
            // blank entry.
            if (string.IsNullOrEmpty(displayText))
                return base.ToString();

            return displayText;
        }

        /// <summary>
        /// Null images show the shared no-image text rather than an empty name.
        /// </summary>
        private static string GetDisplayText(ISampleImage sampleImage)
        {
            if (sampleImage == null)
            {
                return NoImageText;
            }
            else
            {
                return sampleImage.Name;
            }
        }
    }
}
