/*
 * Holds the editable list of tag filter rows and works out whether all of them are usable.
 * RefreshTags gives each row the repository tag whose name matches, or marks the row as loading
 * when no list is supplied, and then revalidates every row. Validate sets a row's error text and
 * recomputes IsValid. Rows that are still loading do not make the list invalid, so only names that
 * are missing from a loaded repository do.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Control to let the user specify tags.
    /// </summary>
    public class TagsFilterControl2 : MultivaluedControlBase<TagFilter>
    {
        /// <summary>
        /// Starts as true so an empty list counts as valid.
        /// </summary>
        private bool isValid = true;

        /// <summary>
        /// Constructs a control to modify tags
        /// </summary>
        public TagsFilterControl2()
        {
            this.ItemSpacing = 0;
        }

        /// <summary>For internal use only.</summary>
        public event EventHandler IsValidChanged;

        /// <summary>
        /// True if and only if all the tags are valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
            private set
            {
                if(this.isValid != value)
                {
                    this.isValid = value;
                    // Raised only on an actual change, so recomputing the same result sends no
                    // event to the owning filter.
                    OnIsValidChanged();
                }
            }
        }

        /// <summary>
        /// Refreshes the tags from the repository after connecting.
        /// </summary>
        public void RefreshTags(List<TagProperties> tags)
        {
            // Every child control is treated as an item row whose value control is a tag filter
            // row.
            foreach (MultivaluedItemBase<TagFilter> item in this.Controls)
            {
                TagProperties tempTag = null;
                if(tags is not null)
                {
                    foreach(TagProperties tag in tags)
                    {
                        // The name match ignores case and stops at the first hit, so if two
                        // repository tags differ only by case, the earlier one is used.
                        if(string.Equals(tag.Name, ((TagFilterControl2)item.ValueControl).TagName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            tempTag = tag;
                            break;
                        }
                    }
                }
                ((TagFilterControl2)item.ValueControl).Tag = tempTag;
                ((TagFilterControl2)item.ValueControl).TagIsLoading = tags is null;
            }
            // Revalidates every row because each row's Tag may have just changed.
            ValidateAll();
        }

        /// <inheritdoc/>
        protected override Control CreateValueControl()
        {
            return new TagFilterControl2();
        }

        /// <inheritdoc/>
        protected override void Validate(MultivaluedItemBase<TagFilter> item)
        {
            string[] validationErrors = null;
            if(((TagFilterControl2)item.ValueControl).Tag is null)
            {
                if(((TagFilterControl2)item.ValueControl).TagIsLoading)
                {
                    validationErrors = new string[]{Resources.SELDEVEX_StillLoadingTags };
                }
                else
                {
                    // Reached only after tags have loaded and no repository tag matched this row's
                    // name.
                    validationErrors = new string[]{string.Format(Resources.SELDEVEX_Filter_TagNotFound, ((TagFilterControl2)item.ValueControl).TagName)};
                }
            }
            ((TagFilterControl2)item.ValueControl).ValidationErrors = validationErrors;
            UpdateIsValid();
        }
        /// <summary>Raises the event.</summary>
        protected virtual void OnIsValidChanged()
        {
            IsValidChanged?.Invoke(this, EventArgs.Empty);
        }
        private void UpdateIsValid()
        {
            bool valid = true;
            foreach (MultivaluedItemBase<TagFilter> item in this.Controls)
            {
                string[] validationErrors = ((TagFilterControl2)item.ValueControl).ValidationErrors;
                // A loading row counts as valid even though it carries an error message. For
                // example, rows in states [loading, found] give true, while [not found, found]
                // give false.
                valid &= (validationErrors is null || validationErrors.Length == 0 || ((TagFilterControl2)item.ValueControl).TagIsLoading);
            }
            this.IsValid = valid;
        }

    }
}
