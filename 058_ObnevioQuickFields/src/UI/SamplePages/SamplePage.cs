using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.UI.SamplePages
{
    /// <summary>
    /// One page of a document class's sample images as the pages control lists it: the sample image
    /// it shows, whose number is its page number.
    /// </summary>
    public class SamplePage
    {
        private readonly SampleImage image;

        public SamplePage(SampleImage image)
        {
            this.image = image;
        }

        public SampleImage Image
        {
            get { return image; }
        }
    }
}
