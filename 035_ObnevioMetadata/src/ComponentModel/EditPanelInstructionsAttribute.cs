/*
 * Attribute that stores an instructions resource id and returns its localized text on each read of
 * Instructions, through a virtual lookup that derived attributes may replace.
 */
using System;

namespace Obnevio.Metadata.ComponentModel
{
    [AttributeUsageAttribute(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property)]
    public class EditPanelInstructionsAttribute : Attribute
    {
        private string instructions;

        public string Instructions
        {
            get { return GetLocalizedCategory(instructions); }
        }

        public EditPanelInstructionsAttribute(string instructions)
        {
            this.instructions = instructions;
        }

        protected virtual string GetLocalizedCategory(string id)
        {
            return Obnevio.Metadata.SR.GetString(id);
        }
    }
}
