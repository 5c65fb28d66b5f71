/*
 * Attribute for properties that records, through its constructor, one flag saying whether the
 * property starts out visible, fixed thereafter.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Obnevio.Metadata.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultVisibleAttribute : Attribute
    {
        public bool VisibleByDefault { get; private set; }

        [DebuggerStepThrough]
        public DefaultVisibleAttribute(bool visible)
        {
            this.VisibleByDefault = visible;
        }
    }
}
