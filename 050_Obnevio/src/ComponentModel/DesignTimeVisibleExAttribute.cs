/*
 * An attribute usable on any target that carries one visibility flag, set once by the constructor
 * and read through Visible.
 */
using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Summary description for DesignTimeVisibleExAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DesignTimeVisibleExAttribute : Attribute
    {
        private bool visible;

        public DesignTimeVisibleExAttribute(bool visible)
        {
            this.visible = visible;
        }

        public bool Visible
        {
            get { return (visible); }
        }
    }
}
