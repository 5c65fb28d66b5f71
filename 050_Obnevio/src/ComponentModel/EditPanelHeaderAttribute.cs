/*
 * An attribute that chooses how an edit panel header looks: a style, whether a drop-down menu is
 * shown, and an optional list of category ids. Each constructor sets all three values. Categories
 * passes every id through the virtual GetLocalizedCategory, which a subclass can override; the
 * base version returns the id unchanged.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.ComponentModel
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class EditPanelHeaderAttribute : Attribute
    {
        public EditPanelHeaderAttribute()
        {
            style = EditPanelHeaderStyle.None;
            showDropDown = true;
            this.categories = new string[0];
        }

        public EditPanelHeaderAttribute(bool showDropDown)
        {
            this.showDropDown = showDropDown;
            style = EditPanelHeaderStyle.Menu;
            this.categories = new string[0];
        }

        /// <summary>
        /// Only this constructor sets categories, and it stores the array as given. A null array
        /// makes Categories throw NullReferenceException.
        /// </summary>
        public EditPanelHeaderAttribute(string[] categories)
        {
            showDropDown = false;
            this.categories = categories;
            style = EditPanelHeaderStyle.Tab;
        }

        public EditPanelHeaderAttribute(EditPanelHeaderStyle style)
        {
            this.style = style;
            // The drop-down is on only for the Categories and Menu styles.
            showDropDown = (style == EditPanelHeaderStyle.Categories) || (style == EditPanelHeaderStyle.Menu);
            this.categories = new string[0];
        }

        public EditPanelHeaderAttribute(EditPanelHeaderStyle style, bool showDropDown)
        {
            this.style = style;
            this.showDropDown = showDropDown;
            this.categories = new string[0];
        }

        /// <summary>
        /// The base implementation returns the id unchanged.
        /// </summary>
        protected virtual string GetLocalizedCategory(string id)
        {
            return id;
        }
        public EditPanelHeaderStyle Style
        {
            get { return style; }
        }

        public bool ShowDropDownMenu
        {
            get { return showDropDown; }
        }

        /// <summary>
        /// Builds a new list on each read, in the stored order, so callers cannot change the stored
        /// ids through it.
        /// </summary>
        public IEnumerable<string> Categories
        {
            get
            {
                List<string> localizedCategories = new List<string>();
                for (int i = 0; i < categories.Length; i++)
                {
                    localizedCategories.Add(GetLocalizedCategory(categories[i]));
                }
                return localizedCategories;
            }
        }

        /// <summary>
        /// Every constructor assigns these three fields, so these initial values never survive.
        /// </summary>
        private EditPanelHeaderStyle style = EditPanelHeaderStyle.Menu;
        private bool showDropDown = true;
        private string[] categories;
    }
}
