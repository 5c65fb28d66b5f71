using System;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Attribute to determine if an item should be given a special window for how-to information.
    /// </summary>
    public class HowToAttribute : Attribute
    {
        /// <summary>
        /// A single shared instance is returned by Default.
        /// </summary>
        private static HowToAttribute defaultAttribute = new HowToAttribute();

        /// <summary>
        /// Gets a default HowToAttribute.
        /// </summary>
        public static HowToAttribute Default
        {
            get
            {
                return HowToAttribute.defaultAttribute;
            }
        }
    }
}
