using System;

namespace Obnevio.BatchProcessor.ComponentModel.Annotations
{
    /// <summary>
    /// Specifies the state of the annotation, as applies to the Annotation Designer.
    /// </summary>
    [Flags]
    public enum AnnotationDesignState
    {
        /// <summary>
        /// No design state set.
        /// </summary>
        None = 0,

        /// <summary>
        /// Modified
        /// </summary>
        Modified = 1,

        /// <summary>
        /// Read only
        /// </summary>
        ReadOnly = 2,

        /// <summary>
        /// Annotations are visible
        /// </summary>
        Visible = 4,

        /// <summary>
        /// Annotation is selected
        /// </summary>
        Selected = 8,

        /// <summary>
        /// See thru
        /// </summary>
        SeeThru = 16,

        /// <summary>
        /// An annotation can be selected or highlighted
        /// </summary>
        CanBeSelected = 256,

        /// <summary>
        /// Do not draw text annotation
        /// </summary>
        DoNotDrawText = 512,

        /// <summary>
        /// Default
        /// </summary>
        Default = Visible
    }
}
