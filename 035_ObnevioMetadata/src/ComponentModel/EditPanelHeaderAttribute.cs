/*
 * Attribute holding category resource ids for a class or struct; Categories returns them localized
 * through a virtual lookup that derived attributes can override.
 */
using System;
using System.Collections.Generic;

using Obnevio.Metadata.UI.Error;

namespace Obnevio.Metadata.ComponentModel
{
    [AttributeUsageAttribute(AttributeTargets.Class | AttributeTargets.Struct)]
    public class EditPanelHeaderAttribute : Attribute
    {
        string[] categories;

        public IEnumerable<string> Categories
        {
            // Builds a new list on every read, so callers get freshly localized strings and cannot
            // alter the stored ids; the parameterless constructor yields an empty list.
            get
            {
                List<string> categories = new List<string>();
                for (int i = 0; i < this.categories.Length; i++)
                    categories.Add(GetLocalizedCategory(this.categories[i]));
                return categories;
            }
        }

        public EditPanelHeaderAttribute()
        {
            this.categories = new string[] { };
        }

        public EditPanelHeaderAttribute(string[] categories)
        {
            this.categories = categories;
        }

        protected virtual string GetLocalizedCategory(string id)
        {
            return Obnevio.Metadata.SR.GetString(id);
        }
    }
}
