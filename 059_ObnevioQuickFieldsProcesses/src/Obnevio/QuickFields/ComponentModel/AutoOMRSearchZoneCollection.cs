/*
 * Ties the OMR search zone collection to OMRSearchAnnotationCollectionDesigner instead of its
 * base's designer. That designer refreshes the "Search" values in the property viewer and does not
 * put removed annotations back. The collection itself only passes construction to its base.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics.CodeAnalysis;
using Obnevio.ComponentModel;
using Obnevio.Windows.Forms;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.ComponentModel
{
    [System.ComponentModel.Designer(typeof(OMRSearchAnnotationCollectionDesigner), typeof(AnnotationCollectionDesigner))]
    public class AutoOMRSearchZoneCollection : AutoOMRSearchZoneCollectionBase
    {
        public AutoOMRSearchZoneCollection(object owner, ZonePropertiesTemplate template) : base(owner, template)
        {
        }
    }
}
