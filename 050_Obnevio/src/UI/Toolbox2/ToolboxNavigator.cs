using System;
using System.Collections.ObjectModel;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// Helper class to implement navigation logic for the toolbox.
    /// </summary>
    public class ToolboxNavigator
    {
        /// <summary>
        /// Traversal order is each visible category row, followed by that category's visible items
        /// when it is expanded and has any. Casts to ToolboxCategory below assume the concrete
        /// toolbox classes and throw for other IToolboxCategory implementations.
        /// </summary>
        Toolbox toolbox;   // the toolbox reference

        /// <summary>
        /// Creates a new instance of the  toolbox navigator element.
        /// </summary>
        public ToolboxNavigator(Toolbox toolbox)
        {
            this.toolbox = toolbox;
        }

        /// <summary>
        /// Gets the member 'after' the current member.
        /// </summary>
        /// <returns></returns>
        public IToolboxMember GetNext(bool wrap)
        {
            // A null SelectedMember matches neither type test, so the result is null.
            return GetNext(toolbox.SelectedMember, wrap);
        }

        /// <summary>
        /// Gets the member 'after' the provided member.  Expands if it needs to and can.
        /// </summary>
        /// <param name="member">The member 'before' the one you're looking for.</param>
        /// <param name="wrap">Force wrapping around to above if at end.</param>
        /// <returns>The next member in the list of members.</returns>
        public IToolboxMember GetNext(IToolboxMember member, bool wrap)
        {
            if (member is IToolboxCategory)
            {
                //  in category..  empty, or collapsed category...  GetNextCategory
                if (((IToolboxCategory)member).ItemCount == 0 || !((IToolboxCategory)member).IsExpanded || ((ToolboxCategory)member).VisibleItemCount == 0)
                {
                    return this.GetNextCategory(member, wrap);
                }
                //  otherwise, can't go past first item in expanded category
                else
                {
                    // This looks in the category given by member.
                    return GetFirstItemInCategory(member);
                }
            }
            else if (member is IToolboxItem)
            {
                //  at end of category...  wrap to next category if enabled   GetNextCategory()
                if (IsLast(member))
                {
                    // At the last item of the last category without wrap, the member itself is
                    // returned rather than null, so callers cannot use null to detect the end.
                    if (wrap == false &&
                        IsLast(GetCategory(member)))
                    {
                        // in this scenario we're at the last item in the whole toolbox and 
                        // don't want to wrap.  Instead of returning null return the current
                        // item.
                        return member;
                    }
                    // This moves to the next category row, not to its first item. With wrap, the
                    // last category leads to the first one.
                    return GetNextCategory(member, wrap);
                }
                //  otherwise, just go to the next item in this category
                else
                {
                    return GetNextWithinCategory(member);
                }
            }

            // The result is null for a null member or for a member that is neither a category nor
            // an item.
            return null;
        }

        /// <summary>
        /// Gets the member 'before' the current member.
        /// </summary>
        /// <returns></returns>
        public IToolboxMember GetPrevious(bool wrap)
        {
            return GetPrevious(toolbox.SelectedMember, wrap);
        }

        /// <summary>
        /// Gets the member 'before' the provided member.  Expands if it needs to and can.
        /// </summary>
        /// <param name="member">The member 'before' the one you're looking for.</param>
        /// <param name="wrap">Force wrapping around to above if at end.</param>
        /// <returns>The previous member in the list of members.</returns>
        public IToolboxMember GetPrevious(IToolboxMember member, bool wrap)
        {
            if (member is IToolboxCategory)
            {
                // Without wrap, the first category returns itself instead of null.
                if (wrap == false &&
                    IsFirst(member))
                {
                    // in this scenario we're at the first category in the whole toolbox and 
                    // don't want to wrap.  Instead of returning null return the current
                    // item.
                    return member;
                }

                //  above a category...  it can get tricky..
                IToolboxCategory prevCat = this.GetPreviousCategory(member, wrap);

                //  if the category is empty, or not expanded, this is the last one can move back to
                if (prevCat.ItemCount == 0 || !prevCat.IsExpanded || ((ToolboxCategory)prevCat).VisibleItemCount == 0)
                {
                    return prevCat;
                }
                else
                {
                    //  otherwise we can go through the last item of this category 
                    return GetLastItemInCategory(prevCat);
                }
            }
            else if (member is IToolboxItem)
            {
                // above the first line?  wrap to category   GetPreviousCategory()
                if (IsFirst(member))
                {
                    // The first item steps up to its own category row, never into the previous
                    // category.
                    return GetCategory(member);
                }
                //   just go to the next line otherwise.. GetPreviousWithinCategory()
                else
                {
                    return GetPreviousWithinCategory(member);
                }
            }

            return null;
        }

        /// <summary>
        /// Checks to see if a particular member is the last actually renderable member of the toolbox.
        /// </summary>
        /// <param name="member">The toolbox member, category or item, to check.</param>
        /// <returns>True if this is the last renderable member</returns>
        public bool IsAbsoluteLast(IToolboxMember member)
        {
            //  only could be the last if it's a rendered category.
            if (member is IToolboxCategory)
            {
                // A category is last overall only when it is the last visible one and shows no
                // item rows beneath it.
                return (IsLast(member) &&
                        (((IToolboxCategory)member).ItemCount == 0 ||
                         !((IToolboxCategory)member).IsExpanded ||
                          ((ToolboxCategory)member).VisibleItemCount == 0));
            }
            //  only could be the last if the category is the last one, and it's the last item in that category.
            else if (member is IToolboxItem)
            {
                // An item in a collapsed category never matches here, because IsLast compares it
                // against the category that GetLastItemInCategory returns instead.
                return (IsLast(member) && IsLast(GetCategory(member)));
            }

            return false;
        }

        /// <summary>
        /// Checks to see if a particular member is the first actually renderable member of the toolbox.
        /// </summary>
        /// <param name="member">The toolbox member, category or item, to check.</param>
        /// <returns>True if this is the first renderable member</returns>
        public bool IsAbsoluteFirst(IToolboxMember member)
        {
            //  only could be the first if it's a category, at least for now...
            return (member is IToolboxCategory && IsFirst(member));
        }

        /// <summary>
        /// Gets the absolute first renderable member of the Toolbox.
        /// </summary>
        /// <returns>The absolute first member of the toolbox.</returns>
        public IToolboxMember GetAbsoluteFirst()
        {
            // The result is null when no category is visible.
            return GetFirstCategory();
        }

        /// <summary>
        /// Gets the absolute last renderable member of the Toolbox.
        /// </summary>
        /// <returns>The absolute last member of the toolbox.</returns>
        public IToolboxMember GetAbsoluteLast()
        {
            // Without this guard, GetLastCategory would return null and the ItemCount read would
            // throw.
            if (toolbox.VisibleCategoryCount > 0)
            {
                IToolboxCategory lastCat = GetLastCategory();

                if (lastCat.ItemCount == 0 || !lastCat.IsExpanded || ((ToolboxCategory)lastCat).VisibleItemCount == 0)
                {
                    return lastCat;
                }
                else
                {
                    return GetLastItemInCategory(lastCat);
                }
            }
            return null;
        }


        /// <summary>
        /// Gets the absolute first renderable category of the Toolbox.
        /// </summary>
        /// <returns>The absolute first rendereable category of the toolbox.</returns>
        public IToolboxCategory GetFirstCategory()
        {
            // Only Visible counts here; a hidden category is skipped even if it holds items.
            ReadOnlyCollection<IToolboxCategory> cats = toolbox.Categories;
            for (int i = 0; i < cats.Count; ++i)
            {
                if (cats[i].Visible)
                {
                    return cats[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the absolute last renderable category of the Toolbox.
        /// </summary>
        /// <returns>The absolute last rendereable category of the toolbox.</returns>
        public IToolboxCategory GetLastCategory()
        {
            ReadOnlyCollection<IToolboxCategory> cats = toolbox.Categories;
            for (int i = cats.Count - 1; i >= 0; --i)
            {
                if (cats[i].Visible)
                {
                    return cats[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Is this the last member if you just count expanded stuff?
        /// </summary>
        /// <param name="member">The member of the toolbox.</param>
        /// <returns>true if this is the last renderable member of the category or toolbox (if a category).</returns>
        public bool IsLast(IToolboxMember member)
        {
            if (member is IToolboxCategory)
            {
                IToolboxCategory lastCat = GetLastCategory();

                // This is a reference comparison, so a hidden category is never last. A null from
                // GetLastCategory also never equals a category.
                return (member == lastCat);
            }
            else if (member is IToolboxItem)
            {
                // GetLastItemInCategory returns the category when no items are shown, so an item
                // in a collapsed category never counts as last.
                IToolboxMember lastItem = GetLastItemInCategory(GetCategory(member));

                return (member == lastItem);
            }

            return false;
        }

        /// <summary>
        /// Is this the first member if you just count expanded stuff?
        /// </summary>
        /// <param name="member">The member of the toolbox.</param>
        /// <returns>true if this is the first renderable member of the category or toolbox (if a category).</returns>
        public bool IsFirst(IToolboxMember member)
        {
            if (member is IToolboxCategory)
            {
                IToolboxCategory firstCat = GetFirstCategory();

                return (member == firstCat);
            }
            else if (member is IToolboxItem)
            {
                IToolboxMember firstItem = GetFirstItemInCategory(GetCategory(member));

                return (member == firstItem);
            }

            return false;
        }

        /// <summary>
        /// Gets the first item in the current category.  If the current category is empty, returns back the current category as the member.
        /// </summary>
        /// <returns>The first member in the current category.  If the current category is empty, returns back the current category as the member.</returns>
        public IToolboxMember GetFirstItemInCategory()
        {
            return GetFirstItemInCategory(toolbox.SelectedMember);
        }

        /// <summary>
        /// Gets the first item in the current category.  If the current category is empty, returns back the provided member as the member.
        /// </summary>
        /// <param name="member">The member to get the categorized item with.  If member is an item, looks in the same category.  If member is a category, looks in that category.</param>
        /// <returns>The first member in the current category.  If the current category is empty, returns back the member as the member.</returns>
        public IToolboxMember GetFirstItemInCategory(IToolboxMember member)
        {
            IToolboxCategory cat = GetCategory(member);

            // When no item rows are shown, the category is returned. It is null when member is
            // null or of another type.
            if (cat != null && cat.ItemCount > 0 && cat.IsExpanded && ((ToolboxCategory)cat).VisibleItemCount > 0)
            {
                ReadOnlyCollection<IToolboxItem> items = cat.Items;
                for (int i = 0; i < items.Count; ++i)
                {
                    if (items[i].Visible)
                    {
                        return items[i];
                    }
                }
            }

            //  empty category..  return the category..
            return cat;
        }

        /// <summary>
        /// Gets the last item in the current category.  If the current category is empty, returns back the provided member as the member.
        /// </summary>
        /// <returns>The last member in the current category.  If the current category is empty, returns back the current category as the member.</returns>
        public IToolboxMember GetLastItemInCategory()
        {
            return GetLastItemInCategory(toolbox.SelectedMember);
        }

        /// <summary>
        /// Gets the last item in the current category.  If the current category is empty, returns back the provided member as the member.
        /// </summary>
        /// <param name="member">The member to get the categorized item with.  If member is an item, looks in the same category.  If member is a category, looks in that category.</param>
        /// <returns>The last member in the current category.  If the current category is empty, returns back the member as the member.</returns>
        public IToolboxMember GetLastItemInCategory(IToolboxMember member)
        {
            IToolboxCategory cat = GetCategory(member);

            // The same fallback applies as in GetFirstItemInCategory: the category is returned, or
            // null.
            if (cat != null && cat.ItemCount > 0 && cat.IsExpanded && ((ToolboxCategory)cat).VisibleItemCount > 0)
            {
                ReadOnlyCollection<IToolboxItem> items = cat.Items;
                for (int i = items.Count - 1; i >= 0; --i)
                {
                    if (items[i].Visible)
                    {
                        return items[i];
                    }
                }
            }
            //  empty category.. return the category
            return cat;
        }

        /// <summary>
        /// Gets the next member in the current category.  If the category is empty or not expanded, returns back the current category.
        /// If this is the last member in the category, wraps back around to the first (or the category if empty).
        /// </summary>
        /// <returns>The last member in the current category.  If this is an empty category, returns back the category.</returns>
        public IToolboxMember GetNextWithinCategory()
        {
            return GetNextWithinCategory(toolbox.SelectedMember);
        }

        /// <summary>
        /// Gets the next member in the category of the provided member.  If the category is empty or not selected, returns the category.  If the provided member is the category itself, return's the category's first member.
        /// If this is the last member in the category, wraps back around to the first (or the category if empty).
        /// </summary>
        /// <param name="member">The member to get the next one from.</param>
        /// <returns>The next member after the one in the current or provided category.  If this is an empty category, returns back the category.</returns>
        public IToolboxMember GetNextWithinCategory(IToolboxMember member)
        {
            //  can't navigate past a single category entry
            if (member is IToolboxCategory)
            {
                IToolboxCategory cat = (IToolboxCategory)member;
                // From a category row, this enters its first visible item only when items are
                // shown.
                if (cat.ItemCount > 0 && cat.IsExpanded && ((ToolboxCategory)cat).VisibleItemCount > 0)
                {
                    return GetFirstItemInCategory(cat);
                }
                else
                {
                    return cat;
                }
            }
            else if (member is IToolboxItem)
            {
                IToolboxItem item = (IToolboxItem)member;
                // item.Index is taken as the position in cat.Items, and the loop below relies on
                // that.
                IToolboxCategory cat = toolbox[item.Category];

                int nextIdx = item.Index;

                ToolboxItem nextItem = (ToolboxItem)item;

                // this loop is to protect against infintite looping in the case where there
                // are no visible items in a category.
                if (((ToolboxCategory)cat).VisibleItemCount > 1)
                {
                    do
                    {
                        // The index wraps to the start: with 5 items at index 4, (4 + 1) % 5 = 0.
                        nextIdx = (nextIdx + 1) % cat.ItemCount;

                        nextItem = (ToolboxItem)cat.Items[nextIdx];
                    } while (!nextItem.Visible);
                }

                return nextItem;
            }

            return null;
        }

        /// <summary>
        /// Gets the last member in the current category.  If the category is empty or not expanded, returns back the current category.
        /// If this is the first member in the category, wraps back around to the last (or the category if empty).
        /// </summary>
        /// <returns>The last member in the current category.  If this is an empty category, returns back the category.</returns>
        public IToolboxMember GetPreviousWithinCategory()
        {
            return GetPreviousWithinCategory(toolbox.SelectedMember);
        }

        /// <summary>
        /// Gets the last member in the current category.  If the category is empty or not expanded, returns back the current category.
        /// If this is the first member in the category, wraps back around to the last (or the category if empty).
        /// </summary>
        /// <returns>The last member in the current category.  If this is an empty category, returns back the category.</returns>
        public IToolboxMember GetPreviousWithinCategory(IToolboxMember member)
        {
            if (member is IToolboxCategory)
            {
                IToolboxCategory cat = (IToolboxCategory)member;
                if (cat.ItemCount > 0 && cat.IsExpanded && ((ToolboxCategory)cat).VisibleItemCount > 0)
                {
                    return GetLastItemInCategory(cat);
                }
                else
                {
                    return cat;
                }
            }
            else if (member is IToolboxItem)
            {
                IToolboxItem item = (IToolboxItem)member;
                IToolboxCategory cat = toolbox[item.Category];

                int nextIdx = item.Index;

                ToolboxItem nextItem = (ToolboxItem)item;

                // this loop is to protect against infintite looping in the case where there
                // are no visible items in a category.
                if (((ToolboxCategory)cat).VisibleItemCount > 1)
                {
                    do
                    {
                        // Adding ItemCount keeps the operand non-negative, because C# % keeps the
                        // sign of the dividend. With 5 items at index 0, (0 - 1 + 5) % 5 = 4,
                        // whereas -1 % 5 would be -1 and an invalid index.
                        nextIdx = (nextIdx - 1 + cat.ItemCount) % cat.ItemCount;

                        nextItem = (ToolboxItem)cat.Items[nextIdx];
                    } while (!nextItem.Visible);
                }

                return nextItem;
            }

            return null;
        }

        /// <summary>
        /// Gets the first item in the next category if the category is expanded and not empty.  Otherwise, just selects the next category, not wrapping.
        /// </summary>
        /// <returns>The first item in the next category if the category is expanded and not empty.  Otherwise, the next category.</returns>
        public IToolboxMember GetNextCategoryFirstItem()
        {
            return GetNextCategoryFirstItem(toolbox.SelectedMember);
        }

        /// <summary>
        /// Gets the first item in the next category if the category is expanded and not empty.  Otherwise, just selects the next category, not wrapping.
        /// </summary>
        /// <returns>The first item in the next category if the category is expanded and not empty.  Otherwise, the next category.</returns>
        public IToolboxMember GetNextCategoryFirstItem(IToolboxMember member)
        {
            // Without wrap, this returns the member's own category at the last category. From
            // there the result is that category's first item or the category row itself.
            IToolboxCategory nextCategory = GetNextCategory(member, false);

            if (nextCategory != null && nextCategory.ItemCount > 0 && nextCategory.IsExpanded && ((ToolboxCategory)nextCategory).VisibleItemCount > 0)
            {
                return GetFirstItemInCategory(nextCategory);
            }
            else
            {
                return nextCategory;
            }
        }

        /// <summary>
        /// Gets the last item in the previous category if the category is not empty.  Otherwise, just selects the previous category, not wrapping.
        /// </summary>
        /// <returns>The last item in the previous category if the category is not empty.  Otherwise, the previous category.</returns>
        public IToolboxMember GetPreviousCategoryLastItem()
        {
            return GetPreviousCategoryLastItem(toolbox.SelectedMember);
        }

        /// <summary>
        /// Gets the last item in the previous category if the category is not empty.  Otherwise, just selects the previous category, not wrapping.
        /// </summary>
        /// <returns>The last item in the previous category if the category is not empty.  Otherwise, the previous category.</returns>
        public IToolboxMember GetPreviousCategoryLastItem(IToolboxMember member)
        {
            IToolboxCategory prevCategory = GetPreviousCategory(member, false);

            // The inequality skips the case where the first category, without wrap, returned
            // itself. Auto-collapse mode lets a collapsed previous category through, but
            // GetLastItemInCategory still yields the category row while it is not expanded.
            if (prevCategory != null && prevCategory != GetCategory(member) && prevCategory.ItemCount > 0 && (prevCategory.IsExpanded || toolbox.AutoCollapseMode))
            {
                if (((ToolboxCategory)prevCategory).VisibleItemCount > 0)
                {
                    return GetLastItemInCategory(prevCategory);
                }
            }
            return prevCategory;
        }

        /// <summary>
        /// Gets the category of the provided member.
        /// </summary>
        /// <param name="member">Member to get the category of.</param>
        /// <returns>The category of the provided member.</returns>
        public IToolboxCategory GetCategory(IToolboxMember member)
        {
            // The result is null for a null member or for a member of another type.
            IToolboxCategory cat = null;
            if (member is IToolboxCategory)
            {
                cat = (IToolboxCategory)member;
            }
            else if (member is IToolboxItem)
            {
                cat = toolbox[((IToolboxItem)member).Category];
            }
            return cat;
        }

        /// <summary>
        /// Gets the next category of the provided member or current member.  If wrap is on, will default back to the first.
        /// </summary>
        /// <param name="wrap">Whether or not to wrap.</param>
        /// <returns>The next category of the provided member (or current member).</returns>
        public IToolboxCategory GetNextCategory(bool wrap)
        {
            return GetNextCategory(toolbox.SelectedMember, wrap);
        }

        /// <summary>
        /// Gets the next category of the provided member or current member.  If wrap is on, will default back to the first.
        /// </summary>
        /// <param name="member">Member used to get the next category.  If member is a category, will use that.  If a member is an item, and if the last item in the category, will go to the next item.</param>
        /// <param name="wrap">Whether or not to wrap.</param>
        /// <returns>The next category of the provided member (or current member).  If wrap is off, it will just return the current category when the member is already the last one.  If it's the last one and wrap is on, it will return the first category.</returns>
        public IToolboxCategory GetNextCategory(IToolboxMember member, bool wrap)
        {
            IToolboxCategory cat = GetCategory(member);

            int numVisibleCats = toolbox.VisibleCategoryCount;
            // Both guards must hold. With no visible categories, the search loop below would never
            // stop.
            if (cat != null && numVisibleCats > 0)
            {
                // Without wrap, the last category returns itself rather than null.
                if (IsLast(cat) && wrap == false)
                {
                    //  if the member is the last category, and no wraps are needed, return current category
                    return cat;
                }

                ReadOnlyCollection<IToolboxCategory> cats = toolbox.Categories;

                // cat.Index is taken as the position in toolbox.Categories, hidden ones included.
                int nextIdx = cat.Index;

                // this loop is here to protect against infinite looping if zero visible categories
                // exist
                if (numVisibleCats > 1)
                {
                    do
                    {
                        // wrap to next category if on last category (this is either wrap override or not last category)..
                        nextIdx = (nextIdx + 1) % cats.Count;

                        cat = cats[nextIdx];
                    } while (!cat.Visible);
                }

                return cat;
            }

            return null;
        }

        /// <summary>
        /// Gets the previous category of the current member, wrapping if asked.
        /// </summary>
        /// <param name="wrap">Whether or not to wrap.</param>
        /// <returns>The previous category of the provided member (or current member).  If member is the first, and wrap is off, returns the first.</returns>
        public IToolboxCategory GetPreviousCategory(bool wrap)
        {
            return GetPreviousCategory(toolbox.SelectedMember, wrap);
        }

        /// <summary>
        /// Gets the previous category of the provided member.  If wrap is on, will default back to the last.
        /// </summary>
        /// <param name="member">Member used to get the previous category.  If member is a category, will use that.  If a member is an item, and if the first item in the category, will go to the previous item.</param>
        /// <param name="wrap">Whether or not to wrap.</param>
        /// <returns>The previous category of the provided member (or current member).  If member is the first, and wrap is off, returns the first.  If the current member's the first and wrap is on, return the last category.</returns>
        public IToolboxCategory GetPreviousCategory(IToolboxMember member, bool wrap)
        {
            IToolboxCategory cat = GetCategory(member);

            int numVisibleCats = toolbox.VisibleCategoryCount;

            if (cat != null && numVisibleCats > 0)
            {
                // Without wrap, the first category returns itself rather than null.
                if (IsFirst(cat) && wrap == false)
                {
                    //  if the member is the first category, and no wraps are needed, return current category
                    return cat;
                }

                ReadOnlyCollection<IToolboxCategory> cats = toolbox.Categories;

                int nextIdx = cat.Index;

                // this loop is here to protect against infinite looping if zero visible categories
                // exist.
                if (numVisibleCats > 1)
                {
                    do
                    {
                        // wrap to previous category if on first category (this is either wrap override or not first category)..
                        nextIdx = (nextIdx - 1 + cats.Count) % cats.Count;

                        cat = cats[nextIdx];
                    } while (!cat.Visible);
                }


                return cat;
            }

            return null;
        }
    }
}
