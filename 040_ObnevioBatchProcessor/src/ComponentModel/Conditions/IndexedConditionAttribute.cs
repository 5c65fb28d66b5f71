/*
 * Class attribute that ConditionEx.ToString reads to choose the indexed layout. Placing the
 * attribute without an argument marks the class as indexed, while a class without the attribute is
 * treated as not indexed.
 */
using System;
using System.Diagnostics;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public class IndexedConditionAttribute : Attribute
    {
        private bool hideIfEmpty;
        /// <summary>
        /// Defaults to true, so [IndexedCondition] alone means indexed, and only an explicit false
        /// turns it off.
        /// </summary>
        private bool isIndexed = true;

        public IndexedConditionAttribute()
            : base()
        {
        }

        public IndexedConditionAttribute(bool isIndexed)
            : this()
        {
            this.isIndexed = isIndexed;
        }

        public bool IsIndexed
        {
            [DebuggerStepThrough]
            get
            {
                return isIndexed;
            }
        }

        public bool HideIfEmpty
        {
            [DebuggerStepThrough]
            get
            {
                return hideIfEmpty;
            }
            [DebuggerStepThrough]
            set
            {
                hideIfEmpty = value;
            }
        }
    }
}
