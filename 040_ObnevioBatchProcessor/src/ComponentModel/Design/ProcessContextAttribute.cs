using System;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Context information for a process
    /// </summary>
    public class ProcessContextAttribute : Attribute
    {
        /// <summary>
        /// Defaults to false, so a process whose attribute never sets ModifyImage counts as not
        /// modifying the image.
        /// </summary>
        bool modifiesImage;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessContextAttribute(){}
        
        /// <summary>
        /// Gets or sets whether the underlying process modifies the context image data or not
        /// </summary>
        public bool ModifyImage
        {
            get { return this.modifiesImage; }
            set { this.modifiesImage = value; }
        }
    }
}
