using System;
using System.Drawing;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Outlook Bar Image for the Before Process Item
    /// </summary>
    [AttributeUsage( AttributeTargets.Class )]
    public class BeforeProcessImageAttribute : ImageAttribute
    {
        /// <summary/>
        public BeforeProcessImageAttribute( string resourceId )
            : base( resourceId )
        {
        }
    }

    /// <summary>
    /// Outlook Bar Image for the After Process Item
    /// </summary>
    [AttributeUsage( AttributeTargets.Class )]
    public class AfterProcessImageAttribute : ImageAttribute
    {
        /// <summary/>
        public AfterProcessImageAttribute( string resourceId )
            : base( resourceId )
        {
        }
    }
}
