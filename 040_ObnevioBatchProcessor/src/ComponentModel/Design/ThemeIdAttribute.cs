using System;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>How the child processes of a composite process are shown in the designer.</summary>
    public enum ChildProcessDisplayMode
    {
        Inline,
        Tabbed
    }

    /// <summary>
    /// Names the designer and display mode a theme is for; the designer keeps one instance of the
    /// theme per id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ThemeIdAttribute : Attribute
    {
        public ThemeIdAttribute(Type designerType, ChildProcessDisplayMode displayMode)
        {
            DesignerType = designerType;
            DisplayMode = displayMode;
        }

        public Type DesignerType { get; }

        public ChildProcessDisplayMode DisplayMode { get; }
    }
}
